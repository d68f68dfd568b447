/*
 * Serves the direct-assessment profile pages and the JSON feeds behind their jQuery DataTables
 * grids. Each page action takes a profile id and loads that profile's details through BLProfile.
 * If the id is null, not positive or not found, it redirects to its group's list action (DA,
 * DAFBSE or DAMEBO). Each feed runs the same pipeline. It reads the DataTables paging, search and
 * order fields from the posted form, and the profile id from the query string where one is needed.
 * It then loads the whole list from BLProfile, counts it, filters it in memory, sorts it with a
 * shared helper, counts again, slices one page and returns draw, recordsTotal, recordsFiltered and
 * data as JSON. The actions share no state; any exception is raised to ELMAH and the request still
 * gets a JSON reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using Elmah;

namespace WELVEBEX.Web.Controllers
{
    public partial class ProfileController : BaseController
    {
        /// <summary>
        /// Feeds the taxpayer grid of one profile. The id comes from the query string of the ajax
        /// URL and everything else from the posted form, so both have to arrive in the same
        /// request.
        /// </summary>
        public JsonResult GetDATaxPayerData()
        {
            
            // All four keys are written only at the very end of the try block. If anything throws
            // before that, the client receives an empty JSON object.
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();
            
            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize, mIntProfileID;

            IList<usp_GetProfileTaxPayerData_Result> mLstTaxPayerData = null;
            // totalRecords is the list size before the search and recFilter is the size after it,
            // before paging. DataTables uses the pair for its "filtered from N total" text and its
            // page count.
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                // NameValueCollection.GetValues returns null for a missing key, so indexing [0]
                // throws when a field is absent and control goes to the catch. A GET request has
                // no form body, so it ends there too, even though AllowGet is set below.
                mDraw = Request.Form.GetValues("draw")[0];
                // The column index arrives as a string such as "2" and is handed unchanged to the
                // sort helper. Only the first order entry is read, so a multi-column sort on the
                // client is reduced to its primary column.
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                // start is the zero-based offset of the first row of the requested page. Both it
                // and length go through TrynParse.parseInt before Skip and Take use them.
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // Read from the query string, not the form, so the grid's ajax URL has to carry
                // the id.
                mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                //Fetch Data
                mLstTaxPayerData = new BLProfile().BL_GetProfileTaxPayerData(new Profile
                {
                    ProfileID = mIntProfileID
                });
                // Counted before any search, so recordsTotal always reflects the full list for
                // this profile.
                totalRecords = mLstTaxPayerData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Search is a case-insensitive substring match across type, name, RIN, mobile
                    // number and address. A null field does not match.
                    mLstTaxPayerData = mLstTaxPayerData
                                       .Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                    
                }

                //SortBy query
                mLstTaxPayerData = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstTaxPayerData);
                // Counted after search and sort but before the paging step that follows. Example:
                // with 57 matches, start 50 and length 10, Skip(50).Take(10) returns the last 7
                // rows while recordsFiltered stays 57.
                recFilter = mLstTaxPayerData.Count;

                //Paging sorting and filtering
                mLstTaxPayerData = mLstTaxPayerData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                // draw is parsed back to a number and echoed so DataTables can pair this reply
                // with the request that asked for it. These key names are the ones its server-side
                // protocol reads.
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstTaxPayerData;
            }
            catch (Exception ex)
            {
                // Logs the exception through ELMAH without rethrowing, so the action still returns
                // a normal JSON result with whatever keys were set.
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            // Without AllowGet, MVC refuses to serialize a JsonResult for a GET request; with it,
            // either verb gets a reply.
            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Renders the asset page of one profile. A null id fails id &gt; 0 because a lifted
        /// comparison with null is false, so a missing id, a non-positive id and a profile that
        /// BL_GetProfileDetails does not return all lead back to DA.
        /// </summary>
        public ActionResult DA_Asset(int? id, string name)
        {
            if (id > 0)
            {
                // Gives the view the id alongside the model. On either redirect the value is
                // discarded with the ViewBag.
                ViewBag.ProfileID = id; //profileId
                // GetValueOrDefault cannot fall back to 0 here, because id > 0 has already ruled
                // out null. IntStatus 2 is the value every page action in this file passes.
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });


                if (mObjProfile != null)
                {
                    return View(mObjProfile);

                }
                else
                {
                    return RedirectToAction("DA");
                }
            }
            else
            {
                return RedirectToAction("DA");
            }
        }

        /// <summary>
        /// Same pipeline as the taxpayer feed, over usp_GetProfileAssetData_Result rows for the
        /// profile named in the query string.
        /// </summary>
        public JsonResult GetDAAssetData()
        {
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();
            
            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize, mIntProfileID;

            IList<usp_GetProfileAssetData_Result> mLstAssetData = null;
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                mDraw = Request.Form.GetValues("draw")[0];
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                // LINQ treats a negative Skip count as 0, so a start that parses negative returns
                // the first page.
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                // Take with a length of 0 or less returns no rows, while recordsFiltered still
                // reports the full match count.
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                //Fetch Data
                mLstAssetData = new BLProfile().BL_GetProfileAssetData(new Profile
                {
                    ProfileID = mIntProfileID
                });
                totalRecords = mLstAssetData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // TaxPayerCount is searched as text, with null read as 0, so searching "0"
                    // also matches assets with no count. A null asset type name, asset name or RIN
                    // does not match.
                    mLstAssetData = mLstAssetData
                                       .Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerCount.GetValueOrDefault()).ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();

                }

                //SortBy query
                mLstAssetData = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstAssetData);
                // A numeric term also matches counts that contain it. For example, searching "1"
                // keeps assets with a TaxPayerCount of 12 as well as any name or RIN containing 1,
                // and all of them are counted here.
                recFilter = mLstAssetData.Count;

                //Paging sorting and filtering
                mLstAssetData = mLstAssetData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstAssetData;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Renders the DAFBSE view with no model. DAFBSE_TaxPayer and DAFBSE_Asset redirect here
        /// when their id is missing or unknown.
        /// </summary>
        public ActionResult DAFBSE()
        {
            return View();
        }

        /// <summary>
        /// Lists profiles rather than the rows of one profile, so it reads no id. The set is chosen
        /// by the fixed description and IntSearchType passed to BL_GetProfileData.
        /// </summary>
        public JsonResult GetDAFBSEData()
        {
            // The catch below fills in zero counts and null data, so a failed request here still
            // returns all four keys, unlike the other feeds.
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();

            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize;

            IList<usp_GetProfileData_Result> mLstProfileData = null;
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                mDraw = Request.Form.GetValues("draw")[0];
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                //Fetch Data
                mLstProfileData = new BLProfile().BL_GetProfileData(new Profile
                {
                    ProfileDescription = "Direct Assessment - Formal Business - Self Employed",
                    IntSearchType = 2
                });
                // The description literal above is the only thing that separates this fetch from
                // the one in GetDAMEBOData. Editing it changes which profiles this grid lists.
                totalRecords = mLstProfileData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches on reference number, description or taxpayer count. A profile with a
                    // null count is skipped for the count test, whereas the asset feeds read a
                    // null count as 0.
                    mLstProfileData = mLstProfileData
                                       .Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();
                } 
                
                //SortBy query
                mLstProfileData = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstProfileData);
                // Example: 40 profiles, of which a search for "self" matches 12, gives
                // recordsTotal 40 and recordsFiltered 12, whatever page is then cut.
                recFilter = mLstProfileData.Count;

                //Paging sorting and filtering
                mLstProfileData = mLstProfileData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstProfileData;
            }
            catch (Exception ex)
            {
                // Overwrites any keys already set with a draw of 0, zero counts and null data, so
                // the reply keeps its full shape even on failure.
                mDictParams["draw"] = 0;
                mDictParams["recordsTotal"] = 0;
                mDictParams["recordsFiltered"] = 0;
                mDictParams["data"] = null;
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Uses the same guard as DA_Asset, but both failure paths return to the DAFBSE list.
        /// </summary>
        public ActionResult DAFBSE_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id; //profileId
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                // A null result covers an id that is positive but not returned by
                // BL_GetProfileDetails when called with IntStatus 2.
                if (mObjProfile != null)
                {
                    return View(mObjProfile);

                }
                else
                {
                    return RedirectToAction("DAFBSE");
                }
            }
            else
            {
                return RedirectToAction("DAFBSE");
            }
        }

        /// <summary>
        /// Same taxpayer feed as GetDATaxPayerData, with the same empty-object response on error.
        /// </summary>
        public JsonResult GetDAFBSETaxPayerData()
        {
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();
            
            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize, mIntProfileID;

            IList<usp_GetProfileTaxPayerData_Result> mLstTaxPayerData = null;
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                mDraw = Request.Form.GetValues("draw")[0];
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // No check follows this read. Whatever TrynParse.parseInt yields for a missing or
                // non-numeric id is passed straight to the fetch.
                mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                //Fetch Data
                mLstTaxPayerData = new BLProfile().BL_GetProfileTaxPayerData(new Profile
                {
                    ProfileID = mIntProfileID
                });
                // As in the other feeds, this count ignores the search term, so it is the same for
                // every page and every search of one profile.
                totalRecords = mLstTaxPayerData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A null text field does not match.
                    mLstTaxPayerData = mLstTaxPayerData
                                       .Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                }

                //SortBy query
                mLstTaxPayerData = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstTaxPayerData);
                recFilter = mLstTaxPayerData.Count;

                //Paging sorting and filtering
                mLstTaxPayerData = mLstTaxPayerData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstTaxPayerData;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Asset counterpart of DAFBSE_TaxPayer, with the same redirects to DAFBSE.
        /// </summary>
        public ActionResult DAFBSE_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id; //profileId
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                if (mObjProfile != null)
                {
                    return View(mObjProfile);

                }
                else
                {
                    return RedirectToAction("DAFBSE");
                }
            }
            else
            {
                return RedirectToAction("DAFBSE");
            }
        }

        /// <summary>
        /// Same as GetDAAssetData, including reading a null count as 0 in the search. A change to
        /// one feed's filter is not picked up by the other.
        /// </summary>
        public JsonResult GetDAFBSEAssetData()
        {
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();
            
            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize, mIntProfileID;

            IList<usp_GetProfileAssetData_Result> mLstAssetData = null;
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                mDraw = Request.Form.GetValues("draw")[0];
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                //Fetch Data
                mLstAssetData = new BLProfile().BL_GetProfileAssetData(new Profile
                {
                    ProfileID = mIntProfileID
                });
                totalRecords = mLstAssetData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A whitespace-only term never reaches this filter, because the
                    // IsNullOrWhiteSpace test above is true for it, so such a term returns the
                    // whole list.
                    mLstAssetData = mLstAssetData
                                       .Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerCount.GetValueOrDefault()).ToString().ToLower().Contains(mStrSearchFilter.ToLower())).ToList();

                }

                //SortBy query
                mLstAssetData = ProfileAssetData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstAssetData);
                recFilter = mLstAssetData.Count;

                //Paging sorting and filtering
                mLstAssetData = mLstAssetData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstAssetData;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Renders the DAMEBO view with no model. DAMEBO_TaxPayer and DAMEBO_Asset redirect here
        /// when their id is missing or unknown.
        /// </summary>
        public ActionResult DAMEBO()
        {
            return View();
        }

        /// <summary>
        /// Same as GetDAFBSEData except for the description literal. On error it returns an empty
        /// object instead of the zero-filled reply.
        /// </summary>
        public JsonResult GetDAMEBOData()
        {
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();

            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize;

            IList<usp_GetProfileData_Result> mLstProfileData = null;
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                mDraw = Request.Form.GetValues("draw")[0];
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                //Fetch Data
                mLstProfileData = new BLProfile().BL_GetProfileData(new Profile
                {
                    ProfileDescription = "Direct Assessment for Multi Employees Business Owners",
                    IntSearchType = 2
                });
                totalRecords = mLstProfileData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Uses the same three-field match as the DAFBSE list, where a null count never
                    // matches.
                    mLstProfileData = mLstProfileData
                                       .Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerCount.HasValue && p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower()))).ToList(); 
                }

                //SortBy query
                mLstProfileData = ProfileData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstProfileData);
                recFilter = mLstProfileData.Count;

                //Paging sorting and filtering
                mLstProfileData = mLstProfileData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstProfileData;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Uses the same guard and lookup as DAFBSE_TaxPayer, but both failure paths return to
        /// DAMEBO.
        /// </summary>
        public ActionResult DAMEBO_TaxPayer(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id; //profileId
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                if (mObjProfile != null)
                {
                    return View(mObjProfile);

                }
                else
                {
                    return RedirectToAction("DAMEBO");
                }
            }
            else
            {
                return RedirectToAction("DAMEBO");
            }
        }

        /// <summary>
        /// Differs from the other taxpayer feeds only in the RIN pre-filter applied inside the
        /// search block.
        /// </summary>
        public JsonResult GetDAMEBOTaxPayerData()
        {
            Dictionary<string, object> mDictParams = new Dictionary<string, object>();
           
            string mStrSearchFilter, mDraw, sortColumn, sortColumnDir;
            int mIntSkip, mIntPageSize, mIntProfileID;

            IList<usp_GetProfileTaxPayerData_Result> mLstTaxPayerData = null;
            int totalRecords = 0, recFilter = 0;

            try
            {
                //Read/Get Params                
                mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                mDraw = Request.Form.GetValues("draw")[0];
                sortColumn = Request.Form.GetValues("order[0][column]")[0];
                sortColumnDir = Request.Form.GetValues("order[0][dir]")[0];
                mIntSkip = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                mIntPageSize = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                //Fetch Data
                mLstTaxPayerData = new BLProfile().BL_GetProfileTaxPayerData(new Profile
                {
                    ProfileID = mIntProfileID
                });
                totalRecords = mLstTaxPayerData.Count;

                //Search - Filtering
                if (!string.IsNullOrEmpty(mStrSearchFilter) && !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Rows with a null RIN are dropped before matching. This happens only when a
                    // search term is present, so those rows appear in the unfiltered view and
                    // disappear from every searched view.
                    mLstTaxPayerData =  mLstTaxPayerData.Where(x=>x.TaxPayerRIN != null).ToList();
                    // After the pre-filter, the TaxPayerRIN null test below always passes.
                    mLstTaxPayerData = mLstTaxPayerData
                                       .Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                                                      (p.ContactAddress != null && p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))).ToList();

                }

                //SortBy query
                mLstTaxPayerData = ProfileTaxPayerData_SortByColumnWithOrder(sortColumn, sortColumnDir, mLstTaxPayerData);
                // Example: 30 taxpayers, 4 of them with a null RIN, and a search for a letter
                // found in every name give recordsTotal 30 and recordsFiltered 26.
                recFilter = mLstTaxPayerData.Count;

                //Paging sorting and filtering
                mLstTaxPayerData = mLstTaxPayerData.Skip(mIntSkip).Take(mIntPageSize).ToList();

                //Return Results
                mDictParams["draw"] = TrynParse.parseInt(mDraw);
                mDictParams["recordsTotal"] = totalRecords;
                mDictParams["recordsFiltered"] = recFilter;
                mDictParams["data"] = mLstTaxPayerData;
            }
            catch (Exception ex)
            {
                ErrorSignal.FromCurrentContext().Raise(ex);

            }

            var mobjRetJsonResult = Json(mDictParams, JsonRequestBehavior.AllowGet);
            return mobjRetJsonResult;
        }

        /// <summary>
        /// Asset counterpart of DAMEBO_TaxPayer, with the same redirects to DAMEBO.
        /// </summary>
        public ActionResult DAMEBO_Asset(int? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id; //profileId
                var mObjProfile = new BLProfile().BL_GetProfileDetails(new Profile
                {
                    ProfileID = id.GetValueOrDefault(),
                    IntStatus = 2
                });


                if (mObjProfile != null)
                {
                    return View(mObjProfile);

                }
                else
                {
                    return RedirectToAction("DAMEBO");
                }
            }
            else
            {
                return RedirectToAction("DAMEBO");
            }
        }
    }
}
