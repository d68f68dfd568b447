/*
 * Serves the pages and grid data for profile screens in the waste management sections, plus one
 * asset grid keyed only by profile id. The page actions either render a view with no model or, for
 * the per-profile pages, load profile details by id and fall back to the section's list action
 * when the id is missing, not positive, or matches no profile. Each Get...Data action answers a
 * jQuery DataTables server-side request. It reads the draw, search, sort and paging fields from
 * the posted form, and the profile id from the query string where one is needed. It then loads the
 * full list through a new BLProfile, filters it in memory, sorts it through a shared helper,
 * counts it and slices one page. The result is a dictionary with draw, recordsTotal,
 * recordsFiltered and data, and no state is kept between requests.
 */
using System;
using System.Web.Mvc;
using Elmah;
using System.Collections.Generic;
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Linq.Dynamic;
using System.Web;
using System.Web.UI;
using System.Drawing.Imaging;
using System.Linq;
using System.Data;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {

        #region GetPBPPAssetData
        /// <summary>
        /// Returns one page of asset rows for the profile whose id arrives in the query string. The
        /// whole list is loaded and then filtered, sorted and paged in memory, so each request
        /// handles every asset of the profile, not just the rows shown.
        /// </summary>
        public JsonResult GetPBPPAssetData()
        {
            // Filled only at the end of the try block. If reading or processing the request
            // throws, the catch leaves this empty and the client receives an empty JSON object
            // with no draw, counts or data.
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                // NameValueCollection.GetValues returns null for a key that was not posted, so
                // indexing [0] throws and control jumps to the catch. The keys follow DataTables
                // naming: search[value] is the global search box, order[0][column] is the index of
                // the first sort column as a string, and order[0][dir] is its direction.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                // start is the zero-based offset of the page's first row and length is the number
                // of rows wanted. Both pass through TrynParse.parseInt before they reach Skip and
                // Take below.
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // The profile id comes from the query string, not the form, so the grid's request
                // URL must carry ?id= alongside the posted fields.
                int mIntprofileID = TrynParse.parseInt(Request.QueryString["id"]);

                #region Sorting
                // Loads every asset row of the profile before any search. Its Count becomes
                // recordsTotal, which is why the count is taken here, before the filter narrows
                // the list.
                var RetVal = new BLProfile().BL_GetProfileAssetData(new WELVEBEX.BOL.Profile { ProfileID = mIntprofileID });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                // IsNullOrWhiteSpace is also true for null and empty strings, so it alone decides
                // the outcome. A blank or whitespace-only search box leaves the list unfiltered.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Makes a case-insensitive substring match on type name, asset name, RIN or
                    // taxpayer count, lowering both sides with the current culture. A null count
                    // becomes 0 before matching, so searching "0" also returns assets that have no
                    // count. For example, the search "12" matches a count of 120 or any RIN
                    // containing 12.
                    RetVal = RetVal.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                                     ).ToList();
                }
                #endregion

                // Sorting runs before paging, so each page is a slice of the sorted result rather
                // than a sorted slice. recordsFiltered is read from the list the helper returns.
                RetVal = ProfileAssetData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                // With start 20 and length 10, this yields the 21st through 30th rows of the
                // filtered, sorted list. A start beyond the end gives an empty page, and a length
                // of zero or below makes Take return no rows.
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                // draw is echoed back so the client can pair this response with the request that
                // produced it.
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                // Logs the exception to ELMAH without rethrowing, so the request still completes
                // through the return below with whatever serverSideVal holds.
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // AllowGet lets MVC serialize JSON for GET requests too. Without it, a GET to this
            // action is refused by the framework.
            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Waste Management Fees

        public ActionResult WasteManagement()
        {
            return View();
        }

        #region Commercial Waste Management(CWM)

        public ActionResult CWM()
        {
            return View();
        }

        /// <summary>
        /// Shows the taxpayer page for one CWM profile. Any id that is absent, not positive, or has
        /// no details returned sends the user back to the CWM list.
        /// </summary>
        public ActionResult CWM_TaxPayer(int? id, string name)
        {
            // id is nullable, so this lifted comparison is false for null as well as for 0 and
            // negative values, and all of these reach the redirect.
            if (id > 0)
            {
                // Set before the lookup, so the value is present in ViewBag whenever the view
                // renders. The details object itself becomes the view's model.
                ViewBag.ProfileID = id;
                // Every details lookup in this controller part passes IntStatus as 2. A null
                // result is treated as "no such profile" and triggers the redirect.
                var vProfileDetails = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = id.GetValueOrDefault(), IntStatus = 2 });
                if (vProfileDetails != null)
                    return View(vProfileDetails);
                else
                    return RedirectToAction("CWM");
            }
            else
            {
                return RedirectToAction("CWM");
            }
        }

        /// <summary>
        /// Runs the same id check, lookup and redirect target as CWM_TaxPayer, but renders the
        /// asset view for the profile instead.
        /// </summary>
        public ActionResult CWM_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var vProfileDetails = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = id.GetValueOrDefault(), IntStatus = 2 });
                if (vProfileDetails != null)
                    return View(vProfileDetails);
                else
                    return RedirectToAction("CWM");
            }
            else
            {
                return RedirectToAction("CWM");
            }
        }

        #region CWM Grid Data
        /// <summary>
        /// Returns one page of the CWM profile list. It needs no profile id, because the set of
        /// profiles is fixed by the description and search type passed to BL_GetProfileData.
        /// </summary>
        public JsonResult GetCWMData()
        {
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                #region Sorting
                // The description text and IntSearchType 1 are set in code. The client cannot
                // change which profiles are listed, only search, sort and page within them.
                var RetVal = new BLProfile().BL_GetProfileData(new WELVEBEX.BOL.Profile { ProfileDescription = "Waste Management Fees", IntSearchType = 1 });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Unlike the asset grids, a null TaxPayerCount never matches here, because
                    // HasValue is checked first. A count of 5 is found by searching "5", and also
                    // by "5" inside 15 or 50.
                    RetVal = RetVal.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                                     ).ToList();
                }
                #endregion

                // The same helper sorts the WMC list, so any change to how it maps column indexes
                // affects both grids.
                RetVal = ProfileData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                // The response has the same four keys as every other grid action here, so one
                // client-side DataTables configuration pattern serves all of them.
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                // Any failure, including a missing form key, ends here. The client then gets {}
                // and DataTables has no draw value to match.
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns one page of taxpayers linked to the profile given by ?id=, searched across five
        /// text fields.
        /// </summary>
        public JsonResult GetCWMTaxPayerData()
        {
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // Read the same way as in the asset grids. The client must put the profile id in
                // the URL while sending the DataTables fields in the form.
                int mIntprofileID = TrynParse.parseInt(Request.QueryString["id"]);

                #region Sorting
                // recordsTotal comes from this full taxpayer list, so it counts every taxpayer of
                // the profile regardless of the search text.
                var RetVal = new BLProfile().BL_GetProfileTaxPayerData(new WELVEBEX.BOL.Profile { ProfileID = mIntprofileID });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Each field is checked for null before matching, so a null field simply does
                    // not match.
                    RetVal = RetVal.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     ).ToList();
                }
                #endregion

                // The taxpayer sort helper is separate from the asset and profile helpers. A
                // column index is interpreted against the taxpayer columns only.
                RetVal = ProfileTaxPayerData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                // The filtered count is already captured above, so the client's page count
                // reflects every match, not just the current slice.
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows exactly the same steps as GetPBPPAssetData and gives the same response for the
        /// same request. A change to one should be weighed against the other.
        /// </summary>
        public JsonResult GetCWMAssetData()
        {
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int mIntprofileID = TrynParse.parseInt(Request.QueryString["id"]);

                #region Sorting
                // The profile id is not checked for being positive. Whatever TrynParse.parseInt
                // yields is passed straight to the asset lookup.
                var RetVal = new BLProfile().BL_GetProfileAssetData(new WELVEBEX.BOL.Profile { ProfileID = mIntprofileID });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null TaxPayerCount counts as 0 here, as in GetPBPPAssetData, unlike the
                    // HasValue check in the profile list grids.
                    RetVal = RetVal.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                                     ).ToList();
                }
                #endregion

                // Sorting precedes counting and paging, so recordsFiltered and the page both come
                // from the sorted, filtered list.
                RetVal = ProfileAssetData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                // Logs and swallows the exception, so the grid receives an empty object instead of
                // an error status.
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #endregion

        #endregion

        #region Waste Management Cash(WMC)

        /// <summary>
        /// Renders the WMC list page. The grid on it is fed by GetWMCData.
        /// </summary>
        public ActionResult WMC()
        {
            return View();
        }

        /// <summary>
        /// Mirrors CWM_TaxPayer, but every failure path returns to the WMC list instead of the CWM
        /// one.
        /// </summary>
        public ActionResult WMC_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var vProfileDetails = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = id.GetValueOrDefault(), IntStatus = 2 });
                if (vProfileDetails != null)
                    return View(vProfileDetails);
                else
                    return RedirectToAction("WMC");
            }
            else
            {
                return RedirectToAction("WMC");
            }
        }

        /// <summary>
        /// Mirrors CWM_Asset, but redirects to WMC when the id is not positive or no details are
        /// found.
        /// </summary>
        public ActionResult WMC_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var vProfileDetails = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = id.GetValueOrDefault(), IntStatus = 2 });
                if (vProfileDetails != null)
                    return View(vProfileDetails);
                else
                    return RedirectToAction("WMC");
            }
            else
            {
                return RedirectToAction("WMC");
            }
        }

        #region WMC Grid Data
        /// <summary>
        /// Returns one page of the WMC profile list using the same filter, sort and paging steps as
        /// GetCWMData. It differs only in the fixed description and search type passed below.
        /// </summary>
        public JsonResult GetWMCData()
        {
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                #region Sorting
                // Passes the description "Waste Management Fees - Commercial" and IntSearchType 2,
                // where the CWM list uses "Waste Management Fees" and 1.
                var RetVal = new BLProfile().BL_GetProfileData(new WELVEBEX.BOL.Profile { ProfileDescription = "Waste Management Fees - Commercial", IntSearchType = 2 });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches reference number, description or a non-null taxpayer count,
                    // case-insensitively, just as the CWM list does.
                    RetVal = RetVal.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                                     ).ToList();
                }
                #endregion

                RetVal = ProfileData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                // draw is parsed back to an integer before it is echoed, as in the other grid
                // actions.
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same taxpayer query, search fields, sort helper and paging as GetCWMTaxPayerData. Only
        /// the calling page differs.
        /// </summary>
        public JsonResult GetWMCTaxPayerData()
        {
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int mIntprofileID = TrynParse.parseInt(Request.QueryString["id"]);

                #region Sorting
                // Loads all taxpayers of the profile before filtering, so recordsTotal stays the
                // same however the search changes.
                var RetVal = new BLProfile().BL_GetProfileTaxPayerData(new WELVEBEX.BOL.Profile { ProfileID = mIntprofileID });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    RetVal = RetVal.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     ).ToList();
                }
                #endregion

                RetVal = ProfileTaxPayerData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                // A start of 0 with a length of 25 returns the first 25 matches. If fewer rows
                // match, all of them are returned.
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same steps and asset search fields as GetPBPPAssetData, including treating a null count
        /// as 0 when searching.
        /// </summary>
        public JsonResult GetWMCAssetData()
        {
            var serverSideVal = new Dictionary<string, object>();

            try
            {

                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string mStrSortOrder = Request.Form.GetValues("order[0][column]")[0];
                string mStrSortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int mIntprofileID = TrynParse.parseInt(Request.QueryString["id"]);

                #region Sorting
                var RetVal = new BLProfile().BL_GetProfileAssetData(new WELVEBEX.BOL.Profile { ProfileID = mIntprofileID });
                var _totalrecord = RetVal.Count; // Total number of record without filtering like SELECT count(id) FROM table

                #region  filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Every string field is null-checked before ToLower, so a row with a missing
                    // name or RIN is still matched on its other fields.
                    RetVal = RetVal.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                                     || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                                     ).ToList();
                }
                #endregion

                RetVal = ProfileAssetData_SortByColumnWithOrder(mStrSortOrder, mStrSortColumnDir, RetVal);
                var _totalfilterrecord = RetVal.Count; // Total number of record with filtering
                // Paging is applied last, after recordsFiltered is read, so the count describes
                // every match rather than the current page.
                RetVal = RetVal.Skip(startRec).Take(pageSize).ToList(); //List based on pagination


                #endregion
                serverSideVal["draw"] = TrynParse.parseInt(draw);
                serverSideVal["recordsTotal"] = _totalrecord; // total count of all records
                serverSideVal["recordsFiltered"] = _totalfilterrecord; // total count of all records with filtering
                serverSideVal["data"] = RetVal; // return records of the current page
            }
            catch (Exception ex)
            {
                // The exception is logged but not returned. The client sees only an empty result.
                ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(serverSideVal, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Waste Management Receivable(WMCR)

        /// <summary>
        /// Renders the WMCR list page. No grid data action for it is defined in this part of the
        /// controller.
        /// </summary>
        public ActionResult WMCR()
        {
            return View();
        }

        /// <summary>
        /// Uses the same positive-id check and IntStatus 2 lookup as the other taxpayer pages, and
        /// returns to the WMCR list when either fails.
        /// </summary>
        public ActionResult WMCR_TaxPayer(int? id, string name)
        {
            if (id>0)
            {
                // Stored whenever the id is positive, even if the redirect below is taken and the
                // view never renders.
                ViewBag.ProfileID = id;
                var vProfileDetails = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = id.GetValueOrDefault(), IntStatus = 2 });
                if (vProfileDetails != null)
                    return View(vProfileDetails);
                else
                    return RedirectToAction("WMCR");
            }
            else
            {
                return RedirectToAction("WMCR");
            }
        }

        #endregion

        #endregion
    }
}
