/*
 * Answers paged grid requests and renders profile pages for three groups of actions (WMRe, WMH and
 * WMS) within the shared ProfileController. The view actions check the id, look the profile up
 * through BLProfile, and either render it or redirect to the WMH or WMS list action. Each JSON
 * action reads draw, start, length, search and order fields from the posted form and loads the
 * full row list from BLProfile. It then filters and sorts that list in memory and pages it with
 * Skip and Take. It returns the page with the total and filtered counts, or logs any exception to
 * Elmah and returns an empty object.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Dynamic;
using System.Web;
using System.Web.Mvc;
using WELVEBEX.Web.Filters;
using WELVEBEX.Common;
using System.Transactions;
using Microsoft.Reporting.WebForms;
using Vereyon.Web;
using FlashMessages = Vereyon.Web.FlashMessage;
using Newtonsoft.Json;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
        /// <summary>
        /// Returns one page of the taxpayer rows of the profile whose id is in the query string.
        /// Its body is identical to GetWMHTaxPayerData and GetWMSTaxPayerData.
        /// </summary>
        public JsonResult GetWMReTaxPayerData()
        {
            // The dictionary is created outside the try so it can always be serialized. All keys
            // are added only after every step succeeds, so a failure while reading, loading,
            // filtering or sorting yields an empty JSON object.
            var result = new Dictionary<string, object>();
            try
            {
                // NameValueCollection.GetValues returns null for a missing key, so indexing [0]
                // throws when a field is absent. A request lacking any of these form fields
                // therefore ends in the catch block.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                // start and length drive the Skip/Take below; for example start=20 and length=10
                // return rows 21 to 30 of the sorted, filtered list.
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The profile id comes from the query string, while every grid parameter comes
                // from the posted form, so the request needs both.
                int ProfileID = WELVEBEX.Common.TrynParse.parseInt(Request.QueryString["id"]);
                IList<usp_GetProfileTaxPayerData_Result> mProfileList = new BLProfile().BL_GetProfileTaxPayerData(new Profile { ProfileID = ProfileID });
                // This count is taken before filtering and becomes recordsTotal, while the count
                // after filtering but before paging becomes recordsFiltered.
                var TotalData = mProfileList.Count;
                // IsNullOrWhiteSpace already covers the null and empty cases, so a search of only
                // spaces skips filtering and keeps every row.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // The match is a case-insensitive substring test on any listed field. A row
                    // with a null field can still match on its other fields.
                    mProfileList = mProfileList.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }
                // Sorting runs after filtering and before paging, so Skip/Take cut the page out of
                // the sorted order. The helper receives the raw column index string and direction
                // exactly as posted.
                mProfileList = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                // Skip past the end gives an empty page, and Take with a length of zero or less
                // returns no rows.
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                // draw is echoed back as a number so the client can match this response to the
                // request that asked for it.
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            // AllowGet lets GET requests receive the JSON. The fields are read from Request.Form,
            // so a GET without a form body ends in the catch and gets the empty object.
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }

        /// <summary>
        /// Returns one page of the asset rows of the profile whose id is in the query string. Its
        /// body is identical to GetWMHAssetData.
        /// </summary>
        public JsonResult GetWMReAssetData()
        {
            var result = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int ProfileID = WELVEBEX.Common.TrynParse.parseInt(Request.QueryString["id"]);
                IList<usp_GetProfileAssetData_Result> mProfileList = new BLProfile().BL_GetProfileAssetData(new Profile { ProfileID = ProfileID });
                var TotalData = mProfileList.Count;
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // GetValueOrDefault turns a null TaxPayerCount into 0, so a search for "0"
                    // also matches rows with no count. This differs from GetWMHData and
                    // GetWMSData, which skip null counts.
                    mProfileList = mProfileList.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount).GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();
                }
                mProfileList = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }

        // GET: WMH profile
        public ActionResult WMH()
        {
            // No model or ViewBag value is set here. The WMH detail actions redirect to this
            // action when the id is missing, not positive, or unknown.
            return View();
        }
        /// <summary>
        /// A null id makes the lifted comparison id &gt; 0 false, so both null and non-positive ids
        /// redirect to the WMH list without a lookup.
        /// </summary>
        public ActionResult WMH_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // ViewBag.ProfileID is set before the lookup; it only reaches a view when the
                // profile is found and rendered.
                ViewBag.ProfileID = id;
                // The lookup passes IntStatus = 2 along with the id. A null result from the
                // business layer sends the user back to the list instead of rendering an empty
                // page.
                var mProfile = new BLProfile().BL_GetProfileDetails(new Profile() { ProfileID = id ?? default(int), IntStatus = 2 });
                if (mProfile != null)
                {
                    return View(mProfile);
                }
                else
                {
                    // Redirecting, rather than returning a not-found result, keeps the user on the
                    // WMH list page.
                    return RedirectToAction("WMH");
                }
            }
            else
            {
                return RedirectToAction("WMH");
            }
        }
        /// <summary>
        /// Follows the same checks and redirects as WMH_TaxPayer but renders the WMH_Asset view
        /// with the profile.
        /// </summary>
        public ActionResult WMH_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var mProfile = new BLProfile().BL_GetProfileDetails(new Profile() { ProfileID = id ?? default(int), IntStatus = 2 });
                if (mProfile != null)
                {
                    return View(mProfile);
                }
                else
                {
                    return RedirectToAction("WMH");
                }
            }
            else
            {
                return RedirectToAction("WMH");
            }
        }

        /// <summary>
        /// Lists profiles rather than one profile's rows, so it reads no id from the query string.
        /// </summary>
        public JsonResult GetWMHData()
        {
            var result = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The fixed description text and IntSearchType = 2 are handed to the business
                // layer, which decides how they select profiles. GetWMSData differs only in this
                // text.
                IList<usp_GetProfileData_Result> mProfileList = new BLProfile().BL_GetProfileData(new Profile { ProfileDescription = "Waste Management Fees - Hotel", IntSearchType = 2 });
                var TotalData = mProfileList.Count;
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Rows with a null TaxPayerCount can only match on reference number or
                    // description. A count of 12 matches a search for "2" because the number is
                    // compared as text.
                    mProfileList = mProfileList.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }
                mProfileList = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }

        /// <summary>
        /// Same flow and search fields as GetWMReTaxPayerData, backed by the same
        /// BL_GetProfileTaxPayerData call.
        /// </summary>
        public JsonResult GetWMHTaxPayerData()
        {
            var result = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int ProfileID = WELVEBEX.Common.TrynParse.parseInt(Request.QueryString["id"]);
                IList<usp_GetProfileTaxPayerData_Result> mProfileList = new BLProfile().BL_GetProfileTaxPayerData(new Profile { ProfileID = ProfileID });
                var TotalData = mProfileList.Count;
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    mProfileList = mProfileList.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }
                // Uses the taxpayer sort helper, which takes and returns
                // usp_GetProfileTaxPayerData_Result rows.
                mProfileList = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }

        /// <summary>
        /// Same flow as GetWMReAssetData. A null TaxPayerCount is searched as 0 here as well.
        /// </summary>
        public JsonResult GetWMHAssetData()
        {
            var result = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int ProfileID = WELVEBEX.Common.TrynParse.parseInt(Request.QueryString["id"]);
                IList<usp_GetProfileAssetData_Result> mProfileList = new BLProfile().BL_GetProfileAssetData(new Profile { ProfileID = ProfileID });
                var TotalData = mProfileList.Count;
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    mProfileList = mProfileList.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount).GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();
                }
                // Uses the asset sort helper, which works on usp_GetProfileAssetData_Result rows.
                mProfileList = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }

        // GET: WMS profile
        public ActionResult WMS()
        {
            // No model is passed. The WMS detail actions redirect here when the id is missing, not
            // positive, or unknown.
            return View();
        }
        /// <summary>
        /// Mirrors WMH_TaxPayer but sends failures back to the WMS list instead of WMH.
        /// </summary>
        public ActionResult WMS_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                // The same IntStatus = 2 lookup as the WMH actions. A null result causes the
                // redirect below.
                var mProfile = new BLProfile().BL_GetProfileDetails(new Profile() { ProfileID = id ?? default(int), IntStatus = 2 });
                if (mProfile != null)
                {
                    return View(mProfile);
                }
                else
                {
                    return RedirectToAction("WMS");
                }
            }
            else
            {
                return RedirectToAction("WMS");
            }
        }
        /// <summary>
        /// Mirrors WMH_Asset, with both failure paths redirecting to WMS.
        /// </summary>
        public ActionResult WMS_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var mProfile = new BLProfile().BL_GetProfileDetails(new Profile() { ProfileID = id ?? default(int), IntStatus = 2 });
                if (mProfile != null)
                {
                    return View(mProfile);
                }
                else
                {
                    return RedirectToAction("WMS");
                }
            }
            else
            {
                return RedirectToAction("WMS");
            }
        }

        /// <summary>
        /// Same paging, search and sort flow as GetWMHData. Only the description text passed to the
        /// business layer changes.
        /// </summary>
        public JsonResult GetWMSData()
        {
            var result = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The school description text with IntSearchType = 2 selects the profiles.
                // Changing the text changes which profiles the grid shows.
                IList<usp_GetProfileData_Result> mProfileList = new BLProfile().BL_GetProfileData(new Profile { ProfileDescription = "Waste Management Fees - School", IntSearchType = 2 });
                var TotalData = mProfileList.Count;
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Null TaxPayerCount values are excluded from the numeric match, as in
                    // GetWMHData.
                    mProfileList = mProfileList.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }
                mProfileList = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }

        /// <summary>
        /// Identical to GetWMHTaxPayerData, reading the profile id from the query string and the
        /// grid fields from the form.
        /// </summary>
        public JsonResult GetWMSTaxPayerData()
        {
            var result = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var draw = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = WELVEBEX.Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int ProfileID = WELVEBEX.Common.TrynParse.parseInt(Request.QueryString["id"]);
                IList<usp_GetProfileTaxPayerData_Result> mProfileList = new BLProfile().BL_GetProfileTaxPayerData(new Profile { ProfileID = ProfileID });
                var TotalData = mProfileList.Count;
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    mProfileList = mProfileList.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }
                // Sorting happens before totalRecords is taken, but sorting does not change the
                // count, so recordsFiltered equals the filtered row count.
                mProfileList = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDirection, mProfileList);
                var totalRecords = mProfileList.Count;
                mProfileList = mProfileList.Skip(startRec).Take(pageSize).ToList();
                result.Add("draw", TrynParse.parseInt(draw));
                result.Add("recordsTotal", TotalData);
                result.Add("recordsFiltered", totalRecords);
                result.Add("data", mProfileList);
            }
            catch (Exception ex) { Elmah.ErrorSignal.FromCurrentContext().Raise(ex); }
            // If reading, loading, filtering or sorting threw, result is still empty here, and the
            // client receives an empty JSON object with no draw value.
            JsonResult jsonResult = Json(result, JsonRequestBehavior.AllowGet);
            return jsonResult;
        }
    }
}
