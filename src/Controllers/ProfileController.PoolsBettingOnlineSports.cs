/*
 * Serves three profile categories, each with a listing page, per-profile detail pages and JSON
 * endpoints that feed server-side paged grids. The detail actions take an id, load that profile
 * with IntStatus = 2, and either render it or redirect to the category listing action. Each JSON
 * endpoint reads paging, search and sort fields from the posted form, loads the full list from
 * BLProfile, then searches, sorts and pages it in memory. The endpoints return draw, recordsTotal,
 * recordsFiltered and data, whose field names match the DataTables server-side format. Taxpayer
 * and asset grids take their profile id from the query string "id", not from the form.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Web;
using System.Web.Mvc;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
        #region PBLTO
        /// <summary>
        /// Shows the asset page for one Lotto Operators profile, or redirects to the "PBLTO"
        /// listing action when the id is missing, not positive or matches no profile.
        /// </summary>
        public ActionResult PBLTO_Asset(int? id, string name)
        {
            // The lifted comparison on int? is false for null, so a missing id takes the same
            // redirect branch as zero or a negative id.
            if (id > 0)
            {
                // The id goes on ViewBag before the lookup, so it is set even though only the View
                // branch uses it; the grid endpoints below expect the same id in the query string
                // "id".
                ViewBag.ProfileID = id;
                // The cast cannot throw here because the comparison above has already shown id has
                // a value; IntStatus = 2 is passed through to the business layer unchanged.
                usp_GetProfileList_Result mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = (int)id, IntStatus = 2 });
                // A null result means no profile came back for this id and status, which is
                // treated the same as a bad id.
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
                else
                {
                    return RedirectToAction("PBLTO");
                }
            }
            else
            {
                return RedirectToAction("PBLTO");
            }
        }

        /// <summary>
        /// Grid data for the Lotto Operators profile list; the steps run in a fixed order so the
        /// two counts mean different things: load, count total, search, sort, count filtered, then
        /// page.
        /// </summary>
        public JsonResult GetPBLTOData()
        {
            // Keys are only added after every step succeeds, so any exception leaves this
            // dictionary empty and the client receives an empty JSON object with no draw value.
            var Result = new Dictionary<string, dynamic>();
            try
            {
                // GetValues returns null when a form key is absent, so indexing [0] then throws;
                // the catch below turns that into the empty response rather than a server error.
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                // Sort column index and direction stay strings and are interpreted by
                // ProfileData_SortByColumnWithOrder, which returns the reordered list.
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                // Offset and page size drive Skip(offset).Take(pageSize) after sorting; for
                // example start = 20 and length = 10 returns the 21st to 30th rows of the sorted,
                // searched list.
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // Loads every profile matching this category description with IntSearchType = 2;
                // all later filtering and paging happens on this in-memory list.
                var list = new BLProfile().BL_GetProfileData(new Profile { ProfileDescription = "Pools Betting - Lotto Operators", IntSearchType = 2 });
                // recordsTotal is taken before the search, so it counts the whole category. The
                // search lowercases both sides and matches substrings of the reference number,
                // description or taxpayer count, with null fields skipped; "ab" matches reference
                // "XAB-01", and "1" matches a count of 12.
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                //// Sorting
                list = ProfileData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // draw is echoed back as an int so the client can match this reply to its request;
                // recordsFiltered is the count after search but before paging, and data holds only
                // the current page.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                // The error is only logged through Elmah and execution continues, so the caller
                // still gets a normal JSON reply.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // DenyGet makes the MVC JsonResult refuse GET requests, so these endpoints answer only
            // POSTs.
            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }

        /// <summary>
        /// Grid data for the taxpayers linked to one profile, with the same search, sort, count and
        /// page sequence as GetPBLTOData.
        /// </summary>
        public JsonResult GetPBLTOTaxPayerData()
        {
            var Result = new Dictionary<string, dynamic>();
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // The profile id comes from the URL query string while paging fields come from the
                // posted form, so the request needs both.
                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                // Every taxpayer row for the profile is loaded; the search then matches type name,
                // name, RIN, mobile number or contact address, skipping null fields.
                var list = new BLProfile().BL_GetProfileTaxPayerData(new Profile { ProfileID = mIntProfileID});
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                      || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                //// Sorting
                list = ProfileTaxPayerData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // The counts here are per profile: recordsTotal is all taxpayers of this profile
                // and recordsFiltered is those left after the search.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }

        /// <summary>
        /// Grid data for the assets linked to one profile, using
        /// ProfileAssetData_SortByColumnWithOrder for ordering.
        /// </summary>
        public JsonResult GetPBLTOAssetData()
        {
            var Result = new Dictionary<string, dynamic>();
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // Same query-string id as the taxpayer grid; the view that hosts both grids has to
                // add it to the request URL.
                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                // The asset search turns a null TaxPayerCount into 0 through GetValueOrDefault, so
                // searching "0" matches assets with no count as well as those with a count of 0,
                // unlike the profile lists, which skip null counts.
                var list = new BLProfile().BL_GetProfileAssetData(new Profile {ProfileID = mIntProfileID});
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();

                //// Sorting
                list = ProfileAssetData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // recordsTotal counts every asset of the profile, recordsFiltered those left after
                // the search, and data only the requested page.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }
        #endregion PBLTO

        #region PBOSBA
        /// <summary>
        /// Listing page for Online Sports Betting Agents; the grid rows it shows come from
        /// GetPBOSBAData.
        /// </summary>
        public ActionResult PBOSBA()
        {
            return View();
        }
        /// <summary>
        /// Taxpayer page for one agent profile; it follows the same id check and lookup as
        /// PBLTO_Asset but redirects to "PBOSBA".
        /// </summary>
        public ActionResult PBOSBA_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // Put on ViewBag before the lookup succeeds, so the value is available only when
                // the View branch is taken.
                ViewBag.ProfileID = id;
                // The profile model is loaded only to confirm the id and to fill the page; the
                // taxpayer rows come from GetPBOSBATaxPayerData.
                usp_GetProfileList_Result mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = (int)id, IntStatus = 2 });
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
                else
                {
                    return RedirectToAction("PBOSBA");
                }
            }
            else
            {
                return RedirectToAction("PBOSBA");
            }
        }
        /// <summary>
        /// Asset page for one agent profile, with the same redirect rules as PBOSBA_TaxPayer.
        /// </summary>
        public ActionResult PBOSBA_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                // The same lookup and status value as the taxpayer page, so an id that opens one
                // page opens the other.
                usp_GetProfileList_Result mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = (int)id, IntStatus = 2 });
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
                else
                {
                    return RedirectToAction("PBOSBA");
                }
            }
            else
            {
                return RedirectToAction("PBOSBA");
            }
        }

        /// <summary>
        /// Grid data for the Online Sports Betting Agents profile list; only the category
        /// description passed to BL_GetProfileData differs from GetPBLTOData.
        /// </summary>
        public JsonResult GetPBOSBAData()
        {
            var Result = new Dictionary<string, dynamic>();
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // The description string selects the category, so it must match the text the
                // business layer stores for agents.
                var list = new BLProfile().BL_GetProfileData(new Profile { ProfileDescription = "Pools Betting - Online Sports Betting Agents", IntSearchType = 2 });
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                //// Sorting
                list = ProfileData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // The response shape is identical across all endpoints here, so one client-side
                // grid setup can read any of them.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }

        /// <summary>
        /// Taxpayer grid for one agent profile; it reads the profile id from the query string, like
        /// the other taxpayer endpoint.
        /// </summary>
        public JsonResult GetPBOSBATaxPayerData()
        {
            var Result = new Dictionary<string, dynamic>();
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                // Loaded with only ProfileID set, so the category of the profile does not affect
                // which taxpayers come back.
                var list = new BLProfile().BL_GetProfileTaxPayerData(new Profile { ProfileID = mIntProfileID});
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                      || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                //// Sorting
                list = ProfileTaxPayerData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // With an empty search both counts are equal; a search that matches nothing gives
                // recordsFiltered = 0 and an empty data list.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }

        /// <summary>
        /// Asset grid for one agent profile, with the same null-to-zero count matching as
        /// GetPBLTOAssetData.
        /// </summary>
        public JsonResult GetPBOSBAAssetData()
        {
            var Result = new Dictionary<string, dynamic>();
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                // If "id" is absent or not numeric, the value TrynParse.parseInt returns is passed
                // straight to the business layer.
                var list = new BLProfile().BL_GetProfileAssetData(new Profile {ProfileID = mIntProfileID});
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();

                //// Sorting
                list = ProfileAssetData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // Paging past the end, such as start = 50 with only 40 filtered rows, gives an
                // empty data list while the counts stay correct.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }
        #endregion PBOSBA

        #region PBOSBO

        /// <summary>
        /// Listing page for Online Sports Betting Operators; its grid is filled by GetPBOSBOData.
        /// </summary>
        public ActionResult PBOSBO()
        {
            return View();
        }
        /// <summary>
        /// Taxpayer page for one operator profile; any id that fails the check or the lookup sends
        /// the user back to "PBOSBO".
        /// </summary>
        public ActionResult PBOSBO_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                // Passes the same IntStatus = 2 as the other detail pages, so a profile that is
                // not returned with that status cannot be opened from any category.
                usp_GetProfileList_Result mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = (int)id, IntStatus = 2 });
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
                else
                {
                    return RedirectToAction("PBOSBO");
                }
            }
            else
            {
                return RedirectToAction("PBOSBO");
            }
        }
        /// <summary>
        /// Asset page for one operator profile, with the same redirect target and lookup as
        /// PBOSBO_TaxPayer.
        /// </summary>
        public ActionResult PBOSBO_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                usp_GetProfileList_Result mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile { ProfileID = (int)id, IntStatus = 2 });
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
                else
                {
                    return RedirectToAction("PBOSBO");
                }
            }
            else
            {
                return RedirectToAction("PBOSBO");
            }
        }

        /// <summary>
        /// Grid data for the Online Sports Betting Operators profile list; the operator taxpayer
        /// and asset grids are served by the shared per-profile endpoints above, which take only an
        /// id.
        /// </summary>
        public JsonResult GetPBOSBOData()
        {
            var Result = new Dictionary<string, dynamic>();
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                // Server side parameters
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumn = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                var mIntOffSet = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // Only this description separates operators from agents and lotto operators; the
                // search, sort and paging steps are the same.
                var list = new BLProfile().BL_GetProfileData(new Profile { ProfileDescription = "Pools Betting - Online Sports Betting Operators", IntSearchType = 2 });
                var mIntRecordsTotal = list.Count;

                //// Search
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                    list = list.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                     || (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                //// Sorting
                list = ProfileData_SortByColumnWithOrder(mStrSortColumn, mStrSortColumnDirection, list);

                //// Filter record count
                var mIntRecordsFiltered = list.Count;

                //// Apply pagination
                list = list.Skip(mIntOffSet).Take(mIntPageSize).ToList();

                // recordsTotal counts every operator profile returned, and recordsFiltered counts
                // those matching the search before the page is cut.
                Result["draw"] = TrynParse.parseInt(mStrDraw);
                Result["recordsTotal"] = mIntRecordsTotal;
                Result["recordsFiltered"] = mIntRecordsFiltered;
                Result["data"] = list;
            }
            catch (Exception ex)
            {
                // Logged like the other endpoints; the client sees an empty object and no error
                // status.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult json = Json(Result, JsonRequestBehavior.DenyGet);
            return json;
        }

        #endregion PBOSBO
    }
}
