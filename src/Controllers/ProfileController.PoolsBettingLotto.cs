/*
 * Serves the pools-betting profile pages. Plain actions render list and detail views, and JSON
 * actions feed paged grids with profiles, tax payers or assets. Each JSON action reads the grid's
 * draw counter, search text, sort column, sort direction, row offset and page length from the
 * posted form. It loads the full list through BLProfile, filters it in memory, sorts it with a
 * shared helper, counts it, then cuts one page with Skip and Take. Detail actions load a profile
 * by a positive id and otherwise redirect to their section's list action.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Web.Filters;
using WELVEBEX.Web.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WELVEBEX.Common;
using System.Runtime.CompilerServices;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
        #region Load Lotto Operators 
        /// <summary>
        /// Returns one page of asset rows for the profile whose id is in the query string; the
        /// lotto-agent and lottery-agent asset endpoints below follow the same steps with the same
        /// fields.
        /// </summary>
        public JsonResult GetPBLOAssetData()
        {
            // Filled only at the end of the try block, so when any earlier step throws, the client
            // receives an empty JSON object with no draw, counts or data.
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                // GetValues returns null for a key that was not posted, so indexing [0] throws;
                // the catch then logs the error and the empty dictionary is returned.
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                // The sort column arrives as a column index string and the direction as text; both
                // are passed unchanged to the sort helper, which decides how they map to fields.
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                // This is the row offset ("start"), not a page size. With start
                // 20 and length 10, the Skip and Take below return rows 21 to 30 of the sorted,
                // filtered list.
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                // Take with a length of zero or less yields an empty page, and a start beyond the
                // filtered count also yields an empty page rather than an error.
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // The profile id comes from the query string while the paging values come from the
                // form body, so the grid's request URL has to carry id to get rows for a given
                // profile.
                int profileid = TrynParse.parseInt(Request.QueryString["id"]);

                // Loads every asset row for the profile; all filtering, sorting and paging below
                // happen in memory on this list.
                IList<usp_GetProfileAssetData_Result> AssetData = new BLProfile().BL_GetProfileAssetData(new Profile() 
                { ProfileID = profileid});

                //total number of rows count   
                int TotalRecords = AssetData.Count;

                // IsNullOrWhiteSpace already covers the empty case; a search of only spaces leaves
                // the list unfiltered.
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Case-insensitive substring match over asset type, name, RIN and tax payer
                    // count. A null count becomes 0 through GetValueOrDefault, so searching "0"
                    // also matches rows without a count; searching "1" matches counts such as 1,
                    // 12 or 21.
                    AssetData = AssetData.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                    ).ToList();
                }

                // Sorting runs before paging so each page is a slice of the sorted result rather
                // than a sorted slice; the filtered count taken next does not depend on the order.
                AssetData = ProfileAssetData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, AssetData);

                //Filter result count
                int recFilter = AssetData.Count;

                //Apply pagination
                AssetData = AssetData.Skip(startRec).Take(length).ToList();

                // draw is parsed and echoed back so the client can pair this reply with the
                // request that asked for it.
                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                // With 50 rows loaded, 8 matching the search and a length of 10, recordsTotal is
                // 50, recordsFiltered is 8 and data holds those 8 rows.
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                // data holds only the current page, not the whole filtered list.
                mObjDictionary.Add("data", AssetData);
            }
            catch (Exception ex)
            {
                // The exception is logged through Elmah and swallowed, so the action still returns
                // a normal JSON result.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // AllowGet lets this result answer GET requests; without it MVC throws for a GET. The
            // paging values above are still read from the form body.
            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }

        #endregion Load Lotto Operators

        #region Load Lotto Agent

        /// <summary>
        /// Renders the lotto-agent list page that the detail actions below redirect to.
        /// </summary>
        public ActionResult PBLTA()
        {
            return View();
        }

        /// <summary>
        /// Shows the tax payer page for one lotto-agent profile. A null id compares false with 0,
        /// so a missing, zero or negative id all redirect to the list.
        /// </summary>
        public ActionResult PBLTA_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                // Set before the lookup; it reaches the view only when the profile is found, since
                // a redirect discards it.
                ViewBag.ProfileID = id;
                // Convert.ToInt32 cannot meet null here because id > 0 is false for null;
                // IntStatus 2 is the value every detail action in this class passes.
                var result = new BLProfile().BL_GetProfileDetails(new Profile()
                { ProfileID = Convert.ToInt32(id), IntStatus = 2});
                if (result != null)
                {
                    return View(result);
                }
                // Reached when BL_GetProfileDetails returns null for this id.
                return RedirectToAction("PBLTA");
            }
            return RedirectToAction("PBLTA");

        }

        /// <summary>
        /// Same checks and lookup as PBLTA_TaxPayer, rendering the asset view of the profile
        /// instead.
        /// </summary>
        public ActionResult PBLTA_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var result = new BLProfile().BL_GetProfileDetails(new Profile()
                { ProfileID = Convert.ToInt32(id), IntStatus = 2 });
                if (result != null)
                {
                    return View(result);
                }
                return RedirectToAction("PBLTA");
            }
            return RedirectToAction("PBLTA");

        }
        /// <summary>
        /// Lists lotto-agent profiles; unlike the asset and tax payer endpoints it takes no id and
        /// selects the group by a fixed description string with search type 2.
        /// </summary>
        public JsonResult GetPBLTAData()
        {
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                // Same form keys as the asset grid; a missing key throws and ends in the empty
                // reply.
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // The description text selects which profile group is returned; the lottery-agent
                // endpoint differs only in this string.
                IList<usp_GetProfileData_Result> ProfileData = new BLProfile().BL_GetProfileData(new Profile() 
                { ProfileDescription = "Pools Betting - Lotto Agents", IntSearchType = 2});

                //total number of rows count   
                int TotalRecords = ProfileData.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches reference number, description or tax payer count. Here a null count
                    // is skipped rather than read as 0, so "0" matches only counts whose digits
                    // contain 0, such as 0 or 10.
                    ProfileData = ProfileData.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                    ).ToList();
                }

                // Profile lists use their own sort helper, since their columns differ from the
                // asset and tax payer grids.
                ProfileData = ProfileData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, ProfileData);

                //Filter result count
                int recFilter = ProfileData.Count;

                //Apply pagination
                ProfileData = ProfileData.Skip(startRec).Take(length).ToList();

                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                mObjDictionary.Add("data", ProfileData);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }
        /// <summary>
        /// Returns a page of tax payers linked to the profile in the query string; the
        /// lottery-agent version below runs the same steps.
        /// </summary>
        public JsonResult GetPBLTATaxPayerData()
        {
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int profileid = TrynParse.parseInt(Request.QueryString["id"]);
                // One call loads every tax payer of the profile before any filtering.
                IList<usp_GetProfileTaxPayerData_Result> TaxPayerData = new BLProfile().BL_GetProfileTaxPayerData(new Profile() { ProfileID = profileid});

                //total number of rows count   
                int TotalRecords = TaxPayerData.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches type name, name, RIN, mobile number or contact address, each
                    // lowercased on both sides; no numeric field is searched here.
                    TaxPayerData = TaxPayerData.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                         || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                    ).ToList();
                }

                // Tax payer rows have their own sort helper, shared with the lottery-agent tax
                // payer grid.
                TaxPayerData = ProfileTaxPayerData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, TaxPayerData);

                //Filter result count
                int recFilter = TaxPayerData.Count;

                //Apply pagination
                TaxPayerData = TaxPayerData.Skip(startRec).Take(length).ToList();

                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                mObjDictionary.Add("data", TaxPayerData);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }
        /// <summary>
        /// Same steps as GetPBLOAssetData. The three asset endpoints share one sort helper, so its
        /// column mapping governs all three grids.
        /// </summary>
        public JsonResult GetPBLTAAssetData()
        {
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int profileid = TrynParse.parseInt(Request.QueryString["id"]);

                // Rows are scoped to the profile id from the query string, so the same endpoint
                // serves any profile's asset view.
                IList<usp_GetProfileAssetData_Result> AssetData = new BLProfile().BL_GetProfileAssetData(new Profile()
                { ProfileID = profileid});

                //total number of rows count   
                int TotalRecords = AssetData.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    AssetData = AssetData.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                    ).ToList();
                }

                AssetData = ProfileAssetData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, AssetData);

                //Filter result count
                int recFilter = AssetData.Count;

                //Apply pagination
                AssetData = AssetData.Skip(startRec).Take(length).ToList();

                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                mObjDictionary.Add("data", AssetData);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }

        #endregion Load Lotto Agent

        #region Load Lottery Agent

        /// <summary>
        /// Renders the lottery-agent list page that its detail actions redirect to.
        /// </summary>
        public ActionResult PBLA()
        {
            return View();
        }
        /// <summary>
        /// Same id and lookup checks as the lotto-agent detail actions, but every failure redirects
        /// to PBLA.
        /// </summary>
        public ActionResult PBLA_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var result = new BLProfile().BL_GetProfileDetails(new Profile()
                { ProfileID = Convert.ToInt32(id), IntStatus = 2 });
                if (result != null)
                {
                    return View(result);
                }
                // Reached when no profile details come back for the id.
                return RedirectToAction("PBLA");
            }
            return RedirectToAction("PBLA");

        }

        /// <summary>
        /// Asset view of one lottery-agent profile; the guards match PBLA_TaxPayer.
        /// </summary>
        public ActionResult PBLA_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var result = new BLProfile().BL_GetProfileDetails(new Profile()
                { ProfileID = Convert.ToInt32(id), IntStatus = 2 });
                if (result != null)
                {
                    return View(result);
                }
                return RedirectToAction("PBLA");
            }
            return RedirectToAction("PBLA");

        }
        /// <summary>
        /// Lottery-agent counterpart of GetPBLTAData; only the description string differs.
        /// </summary>
        public JsonResult GetPBLAData()
        {
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // This description string must match the stored profile description for any rows
                // to come back through this grid.
                IList<usp_GetProfileData_Result> ProfileData = new BLProfile().BL_GetProfileData(new Profile() 
                { ProfileDescription = "Pools Betting - Lottery Agents", IntSearchType = 2});

                //total number of rows count   
                int TotalRecords = ProfileData.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    ProfileData = ProfileData.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerCount != null && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                    ).ToList();
                }

                // Sorting precedes the filtered count and paging, as in every grid here.
                ProfileData = ProfileData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, ProfileData);

                //Filter result count
                int recFilter = ProfileData.Count;

                //Apply pagination
                ProfileData = ProfileData.Skip(startRec).Take(length).ToList();

                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                mObjDictionary.Add("data", ProfileData);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }
        /// <summary>
        /// Lottery-agent tax payer grid; its steps and search fields are the same as
        /// GetPBLTATaxPayerData.
        /// </summary>
        public JsonResult GetPBLATaxPayerData()
        {
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int profileid = TrynParse.parseInt(Request.QueryString["id"]);
                IList<usp_GetProfileTaxPayerData_Result> TaxPayerData = new BLProfile().BL_GetProfileTaxPayerData(new Profile() { ProfileID = profileid});

                //total number of rows count   
                int TotalRecords = TaxPayerData.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Each field is tested for null before matching.
                    TaxPayerData = TaxPayerData.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                         || (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))
                    ).ToList();
                }

                TaxPayerData = ProfileTaxPayerData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, TaxPayerData);

                //Filter result count
                int recFilter = TaxPayerData.Count;

                //Apply pagination
                TaxPayerData = TaxPayerData.Skip(startRec).Take(length).ToList();

                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                // Only this page of tax payers is serialized into the reply.
                mObjDictionary.Add("data", TaxPayerData);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }
        /// <summary>
        /// Lottery-agent asset grid; its steps and search fields are the same as GetPBLOAssetData.
        /// </summary>
        public JsonResult GetPBLAAssetData()
        {
            Dictionary<string, object> mObjDictionary = new Dictionary<string, object>();

            try
            {
                //Get the filter parameter
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrGetDraw = Request.Form.GetValues("draw")[0];
                string mStrsortColumn = Request.Form.GetValues("order[0][column]")[0];
                string mStrsortColumnDirection = Request.Form.GetValues("order[0][dir]")[0];
                int startRec = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int length = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int profileid = TrynParse.parseInt(Request.QueryString["id"]);

                IList<usp_GetProfileAssetData_Result> AssetData = new BLProfile().BL_GetProfileAssetData(new Profile()
                { ProfileID = profileid});

                //total number of rows count   
                int TotalRecords = AssetData.Count;

                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    AssetData = AssetData.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                         (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) || p.TaxPayerCount.GetValueOrDefault().ToString().ToLower().Contains(mStrSearchFilter.ToLower())
                    ).ToList();
                }

                AssetData = ProfileAssetData_SortByColumnWithOrder(mStrsortColumn, mStrsortColumnDirection, AssetData);

                //Filter result count
                int recFilter = AssetData.Count;

                //Apply pagination
                AssetData = AssetData.Skip(startRec).Take(length).ToList();

                mObjDictionary.Add("draw", TrynParse.parseInt(mStrGetDraw));
                mObjDictionary.Add("recordsTotal", TotalRecords);
                mObjDictionary.Add("recordsFiltered", recFilter);
                mObjDictionary.Add("data", AssetData);
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so this action also replies with an empty object on
                // failure.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            JsonResult mObjJsonResult = Json(mObjDictionary, JsonRequestBehavior.AllowGet);


            return mObjJsonResult;
        }

        #endregion Load Lottery Agent

        #region view tax payer owners
        /// <summary>
        /// Renders the list page for the tax payer owners section.
        /// </summary>
        public ActionResult PBLTO()
        {
            return View();
        }

        /// <summary>
        /// Same id and lookup checks as the other detail actions, redirecting to PBLTO when the id
        /// is not positive or no profile is found.
        /// </summary>
        public ActionResult PBLTO_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var result = new BLProfile().BL_GetProfileDetails(new Profile()
                {  ProfileID = Convert.ToInt32(id), IntStatus = 2});
                if (result != null)
                {
                    return View(result);
                }
                return RedirectToAction("PBLTO");
            }
            return RedirectToAction("PBLTO");

        }
#endregion view tax payer owners
    }
}
