/*
 * Backs three families of waste-management fee profile pages, WMCR, WMR and WMRe, each with detail
 * actions that show one profile and JSON actions that feed paged tables. Detail actions take a
 * profile id, fetch the profile's details through BLProfile.BL_GetProfileDetails and render a
 * view, or fall back to the family's list action when the id or the profile is missing. The JSON
 * actions share one pipeline: read the paging, search and sort fields from the posted form, load a
 * full list from BLProfile, filter it in memory, sort it, count it, then cut out one page. Profile
 * lists are chosen by a fixed description string, while tax payer and asset lists are chosen by
 * the id in the query string. No state is kept between calls, and every request reloads its whole
 * list.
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
    public partial class ProfileController : BaseController
    {
        /// <summary>
        /// Renders the asset page of one WMCR profile, with the usp_GetProfileList_Result for the
        /// id as the model. A missing id and an unknown profile both send the user back to the WMCR
        /// list.
        /// </summary>
        public ActionResult WMCR_Asset(Nullable<int> id, string name)
        {
            // id is a nullable int, so a null id compares as false here and takes the redirect
            // branch, as do zero and negative ids.
            if (id > 0)
            {
                // Set before the lookup, so it is also set on the redirect path, where it is lost
                // because ViewBag does not survive a redirect.
                ViewBag.ProfileID = id;

                // IntStatus = 2 is sent to the details query along with the id. GetValueOrDefault
                // cannot see null here because the branch above has already ruled it out.
                Profile mobjProfile = new Profile()
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                };
                BLProfile mObjBLProfile = new BLProfile();
                usp_GetProfileList_Result lObjGenericReturn = mObjBLProfile.BL_GetProfileDetails(mobjProfile);
                // A null result means no profile matched the id and status, so the user goes to
                // the list instead of an empty view.
                if (lObjGenericReturn != null)
                {
                    return View(lObjGenericReturn);
                }
                else
                {
                    return RedirectToAction("WMCR");
                }
            }
            else
            {
                return RedirectToAction("WMCR");
            }
        }

        /// <summary>
        /// Serves the WMCR profile list to a paged table. It returns an object with draw,
        /// recordsTotal, recordsFiltered and data keys, which follows the DataTables server-side
        /// field names that it also reads from the form.
        /// </summary>
        public JsonResult GetWMCRData()
        {
            // Keys are added only at the end of the try block, so any failure before that leaves
            // this empty and the client receives {}.
            var jsonData = new Dictionary<string, object>();

            try
            {
                // GetValues returns null for an absent key, so a request missing any of these
                // fields throws here, is caught below and yields the empty result. [0] takes the
                // first value if a field was posted more than once.
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                // start is the zero-based row offset and length is the page size, both as sent by
                // the table.
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The list is chosen by description text with IntSearchType = 2. This action asks
                // for the commercial residential fee profiles.
                Profile mobjProfile = new Profile()
                {
                    ProfileDescription = "Waste Management Fees - Commercial Residential",
                    IntSearchType = 2
                };

                BLProfile MobjBL_Profile = new BLProfile();
                // BL_GetProfileData returns the whole matching set, and search, sort and paging
                // below all run in memory over it, so the work grows with the full list, not with
                // the page size.
                var lstProfile = MobjBL_Profile.BL_GetProfileData(mobjProfile);

                // Count of every row before searching, reported as recordsTotal.
                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // The match is a case-insensitive substring test on both sides, so "com"
                    // matches "Commercial". A null ProfileDescription does not match.
                    lstProfile = lstProfile.Where(p =>
                            (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount != null) && (p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                            ).ToList();
                }

                // Sorting runs before paging, so each page is a slice of the filtered, ordered
                // list. The column index and direction are passed on as the raw posted strings.
                lstProfile = ProfileData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                // Count after the search but before paging, reported as recordsFiltered. Example:
                // 50 profiles, a search matching 12, start 10 and length 10 give recordsTotal 50,
                // recordsFiltered 12, and a page holding the 11th and 12th rows.
                int totalRecords = lstProfile.Count;

                // A start past the end gives an empty page, and a length of zero or less makes
                // Take return no rows.
                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                // draw is echoed back as a number so the client can match this response to the
                // request that asked for it.
                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                // The error is logged through Elmah and not rethrown, so the action still returns
                // a normal JSON response.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // AllowGet lets a GET receive this result. However, the table fields are read from the
            // form body, so a GET without them ends in the catch above.
            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }

        /// <summary>
        /// Serves the tax payers linked to one profile, using the same paging, search, sort and
        /// response steps as GetWMCRData.
        /// </summary>
        public JsonResult GetWMCRTaxPayerData()
        {
            var jsonData = new Dictionary<string, object>();

            try
            {
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The profile id comes from the query string while every table field comes from
                // the form, so the table must post to a URL that carries id.
                int profileId = TrynParse.parseInt(Request.QueryString["id"]);

                Profile mobjProfile = new Profile()
                {
                    ProfileID = profileId
                };

                BLProfile MobjBL_Profile = new BLProfile();
                // Loads every tax payer row for the profile. The search that follows checks type
                // name, name, RIN, mobile number and contact address.
                var lstProfile = MobjBL_Profile.BL_GetProfileTaxPayerData(mobjProfile);

                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null field does not match.
                    lstProfile = lstProfile.Where(p =>
                            (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ContactAddress != null) && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                            ).ToList();
                }

                // The tax payer sort helper is used because these rows are tax payer records, not
                // profiles.
                lstProfile = ProfileTaxPayerData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                int totalRecords = lstProfile.Count;

                // Paging works as in GetWMCRData: Skip then Take on the sorted, filtered list.
                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }

        /// <summary>
        /// Serves the assets linked to one profile. It mirrors GetWMCRTaxPayerData but loads asset
        /// rows, searches asset fields and sorts with the asset helper.
        /// </summary>
        public JsonResult GetWMCRAssetData()
        {
            var jsonData = new Dictionary<string, object>();

            try
            {
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int profileId = TrynParse.parseInt(Request.QueryString["id"]);

                Profile mobjProfile = new Profile()
                {
                    ProfileID = profileId
                };

                BLProfile MobjBL_Profile = new BLProfile();
                var lstProfile = MobjBL_Profile.BL_GetProfileAssetData(mobjProfile);

                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // TaxPayerCount goes through GetValueOrDefault here, so a null count reads as
                    // "0". A search for "0" therefore matches every asset with no count, as well
                    // as counts such as 10 or 205.
                    lstProfile = lstProfile.Where(p =>
                            (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                            ).ToList();
                }

                lstProfile = ProfileAssetData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                int totalRecords = lstProfile.Count;

                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }

        /// <summary>
        /// Renders the WMR list page without a model. WMR_TaxPayer and WMR_Asset redirect here when
        /// they cannot load a profile.
        /// </summary>
        public ActionResult WMR()
        {
            return View();
        }

        /// <summary>
        /// Renders the tax payer page of one WMR profile. It uses the same id check, status 2
        /// lookup and fallback as WMCR_Asset, but falls back to the WMR list.
        /// </summary>
        public ActionResult WMR_TaxPayer(Nullable<int> id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                Profile mobjProfile = new Profile()
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                };
                BLProfile mObjBLProfile = new BLProfile();
                usp_GetProfileList_Result lObjGenericReturn = mObjBLProfile.BL_GetProfileDetails(mobjProfile);
                if (lObjGenericReturn != null)
                {
                    return View(lObjGenericReturn);
                }
                else
                {
                    return RedirectToAction("WMR");
                }
            }
            else
            {
                return RedirectToAction("WMR");
            }
        }

        /// <summary>
        /// Asset page of one WMR profile. It fetches the same profile details as WMR_TaxPayer and
        /// differs from it only in the view it renders.
        /// </summary>
        public ActionResult WMR_Asset(Nullable<int> id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                Profile mobjProfile = new Profile()
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                };
                BLProfile mObjBLProfile = new BLProfile();
                usp_GetProfileList_Result lObjGenericReturn = mObjBLProfile.BL_GetProfileDetails(mobjProfile);
                if (lObjGenericReturn != null)
                {
                    return View(lObjGenericReturn);
                }
                else
                {
                    return RedirectToAction("WMR");
                }
            }
            else
            {
                return RedirectToAction("WMR");
            }
        }

        /// <summary>
        /// WMR counterpart of GetWMCRData, with the same pipeline, counts and response shape.
        /// </summary>
        public JsonResult GetWMRData()
        {
            var jsonData = new Dictionary<string, object>();

            try
            {
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Only this description string differs from GetWMCRData: here the religious fee
                // profiles are requested.
                Profile mobjProfile = new Profile()
                {
                    ProfileDescription = "Waste Management Fees - Religious",
                    IntSearchType = 2
                };

                BLProfile MobjBL_Profile = new BLProfile();
                var lstProfile = MobjBL_Profile.BL_GetProfileData(mobjProfile);

                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches reference number, description and tax payer count. Unlike the asset
                    // search, TaxPayerCount is tested only when it has a value, so a null count
                    // never matches.
                    lstProfile = lstProfile.Where(p =>
                            (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount != null) && (p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                            ).ToList();
                }

                lstProfile = ProfileData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                int totalRecords = lstProfile.Count;

                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }

        /// <summary>
        /// WMR counterpart of GetWMCRTaxPayerData. It takes the profile id from the query string in
        /// the same way and applies the same five-field search.
        /// </summary>
        public JsonResult GetWMRTaxPayerData()
        {
            var jsonData = new Dictionary<string, object>();

            try
            {
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // A query string without id leaves profileId to whatever TrynParse.parseInt
                // returns for that input, and the list is loaded for that value.
                int profileId = TrynParse.parseInt(Request.QueryString["id"]);

                Profile mobjProfile = new Profile()
                {
                    ProfileID = profileId
                };

                BLProfile MobjBL_Profile = new BLProfile();
                var lstProfile = MobjBL_Profile.BL_GetProfileTaxPayerData(mobjProfile);

                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    lstProfile = lstProfile.Where(p =>
                            (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ContactAddress != null) && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                            ).ToList();
                }

                lstProfile = ProfileTaxPayerData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                int totalRecords = lstProfile.Count;

                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }

        /// <summary>
        /// WMR counterpart of GetWMCRAssetData, loading and sorting asset rows for the profile id
        /// in the query string.
        /// </summary>
        public JsonResult GetWMRAssetData()
        {
            var jsonData = new Dictionary<string, object>();

            try
            {
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                int profileId = TrynParse.parseInt(Request.QueryString["id"]);

                Profile mobjProfile = new Profile()
                {
                    ProfileID = profileId
                };

                BLProfile MobjBL_Profile = new BLProfile();
                var lstProfile = MobjBL_Profile.BL_GetProfileAssetData(mobjProfile);

                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // As in GetWMCRAssetData, a null TaxPayerCount becomes "0" before the
                    // substring test.
                    lstProfile = lstProfile.Where(p =>
                            (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                            ).ToList();
                }

                lstProfile = ProfileAssetData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                int totalRecords = lstProfile.Count;

                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }

        /// <summary>
        /// Renders the WMRe list page without a model. WMRe_TaxPayer and WMRe_Asset redirect here
        /// on a missing id or profile.
        /// </summary>
        public ActionResult WMRe()
        {
            return View();
        }

        /// <summary>
        /// Tax payer page of one WMRe profile. It follows the same id and status 2 lookup rules as
        /// WMR_TaxPayer, with WMRe as the fallback.
        /// </summary>
        public ActionResult WMRe_TaxPayer(Nullable<int> id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                Profile mobjProfile = new Profile()
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                };
                BLProfile mObjBLProfile = new BLProfile();
                usp_GetProfileList_Result lObjGenericReturn = mObjBLProfile.BL_GetProfileDetails(mobjProfile);
                if (lObjGenericReturn != null)
                {
                    return View(lObjGenericReturn);
                }
                else
                {
                    return RedirectToAction("WMRe");
                }
            }
            else
            {
                return RedirectToAction("WMRe");
            }
        }

        /// <summary>
        /// Asset page of one WMRe profile, with the same lookup and fallback as WMRe_TaxPayer.
        /// </summary>
        public ActionResult WMRe_Asset(Nullable<int> id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;

                Profile mobjProfile = new Profile()
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                };
                BLProfile mObjBLProfile = new BLProfile();
                usp_GetProfileList_Result lObjGenericReturn = mObjBLProfile.BL_GetProfileDetails(mobjProfile);
                if (lObjGenericReturn != null)
                {
                    return View(lObjGenericReturn);
                }
                else
                {
                    return RedirectToAction("WMRe");
                }
            }
            else
            {
                return RedirectToAction("WMRe");
            }
        }

        /// <summary>
        /// WMRe counterpart of GetWMCRData. Profile rows are searched, sorted and paged exactly as
        /// there.
        /// </summary>
        public JsonResult GetWMReData()
        {
            var jsonData = new Dictionary<string, object>();

            try
            {
                String mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string draw = Request.Form.GetValues("draw")[0];
                string sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                string sortDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Only this description string differs from the other profile list actions: here
                // the residential fee profiles are requested.
                Profile mobjProfile = new Profile()
                {
                    ProfileDescription = "Waste Management Fees - Residential",
                    IntSearchType = 2
                };

                BLProfile MobjBL_Profile = new BLProfile();
                var lstProfile = MobjBL_Profile.BL_GetProfileData(mobjProfile);

                int totalRecord = lstProfile.Count;

                // SearchFilter
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    lstProfile = lstProfile.Where(p =>
                            (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                            (p.TaxPayerCount != null) && (p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                            ).ToList();
                }

                lstProfile = ProfileData_SortByColumnWithOrder(sortColumnIndex, sortDirection, lstProfile);

                int totalRecords = lstProfile.Count;

                lstProfile = lstProfile.Skip(startRec).Take(pageSize).ToList();

                jsonData.Add("draw", TrynParse.parseInt(draw));
                jsonData.Add("recordsTotal", totalRecord);
                jsonData.Add("recordsFiltered", totalRecords);
                jsonData.Add("data", lstProfile);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // The same four keys are returned on success, and an empty object after a caught
            // failure.
            var jsonResult = Json(jsonData, JsonRequestBehavior.AllowGet);

            return jsonResult;
        }
    }
}
