/*
 * Builds an in-memory EPPlus workbook with one sheet from a typed list and returns it as an .xlsx
 * download. Row 1 holds the column names in bold, and each following row holds one item, read
 * through reflection by property name; date values get a day-month-year format. Columns named in
 * pStrArrNumberColumns get a thousands format and, when asked for, their sum in a bold row under
 * the data.
 */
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
            // The sheet name and the file name both come from the route's action, so action
            // ExportProfile gives a file called ExportProfile.xlsx. A route with no "action" value
            // throws at ToString here.
            string mStrName = pObjRouteData.Values["action"].ToString();
            pStrArrNumberColumns = pStrArrNumberColumns ?? new string[] { };
            // A column name that has no public property of that name on T gives null here; its
            // header is still written, but its data cells stay empty instead of throwing.
            var mLstProperty = pStrArrColumns.Select(c => typeof(T).GetProperty(c)).ToList();

            using (var mObjPackage = new ExcelPackage())
            {
                var mObjSheet = mObjPackage.Workbook.Worksheets.Add(mStrName);
                for (int mIntCol = 0; mIntCol < pStrArrColumns.Length; mIntCol++)
                {
                    mObjSheet.Cells[1, mIntCol + 1].Value = pStrArrColumns[mIntCol];
                    mObjSheet.Cells[1, mIntCol + 1].Style.Font.Bold = true;
                }

                for (int mIntRow = 0; mIntRow < plstData.Count; mIntRow++)
                {
                    for (int mIntCol = 0; mIntCol < mLstProperty.Count; mIntCol++)
                    {
                        object mObjValue = mLstProperty[mIntCol] != null ? mLstProperty[mIntCol].GetValue(plstData[mIntRow]) : null;
                        mObjSheet.Cells[mIntRow + 2, mIntCol + 1].Value = mObjValue;
                        if (mObjValue is System.DateTime)
                        {
                            mObjSheet.Cells[mIntRow + 2, mIntCol + 1].Style.Numberformat.Format = "dd-MMM-yyyy";
                        }
                    }
                }

                // Data fills rows 2 to Count + 1, so with 3 items mIntLastRow is 4 and the total
                // goes on row 5. With an empty list it is 1, and the total lands on row 2.
                int mIntLastRow = plstData.Count + 1;
                if (pBlnTotalRow)
                {
                    mObjSheet.Cells[mIntLastRow + 1, 1].Value = "Total";
                }
                foreach (string mStrColumn in pStrArrNumberColumns)
                {
                    // IndexOf returns -1 for a name that is not in pStrArrColumns, which makes
                    // mIntCol 0; the next check skips that name.
                    int mIntCol = System.Array.IndexOf(pStrArrColumns, mStrColumn) + 1;
                    if (mIntCol == 0)
                    {
                        continue;
                    }
                    mObjSheet.Cells[2, mIntCol, mIntLastRow + (pBlnTotalRow ? 1 : 0), mIntCol].Style.Numberformat.Format = "#,##0.00";
                    if (pBlnTotalRow)
                    {
                        // Null values count as zero and other values go through Convert.ToDecimal,
                        // so 1200.5 and null add up to 1200.5.
                        mObjSheet.Cells[mIntLastRow + 1, mIntCol].Value = plstData.Sum(t => System.Convert.ToDecimal(mLstProperty[mIntCol - 1].GetValue(t) ?? 0m));
                        mObjSheet.Cells[mIntLastRow + 1, mIntCol].Style.Font.Bold = true;
                    }
                }

                return File(mObjPackage.GetAsByteArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", mStrName + ".xlsx");
            }
        }
    }
}
