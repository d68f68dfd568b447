/*
 * Serves the consumption-tax profile screens for three groups (bars, restaurants and event
 * centres) as page actions plus JSON feeds for server-side tables. The parameterless page actions
 * only render their views. The _TaxPayer and _Asset actions check the id, load one profile's
 * details through BLProfile and render them, or else redirect back to their group's list page.
 * Each Get...Data action reads the draw counter, search text, sort column and direction, start and
 * length from the posted form, fetches every candidate row, then filters, sorts and pages the rows
 * in memory before returning the counts and one page. The profile-list feeds select rows by a
 * fixed description text, while the tax payer and asset feeds take the profile id from the query
 * string key id.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Data.SqlClient;
using WELVEBEX.Common;
using System.Data.OleDb;
using System.Net.Mail;
using System.Transactions;
using Microsoft.Reporting.WebForms;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
      
        /// <summary>
        /// Renders the bars list page with no model and no lookup; it is also where CTCB_Asset
        /// sends the user when the id is bad or unknown.
        /// </summary>
        public ActionResult CTCB()
        {
            return View();
        }

        /// <summary>
        /// Shows the asset page for one profile. A null id makes id &gt; 0 false, because a lifted
        /// comparison with null yields false, so null, 0 and -5 all redirect to CTCB without a
        /// lookup. The name parameter is accepted but never read.
        /// </summary>
        public ActionResult CTCB_Asset(int? id, string name)
        {
            if (id > 0)
            {
                // Kept in ViewBag apart from the model; the matching feed GetCTCBAssetData expects
                // the same value in its query string under the key id.
                ViewBag.ProfileID = id;

                BOL.Profile ObjProfile = new BOL.Profile();
                // The cast cannot throw here, because the id > 0 test has already ruled out null.
                ObjProfile.ProfileID = (int)id;
                // Every details action in this file sets this same status alongside the id before
                // calling BL_GetProfileDetails.
                ObjProfile.IntStatus = (int)EnumList.StatusCheck.Pagination;           

                usp_GetProfileList_Result profileDetails = new BLProfile().BL_GetProfileDetails(ObjProfile);

                // A null result means no profile came back for the id, so the user returns to the
                // list instead of getting a view with no model.
                if (profileDetails != null)
                {
                    return View(profileDetails);
                }   
               else
                {
                    return RedirectToAction("CTCB");
                }
            }
            else
            {
                return RedirectToAction("CTCB");
            }
        }


        /// <summary>
        /// Feed for the bars profile table. Request.Form.GetValues returns null for a missing key,
        /// so a request lacking any of these fields throws on the [0] index; the catch logs it and
        /// the method still answers with an empty JSON object.
        /// </summary>
        public JsonResult GetCTCBData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                // The search[value], draw, order[0][column], order[0][dir], start and length keys
                // follow the DataTables server-side request format, and every feed in this file
                // reads them the same way.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                BOL.Profile obj = new BOL.Profile();
                // The fixed description and the LikeKeyword search type are the only criteria
                // handed to BL_GetProfileData; GetCTCRData and GetCTCECData repeat this method and
                // differ only in this text.
                obj.ProfileDescription = "Consumption Tax Collections - Bars";
                obj.IntSearchType = (byte)EnumList.SearchType.LikeKeyword;

                var data = new BLProfile().BL_GetProfileData(obj);

                // Taken before the search is applied, so recordsTotal reports the whole profile
                // set while recordsFiltered below reports what survives the search.
                customerCount = data.Count;

                // The IsNullOrWhiteSpace test already covers null and empty, so a filter of only
                // spaces keeps every row. Matching lower-cases both sides and uses Contains, so
                // "bar" matches "Consumption Tax Collections - Bars", and "1" matches a
                // TaxPayerCount of 1, 10 or 21.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null field does not match.
                    data = data.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorting runs before paging so that the page holds the leading rows of the whole
                // filtered set; paging first would sort only the rows already on the page.
                data = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                // Counted after the search but before paging, because the table uses it to size
                // its pager for the filtered set.
                int recFilter = data.Count;

                // Example: 50 profiles, the search leaves 12, and start 10 with length 10 gives
                // Skip(10).Take(10), which returns the last 2 rows while recordsFiltered stays 12.
                // A start beyond the end yields an empty list rather than an exception.
                data = data.Skip(startRec).Take(pageSize).ToList();

                // The draw counter is echoed back so that the client can match this answer to the
                // request that asked for it.
                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                // All four keys are written at the very end of the try block, so a failure at any
                // earlier step leaves jsonSet empty and the client receives {} in a normal
                // response.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            // AllowGet lets this JsonResult answer GET requests as well, though every table field
            // above is read from Request.Form.
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Tax payer feed for one bars profile. The counting, searching, sorting and paging follow
        /// GetCTCBData, but rows come from BL_GetProfileTaxPayerData and are ordered by the tax
        /// payer sort helper.
        /// </summary>
        public JsonResult GetCTCBTaxPayerData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The profile id comes from the query string while the table fields come from the
                // form body, so the caller posts to a URL carrying ?id= with the profile's id.
                int profileID = TrynParse.parseInt(Request.QueryString["id"]);

                BOL.Profile objProfile = new BOL.Profile();
                objProfile.ProfileID = profileID;


                var data = new BLProfile().BL_GetProfileTaxPayerData(objProfile);               

                // Counted on the profile's full tax payer list before the search, for
                // recordsTotal.
                customerCount = data.Count;

                // A row is kept when any one of type name, name, RIN, mobile number or contact
                // address contains the lower-cased filter; no numeric field takes part in this
                // search.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null field does not match.
                    data = data.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || ((p.ContactAddress != null)
                                                && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            ).ToList();
                }
                // A separate sort helper is needed because these rows carry different columns from
                // the profile rows sorted in GetCTCBData.
                data = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                int recFilter = data.Count;

                // Paging works as in GetCTCBData: recordsFiltered is taken before Skip and Take
                // trim the list to one page.
                data = data.Skip(startRec).Take(pageSize).ToList();

                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Asset feed for one bars profile, with the same form fields, query-string id, counts and
        /// paging as GetCTCBTaxPayerData.
        /// </summary>
        public JsonResult GetCTCBAssetData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int profileID = TrynParse.parseInt(Request.QueryString["id"]);

                BOL.Profile objProfile = new BOL.Profile();
                objProfile.ProfileID = profileID;


                var data = new BLProfile().BL_GetProfileAssetData(objProfile);

                customerCount = data.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Unlike the profile search, TaxPayerCount is read with GetValueOrDefault, so
                    // a null count becomes 0; a filter of "0" therefore matches assets with a null
                    // count as well as those with 0 or 10.
                    data = data.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                                            ).ToList();
                }
                // Uses the asset sort helper, because these rows have the asset columns searched
                // above.
                data = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                int recFilter = data.Count;

                data = data.Skip(startRec).Take(pageSize).ToList();

                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                // Counted after the asset search and before paging, matching the other feeds.
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Renders the restaurants list page; CTCR_TaxPayer and CTCR_Asset redirect here on a bad
        /// or unknown id.
        /// </summary>
        public ActionResult CTCR()
        {
            return View();
        }

        /// <summary>
        /// Same id checks and details lookup as CTCB_Asset, but renders the tax payer view and
        /// falls back to CTCR.
        /// </summary>
        public ActionResult CTCR_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // The tax payer feed for this page, GetCTCRTaxPayerData, reads the same id from
                // the query string key id.
                ViewBag.ProfileID = id;

                BOL.Profile ObjProfile = new BOL.Profile();
                ObjProfile.ProfileID = (int)id;
                ObjProfile.IntStatus = (int)EnumList.StatusCheck.Pagination;

                usp_GetProfileList_Result profileDetails = new BLProfile().BL_GetProfileDetails(ObjProfile);

                if (profileDetails != null)
                {
                    return View(profileDetails);
                }
                else
                {
                    return RedirectToAction("CTCR");
                }
            }
            else
            {
                return RedirectToAction("CTCR");
            }
        }

        /// <summary>
        /// Builds the same model as CTCR_TaxPayer; only the rendered view differs, and the asset
        /// feed GetCTCRAssetData takes the id from the query string.
        /// </summary>
        public ActionResult CTCR_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                BOL.Profile ObjProfile = new BOL.Profile();
                ObjProfile.ProfileID = (int)id;
                ObjProfile.IntStatus = (int)EnumList.StatusCheck.Pagination;

                usp_GetProfileList_Result profileDetails = new BLProfile().BL_GetProfileDetails(ObjProfile);

                if (profileDetails != null)
                {
                    return View(profileDetails);
                }
                else
                {
                    return RedirectToAction("CTCR");
                }
            }
            else
            {
                return RedirectToAction("CTCR");
            }
        }

        /// <summary>
        /// Restaurant profiles feed, identical to GetCTCBData except for the description text given
        /// to BL_GetProfileData.
        /// </summary>
        public JsonResult GetCTCRData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                BOL.Profile obj = new BOL.Profile();
                // This text alone separates the restaurant list from the bars and event-centre
                // lists built by the sibling feeds.
                obj.ProfileDescription = "Consumption Tax Collections - Restaurants";
                obj.IntSearchType = (byte)EnumList.SearchType.LikeKeyword;

                var data = new BLProfile().BL_GetProfileData(obj);

                customerCount = data.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Same three-field search as the bars feed; here a null TaxPayerCount is
                    // skipped for that field, unlike the asset feeds, which treat it as 0.
                    data = data.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                data = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                int recFilter = data.Count;

                // Example: with 30 matches, start 20 and length 25, Skip(20).Take(25) returns the
                // remaining 10 rows.
                data = data.Skip(startRec).Take(pageSize).ToList();

                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Tax payer feed for restaurant profiles; its body matches GetCTCBTaxPayerData, so only
        /// the id sent in ?id= decides which profile's rows are returned.
        /// </summary>
        public JsonResult GetCTCRTaxPayerData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The page actions refuse ids of 0 or less before any lookup, but this feed passes
                // whatever TrynParse.parseInt returns straight to the data call.
                int profileID = TrynParse.parseInt(Request.QueryString["id"]);

                BOL.Profile objProfile = new BOL.Profile();
                objProfile.ProfileID = profileID;


                var data = new BLProfile().BL_GetProfileTaxPayerData(objProfile);                

                customerCount = data.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    data = data.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || ((p.ContactAddress != null)
                                                && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            ).ToList();
                }
                // Sorted with the tax payer helper before counting and paging, as in
                // GetCTCBTaxPayerData.
                data = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                int recFilter = data.Count;

                data = data.Skip(startRec).Take(pageSize).ToList();

                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Asset feed for restaurant profiles, identical in every step to GetCTCBAssetData.
        /// </summary>
        public JsonResult GetCTCRAssetData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int profileID = TrynParse.parseInt(Request.QueryString["id"]);

                BOL.Profile objProfile = new BOL.Profile();
                objProfile.ProfileID = profileID;


                var data = new BLProfile().BL_GetProfileAssetData(objProfile);

                customerCount = data.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // As in the bars asset search, a null TaxPayerCount is read as 0, so the
                    // filter "0" also keeps assets with no count.
                    data = data.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                            || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                                            ).ToList();
                }
                data = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                int recFilter = data.Count;

                // recordsFiltered above keeps the count from before this trim, so the pager can
                // show pages beyond the current one.
                data = data.Skip(startRec).Take(pageSize).ToList();

                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Renders the event-centre list page, which CTCEC_TaxPayer and CTCEC_Asset use as their
        /// fallback.
        /// </summary>
        public ActionResult CTCEC()
        {
            return View();
        }

        /// <summary>
        /// Same pattern as CTCR_TaxPayer: a null or non-positive id, or a lookup that returns null,
        /// redirects to CTCEC.
        /// </summary>
        public ActionResult CTCEC_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                BOL.Profile ObjProfile = new BOL.Profile();
                ObjProfile.ProfileID = (int)id;
                ObjProfile.IntStatus = (int)EnumList.StatusCheck.Pagination;

                usp_GetProfileList_Result profileDetails = new BLProfile().BL_GetProfileDetails(ObjProfile);

                if (profileDetails != null)
                {
                    return View(profileDetails);
                }
                else
                {
                    return RedirectToAction("CTCEC");
                }
            }
            else
            {
                return RedirectToAction("CTCEC");
            }
        }

        /// <summary>
        /// Builds the same model as CTCEC_TaxPayer and renders the asset view for the profile
        /// instead.
        /// </summary>
        public ActionResult CTCEC_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                BOL.Profile ObjProfile = new BOL.Profile();
                ObjProfile.ProfileID = (int)id;
                ObjProfile.IntStatus = (int)EnumList.StatusCheck.Pagination;

                usp_GetProfileList_Result profileDetails = new BLProfile().BL_GetProfileDetails(ObjProfile);

                if (profileDetails != null)
                {
                    return View(profileDetails);
                }
                else
                {
                    return RedirectToAction("CTCEC");
                }
            }
            else
            {
                return RedirectToAction("CTCEC");
            }
        }

        /// <summary>
        /// Event-centre profiles feed; only the description text differs from GetCTCBData and
        /// GetCTCRData, so every count, search and paging rule described there holds here too.
        /// </summary>
        public JsonResult GetCTCECData()
        {
            Dictionary<string, object> jsonSet = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string drawVal = Request.Form.GetValues("draw")[0];
                var sortColumn = Request.Form.GetValues("order[0][column]")[0];
                var sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int customerCount = 0;
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                BOL.Profile obj = new BOL.Profile();
                // The profile set is chosen by this text passed with the LikeKeyword search type,
                // in the same way as the bars and restaurant feeds.
                obj.ProfileDescription = "Consumption Tax Collections - Event Centres";
                obj.IntSearchType = (byte)EnumList.SearchType.LikeKeyword;

                var data = new BLProfile().BL_GetProfileData(obj);

                customerCount = data.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    data = data.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorting must stay before the Skip and Take below, for the same reason as in the
                // bars feed.
                data = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, data);

                int recFilter = data.Count;

                data = data.Skip(startRec).Take(pageSize).ToList();

                jsonSet["draw"] = TrynParse.parseInt(drawVal);
                jsonSet["recordsTotal"] = customerCount;
                jsonSet["recordsFiltered"] = recFilter;
                jsonSet["data"] = data;
            }
            catch (Exception ex)
            {
                // Logged and swallowed like the other feeds, so a failure still returns an empty
                // JSON object to the table.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(jsonSet, JsonRequestBehavior.AllowGet);
        }


    }
}
