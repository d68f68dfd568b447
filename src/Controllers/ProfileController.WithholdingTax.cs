/*
 * Serves the withholding-tax screens of the profile area: plain list views, detail views that load
 * one profile by id, and JSON endpoints that feed server-side paged tables using DataTables-style
 * form keys and response fields. Each JSON endpoint reads paging, search and ordering values from
 * the posted form and loads a full list through BLProfile. It then filters in memory with
 * case-insensitive substring matching, sorts through a helper that takes the column index and
 * direction, and slices one page. Detail actions put the profile id into ViewBag.ProfileID, and
 * the per-profile data endpoints read that id from the query-string key "id". Any exception is
 * sent to Elmah, and the client receives an empty JSON object.
 */
using WELVEBEX.BLL;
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
            /// Returns one page of asset rows for the profile named by the query-string id. Its
            /// body matches GetWTCAssetData and GetWTCCBAssetData, so a change to the filter or
            /// sort here has to be repeated there to keep the tables consistent.
            /// </summary>
            public JsonResult GetDAMEBOAssetData()
        {
            // Keys are added only after every step has succeeded, so any exception leaves this
            // empty and the response is {} rather than a partial result.
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                // NameValueCollection.GetValues returns null for an absent key, so indexing [0]
                // throws when a DataTables field is missing, and the catch below turns that into
                // an empty response.
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                // The profile id comes from the query string, not the form, so the table's ajax
                // URL has to carry ?id= alongside the posted paging fields.
                int mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileAssetData(new BOL.Profile() { ProfileID = mIntProfileID });
                // Counted before filtering; this becomes recordsTotal, the size of the unfiltered
                // list.
                int totalrows = result.Count();
                // A null, empty or whitespace-only search box skips filtering, so all rows go on
                // to sorting and paging.
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // A row is kept if the search text appears, ignoring case, in the type name,
                    // name, RIN or tax-payer count. Null strings are skipped, but a null count is
                    // treated as 0, so searching "0" matches rows without a count. Searching "12"
                    // matches a count of 112.
                    result = result.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || ((p.TaxPayerCount ?? 0).ToString().ToLower().Contains(mStrSearchFilter.ToLower()))                      
                        ).ToList<WELVEBEX.BOL.usp_GetProfileAssetData_Result>();
                }
                // Sorting has to run before Skip/Take, otherwise each page would be cut from
                // unordered data and pages would overlap or skip rows.
                result = ProfileAssetData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);
                // Counted after filtering; recordsFiltered lets the client work out the page count
                // for the current search.
                int totalrowsafterfiltering = result.Count();
                // Example: start 20 and length 10 return the 21st to 30th rows, or fewer if the
                // list ends sooner. A length of zero or less makes Take return no rows.
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileAssetData_Result>();
                // draw is echoed back so the client can match this response to its request and
                // discard stale ones.
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown. The client still gets an HTTP success with an
                // empty object and no rows.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            // AllowGet permits GET, but the parameters are read from Request.Form, which a GET
            // does not fill. A GET therefore ends in the catch and returns {}.
            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }
        public ActionResult WithHoldingTax()
        {
            return View();
        }
        /// <summary>
        /// List page for withholding tax collections. Its table is fed by GetWTCData, and it is the
        /// fallback target of both WTC detail actions.
        /// </summary>
        public ActionResult WTC()
        {
            return View();
        }
        /// <summary>
        /// Shows the tax payers of one profile. It redirects to WTC when the id is missing, not
        /// positive, or matches no profile.
        /// </summary>
        public ActionResult WTC_TaxPayer(Int32? id, string name)
        {
            // With a nullable id the lifted comparison is false for null, so null and non-positive
            // ids both take the redirect branch.
            if (id > 0)
            {
                // The view reads this id and passes it on to GetWTCTaxPayerData as the
                // query-string id.
                ViewBag.ProfileID=id;
                // The ?? 0 never applies here because id is already known to be positive.
                // IntStatus = 2 is passed as a fixed filter for the lookup.
                var mObj = new BLProfile().BL_GetProfileDetails(new BOL.Profile()
                { ProfileID = id ?? 0, IntStatus = 2});

                // A null result means no matching profile, so the user goes back to the list, not
                // to an empty detail view.
                if (mObj != null)
                {
                    return View(mObj);
                }
                else
                {
                    return RedirectToAction("WTC");
                }
            }
            else
            {
                return RedirectToAction("WTC");
            }
        }
        /// <summary>
        /// Same flow as WTC_TaxPayer but renders the asset view. Its table data comes from
        /// GetWTCAssetData.
        /// </summary>
        public ActionResult WTC_Asset(Int32? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID=id;
                var mObj = new BLProfile().BL_GetProfileDetails(new BOL.Profile()
                { ProfileID = id ?? 0, IntStatus = 2 });

                if (mObj != null)
                {
                    return View(mObj);
                }
                else
                {
                    return RedirectToAction("WTC");
                }
            }
            else
            {
                return RedirectToAction("WTC");
            }
        }
        /// <summary>
        /// Feeds the WTC list table. No profile id is read; the profile set is chosen by a fixed
        /// description and search type.
        /// </summary>
        public JsonResult GetWTCData()
        {
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Search type 1 with this description selects the WTC profiles. GetWTCCBData uses
                // type 2 and a different description, so the two lists differ only in these
                // values.
                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileData(new BOL.Profile() { ProfileDescription = "Withholding Tax Collections",IntSearchType = 1 });
                // recordsTotal is the full profile list before the search box is applied.
                int totalrows = result.Count();
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches on reference number, description or tax-payer count. Unlike the
                    // asset filter, a null count is never matched here, so searching "0" does not
                    // pick up rows without a count.
                    result = result.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || ((p.TaxPayerCount != null) && (p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower())))
                        ).ToList<WELVEBEX.BOL.usp_GetProfileData_Result>();
                }

                // Uses the profile-list sort helper, which takes the raw column index and
                // direction strings from the form.
                result = ProfileData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);


                // Counted after search and sort but before paging, so it reflects every matching
                // row.
                int totalrowsafterfiltering = result.Count();
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileData_Result>();
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Returns one page of tax payers linked to the profile in the query-string id, for the
        /// WTC_TaxPayer table.
        /// </summary>
        public JsonResult GetWTCTaxPayerData()
        {
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
               
                // A missing id leaves this to whatever TrynParse.parseInt returns, and that value
                // is passed unchanged to the lookup.
                int mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

              

                // The whole list for the profile is loaded and every later step works in memory,
                // so the cost grows with the profile's tax-payer count, not the page size.
                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileTaxPayerData(new BOL.Profile() { ProfileID = mIntProfileID });
                int totalrows = result.Count();
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Matches type name, name, RIN, mobile number or contact address. && binds
                    // tighter than ||, so the unbracketed last clause still behaves as one
                    // null-checked test.
                    result = result.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.ContactAddress != null) && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))                        

                        ).ToList<WELVEBEX.BOL.usp_GetProfileTaxPayerData_Result>();
                }
                // The sort comes before counting and paging, as in the other endpoints, so pages
                // follow the requested order.
                result = ProfileTaxPayerData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);
                int totalrowsafterfiltering = result.Count();
                // Only this slice is serialised; totals were captured before it.
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileTaxPayerData_Result>();
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
                
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Feeds the WTC_Asset table. Its logic is identical to GetDAMEBOAssetData, including
        /// treating a null tax-payer count as 0 in the search.
        /// </summary>
        public JsonResult GetWTCAssetData()
        {
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                // The asset list is chosen only by the query-string profile id. Nothing here
                // checks that the profile belongs to the WTC group.
                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileAssetData(new BOL.Profile() { ProfileID = mIntProfileID });
                int totalrows = result.Count();
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    result = result.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || ((p.TaxPayerCount ?? 0).ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList<WELVEBEX.BOL.usp_GetProfileAssetData_Result>();
                }
                result = ProfileAssetData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);
                int totalrowsafterfiltering = result.Count();
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileAssetData_Result>();
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// List page for the commercial-bank collections. It is the fallback target of the WTCCB
        /// detail actions.
        /// </summary>
        public ActionResult WTCCB()
        {
            return View();
        }
        /// <summary>
        /// Same lookup and redirect rules as WTC_TaxPayer, except that failures return to WTCCB.
        /// </summary>
        public ActionResult WTCCB_TaxPayer(Int32? id, string name)
        {
            if (id > 0)
            {
                // Passed to the view so its table can call GetWTCCBTaxPayerData with this id.
                ViewBag.ProfileID = id;
                var mObj = new BLProfile().BL_GetProfileDetails(new BOL.Profile()
                { ProfileID = id ?? 0, IntStatus = 2 });

                if (mObj != null)
                {
                    return View(mObj);
                }
                else
                {
                    // A profile id that matches nothing returns the user to the commercial-bank
                    // list.
                    return RedirectToAction("WTCCB");
                }
            }
            else
            {
                return RedirectToAction("WTCCB");
            }
        }
        /// <summary>
        /// Asset detail view for a commercial-bank profile. Its table is fed by GetWTCCBAssetData.
        /// </summary>
        public ActionResult WTCCB_Asset(Int32? id, string name)
        {
            if (id > 0)
            {
                ViewBag.ProfileID = id;
                var mObj = new BLProfile().BL_GetProfileDetails(new BOL.Profile()
                { ProfileID = id ?? 0, IntStatus = 2 });

                if (mObj != null)
                {
                    return View(mObj);
                }
                else
                {
                    return RedirectToAction("WTCCB");
                }
            }
            else
            {
                return RedirectToAction("WTCCB");
            }
        }
        /// <summary>
        /// Feeds the WTCCB list table. The flow matches GetWTCData and only the selection values
        /// differ.
        /// </summary>
        public JsonResult GetWTCCBData()
        {
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);

                // Search type 2 with the commercial-bank description selects this list. Changing
                // either value changes which profiles appear.
                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileData(new BOL.Profile() { ProfileDescription = "Withholding Tax Collections - Commercial Banks",IntSearchType = 2 });
                int totalrows = result.Count();
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Same three-field match as the WTC list, with null counts excluded.
                    result = result.Where(p => (p.ProfileReferenceNo != null && p.ProfileReferenceNo.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.ProfileDescription != null && p.ProfileDescription.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || ((p.TaxPayerCount != null) && (p.TaxPayerCount.ToString().ToLower().Contains(mStrSearchFilter.ToLower())))
                        ).ToList<WELVEBEX.BOL.usp_GetProfileData_Result>();
                }


                result = ProfileData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);


                // recordsFiltered after the search, used by the client for its page count.
                int totalrowsafterfiltering = result.Count();
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileData_Result>();
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Tax-payer table data for a commercial-bank profile. Its body is the same as
        /// GetWTCTaxPayerData.
        /// </summary>
        public JsonResult GetWTCCBTaxPayerData()
        {
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
               
                int mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

              

                // The lookup uses only the profile id, so this endpoint and GetWTCTaxPayerData
                // return the same rows for the same id.
                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileTaxPayerData(new BOL.Profile() { ProfileID = mIntProfileID });
                int totalrows = result.Count();
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    // Same five-field, case-insensitive match as the WTC tax-payer filter.
                    result = result.Where(p => (p.TaxPayerTypeName != null && p.TaxPayerTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.TaxPayerName != null && p.TaxPayerName.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.TaxPayerRIN != null && p.TaxPayerRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.MobileNumber != null && p.MobileNumber.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.ContactAddress != null) && (p.ContactAddress.ToLower().Contains(mStrSearchFilter.ToLower()))                        

                        ).ToList<WELVEBEX.BOL.usp_GetProfileTaxPayerData_Result>();
                }
                result = ProfileTaxPayerData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);
                int totalrowsafterfiltering = result.Count();
                // A start beyond the filtered count makes Skip return an empty page while the
                // totals stay correct.
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileTaxPayerData_Result>();
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
                
            }
            catch (Exception ex)
            {
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Asset table data for a commercial-bank profile. Its body is the same as GetWTCAssetData.
        /// </summary>
        public JsonResult GetWTCCBAssetData()
        {
            Dictionary<string, object> mDictionary = new Dictionary<string, object>();
            try
            {
                string mStrSearchFilter = Request.Form.GetValues("search[value]")[0];
                string mStrDraw = Request.Form.GetValues("draw")[0];
                string mOrderByColumn = Request.Form.GetValues("order[0][column]")[0];
                string mOrderByDir = Request.Form.GetValues("order[0][dir]")[0];
                int mIntStart = TrynParse.parseInt(Request.Form.GetValues("start")[0]);
                int mIntPageLength = TrynParse.parseInt(Request.Form.GetValues("length")[0]);
                int mIntProfileID = TrynParse.parseInt(Request.QueryString["id"]);

                var result = new WELVEBEX.BLL.BLProfile().BL_GetProfileAssetData(new BOL.Profile() { ProfileID = mIntProfileID });
                int totalrows = result.Count();
                if (!string.IsNullOrEmpty(mStrSearchFilter) &&
                        !string.IsNullOrWhiteSpace(mStrSearchFilter))
                {
                    result = result.Where(p => (p.AssetTypeName != null && p.AssetTypeName.ToLower().Contains(mStrSearchFilter.ToLower())) ||
                       (p.AssetName != null && p.AssetName.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || (p.AssetRIN != null && p.AssetRIN.ToLower().Contains(mStrSearchFilter.ToLower()))
                       || ((p.TaxPayerCount ?? 0).ToString().ToLower().Contains(mStrSearchFilter.ToLower()))
                        ).ToList<WELVEBEX.BOL.usp_GetProfileAssetData_Result>();
                }
                result = ProfileAssetData_SortByColumnWithOrder(mOrderByColumn, mOrderByDir, result);
                int totalrowsafterfiltering = result.Count();
                // The page slice is applied after the filtered count is taken, so recordsFiltered
                // is not limited by the page length.
                result = result.Skip(mIntStart).Take(mIntPageLength).ToList<WELVEBEX.BOL.usp_GetProfileAssetData_Result>();
                mDictionary.Add("draw", TrynParse.parseInt(mStrDraw));
                mDictionary.Add("recordsTotal", totalrows);
                mDictionary.Add("recordsFiltered", totalrowsafterfiltering);
                mDictionary.Add("data", result);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the table shows no rows.
                Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
            }

            return Json(mDictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// List page for the WTCSL group, and the redirect target of WTCSL_TaxPayer.
        /// </summary>
        public ActionResult WTCSL()
        {
            return View();
        }
        /// <summary>
        /// Same checks as the other tax-payer detail actions. A missing or unknown profile id sends
        /// the user back to WTCSL.
        /// </summary>
        public ActionResult WTCSL_TaxPayer(Int32? id, string name)
        {
            if (id > 0)
            {
                // The view reads this id to build its request for the profile's tax-payer rows.
                ViewBag.ProfileID = id;
                var mObj = new BLProfile().BL_GetProfileDetails(new BOL.Profile()
                { ProfileID = id ?? 0, IntStatus = 2 });

                // Only a found profile is rendered; a null lookup result redirects to the list.
                if (mObj != null)
                {
                    return View(mObj);
                }
                else
                {
                    return RedirectToAction("WTCSL");
                }
            }
            else
            {
                return RedirectToAction("WTCSL");
            }
        }

    }
}
