using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;
using WELVEBEX.Web.Models;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Transactions;
using System.Web.Mvc;
using Vereyon.Web;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>
    /// Keeps no state of its own between requests: each action creates business-layer objects such
    /// as BLCompany or BLServiceBill per call, carries multi-step state (service-bill drafts,
    /// building units) in SessionManager, and passes per-render data such as drop-down lists and
    /// related records to the views through ViewBag.
    /// </summary>
    public class CorporatePanelController : BaseController
    {
        WELVEBEXEntities _db;

        #region Company
        /// <summary>
        /// Landing page of the panel, rendered without a model. Most guard branches in this
        /// controller redirect here when the session has no taxpayer, a lookup returns null or a
        /// record belongs to another taxpayer, so changing this route changes the fallback for all
        /// of them.
        /// </summary>
        public ActionResult Dashboard()
        {
            return View();
        }

        /// <summary>
        /// Lists companies using a Company search object that carries only the session's taxpayer
        /// ID as CompanyID and the Active status; the rows BL_GetCompanyList returns go to the view
        /// unchanged.
        /// </summary>
        public ActionResult List()
        {
            Company mObjSearchModel = new Company();
            mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
            mObjSearchModel.intStatus = (int)EnumList.Status.Active;

            BLCompany mObjBLCompany = new BLCompany();
            IList<usp_GetCompanyList_Result> mObjResult = mObjBLCompany.BL_GetCompanyList(mObjSearchModel);
            return View(mObjResult);
        }

        /// <summary>
        /// Fills the ViewBag lists used by the company edit form: tax offices, taxpayer types,
        /// economic activities and notification methods. Each filter carries the Active status plus
        /// the model's currently selected ID, as a string, in its Include…Ids property. It has to
        /// run before every View(model) return of the edit form, including the re-render after
        /// invalid input, because ViewBag does not carry over from one request to the next.
        /// </summary>
        public void UI_FillDropDown(CompanyViewModel pObjCompanyViewModel = null)
        {
            // A supplied model is changed in place: its TaxPayerTypeID is forced to Company, so
            // the view that later renders the same instance shows Company whatever was posted.
            // Without a model, a blank CompanyViewModel supplies default IDs, which become their
            // default string form in the Include…Ids filters below.
            if (pObjCompanyViewModel != null)
            {
                pObjCompanyViewModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
            }
            else if (pObjCompanyViewModel == null)
            { pObjCompanyViewModel = new CompanyViewModel(); }


            UI_FillTaxOfficeDropDown(new Tax_Offices()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTaxOfficeIds = pObjCompanyViewModel.TaxOfficeID.ToString()
            });
            // The second argument passes Company separately from the include list. Because the
            // block above overwrites the model's TaxPayerTypeID with the same value whenever a
            // model is given, the include ID and this argument agree in that case.
            UI_FillTaxPayerTypeDropDown(new TaxPayer_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTaxPayerTypeIds = pObjCompanyViewModel.TaxPayerTypeID.ToString()
            }, (int)EnumList.TaxPayerType.Company);
            // Economic activities are filtered by taxpayer type as well as by status, so only
            // activities tied to Company are requested; the include value carries the model's
            // saved activity.
            UI_FillEconomicActivitiesDropDown(new Economic_Activities()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeEconomicActivitiesIds = pObjCompanyViewModel.EconomicActivitiesID.ToString(),
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Company
            });
            // Notification methods follow the same pattern: Active status plus the current
            // selection as an include ID.
            UI_FillNotificationMethodDropDown(new Notification_Method()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeNotificationMethodIds = pObjCompanyViewModel.NotificationMethodID.ToString()
            });
        }

        /// <summary>
        /// Shows the edit form for the session's company. The company is looked up by the session
        /// ID with Active status, copied field by field into a CompanyViewModel, and the drop-downs
        /// are filled from that model so its saved tax office, activity and notification method are
        /// passed as include IDs. A non-positive session ID or a null lookup result redirects to
        /// Dashboard, so this form only ever loads the company named by the session.
        /// </summary>
        public ActionResult Edit()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    CompanyViewModel mObjModel = new CompanyViewModel();
                    // Nullable columns from the stored-procedure result are flattened with
                    // GetValueOrDefault, so a null CompanyID, EconomicActivitiesID or
                    // NotificationMethodID becomes 0 and a null Active becomes false instead of
                    // throwing.
                    mObjModel.CompanyID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.CompanyRIN = mObjResult.CompanyRIN;
                    mObjModel.CompanyName = mObjResult.CompanyName;
                    mObjModel.TIN = mObjResult.TIN;
                    mObjModel.MobileNumber1 = mObjResult.MobileNumber1;
                    mObjModel.MobileNumber2 = mObjResult.MobileNumber2;
                    mObjModel.EmailAddress1 = mObjResult.EmailAddress1;
                    mObjModel.EmailAddress2 = mObjResult.EmailAddress2;
                    mObjModel.TaxOfficeID = mObjResult.TaxOfficeID;
                    // The type is set to Company outright rather than copied from the result,
                    // matching what UI_FillDropDown and the POST handler both force.
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.EconomicActivitiesID = mObjResult.EconomicActivitiesID.GetValueOrDefault();
                    mObjModel.NotificationMethodID = mObjResult.NotificationMethodID.GetValueOrDefault();
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    mObjModel.CACRegistrationNumber = mObjResult.CACRegistrationNumber;
                    mObjModel.Active = mObjResult.Active.GetValueOrDefault();

                    // Passing the model, not null, lets the drop-down filters include the
                    // company's saved IDs; the call must come before View so the ViewBag lists
                    // exist when the view renders.
                    UI_FillDropDown(mObjModel);
                    return View(mObjModel);
                }
                else { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        /// <summary>
        /// Saves the posted company profile. Invalid input re-renders the form with refilled
        /// drop-downs; valid input is mapped to a Company entity keyed by the session ID and passed
        /// to BL_InsertUpdateCompany. On success it may send notifications and then redirects to
        /// Details with a flash message; on a reported failure or an exception it re-renders the
        /// form with a message in ViewBag.Message. ValidateAntiForgeryToken makes MVC reject a post
        /// that lacks the form's anti-forgery token before this code runs.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(CompanyViewModel pObjCompanyModel)
        {
            if (ModelState.IsValid == false)
            {
                // The drop-downs must be filled again here because the posted request carries no
                // ViewBag content from the earlier GET, and the view needs those lists to redraw.
                UI_FillDropDown(pObjCompanyModel);
                return View(pObjCompanyModel);
            }
            else
            {
                // CompanyID comes from SessionManager.TaxPayerID, not from the posted model, so
                // any CompanyID in the form is ignored and only the signed-in company is written.
                // TaxPayerTypeID and Active are fixed to Company and true regardless of input, and
                // ModifiedBy/ModifiedDate record the session user and CommUtil's current time.
                Company mObjCompany = new Company()
                {
                    CompanyID = SessionManager.TaxPayerID,
                    CompanyName = pObjCompanyModel.CompanyName,
                    TIN = pObjCompanyModel.TIN,
                    MobileNumber1 = pObjCompanyModel.MobileNumber1,
                    MobileNumber2 = pObjCompanyModel.MobileNumber2,
                    EmailAddress1 = pObjCompanyModel.EmailAddress1,
                    EmailAddress2 = pObjCompanyModel.EmailAddress2,
                    TaxOfficeID = pObjCompanyModel.TaxOfficeID,
                    TaxPayerTypeID = (int)EnumList.TaxPayerType.Company,
                    EconomicActivitiesID = pObjCompanyModel.EconomicActivitiesID,
                    NotificationMethodID = pObjCompanyModel.NotificationMethodID,
                    ContactAddress = pObjCompanyModel.ContactAddress,
                    CACRegistrationNumber = pObjCompanyModel.CACRegistrationNumber,
                    Active = true,

                    ModifiedBy = SessionManager.UserID,
                    ModifiedDate = CommUtil.GetCurrentDateTime()
                };
                try
                {
                    BLCompany mObjBLCompany = new BLCompany();
                    // The result's Success flag decides the branch; its Message is shown in both
                    // outcomes, as a flash message after the redirect or as ViewBag.Message on the
                    // re-rendered form.
                    FuncResponse<Company> objresult = mObjBLCompany.BL_InsertUpdateCompany(mObjCompany, true);
                    if (objresult.Success)
                    {

                        // Notifications go out only when GlobalDefaultValues.SendNotification is
                        // set and the save has succeeded. Name, RIN, mobile number, e-mail,
                        // address and TIN come from the posted model, while the taxpayer ID and
                        // logged-in user come from the session.
                        if (GlobalDefaultValues.SendNotification)
                        {
                            EmailDetails emailDetails = new EmailDetails()
                            {
                                TaxPayerTypeID = (int)EnumList.TaxPayerType.Company,
                                TaxPayerTypeName = "Company",
                                TaxPayerID = SessionManager.TaxPayerID,
                                TaxPayerName = pObjCompanyModel.CompanyName,
                                TaxPayerRIN = pObjCompanyModel.CompanyRIN,
                                TaxPayerMobileNumber = pObjCompanyModel.MobileNumber1,
                                TaxPayerEmail = pObjCompanyModel.EmailAddress1,
                                ContactAddress = pObjCompanyModel.ContactAddress,
                                TaxPayerTIN = pObjCompanyModel.TIN,
                                LoggedInUserID = SessionManager.UserID,
                            };
                            // The e-mail and mobile paths are independent: each runs only when its
                            // own field is non-blank. A company with an e-mail address but no
                            // mobile number gets only the BLEmailHandler call, and one with
                            // neither gets no notification at all.
                            if (!string.IsNullOrWhiteSpace(pObjCompanyModel.EmailAddress1))
                            {
                                BLEmailHandler.BL_TaxPayerCreated(emailDetails);
                            }
                            if (!string.IsNullOrWhiteSpace(pObjCompanyModel.MobileNumber1))
                            {
                                UtilityController.BL_TaxPayerCreated(emailDetails);
                            }

                        }

                        // Redirecting after a successful post, with the message carried by
                        // FlashMessage, means refreshing the Details page does not resubmit the
                        // form.
                        FlashMessage.Info(objresult.Message);
                        return RedirectToAction("Details", "CorporatePanel");
                    }
                    else
                    {
                        // A failure reported by the business layer without an exception keeps the
                        // user's input on screen and shows the returned message above it.
                        UI_FillDropDown(pObjCompanyModel);
                        ViewBag.Message = objresult.Message;
                        return View(pObjCompanyModel);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is raised to Elmah for logging, and the user sees a fixed
                    // message instead of the exception text; the form is re-rendered with
                    // drop-downs refilled so the typed input is not lost.
                    Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
                    UI_FillDropDown(pObjCompanyModel);
                    ViewBag.Message = "Error occurred while saving company";
                    return View(pObjCompanyModel);
                }
            }
        }

        /// <summary>
        /// Read-only profile page for the session's company, with related lists placed in ViewBag:
        /// the company's assets, assessment-rule information, bills, payments and MDA services.
        /// Names such as TaxOfficeName and ActiveText are copied instead of IDs because nothing
        /// here is edited. Each list is requested with the session taxpayer ID and the Company
        /// type, and a non-positive ID or a missing company redirects to Dashboard before any list
        /// is loaded.
        /// </summary>
        public ActionResult Details()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    CompanyViewModel mObjModel = new CompanyViewModel();
                    mObjModel.CompanyID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.CompanyRIN = mObjResult.CompanyRIN;
                    mObjModel.CompanyName = mObjResult.CompanyName;
                    mObjModel.TIN = mObjResult.TIN;
                    mObjModel.MobileNumber1 = mObjResult.MobileNumber1;
                    mObjModel.MobileNumber2 = mObjResult.MobileNumber2;
                    mObjModel.EmailAddress1 = mObjResult.EmailAddress1;
                    mObjModel.EmailAddress2 = mObjResult.EmailAddress2;
                    mObjModel.TaxOfficeName = mObjResult.TaxOfficeName;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.EconomicActivitiesName = mObjResult.EconomicActivitiesName;
                    mObjModel.NotificationMethodName = mObjResult.NotificationMethodName;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    mObjModel.ActiveText = mObjResult.ActiveText;

                    //Bind Asset List
                    MAP_TaxPayer_Asset mObjSearch_Asset = new MAP_TaxPayer_Asset();
                    // Asset links are looked up by taxpayer (ID plus Company type) rather than by
                    // asset, giving the assets mapped to this company; the detail actions further
                    // down search the same mapping the other way round, by asset ID and asset
                    // type.
                    mObjSearch_Asset.TaxPayerID = SessionManager.TaxPayerID;
                    mObjSearch_Asset.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;

                    BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();
                    IList<usp_GetTaxPayerAssetList_Result> mObjList_Asset = mObjBLTaxPayerAsset.BL_GetTaxPayerAssetList(mObjSearch_Asset);
                    ViewBag.AssetList = mObjList_Asset;

                    //get assessment rule details
                    IList<usp_GetAssessmentRuleInformation_Result> mObjRuleList = mObjBLTaxPayerAsset.BL_GetTaxPayerAssessmentRuleInformation((int)EnumList.TaxPayerType.Company, SessionManager.TaxPayerID);
                    // The same BLTaxPayerAsset instance supplies the assessment-rule information;
                    // this call takes the taxpayer type first and the taxpayer ID second.
                    ViewBag.AssessmentRuleInformation = mObjRuleList;

                    // Bills are fetched with taxpayer ID, then type, then 0 as the last argument;
                    // BillList calls the same method with the Active status value in that last
                    // position instead.
                    IList<usp_GetTaxPayerBill_Result> mObjBillList = new BLAssessment().BL_GetTaxPayerBill(SessionManager.TaxPayerID, (int)EnumList.TaxPayerType.Company,0);
                    ViewBag.TaxPayerBill = mObjBillList;

                    // Payments take the taxpayer ID first and the type second, the reverse of the
                    // MDA-service call below. Both are ints, so a swapped order would still
                    // compile and silently query the wrong values; keep each call's order when
                    // editing.
                    IList<usp_GetTaxPayerPayment_Result> mObjPaymentList = new BLSettlement().BL_GetTaxPayerPayment(SessionManager.TaxPayerID, (int)EnumList.TaxPayerType.Company);
                    ViewBag.TaxPayerPayment = mObjPaymentList;

                    IList<usp_GetTaxPayerMDAService_Result> mObjMDAServiceList = new BLMDAService().BL_GetTaxPayerMDAService((int)EnumList.TaxPayerType.Company, SessionManager.TaxPayerID);
                    ViewBag.MDAService = mObjMDAServiceList;


                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }
        #endregion

        #region Business
        /// <summary>
        /// Renders the building search page with the session company's profile as the model. The
        /// GET only loads the company, redirecting to Dashboard when the session ID is not positive
        /// or no company is found; the search itself is handled by the POST overload, which returns
        /// a partial table.
        /// </summary>
        public ActionResult SearchBuilding()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    CompanyViewModel mObjModel = new CompanyViewModel();
                    mObjModel.CompanyID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.CompanyRIN = mObjResult.CompanyRIN;
                    mObjModel.CompanyName = mObjResult.CompanyName;
                    mObjModel.TIN = mObjResult.TIN;
                    mObjModel.MobileNumber1 = mObjResult.MobileNumber1;
                    mObjModel.MobileNumber2 = mObjResult.MobileNumber2;
                    mObjModel.EmailAddress1 = mObjResult.EmailAddress1;
                    mObjModel.EmailAddress2 = mObjResult.EmailAddress2;
                    mObjModel.TaxOfficeName = mObjResult.TaxOfficeName;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.EconomicActivitiesName = mObjResult.EconomicActivitiesName;
                    mObjModel.NotificationMethodName = mObjResult.NotificationMethodName;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    mObjModel.ActiveText = mObjResult.ActiveText;

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Handles the building search form and returns only the partial table view rather than a
        /// full page. Field values are read by name (txtBuildingName, txtStreetName, txtRIN);
        /// FormCollection.Get returns null for a field the form did not send, and the search object
        /// then carries null for it. Only Active buildings are requested.
        /// </summary>
        [HttpPost]
        public ActionResult SearchBuilding(FormCollection pObjFormCollection)
        {
            string mStrName = pObjFormCollection.Get("txtBuildingName");
            string mStrAddress = pObjFormCollection.Get("txtStreetName");
            string mStrRIN = pObjFormCollection.Get("txtRIN");

            Building mObjSearchModel = new Building();
            mObjSearchModel.BuildingRIN = mStrRIN;
            mObjSearchModel.BuildingName = mStrName;
            mObjSearchModel.StreetName = mStrAddress;
            mObjSearchModel.intStatus = (int)EnumList.Status.Active;

            IList<usp_GetBuildingList_Result> mObjResult = new BLBuilding().BL_GetBuildingList(mObjSearchModel);
            // At most five rows reach the view: Take(5) keeps the first five in the order
            // BL_GetBuildingList returned them, so a search matching 12 buildings shows only 5 and
            // the user must narrow the name, street or RIN to reach the others.
            return PartialView("_BindBuildingTable_SingleSelect", mObjResult.Take(5).ToList());
        }

        /// <summary>
        /// Same as the building search GET but for the business search page: loads the session
        /// company as the page model or redirects to Dashboard.
        /// </summary>
        public ActionResult SearchBusiness()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    CompanyViewModel mObjModel = new CompanyViewModel();
                    mObjModel.CompanyID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.CompanyRIN = mObjResult.CompanyRIN;
                    mObjModel.CompanyName = mObjResult.CompanyName;
                    mObjModel.TIN = mObjResult.TIN;
                    mObjModel.MobileNumber1 = mObjResult.MobileNumber1;
                    mObjModel.MobileNumber2 = mObjResult.MobileNumber2;
                    mObjModel.EmailAddress1 = mObjResult.EmailAddress1;
                    mObjModel.EmailAddress2 = mObjResult.EmailAddress2;
                    mObjModel.TaxOfficeName = mObjResult.TaxOfficeName;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.EconomicActivitiesName = mObjResult.EconomicActivitiesName;
                    mObjModel.NotificationMethodName = mObjResult.NotificationMethodName;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    mObjModel.ActiveText = mObjResult.ActiveText;


                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Business search: reads txtBusinessName, txtBusinessAddress and txtRIN from the form,
        /// searches Active businesses and returns at most the first five rows in the single-select
        /// business table partial.
        /// </summary>
        [HttpPost]
        public ActionResult SearchBusiness(FormCollection pObjFormCollection)
        {
            string mStrName = pObjFormCollection.Get("txtBusinessName");
            string mStrAddress = pObjFormCollection.Get("txtBusinessAddress");
            string mStrRIN = pObjFormCollection.Get("txtRIN");

            Business mObjSearchModel = new Business();
            mObjSearchModel.BusinessRIN = mStrRIN;
            mObjSearchModel.BusinessName = mStrName;
            mObjSearchModel.BusinessAddress = mStrAddress;
            mObjSearchModel.intStatus = (int)EnumList.Status.Active;

            IList<usp_GetBusinessListNewTy_Result> mObjResult = new BLBusiness().BL_GetBusinessList(mObjSearchModel);
            return PartialView("_BindBusinessTable_SingleSelect", mObjResult.Take(5).ToList());
        }


        /// <summary>
        /// Land search page with the same company-loading and redirect rules as the other search
        /// pages.
        /// </summary>
        public ActionResult SearchLand()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    CompanyViewModel mObjModel = new CompanyViewModel();
                    mObjModel.CompanyID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.CompanyRIN = mObjResult.CompanyRIN;
                    mObjModel.CompanyName = mObjResult.CompanyName;
                    mObjModel.TIN = mObjResult.TIN;
                    mObjModel.MobileNumber1 = mObjResult.MobileNumber1;
                    mObjModel.MobileNumber2 = mObjResult.MobileNumber2;
                    mObjModel.EmailAddress1 = mObjResult.EmailAddress1;
                    mObjModel.EmailAddress2 = mObjResult.EmailAddress2;
                    mObjModel.TaxOfficeName = mObjResult.TaxOfficeName;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.EconomicActivitiesName = mObjResult.EconomicActivitiesName;
                    mObjModel.NotificationMethodName = mObjResult.NotificationMethodName;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    mObjModel.ActiveText = mObjResult.ActiveText;

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Land search by plot number, occupier and RIN over Active land records; like the other
        /// searches it returns at most five matches in a partial view.
        /// </summary>
        [HttpPost]
        public ActionResult SearchLand(FormCollection pObjFormCollection)
        {
            string mStrPlotNumber = pObjFormCollection.Get("txtPlotNumber");
            string mStrLandOccupier = pObjFormCollection.Get("txtLandOccupier");
            string mStrRIN = pObjFormCollection.Get("txtRIN");

            Land mObjSearchModel = new Land();
            mObjSearchModel.LandRIN = mStrRIN;
            mObjSearchModel.PlotNumber = mStrPlotNumber;
            mObjSearchModel.LandOccupier = mStrLandOccupier;
            mObjSearchModel.intStatus = (int)EnumList.Status.Active;

            IList<usp_GetLandList_Result> mObjResult = new BLLand().BL_GetLandList(mObjSearchModel);
            return PartialView("_BindLandTable_SingleSelect", mObjResult.Take(5).ToList());
        }


        /// <summary>
        /// Vehicle search page, loading the session company as the model in the same way as the
        /// other search pages.
        /// </summary>
        public ActionResult SearchVehicle()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    CompanyViewModel mObjModel = new CompanyViewModel();
                    mObjModel.CompanyID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.CompanyRIN = mObjResult.CompanyRIN;
                    mObjModel.CompanyName = mObjResult.CompanyName;
                    mObjModel.TIN = mObjResult.TIN;
                    mObjModel.MobileNumber1 = mObjResult.MobileNumber1;
                    mObjModel.MobileNumber2 = mObjResult.MobileNumber2;
                    mObjModel.EmailAddress1 = mObjResult.EmailAddress1;
                    mObjModel.EmailAddress2 = mObjResult.EmailAddress2;
                    mObjModel.TaxOfficeName = mObjResult.TaxOfficeName;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.EconomicActivitiesName = mObjResult.EconomicActivitiesName;
                    mObjModel.NotificationMethodName = mObjResult.NotificationMethodName;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    mObjModel.ActiveText = mObjResult.ActiveText;

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Vehicle search by registration number, description and RIN over Active vehicles; the
        /// five-row cap applies here too.
        /// </summary>
        [HttpPost]
        public ActionResult SearchVehicle(FormCollection pObjFormCollection)
        {
            string mStrRegNumber = pObjFormCollection.Get("txtRegNumber");
            string mStrDescription = pObjFormCollection.Get("txtVehicleDescription");
            string mStrRIN = pObjFormCollection.Get("txtRIN");

            Vehicle mObjSearchModel = new Vehicle();
            mObjSearchModel.VehicleRIN = mStrRIN;
            mObjSearchModel.VehicleRegNumber = mStrRegNumber;
            mObjSearchModel.VehicleDescription = mStrDescription;
            mObjSearchModel.intStatus = (int)EnumList.Status.Active;

            IList<usp_GetVehicleList_Result> mObjResult = new BLVehicle().BL_GetVehicleList(mObjSearchModel);
            return PartialView("_BindVehicleTable_SingleSelect", mObjResult.Take(5).ToList());
        }


        #region Add/Edit Business
        /// <summary>
        /// Fills the drop-downs for the business registration form. Several lists are chained
        /// through the model: categories are filtered by the selected business type, sectors by
        /// type and category, sub-sectors by sector, and structures and operations by type, so
        /// these filters depend on the model's current selections. With no model, a blank
        /// TPBusinessViewModel is used, so every dependent filter starts from default IDs.
        /// </summary>
        public void UI_FillBusinessDropDown(TPBusinessViewModel pObjBusinessViewModel = null)
        {
            if (pObjBusinessViewModel != null)
            {
                // As in the company helper, a supplied model is modified: its AssetTypeID is
                // forced to Business before the asset-type filter reads it.
                pObjBusinessViewModel.AssetTypeID = (int)EnumList.AssetType.Business;
            }
            else if (pObjBusinessViewModel == null)
            { pObjBusinessViewModel = new TPBusinessViewModel(); }

            // Taxpayer roles are selected by the pair Company and Business with no status filter;
            // the second argument is 0 here, as in the land, vehicle and building helpers.
            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Company,
                AssetTypeID = (int)EnumList.AssetType.Business
            }
            , 0);


            // The asset-type list receives Business both through the model's AssetTypeID as the
            // include ID and as a separate argument.
            UI_FillAssetTypeDropDown(new Asset_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeAssetTypeIds = pObjBusinessViewModel.AssetTypeID.ToString()
            }, (int)EnumList.AssetType.Business);
            UI_FillBusinessTypeDropDown(new Business_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessTypeIds = pObjBusinessViewModel.BusinessTypeID.ToString()
            });
            UI_FillLGADropDown(new LGA()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLGAIds = pObjBusinessViewModel.LGAID.ToString()
            });
            UI_FillBusinessCategoryDropDown(new Business_Category()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessCategoryIds = pObjBusinessViewModel.BusinessCategoryID.ToString(),
                BusinessTypeID = pObjBusinessViewModel.BusinessTypeID
            });
            // Sectors depend on both the business type and the category on the model, while the
            // sub-sectors below depend on the sector alone.
            UI_FillBusinessSectorDropDown(new Business_Sector()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessSectorIds = pObjBusinessViewModel.BusinessSectorID.ToString(),
                BusinessTypeID = pObjBusinessViewModel.BusinessTypeID,
                BusinessCategoryID = pObjBusinessViewModel.BusinessCategoryID,
            });

            UI_FillBusinessSubSectorDropDown(new Business_SubSector()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessSubSectorIds = pObjBusinessViewModel.BusinessSubSectorID.ToString(),
                BusinessSectorID = pObjBusinessViewModel.BusinessSectorID,
            });
            UI_FillBusinessStructureDropDown(new Business_Structure()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessStructureIds = pObjBusinessViewModel.BusinessStructureID.ToString(),
                BusinessTypeID = pObjBusinessViewModel.BusinessTypeID
            });
            UI_FillBusinessOperationDropDown(new Business_Operation()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessOperationIds = pObjBusinessViewModel.BusinessOperationID.ToString(),
                BusinessTypeID = pObjBusinessViewModel.BusinessTypeID
            });
            // Sizes take only the status and the include ID, with no dependency on other
            // selections.
            UI_FillSizeDropDown(new Size()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeSizeIds = pObjBusinessViewModel.SizeID.ToString()
            });
        }



        /// <summary>
        /// Starts a new business registration for the session company. The model carries the
        /// company's identity as the owning taxpayer (ID, Company type, type name, RIN, TIN, name,
        /// first mobile number, contact address) with AssetTypeID preset to Business. A
        /// non-positive session ID or a missing company redirects to Dashboard.
        /// </summary>
        public ActionResult AddBusiness()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    TPBusinessViewModel mObjModel = new TPBusinessViewModel();
                    // TaxPayerID is taken from the looked-up company's CompanyID, which becomes 0
                    // if that column is null.
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerTIN = mObjResult.TIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.MobileNumber = mObjResult.MobileNumber1;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;

                    mObjModel.AssetTypeID = (int)EnumList.AssetType.Business;

                    // Called without the model, so the filters read a blank TPBusinessViewModel:
                    // the include IDs are its defaults, and the asset-type list relies on the
                    // Business argument passed inside the helper, because the helper sets
                    // AssetTypeID only on a supplied model.
                    UI_FillBusinessDropDown();
                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        #endregion

        #region Add/Edit Land
        /// <summary>
        /// Fills the land form's drop-downs. Wards are filtered by the model's LGAID and land
        /// functions by its LandPurposeID, so these two lists depend on earlier choices; towns,
        /// LGAs, asset types, purposes, development, ownership and street-condition lists use only
        /// status and include IDs. A supplied model has AssetTypeID forced to Land; otherwise a
        /// blank TPLandViewModel supplies default IDs.
        /// </summary>
        public void UI_FillLandDropDown(TPLandViewModel pObjLandViewModel = null)
        {
            if (pObjLandViewModel != null)
            {
                pObjLandViewModel.AssetTypeID = (int)EnumList.AssetType.Land;
            }
            else if (pObjLandViewModel == null)
            { pObjLandViewModel = new TPLandViewModel(); }

            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Company,
                AssetTypeID = (int)EnumList.AssetType.Land
            }, 0);


            UI_FillTownDropDown(new Town()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTownIds = pObjLandViewModel.TownID.ToString()
            });
            UI_FillLGADropDown(new LGA()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLGAIds = pObjLandViewModel.LGAID.ToString()
            });
            // The ward filter is scoped to the LGA currently on the model; with a blank model the
            // LGA value is its default.
            UI_FillWardDropDown(new Ward()
            {
                intStatus = (int)EnumList.Status.Active,
                LGAID = pObjLandViewModel.LGAID,
                IncludeWardIds = pObjLandViewModel.WardID.ToString()
            });
            UI_FillAssetTypeDropDown(new Asset_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeAssetTypeIds = pObjLandViewModel.AssetTypeID.ToString()
            }, (int)EnumList.AssetType.Land);
            UI_FillLandPurposeDropDown(new Land_Purpose()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLandPurposeIds = pObjLandViewModel.LandPurposeID.ToString()
            });
            // Land functions are narrowed by the model's LandPurposeID in the same way as wards
            // are narrowed by LGA.
            UI_FillLandFunctionDropDown(new Land_Function()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLandFunctionIds = pObjLandViewModel.LandFunctionID.ToString(),
                LandPurposeID = pObjLandViewModel.LandPurposeID
            });
            UI_FillLandDevelopmentDropDown(new Land_Development()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLandDevelopmentIds = pObjLandViewModel.LandDevelopmentID.ToString()
            });
            UI_FillLandOwnershipDropDown(new Land_Ownership()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLandOwnershipIds = pObjLandViewModel.LandOwnershipID.ToString()
            });
            UI_FillLandStreetConditionDropDown(new Land_StreetCondition()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLandStreetConditionIds = pObjLandViewModel.LandStreetConditionID.ToString()
            });
        }



        /// <summary>
        /// Starts a new land registration for the session company, shaped like AddBusiness: the
        /// company's identity is copied into a TPLandViewModel, AssetTypeID is preset to Land, and
        /// the drop-downs are filled from a blank model.
        /// </summary>
        public ActionResult AddLand()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    TPLandViewModel mObjModel = new TPLandViewModel();
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerTIN = mObjResult.TIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.MobileNumber = mObjResult.MobileNumber1;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;

                    mObjModel.AssetTypeID = (int)EnumList.AssetType.Land;

                    UI_FillLandDropDown();
                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }
        #endregion

        #region Add/Edit Vehicle
        /// <summary>
        /// Fills the vehicle form's drop-downs; sub-types depend on the selected vehicle type and
        /// functions on the selected vehicle purpose. The parameter type is VehicleViewModel, while
        /// AddVehicle builds a TPVehicleViewModel and calls this helper with no argument, so in
        /// that call the filters read a blank VehicleViewModel.
        /// </summary>
        public void UI_FillVehicleDropDown(VehicleViewModel pObjVehicleViewModel = null)
        {
            if (pObjVehicleViewModel != null)
            {
                pObjVehicleViewModel.AssetTypeID = (int)EnumList.AssetType.Vehicle;
            }
            else if (pObjVehicleViewModel == null)
            { pObjVehicleViewModel = new VehicleViewModel(); }

            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Company,
                AssetTypeID = (int)EnumList.AssetType.Vehicle
            }, 0);


            UI_FillLGADropDown(new LGA()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLGAIds = pObjVehicleViewModel.LGAID.ToString()
            });
            UI_FillAssetTypeDropDown(new Asset_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeAssetTypeIds = pObjVehicleViewModel.AssetTypeID.ToString()
            }, (int)EnumList.AssetType.Vehicle);
            UI_FillVehicleTypeDropDown(new Vehicle_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeVehicleTypeIds = pObjVehicleViewModel.VehicleTypeID.ToString()
            });
            // VehicleTypeID narrows the sub-type list, so a form redrawn with a chosen type needs
            // that type on the model passed here for the matching sub-types to be requested.
            UI_FillVehicleSubTypeDropDown(new Vehicle_SubTypes()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeVehicleSubTypeIds = pObjVehicleViewModel.VehicleSubTypeID.ToString(),
                VehicleTypeID = pObjVehicleViewModel.VehicleTypeID
            });
            UI_FillVehiclePurposeDropDown(new Vehicle_Purpose()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeVehiclePurposeIds = pObjVehicleViewModel.VehiclePurposeID.ToString()
            });

            // Vehicle functions follow the selected purpose in the same way that sub-types follow
            // the type.
            UI_FillVehicleFunctionDropDown(new Vehicle_Function()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeVehicleFunctionIds = pObjVehicleViewModel.VehicleFunctionID.ToString(),
                VehiclePurposeID = pObjVehicleViewModel.VehiclePurposeID
            });

            UI_FillVehicleOwnershipDropDown(new Vehicle_Ownership()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeVehicleOwnershipIds = pObjVehicleViewModel.VehicleOwnershipID.ToString()
            });
        }



        /// <summary>
        /// Starts a new vehicle registration for the session company with AssetTypeID preset to
        /// Vehicle, redirecting to Dashboard on a non-positive session ID or a missing company.
        /// </summary>
        public ActionResult AddVehicle()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    // The TPVehicleViewModel gets the same identity fields as the business and
                    // land forms, with the first mobile number as MobileNumber.
                    TPVehicleViewModel mObjModel = new TPVehicleViewModel();
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerTIN = mObjResult.TIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.MobileNumber = mObjResult.MobileNumber1;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;

                    mObjModel.AssetTypeID = (int)EnumList.AssetType.Vehicle;

                    UI_FillVehicleDropDown();
                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }
        #endregion

        #region Add/Edit Building
        /// <summary>
        /// Fills the building form's drop-downs. Wards depend on the model's LGAID; the unit
        /// purpose, function, occupancy and size lists get only an Active filter with no include
        /// IDs. It also copies SessionManager.LstBuildingUnit into ViewBag.BuildingUnitList, so the
        /// session's pending unit list must already hold the intended value when this helper runs.
        /// </summary>
        public void UI_FillBuildingDropDown(TPBuildingViewModel pObjBuildingViewModel = null)
        {
            if (pObjBuildingViewModel != null)
            {
                pObjBuildingViewModel.AssetTypeID = (int)EnumList.AssetType.Building;
            }
            else if (pObjBuildingViewModel == null)
            { pObjBuildingViewModel = new TPBuildingViewModel(); }

            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Company,
                AssetTypeID = (int)EnumList.AssetType.Building
            }, 0);
            UI_FillTownDropDown(new Town()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTownIds = pObjBuildingViewModel.TownID.ToString()
            });
            UI_FillLGADropDown(new LGA()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeLGAIds = pObjBuildingViewModel.LGAID.ToString()
            });
            UI_FillWardDropDown(new Ward()
            {
                intStatus = (int)EnumList.Status.Active,
                LGAID = pObjBuildingViewModel.LGAID,
                IncludeWardIds = pObjBuildingViewModel.WardID.ToString()
            });
            UI_FillAssetTypeDropDown(new Asset_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeAssetTypeIds = pObjBuildingViewModel.AssetTypeID.ToString()
            }, (int)EnumList.AssetType.Building);
            UI_FillBuildingTypeDropDown(new Building_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBuildingTypeIds = pObjBuildingViewModel.BuildingTypeID.ToString()
            });
            UI_FillBuildingCompletionDropDown(new Building_Completion()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBuildingCompletionIds = pObjBuildingViewModel.BuildingCompletionID.ToString()
            });
            UI_FillBuildingPurposeDropDown(new Building_Purpose()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBuildingPurposeIds = pObjBuildingViewModel.BuildingPurposeID.ToString()
            });
            UI_FillBuildingOwnershipDropDown(new Building_Ownership()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBuildingOwnershipIds = pObjBuildingViewModel.BuildingOwnershipID.ToString()
            });
            UI_FillUnitPurposeDropDown(new Unit_Purpose() { intStatus = (int)EnumList.Status.Active });
            UI_FillUnitFunctionDropDown(new Unit_Function() { intStatus = (int)EnumList.Status.Active });
            UI_FillUnitOccupancyDropDown(new Unit_Occupancy() { intStatus = (int)EnumList.Status.Active });
            UI_FillSizeDropDown(new Size() { intStatus = (int)EnumList.Status.Active });
            // The session list is read at call time and handed to the view by reference;
            // AddBuilding replaces it with an empty list just before calling, so a new form starts
            // with no units.
            ViewBag.BuildingUnitList = SessionManager.LstBuildingUnit;

        }



        /// <summary>
        /// Starts a new building registration for the session company with AssetTypeID preset to
        /// Building, following the same pattern as AddBusiness, AddLand and AddVehicle.
        /// </summary>
        public ActionResult AddBuilding()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    TPBuildingViewModel mObjModel = new TPBuildingViewModel();
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerTIN = mObjResult.TIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.MobileNumber = mObjResult.MobileNumber1;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;

                    mObjModel.AssetTypeID = (int)EnumList.AssetType.Building;

                    // Order matters: the session unit list is replaced with a new empty list
                    // before UI_FillBuildingDropDown copies it into ViewBag, so units left from an
                    // earlier building form in the same session are dropped. Swapping these two
                    // lines would hand the old list to the view.
                    SessionManager.LstBuildingUnit = new List<Building_BuildingUnit>();
                    UI_FillBuildingDropDown();
                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        #endregion

        #endregion

        #region Assessment and Service Bill


        /// <summary>
        /// First step of the service-bill flow: shows the session company's identity and, in
        /// ViewBag.MDAServiceInformation, the MDA services that BL_GetMDAServiceForServiceBill
        /// returns for the Company type and this taxpayer. The user's selection is posted back to
        /// the overload below.
        /// </summary>
        public ActionResult GenerateServiceBill()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    GenerateServiceBillViewModel mObjModel = new GenerateServiceBillViewModel();
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.TaxPayerTypeName = mObjResult.TaxPayerTypeName;
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerTIN = mObjResult.TIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.ContactNumber = mObjResult.MobileNumber1;
                    mObjModel.ContactAddress = mObjResult.ContactAddress;
                    // The taxpayer ID passed is the one just copied from the company result, which
                    // is 0 if its CompanyID was null.
                    ViewBag.MDAServiceInformation = new BLMDAService().BL_GetMDAServiceForServiceBill((int)EnumList.TaxPayerType.Company, mObjModel.TaxPayerID);

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        /// <summary>
        /// Turns the chosen MDA service IDs into a redirect to AddServiceBill; nothing is saved
        /// here. On invalid input the service list is fetched again, using the posted TaxPayerID,
        /// because the view needs it to redraw. On valid input the selection travels in the query
        /// string as stsmid.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult GenerateServiceBill(GenerateServiceBillViewModel pObjGenerateServiceBillModel)
        {
            if (ModelState.IsValid == false)
            {
                ViewBag.MDAServiceInformation = new BLMDAService().BL_GetMDAServiceForServiceBill((int)EnumList.TaxPayerType.Company, pObjGenerateServiceBillModel.TaxPayerID);
                return View(pObjGenerateServiceBillModel);
            }
            else
            {
                // The IDs are joined with commas and passed through EncryptDecrypt.Encrypt; for
                // services 4 and 9 the plain text is "4,9", and a null MDAServiceIds becomes an
                // empty array, so the joined text is empty. AddServiceBill reverses this with
                // EncryptDecrypt.Decrypt, so both ends must use the matching pair. taxpayerid and
                // taxpayerrin are added to the URL, but AddServiceBill reads the company from the
                // session.
                return RedirectToAction("AddServiceBill", new { taxpayerid = pObjGenerateServiceBillModel.TaxPayerID, taxpayerrin = pObjGenerateServiceBillModel.TaxPayerRIN, stsmid = EncryptDecrypt.Encrypt(string.Join(",", pObjGenerateServiceBillModel.MDAServiceIds ?? new int[0])) });
            }
        }



        /// <summary>
        /// Builds the in-session draft of a new service bill. It decrypts the stsmid query value
        /// into MDA service IDs, loads each service and each of its items, works out item amounts,
        /// and stores the rows in SessionManager.lstMDAService and lstMDAServiceItem, all flagged
        /// Track.Add. The POST overload reads those session lists, not the form, to decide what to
        /// save, so this GET must run first in the same session.
        /// </summary>
        public ActionResult AddServiceBill()
        {
            // A missing stsmid is replaced by an empty string, so Decrypt is never handed null
            // from this line.
            string mStrMDAServiceIDs = Request.QueryString["stsmid"] ?? string.Empty;
            if (SessionManager.TaxPayerID > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                if (mObjResult != null)
                {
                    ServiceBillViewModel mObjModel = new ServiceBillViewModel();
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.TaxPayerAddress = mObjResult.ContactAddress;
                    mObjModel.SettlementDuedate = CommUtil.GetCurrentDateTime();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;

                    IList<ServiceBill_MDAService> mLstSBS = new List<ServiceBill_MDAService>();
                    IList<ServiceBill_MDAServiceItem> mLstSBI = new List<ServiceBill_MDAServiceItem>();

                    BLMDAService mObjBLMDAService = new BLMDAService();
                    BLMDAServiceItem mObjBLMDAServiceItem = new BLMDAServiceItem();

                    // Decryption runs before the session check below, so it happens even on
                    // requests that are then redirected to Dashboard.
                    string mStrMDAServices = EncryptDecrypt.Decrypt(mStrMDAServiceIDs);
                    // Split with RemoveEmptyEntries drops empty pieces, so "4,,9," gives "4" and
                    // "9"; the IsNullOrWhiteSpace test below still skips pieces that are only
                    // spaces, such as the middle piece of "4, ,9".
                    string[] mStrMDAService = mStrMDAServices.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string mStrTemp in mStrMDAService)
                    {

                        if (!string.IsNullOrWhiteSpace(mStrTemp))
                        {
                            // Each ID is parsed with TrynParse.parseInt and looked up with
                            // IntStatus set to Track.Update; a null result skips that ID, so a
                            // service that cannot be found does not appear in the draft.
                            usp_GetMDAServiceList_Result mObjMDAServiceResult = mObjBLMDAService.BL_GetMDAServiceDetails(new MDA_Services() { MDAServiceID = TrynParse.parseInt(mStrTemp), IntStatus = (int)EnumList.Track.Update });
                            if (mObjMDAServiceResult != null)
                            {
                                ServiceBill_MDAService mObjSBS = new ServiceBill_MDAService();
                                // RowID numbers the draft services 1, 2, 3 in insertion order
                                // within this request. It is a key only inside the session lists,
                                // linking items to their service through MDAService_RowID, unlike
                                // TablePKID, which holds database keys in the edit flow.
                                mObjSBS.RowID = mLstSBS.Count + 1;
                                mObjSBS.MDAServiceID = mObjMDAServiceResult.MDAServiceID.GetValueOrDefault();
                                // The display name joins code and name with " - ", so a code "S01"
                                // and a name "Permit" give "S01 - Permit"; the edit flow rebuilds
                                // names in the same form.
                                mObjSBS.MDAServiceName = mObjMDAServiceResult.MDAServiceCode + " - " + mObjMDAServiceResult.MDAServiceName;
                                mObjSBS.intTrack = EnumList.Track.Add;
                                mObjSBS.TaxYear = mObjMDAServiceResult.TaxYear.GetValueOrDefault();
                                mLstSBS.Add(mObjSBS);

                                // MDAServiceItemIds is a comma-separated list of item IDs on the
                                // service; plain Split(',') keeps empty pieces, so every piece
                                // goes through the test below and only pieces that parse to a
                                // positive ID are looked up.
                                string[] mStrMDAServiceItemIDs = mObjMDAServiceResult.MDAServiceItemIds.Split(',');

                                foreach (string mStrMDAServiceItems in mStrMDAServiceItemIDs)
                                {
                                    if (TrynParse.parseInt(mStrMDAServiceItems) > 0)
                                    {
                                        // Each positive item ID is loaded and copied into a draft
                                        // item tied to the current service via MDAService_RowID.
                                        // Item RowIDs keep counting across services, so two
                                        // services with two items each give item rows 1 to 4
                                        // linked to service rows 1, 1, 2 and 2.
                                        usp_GetMDAServiceItemList_Result mObjMDAServiceItemResult = mObjBLMDAServiceItem.BL_GetMDAServiceItemDetails(new MDA_Service_Items() { intStatus = (int)EnumList.Track.Update, MDAServiceItemID = TrynParse.parseInt(mStrMDAServiceItems) });
                                        ServiceBill_MDAServiceItem mObjSBSI = new ServiceBill_MDAServiceItem();
                                        mObjSBSI.RowID = mLstSBI.Count + 1;
                                        mObjSBSI.MDAService_RowID = mObjSBS.RowID;
                                        mObjSBSI.ComputationID = mObjMDAServiceItemResult.ComputationID.GetValueOrDefault();
                                        mObjSBSI.ComputationName = mObjMDAServiceItemResult.ComputationName;
                                        mObjSBSI.MDAServiceItemID = mObjMDAServiceItemResult.MDAServiceItemID.GetValueOrDefault();
                                        mObjSBSI.MDAServiceItemName = mObjMDAServiceItemResult.MDAServiceItemName;
                                        mObjSBSI.MDAServiceItemReferenceNo = mObjMDAServiceItemResult.MDAServiceItemReferenceNo;
                                        mObjSBSI.Percentage = mObjMDAServiceItemResult.Percentage.GetValueOrDefault();
                                        mObjSBSI.ServiceBaseAmount = mObjMDAServiceItemResult.ServiceAmount.GetValueOrDefault();
                                        // When ComputationID is 2 the amount is the base amount
                                        // times Percentage divided by 100; otherwise it is the
                                        // base amount itself. For a base of 20000 and Percentage
                                        // 7.5 the first case gives 20000 × 7.5 / 100 = 1500, and
                                        // any other ComputationID keeps the item at 20000.
                                        mObjSBSI.ServiceAmount = mObjSBSI.ComputationID == 2 ? mObjSBSI.ServiceBaseAmount * mObjSBSI.Percentage / 100 : mObjSBSI.ServiceBaseAmount;
                                        mObjSBSI.intTrack = EnumList.Track.Add;
                                        mLstSBI.Add(mObjSBSI);
                                    }
                                }
                                // The service's amount is the sum of its own item rows, picked by
                                // RowID: items of 1500 and 3000 give 4500. It is assigned after
                                // the inner loop, once every item for this service is in the list;
                                // a service with no positive item IDs sums to 0.
                                mObjSBS.ServiceAmount = mLstSBI.Where(t => t.MDAService_RowID == mObjSBS.RowID).Sum(t => t.ServiceAmount);
                            }
                        }
                    }
                    // Both draft lists replace whatever the session held, including a draft left
                    // from another bill, so opening this page starts a fresh bill.
                    SessionManager.lstMDAService = mLstSBS;
                    SessionManager.lstMDAServiceItem = mLstSBI;
                    // The view gets only rows not flagged Track.Delete; every row built here is
                    // Track.Add, and the same filter is applied wherever this list is sent to a
                    // view.
                    ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();


                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        /// <summary>
        /// Saves a new service bill from the session draft. The bill row is inserted first, then
        /// one mapping row per non-deleted MDA service and, for each, a batch of its item rows, all
        /// inside one TransactionScope so a failure at any step undoes the earlier inserts. The
        /// form supplies notes and the settlement due date; the services and amounts come from
        /// SessionManager.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddServiceBill(ServiceBillViewModel pObjServiceBillModel)
        {
            if (ModelState.IsValid == false)
            {
                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                return View(pObjServiceBillModel);
            }
            else
            {
                // The posted taxpayer ID and type are overwritten with the session's company, so
                // this action writes the bill only for the signed-in taxpayer.
                pObjServiceBillModel.TaxPayerID = SessionManager.TaxPayerID;
                pObjServiceBillModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;

                // Every database write in this action happens inside this scope. The scope commits
                // only when ts.Complete() is reached; leaving the using block any other way (early
                // return, the rollback branch or an exception) discards the work.
                using (TransactionScope ts = new TransactionScope())
                {
                    // A session that no longer holds the draft yields empty lists here, which the
                    // count check below turns into the message asking for at least one service.
                    IList<ServiceBill_MDAServiceItem> mLstSBI = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();
                    IList<ServiceBill_MDAService> mLstSBS = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();
                    // Counts services not flagged Track.Delete; with two draft rows of which one
                    // is Delete, the count is 1 and saving goes ahead.
                    int mintMDAService = mLstSBS.Where(t => t.intTrack != EnumList.Track.Delete).Count();

                    // Returning here inside the using block without Complete disposes the scope
                    // unfinished; nothing has been written yet, so only the message is shown.
                    if (mintMDAService == 0)
                    {
                        ViewBag.Message = "Please Add Atleast One MDA Service";
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        return View(pObjServiceBillModel);
                    }

                    BLServiceBill serbl = new BLServiceBill();
                    // The bill amount is the sum of item rows not flagged Delete: items of 1500
                    // and 3000 give 4500, and an empty item list gives 0. The new bill starts with
                    // ServiceBillID 0, Pending settlement status and Active true, and its bill
                    // date and created date both come from CommUtil.GetCurrentDateTime.
                    ServiceBill mObjServiceBill = new ServiceBill()
                    {
                        ServiceBillID = 0,
                        TaxPayerID = pObjServiceBillModel.TaxPayerID,
                        TaxPayerTypeID = pObjServiceBillModel.TaxPayerTypeID,
                        ServiceBillAmount = mLstSBI.Count > 0 ? mLstSBI.Where(t => t.intTrack != EnumList.Track.Delete).Sum(t => t.ServiceAmount) : 0,
                        ServiceBillDate = CommUtil.GetCurrentDateTime(),
                        Notes = pObjServiceBillModel.Notes,
                        SettlementDueDate = pObjServiceBillModel.SettlementDuedate,
                        SettlementStatusID = (int)EnumList.SettlementStatus.Pending,

                        Active = true,
                        CreatedBy = SessionManager.UserID,
                        CreatedDate = CommUtil.GetCurrentDateTime()
                    };
                    try
                    {
                        // BL_InsertUpdateServiceBill returns the saved bill in AdditionalData; its
                        // ServiceBillID is the key that each mapping row below refers to, so the
                        // mappings can only be built after this call.
                        FuncResponse<ServiceBill> result = serbl.BL_InsertUpdateServiceBill(mObjServiceBill);
                        if (result.Success)
                        {

                            #region Insert / Update MDA Service

                            // Deleted draft services are skipped; each remaining service gets one
                            // MAP_ServiceBill_MDAService row carrying its summed ServiceAmount and
                            // its TaxYear as ServiceBillYear.
                            foreach (ServiceBill_MDAService mObjSBS in mLstSBS.Where(t => t.intTrack != EnumList.Track.Delete))
                            {
                                MAP_ServiceBill_MDAService mObjMSBM = new MAP_ServiceBill_MDAService()
                                {
                                    ServiceBillID = result.AdditionalData.ServiceBillID,
                                    MDAServiceID = mObjSBS.MDAServiceID,
                                    ServiceAmount = mObjSBS.ServiceAmount,
                                    ServiceBillYear = mObjSBS.TaxYear,
                                    CreatedBy = SessionManager.UserID,
                                    CreatedDate = CommUtil.GetCurrentDateTime()
                                };
                                // The mapping's new SBSID comes back in AdditionalData and becomes
                                // the parent key of this service's item rows.
                                FuncResponse<MAP_ServiceBill_MDAService> resultMSBM = serbl.BL_InsertUpdateMDAService(mObjMSBM);

                                if (resultMSBM.Success)
                                {
                                    #region Insert / Update MDA Service Item
                                    IList<MAP_ServiceBill_MDAServiceItem> mLstMSBMI = new List<MAP_ServiceBill_MDAServiceItem>();

                                    // All item rows whose MDAService_RowID matches this service's
                                    // RowID are inserted under the SBSID just returned, each with
                                    // Pending payment status; the items' own intTrack values are
                                    // not checked on this path.
                                    foreach (ServiceBill_MDAServiceItem mObjSBSI in mLstSBI.Where(t => t.MDAService_RowID == mObjSBS.RowID))
                                    {
                                        MAP_ServiceBill_MDAServiceItem mObjMSBMI = new MAP_ServiceBill_MDAServiceItem()
                                        {
                                            SBSID = resultMSBM.AdditionalData.SBSID,
                                            MDAServiceItemID = mObjSBSI.MDAServiceItemID,
                                            ServiceBaseAmount = mObjSBSI.ServiceBaseAmount,
                                            ServiceAmount = mObjSBSI.ServiceAmount,
                                            Percentage = mObjSBSI.Percentage,
                                            PaymentStatusID = (int)EnumList.PaymentStatus.Pending,
                                            CreatedBy = SessionManager.UserID,
                                            CreatedDate = CommUtil.GetCurrentDateTime()
                                        };

                                        mLstMSBMI.Add(mObjMSBMI);
                                    }
                                    // One service's items go in as a single batch. A failed
                                    // response is turned into an exception by throwing the
                                    // response's Exception, which sends control to the catch block
                                    // and rolls the whole bill back.
                                    FuncResponse resultMSBMI = serbl.BL_InsertServiceBillItem(mLstMSBMI);
                                    if (!resultMSBMI.Success)
                                    {
                                        throw resultMSBMI.Exception;
                                    }

                                    #endregion
                                }
                                else
                                {
                                    // A failed mapping insert is handled the same way: its
                                    // exception is thrown so the catch block rolls back the bill
                                    // and any earlier mappings.
                                    throw resultMSBM.Exception;
                                }
                            }

                            #endregion


                            #region Notification

                            // Notifications run before ts.Complete(), still inside the
                            // transaction, so an exception while gathering details or sending ends
                            // in the catch block and rolls the bill back with it.
                            if (GlobalDefaultValues.SendNotification)
                            {
                                //Email
                                usp_GetServiceBillList_Result serviceBillDetails = serbl.BL_GetServiceBillDetails(new ServiceBill() { ServiceBillID = result.AdditionalData.ServiceBillID, IntStatus = (int)EnumList.Track.Update });
                                // Bill and company are read back by ID so the message uses stored
                                // values such as ServiceBillRefNo and the stored bill amount.
                                usp_GetCompanyList_Result companyDetails = new BLCompany().BL_GetCompanyDetails(new Company() { CompanyID = pObjServiceBillModel.TaxPayerID, intStatus = (int)EnumList.Status.Active });
                                IList<usp_GetServiceBill_MDAServiceList_Result> mdaService = serbl.BL_GetMDAServiceList(serviceBillDetails.ServiceBillID.GetValueOrDefault());
                                // The services' names are joined with commas into RuleNames, so
                                // two services named "Permit" and "Inspection" give
                                // "Permit,Inspection".
                                string ruleNames = string.Join(",", mdaService.Select(t => t.MDAServiceName).ToArray());
                                // The e-mail and mobile notifications each need their own
                                // non-blank contact field, as in the company edit; both use the
                                // company's first e-mail address and first mobile number.
                                if (companyDetails != null && serviceBillDetails != null)
                                {
                                    EmailDetails emailDetails = new EmailDetails()
                                    {
                                        TaxPayerTypeID = companyDetails.TaxPayerTypeID.GetValueOrDefault(),
                                        TaxPayerTypeName = companyDetails.TaxPayerTypeName,
                                        TaxPayerID = companyDetails.CompanyID.GetValueOrDefault(),
                                        TaxPayerName = companyDetails.CompanyName,
                                        TaxPayerRIN = companyDetails.CompanyRIN,
                                        TaxPayerMobileNumber = companyDetails.MobileNumber1,
                                        TaxPayerEmail = companyDetails.EmailAddress1,
                                        BillRefNo = serviceBillDetails.ServiceBillRefNo,
                                        BillAmount = CommUtil.GetFormatedCurrency(serviceBillDetails.ServiceBillAmount),
                                        BillTypeName = "Service Bill",
                                        LoggedInUserID = SessionManager.UserID,
                                        RuleNames = ruleNames
                                    };
                                    if (!string.IsNullOrWhiteSpace(companyDetails.EmailAddress1))
                                    {
                                        BLEmailHandler.BL_BillGenerated(emailDetails);
                                    }
                                    if (!string.IsNullOrWhiteSpace(companyDetails.MobileNumber1))
                                    {
                                        UtilityController.BL_BillGenerated(emailDetails);
                                    }
                                }

                            }
                            #endregion

                            // Commit point: the bill, its mappings and its items become permanent
                            // together, and only then do the flash message and redirect follow.
                            ts.Complete();
                            FlashMessage.Info(result.Message);



                            // Details reads the company from the session and takes no parameters,
                            // so the taxpayerid and taxpayerrin route values only end up in the
                            // URL's query string.
                            return RedirectToAction("Details", "CorporatePanel", new { taxpayerid = pObjServiceBillModel.TaxPayerID, taxpayerrin = pObjServiceBillModel.TaxPayerRIN });
                        }
                        else
                        {
                            // A failure reported without an exception rolls back the ambient
                            // transaction and re-renders the form with the draft list and the
                            // returned message; the session draft is kept, so the user can submit
                            // again.
                            ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                            ViewBag.Message = result.Message;
                            Transaction.Current.Rollback();
                            return View(pObjServiceBillModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including those thrown from failed mapping or item
                        // inserts, is raised to Elmah, the ambient transaction is rolled back, and
                        // the form is shown again with a fixed message.
                        Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        ViewBag.Message = "Error occurred while saving service bill";
                        Transaction.Current.Rollback();
                        return View(pObjServiceBillModel);
                    }
                }
            }
        }

        /// <summary>
        /// Loads an existing service bill into the session draft for editing. The request needs
        /// sbid &gt; 0, and the bill must belong to the session company with the Company type;
        /// otherwise the user goes to Dashboard. Each stored MDA-service mapping and item becomes a
        /// draft row flagged Track.Update, with TablePKID holding its database key so the POST can
        /// update or delete the same rows.
        /// </summary>
        public ActionResult EditServiceBill(int? sbid)
        {
            if (SessionManager.TaxPayerID > 0 && sbid.GetValueOrDefault() > 0)
            {

                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjResult = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);

                BLMDAService mObjBLMDAService = new BLMDAService();
                BLMDAServiceItem mObjBLMDAServiceItem = new BLMDAServiceItem();
                BLServiceBill mObjBLServiceBill = new BLServiceBill();
                usp_GetServiceBillList_Result mObjServiceBill = mObjBLServiceBill.BL_GetServiceBillDetails(new ServiceBill() { ServiceBillID = sbid.GetValueOrDefault(), IntStatus = (int)EnumList.Track.Update });
                // The ownership check compares the bill's TaxPayerID with the looked-up company's
                // CompanyID and also requires the Company type, so a bill of another taxpayer type
                // that shares the same numeric ID is refused.
                if (mObjResult != null && mObjServiceBill != null && mObjServiceBill.TaxPayerID == mObjResult.CompanyID && mObjServiceBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Company)
                {
                    ServiceBillViewModel mObjModel = new ServiceBillViewModel();
                    mObjModel.TaxPayerID = mObjResult.CompanyID.GetValueOrDefault();
                    mObjModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    mObjModel.TaxPayerRIN = mObjResult.CompanyRIN;
                    mObjModel.TaxPayerName = mObjResult.CompanyName;
                    mObjModel.TaxPayerAddress = mObjResult.ContactAddress;
                    mObjModel.Notes = mObjServiceBill.Notes;
                    mObjModel.ServiceBillID = sbid.GetValueOrDefault();
                    mObjModel.SettlementDuedate = mObjServiceBill.SettlementDueDate.GetValueOrDefault();
                    // A null settlement due date or bill date becomes DateTime's default value
                    // through GetValueOrDefault rather than throwing.
                    mObjModel.ServiceBillDate = mObjServiceBill.ServiceBillDate.GetValueOrDefault();

                    IList<ServiceBill_MDAService> mLstSBS = new List<ServiceBill_MDAService>();
                    IList<ServiceBill_MDAServiceItem> mLstSBI = new List<ServiceBill_MDAServiceItem>();

                    // BL_GetMDAServices returns the bill's stored mapping rows; the related
                    // MDA_Services record supplies code, name and tax year, so the name is rebuilt
                    // in the same "code - name" form as AddServiceBill.
                    IList<MAP_ServiceBill_MDAService> mLstMSBM = mObjBLServiceBill.BL_GetMDAServices(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                    foreach (MAP_ServiceBill_MDAService mObjMSBM in mLstMSBM)
                    {
                        ServiceBill_MDAService mObjSBS = new ServiceBill_MDAService();
                        mObjSBS.RowID = mLstSBS.Count + 1;
                        // TablePKID keeps the mapping's SBSID, which the POST uses as the key to
                        // update or delete this service.
                        mObjSBS.TablePKID = mObjMSBM.SBSID;
                        mObjSBS.MDAServiceID = mObjMSBM.MDAServiceID.GetValueOrDefault();
                        // The service amount comes from the stored mapping row, not from
                        // recomputing its items, so the draft shows what was saved.
                        mObjSBS.ServiceAmount = mObjMSBM.ServiceAmount.GetValueOrDefault();
                        mObjSBS.MDAServiceName = mObjMSBM.MDA_Services.MDAServiceCode + " - " + mObjMSBM.MDA_Services.MDAServiceName;
                        mObjSBS.TaxYear = mObjMSBM.MDA_Services.TaxYear.GetValueOrDefault();
                        mObjSBS.intTrack = EnumList.Track.Update;
                        mLstSBS.Add(mObjSBS);


                        // Items are loaded per mapping by its SBSID; RowIDs are counted from the
                        // list sizes, so items link to their service through MDAService_RowID the
                        // same way as in a new bill.
                        IList<MAP_ServiceBill_MDAServiceItem> mLstMSBMI = mObjBLServiceBill.BL_GetServiceBillItems(mObjMSBM.SBSID);
                        foreach (MAP_ServiceBill_MDAServiceItem mObjMSBMI in mLstMSBMI)
                        {
                            // The current MDA service item definition supplies the name, reference
                            // number, computation ID and computation name, while the amounts and
                            // percentage come from the stored bill item, so the billed amounts
                            // shown are the saved ones.
                            usp_GetMDAServiceItemList_Result mObjMDAServiceItemResult = mObjBLMDAServiceItem.BL_GetMDAServiceItemDetails(new MDA_Service_Items() { intStatus = (int)EnumList.Track.Update, MDAServiceItemID = mObjMSBMI.MDAServiceItemID.GetValueOrDefault() });
                            ServiceBill_MDAServiceItem mObjSBSI = new ServiceBill_MDAServiceItem();
                            mObjSBSI.RowID = mLstSBI.Count + 1;
                            mObjSBSI.MDAService_RowID = mObjSBS.RowID;
                            mObjSBSI.TablePKID = mObjMSBMI.SBSIID;
                            mObjSBSI.MDAServiceItemID = mObjMSBMI.MDAServiceItemID.GetValueOrDefault();
                            mObjSBSI.MDAServiceItemName = mObjMDAServiceItemResult.MDAServiceItemName;
                            mObjSBSI.MDAServiceItemReferenceNo = mObjMDAServiceItemResult.MDAServiceItemReferenceNo;
                            mObjSBSI.ServiceAmount = mObjMSBMI.ServiceAmount.GetValueOrDefault();
                            mObjSBSI.ServiceBaseAmount = mObjMSBMI.ServiceBaseAmount.GetValueOrDefault();
                            mObjSBSI.ComputationID = mObjMDAServiceItemResult.ComputationID.GetValueOrDefault();
                            mObjSBSI.ComputationName = mObjMDAServiceItemResult.ComputationName;
                            mObjSBSI.Percentage = mObjMSBMI.Percentage.GetValueOrDefault();
                            mObjSBSI.intTrack = EnumList.Track.Update;
                            mLstSBI.Add(mObjSBSI);
                        }
                    }
                    // The rebuilt lists replace the session draft, dropping any unsaved draft from
                    // another bill; the POST relies on these TablePKID values to update and delete
                    // the right rows.
                    SessionManager.lstMDAService = mLstSBS;
                    SessionManager.lstMDAServiceItem = mLstSBI;
                    ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        /// <summary>
        /// Saves changes to an existing service bill from the session draft. Before any write it
        /// reloads the bill by the posted ServiceBillID and checks that it belongs to the session
        /// company with the Company type, because that ID comes from the form. It then updates the
        /// bill header and walks every draft service row, inserting, deleting or updating by
        /// intTrack, all inside one TransactionScope.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditServiceBill(ServiceBillViewModel pObjServiceBillModel)
        {
            if (ModelState.IsValid == false)
            {
                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                return View(pObjServiceBillModel);
            }
            else
            {
                usp_GetServiceBillList_Result mObjExistingServiceBill = new BLServiceBill().BL_GetServiceBillDetails(new ServiceBill() { ServiceBillID = pObjServiceBillModel.ServiceBillID, IntStatus = (int)EnumList.Track.Update });
                // A non-positive session ID, a missing bill or a bill owned by another taxpayer or
                // type redirects to Dashboard with nothing written, before the transaction starts.
                if (SessionManager.TaxPayerID <= 0 || mObjExistingServiceBill == null || mObjExistingServiceBill.TaxPayerID != SessionManager.TaxPayerID || mObjExistingServiceBill.TaxPayerTypeID != (int)EnumList.TaxPayerType.Company)
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
                pObjServiceBillModel.TaxPayerID = SessionManager.TaxPayerID;
                pObjServiceBillModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;

                // As in the add flow, all writes below commit only at ts.Complete(); the early
                // return for an empty draft and the failure branches leave the scope uncommitted.
                using (TransactionScope ts = new TransactionScope())
                {
                    IList<ServiceBill_MDAServiceItem> mLstSBI = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();
                    IList<ServiceBill_MDAService> mLstSBS = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();
                    int mintMDAService = mLstSBS.Where(t => t.intTrack != EnumList.Track.Delete).Count();

                    if (mintMDAService == 0)
                    {
                        ViewBag.Message = "Please Add Atleast One MDA Service";
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        return View(pObjServiceBillModel);
                    }

                    BLServiceBill serbl = new BLServiceBill();
                    // Only the ID, amount, notes, settlement due date and modification fields are
                    // set on this object; taxpayer, type, status and creation fields stay at their
                    // defaults here. The amount is again the sum of items not flagged Delete, so
                    // stored items of 1500 and 3000 plus a new item of 2000 give 6500.
                    ServiceBill mObjServiceBill = new ServiceBill()
                    {
                        ServiceBillID = pObjServiceBillModel.ServiceBillID,
                        ServiceBillAmount = mLstSBI.Count > 0 ? mLstSBI.Where(t => t.intTrack != EnumList.Track.Delete).Sum(t => t.ServiceAmount) : 0,
                        Notes = pObjServiceBillModel.Notes,
                        SettlementDueDate = pObjServiceBillModel.SettlementDuedate,

                        ModifiedBy = SessionManager.UserID,
                        ModifiedDate = CommUtil.GetCurrentDateTime()
                    };
                    try
                    {
                        FuncResponse<ServiceBill> result = serbl.BL_InsertUpdateServiceBill(mObjServiceBill);
                        if (result.Success)
                        {
                            #region Update MDA Service and Items
                            // Unlike the add flow, all draft services are walked, including
                            // deleted ones, because each intTrack value leads to a different
                            // write: Add inserts a mapping and its items, Delete removes the
                            // mapping by TablePKID, and Update rewrites the mapping and its items
                            // by their keys. A row with any other intTrack value matches none of
                            // the branches and is left as it is.
                            foreach (ServiceBill_MDAService mObjSBS in mLstSBS)
                            {
                                // Services flagged Track.Add follow the same insert path as
                                // AddServiceBill, under the ServiceBillID returned by the header
                                // update.
                                if (mObjSBS.intTrack == EnumList.Track.Add)
                                {
                                    MAP_ServiceBill_MDAService mObjMSBM = new MAP_ServiceBill_MDAService()
                                    {
                                        ServiceBillID = result.AdditionalData.ServiceBillID,
                                        MDAServiceID = mObjSBS.MDAServiceID,
                                        ServiceAmount = mObjSBS.ServiceAmount,
                                        ServiceBillYear = mObjSBS.TaxYear,
                                        CreatedBy = SessionManager.UserID,
                                        CreatedDate = CommUtil.GetCurrentDateTime()
                                    };

                                    FuncResponse<MAP_ServiceBill_MDAService> resultMSBM = serbl.BL_InsertUpdateMDAService(mObjMSBM);
                                    if (resultMSBM.Success)
                                    {
                                        #region Insert / Update MDA Service Item
                                        IList<MAP_ServiceBill_MDAServiceItem> mLstMSBMI = new List<MAP_ServiceBill_MDAServiceItem>();

                                        foreach (ServiceBill_MDAServiceItem mObjSBSI in mLstSBI.Where(t => t.MDAService_RowID == mObjSBS.RowID))
                                        {
                                            MAP_ServiceBill_MDAServiceItem mObjMSBMI = new MAP_ServiceBill_MDAServiceItem()
                                            {
                                                SBSID = resultMSBM.AdditionalData.SBSID,
                                                MDAServiceItemID = mObjSBSI.MDAServiceItemID,
                                                ServiceBaseAmount = mObjSBSI.ServiceBaseAmount,
                                                ServiceAmount = mObjSBSI.ServiceAmount,
                                                Percentage = mObjSBSI.Percentage,
                                                PaymentStatusID = (int)EnumList.PaymentStatus.Pending,

                                                CreatedBy = SessionManager.UserID,
                                                CreatedDate = CommUtil.GetCurrentDateTime()
                                            };
                                            mLstMSBMI.Add(mObjMSBMI);
                                        }
                                        FuncResponse resultMSBMI = serbl.BL_InsertServiceBillItem(mLstMSBMI);
                                        if (!resultMSBMI.Success)
                                        {
                                            throw resultMSBMI.Exception;
                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        throw resultMSBM.Exception;
                                    }
                                }
                                else if (mObjSBS.intTrack == EnumList.Track.Delete)
                                {
                                    // Only the mapping's key, TablePKID, is passed to
                                    // BL_DeleteMDAService; a failed response is thrown so the
                                    // catch block rolls back the whole edit.
                                    FuncResponse mObjFuncResponseMDAService = serbl.BL_DeleteMDAService(mObjSBS.TablePKID);
                                    if (!mObjFuncResponseMDAService.Success)
                                    {
                                        throw mObjFuncResponseMDAService.Exception;
                                    }
                                }
                                else if (mObjSBS.intTrack == EnumList.Track.Update)
                                {
                                    // SBSID set to TablePKID identifies the existing mapping row
                                    // to update; ServiceAmount is the draft's value, so changes
                                    // made to the draft are what gets stored.
                                    MAP_ServiceBill_MDAService mObjMSBM = new MAP_ServiceBill_MDAService()
                                    {
                                        SBSID = mObjSBS.TablePKID,
                                        ServiceBillID = result.AdditionalData.ServiceBillID,
                                        MDAServiceID = mObjSBS.MDAServiceID,
                                        ServiceAmount = mObjSBS.ServiceAmount,
                                        ServiceBillYear = mObjSBS.TaxYear,
                                        ModifiedBy = SessionManager.UserID,
                                        ModifiedDate = CommUtil.GetCurrentDateTime()
                                    };

                                    FuncResponse<MAP_ServiceBill_MDAService> resultMSBM = serbl.BL_InsertUpdateMDAService(mObjMSBM);
                                    if (resultMSBM.Success)
                                    {
                                        #region Insert / Update MDA Service Item
                                        IList<MAP_ServiceBill_MDAServiceItem> mLstMSBMI = new List<MAP_ServiceBill_MDAServiceItem>();

                                        foreach (ServiceBill_MDAServiceItem mObjSBSI in mLstSBI.Where(t => t.MDAService_RowID == mObjSBS.RowID))
                                        {
                                            // Each item of this service is sent with SBSIID set to
                                            // its TablePKID and with the mapping's SBSID, through
                                            // the same BL_InsertServiceBillItem call used for new
                                            // items; payment status is set to Pending on every
                                            // update.
                                            MAP_ServiceBill_MDAServiceItem mObjMSBMI = new MAP_ServiceBill_MDAServiceItem()
                                            {
                                                SBSIID = mObjSBSI.TablePKID,
                                                SBSID = resultMSBM.AdditionalData.SBSID,
                                                MDAServiceItemID = mObjSBSI.MDAServiceItemID,
                                                ServiceBaseAmount = mObjSBSI.ServiceBaseAmount,
                                                ServiceAmount = mObjSBSI.ServiceAmount,
                                                Percentage = mObjSBSI.Percentage,
                                                PaymentStatusID = (int)EnumList.PaymentStatus.Pending,
                                                ModifiedBy = SessionManager.UserID,
                                                ModifiedDate = CommUtil.GetCurrentDateTime()
                                            };

                                            mLstMSBMI.Add(mObjMSBMI);
                                        }
                                        FuncResponse resultMSBMI = serbl.BL_InsertServiceBillItem(mLstMSBMI);
                                        if (!resultMSBMI.Success)
                                        {
                                            throw resultMSBMI.Exception;
                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        throw resultMSBM.Exception;
                                    }
                                }
                            }
                            #endregion

                            #region Notification

                            // The notification repeats the add flow's logic, reading the bill and
                            // company back by ID; as there, it runs before ts.Complete(), so an
                            // exception in it rolls back the edit.
                            if (GlobalDefaultValues.SendNotification)
                            {
                                //Email
                                usp_GetServiceBillList_Result serviceBillDetails = serbl.BL_GetServiceBillDetails(new ServiceBill() { ServiceBillID = result.AdditionalData.ServiceBillID, IntStatus = (int)EnumList.Track.Update });
                                usp_GetCompanyList_Result companyDetails = new BLCompany().BL_GetCompanyDetails(new Company() { CompanyID = pObjServiceBillModel.TaxPayerID, intStatus = (int)EnumList.Status.Active });
                                IList<usp_GetServiceBill_MDAServiceList_Result> mdaService = serbl.BL_GetMDAServiceList(serviceBillDetails.ServiceBillID.GetValueOrDefault());
                                string ruleNames = string.Join(",", mdaService.Select(t => t.MDAServiceName).ToArray());
                                if (companyDetails != null && serviceBillDetails != null)
                                {
                                    EmailDetails emailDetails = new EmailDetails()
                                    {
                                        TaxPayerTypeID = companyDetails.TaxPayerTypeID.GetValueOrDefault(),
                                        TaxPayerTypeName = companyDetails.TaxPayerTypeName,
                                        TaxPayerID = companyDetails.CompanyID.GetValueOrDefault(),
                                        TaxPayerName = companyDetails.CompanyName,
                                        TaxPayerRIN = companyDetails.CompanyRIN,
                                        TaxPayerMobileNumber = companyDetails.MobileNumber1,
                                        TaxPayerEmail = companyDetails.EmailAddress1,
                                        BillRefNo = serviceBillDetails.ServiceBillRefNo,
                                        BillAmount = CommUtil.GetFormatedCurrency(serviceBillDetails.ServiceBillAmount),
                                        BillTypeName = "Service Bill",
                                        LoggedInUserID = SessionManager.UserID,
                                        RuleNames = ruleNames
                                    };
                                    if (!string.IsNullOrWhiteSpace(companyDetails.EmailAddress1))
                                    {
                                        BLEmailHandler.BL_BillGenerated(emailDetails);
                                    }
                                    if (!string.IsNullOrWhiteSpace(companyDetails.MobileNumber1))
                                    {
                                        UtilityController.BL_BillGenerated(emailDetails);
                                    }

                                }

                            }
                            #endregion

                            // Commit point for the edit: the header update and every mapping and
                            // item write become permanent together.
                            ts.Complete();
                            FlashMessage.Info(result.Message);



                            return RedirectToAction("Details", "CorporatePanel", new { taxpayerid = pObjServiceBillModel.TaxPayerID, taxpayerrin = pObjServiceBillModel.TaxPayerRIN });
                        }
                        else
                        {
                            ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                            ViewBag.Message = result.Message;
                            // On a reported failure the ambient transaction is rolled back, which
                            // also undoes nothing yet written here, since the header update is the
                            // call that failed; the draft stays in the session for another
                            // attempt.
                            Transaction.Current.Rollback();
                            return View(pObjServiceBillModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        ViewBag.Message = "Error occurred while saving service bill";
                        Transaction.Current.Rollback();
                        return View(pObjServiceBillModel);
                    }
                }
            }
        }

        /// <summary>
        /// Shows one bill of the session company. The billrefno prefix chooses the kind: "AB" loads
        /// an assessment with its rules, items, rule-based settlements, adjustments, late charges,
        /// settlement methods and settlements, and "SB" loads a service bill with the matching
        /// service-bill lists. Any other prefix, a non-positive billid, a missing company or a bill
        /// owned by another taxpayer or taxpayer type redirects to Dashboard.
        /// </summary>
        public ActionResult BillDetail(int? billid, string billrefno)
        {

            if (SessionManager.TaxPayerID > 0 && billid.GetValueOrDefault() > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjCompany = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);
                if (mObjCompany != null)
                {
                    // StartsWith is case-sensitive, so "AB-0001" takes this branch while "ab-0001"
                    // falls through to the final redirect. billid selects the row; the prefix only
                    // selects whether it is read as an assessment or a service bill.
                    if (billrefno.StartsWith("AB"))
                    {
                        #region Assessment Bill

                        BLAssessment mObjBLAssessment = new BLAssessment();
                        BLAssessmentItem mObjBLAssessmentItem = new BLAssessmentItem();


                        usp_GetAssessmentList_Result mObjAssessment = mObjBLAssessment.BL_GetAssessmentDetails(new Assessment() { AssessmentID = billid.GetValueOrDefault(), IntStatus = (int)EnumList.Track.Update });
                        // Ownership rule: the assessment must carry the session company's ID and
                        // the Company type, otherwise the user goes to Dashboard.
                        if (mObjAssessment != null && mObjAssessment.TaxPayerID == mObjCompany.CompanyID && mObjAssessment.TaxPayerTypeID == (int)EnumList.TaxPayerType.Company)
                        {
                            IList<usp_GetAssessment_AssessmentRuleList_Result> mObjAssessmentRules = mObjBLAssessment.BL_GetAssessmentRules(mObjAssessment.AssessmentID.GetValueOrDefault());
                            IList<usp_GetAssessmentRuleItemList_Result> mObjAssessmentItems = mObjBLAssessment.BL_GetAssessmentRuleItem(mObjAssessment.AssessmentID.GetValueOrDefault());
                            IList<usp_GetAssessmentRuleBasedSettlement_Result> mObjAssessmentSettlement = mObjBLAssessment.BL_GetAssessmentRuleBasedSettlement(mObjAssessment.AssessmentID.GetValueOrDefault());
                            IList<usp_GetAssessmentAdjustmentList_Result> mObjAssessmentAdjustment = mObjBLAssessment.BL_GetAssessmentAdjustment(mObjAssessment.AssessmentID.GetValueOrDefault());
                            IList<usp_GetAssessmentLateChargeList_Result> mObjAssessmentLateCharge = mObjBLAssessment.BL_GetAssessmentLateCharge(mObjAssessment.AssessmentID.GetValueOrDefault());
                            // Settlement methods come back as DropDownListResult rows and are
                            // wrapped below in a SelectList that uses their id and text properties
                            // as value and label.
                            IList<DropDownListResult> mObjSettlementMethod = mObjBLAssessment.BL_GetSettlementMethodAssessmentRuleBased(mObjAssessment.AssessmentID.GetValueOrDefault());
                            // Settlements are searched by this AssessmentID with ServiceBillID set
                            // to -1; the service-bill branch below sets AssessmentID to -1
                            // instead.
                            IList<usp_GetSettlementList_Result> mObjSettlementList = new BLSettlement().BL_GetSettlementList(new Settlement() { ServiceBillID = -1, AssessmentID = mObjAssessment.AssessmentID.GetValueOrDefault() });
                            ViewBag.SettlementMethodList = new SelectList(mObjSettlementMethod, "id", "text");
                            ViewBag.MAPAssessmentRules = mObjAssessmentRules;
                            ViewBag.AssessmentItems = mObjAssessmentItems;
                            ViewBag.AssessmentRuleSettlement = mObjAssessmentSettlement;
                            ViewBag.SettlementList = mObjSettlementList;
                            ViewBag.AdjustmentList = mObjAssessmentAdjustment;
                            ViewBag.LateChargeList = mObjAssessmentLateCharge;

                            // The view name is given explicitly because the action name BillDetail
                            // differs from the views AssessmentBillDetail and ServiceBillDetail.
                            return View("AssessmentBillDetail", mObjAssessment);
                        }
                        else
                        {
                            return RedirectToAction("Dashboard", "CorporatePanel");
                        }

                        #endregion
                    }
                    else if (billrefno.StartsWith("SB"))
                    {
                        #region Service Bill

                        BLMDAService mObjBLMDAService = new BLMDAService();
                        BLMDAServiceItem mObjBLMDAServiceItem = new BLMDAServiceItem();
                        BLServiceBill mObjBLServiceBill = new BLServiceBill();

                        usp_GetServiceBillList_Result mObjServiceBill = mObjBLServiceBill.BL_GetServiceBillDetails(new ServiceBill() { ServiceBillID = billid.GetValueOrDefault(), IntStatus = (int)EnumList.Track.Update });
                        // Same ownership rule for service bills: matching TaxPayerID and the
                        // Company type, otherwise Dashboard.
                        if (mObjServiceBill != null && mObjServiceBill.TaxPayerID == mObjCompany.CompanyID && mObjServiceBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Company)
                        {
                            //BindItems
                            IList<usp_GetServiceBill_MDAServiceList_Result> mObjMDAService = mObjBLServiceBill.BL_GetMDAServiceList(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetServiceBillItemList_Result> mObjMDAServiceItem = mObjBLServiceBill.BL_GetServiceBillItem(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetMDAServiceBasedSettlement_Result> mObjMAPServiceItemSettlement = mObjBLServiceBill.BL_GetMDAServiceBasedSettlement(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetServiceBillAdjustmentList_Result> mObjMAPServiceItemAdjustment = mObjBLServiceBill.BL_GetServiceBillAdjustment(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetServiceBillLateChargeList_Result> mObjMAPServiceItemLateCharge = mObjBLServiceBill.BL_GetServiceBillLateCharge(mObjServiceBill.ServiceBillID.GetValueOrDefault());


                            IList<DropDownListResult> mObjSettlementMethod = mObjBLServiceBill.BL_GetSettlementMethodMDAServiceBased(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetSettlementList_Result> mObjSettlementList = new BLSettlement().BL_GetSettlementList(new Settlement() { AssessmentID = -1, ServiceBillID = mObjServiceBill.ServiceBillID.GetValueOrDefault() });
                            ViewBag.SettlementMethodList = new SelectList(mObjSettlementMethod, "id", "text");
                            ViewBag.MAPServiceBillRules = mObjMDAService;
                            ViewBag.ServiceBillItems = mObjMDAServiceItem;
                            ViewBag.ServiceBillRuleSettlement = mObjMAPServiceItemSettlement;
                            ViewBag.SettlementList = mObjSettlementList;
                            ViewBag.AdjustmentList = mObjMAPServiceItemAdjustment;
                            ViewBag.LateChargeList = mObjMAPServiceItemLateCharge;

                            return View("ServiceBillDetail", mObjServiceBill);
                        }
                        else
                        {
                            return RedirectToAction("Dashboard", "CorporatePanel");
                        }

                        #endregion                       
                    }
                    else
                    {
                        // A reference without either prefix is never looked up; the user goes
                        // straight to Dashboard.
                        return RedirectToAction("Dashboard", "CorporatePanel");
                    }
                }
                else
                {
                    return RedirectToAction("Dashboard", "CorporatePanel");
                }
            }
            else
            {
                return RedirectToAction("Dashboard", "CorporatePanel");
            }
        }




        /// <summary>
        /// Renders a bill of the session company as a PDF. The same prefix and ownership rules as
        /// BillDetail pick and check an assessment or a service bill. An HTML bullet summary of
        /// rules or services is built, Bill.rdlc is filled with sixteen named parameters and the
        /// adjustment and late-charge lists, and the PDF is written under
        /// GlobalDefaultValues.DocumentLocation + "/Bills/", e-mailed as an attachment and returned
        /// to the browser from that file. Rendering, file writing and e-mail happen on each
        /// successful call.
        /// </summary>
        public ActionResult GenerateBill(int? billid, string billrefno)
        {
            if (SessionManager.TaxPayerID > 0 && billid.GetValueOrDefault() > 0)
            {
                Company mObjSearchModel = new Company();
                mObjSearchModel.CompanyID = SessionManager.TaxPayerID;
                mObjSearchModel.intStatus = (int)EnumList.Status.Active;

                BLCompany mObjBLCompany = new BLCompany();
                usp_GetCompanyList_Result mObjCompany = mObjBLCompany.BL_GetCompanyDetails(mObjSearchModel);
                if (mObjCompany != null)
                {
                    if (billrefno.StartsWith("AB"))
                    {
                        #region Assessment Bill

                        BLAssessment mObjBLAssessment = new BLAssessment();

                        usp_GetAssessmentList_Result mObjAssessment = mObjBLAssessment.BL_GetAssessmentDetails(new Assessment() { AssessmentID = billid.GetValueOrDefault(), IntStatus = (int)EnumList.Track.Update });
                        if (mObjAssessment != null && mObjAssessment.TaxPayerID == mObjCompany.CompanyID && mObjAssessment.TaxPayerTypeID == (int)EnumList.TaxPayerType.Company)
                        {

                            IList<usp_GetAssessment_AssessmentRuleList_Result> mObjAssessmentRules = mObjBLAssessment.BL_GetAssessmentRules(mObjAssessment.AssessmentID.GetValueOrDefault());
                            IList<usp_GetAssessmentAdjustmentList_Result> mObjAssessmentAdjustment = mObjBLAssessment.BL_GetAssessmentAdjustment(mObjAssessment.AssessmentID.GetValueOrDefault());
                            IList<usp_GetAssessmentLateChargeList_Result> mObjAssessmentLateCharge = mObjBLAssessment.BL_GetAssessmentLateCharge(mObjAssessment.AssessmentID.GetValueOrDefault());
                            // The tax year printed is the server's current year at render time,
                            // not a year read from the assessment.
                            int taxYear = DateTime.Now.Year;
                            string taxYear1 = taxYear.ToString();

                            #region Build Service Desc
                            // rptBillSummary receives HTML: a <ul> with one <li> per rule holding
                            // its name, " - " and its amount passed through
                            // CommUtil.GetFormatedCurrency.
                            StringBuilder sbServiceDesc = new StringBuilder();
                            sbServiceDesc.Append("<ul>");
                            foreach (usp_GetAssessment_AssessmentRuleList_Result MSBR in mObjAssessmentRules)
                            {
                                sbServiceDesc.Append("<li>");
                                sbServiceDesc.Append(MSBR.AssessmentRuleName);
                                sbServiceDesc.Append(" - ");
                                sbServiceDesc.Append(CommUtil.GetFormatedCurrency(MSBR.AssessmentRuleAmount));
                                sbServiceDesc.Append("</li>");
                            }
                            sbServiceDesc.Append("</ul>");
                            #endregion

                            // EnableExternalImages and EnableHyperlinks let the report use images
                            // and links from outside the report definition; ReportPath is resolved
                            // against the application root with Server.MapPath.
                            LocalReport rpt = new LocalReport();
                            rpt.EnableExternalImages = true;
                            rpt.EnableHyperlinks = true;
                            rpt.ReportPath = Server.MapPath("~/RDLC/Bill.rdlc");
                            rpt.Refresh();
                            // The data sources are cleared before the parameters are set, so only
                            // the two lists added below feed the report.
                            rpt.DataSources.Clear();
                            // The array size must equal the number of parameters filled, 16 for
                            // indexes 0 to 15; an unfilled slot would reach SetParameters as a
                            // null entry. Each name must match a parameter declared in Bill.rdlc.
                            ReportParameter[] mObjReportParameter = new ReportParameter[16];

                            mObjReportParameter[0] = new ReportParameter("rptTaxYear", taxYear1);
                            // rptBillType is "1" in this branch and "2" in the service-bill
                            // branch; this code only passes the value on to the report.
                            mObjReportParameter[1] = new ReportParameter("rptBillType", "1");
                            mObjReportParameter[2] = new ReportParameter("rptReferenceNumber", mObjAssessment.AssessmentRefNo);
                            mObjReportParameter[3] = new ReportParameter("rptTaxPayerRIN", mObjCompany.CompanyRIN);
                            mObjReportParameter[4] = new ReportParameter("rptTaxPayerName", mObjCompany.CompanyName);
                            mObjReportParameter[5] = new ReportParameter("rptTaxPayerNumber", mObjCompany.MobileNumber1);
                            mObjReportParameter[6] = new ReportParameter("rptTaxPayerContactAddress", mObjCompany.ContactAddress);
                            mObjReportParameter[7] = new ReportParameter("rptBillSummary", sbServiceDesc.ToString());
                            mObjReportParameter[8] = new ReportParameter("rptBillNotes", mObjAssessment.AssessmentNotes);
                            mObjReportParameter[9] = new ReportParameter("rptBillDate", CommUtil.GetFormatedFullDate(mObjAssessment.AssessmentDate));
                            mObjReportParameter[10] = new ReportParameter("rptBillStatus", mObjAssessment.SettlementStatusName);
                            mObjReportParameter[11] = new ReportParameter("rptBillAmount", CommUtil.GetFormatedCurrency(mObjAssessment.AssessmentAmount));
                            mObjReportParameter[12] = new ReportParameter("rptBillPaidAmount", CommUtil.GetFormatedCurrency(mObjAssessment.SettlementAmount));
                            // Amount due is the bill amount minus the settled amount, with a null
                            // settlement counted as 0: an assessment of 10000 with 4000 settled
                            // prints 6000 due, and with no settlement it prints 10000.
                            mObjReportParameter[13] = new ReportParameter("rptBillAmountDue", CommUtil.GetFormatedCurrency(mObjAssessment.AssessmentAmount - mObjAssessment.SettlementAmount.GetValueOrDefault()));
                            mObjReportParameter[14] = new ReportParameter("rptBillDueDate", CommUtil.GetFormatedFullDate(mObjAssessment.SettlementDueDate));

                            mObjReportParameter[15] = new ReportParameter("rptAgencyName", mObjAssessment.ReportingAgencyName);

                            // Parameters are set before the data sources are added; the names
                            // dsAdjustment and dsLateCharge must match the dataset names in
                            // Bill.rdlc for those lists to appear in the PDF.
                            rpt.SetParameters(mObjReportParameter);
                            rpt.Refresh();


                            ReportDataSource dsAdjustment = new ReportDataSource("dsAdjustment", mObjAssessmentAdjustment);
                            ReportDataSource dsLateCharge = new ReportDataSource("dsLateCharge", mObjAssessmentLateCharge);
                            rpt.DataSources.Add(dsAdjustment);
                            rpt.DataSources.Add(dsLateCharge);
                            rpt.Refresh();



                            #region Build and Save File in Traks
                            // The folder is created on first use; Directory.CreateDirectory also
                            // creates any missing parent folders of the path.
                            string folderpath = "/Bills/";
                            // The file name joins a time stamp in the pattern ddMMyyyymmss (day,
                            // month, four-digit year, minutes, seconds), an underscore, the
                            // reference number and ".pdf". Two renders producing the same stamp
                            // get the same name, and the delete below lets the newer one replace
                            // the older.
                            string filename = DateTime.Now.ToString("ddMMyyyymmss_") + mObjAssessment.AssessmentRefNo + ".pdf";
                            string location = GlobalDefaultValues.DocumentLocation + folderpath + filename;
                            if (!Directory.Exists(GlobalDefaultValues.DocumentLocation + folderpath))
                            {
                                Directory.CreateDirectory(GlobalDefaultValues.DocumentLocation + folderpath);
                            }
                            if (System.IO.File.Exists(location)) System.IO.File.Delete(location);
                            // Render("PDF") returns the whole document as a byte array, written in
                            // one call; the same path is then used for the e-mail attachment and
                            // the download.
                            System.IO.File.WriteAllBytes(location, rpt.Render("PDF"));
                            #endregion

                            string mstrSubject = string.Format("Assessment Bill Generated : {0}", mObjAssessment.AssessmentRefNo);
                            // Attachments are passed to SendEmail in an ArrayList of
                            // System.Net.Mail.Attachment objects; both address arguments are
                            // GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, and the company's own
                            // e-mail address is not passed here.
                            ArrayList arrAttachment = new ArrayList();
                            arrAttachment.Add(new Attachment(location));
                            EmailHandler.SendEmail(GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, mstrSubject, false, "", arrAttachment);

                            // File(path, contentType) sends the saved file from disk to the
                            // browser as application/pdf.
                            return File(location, "application/pdf");
                        }
                        else
                        {
                            return RedirectToAction("Dashboard", "CorporatePanel");
                        }

                        #endregion
                    }
                    else if (billrefno.StartsWith("SB"))
                    {
                        #region Service Bill
                        BLMDAService mObjBLMDAService = new BLMDAService();
                        BLMDAServiceItem mObjBLMDAServiceItem = new BLMDAServiceItem();
                        BLServiceBill mObjBLServiceBill = new BLServiceBill();
                        usp_GetServiceBillList_Result mObjServiceBill = mObjBLServiceBill.BL_GetServiceBillDetails(new ServiceBill() { ServiceBillID = billid.GetValueOrDefault(), IntStatus = (int)EnumList.Track.Update });
                        if (mObjServiceBill != null && mObjServiceBill.TaxPayerID == mObjCompany.CompanyID && mObjServiceBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Company)
                        {

                            #region Build Service Desc
                            // The service-bill branch mirrors the assessment branch: the summary
                            // lists each MDA service with its formatted amount, and the same
                            // Bill.rdlc, folder and e-mail steps follow with the service bill's
                            // reference number, notes, dates and amounts.
                            IList<usp_GetServiceBill_MDAServiceList_Result> mObjMDAService = mObjBLServiceBill.BL_GetMDAServiceList(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetServiceBillAdjustmentList_Result> mObjMAPServiceItemAdjustment = mObjBLServiceBill.BL_GetServiceBillAdjustment(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            IList<usp_GetServiceBillLateChargeList_Result> mObjMAPServiceItemLateCharge = mObjBLServiceBill.BL_GetServiceBillLateCharge(mObjServiceBill.ServiceBillID.GetValueOrDefault());
                            int taxYear = DateTime.Now.Year;
                            string taxYear1 = taxYear.ToString();
                            StringBuilder sbServiceDesc = new StringBuilder();
                            sbServiceDesc.Append("<ul>");
                            foreach (usp_GetServiceBill_MDAServiceList_Result MAPSB in mObjMDAService)
                            {
                                sbServiceDesc.Append("<li>");
                                sbServiceDesc.Append(MAPSB.MDAServiceName);
                                sbServiceDesc.Append(" - ");
                                sbServiceDesc.Append(CommUtil.GetFormatedCurrency(MAPSB.ServiceAmount));
                                sbServiceDesc.Append("</li>");
                            }
                            sbServiceDesc.Append("</ul>");

                            #endregion

                            #region Build and Save File in Traks
                            LocalReport rpt = new LocalReport();
                            rpt.EnableExternalImages = true;
                            rpt.EnableHyperlinks = true;
                            rpt.ReportPath = Server.MapPath("~/RDLC/Bill.rdlc");
                            rpt.Refresh();
                            rpt.DataSources.Clear();
                            ReportParameter[] mObjReportParameter = new ReportParameter[16];

                            mObjReportParameter[0] = new ReportParameter("rptTaxYear", taxYear1);
                            mObjReportParameter[1] = new ReportParameter("rptBillType", "2");
                            mObjReportParameter[2] = new ReportParameter("rptReferenceNumber", mObjServiceBill.ServiceBillRefNo);
                            mObjReportParameter[3] = new ReportParameter("rptTaxPayerRIN", mObjCompany.CompanyRIN);
                            mObjReportParameter[4] = new ReportParameter("rptTaxPayerName", mObjCompany.CompanyName);
                            mObjReportParameter[5] = new ReportParameter("rptTaxPayerNumber", mObjCompany.MobileNumber1);
                            mObjReportParameter[6] = new ReportParameter("rptTaxPayerContactAddress", mObjCompany.ContactAddress);
                            mObjReportParameter[7] = new ReportParameter("rptBillSummary", sbServiceDesc.ToString());
                            mObjReportParameter[8] = new ReportParameter("rptBillNotes", mObjServiceBill.Notes);
                            mObjReportParameter[9] = new ReportParameter("rptBillDate", CommUtil.GetFormatedFullDate(mObjServiceBill.ServiceBillDate));
                            mObjReportParameter[10] = new ReportParameter("rptBillStatus", mObjServiceBill.SettlementStatusName);
                            mObjReportParameter[11] = new ReportParameter("rptBillAmount", CommUtil.GetFormatedCurrency(mObjServiceBill.ServiceBillAmount));
                            mObjReportParameter[12] = new ReportParameter("rptBillPaidAmount", CommUtil.GetFormatedCurrency(mObjServiceBill.SettlementAmount));
                            // Amount due again subtracts the settled amount with null counted as
                            // 0, so a service bill of 6500 with nothing settled shows 6500 due.
                            mObjReportParameter[13] = new ReportParameter("rptBillAmountDue", CommUtil.GetFormatedCurrency(mObjServiceBill.ServiceBillAmount - mObjServiceBill.SettlementAmount.GetValueOrDefault()));
                            mObjReportParameter[14] = new ReportParameter("rptBillDueDate", CommUtil.GetFormatedFullDate(mObjServiceBill.SettlementDueDate));

                            mObjReportParameter[15] = new ReportParameter("rptAgencyName", mObjServiceBill.ReportingAgencyName);

                            rpt.SetParameters(mObjReportParameter);
                            rpt.Refresh();


                            ReportDataSource dsAdjustment = new ReportDataSource("dsAdjustment", mObjMAPServiceItemAdjustment);
                            ReportDataSource dsLateCharge = new ReportDataSource("dsLateCharge", mObjMAPServiceItemLateCharge);
                            rpt.DataSources.Add(dsAdjustment);
                            rpt.DataSources.Add(dsLateCharge);
                            rpt.Refresh();

                            string folderpath = "/Bills/";
                            // Same naming rule as the assessment branch: time stamp, underscore,
                            // ServiceBillRefNo and ".pdf".
                            string filename = DateTime.Now.ToString("ddMMyyyymmss_") + mObjServiceBill.ServiceBillRefNo + ".pdf";
                            string location = GlobalDefaultValues.DocumentLocation + folderpath + filename;
                            if (!Directory.Exists(GlobalDefaultValues.DocumentLocation + folderpath))
                            {
                                Directory.CreateDirectory(GlobalDefaultValues.DocumentLocation + folderpath);
                            }
                            if (System.IO.File.Exists(location)) System.IO.File.Delete(location);
                            System.IO.File.WriteAllBytes(location, rpt.Render("PDF"));
                            #endregion

                            string mstrSubject = string.Format("Service Bill Generated : {0}", mObjServiceBill.ServiceBillRefNo);
                            ArrayList arrAttachment = new ArrayList();
                            arrAttachment.Add(new Attachment(location));
                            EmailHandler.SendEmail(GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, mstrSubject, false, "", arrAttachment);

                            return File(location, "application/pdf");
                        }
                        else
                        {
                            return RedirectToAction("Dashboard", "CorporatePanel");
                        }

                        #endregion                      
                    }
                    else
                    {
                        return RedirectToAction("Dashboard", "CorporatePanel");
                    }
                }
                else
                {
                    return RedirectToAction("Dashboard", "CorporatePanel");
                }
            }
            else
            {
                return RedirectToAction("Dashboard", "CorporatePanel");
            }
        }


        #endregion


        #region Lists

        /// <summary>
        /// Lists businesses linked to the session taxpayer. Unlike the company pages, the type
        /// comes from SessionManager.TaxPayerTypeID rather than the Company constant, so the list
        /// follows whatever type the session holds.
        /// </summary>
        public ActionResult Business()
        {
            MAP_TaxPayer_Asset mObjSearch = new MAP_TaxPayer_Asset();
            mObjSearch.TaxPayerTypeID = SessionManager.TaxPayerTypeID;
            mObjSearch.TaxPayerID = SessionManager.TaxPayerID;

            BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();
            IList<usp_GetTaxPayerBusinessList_Result> mObjList = mObjBLTaxPayerAsset.BL_GetTaxPayerBusinessList(mObjSearch);
            return View(mObjList);
        }


        /// <summary>
        /// Shows one business when it is linked to the session taxpayer. The business is loaded by
        /// id, its taxpayer-asset mappings are fetched by asset ID and Business type, and the page
        /// is shown only when a mapping has the session's TaxPayerID and TaxPayerTypeID; otherwise,
        /// or for a non-positive id or missing business, the user goes to Dashboard.
        /// </summary>
        public ActionResult BusinessDetail(int? id, string name)
        {
            if (id.GetValueOrDefault() > 0)
            {
                Business mObjBusinessModel = new Business() { BusinessID = id.GetValueOrDefault(), intStatus = (int)EnumList.Track.Update };

                BLBusiness mObjBLBusiness = new BLBusiness();
                usp_GetBusinessListNewTy_Result mObjResult = mObjBLBusiness.BL_GetBusinessDetails(mObjBusinessModel);
                if (mObjResult != null)
                {
                    BusinessViewModel mObjModel = new BusinessViewModel();
                    mObjModel.BusinessID = mObjResult.BusinessID.GetValueOrDefault();
                    mObjModel.BusinessRIN = mObjResult.BusinessRIN;
                    mObjModel.AssetTypeName = mObjResult.AssetTypeName;
                    mObjModel.BusinessTypeName = mObjResult.BusinessTypeName;
                    mObjModel.BusinessName = mObjResult.BusinessName;
                    mObjModel.LGAName = mObjResult.LGAName;
                    mObjModel.BusinessCategoryName = mObjResult.BusinessCategoryName;
                    mObjModel.BusinessSectorName = mObjResult.BusinessSectorName;
                    mObjModel.BusinessSubSectorName = mObjResult.BusinessSubSectorName;
                    mObjModel.BusinessStructureName = mObjResult.BusinessStructureName;
                    mObjModel.BusinessOperationName = mObjResult.BusinessOperationName;
                    mObjModel.SizeName = mObjResult.SizeName;
                    mObjModel.ContactName = mObjResult.ContactName;
                    mObjModel.BusinessAddress = mObjResult.BusinessAddress;
                    mObjModel.BusinessNumber = mObjResult.BusinessNumber;
                    mObjModel.ActiveText = mObjResult.ActiveText;


                    //Bind Asset List
                    MAP_TaxPayer_Asset mObjSearch_Asset = new MAP_TaxPayer_Asset();
                    // The mapping search is by asset, not by taxpayer, so it returns every
                    // taxpayer linked to this business.
                    mObjSearch_Asset.AssetID = mObjBusinessModel.BusinessID;
                    mObjSearch_Asset.AssetTypeID = (int)EnumList.AssetType.Business;
                    BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();

                    IList<usp_GetTaxPayerAssetList_Result> mObjList_Asset = mObjBLTaxPayerAsset.BL_GetTaxPayerAssetList(mObjSearch_Asset);
                    // Any() over the asset's owners: a business mapped to taxpayers 12 and 40 is
                    // shown to a session with TaxPayerID 40 of the matching type and redirects
                    // anyone else. All mappings then go to ViewBag.AssetList, so the page receives
                    // the co-owners too.
                    if (!mObjList_Asset.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "CorporatePanel"); }
                    ViewBag.AssetList = mObjList_Asset;

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Lists buildings linked to the session taxpayer, using the session's taxpayer type in the
        /// same way as the business list.
        /// </summary>
        public ActionResult Building()
        {
            MAP_TaxPayer_Asset mObjSearch = new MAP_TaxPayer_Asset();
            mObjSearch.TaxPayerTypeID = SessionManager.TaxPayerTypeID;
            mObjSearch.TaxPayerID = SessionManager.TaxPayerID;

            BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();
            IList<usp_GetTaxPayerBuildingList_Result> mObjList = mObjBLTaxPayerAsset.BL_GetTaxPayerBuildingList(mObjSearch);
            return View(mObjList);
        }


        /// <summary>
        /// Shows one building under the same ownership rule as BusinessDetail, and also lists its
        /// unit numbers through BL_GetBuildingUnitNumberList.
        /// </summary>
        public ActionResult BuildingDetail(int? id, string name)
        {
            if (id.GetValueOrDefault() > 0)
            {
                Building mObjBuildingModel = new Building() { BuildingID = id.GetValueOrDefault(), intStatus = (int)EnumList.Track.Update };

                BLBuilding mObjBLBuilding = new BLBuilding();
                usp_GetBuildingList_Result mObjResult = mObjBLBuilding.BL_GetBuildingDetails(mObjBuildingModel);
                if (mObjResult != null)
                {
                    BuildingViewModel mObjModel = new BuildingViewModel();
                    mObjModel.BuildingID = mObjResult.BuildingID.GetValueOrDefault();
                    mObjModel.BuildingRIN = mObjResult.BuildingRIN;
                    mObjModel.BuildingTAGNumber = mObjResult.BuildingTagNumber;
                    mObjModel.BuildingName = mObjResult.BuildingName;
                    mObjModel.BuildingNumber = mObjResult.BuildingNumber;
                    mObjModel.StreetName = mObjResult.StreetName;
                    mObjModel.OffStreetName = mObjResult.OffStreetName;
                    mObjModel.TownName = mObjResult.TownName;
                    mObjModel.LGAName = mObjResult.LGAName;
                    mObjModel.WardName = mObjResult.WardName;
                    mObjModel.AssetTypeName = mObjResult.AssetTypeName;
                    mObjModel.BuildingTypeName = mObjResult.BuildingTypeName;
                    mObjModel.BuildingCompletionName = mObjResult.BuildingCompletionName;
                    mObjModel.BuildingPurposeName = mObjResult.BuildingPurposeName;
                    mObjModel.NoOfUnits = mObjResult.NoOfUnits.GetValueOrDefault();
                    mObjModel.BuildingOwnershipName = mObjResult.BuildingOwnershipName;
                    mObjModel.Latitude = mObjResult.Latitude;
                    mObjModel.Longitude = mObjResult.Longitude;
                    mObjModel.ActiveText = mObjResult.ActiveText;

                    //Bind Asset List
                    MAP_TaxPayer_Asset mObjSearch_Asset = new MAP_TaxPayer_Asset();
                    mObjSearch_Asset.AssetID = mObjBuildingModel.BuildingID;
                    mObjSearch_Asset.AssetTypeID = (int)EnumList.AssetType.Building;
                    BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();

                    IList<usp_GetTaxPayerAssetList_Result> mObjList_Asset = mObjBLTaxPayerAsset.BL_GetTaxPayerAssetList(mObjSearch_Asset);
                    if (!mObjList_Asset.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "CorporatePanel"); }
                    ViewBag.AssetList = mObjList_Asset;

                    //Bind Building Unit List
                    IList<usp_GetBuildingUnitNumberList_Result> mObjUnitList = new BLBuilding().BL_GetBuildingUnitNumberList(new MAP_Building_BuildingUnit { BuildingID = id });
                    // The unit numbers are fetched only after the ownership check has passed,
                    // filtered by the nullable id as received.
                    ViewBag.UnitList = mObjUnitList;
                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Lists land records linked to the session taxpayer, with the session's taxpayer type.
        /// </summary>
        public ActionResult Land()
        {
            MAP_TaxPayer_Asset mObjSearch = new MAP_TaxPayer_Asset();
            mObjSearch.TaxPayerTypeID = SessionManager.TaxPayerTypeID;
            mObjSearch.TaxPayerID = SessionManager.TaxPayerID;

            BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();
            IList<usp_GetTaxPayerLandList_Result> mObjList = mObjBLTaxPayerAsset.BL_GetTaxPayerLandList(mObjSearch);
            return View(mObjList);
        }


        /// <summary>
        /// Shows one land record under the same ownership rule as the business and building detail
        /// pages.
        /// </summary>
        public ActionResult LandDetail(int? id, string name)
        {
            if (id.GetValueOrDefault() > 0)
            {
                Land mObjLandModel = new Land() { LandID = id.GetValueOrDefault(), intStatus = (int)EnumList.Track.Update };

                BLLand mObjBLLand = new BLLand();
                usp_GetLandList_Result mObjResult = mObjBLLand.BL_GetLandDetails(mObjLandModel);
                if (mObjResult != null)
                {
                    LandViewModel mObjModel = new LandViewModel();
                    mObjModel.LandID = mObjResult.LandID.GetValueOrDefault();
                    mObjModel.LandRIN = mObjResult.LandRIN;
                    mObjModel.PlotNumber = mObjResult.PlotNumber;
                    mObjModel.StreetName = mObjResult.StreetName;
                    mObjModel.TownName = mObjResult.TownName;
                    mObjModel.LGAName = mObjResult.LGAName;
                    mObjModel.WardName = mObjResult.WardName;
                    mObjModel.AssetTypeName = mObjResult.AssetTypeName;
                    mObjModel.LandSize_Length = mObjResult.LandSize_Length;
                    mObjModel.LandSize_Width = mObjResult.LandSize_Width;
                    mObjModel.C_OF_O_Ref = mObjResult.C_OF_O_Ref;
                    mObjModel.LandPurposeName = mObjResult.LandPurposeName;
                    mObjModel.LandFunctionName = mObjResult.LandFunctionName;
                    mObjModel.LandOwnershipName = mObjResult.LandOwnershipName;
                    mObjModel.LandDevelopmentName = mObjResult.LandDevelopmentName;
                    mObjModel.Latitude = mObjResult.Latitude;
                    mObjModel.Longitude = mObjResult.Longitude;
                    mObjModel.ValueOfLand = mObjResult.ValueOfLand.GetValueOrDefault();
                    mObjModel.LandStreetConditionName = mObjResult.LandStreetConditionName;
                    mObjModel.Neighborhood = mObjResult.Neighborhood;
                    mObjModel.ActiveText = mObjResult.ActiveText;


                    //Bind Asset List
                    MAP_TaxPayer_Asset mObjSearch_Asset = new MAP_TaxPayer_Asset();
                    // The mapping search uses the LandID from the loaded record rather than the
                    // request's id; for a found record both name the same land.
                    mObjSearch_Asset.AssetID = mObjResult.LandID;
                    mObjSearch_Asset.AssetTypeID = (int)EnumList.AssetType.Land;
                    BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();

                    IList<usp_GetTaxPayerAssetList_Result> mObjList_Asset = mObjBLTaxPayerAsset.BL_GetTaxPayerAssetList(mObjSearch_Asset);
                    // Redirects unless one of the land's mappings has the session's TaxPayerID and
                    // TaxPayerTypeID.
                    if (!mObjList_Asset.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "CorporatePanel"); }
                    ViewBag.AssetList = mObjList_Asset;

                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }


        /// <summary>
        /// Lists vehicles linked to the session taxpayer, with the session's taxpayer type.
        /// </summary>
        public ActionResult Vehicle()
        {
            MAP_TaxPayer_Asset mObjSearch = new MAP_TaxPayer_Asset();
            mObjSearch.TaxPayerTypeID = SessionManager.TaxPayerTypeID;
            mObjSearch.TaxPayerID = SessionManager.TaxPayerID;

            BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();
            IList<usp_GetTaxPayerVehicleList_Result> mObjList = mObjBLTaxPayerAsset.BL_GetTaxPayerVehicleList(mObjSearch);
            return View(mObjList);
        }


        /// <summary>
        /// Shows one vehicle under the same ownership rule as the other asset detail pages, with
        /// the mapping searched by the loaded VehicleID.
        /// </summary>
        public ActionResult VehicleDetail(int? id, string name)
        {
            if (id.GetValueOrDefault() > 0)
            {
                Vehicle mObjVehicleModel = new Vehicle() { VehicleID = id.GetValueOrDefault(), intStatus = (int)EnumList.Track.Update };

                BLVehicle mObjBLVehicle = new BLVehicle();
                usp_GetVehicleList_Result mObjResult = mObjBLVehicle.BL_GetVehicleDetails(mObjVehicleModel);
                if (mObjResult != null)
                {
                    VehicleViewModel mObjModel = new VehicleViewModel();
                    mObjModel.VehicleID = mObjResult.VehicleID.GetValueOrDefault();
                    mObjModel.VehicleRIN = mObjResult.VehicleRIN;
                    mObjModel.VehicleRegNumber = mObjResult.VehicleRegNumber;
                    mObjModel.VIN = mObjResult.VIN;
                    mObjModel.AssetTypeName = mObjResult.AssetTypeName;
                    mObjModel.VehicleTypeName = mObjResult.VehicleTypeName;
                    mObjModel.VehicleSubTypeName = mObjResult.VehicleSubTypeName;
                    mObjModel.LGAName = mObjResult.LGAName;
                    mObjModel.VehiclePurposeName = mObjResult.VehiclePurposeName;
                    mObjModel.VehicleFunctionName = mObjResult.VehicleFunctionName;
                    mObjModel.VehicleOwnershipName = mObjResult.VehicleOwnershipName;
                    mObjModel.VehicleDescription = mObjResult.VehicleDescription;
                    mObjModel.ActiveText = mObjResult.ActiveText;


                    //Bind Asset List
                    MAP_TaxPayer_Asset mObjSearch_Asset = new MAP_TaxPayer_Asset();
                    mObjSearch_Asset.AssetID = mObjResult.VehicleID;
                    mObjSearch_Asset.AssetTypeID = (int)EnumList.AssetType.Vehicle;
                    BLTaxPayerAsset mObjBLTaxPayerAsset = new BLTaxPayerAsset();

                    IList<usp_GetTaxPayerAssetList_Result> mObjList_Asset = mObjBLTaxPayerAsset.BL_GetTaxPayerAssetList(mObjSearch_Asset);
                    // Redirects unless one of the vehicle's mappings has the session's TaxPayerID
                    // and TaxPayerTypeID.
                    if (!mObjList_Asset.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "CorporatePanel"); }
                    ViewBag.AssetList = mObjList_Asset;
                    return View(mObjModel);
                }
                else
                { return RedirectToAction("Dashboard", "CorporatePanel"); }
            }
            else
            { return RedirectToAction("Dashboard", "CorporatePanel"); }
        }

        /// <summary>
        /// Assessments of the session taxpayer, by ID and session type, requested with Active
        /// status.
        /// </summary>
        public ActionResult AssessmentBill()
        {
            IList<usp_GetAssessmentList_Result> mObjList = new BLAssessment().BL_GetAssessmentList(new Assessment() { TaxPayerID = SessionManager.TaxPayerID, TaxPayerTypeID = SessionManager.TaxPayerTypeID, IntStatus = (int)EnumList.Status.Active });
            return View(mObjList);
        }

        /// <summary>
        /// Service bills of the session taxpayer, by ID and session type, requested with Active
        /// status.
        /// </summary>
        public ActionResult ServiceBill()
        {
            IList<usp_GetServiceBillList_Result> mObjList = new BLServiceBill().BL_GetServiceBillList(new ServiceBill() { TaxPayerID = SessionManager.TaxPayerID, TaxPayerTypeID = SessionManager.TaxPayerTypeID, IntStatus = (int)EnumList.Status.Active });
            return View(mObjList);
        }

        /// <summary>
        /// Rendered without a model; any data the view shows is not loaded by this action.
        /// </summary>
        public ActionResult AssessmentRule()
        {
            return View();
        }

        /// <summary>
        /// Rendered without a model, like AssessmentRule.
        /// </summary>
        public ActionResult MDAService()
        {
            return View();
        }

        /// <summary>
        /// Bill list from BL_GetTaxPayerBill with the session's ID and type, passing the Active
        /// status value as the third argument where Details passes 0.
        /// </summary>
        public ActionResult BillList()
        {
            IList<usp_GetTaxPayerBill_Result> mObjList = new BLAssessment().BL_GetTaxPayerBill(SessionManager.TaxPayerID, SessionManager.TaxPayerTypeID, (int)EnumList.Status.Active);
            return View(mObjList);
        }

        /// <summary>
        /// Notifications of the session taxpayer, by ID and session type, requested with Active
        /// status.
        /// </summary>
        public ActionResult NotficationList()
        {
            IList<usp_GetNotificationList_Result> mObjList = new BLNotification().BL_GetNotificationList(new Notification() { TaxPayerID = SessionManager.TaxPayerID, TaxPayerTypeID = SessionManager.TaxPayerTypeID, IntStatus = (int)EnumList.Status.Active });
            return View(mObjList);
        }

        /// <summary>
        /// Settlements of the session taxpayer; unlike the other lists, no status value is set on
        /// the search object.
        /// </summary>
        public ActionResult SettlementList()
        {
            IList<usp_GetSettlementList_Result> mObjSLList = new BLSettlement().BL_GetSettlementList(new Settlement() { TaxPayerID = SessionManager.TaxPayerID, TaxPayerTypeID = SessionManager.TaxPayerTypeID });
            return View(mObjSLList);
        }

        /// <summary>
        /// Payment accounts of the session taxpayer, again with no status value on the search
        /// object.
        /// </summary>
        public ActionResult PaymentAccountList()
        {
            IList<usp_GetPaymentAccountList_Result> mObjList = new BLPaymentAccount().BL_GetPaymentAccountList(new Payment_Account() { TaxPayerID = SessionManager.TaxPayerID, TaxPayerTypeID = SessionManager.TaxPayerTypeID });
            return View(mObjList);
        }


        /// <summary>
        /// Report filter page; fills the year and month drop-downs before rendering.
        /// </summary>
        public ActionResult Report()
        {
            UI_FillYearDropDown();
            UI_FillMonthDropDown();
            return View();
        }

        /// <summary>
        /// Parses TaxYear and TaxMonth from the form with TrynParse.parseInt and returns the report
        /// rows as a partial view; the taxpayer comes from the session, not from the form.
        /// </summary>
        [HttpPost]
        public ActionResult Report(FormCollection p_ObjFormCollection)
        {
            int Year = TrynParse.parseInt(p_ObjFormCollection.Get("TaxYear"));
            int Month = TrynParse.parseInt(p_ObjFormCollection.Get("TaxMonth"));
            // Arguments go in the order year, month, taxpayer type, taxpayer ID.
            IList<usp_RPT_GetTaxPayerReport_Result> mObjResult = new BLReport().BL_GetTaxPayerReport(Year, Month, SessionManager.TaxPayerTypeID, SessionManager.TaxPayerID);
            return PartialView("GenerateTaxPayerReportList", mObjResult);
        }
        #endregion


    }
}
