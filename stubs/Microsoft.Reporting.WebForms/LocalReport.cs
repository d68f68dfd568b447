// Stand-in for the report renderer of Microsoft.Reporting.WebForms (not served by a package registry).
// LocalReport reads the parameters and datasets an .rdlc declares and Render("PDF") writes a plain text PDF
// that lists the report's parameter values and the rows of its data sources; it does not lay out the report.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    public class LocalReport
    {
        private readonly Dictionary<string, string> mDicParameter = new Dictionary<string, string>();

        public bool EnableExternalImages { get; set; }
        public bool EnableHyperlinks { get; set; }
        public string ReportPath { get; set; }
        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        /// <summary>
        /// Refresh does nothing in this stub, while the real LocalReport.Refresh processes the
        /// report again with its current data.
        /// </summary>
        public void Refresh()
        {
        }

        private XDocument LoadDefinition()
        {
            if (string.IsNullOrEmpty(ReportPath) || !File.Exists(ReportPath.Replace('\\', Path.DirectorySeparatorChar)))
                throw new FileNotFoundException("The report definition was not found", ReportPath);
            return XDocument.Load(ReportPath.Replace('\\', Path.DirectorySeparatorChar));
        }

        private static IList<string> Declared(XDocument definition, string element)
        {
            return definition.Descendants().Where(e => e.Name.LocalName == element).Select(e => (string)e.Attribute("Name")).ToList();
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            var declared = Declared(LoadDefinition(), "ReportParameter");
            foreach (var parameter in parameters)
            {
                if (!declared.Contains(parameter.Name))
                    throw new ArgumentException("The report parameter '" + parameter.Name + "' is not defined in the report");
                mDicParameter[parameter.Name] = parameter.Value;
            }
        }

        /// <summary>
        /// Only "PDF" is accepted here and any other format throws NotSupportedException, unlike
        /// the real LocalReport, which also renders formats such as Excel, Word and Image.
        /// </summary>
        public byte[] Render(string format)
        {
            if (format != "PDF")
                throw new NotSupportedException("Only PDF is rendered");
            var definition = LoadDefinition();
            var lines = new List<string> { Path.GetFileNameWithoutExtension(ReportPath.Replace('\\', '/')), "" };
            foreach (string name in Declared(definition, "ReportParameter"))
            {
                string value;
                mDicParameter.TryGetValue(name, out value);
                lines.Add(name + ": " + PlainText(value));
            }
            foreach (string name in Declared(definition, "DataSet"))
            {
                lines.Add("");
                lines.Add(name + ":");
                var source = DataSources.FirstOrDefault(d => d.Name == name);
                var rows = source != null ? source.Value as IEnumerable : null;
                if (rows == null)
                    continue;
                foreach (object row in rows)
                    lines.Add("  " + string.Join("; ", row.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(row))));
            }
            return PdfWriter.Write(lines);
        }

        private static string PlainText(string value)
        {
            if (value == null) return string.Empty;
            return Regex.Replace(value.Replace("</li>", "; "), "<[^>]+>", string.Empty).Trim();
        }
    }

    internal static class PdfWriter
    {
        private const int LinesPerPage = 60;

        public static byte[] Write(IList<string> lines)
        {
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(lines.Count, 1); i += LinesPerPage)
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());

            // objects: 1 catalog, 2 pages, 3 font, then a page object and its content stream per page
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder("BT /F1 10 Tf 40 800 Td 13 TL\n");
                foreach (string line in pages[i])
                    content.Append("(").Append(Escape(line)).Append(") '\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + Encoding.ASCII.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 32 || c > 126) sb.Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
