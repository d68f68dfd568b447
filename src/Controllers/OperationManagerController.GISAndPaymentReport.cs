/*
 * Imports GIS property records page by page from a remote API into local tables, and reports
 * payments grouped by revenue stream. CallGISApi fetches a page only when no GISFileHolder row for
 * that page number exists. It hands the parsed response to InsertIntoFile, which stores files,
 * parties, invoices, assessments and assets, then builds an owner and assessment summary for the
 * GISSearchParameter view. The revenue stream actions render a filter page, answer paged, searched
 * and sorted table requests with totals, and export the same data to Excel. Each action that
 * starts with an access check redirects to Utility/AccessDenied when the check fails.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Web.GISModels;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Transactions;
using System.Web.Mvc;
using WELVEBEX.Web.Filters;
using System.Linq.Dynamic;
using System.Reflection;
using System.Web;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
        #region GIS 
        // POST: OperationManager/CallGISApi
        [HttpPost]
        public ActionResult CallGISApi(string PageNo)
        {
            // Access is checked against the current request's URL; on failure the user is
            // redirected and neither the GIS API nor the database is touched.
            if (!new UtilityController().CheckAccess(getUrl()))
            {
                return RedirectToAction("AccessDenied", "Utility");
            }
            string clientID = NewCommon.GISLogin;
            // The modified-date window sent to the API is fixed here, so every page request asks
            // for the same range.
            string fromDate = "2022-01-31";
            string toDate = "2022-12-31";
            ResultModel result = new ResultModel();
            List<GISFileHolder> file = new List<GISFileHolder>();
            List<ReturnObject> fileObject = new List<ReturnObject>();


            // A page counts as already imported once any GISFileHolder row carries its page
            // number; in that case the remote API is not called again and the stored rows are
            // reported instead.
            var checkIfAlreadyCalled = _appDbContext.GISFileHolder.FirstOrDefault(o=>o.PageNo == PageNo);
            if (checkIfAlreadyCalled == null)
            {
                var GISUrl = NewCommon.GISApi;
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(GISUrl);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Method = "POST";

                // Sets the allowed TLS versions for the whole process, and it has to happen before
                // GetRequestStream opens the connection.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    // The body is a JSON object with ClientID, ModifiedFromDate, ModifiedToDate
                    // and PageNo, so the API returns only the requested page.
                    string json = JsonConvert.SerializeObject(new { ClientID = clientID, ModifiedFromDate = fromDate, ModifiedToDate = toDate, PageNo = PageNo });

                    streamWriter.Write(json);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
                // The request body must be fully written and the writer closed before GetResponse
                // sends the request and waits for the reply.
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {

                    var result1 = streamReader.ReadToEnd();
                    var xResult = JObject.Parse(result1);
                    // The raw text is deserialized into ResultModel, whose File list drives every
                    // insert in InsertIntoFile.
                    result = JsonConvert.DeserializeObject<ResultModel>(result1);
                    fileObject = InsertIntoFile(result, PageNo);

                }
            }
            else
            {
                // Passes the freshly constructed ResultModel with nothing fetched from the API, so
                // InsertIntoFile adds no new files and reports the rows stored earlier for this
                // page.
                fileObject = InsertIntoFile(result, PageNo);
            }

            // The view receives the owner summary rows together with the page number they came
            // from.
            ViewBag.gisFile = fileObject;
            ViewBag.PageNo = PageNo;

            return View("GISSearchParameter");

        }

        /// <summary>
        /// Stores one API page into the GIS tables, then returns one summary row per owner stored
        /// for that page. NonAction keeps MVC from routing requests to it, so it runs only when
        /// called from code such as CallGISApi.
        /// </summary>
        [NonAction]
        public List<ReturnObject> InsertIntoFile(ResultModel resultModel, string PageNo)
        {
            List<GISFileHolder> file = new List<GISFileHolder>();
            List<ReturnObject> fileObject = new List<ReturnObject>();

            // When the result has no File list nothing is inserted, but the summary below is still
            // built from whatever rows the page already has.
            if (resultModel.File != null)
            {
                // FileId is a local counter that restarts at 1 on every call, so it identifies a
                // file only together with PageNo. For example, a page with three files stores
                // FileId 1, 2 and 3, and their parties, invoices, assessments and assets reuse the
                // same numbers.
                long fileId = 0;
                var get = resultModel.File.ToList();
                foreach (var data in get)
                {
                    fileId++;
                    //--insert into GISFileHolder
                    GISFileHolder file1 = new GISFileHolder();
                    file1.FileId = fileId;
                    file1.PageNo = PageNo;
                    file1.FileNumber = data.FileNumber;
                    file1.CreationDate = data.CreationDate;
                    file1.ModifiedDate = data.ModifiedDate;
                    file1.DateSaved = DateTime.Now;
                    _appDbContext.GISFileHolder.Add(file1);

                    // Each party is saved with the file's number, FileId and PageNo; the summary
                    // below later picks out the parties whose PartyRelation is Owner.
                    foreach (var item in data.Party)
                    {
                        //--insert into GISFileParty 
                        GISFileParty gisparty = new GISFileParty();

                        gisparty.DateSaved = DateTime.Now;
                        gisparty.PartyGender = item.PartyGender;
                        gisparty.PartyPhone1 = item.PartyPhone1;
                        gisparty.PartyTIN = item.PartyTIN;
                        gisparty.FileNumber = data.FileNumber;
                        gisparty.FileId = fileId;
                        gisparty.PageNo = PageNo;
                        gisparty.PartyExtID = item.PartyExtID;
                        gisparty.PartyID = item.PartyID;
                        gisparty.PartyTitle = item.PartyTitle;
                        gisparty.PartyFirstName = item.PartyFirstName;
                        gisparty.PartyLastName = item.PartyLastName;
                        gisparty.PartyMiddleName = item.PartyMiddleName;
                        gisparty.PartyFullName = item.PartyFullName;
                        gisparty.PartyType = item.PartyType;
                        gisparty.PartyDOB = item.PartyDOB;
                        gisparty.PartyNIN = item.PartyNIN;
                        gisparty.PartyPhone2 = item.PartyPhone2;
                        gisparty.PartyEmail = item.PartyEmail;
                        gisparty.PartyNationality = item.PartyNationality;
                        gisparty.PartyMaritalStatus = item.PartyMaritalStatus;
                        gisparty.PartyOccupation = item.PartyOccupation;
                        gisparty.ContactAddress = item.ContactAddress;
                        gisparty.PartyRelation = item.PartyRelation;
                        gisparty.AcquisitionDate = item.AcquisitionDate;
                        _appDbContext.GISFileParty.Add(gisparty);

                    }

                    foreach (var item in data.Invoice)
                    {
                        GISFileInvoice GISInvoice = new GISFileInvoice();
                        GISInvoice.FileId = fileId;
                        GISInvoice.PageNo = PageNo;
                        GISInvoice.FileNumber = data.FileNumber;
                        GISInvoice.InvoiceDate = item.InvoiceDate;
                        GISInvoice.InvoiceAmount = item.InvoiceAmount;
                        GISInvoice.InvoiceNumber = item.InvoiceNumber;
                        GISInvoice.isReversal = item.isReversal;
                        GISInvoice.InvoiceID = item.InvoiceID;
                        GISInvoice.DateSaved = DateTime.Now;
                        _appDbContext.GISFileInvoice.Add(GISInvoice);

                        foreach (var inV in item.Items)
                        {
                            //--insert into Invoice items 
                            GISFileInvoiceItem GISInvoiceItem = new GISFileInvoiceItem();
                            // Items are linked to their parent invoice through InvoiceID converted
                            // to Int64, rather than through FileId.
                            GISInvoiceItem.InvoiceID = Convert.ToInt64(item.InvoiceID);
                            GISInvoiceItem.Amount = inV.Amount;
                            GISInvoiceItem.FileNumber = data.FileNumber;
                            GISInvoiceItem.PageNo = PageNo;
                            GISInvoiceItem.RevenueHeadId = inV.RevenueHeadId;
                            GISInvoiceItem.Description = inV.Description;
                            GISInvoiceItem.Year = inV.Year;
                            GISInvoiceItem.DateSaved = DateTime.Now;
                            _appDbContext.GISFileInvoiceItem.Add(GISInvoiceItem);
                        }
                    }

                    foreach (var item in data.Assessment)
                    {
                        //--insert into  assessment
                        GISFileAssessment GISAssessment = new GISFileAssessment();
                        GISAssessment.FileId = fileId;
                        GISAssessment.PageNo = PageNo;
                        GISAssessment.FileNumber = data.FileNumber;
                        GISAssessment.AssessmentID = item.AssessmentID;
                        GISAssessment.AssessmentYear = item.AssessmentYear;
                        GISAssessment.DateSaved = DateTime.Now;
                        _appDbContext.GISFileAssessment.Add(GISAssessment);

                        foreach (var assItem in item.LsAssessments)
                        {
                            //--insert into  assessment items
                            GISFileAssessmentItem GISAssessmentItem = new GISFileAssessmentItem();
                            // Assessment items are tied to their assessment by AssessmentID and to
                            // the file by FileNumber and PageNo; the per-file totals below sum
                            // these rows.
                            GISAssessmentItem.AssessmentID = item.AssessmentID;
                            GISAssessmentItem.AssetNumber = assItem.AssetNumber;
                            GISAssessmentItem.PageNo = PageNo;
                            GISAssessmentItem.FileNumber = data.FileNumber;
                            GISAssessmentItem.AssessmentAmount = assItem.AssessmentAmount;
                            GISAssessmentItem.DateSaved = DateTime.Now;
                            _appDbContext.GISFileAssessmentItem.Add(GISAssessmentItem);
                        }
                    }
                    // Assets keep the PartyID supplied by the API alongside the file keys
                    // FileNumber, FileId and PageNo.
                    foreach (var item in data.Asset)
                    {

                        // Asset 
                        GISFileAsset GISAsset = new GISFileAsset();
                        GISAsset.AssetNumber = item.AssetNumber;
                        GISAsset.AssetName = item.AssetName;
                        GISAsset.FileNumber = data.FileNumber;
                        GISAsset.AssetType = item.AssetType;
                        GISAsset.AssetSubType = item.AssetSubType;
                        GISAsset.AssetLGA = item.AssetLGA;
                        GISAsset.AssetDistrict = item.AssetDistrict;
                        GISAsset.AssetWard = item.AssetWard;
                        GISAsset.AssetBillingZone = item.AssetBillingZone;
                        GISAsset.AssetSubzone = item.AssetSubzone;
                        GISAsset.AssetUse = item.AssetUse;
                        GISAsset.AssetPurpose = item.AssetPurpose;
                        GISAsset.AssetAddress = item.AssetAddress;
                        GISAsset.AssetRoadName = item.AssetRoadName;
                        GISAsset.AssetOffStreet = item.AssetOffStreet;
                        GISAsset.HoldingType = item.HoldingType;
                        GISAsset.AssetCofO = item.AssetCofO;
                        GISAsset.TitleDocument = item.TitleDocument;
                        GISAsset.SupportingDocument = item.SupportingDocument;
                        GISAsset.PartyID = item.PartyID;
                        GISAsset.OccupierStatus = item.OccupierStatus;
                        GISAsset.AnyOccupants = item.AnyOccupants;
                        GISAsset.OccupancyType = item.OccupancyType;
                        GISAsset.AssetModifiedDate = item.AssetModifiedDate;
                        GISAsset.AssetFootprintPresent = item.AssetFootprintPresent;
                        GISAsset.AssetAge = item.AssetAge;
                        GISAsset.AssetCompletionYear = item.AssetCompletionYear;
                        GISAsset.AssetFurnished = item.AssetFurnished;
                        GISAsset.AssetSize = item.AssetSize;
                        GISAsset.AssetPerimeter = item.AssetPerimeter;
                        GISAsset.NumberOfFloors = item.NumberOfFloors;
                        GISAsset.AssetLatitude = item.AssetLatitude;
                        GISAsset.AssetLongitude = item.AssetLongitude;
                        GISAsset.StateOfRepair = item.StateOfRepair;
                        GISAsset.LevelOfCompletion = item.LevelOfCompletion;
                        GISAsset.HasGenerator = item.HasGenerator;
                        GISAsset.HasSwimmingPool = item.HasSwimmingPool;
                        GISAsset.HasFence = item.HasFence;
                        GISAsset.HasBuildings = item.HasBuildings;
                        GISAsset.NumberOfBldgs = item.NumberOfBldgs;
                        GISAsset.WallMaterial = item.WallMaterial;
                        GISAsset.RoofMaterial = item.RoofMaterial;
                        GISAsset.SewageAccess = item.SewageAccess;
                        GISAsset.ElectricConnection = item.ElectricConnection;
                        GISAsset.WaterConnectionType = item.WaterConnectionType;
                        GISAsset.SolidWasteCollectionType = item.SolidWasteCollectionType;
                        GISAsset.DateSaved = DateTime.Now;
                        GISAsset.FileId = fileId;
                        GISAsset.PageNo = PageNo;
                        _appDbContext.GISFileAsset.Add(GISAsset);
                    }
                }

                // All rows for the page are added first and written by this single SaveChanges
                // call. Because CallGISApi's cache check looks for GISFileHolder rows, a page
                // counts as imported only after this call succeeds.
                _appDbContext.SaveChanges();

            }

            // Reads back from the database rather than from the API result, so the summary is
            // built the same way whether the page was just inserted or stored earlier.
            var owner = _appDbContext.GISFileParty.Where(o => o.PageNo == PageNo && o.PartyRelation == "Owner").ToList();
            // Per-file assessment total: AssessmentAmount values are converted to Int64 and summed
            // by FileNumber. For example, items of 1500 and 2500 for one file give a TotalSum of
            // 4000.
            var meAssessment = _appDbContext.GISFileAssessmentItem.Where(o => o.PageNo == PageNo).GroupBy(i => i.FileNumber).Select(g => new { fileNumber = g.Key, TotalSum = g.Sum(i => Convert.ToInt64(i.AssessmentAmount)) }).ToList();

            // One row is produced per owner party, so a file with two owners appears twice, each
            // row carrying the same assessment total.
            foreach (var o in owner)
            {
                ReturnObject R = new ReturnObject();
                R.FileNumber = o.FileNumber;
                R.OwnerPhoneNumber = o.PartyPhone1;
                R.OwnerFullName = o.PartyFullName;
                R.FileNumber = o.FileNumber;
                R.PageNo = o.PageNo;
                // Files with no assessment items get a null AssessmentAmount through the
                // null-conditional operator.
                R.AssessmentAmount = meAssessment.FirstOrDefault(a => a.fileNumber == o.FileNumber)?.TotalSum.ToString();
                fileObject.Add(R);
            }
            return fileObject;

        }

        #endregion

        /// <summary>
        /// Renders the revenue stream filter page after the access check, supplying payment-type
        /// options and year choices.
        /// </summary>
        [HttpGet]
        public ActionResult PaymentByRevenueStream()
        {
            var menuUrl = getUrl();
            var action = new UtilityController().CheckAccess(menuUrl);
            if (!action)
            {
                return RedirectToAction("AccessDenied", "Utility");
            }
            else
            {
                // The values 0, 1 and 2 are what the view posts back as PaymentTypeID; 0, labelled
                // All, is preselected.
                var PaymentTypeList = new List<SelectListItem>
                {
                new SelectListItem { Value = "0", Text = "All",Selected = true},
                new SelectListItem { Value = "1", Text = "Settlement" },
                new SelectListItem { Value = "2", Text = "Payment On Account" },
                };

                ViewBag.PaymentTypeList = PaymentTypeList;

                // Year options are filled by a shared helper before the view renders.
                UI_FillYearDropDown();

                return View();
            }
        }


        /// <summary>
        /// Answers DataTables-style server-side requests. It reads the draw, paging, sort and
        /// search fields from the posted form, filters the business-layer rows in memory, then
        /// totals, sorts and pages them and returns JSON.
        /// </summary>
        [HttpPost]
        public JsonResult PaymentByRevenueStreamLoadData(int TaxYear, DateTime? FromDate, DateTime? ToDate, int PaymentTypeID)
        {
            // draw is echoed back unchanged so the client can match the reply to its request.
            var draw = Request.Form.GetValues("draw").FirstOrDefault();
            var start = Request.Form.GetValues("start").FirstOrDefault();
            var length = Request.Form.GetValues("length").FirstOrDefault();

            // The sort column's name is found in two steps: order[0][column] gives an index, which
            // selects the matching columns[i][name] field.
            var sortColumn = Request.Form.GetValues(("columns[" + Request.Form.GetValues("order[0][column]").FirstOrDefault() + "][name]")).FirstOrDefault();
            var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
            var vFilter = Request.Form.GetValues("search[value]")[0];

            // A missing length gives a pageSize of 0, and Take(0) below then returns an empty
            // page.
            var pageSize = length != null ? WELVEBEX.Common.TrynParse.parseInt(length) : 0;
            var skip = start != null ? WELVEBEX.Common.TrynParse.parseInt(start) : 0;
            var recordsTotal = 0;

            //Set Source Data here
            var data = new BLOperationManager().BL_GetPaymentByRevenueStream(PaymentTypeID, TaxYear, FromDate, ToDate);

            #region Search Filter Code
            // Search ignores case on RevenueStreamName. Amount and TransactionCount are matched as
            // text, so a filter of 12 keeps an amount of 1200 or a count of 312. Null values never
            // match.
            if (!string.IsNullOrEmpty(vFilter))
            {
                data = data.Where(t =>
                ((t.RevenueStreamName != null && t.RevenueStreamName.ToLower().Trim().Contains(vFilter.ToLower().Trim())) ||
                 (t.Amount.HasValue && t.Amount.GetValueOrDefault().ToString().Trim().Contains(vFilter.ToLower().Trim())) ||
                 (t.TransactionCount.HasValue && t.TransactionCount.GetValueOrDefault().ToString().Trim().Contains(vFilter.ToLower().Trim()))
                )).ToList();
            }
            #endregion

            // Totals are taken after searching but before paging, so they cover every filtered
            // row, not only the rows on the page shown.
            IDictionary<string, object> totals = new Dictionary<string, object>();
            totals["Amount"] = data.Sum(t => t.Amount);
            totals["TransactionCount"] = data.Sum(t => t.TransactionCount);

            #region Sorting Code
            // Sorting runs only when both a column name and a direction were posted.
            if (!(string.IsNullOrEmpty(sortColumn) || string.IsNullOrEmpty(sortColumnDir)))
            {
                // The posted name is used only if it matches a public property of the row type,
                // and the direction only if it is asc or desc. Only a declared property name
                // reaches the dynamic OrderBy string; for example, amount with DESC becomes
                // "Amount desc".
                var sortProperty = GetRevenueStreamSortProperty(data, sortColumn);
                var direction = sortColumnDir.Trim().ToLowerInvariant();
                if (sortProperty != null && (direction == "asc" || direction == "desc"))
                {
                    data = data.OrderBy(sortProperty + " " + direction).ToList();
                }
            }
            #endregion

            #region Record total count and List
            // recordsTotal counts the filtered rows and is sent as both recordsTotal and
            // recordsFiltered.
            recordsTotal = data.Count;
            // Paging example: with start 20 and length 10, rows 21 to 30 of the sorted list are
            // returned.
            var records = data.Skip(skip).Take(pageSize).ToList();
            #endregion

            // DenyGet makes MVC refuse to return this JSON in answer to GET requests.
            return Json(new { draw = draw, recordsFiltered = recordsTotal, recordsTotal = recordsTotal, data = records, totals = totals }, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Exports the same business-layer rows as the table, without the table's search, sorting
        /// or paging. It passes the three named columns and marks Amount and TransactionCount as
        /// the columns to sum.
        /// </summary>
        [HttpGet]
        public ActionResult PaymentByRevenueStreamExportToExcel(int TaxYear, DateTime? FromDate, DateTime? ToDate, int PaymentTypeID)
        {
            var data = new BLOperationManager().BL_GetPaymentByRevenueStream(PaymentTypeID, TaxYear, FromDate, ToDate);
            string[] columns = { "RevenueStreamName", "Amount", "TransactionCount" };
            string[] columnToSum = { "Amount", "TransactionCount" };

            return ExportToExcel(data, RouteData, columns, true, columnToSum);
        }

        /// <summary>
        /// Resolves a sort name to the declared property name of T, ignoring case and surrounding
        /// spaces, or returns null if no public instance property matches. The source argument is
        /// used only to infer T.
        /// </summary>
        private static string GetRevenueStreamSortProperty<T>(IEnumerable<T> source, string name)
        {
            var property = typeof(T).GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property != null ? property.Name : null;
        }






    }
}
