// Stand-in for Microsoft.Reporting.WebForms (the ReportViewer's LocalReport, not served by a package registry):
// Render("PDF") writes a simple text PDF listing the report's parameters and the rows of its data sources.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WebForms
{
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, IEnumerable dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; private set; }
        public IEnumerable Value { get; private set; }
    }

    public class LocalReport
    {
        private readonly List<ReportParameter> mLstParameter = new List<ReportParameter>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        public bool EnableExternalImages { get; set; }
        public bool EnableHyperlinks { get; set; }
        public string ReportPath { get; set; }
        public Collection<ReportDataSource> DataSources { get; private set; }

        public void Refresh()
        {
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            mLstParameter.AddRange(parameters);
        }

        public byte[] Render(string format)
        {
            var lines = new List<string> { "Report " + Path.GetFileName(ReportPath ?? string.Empty) };
            foreach (var parameter in mLstParameter)
                lines.Add(parameter.Name + ": " + parameter.Value);
            foreach (var source in DataSources)
            {
                lines.Add("Data source " + source.Name);
                foreach (var row in source.Value ?? new object[0])
                {
                    var fields = new List<string>();
                    foreach (var property in row.GetType().GetProperties())
                        fields.Add(property.Name + "=" + property.GetValue(row, null));
                    lines.Add("  " + string.Join("; ", fields));
                }
            }
            return TextPdf(lines);
        }

        private static byte[] TextPdf(IList<string> lines)
        {
            var content = new StringBuilder("BT /F1 9 Tf 40 800 Td 12 TL\n");
            foreach (var line in lines)
                content.Append("(").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            content.Append("ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.ASCII.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
