/*
 * Serves the consumption tax collection screens for event centres, guest houses and hotels: list
 * pages, detail pages that load one profile by id, and JSON endpoints that feed paged grids of
 * profiles, taxpayers and assets. Every JSON endpoint runs the same pipeline: it reads the grid's
 * draw, search, sort and paging fields from the posted form, fetches the full list from BLProfile,
 * counts it, filters it by the search term, sorts it, counts it again, takes one page, and returns
 * all four values. The three taxpayer endpoints share the same code, as do the two asset
 * endpoints. Exceptions are logged through Elmah and an empty object is returned.
 */
using Elmah;
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Web.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WELVEBEX.Web.Models;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
        #region Profile

        #region Consumption Tax Collection
        #region Event Centres

        /// <summary>
        /// List Taxpayers
        /// </summary>
        /// <returns></returns>
        public JsonResult GetCTCECTaxPayerData()
        {
            // Returns one page of the taxpayers linked to the profile whose id is in the query
            // string, as draw, recordsTotal, recordsFiltered and data in the DataTables
            // server-side style. The dictionary is filled only at the end of the try block, so an
            // exception before that returns an empty JSON object.
            var json = new Dictionary<string, object>();
            try
            {
                // GetValues returns every value posted under a key, and only the first is used. If
                // a key is absent, GetValues returns null and the indexing throws, so the catch
                // below handles it.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                // Only the first sort entry is read. Any further order[n] entries are ignored, so
                // sorting is always on a single column.
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                // start is the zero-based index of the page's first row and length is the page
                // size. Both feed Skip and Take below.
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The profile id comes from the query string, not the form. The request URL must
                // carry it, while the grid fields travel in the posted body.
                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var objprofile = new Profile
                {
                    ProfileID = mIntProfileID
                };

                var mBlProfile = new BLProfile();

                // The business layer returns the profile's whole taxpayer list. Searching, sorting
                // and paging all happen in memory in this action.
                var mStrResult = mBlProfile.BL_GetProfileTaxPayerData(objprofile);

                // recordsTotal is counted before any search, so the grid can show how many rows
                // exist for the profile overall.
                var recordsTotal = mStrResult.Count;

                // Taken together, the two tests let the filter run only when the term has at least
                // one non-whitespace character. The term is not trimmed, so " ab" must match
                // including its leading space. Lowercasing both sides with ToLower uses the
                // current culture.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // The match is a case-insensitive substring test on any of these fields. A
                    // null field does not match.
                    mStrResult = mStrResult.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        p.ContactAddress != null && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                // Sorting comes before paging, so each page is a slice of the sorted list. The
                // column index and direction are passed on as the raw strings received.
                mStrResult = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                // recordsFiltered counts the rows left after the search but before paging.
                // Example: 57 taxpayers, a search leaving 12, start 10 and length 10 give
                // recordsTotal 57, recordsFiltered 12 and a data array of 2 rows.
                var recFilter = mStrResult.Count;
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                // draw is echoed back as a number so the client can match this response to the
                // request that asked for it.
                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                // Elmah records the exception and the action still returns normally, so the client
                // receives the empty dictionary instead of an error status.
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            // AllowGet permits this JSON to be returned for a GET as well as a POST.
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCTCECAssetData()
        {
            // Returns one page of the assets linked to the profile given by the query-string id.
            // It follows the same steps as the taxpayer listing: count, search, sort, count again,
            // then page.
            var json = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var objprofile = new Profile
                {
                    ProfileID = mIntProfileID
                };

                var mBlProfile = new BLProfile();

                // BL_GetProfileAssetData supplies the full asset list for the profile, which is
                // then searched, sorted and paged here.
                var mStrResult = mBlProfile.BL_GetProfileAssetData(objprofile);

                var recordsTotal = mStrResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null TaxPayerCount is searched as 0, so the term "0" also matches assets
                    // whose count is missing. A null AssetName, AssetRIN or AssetTypeName does
                    // not match.
                    mStrResult = mStrResult.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                // Asset rows go through the asset sort helper, not the taxpayer one, so the column
                // index is interpreted against the asset grid.
                mStrResult = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                var recFilter = mStrResult.Count;
                // Skip then Take returns rows start through start+length-1 of the sorted list. A
                // start past the end yields an empty data array while recordsFiltered still
                // reports the full filtered count.
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        #endregion Event Centres

        #region Guest Houses

        /// <summary>
        /// List of Guest Houses
        /// </summary>
        /// <returns></returns>
        public ActionResult CTCGH()
        {
            // The list page is rendered without a model.
            return View();
        }

        /// <summary>
        /// Taxpayers of Selected Guest Nouse
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public ActionResult CTCGH_TaxPayer(int? id, string name)
        {
            // Comparing a nullable int with > 0 gives false when id is null, so a missing, zero or
            // negative id all fall through to the redirect. Example: id=null or id=0 goes to
            // CTCGH, while id=7 tries to load profile 7.
            if (id > 0)
            {
                // ViewBag.ProfileID is set before the lookup, so it is assigned whenever id is
                // positive, even if the lookup then fails and the action redirects.
                ViewBag.ProfileID = id;

                // Inside this branch id always has a value, so id ?? 0 yields it unchanged.
                // IntStatus is fixed at 2 for the lookup, and BL_GetProfileDetails decides how it
                // is used.
                var objprofile = new Profile
                {
                    ProfileID = id ?? 0,

                    IntStatus = 2
                };
                var mBlProfile = new BLProfile();
                var mObjProfile = mBlProfile.BL_GetProfileDetails(objprofile);
                // A null result sends the user back to the guest house list rather than rendering
                // the view without a profile.
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
            }
            return RedirectToAction("CTCGH");
        }

        /// <summary>
        /// Revenue of Selected Guest Houses
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public ActionResult CTCGH_Asset(int? id, string name)
        {
            // Uses the same id check, lookup and redirect as CTCGH_TaxPayer. Only the view
            // differs, because View(model) picks the view named after this action.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                var objprofile = new Profile
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                };
                var mBlProfile = new BLProfile();
                var mObjProfile = mBlProfile.BL_GetProfileDetails(objprofile);
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
            }
            return RedirectToAction("CTCGH");
        }

        public JsonResult GetCTCGHData()
        {
            // Returns one page of guest house profiles. Unlike the taxpayer and asset endpoints,
            // it reads no id; the list is chosen by the fields set on the Profile below.
            var json = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The fixed description and IntSearchType 2 are the only values sent to
                // BL_GetProfileData. How they select profiles is decided in that method.
                var objprofile = new Profile
                {
                    ProfileDescription = "Consumption Tax Collections - Guest Houses",

                    IntSearchType = 2
                };

                var mBlProfile = new BLProfile();

                var mStrResult = mBlProfile.BL_GetProfileData(objprofile);

                // Here recordsTotal is the number of profiles that BL_GetProfileData returned for
                // that description.
                var recordsTotal = mStrResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Unlike the asset search, a missing TaxPayerCount never matches here, because
                    // HasValue is tested first. A null ProfileReferenceNo or ProfileDescription
                    // does not match.
                    mStrResult = mStrResult.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                // Profile rows use the profile-list sort helper, which GetCTCHData also uses.
                mStrResult = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                var recFilter = mStrResult.Count;
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCTCGhTaxPayerData()
        {
            // Lists taxpayers for the profile id in the query string, with the same steps and
            // search fields as GetCTCECTaxPayerData.
            var json = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var objprofile = new Profile
                {
                    ProfileID = mIntProfileID
                };

                var mBlProfile = new BLProfile();

                var mStrResult = mBlProfile.BL_GetProfileTaxPayerData(objprofile);

                var recordsTotal = mStrResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // && binds tighter than ||, so the ContactAddress clause groups like the
                    // others even without outer parentheses around it.
                    mStrResult = mStrResult.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        p.ContactAddress != null && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                mStrResult = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                var recFilter = mStrResult.Count;
                // Paging works as in the other endpoints: recordsFiltered above is taken before
                // Skip and Take shrink the list.
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get the assets of Selected Guest House
        /// </summary>
        /// <returns></returns>
        public JsonResult GetCTCGHAssetData()
        {
            // Uses the same steps and search as GetCTCECAssetData, so here too a null
            // TaxPayerCount is searched as 0.
            var json = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var objprofile = new Profile
                {
                    ProfileID = mIntProfileID
                };

                var mBlProfile = new BLProfile();

                var mStrResult = mBlProfile.BL_GetProfileAssetData(objprofile);

                var recordsTotal = mStrResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    mStrResult = mStrResult.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                // Sorting is applied after the search, so a search that matches nothing still
                // passes an empty list through the helper.
                mStrResult = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                var recFilter = mStrResult.Count;
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        #endregion Guest Houses

        #region Hotels

        /// <summary>
        /// List of Hotels
        /// </summary>
        /// <returns></returns>
        public ActionResult CTCH()
        {
            // The hotel list page is rendered without a model.
            return View();
        }

        /// <summary>
        /// Taxpayers of Selected Hotel
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public ActionResult CTCH_TaxPayer(int? id, string name)
        {
            // Mirrors CTCGH_TaxPayer, except that a failed id check or lookup redirects to the
            // hotel list, CTCH.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                var objprofile = new Profile
                {
                    ProfileID = id ?? 0,

                    IntStatus = 2
                };
                // The lookup uses IntStatus 2, the same as the guest house actions.
                var mBlProfile = new BLProfile();
                var mObjProfile = mBlProfile.BL_GetProfileDetails(objprofile);
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
            }
            return RedirectToAction("CTCH");
        }

        /// <summary>
        /// Revenue of Selected Hotel
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public ActionResult CTCH_Asset(int? id, string name)
        {
            // Mirrors CTCGH_Asset, with CTCH as the redirect target when the id is not positive or
            // no profile is found.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                var objprofile = new Profile
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                };
                var mBlProfile = new BLProfile();
                var mObjProfile = mBlProfile.BL_GetProfileDetails(objprofile);
                if (mObjProfile != null)
                {
                    return View(mObjProfile);
                }
            }
            return RedirectToAction("CTCH");
        }

        /// <summary>
        /// Get the list of Hotels
        /// </summary>
        /// <returns></returns>
        public JsonResult GetCTCHData()
        {
            // The hotel counterpart of GetCTCGHData. The filter, sort and paging are the same, and
            // BL_GetProfileData receives the Hotels description instead.
            var json = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                var objprofile = new Profile
                {
                    ProfileDescription = "Consumption Tax Collections - Hotels",

                    IntSearchType = 2
                };

                var mBlProfile = new BLProfile();

                var mStrResult = mBlProfile.BL_GetProfileData(objprofile);

                var recordsTotal = mStrResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // TaxPayerCount is matched on its decimal digits, so a count of 12 matches the
                    // terms "1", "2" and "12". A null count never matches, and a null reference
                    // number or description does not match either.
                    mStrResult = mStrResult.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                // The sort helper returns a new list, which replaces mStrResult before counting
                // and paging.
                mStrResult = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                var recFilter = mStrResult.Count;
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCTCHTaxPayerData()
        {
            // Lists hotel taxpayers for the profile id in the query string, with the same pipeline
            // and search fields as the other two taxpayer endpoints.
            var json = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumn = Request.Form.GetValues("order[0][column]")[0];
                string sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                var mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var objprofile = new Profile
                {
                    ProfileID = mIntProfileID
                };

                var mBlProfile = new BLProfile();

                var mStrResult = mBlProfile.BL_GetProfileTaxPayerData(objprofile);

                var recordsTotal = mStrResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    mStrResult = mStrResult.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                        p.ContactAddress != null && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList();
                }

                mStrResult = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, mStrResult);

                var recFilter = mStrResult.Count;
                // Skip with a start beyond the filtered count yields an empty page, while
                // recordsTotal and recordsFiltered keep their counts.
                mStrResult = mStrResult.Skip(startRec).Take(pageSize).ToList();

                json["draw"] = TrynParse.parseInt(draw);
                json["recordsTotal"] = recordsTotal;
                json["recordsFiltered"] = recFilter;
                json["data"] = mStrResult;
            }
            catch (Exception ex)
            {
                // As in the other endpoints, the exception is logged and the action returns the
                // empty object with a normal response.
                ErrorSignal.FromCurrentContext().Raise(ex);
            }
            return Json(json, JsonRequestBehavior.AllowGet);
        }
        #endregion Hotels
        #endregion Consumption Tax Collection
        #endregion
    }
}
