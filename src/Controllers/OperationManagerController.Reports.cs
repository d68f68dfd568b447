/*
 * Serves the bill-by-revenue-stream, bill aging and taxpayer-without-asset reports as server-side
 * grid endpoints, Excel exports and page actions. Each LoadData action reads the DataTables-style
 * form fields, fetches every matching row from BLOperationManager and then searches, sorts, counts
 * and pages that list in memory. Each export action calls the same BLOperationManager method with
 * the same filter arguments but skips search, sort and paging, then passes the rows and column
 * names to ExportToExcel. BillAgingByRevenueStream is the summary page, and
 * BillAgingDetailsByRevenueStream drills into one revenue stream and sends the user back to the
 * summary when no stream id is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic;
using System.Web;
using System.Web.Mvc;
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;
using System.Linq.Expressions;
using System.Drawing.Printing;
using OfficeOpenXml.Style;
using OfficeOpenXml;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
        [HttpPost]
        public JsonResult BillByRevenueStreamDetailLoadData(int TaxYear, DateTime? FromDate, DateTime? ToDate, int BillStatusID, int BillTypeID, int RevenueStreamID)
        {
            // draw is echoed back unchanged so the client can match this response to its request;
            // start and length give the first row offset and the page size.
            var draw = Request.Form.GetValues("draw").FirstOrDefault();
            var start = Request.Form.GetValues("start").FirstOrDefault();
            var length = Request.Form.GetValues("length").FirstOrDefault();
            // The sort column is found in two steps: order[0][column] gives an index such as "2",
            // and the name is then read from columns[2][name]. Only the first order entry is
            // honoured.
            var sortColumn = Request.Form.GetValues("columns[" + Request.Form.GetValues("order[0][column]").FirstOrDefault() + "][name]").FirstOrDefault();
            var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
            var searchValue = Request.Form.GetValues("search[value]")[0];
            // A missing length gives a page size of 0, and Take(0) then returns an empty page.
            int pageSize = length != null ? TrynParse.parseInt(length) : 0;
            int skip = start != null ? TrynParse.parseInt(start) : 0;
            int recordsTotal = 0;

            IList<usp_GetBillByRevenueStreamDetail_Result> _BillByRevenueStreamDetailList;

            // All rows for the filters are loaded at once. Search, sort and paging below work only
            // on this in-memory list.
            _BillByRevenueStreamDetailList = new BLOperationManager().BL_GetBillByRevenueStreamDetails(TaxYear, FromDate, ToDate, BillTypeID, BillStatusID, RevenueStreamID);

            if (!string.IsNullOrEmpty(searchValue))
            {

                // Search is a trimmed substring match on several fields. Text fields are compared
                // in lower case, Amount is matched against its default ToString text, and BillDate
                // is matched against its dd-MMM-yy text, so part of a month abbreviation also
                // matches.
                _BillByRevenueStreamDetailList = _BillByRevenueStreamDetailList.Where(t => (t.BillRef != null && t.BillRef.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TaxPayerName != null && t.TaxPayerName.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.Amount.ToString().Trim().Contains(searchValue.Trim()))
                || (t.BillDate != null && t.BillDate.Value.ToString("dd-MMM-yy").ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.BillStatusName != null && t.BillStatusName.ToLower().Trim().Contains(searchValue.ToLower().Trim()))).ToList();
            }


            if (!string.IsNullOrEmpty(sortColumn) && !string.IsNullOrEmpty(sortColumnDir))
            {
                // Dynamic LINQ builds the ordering from a string such as "BillRef desc", so the
                // grid's column name must equal a property name of the result row.
                _BillByRevenueStreamDetailList = _BillByRevenueStreamDetailList.OrderBy(sortColumn + " " + sortColumnDir).ToList();
            }
            // The count is taken after the search, so recordsTotal and recordsFiltered in the
            // response both report the filtered count.
            recordsTotal = _BillByRevenueStreamDetailList.Count;

            // With start=20 and length=10, Skip and Take return the 21st to 30th rows of the
            // sorted list.
            List<usp_GetBillByRevenueStreamDetail_Result> data = _BillByRevenueStreamDetailList.Skip(skip).Take(pageSize).ToList();


            return Json(new { draw = draw, recordsFiltered = recordsTotal, recordsTotal = recordsTotal, data = data }, JsonRequestBehavior.AllowGet);
        }


        [HttpGet]
        public ActionResult BillByRevenueStreamDetailExportToExcel(int TaxYear, DateTime? FromDate, DateTime? ToDate, int BillStatusID, int BillTypeID, int RevenueStreamID)
        {
            IList<usp_GetBillByRevenueStreamDetail_Result> _BillByRevenueStreamDetailList;

            // Same query and filters as the grid's LoadData action, but without search text or
            // sorting, so the export holds every matching row.
            _BillByRevenueStreamDetailList = new BLOperationManager().BL_GetBillByRevenueStreamDetails(TaxYear, FromDate, ToDate, BillTypeID, BillStatusID, RevenueStreamID);

            // These names are property names of the result row; BillRef, TaxPayerName, BillDate,
            // BillStatusName and Amount are the ones the grid search uses.
            string[] _ExcelHeaderName = {
                "TaxPayerTypeName",
                "TaxPayerRIN",
                "TaxPayerName",
                "BillDate",
                "BillRef",
                "BillStatusName",
                "Amount"};

            // Amount is the only listed column that also gets the number-format treatment passed
            // to ExportToExcel.
            string[] _ExcelColumnTodataFormat = { "Amount" };

            return ExportToExcel(_BillByRevenueStreamDetailList, RouteData, _ExcelHeaderName,true, _ExcelColumnTodataFormat);
        }


        [HttpGet]
        public ActionResult BillAgingByRevenueStream()
        {
            // Option values are the BillTypeID posted by the grid. "0" is labelled All and is
            // preselected.
            ViewBag.BillTypeList = new List<SelectListItem>
            {
                new SelectListItem {Value = "0",Text = "All",Selected = true },
                new SelectListItem {Value = "1",Text = "Service Bills"},
                new SelectListItem {Value = "2",Text = "Assessments"}
            };

            // Stage values 1 to 4 are the StageID age bands shown in the labels, and "0" is
            // labelled All.
            ViewBag.StageList = new List<SelectListItem>
            {
                new SelectListItem {Value = "0",Text = "All",Selected = true },
                new SelectListItem {Value = "1",Text = "0 – 3 months"},
                new SelectListItem {Value = "2",Text = "3 – 6 months"},
                new SelectListItem {Value = "3",Text = "6 – 12 months"},
                new SelectListItem {Value = "4",Text = "Greater than 12 months"}
            };

            return View();
        }


        [HttpPost]
        public JsonResult BillAgingByRevenueStreamLoadData(int BillTypeID, int StageID)
        {
            var draw = Request.Form.GetValues("draw").FirstOrDefault();
            var start = Request.Form.GetValues("start").FirstOrDefault();
            var length = Request.Form.GetValues("length").FirstOrDefault();
            var sortColumn = Request.Form.GetValues("columns[" + Request.Form.GetValues("order[0][column]").FirstOrDefault() + "][name]").FirstOrDefault();
            var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
            var searchValue = Request.Form.GetValues("search[value]")[0];
            int pageSize = length != null ? TrynParse.parseInt(length) : 0;
            int skip = start != null ? TrynParse.parseInt(start) : 0;
            int recordsTotal = 0;

            IList<usp_GetBillAgingByRevenueStream_Result> _BillAgingByRevenueStreamList;

            _BillAgingByRevenueStreamList = new BLOperationManager().BL_GetBillAgingByRevenueStream(BillTypeID, StageID);

            if (!string.IsNullOrEmpty(searchValue))
            {

                // Amount and TransactionCount are nullable here and are searched as plain text.
                // Lower-casing the search text only matters for the revenue stream name.
                _BillAgingByRevenueStreamList = _BillAgingByRevenueStreamList.Where(t => (t.RevenueStreamName != null && t.RevenueStreamName.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.Amount != null && t.Amount.ToString().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TransactionCount != null && t.TransactionCount.ToString().Trim().Contains(searchValue.ToLower().Trim()))).ToList();
            }




            // Totals sent alongside the page, keyed by column name.
            IDictionary<string, object> userData = new Dictionary<string, object>();

            // The sums are taken after the search but before paging, so they cover every filtered
            // row and not just the current page. Sum over nullable values skips nulls: amounts
            // 100, null and 50 give 150, and an empty list gives 0.
            userData["Amount"] = _BillAgingByRevenueStreamList.Sum(t => t.Amount);
            userData["TransactionCount"] = _BillAgingByRevenueStreamList.Sum(t => t.TransactionCount);


            if (!string.IsNullOrEmpty(sortColumn) && !string.IsNullOrEmpty(sortColumnDir))
            {
                _BillAgingByRevenueStreamList = _BillAgingByRevenueStreamList.OrderBy(sortColumn + " " + sortColumnDir).ToList();
            }

            recordsTotal = _BillAgingByRevenueStreamList.Count;

            List<usp_GetBillAgingByRevenueStream_Result> data = _BillAgingByRevenueStreamList.Skip(skip).Take(pageSize).ToList();


            // The extra userdata object carries the two totals next to the standard grid fields.
            return Json(new { draw = draw, recordsFiltered = recordsTotal, recordsTotal = recordsTotal, data = data, userdata = userData }, JsonRequestBehavior.AllowGet);
        }


        [HttpGet]
        public ActionResult BillAgingByRevenueStreamExportToExcel(int BillTypeID, int StageID)
        {
            IList<usp_GetBillAgingByRevenueStream_Result> _BillAgingByRevenueStreamList;

            _BillAgingByRevenueStreamList = new BLOperationManager().BL_GetBillAgingByRevenueStream(BillTypeID, StageID);

            string[] _ExcelHeaderName = {
                "RevenueStreamName",
                "Amount",
                "TransactionCount"
            };

            // Both numeric columns of this report are passed for number formatting.
            string[] _ExcelColumnTodataFormat = { "Amount", "TransactionCount" };

            return ExportToExcel(_BillAgingByRevenueStreamList, RouteData, _ExcelHeaderName, true, _ExcelColumnTodataFormat);
        }


        [HttpGet]
        public ActionResult BillAgingDetailsByRevenueStream(int? btypeId, int? stgid, int? rstrmID)
        {
            // rstrmID is nullable, and a null compared with > 0 is false, so a missing or
            // non-positive revenue stream id redirects to the summary page.
            if(rstrmID > 0)
            {


            // The drill-down filters are kept in ViewBag for the view. btypeId and stgid may still
            // be null here.
            ViewBag.BillTypeID = btypeId;
            ViewBag.StageID = stgid;
            ViewBag.RevenueStreamID = rstrmID;
            }

            else
            {
                return RedirectToAction("BillAgingByRevenueStream");
            }
            return View();
        }


        [HttpPost]
        public JsonResult BillAgingDetailsByRevenueStreamLoadData(int? BillTypeID, int? StageID, int? RevenueStreamID)
        {
            var draw = Request.Form.GetValues("draw").FirstOrDefault();
            var start = Request.Form.GetValues("start").FirstOrDefault();
            var length = Request.Form.GetValues("length").FirstOrDefault();
            var sortColumn = Request.Form.GetValues("columns[" + Request.Form.GetValues("order[0][column]").FirstOrDefault() + "][name]").FirstOrDefault();
            var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
            var searchValue = Request.Form.GetValues("search[value]")[0];
            int pageSize = length != null ? TrynParse.parseInt(length) : 0;
            int skip = start != null ? TrynParse.parseInt(start) : 0;
            int recordsTotal = 0;

            IList<usp_GetBillAgingDetailByRevenueStream_Result> _BillAgingDetailByRevenueStreamList;

            // The nullable ids are passed through as they are, including null.
            _BillAgingDetailByRevenueStreamList = new BLOperationManager().BL_GetBillAgingDetailByRevenueStream(BillTypeID, StageID, RevenueStreamID);

            if (!string.IsNullOrEmpty(searchValue))
            {

                // Only the taxpayer name, RIN and type are searchable in this grid, although the
                // export also lists bill and contact fields.
                _BillAgingDetailByRevenueStreamList = _BillAgingDetailByRevenueStreamList.Where(t => (t.TaxPayerName != null && t.TaxPayerName.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TaxPayerRIN != null && t.TaxPayerRIN.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TaxPayerTypeName != null && t.TaxPayerTypeName.ToLower().Trim().Contains(searchValue.ToLower().Trim()))).ToList();
            }


            if (!string.IsNullOrEmpty(sortColumn) && !string.IsNullOrEmpty(sortColumnDir))
            {
                _BillAgingDetailByRevenueStreamList = _BillAgingDetailByRevenueStreamList.OrderBy(sortColumn + " " + sortColumnDir).ToList();
            }
            recordsTotal = _BillAgingDetailByRevenueStreamList.Count;

            List<usp_GetBillAgingDetailByRevenueStream_Result> data = _BillAgingDetailByRevenueStreamList.Skip(skip).Take(pageSize).ToList();

            return Json(new { draw = draw, recordsFiltered = recordsTotal, recordsTotal = recordsTotal, data = data }, JsonRequestBehavior.AllowGet);
        }


        [HttpGet]
        public ActionResult BillAgingDetailsByRevenueStreamExportToExcel(int? BillTypeID, int? StageID, int? RevenueStreamID)
        {
            IList<usp_GetBillAgingDetailByRevenueStream_Result> _BillByRevenueStreamDetailList;

            // Same detail query as the grid, with no search or sort, so every row for the chosen
            // stream is exported.
            _BillByRevenueStreamDetailList = new BLOperationManager().BL_GetBillAgingDetailByRevenueStream(BillTypeID, StageID, RevenueStreamID);

            // This column list includes TaxPayerTIN, ContactNumber and ContactAddress, which the
            // detail grid does not search.
            string[] _ExcelHeaderName = {
                "TaxPayerTypeName",
                "TaxPayerName",
                "TaxPayerTIN",
                "BillRef",
                "BillDate",
                "Amount",
                "BillStatusName",
                "ContactNumber",
                "ContactAddress"
            };


            string[] _ExcelColumnTodataFormat = { "Amount" };

            return ExportToExcel(_BillByRevenueStreamDetailList, RouteData, _ExcelHeaderName, true, _ExcelColumnTodataFormat);
        }


        [HttpGet]
        public ActionResult POATaxPayerWithoutAsset()
        {
            // The permission name comes from getUrl() and is checked by
            // UtilityController.CheckAccess. If access is refused, the user is sent to
            // Utility/AccessDenied before any dropdown is filled.
            string permissionName = getUrl();
            var checkfor = new UtilityController().CheckAccess(permissionName);
            if (!checkfor)
            {
                return RedirectToAction("AccessDenied", "Utility");
            }
            // Dropdowns for the year, tax office and taxpayer type filters are prepared before the
            // view renders.
            UI_FillYearDropDown();

            UI_FillTaxOfficeDropDown(null, false);
            UI_FillTaxPayerTypeDropDown(null, 0);

            return View();
        }

        [HttpPost]
        public JsonResult POATaxPayerWithoutAssetLoadData(int TaxYear, DateTime? FromDate, DateTime? ToDate, int TaxPayerTypeID, int TaxOfficeID)
        {
            // Same paging protocol as the other LoadData actions, with the values typed as string.
            string draw = Request.Form.GetValues("draw").FirstOrDefault();
            string start = Request.Form.GetValues("start").FirstOrDefault();
            string length = Request.Form.GetValues("length").FirstOrDefault();
            string sortColumn = Request.Form.GetValues("columns[" + Request.Form.GetValues("order[0][column]").FirstOrDefault() + "][name]").FirstOrDefault();
            string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
            string searchValue = Request.Form.GetValues("search[value]")[0];
            int pageSize = length != null ? TrynParse.parseInt(length) : 0;
            int skip = start != null ? TrynParse.parseInt(start) : 0;
            int recordsTotal = 0;

            IList<usp_GetPOATaxPayerWithoutAsset_Result> _POATaxPayerWithoutAssetList;
            // The year, date range, taxpayer type and tax office filters go straight to the
            // business layer, which returns the full unpaged list.
            _POATaxPayerWithoutAssetList = new BLOperationManager().BL_GetPOATaxPayerWithoutAsset(TaxYear, FromDate, ToDate, TaxPayerTypeID, TaxOfficeID);

            if (!string.IsNullOrEmpty(searchValue))
            {
                // Search covers the RIN, name, mobile number and address, each checked for null
                // before the case-insensitive substring match.
                _POATaxPayerWithoutAssetList = _POATaxPayerWithoutAssetList.Where(t => (t.TaxPayerRIN != null && t.TaxPayerRIN.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TaxPayerName != null && t.TaxPayerName.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TaxPayerMobileNumber != null && t.TaxPayerMobileNumber.ToLower().Trim().Contains(searchValue.ToLower().Trim()))
                || (t.TaxPayerAddress != null && t.TaxPayerAddress.ToLower().Trim().Contains(searchValue.ToLower().Trim()))).ToList();
            }

            if (!string.IsNullOrEmpty(sortColumn) && !string.IsNullOrEmpty(sortColumnDir))
            {
                _POATaxPayerWithoutAssetList = _POATaxPayerWithoutAssetList.OrderBy(sortColumn + " " + sortColumnDir).ToList();
            }

            recordsTotal = _POATaxPayerWithoutAssetList.Count;
            // The extra ToList only copies the sorted list before paging; the page returned is the
            // same.
            List<usp_GetPOATaxPayerWithoutAsset_Result> _Data = _POATaxPayerWithoutAssetList.ToList().Skip(skip).Take(pageSize).ToList();

            return Json(new { draw = draw, recordsFiltered = recordsTotal, recordsTotal = recordsTotal, data = _Data }, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public FileResult POATaxPayerWithoutAssetExportToExcel(int TaxYear, DateTime? FromDate, DateTime? ToDate, int TaxPayerTypeID, int TaxOfficeID)
        {
            IList<usp_GetPOATaxPayerWithoutAsset_Result> _POATaxPayerWithoutAssetList;
            _POATaxPayerWithoutAssetList = new BLOperationManager().BL_GetPOATaxPayerWithoutAsset(TaxYear, FromDate, ToDate, TaxPayerTypeID, TaxOfficeID);

            string[] _ExcelHeaderName = {
                "TaxPayerTypeName",
                "TaxPayerRIN",
                "TaxPayerName",
                "TaxPayerMobileNumber",
                "TaxPayerAddress"
            };

            // Uses the three-argument ExportToExcel call, so no columns are passed for number
            // formatting.
            return ExportToExcel(_POATaxPayerWithoutAssetList, RouteData, _ExcelHeaderName);
        }


        [HttpGet]
        public ActionResult RunAutoProfiler()
        {
            // Fills the same three dropdowns as POATaxPayerWithoutAsset but runs no access check
            // and loads no data.
            UI_FillYearDropDown();
            UI_FillTaxOfficeDropDown(null, false);
            UI_FillTaxPayerTypeDropDown(null, 0);

            return View();
        }


    }
}
