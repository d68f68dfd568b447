using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using OfficeOpenXml;

namespace WELVEBEX.Web.Controllers
{
    public partial class BaseController
    {
        /// <summary>
        /// Writes the given columns of the rows to an .xlsx sheet named after the action. The columns in
        /// pStrArrNumberColumns get a number format and, with pBlnTotalRow, a total row under the data.
        /// </summary>
        public FileResult ExportToExcel<T>(IList<T> plstData, RouteData pObjRouteData, string[] pStrArrColumns, bool pBlnTotalRow = false, string[] pStrArrNumberColumns = null)
        {
            string strName = pObjRouteData.Values["action"].ToString();
            pStrArrNumberColumns = pStrArrNumberColumns ?? new string[] { };
            var lstProperty = pStrArrColumns.Select(c => typeof(T).GetProperty(c)).ToList();

            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add(strName);
                for (int col = 0; col < pStrArrColumns.Length; col++)
                {
                    sheet.Cells[1, col + 1].Value = pStrArrColumns[col];
                    sheet.Cells[1, col + 1].Style.Font.Bold = true;
                }

                for (int row = 0; row < plstData.Count; row++)
                {
                    for (int col = 0; col < lstProperty.Count; col++)
                    {
                        object value = lstProperty[col] != null ? lstProperty[col].GetValue(plstData[row]) : null;
                        sheet.Cells[row + 2, col + 1].Value = value;
                        if (value is System.DateTime)
                            sheet.Cells[row + 2, col + 1].Style.Numberformat.Format = "dd-MMM-yyyy";
                    }
                }

                int lastRow = plstData.Count + 1;
                if (pBlnTotalRow)
                    sheet.Cells[lastRow + 1, 1].Value = "Total";
                foreach (string strColumn in pStrArrNumberColumns)
                {
                    int col = System.Array.IndexOf(pStrArrColumns, strColumn) + 1;
                    if (col == 0) continue;
                    sheet.Cells[2, col, lastRow + (pBlnTotalRow ? 1 : 0), col].Style.Numberformat.Format = "#,##0.00";
                    if (pBlnTotalRow)
                    {
                        sheet.Cells[lastRow + 1, col].Value = plstData.Sum(t => System.Convert.ToDecimal(lstProperty[col - 1].GetValue(t) ?? 0m));
                        sheet.Cells[lastRow + 1, col].Style.Font.Bold = true;
                    }
                }

                return File(package.GetAsByteArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", strName + ".xlsx");
            }
        }
    }
}
