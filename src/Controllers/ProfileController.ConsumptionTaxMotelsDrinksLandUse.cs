/*
 * Serves the listing pages, per-profile detail pages and JSON table feeds for three groups of
 * profiles: motel consumption tax, online drinks trading consumption tax, and land use charges.
 * Each listing action renders its view with no model. Each detail action looks a profile up by a
 * positive id and falls back to the group's listing when the id is missing or no profile comes
 * back. Each JSON feed reads the table's search, sort and paging values from the posted form and
 * loads the whole list from BLProfile. It then filters in memory, sorts with a shared helper and
 * pages, reporting the counts taken before and after filtering. No state is shared between
 * requests; each call builds its own BLProfile.
 */
#region

using WELVEBEX.BLL;
using WELVEBEX.BOL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

#endregion

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
        /// <summary>
        /// Returns one page of the asset rows that belong to the profile whose id is in the query
        /// string, in the same shape as the other feeds here.
        /// </summary>
        public JsonResult GetCTCHAssetData()
        {
            // Entries are added only after every step has succeeded, so when an exception is
            // caught this stays empty and the client receives an empty JSON object with a normal
            // status.
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                // NameValueCollection.GetValues returns null for an absent key, so a request
                // missing any of these fields throws here and falls to the catch; if a key is
                // posted twice, only its first value is used.
                var mStrSearchFilter = Request.Form.GetValues("search[value]") [0];
                var mStrDraw = Request.Form.GetValues("draw") [0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]") [0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]") [0];
                // start is a zero-based row offset and length is the page size; both feed Skip and
                // Take after filtering and sorting.
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start") [0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length") [0]);
                // The profile id comes from the query string, not the posted form, so the request
                // URL must carry ?id= for the right profile to load.
                var mIntProfileID = Common.TrynParse.parseInt(Request.QueryString["id"]);

                // The full asset list for the profile is loaded at once, and search, sort and
                // paging all run in memory on it.
                var mLstProfileData = new BLProfile().BL_GetProfileAssetData(new Profile
                {
                    ProfileID = mIntProfileID,
                });

                // Counted before the search filter, so recordsTotal always reports the unfiltered
                // size of the profile's asset list.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matching is a case-insensitive substring test over three text columns and
                    // the tax payer count. A null count becomes 0 through GetValueOrDefault, so
                    // searching "0" also matches assets with no count, and "1" matches counts of
                    // 1, 10 and 21.
                    mLstProfileData = mLstProfileData.Where(p => ((p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                 (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileAssetData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // Counted after the search but before paging. For example, 57 matches with start
                // 50 and length 10 give a page of 7 rows while recordsFiltered stays 57.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // The draw value is parsed and sent back unchanged, letting the client pair this
                // response with the request that asked for it.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // ELMAH records the exception and the method carries on, so a failure shows up in
                // the log rather than as an error status.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // AllowGet lets the result be returned to a GET request as well, although the paging
            // values are read only from the posted form.
            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        // CTCM
        public ActionResult CTCM()
        {
            // Renders the motel listing view without a model or ViewBag values.
            return View();
        }

        /// <summary>
        /// With a nullable int, id &gt; 0 is false when id is null, so a missing, zero or negative
        /// id skips the lookup and redirects.
        /// </summary>
        public ActionResult CTCM_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // Set before the lookup, so it is also set when the action redirects, where it has
                // no effect.
                ViewBag.ProfileID = id;

                // GetValueOrDefault cannot fall back to 0 here because the id > 0 test has already
                // passed; IntStatus 2 is passed unchanged to the business layer.
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                // The cast is needed because the two branches of the conditional give ViewResult
                // and RedirectToRouteResult, which share no type without it.
                return mObjProfile != null ? View(mObjProfile) : (ActionResult)RedirectToAction("CTCM");
            }
            // Reached for a null, zero or negative id, the same place the not-found case above
            // leads.
            return RedirectToAction("CTCM");
        }

        /// <summary>
        /// Same checks and fallback as CTCM_TaxPayer; View() resolves by action name, so this
        /// renders the CTCM_Asset view with the profile as model.
        /// </summary>
        public ActionResult CTCM_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                return mObjProfile != null ? View(mObjProfile) : (ActionResult)RedirectToAction("CTCM");
            }
            return RedirectToAction("CTCM");
        }

        /// <summary>
        /// Returns one page of profiles chosen by a fixed description, using the same request
        /// fields and response keys as the asset feed above.
        /// </summary>
        public JsonResult GetCTCMData()
        {
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The list is chosen by the fixed description text together with search type 2,
                // which the consumption tax feeds share; the land use feed passes 1.
                var mLstProfileData = new BLProfile().BL_GetProfileData(new Profile
                {
                    ProfileDescription = "Consumption Tax Collections - Motels",
                    IntSearchType = 2
                });

                // Taken before searching, so the total always reflects every profile returned for
                // this description.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Unlike the asset feeds, a null count is skipped by HasValue and never
                    // matches. A non-null count is compared as text, so "3" matches 3, 13 and 30.
                    mLstProfileData = mLstProfileData.Where(p => ((p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // Filtered count after sorting; sorting keeps the count unchanged, so this equals
                // the number of search matches.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // The response keys are the ones the table client reads: the echoed draw value,
                // both counts and the current page of rows.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the client gets an empty object instead of these four
                // keys.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        /// <summary>
        /// Returns one page of the tax payers linked to the profile given by the query string id.
        /// </summary>
        public JsonResult GetCTCMTaxPayerData()
        {
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                var mIntProfileID = Common.TrynParse.parseInt(Request.QueryString["id"]);

                // The whole tax payer list for the profile is loaded, then narrowed in memory.
                var mLstProfileData = new BLProfile().BL_GetProfileTaxPayerData(new Profile
                {
                    ProfileID = mIntProfileID,
                });

                // The unfiltered tax payer count, reported as recordsTotal.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Each column is null-checked because it may be absent.
                    mLstProfileData = mLstProfileData.Where(p => ((p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                 (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileTaxPayerData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // For example, 23 search matches with start 20 and length 10 leave 3 rows on the
                // page while this stays 23.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // The draw value is parsed from the form text before being echoed.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // Any failure above, including a missing form field or query id, ends here and
                // yields an empty JSON object.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        /// <summary>
        /// Same filtering, sorting and paging as GetCTCHAssetData, over the assets of the profile
        /// given by the query string id.
        /// </summary>
        public JsonResult GetCTCMAssetData()
        {
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                var mIntProfileID = Common.TrynParse.parseInt(Request.QueryString["id"]);

                // Assets are loaded by profile id alone; the fixed description used by GetCTCMData
                // is not passed here.
                var mLstProfileData = new BLProfile().BL_GetProfileAssetData(new Profile
                {
                    ProfileID = mIntProfileID,
                });

                // Taken before the search so the table can show the unfiltered size alongside the
                // filtered one.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null tax payer count is searched as "0" here, so a search for "0" returns
                    // assets with no count.
                    mLstProfileData = mLstProfileData.Where(p => ((p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                 (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileAssetData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // Counted before Skip and Take so the client can work out how many pages there
                // are.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // Only added once everything above has succeeded.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // An empty result is returned after logging, not an error status.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        // CTCODT
        public ActionResult CTCODT()
        {
            // Renders the online drinks trading listing view without a model.
            return View();
        }

        /// <summary>
        /// The id &gt; 0 test treats null like zero, and both lead back to CTCODT.
        /// </summary>
        public ActionResult CTCODT_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // Available to the view when the profile is found.
                ViewBag.ProfileID = id;

                // The lookup uses the same status value 2 as the motel detail pages.
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                // A null profile sends the user back to the CTCODT listing instead of rendering an
                // empty view.
                return mObjProfile != null ? View(mObjProfile) : (ActionResult)RedirectToAction("CTCODT");
            }
            // Reached for a null, zero or negative id.
            return RedirectToAction("CTCODT");
        }

        /// <summary>
        /// Same as CTCODT_TaxPayer except that View() resolves to the CTCODT_Asset view.
        /// </summary>
        public ActionResult CTCODT_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                // Falls back to the CTCODT listing when no profile is returned for the id.
                return mObjProfile != null ? View(mObjProfile) : (ActionResult)RedirectToAction("CTCODT");
            }
            return RedirectToAction("CTCODT");
        }

        /// <summary>
        /// Profile listing feed for online drinks trading, built the same way as GetCTCMData.
        /// </summary>
        public JsonResult GetCTCODTData()
        {
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Chosen by a fixed description and the same search type 2 as the motel feed.
                var mLstProfileData = new BLProfile().BL_GetProfileData(new Profile
                {
                    ProfileDescription = "Consumption Tax Collections - Online Drinks Trading",
                    IntSearchType = 2
                });

                // The total before the search is applied.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A profile with a null tax payer count can match only through its reference
                    // number or description.
                    mLstProfileData = mLstProfileData.Where(p => ((p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // Page count on the client comes from this filtered total, not from recordsTotal.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // The draw counter is returned so the response can be matched to its request.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // Logs the exception and returns the empty dictionary.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        /// <summary>
        /// Tax payer feed for an online drinks trading profile, using the query string id like the
        /// CTCM version.
        /// </summary>
        public JsonResult GetCTCODTTaxPayerData()
        {
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                var mIntProfileID = Common.TrynParse.parseInt(Request.QueryString["id"]);

                // Loads every tax payer linked to the profile before searching.
                var mLstProfileData = new BLProfile().BL_GetProfileTaxPayerData(new Profile
                {
                    ProfileID = mIntProfileID,
                });

                // Reported as recordsTotal whatever the search text is.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Every field is null-guarded in this search.
                    mLstProfileData = mLstProfileData.Where(p => ((p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                 (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileTaxPayerData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // Taken after the search, before the page slice.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // The four keys are added only once the whole pipeline has run.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // Any exception ends with an empty JSON object after logging.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        /// <summary>
        /// Asset feed for an online drinks trading profile, the same pipeline as the other asset
        /// feeds.
        /// </summary>
        public JsonResult GetCTCODTAssetData()
        {
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                var mIntProfileID = Common.TrynParse.parseInt(Request.QueryString["id"]);

                // The asset list comes from the profile id alone.
                var mLstProfileData = new BLProfile().BL_GetProfileAssetData(new Profile
                {
                    ProfileID = mIntProfileID,
                });

                // The unfiltered count of the profile's assets.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // As in the other asset feeds, a missing count is searched as "0".
                    mLstProfileData = mLstProfileData.Where(p => ((p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                 (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileAssetData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // A page past the end, such as start 60 with 57 matches, returns no rows while
                // this stays 57.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // Added only after paging succeeds.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // Failures are logged and an empty object is returned.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        // Land Use Charges
        public ActionResult LandUseCharges()
        {
            // Renders the land use charges view without a model.
            return View();
        }

        // LUC
        public ActionResult LUC()
        {
            // Renders the land use charge listing view without a model.
            return View();
        }

        /// <summary>
        /// Lists the land use charge profiles for the server-side table.
        /// </summary>
        public JsonResult GetLUCData()
        {
            // Stays empty if reading the form or loading the profiles throws.
            var mDictJsonRes = new Dictionary<string, object>();

            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                var mStrDraw = Request.Form.GetValues("draw")[0];
                var mStrSortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var mStrSortOrder = Request.Form.GetValues("order[0][dir]")[0];
                var mIntStartPage = Common.TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                var mIntPageSize = Common.TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Uses search type 1, where the consumption tax feeds use 2, alongside the fixed
                // description.
                var mLstProfileData = new BLProfile().BL_GetProfileData(new Profile
                {
                    ProfileDescription = "Land Use Charge",
                    IntSearchType = 1
                });

                // The total of land use profiles before the search.
                var totalRecords = mLstProfileData.Count;

                //* Search Filter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Same matching as the other profile feeds: text columns by substring and the
                    // count only when it has a value.
                    mLstProfileData = mLstProfileData.Where(p => ((p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                  (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                                (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower())))).ToList();
                }

                //* Sorting
                mLstProfileData = ProfileData_SortByColumnWithOrder(mStrSortColumnIndex, mStrSortOrder, mLstProfileData);

                // The number of search matches, taken before the page slice.
                var recFilter = mLstProfileData.Count;

                //Paging
                mLstProfileData = mLstProfileData.Skip(mIntStartPage).Take(mIntPageSize).ToList();

                // Echoes draw and returns both counts with the current page of profiles.
                mDictJsonRes.Add("draw", Common.TrynParse.parseInt(mStrDraw));
                mDictJsonRes.Add("recordsTotal", totalRecords);
                mDictJsonRes.Add("recordsFiltered", recFilter);
                mDictJsonRes.Add("data", mLstProfileData);
            }
            catch (Exception ex)
            {
                // Logs and continues to return an empty object.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var mJsonResult = Json(mDictJsonRes, JsonRequestBehavior.AllowGet);
            return mJsonResult;
        }

        /// <summary>
        /// Detail page for one land use charge profile, using the same id check and lookup as the
        /// consumption tax detail pages.
        /// </summary>
        public ActionResult LUC_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // Set only when a positive id was given.
                ViewBag.ProfileID = id;

                // The same lookup with status 2 as the other detail actions.
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                // A missing profile falls back to the LUC listing.
                return mObjProfile != null ? View(mObjProfile) : (ActionResult)RedirectToAction("LUC");
            }
            // Null, zero and negative ids also return to the LUC listing.
            return RedirectToAction("LUC");
        }
    }
}
