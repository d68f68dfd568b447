/*
 * Backs several profile list pages with two kinds of action. Page actions take a profile id, load
 * that profile's details with IntStatus 2 through BLProfile, and render them, or redirect to a
 * list page when the id is missing, not positive, or finds nothing. JSON actions serve paged
 * tables. Each reads search, sort and paging fields from the posted form and loads the full list
 * from BLProfile. It then filters it in memory, sorts it with a shared helper, cuts one page, and
 * returns it with the total and filtered counts. The asset and taxpayer lists take their profile
 * id from the query string.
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
        /// Renders the detail view for one profile. A null or non-positive id, or a lookup that
        /// returns null, sends the user to the WTCSL list instead.
        /// </summary>
        public ActionResult WTCSL_Asset(int? id, string name)
        {
            // With a nullable id, null > 0 is false, so a missing id falls through to the redirect
            // and Convert.ToInt32 below only ever sees a positive value.
            if (id > 0)
            {
                // The view gets the id through ViewBag as well as the model.
                ViewBag.ProfileID = id;
                Profile mprofile = new Profile
                {
                    ProfileID = Convert.ToInt32(id),
                    IntStatus = 2
                };

                // Only ProfileID and IntStatus are set on the criteria object, so those are all
                // the lookup receives.
                var mResult = new BLProfile().BL_GetProfileDetails(mprofile);

                if (mResult != null)
                {
                    return View(mResult);
                }
            }
            return RedirectToAction("WTCSL");
        }

        /// <summary>
        /// Returns one page of the profile list selected by a fixed description and search type 2.
        /// The reply is a dictionary with draw, recordsTotal, recordsFiltered and data, serialized
        /// as JSON.
        /// </summary>
        public JsonResult GetWTCSLData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";
            try
            {
                // GetValues returns null for a field the form does not carry, so indexing [0]
                // throws; the catch below then logs it and the reply is an empty JSON object.
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                // Only the first ordering entry is read, so a table sorted on several columns is
                // sorted here on the first one alone.
                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                // start is the zero-based offset of the first row and length the page size; both
                // are passed straight to Skip and Take below.
                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                // The list is chosen by this fixed description text plus search type, not by
                // anything the client sends.
                Profile mProfile = new Profile
                {
                    ProfileDescription = "Withholding Tax Collections - Savings & Loans",
                    IntSearchType = 2
                };
               
                var mResult = new BLProfile().BL_GetProfileData(mProfile);

                // The total is taken before the search filter, so it stays the size of the whole
                // list whatever is typed into the search box.
                totalRecordsCount = mResult.Count;

                // IsNullOrWhiteSpace already covers the empty case, so a search of only spaces
                // leaves the list unfiltered.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matching is case-insensitive substring matching on reference number,
                    // description or the count as text, so a search of "1" matches a count of 12
                    // or 21.
                    mResult = mResult.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sorting runs on the whole filtered list before paging, so each page is a slice
                // of one global order rather than a sorted page.
                mResult = ProfileData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                // Counted after filtering and before paging. Example: 45 profiles, a search
                // leaving 12, start 10 and length 10 give recordsTotal 45, recordsFiltered 12 and
                // 2 rows in data.
                var sCount = mResult.Count;
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                // draw is parsed back to a number and echoed unchanged.
                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                // Elmah records the exception. Nothing is rethrown, and since the entries are
                // added only at the end of the try, a failure returns the dictionary empty.
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }

            // AllowGet lets the JSON go out for a GET too, but the reads above use Request.Form,
            // so the paging fields must arrive in a form body.
            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns one page of the taxpayers linked to the profile whose id is in the query string.
        /// Search, sort, paging and the reply shape follow GetWTCSLData.
        /// </summary>
        public JsonResult GetWTCSLTaxPayerData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";

            try
            {

                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                // The profile id comes from the URL query string while every paging field comes
                // from the posted form, so the client must send both.
                int intProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                Profile mProfile = new Profile { ProfileID = intProfileID };
                
                var mResult = new BLProfile().BL_GetProfileTaxPayerData(mProfile);

                // Counted before filtering, so recordsTotal is every taxpayer of this profile.
                totalRecordsCount = mResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A taxpayer matches on type, name, RIN, mobile number or address, ignoring
                    // case. Each field is checked only when it is present.
                    mResult = mResult.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }


                // Uses the taxpayer sort helper, which takes the same raw column index and
                // direction strings as the profile one.
                mResult = ProfileTaxPayerData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                var sCount = mResult.Count;
                // Skip past the end yields an empty page rather than an error.
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }
            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns one page of the assets linked to the profile id in the query string, with the
        /// same search, sort, paging and reply shape as the other list actions.
        /// </summary>
        public JsonResult GetWTCSLAssetData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";
            try
            {

                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                int intProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                Profile mProfile = new Profile { ProfileID = intProfileID };
                
                var mResult = new BLProfile().BL_GetProfileAssetData(mProfile);

                totalRecordsCount = mResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches asset type, name or RIN ignoring case. A null TaxPayerCount becomes
                    // 0 through GetValueOrDefault, so searching "0" also matches assets with no
                    // count.
                    mResult = mResult.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();
                }
                 

                // The filtered list is sorted as a whole before the page is taken.
                mResult = ProfileAssetData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                var sCount = mResult.Count;
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }
            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Renders its view with no model.
        /// </summary>
        public ActionResult VehicleLicenseRegistration()
        {
            return View();
        }

        /// <summary>
        /// List page that the VL detail actions redirect to when they cannot show a profile.
        /// </summary>
        public ActionResult VL()
        {
            return View();
        }

        /// <summary>
        /// Taxpayer detail page for a profile. It is loaded the same way as WTCSL_Asset, and a
        /// missing id or empty result redirects to VL.
        /// </summary>
        public ActionResult VL_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                Profile mProfile = new Profile
                {
                    ProfileID = Convert.ToInt32(id),
                    IntStatus = 2
                };

                // A null result, not an exception, is what leads to the redirect below.
                var mResult = new BLProfile().BL_GetProfileDetails(mProfile);

                if (mResult != null)
                {
                    return View(mResult);
                }
            }
            return RedirectToAction("VL");
        }

        /// <summary>
        /// Asset detail page for a profile. The lookup matches VL_TaxPayer, and failures also
        /// redirect to VL.
        /// </summary>
        public ActionResult VL_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                Profile mProfile = new Profile
                {
                    ProfileID = Convert.ToInt32(id),
                    IntStatus = 2
                };

                var mResult = new BLProfile().BL_GetProfileDetails(mProfile);

                if (mResult != null)
                {
                    return View(mResult);
                }
            }
            return RedirectToAction("VL");
        }

        /// <summary>
        /// Same pipeline as GetWTCSLData, but the list is chosen with the description "Vehicle
        /// Licenses" and search type 1.
        /// </summary>
        public JsonResult GetVLData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                // Only these two fields select the list; changing either changes which profiles
                // every page of this table draws from.
                Profile mProfile = new Profile
                {
                    ProfileDescription = "Vehicle Licenses",
                    IntSearchType = 1
                };

                var mResult = new BLProfile().BL_GetProfileData(mProfile);

                // Total before filtering, reported as recordsTotal.
                totalRecordsCount = mResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Same three-field, case-insensitive match as the WTCSL profile list;
                    // TaxPayerCount is tested only when it is not null.
                    mResult = mResult.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // Sort before paging, so the counts and page below come from the sorted, filtered
                // list.
                mResult = ProfileData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                var sCount = mResult.Count;
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                // Logged and swallowed, and the reply is an empty JSON object.
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }

            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Taxpayer page for a profile, the same as GetWTCSLTaxPayerData. The profile id comes from
        /// the query string and the paging fields from the form.
        /// </summary>
        public JsonResult GetVLTaxPayerData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";

            try
            {

                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                // The profile id is parsed from the query string key id; it is passed to the
                // business layer as the only field of the criteria.
                int intProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                Profile mProfile = new Profile { ProfileID = intProfileID };

                var mResult = new BLProfile().BL_GetProfileTaxPayerData(mProfile);

                totalRecordsCount = mResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // The same five-field match as the WTCSL taxpayer filter, so a row needs only
                    // one matching field.
                    mResult = mResult.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }


                mResult = ProfileTaxPayerData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                var sCount = mResult.Count;
                // Page cut after counting, so recordsFiltered reports all matches rather than the
                // page size.
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }
            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Asset page for a profile, with the same steps and reply as GetWTCSLAssetData.
        /// </summary>
        public JsonResult GetVLAssetData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";
            try
            {

                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                int intProfileID = TrynParse.parseInt(Request.QueryString["id"]);
                Profile mProfile = new Profile { ProfileID = intProfileID };

                var mResult = new BLProfile().BL_GetProfileAssetData(mProfile);

                totalRecordsCount = mResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // As in the WTCSL asset filter, a missing count is searched as "0".
                    mResult = mResult.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();
                }


                // Sorting precedes both the filtered count and the page cut.
                mResult = ProfileAssetData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                var sCount = mResult.Count;
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }
            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// List page that the VLC detail actions redirect to.
        /// </summary>
        public ActionResult VLC()
        {
            return View();
        }

        /// <summary>
        /// Taxpayer detail page for a profile; a missing id or empty lookup redirects to VLC.
        /// </summary>
        public ActionResult VLC_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                Profile mProfile = new Profile
                {
                    ProfileID = Convert.ToInt32(id),
                    IntStatus = 2
                };

                var mResult = new BLProfile().BL_GetProfileDetails(mProfile);

                if (mResult != null)
                {
                    return View(mResult);
                }
            }
            return RedirectToAction("VLC");
        }

        /// <summary>
        /// Asset detail page for a profile; it loads like VLC_TaxPayer and redirects to VLC on
        /// failure.
        /// </summary>
        public ActionResult VLC_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                Profile mProfile = new Profile
                {
                    ProfileID = Convert.ToInt32(id),
                    IntStatus = 2
                };

                var mResult = new BLProfile().BL_GetProfileDetails(mProfile);

                if (mResult != null)
                {
                    return View(mResult);
                }
            }
            return RedirectToAction("VLC");
        }

        /// <summary>
        /// Same pipeline as GetVLData, with the description "Vehicle Licenses - Commercial" and
        /// search type 1.
        /// </summary>
        public JsonResult GetVLCData()
        {
            Dictionary<string, object> mResponse;
            mResponse = new Dictionary<string, object>();
            var startRec = 0;
            var pageSize = 10;
            var draw = "";
            try
            {
                var mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                draw = Request.Form.GetValues("draw")[0];

                var sortColumnIndex = Request.Form.GetValues("order[0][column]")[0];
                var sortDirection = Request.Form.GetValues("order[0][dir]")[0];

                startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                pageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int totalRecordsCount = 0;

                // It shares search type 1 with GetVLData and differs only in this description
                // text.
                Profile mProfile = new Profile
                {
                    ProfileDescription = "Vehicle Licenses - Commercial",
                    IntSearchType = 1
                };

                var mResult = new BLProfile().BL_GetProfileData(mProfile);

                // Total before filtering, reported as recordsTotal.
                totalRecordsCount = mResult.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    mResult = mResult.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                    (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                }

                // The whole filtered list is sorted before its page is taken.
                mResult = ProfileData_SortByColumnWithOrder(sortColumnIndex, sortDirection, mResult);
                var sCount = mResult.Count;
                mResult = mResult.Skip(startRec).Take(pageSize).ToList();

                mResponse.Add("draw", TrynParse.parseInt(draw));
                mResponse.Add("recordsTotal", totalRecordsCount);
                mResponse.Add("recordsFiltered", sCount);
                mResponse.Add("data", mResult);

            }
            catch (Exception mEx)
            {
                // Logged through Elmah, and an empty dictionary is returned.
                Elmah.ErrorSignal.FromCurrentContext().Raise(mEx);
            }

            // The reply goes out as JSON whether the request arrived by POST or GET.
            return Json(mResponse, JsonRequestBehavior.AllowGet);
        }
    }
}
