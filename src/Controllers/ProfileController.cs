/*
 * Serves the profile pages for the PAYE and Direct Assessment sections, along with the JSON that
 * fills their grids. Each view action either returns a plain list view or looks up one profile by
 * id, sending the user back to that section's list when the id is missing, not positive or finds
 * no profile. Each Get...Data action reads the grid's paging, search and ordering fields from the
 * posted form and loads rows through BLProfile. It then counts them, filters by the search text,
 * sorts, counts again and returns one page along with the echoed draw number.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WELVEBEX.Web.Controllers
{
    [Filters.SessionTimeoutAttribute]
    public partial class ProfileController : BaseController
    {
        #region - Pay As You Earn - Multiple  -

        // GET: Profile/PAYE
        public ActionResult PAYE()
        {
            // Renders the PAYE list view with no model or ViewBag values.
            return View();
        }

        #endregion

        #region - Pay As You Earn - Contribution - Multiple Employee  -

        // GET: Profile/PAYEPCME
        public ActionResult PAYEPCME()
        {
            // Renders the list page whose grid is filled by GetPAYEPCMEData.
            return View();
        }

        // GET: Profile/GetPAYEPCMEData
        public JsonResult GetPAYEPCMEData()
        {
            // The response keys are written only after every read, load and sort has succeeded, so
            // an exception earlier in the try leaves this dictionary empty and the client receives
            // an empty JSON object.
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                // GetValues returns null for a field that was not posted, so indexing [0] throws
                // and the catch answers with an empty object. Because these are Form reads, a GET
                // request without a form body ends the same way, even though the response allows
                // GET.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                // The column arrives as the grid's column index text, such as "2", and the
                // direction as text such as "asc". Both go unchanged to the sort helper, which
                // maps them to a field.
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                // TrynParse.parseInt turns the start offset and page length into the ints used by
                // Skip and Take below.
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Loads the profiles selected by this description text together with IntSearchType
                // 2. The Direct Assessment grid passes its own description with IntSearchType 1.
                IList<usp_GetProfileData_Result> l_obj_ProfileList = new BLProfile().BL_GetProfileData(new Profile()
                {
                    ProfileDescription = "Pay As You Earn - PAYE Collections - Multiple Employees",
                    IntSearchType = 2
                });

                // Captured before the search filter so the client can tell the full row count from
                // the matching count.
                int l_int_TotalCount = l_obj_ProfileList.Count;

                // The IsNullOrWhiteSpace test is the one that decides: a search made only of
                // spaces skips filtering and keeps every row.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Both sides are lowercased, so matching ignores case. The reference number is
                    // matched as text, so a search for part of the number matches it.
                    l_obj_ProfileList = l_obj_ProfileList.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorting runs on the whole filtered list before paging, so each page takes rows
                // in the requested order across all matches, not just within one page.
                l_obj_ProfileList = ProfileData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_ProfileList);
                // Counted before Skip and Take, so this is the number of matches, not the page
                // size. Example: 45 matches with start 20 and length 10 give recordsFiltered 45
                // and rows at positions 20 to 29.
                int l_int_FilteredCount = l_obj_ProfileList.Count;
                // Skipping near or past the end shortens the page instead of failing: start 40
                // with 45 rows returns the last 5. LINQ Take with a length of zero or less yields
                // an empty page.
                l_obj_ProfileList = l_obj_ProfileList.Skip(mIntStart).Take(mIntLength).ToList();

                // The draw counter is echoed back as an int so the client can pair this response
                // with the request that asked for it.
                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
                l_obj_list["recordsTotal"] = l_int_TotalCount;
                l_obj_list["recordsFiltered"] = l_int_FilteredCount;
                l_obj_list["data"] = l_obj_ProfileList;
            }
            catch (Exception l_exception)
            {
                // The exception is logged through ELMAH and swallowed, so the action still returns
                // JSON holding only the keys set before the failure.
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            // AllowGet lets MVC serialize JSON for a GET request; without it MVC refuses to return
            // JSON to GET callers.
            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        // GET: Profile/PAYEPCME_TaxPayer
        public ActionResult PAYEPCME_TaxPayer(int? id, string name)
        {
            // A null id compares as false against 0, so both a missing and a non-positive id fall
            // through to the redirect.
            if (id > 0)
            {
                // Set before the lookup. On the redirect paths the value is dropped along with
                // this request.
                ViewBag.ProfileID = id;

                // Inside this branch id is known to be positive, so the ?? 0 never applies.
                // IntStatus 2 is passed with every detail lookup in this controller.
                usp_GetProfileList_Result l_obj_Profile = new BLProfile().BL_GetProfileDetails(new Profile()
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                });

                // A null result means no profile came back for this id and status, which is
                // handled the same way as a bad id.
                if (l_obj_Profile != null)
                {
                    return View(l_obj_Profile);
                }
                else
                {
                    //Error - No Data Found
                    return RedirectToAction("PAYEPCME");
                }
            }
            else
            {
                // Both failure paths land on the section's list page rather than an error page.
                return RedirectToAction("PAYEPCME");
            }
        }

        // GET: Profile/GetPAYEPCMETaxPayerData
        public JsonResult GetPAYEPCMETaxPayerData()
        {
            // Unlike the profile grids, keys are written as soon as each value is known, so a
            // failure after the load still returns recordsTotal without data.
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                // A missing form field throws here, and the response then comes back as an empty
                // object.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The profile id is read from the query string while the grid fields come from the
                // form body, so the grid must post to a URL that carries id.
                int l_int_ProfileId = TrynParse.parseInt(Request.QueryString["id"]);

                // Loads the tax payers attached to the given profile. The view's profile id in
                // ViewBag is what ties the page to this call.
                var l_obj_TaxPayerList = new BLProfile().BL_GetProfileTaxPayerData(new Profile()
                {
                    ProfileID = l_int_ProfileId
                });

                // Taken before the search filter, so it stays the profile's full tax payer count
                // whatever is typed.
                l_obj_list["recordsTotal"] = l_obj_TaxPayerList.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A row with a null field can still match on its other fields.
                    l_obj_TaxPayerList = l_obj_TaxPayerList.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // The sort helper receives the raw column index and direction and returns the
                // reordered list, which is counted before paging.
                l_obj_TaxPayerList = ProfileTaxPayerData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_TaxPayerList);
                l_obj_list["recordsFiltered"] = l_obj_TaxPayerList.Count;
                // Example: 12 matches, start 10, length 10 returns the last 2 rows while
                // recordsFiltered stays 12.
                l_obj_list["data"] = l_obj_TaxPayerList.Skip(mIntStart).Take(mIntLength).ToList();
                // Written last here, so a failure during sorting or paging leaves draw out of the
                // response.
                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
            }
            catch (Exception l_exception)
            {
                // Logged and swallowed; the JSON then holds whichever keys were already set.
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        // GET: Profile/PAYEPCME_Asset
        public ActionResult PAYEPCME_Asset(int? id, string name)
        {
            // Same checks as PAYEPCME_TaxPayer: a null or non-positive id, or a profile that is
            // not found, returns the user to the PAYEPCME list.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                usp_GetProfileList_Result l_obj_Profile = new BLProfile().BL_GetProfileDetails(new Profile()
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                });

                // The profile row becomes the view's model; the asset grid itself loads later
                // through GetPAYEPCMEAssetData.
                if (l_obj_Profile != null)
                {
                    return View(l_obj_Profile);
                }
                else
                {
                    //Error - No Data Found
                    return RedirectToAction("PAYEPCME");
                }
            }
            else
            {
                return RedirectToAction("PAYEPCME");
            }
        }

        // GET: Profile/GetPAYEPCMEAssetData
        public JsonResult GetPAYEPCMEAssetData()
        {
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                // Start and length drive the Skip and Take further down.
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The profile id comes from the query string, as in the tax payer grid.
                int l_int_ProfileId = TrynParse.parseInt(Request.QueryString["id"]);

                // Loads the assets tied to the profile id.
                var l_obj_AssetList = new BLProfile().BL_GetProfileAssetData(new Profile()
                {
                    ProfileID = l_int_ProfileId
                });

                // recordsTotal counts all assets
                // in the profile, before any search.
                l_obj_list["recordsTotal"] = l_obj_AssetList.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // TaxPayerCount uses GetValueOrDefault, so a null count reads as "0" and a
                    // search for "0" matches assets without a count. The profile grids skip null
                    // counts instead. Example: a count of 105 matches the searches "10", "05" and
                    // "0".
                    l_obj_AssetList = l_obj_AssetList.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorted after filtering and counted before paging, the same order of steps as the
                // other grids.
                l_obj_AssetList = ProfileAssetData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_AssetList);
                l_obj_list["recordsFiltered"] = l_obj_AssetList.Count;
                l_obj_list["data"] = l_obj_AssetList.Skip(mIntStart).Take(mIntLength).ToList();
                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
            }
            catch (Exception l_exception)
            {
                // Logged and swallowed; the response carries only the keys already written.
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region - Pay As You Earn - Contribution - Formal Business Employee (FBE)  -

        // GET: Profile/PAYEPCFBE
        public ActionResult PAYEPCFBE()
        {
            // Renders the FBE list page whose grid is filled by GetPAYEPCFBEData.
            return View();
        }

        // GET: Profile/PAYEPCFBE_TaxPayer
        public ActionResult PAYEPCFBE_TaxPayer(int? id, string name)
        {
            // A null or non-positive id, or no profile found with status 2, sends the user back to
            // the FBE list.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                usp_GetProfileList_Result l_obj_Profile = new BLProfile().BL_GetProfileDetails(new Profile()
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                });

                if (l_obj_Profile != null)
                {
                    // The found profile row is the view's model.
                    return View(l_obj_Profile);
                }
                else
                {
                    //Error - No Data Found
                    return RedirectToAction("PAYEPCFBE");
                }
            }
            else
            {
                return RedirectToAction("PAYEPCFBE");
            }
        }

        // GET: Profile/PAYEPCFBE_Asset
        public ActionResult PAYEPCFBE_Asset(int? id, string name)
        {
            // Same flow as PAYEPCFBE_TaxPayer, but it renders the asset view for the profile.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                usp_GetProfileList_Result l_obj_Profile = new BLProfile().BL_GetProfileDetails(new Profile()
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                });

                if (l_obj_Profile != null)
                {
                    return View(l_obj_Profile);
                }
                else
                {
                    //Error - No Data Found
                    return RedirectToAction("PAYEPCFBE");
                }
            }
            else
            {
                return RedirectToAction("PAYEPCFBE");
            }
        }

        // GET: Profile/GetPAYEPCFBEData
        public JsonResult GetPAYEPCFBEData()
        {
            // Keys are written only after all reads and the load succeed, so an early failure
            // returns an empty object.
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Same loading as the multiple-employee grid but with the FBE description, which
                // selects a different set of profiles.
                IList<usp_GetProfileData_Result> l_obj_ProfileList = new BLProfile().BL_GetProfileData(new Profile()
                {
                    ProfileDescription = "Pay As You Earn - PAYE Contribution - Formal Business Employee",
                    IntSearchType = 2
                });

                // The full count, taken before any search narrows the list.
                int l_int_TotalCount = l_obj_ProfileList.Count;

                // Search text made only of whitespace leaves the list unfiltered.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches are case-insensitive substrings of the reference number, the
                    // description or the tax payer count as text.
                    l_obj_ProfileList = l_obj_ProfileList.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorting happens before the filtered count and the page cut.
                l_obj_ProfileList = ProfileData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_ProfileList);
                int l_int_FilteredCount = l_obj_ProfileList.Count;
                // Example: start 0, length 25 returns the first 25 sorted matches, or all of them
                // if fewer exist.
                l_obj_ProfileList = l_obj_ProfileList.Skip(mIntStart).Take(mIntLength).ToList();

                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
                l_obj_list["recordsTotal"] = l_int_TotalCount;
                l_obj_list["recordsFiltered"] = l_int_FilteredCount;
                l_obj_list["data"] = l_obj_ProfileList;
            }
            catch (Exception l_exception)
            {
                // The exception is logged to ELMAH and the action still returns JSON.
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        // GET: Profile/GetPAYEPCFBETaxPayerData
        public JsonResult GetPAYEPCFBETaxPayerData()
        {
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Read from the query string; the grid fields come from the form.
                int l_int_ProfileId = TrynParse.parseInt(Request.QueryString["id"]);

                // Builds the same request as GetPAYEPCMETaxPayerData, so only the profile id
                // decides which tax payers come back.
                var l_obj_TaxPayerList = new BLProfile().BL_GetProfileTaxPayerData(new Profile()
                {
                    ProfileID = l_int_ProfileId
                });

                // Counted before the search so it reflects every tax payer on the profile.
                l_obj_list["recordsTotal"] = l_obj_TaxPayerList.Count;

                // Search text made only of whitespace skips the filter.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    l_obj_TaxPayerList = l_obj_TaxPayerList.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // The helper orders by the posted column index and direction before the count and
                // page cut.
                l_obj_TaxPayerList = ProfileTaxPayerData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_TaxPayerList);
                l_obj_list["recordsFiltered"] = l_obj_TaxPayerList.Count;
                l_obj_list["data"] = l_obj_TaxPayerList.Skip(mIntStart).Take(mIntLength).ToList();
                // Echoing draw lets the client drop responses to requests it has already
                // superseded.
                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
            }
            catch (Exception l_exception)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        // GET: Profile/GetPAYEPCFBEAssetData
        public JsonResult GetPAYEPCFBEAssetData()
        {
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The query-string id selects which profile's assets are listed.
                int l_int_ProfileId = TrynParse.parseInt(Request.QueryString["id"]);

                // Same asset loading as the multiple-employee asset grid.
                var l_obj_AssetList = new BLProfile().BL_GetProfileAssetData(new Profile()
                {
                    ProfileID = l_int_ProfileId
                });

                l_obj_list["recordsTotal"] = l_obj_AssetList.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null TaxPayerCount is searched as "0", as in the other asset grid.
                    l_obj_AssetList = l_obj_AssetList.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Filter, then sort, then count, then page; moving the count after Take would
                // report the page size instead.
                l_obj_AssetList = ProfileAssetData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_AssetList);
                l_obj_list["recordsFiltered"] = l_obj_AssetList.Count;
                l_obj_list["data"] = l_obj_AssetList.Skip(mIntStart).Take(mIntLength).ToList();
                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
            }
            catch (Exception l_exception)
            {
                // Logged and swallowed so the grid still receives a JSON reply.
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region - Direct Assessment -

        // GET: Profile/DirectAssessment
        public ActionResult DirectAssessment()
        {
            // Renders the Direct Assessment view with no model.
            return View();
        }

        // GET: Profile/DA
        public ActionResult DA()
        {
            // Renders the DA list page whose grid is filled by GetDAData.
            return View();
        }

        // GET: Profile/GetDAData
        public JsonResult GetDAData()
        {
            Dictionary<string, object> l_obj_list = new Dictionary<string, object>();

            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];

                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mStrOrderColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrOrderDirection = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Direct Assessment profiles are loaded with IntSearchType 1 and their own
                // description text; the rest of the pipeline matches the PAYE grids.
                IList<usp_GetProfileData_Result> l_obj_ProfileList = new BLProfile().BL_GetProfileData(new Profile()
                {
                    ProfileDescription = "Direct Assessment",
                    IntSearchType = 1
                });

                // Captured before filtering so it stays the full count.
                int l_int_TotalCount = l_obj_ProfileList.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    l_obj_ProfileList = l_obj_ProfileList.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorted before the filtered count and the page cut.
                l_obj_ProfileList = ProfileData_SortByColumnWithOrder(mStrOrderColumn, mStrOrderDirection, l_obj_ProfileList);
                int l_int_FilteredCount = l_obj_ProfileList.Count;
                // A page that starts past the last match comes back as an empty list.
                l_obj_ProfileList = l_obj_ProfileList.Skip(mIntStart).Take(mIntLength).ToList();

                l_obj_list["draw"] = TrynParse.parseInt(mStrDraw);
                l_obj_list["recordsTotal"] = l_int_TotalCount;
                l_obj_list["recordsFiltered"] = l_int_FilteredCount;
                l_obj_list["data"] = l_obj_ProfileList;
            }
            catch (Exception l_exception)
            {
                // Logged and swallowed; with keys set only after the load, the reply is then an
                // empty object.
                Elmah.ErrorSignal.FromCurrentContext().Raise(l_exception);
            }

            return Json(l_obj_list, JsonRequestBehavior.AllowGet);
        }

        // GET: Profile/DA_TaxPayer
        public ActionResult DA_TaxPayer(int? id, string name)
        {
            // A null or non-positive id, or a profile not found, sends the user back to the DA
            // list.
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                usp_GetProfileList_Result l_obj_Profile = new BLProfile().BL_GetProfileDetails(new Profile()
                {
                    ProfileID = id ?? 0,
                    IntStatus = 2
                });

                if (l_obj_Profile != null)
                {
                    // The profile row becomes the model of the DA tax payer view.
                    return View(l_obj_Profile);
                }
                else
                {
                    //Error - No Data Found
                    return RedirectToAction("DA");
                }
            }
            else
            {
                return RedirectToAction("DA");
            }
        }

        #endregion

    }
}
