using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Web.Utility;
using Elmah;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Web;
using System.Web.Mvc;
using Vereyon.Web;
using WELVEBEX.Models;
using WELVEBEX.Web.Models;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>
    /// Controller for the individual panel. It derives from BaseController and calls inherited
    /// UI_Fill lookup helpers, which this class does not declare, to populate form dropdowns.
    /// Nearly every action works on the taxpayer held in SessionManager rather than on an ID from
    /// the request, so a logged-in session with TaxPayerID set is a precondition. Many actions
    /// treat an ID of zero or below as "no taxpayer" and redirect to Dashboard.
    /// </summary>
    public class IndividualPanelController : BaseController
    {
        private WELVEBEXEntities _db;

        /// <summary>
        /// Description: To View Individual Dashboard
        /// </summary>
        public ActionResult Dashboard()
        {
            // Returns the dashboard view with no model. Every other action in this controller
            // redirects here when the taxpayer record, bill or asset it needs is not found or does
            // not belong to the session taxpayer, so this view must render without any data passed
            // in.
            return View();
        }

        /// <summary>
        /// Description: To View Individual List
        /// </summary>
        public ActionResult List()
        {
            // The filter object uses the session TaxPayerID as its IndividualID together with the
            // Active status. The list request is therefore tied to the logged-in individual and
            // not to any value supplied in the URL or form.
            var lstData = new BLIndividual().BL_GetIndividualList(new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active });
            return View(lstData);
        }

        /// <summary>
        /// Description: To Fill DropDown in Edit mode
        /// </summary>
        public void UI_FillDropDown(IndividualViewModel pObjIndividualViewModel = null)
        {
            // A supplied model has its TaxPayerTypeID overwritten with the Individual type, so the
            // IncludeTaxPayerTypeIds value sent below is always that type, whatever was posted.
            // When no model is given, a blank IndividualViewModel stands in, and every
            // Include...Ids string is built from its default ID values.
            if (pObjIndividualViewModel != null)
                pObjIndividualViewModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual;
            else if (pObjIndividualViewModel == null)
                pObjIndividualViewModel = new IndividualViewModel();

            // Gender, marital status and nationality are filled with no filter. Each remaining
            // lookup receives the Active status plus the model's currently selected ID, converted
            // to a string, in its Include...Ids field.
            UI_FillGender();
            // The title lookup is narrowed by the model's GenderID as well as by its TitleID. When
            // the form is shown again after a failed post, the titles requested follow the gender
            // the user chose.
            UI_FillTitleDropDown(new Title()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTitleIds = pObjIndividualViewModel.TitleID.ToString(),
                GenderID = pObjIndividualViewModel.GenderID
            });
            UI_FillTaxOfficeDropDown(new Tax_Offices()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTaxOfficeIds = pObjIndividualViewModel.TaxOfficeID.ToString()
            });
            UI_FillMaritalStatus();
            UI_FillNationality();
            // The Individual type is passed twice: inside the include string (set from the model,
            // which was forced to Individual above) and as a separate second argument.
            UI_FillTaxPayerTypeDropDown(new TaxPayer_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeTaxPayerTypeIds = pObjIndividualViewModel.TaxPayerTypeID.ToString()
            }, (int)EnumList.TaxPayerType.Individual);
            // Economic activities are requested only for the Individual taxpayer type, in addition
            // to the Active status and the current selection.
            UI_FillEconomicActivitiesDropDown(new Economic_Activities()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeEconomicActivitiesIds = pObjIndividualViewModel.EconomicActivitiesID.ToString(),
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual
            });
            UI_FillNotificationMethodDropDown(new Notification_Method()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeNotificationMethodIds = pObjIndividualViewModel.NotificationMethodID.ToString()
            });
        }

        /// <summary>
        /// Description: To View Individual's Profile in Edit mode
        /// </summary>
        public ActionResult Edit()
        {
            // The profile is looked up by the session TaxPayerID with the Active status. A null
            // result sends the user to Dashboard instead of rendering an empty form.
            var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
            var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

            if (ObjIndividualResult != null)
            {
                // Nullable IDs are flattened with GetValueOrDefault, so a missing value reaches
                // the form as 0. DOB becomes text in dd/MM/yyyy form, which the POST action turns
                // back into a date through TrynParse.parseNullableDate. TaxPayerTypeID is set to
                // the Individual constant, not read from the record.
                var IndividualModel = new IndividualViewModel()
                {
                    IndividualID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                    IndividualRIN = ObjIndividualResult.IndividualRIN,
                    GenderID = ObjIndividualResult.GenderID.GetValueOrDefault(),
                    TitleID = ObjIndividualResult.TitleID.GetValueOrDefault(),
                    FirstName = ObjIndividualResult.FirstName,
                    LastName = ObjIndividualResult.LastName,
                    MiddleName = ObjIndividualResult.MiddleName,
                    DOB = ObjIndividualResult.DOB?.ToString("dd/MM/yyyy"),
                    TIN = ObjIndividualResult.TIN,
                    MobileNumber1 = ObjIndividualResult.MobileNumber1,
                    MobileNumber2 = ObjIndividualResult.MobileNumber2,
                    EmailAddress1 = ObjIndividualResult.EmailAddress1,
                    EmailAddress2 = ObjIndividualResult.EmailAddress2,
                    BiometricDetails = ObjIndividualResult.BiometricDetails,
                    TaxOfficeID = ObjIndividualResult.TaxOfficeID,
                    MaritalStatusID = ObjIndividualResult.MaritalStatusID,
                    NationalityID = ObjIndividualResult.NationalityID.GetValueOrDefault(),
                    TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                    EconomicActivitiesID = ObjIndividualResult.EconomicActivitiesID.GetValueOrDefault(),
                    NotificationMethodID = ObjIndividualResult.NotificationMethodID.GetValueOrDefault(),
                    ContactAddress = ObjIndividualResult.ContactAddress,
                    Active = ObjIndividualResult.Active.GetValueOrDefault(),
                };
                // The dropdowns are filled from this populated model, so every lookup is requested
                // with the record's current selections, and the title list follows the stored
                // gender.
                UI_FillDropDown(IndividualModel);
                return View(IndividualModel);
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Save Individual's Profile in Edit mode
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(IndividualViewModel pObjIndividualModel)
        {
            // On validation failure, the dropdowns must be filled again before the form is shown.
            // The posted model carries only the selected IDs, and nothing from the earlier GET
            // request supplies the lookup lists.
            if (!ModelState.IsValid)
            {
                UI_FillDropDown(pObjIndividualModel);
                return View(pObjIndividualModel);
            }
            else
            {
                // IndividualID comes from the session, not from the posted model, so the form
                // cannot choose which record is updated. TaxPayerTypeID and Active are fixed
                // values. ModifiedBy is the taxpayer's own ID, and ModifiedDate comes from
                // CommUtil.GetCurrentDateTime. A DOB string that the parser cannot read is handled
                // by TrynParse.parseNullableDate.
                var mObjIndividual = new Individual()
                {
                    IndividualID = SessionManager.TaxPayerID,
                    GenderID = pObjIndividualModel.GenderID,
                    TitleID = pObjIndividualModel.TitleID,
                    FirstName = pObjIndividualModel.FirstName,
                    LastName = pObjIndividualModel.LastName,
                    MiddleName = pObjIndividualModel.MiddleName,
                    DOB = TrynParse.parseNullableDate(pObjIndividualModel.DOB),
                    TIN = pObjIndividualModel.TIN,
                    MobileNumber1 = pObjIndividualModel.MobileNumber1,
                    MobileNumber2 = pObjIndividualModel.MobileNumber2,
                    EmailAddress1 = pObjIndividualModel.EmailAddress1,
                    EmailAddress2 = pObjIndividualModel.EmailAddress2,
                    BiometricDetails = pObjIndividualModel.BiometricDetails,
                    TaxOfficeID = pObjIndividualModel.TaxOfficeID,
                    MaritalStatusID = pObjIndividualModel.MaritalStatusID,
                    NationalityID = pObjIndividualModel.NationalityID,
                    TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                    EconomicActivitiesID = pObjIndividualModel.EconomicActivitiesID,
                    NotificationMethodID = pObjIndividualModel.NotificationMethodID,
                    ContactAddress = pObjIndividualModel.ContactAddress,
                    Active = true,
                    ModifiedBy = SessionManager.TaxPayerID,
                    ModifiedDate = CommUtil.GetCurrentDateTime()
                };

                // One business-layer instance handles the save; the try block below owns both the
                // save and the notifications that follow it.
                BLIndividual BLIndividual_Obj = new BLIndividual();

                #region SAVE CHANGES INTO DATABASE

                {
                    try
                    {
                        // The response carries Success and a Message. The message is shown either
                        // as a flash message after the redirect or in ViewBag.Message on the form
                        // that is shown again.
                        var mObjFuncResponse = BLIndividual_Obj.BL_InsertUpdateIndividual(mObjIndividual, true);
                        if (mObjFuncResponse.Success)
                        {
                            // Notifications go out only after a successful save, and only when the
                            // global SendNotification switch is on. They run inside the same try
                            // block and no transaction wraps this save. An exception while
                            // notifying therefore reaches the catch below and shows the error
                            // message, even though the profile change has already been stored.
                            if (GlobalDefaultValues.SendNotification)
                            {
                                // The details bundle the profile's name, contacts, address and TIN
                                // with the session UserID. The name is FirstName and LastName
                                // joined by one space: a first name A and last name B give "A B".
                                // A null part contributes an empty string.
                                var mObjEmailDetail = new EmailDetails()
                                {
                                    TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                                    TaxPayerTypeName = "Individual",
                                    TaxPayerID = mObjIndividual.IndividualID,
                                    TaxPayerName = mObjIndividual.FirstName + " " + mObjIndividual.LastName,
                                    TaxPayerRIN = mObjIndividual.IndividualRIN,
                                    TaxPayerMobileNumber = mObjIndividual.MobileNumber1,
                                    TaxPayerEmail = mObjIndividual.EmailAddress1,
                                    ContactAddress = mObjIndividual.ContactAddress,
                                    TaxPayerTIN = mObjIndividual.TIN,
                                    LoggedInUserID = SessionManager.UserID
                                };

                                // Email goes through BLEmailHandler only when EmailAddress1
                                // contains non-whitespace text. The SMS path through
                                // UtilityController has its own check on MobileNumber1. The two
                                // checks are independent, so either, both or neither may fire.
                                if (!string.IsNullOrWhiteSpace(mObjIndividual.EmailAddress1))
                                {
                                    BLEmailHandler.BL_TaxPayerCreated(mObjEmailDetail);
                                }

                                if (!string.IsNullOrWhiteSpace(mObjIndividual.MobileNumber1))
                                {
                                    UtilityController.BL_TaxPayerCreated(mObjEmailDetail);
                                }
                            }
                            // Success follows post-redirect-get: the message is queued with
                            // FlashMessage and the browser is sent to Details. Refreshing the
                            // resulting page does not post the form a second time.
                            FlashMessage.Info(mObjFuncResponse.Message);
                            return RedirectToAction("Details", "IndividualPanel");
                        }
                        else
                        {
                            // A save that reports failure without throwing keeps the user on the
                            // form. The dropdowns are filled again and the business layer's own
                            // message is shown.
                            UI_FillDropDown(pObjIndividualModel);
                            ViewBag.Message = mObjFuncResponse.Message;
                            return View(pObjIndividualModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is written to the text log through Logger and also raised
                        // to Elmah through ErrorSignal for the current request. The user then sees
                        // a fixed message instead of the exception text.
                        Logger.SendErrorToText(ex);
                        ErrorSignal.FromCurrentContext().Raise(ex);

                        UI_FillDropDown(pObjIndividualModel);
                        ViewBag.Message = "Error occurred while saving individual";
                        return View(pObjIndividualModel);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Description: To View Individual's Profile Details and action
        /// </summary>
        public ActionResult Details()
        {
            // Uses the same lookup as Edit, but fills the model with display names instead of IDs.
            // A missing DOB is shown as " - " instead of being left blank.
            var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
            var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

            if (ObjIndividualResult != null)
            {
                var IndividualModel = new IndividualViewModel()
                {
                    IndividualID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                    IndividualRIN = ObjIndividualResult.IndividualRIN,
                    GenderName = ObjIndividualResult.GenderName,
                    TitleName = ObjIndividualResult.TitleName,
                    FirstName = ObjIndividualResult.FirstName,
                    LastName = ObjIndividualResult.LastName,
                    MiddleName = ObjIndividualResult.MiddleName,
                    DOB = ObjIndividualResult.DOB?.ToString("dd/MM/yyyy") ?? " - ",
                    TIN = ObjIndividualResult.TIN,
                    MobileNumber1 = ObjIndividualResult.MobileNumber1,
                    MobileNumber2 = ObjIndividualResult.MobileNumber2,
                    EmailAddress1 = ObjIndividualResult.EmailAddress1,
                    EmailAddress2 = ObjIndividualResult.EmailAddress2,
                    BiometricDetails = ObjIndividualResult.BiometricDetails,
                    TaxOfficeName = ObjIndividualResult.TaxOfficeName,
                    MaritalStatusName = ObjIndividualResult.MaritalStatusName,
                    NationalityName = ObjIndividualResult.NationalityName,
                    TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                    EconomicActivitiesName = ObjIndividualResult.EconomicActivitiesName,
                    NotificationMethodName = ObjIndividualResult.NotificationMethodName,
                    ContactAddress = ObjIndividualResult.ContactAddress,
                    ActiveText = ObjIndividualResult.ActiveText
                };

                // The asset links are requested by session TaxPayerID and the Individual type. The
                // four lookups that follow use the same pair of values, so each panel on the
                // details page describes the same taxpayer.
                var mObjMAPTaxPayerAsset = new MAP_TaxPayer_Asset()
                {
                    TaxPayerID = SessionManager.TaxPayerID,
                    TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual
                };
                var lstData = new BLTaxPayerAsset().BL_GetTaxPayerAssetList(mObjMAPTaxPayerAsset);
                ViewBag.AssetList = lstData;

                // Argument order differs between these calls.
                // BL_GetTaxPayerAssessmentRuleInformation and BL_GetTaxPayerMDAService take the
                // type first. BL_GetTaxPayerBill and BL_GetTaxPayerPayment take the ID first.
                // Swapping the two still compiles because both values are ints.
                var mLstAssessmentRuleInformation = new BLTaxPayerAsset().BL_GetTaxPayerAssessmentRuleInformation((int)EnumList.TaxPayerType.Individual, SessionManager.TaxPayerID);
                ViewBag.AssessmentRuleInformation = mLstAssessmentRuleInformation;

                // The third argument here is 0, whereas BillList passes the Active status value to
                // the same method.
                var mLstTaxPayerBill = new BLAssessment().BL_GetTaxPayerBill(SessionManager.TaxPayerID, (int)EnumList.TaxPayerType.Individual, 0);
                ViewBag.TaxPayerBill = mLstTaxPayerBill;

                var mLstTaxPayerPayment = new BLSettlement().BL_GetTaxPayerPayment(SessionManager.TaxPayerID, (int)EnumList.TaxPayerType.Individual);
                ViewBag.TaxPayerPayment = mLstTaxPayerPayment;

                var mLstTaxPayerMDAService = new BLMDAService().BL_GetTaxPayerMDAService((int)EnumList.TaxPayerType.Individual, SessionManager.TaxPayerID);
                ViewBag.MDAService = mLstTaxPayerMDAService;

                // Each list sits in its own ViewBag entry, and the names used here must match
                // those the Details view reads.
                return View(IndividualModel);
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Search Building
        /// </summary>
        public ActionResult SearchBuilding()
        {
            // Loads the profile only to show it beside the search form. Unlike the other search
            // pages, this action has no TaxPayerID > 0 guard. A zero ID goes straight to the
            // lookup and falls back to Dashboard only if the lookup returns null.
            var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
            var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

            if (ObjIndividualResult != null)
            {
                var IndividualModel = new IndividualViewModel()
                {
                    IndividualID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                    IndividualRIN = ObjIndividualResult.IndividualRIN,
                    GenderName = ObjIndividualResult.GenderName,
                    TitleName = ObjIndividualResult.TitleName,
                    FirstName = ObjIndividualResult.FirstName,
                    LastName = ObjIndividualResult.LastName,
                    MiddleName = ObjIndividualResult.MiddleName,
                    DOB = ObjIndividualResult.DOB?.ToString("dd/MM/yyyy"),
                    TIN = ObjIndividualResult.TIN,
                    MobileNumber1 = ObjIndividualResult.MobileNumber1,
                    MobileNumber2 = ObjIndividualResult.MobileNumber2,
                    EmailAddress1 = ObjIndividualResult.EmailAddress1,
                    EmailAddress2 = ObjIndividualResult.EmailAddress2,
                    BiometricDetails = ObjIndividualResult.BiometricDetails,
                    TaxOfficeName = ObjIndividualResult.TaxOfficeName,
                    MaritalStatusName = ObjIndividualResult.MaritalStatusName,
                    NationalityName = ObjIndividualResult.NationalityName,
                    TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                    EconomicActivitiesName = ObjIndividualResult.EconomicActivitiesName,
                    NotificationMethodName = ObjIndividualResult.NotificationMethodName,
                    ContactAddress = ObjIndividualResult.ContactAddress,
                    ActiveText = ObjIndividualResult.ActiveText
                };
                return View(IndividualModel);
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Search Building
        /// </summary>
        [HttpPost]
        public ActionResult SearchBuilding(FormCollection pObjFormCollection)
        {
            // The names txtBuildingName, txtStreetName and txtRIN must match the inputs in the
            // search form. FormCollection.Get returns null for an absent field, and that null is
            // then placed in the filter unchanged.
            string BuildingName = pObjFormCollection.Get("txtBuildingName");
            string StreetName = pObjFormCollection.Get("txtStreetName");
            string BuildingRIN = pObjFormCollection.Get("txtRIN");

            // Only Active buildings are requested. The three text values are passed as the
            // business layer's filter criteria.
            var mObjBuilding = new Building()
            {
                BuildingRIN = BuildingRIN,
                BuildingName = BuildingName,
                StreetName = StreetName,
                intStatus = (int)EnumList.Status.Active
            };

            var lstData = new BLBuilding().BL_GetBuildingList(mObjBuilding);

            // Only the first five results are sent to the single-select table partial. With 12
            // matches, rows 6 to 12 are dropped, in the order BL_GetBuildingList returned them.
            return PartialView("_BindBuildingTable_SingleSelect", lstData.Take(5).ToList());
        }

        /// <summary>
        /// Description: To View Search Business
        /// </summary>
        public ActionResult SearchBusiness()
        {
            // A session TaxPayerID of zero or less skips the lookup and redirects at once. The
            // same guard, model shape and fallback repeat in SearchLand and SearchVehicle.
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    // The display model mirrors the one built in Details, without the asset and
                    // bill lists, so the search view can show who is searching.
                    var IndividualModel = new IndividualViewModel()
                    {
                        IndividualID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        IndividualRIN = ObjIndividualResult.IndividualRIN,
                        GenderName = ObjIndividualResult.GenderName,
                        TitleName = ObjIndividualResult.TitleName,
                        FirstName = ObjIndividualResult.FirstName,
                        LastName = ObjIndividualResult.LastName,
                        MiddleName = ObjIndividualResult.MiddleName,
                        DOB = ObjIndividualResult.DOB?.ToString("dd/MM/yyyy"),
                        TIN = ObjIndividualResult.TIN,
                        MobileNumber1 = ObjIndividualResult.MobileNumber1,
                        MobileNumber2 = ObjIndividualResult.MobileNumber2,
                        EmailAddress1 = ObjIndividualResult.EmailAddress1,
                        EmailAddress2 = ObjIndividualResult.EmailAddress2,
                        BiometricDetails = ObjIndividualResult.BiometricDetails,
                        TaxOfficeName = ObjIndividualResult.TaxOfficeName,
                        MaritalStatusName = ObjIndividualResult.MaritalStatusName,
                        NationalityName = ObjIndividualResult.NationalityName,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        EconomicActivitiesName = ObjIndividualResult.EconomicActivitiesName,
                        NotificationMethodName = ObjIndividualResult.NotificationMethodName,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        ActiveText = ObjIndividualResult.ActiveText
                    };
                    return View(IndividualModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Search Business
        /// </summary>
        [HttpPost]
        public ActionResult SearchBusiness(FormCollection pObjFormCollection)
        {
            // Reads txtBusinessName, txtBusinessAddress and txtRIN. The RIN input uses the same
            // name, txtRIN, as in the building, land and vehicle searches.
            string BusinessName = pObjFormCollection.Get("txtBusinessName");
            string BusinessAddress = pObjFormCollection.Get("txtBusinessAddress");
            string BusinessRIN = pObjFormCollection.Get("txtRIN");

            var mObjBusiness = new Business()
            {
                BusinessRIN = BusinessRIN,
                BusinessName = BusinessName,
                BusinessAddress = BusinessAddress,
                intStatus = (int)EnumList.Status.Active
            };

            var lstData = new BLBusiness().BL_GetBusinessList(mObjBusiness);

            // The result is capped at five rows, as in the building search, and rendered by the
            // business single-select table partial.
            return PartialView("_BindBusinessTable_SingleSelect", lstData.Take(5).ToList());
        }

        /// <summary>
        /// Description: To View Search Land
        /// </summary>
        public ActionResult SearchLand()
        {
            // Has the same positive-ID guard and profile lookup as SearchBusiness. Both failure
            // cases end at Dashboard.
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    var IndividualModel = new IndividualViewModel()
                    {
                        IndividualID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        IndividualRIN = ObjIndividualResult.IndividualRIN,
                        GenderName = ObjIndividualResult.GenderName,
                        TitleName = ObjIndividualResult.TitleName,
                        FirstName = ObjIndividualResult.FirstName,
                        LastName = ObjIndividualResult.LastName,
                        MiddleName = ObjIndividualResult.MiddleName,
                        DOB = ObjIndividualResult.DOB?.ToString("dd/MM/yyyy"),
                        TIN = ObjIndividualResult.TIN,
                        MobileNumber1 = ObjIndividualResult.MobileNumber1,
                        MobileNumber2 = ObjIndividualResult.MobileNumber2,
                        EmailAddress1 = ObjIndividualResult.EmailAddress1,
                        EmailAddress2 = ObjIndividualResult.EmailAddress2,
                        BiometricDetails = ObjIndividualResult.BiometricDetails,
                        TaxOfficeName = ObjIndividualResult.TaxOfficeName,
                        MaritalStatusName = ObjIndividualResult.MaritalStatusName,
                        NationalityName = ObjIndividualResult.NationalityName,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        EconomicActivitiesName = ObjIndividualResult.EconomicActivitiesName,
                        NotificationMethodName = ObjIndividualResult.NotificationMethodName,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        ActiveText = ObjIndividualResult.ActiveText
                    };
                    return View(IndividualModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: Tto Search Land
        /// </summary>
        [HttpPost]
        public ActionResult SearchLand(FormCollection pObjFormCollection)
        {
            // The land search reads the plot number, occupier and RIN fields and restricts the
            // results to the Active status.
            string PlotNumber = pObjFormCollection.Get("txtPlotNumber");
            string LandOccupier = pObjFormCollection.Get("txtLandOccupier");
            string LandRIN = pObjFormCollection.Get("txtRIN");

            var mObjLand = new Land()
            {
                LandRIN = LandRIN,
                PlotNumber = PlotNumber,
                LandOccupier = LandOccupier,
                intStatus = (int)EnumList.Status.Active
            };

            var lstData = new BLLand().BL_GetLandList(mObjLand);

            // At most five land rows are returned to the single-select partial.
            return PartialView("_BindLandTable_SingleSelect", lstData.Take(5).ToList());
        }

        /// <summary>
        /// Description: To View Search Vehicle
        /// </summary>
        public ActionResult SearchVehicle()
        {
            // Has the same guard and profile model as the other search pages. The vehicle search
            // form posts to the overload below.
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    var IndividualModel = new IndividualViewModel()
                    {
                        IndividualID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        IndividualRIN = ObjIndividualResult.IndividualRIN,
                        GenderName = ObjIndividualResult.GenderName,
                        TitleName = ObjIndividualResult.TitleName,
                        FirstName = ObjIndividualResult.FirstName,
                        LastName = ObjIndividualResult.LastName,
                        MiddleName = ObjIndividualResult.MiddleName,
                        DOB = ObjIndividualResult.DOB?.ToString("dd/MM/yyyy"),
                        TIN = ObjIndividualResult.TIN,
                        MobileNumber1 = ObjIndividualResult.MobileNumber1,
                        MobileNumber2 = ObjIndividualResult.MobileNumber2,
                        EmailAddress1 = ObjIndividualResult.EmailAddress1,
                        EmailAddress2 = ObjIndividualResult.EmailAddress2,
                        BiometricDetails = ObjIndividualResult.BiometricDetails,
                        TaxOfficeName = ObjIndividualResult.TaxOfficeName,
                        MaritalStatusName = ObjIndividualResult.MaritalStatusName,
                        NationalityName = ObjIndividualResult.NationalityName,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        EconomicActivitiesName = ObjIndividualResult.EconomicActivitiesName,
                        NotificationMethodName = ObjIndividualResult.NotificationMethodName,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        ActiveText = ObjIndividualResult.ActiveText
                    };
                    return View(IndividualModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Saerch Vehicle
        /// </summary>
        [HttpPost]
        public ActionResult SearchVehicle(FormCollection pObjFormCollection)
        {
            // The form field txtRegNumber is stored in VehicleRegNumber, and txtVehicleDescription
            // is stored in VehicleDescription.
            string RegisterationNumber = pObjFormCollection.Get("txtRegNumber");
            string VehicleDescription = pObjFormCollection.Get("txtVehicleDescription");
            string VehicleRIN = pObjFormCollection.Get("txtRIN");

            var mObjVehicle = new Vehicle()
            {
                VehicleRIN = VehicleRIN,
                VehicleRegNumber = RegisterationNumber,
                VehicleDescription = VehicleDescription,
                intStatus = (int)EnumList.Status.Active
            };

            var lstData = new BLVehicle().BL_GetVehicleList(mObjVehicle);

            // At most five vehicle rows are returned to the single-select partial.
            return PartialView("_BindVehicleTable_SingleSelect", lstData.Take(5).ToList());
        }

        /// <summary>
        /// Description: To Fill Business DropDown
        /// </summary>
        public void UI_FillBusinessDropDown(TPBusinessViewModel pObjBusinessViewModel = null)
        {
            // A supplied model has AssetTypeID forced to Business. AddBusiness calls this method
            // with no model, so every Include...Ids string comes from a fresh
            // TPBusinessViewModel's default IDs.
            if (pObjBusinessViewModel != null)
                pObjBusinessViewModel.AssetTypeID = (int)EnumList.AssetType.Business;
            else if (pObjBusinessViewModel == null)
                pObjBusinessViewModel = new TPBusinessViewModel();

            // Taxpayer roles are limited to those for an Individual holding a Business asset.
            // Unlike the other lookups here, no status filter is set on them.
            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                AssetTypeID = (int)EnumList.AssetType.Business,
            });
            UI_FillAssetTypeDropDown(new Asset_Types()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeAssetTypeIds = pObjBusinessViewModel.AssetTypeID.ToString()
            }, (int)EnumList.AssetType.Business);
            // The business lookups form a cascade. Category is filtered by BusinessTypeID, sector
            // by type and category, sub-sector by sector, and structure and operation by type. A
            // form shown again only requests children of the chosen parents. With default IDs,
            // each request uses those defaults as parent filters.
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
            UI_FillBusinessSectorDropDown(new Business_Sector()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessSectorIds = pObjBusinessViewModel.BusinessSectorID.ToString(),
                BusinessTypeID = pObjBusinessViewModel.BusinessTypeID,
                BusinessCategoryID = pObjBusinessViewModel.BusinessCategoryID
            });
            UI_FillBusinessSubSectorDropDown(new Business_SubSector()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeBusinessSubSectorIds = pObjBusinessViewModel.BusinessSubSectorID.ToString(),
                BusinessSectorID = pObjBusinessViewModel.BusinessSectorID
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
            // Sizes are filtered only by status and the current SizeID, with no dependence on
            // business type.
            UI_FillSizeDropDown(new Size()
            {
                intStatus = (int)EnumList.Status.Active,
                IncludeSizeIds = pObjBusinessViewModel.SizeID.ToString()
            });
        }

        /// <summary>
        /// Description: To View Add Business
        /// </summary>
        public ActionResult AddBusiness()
        {
            // A session ID of zero or less sends the user to Dashboard before any lookup takes
            // place.
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    // The form is pre-filled with the individual's identity and contact details as
                    // the taxpayer who will own the new business. AssetTypeID is fixed to
                    // Business.
                    var TPBusinessModel = new TPBusinessViewModel()
                    {
                        TaxPayerID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        TaxPayerRIN = ObjIndividualResult.IndividualRIN,
                        TaxPayerTIN = ObjIndividualResult.TIN,
                        TaxPayerName = ObjIndividualResult.FirstName + " " + ObjIndividualResult.LastName,
                        MobileNumber = ObjIndividualResult.MobileNumber1,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        AssetTypeID = (int)EnumList.AssetType.Business
                    };

                    // Called without the model, so the dropdowns are requested with default IDs
                    // and not with this model's values.
                    UI_FillBusinessDropDown();
                    return View(TPBusinessModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Fill Land DropDown
        /// </summary>
        public void UI_FillLandDropDown(TPLandViewModel pObjLandViewModel = null)
        {
            // Same pattern for land. A supplied model is forced to the Land asset type, and a
            // missing model is replaced by a blank one whose default IDs feed the Include strings.
            if (pObjLandViewModel != null)
                pObjLandViewModel.AssetTypeID = (int)EnumList.AssetType.Land;
            else if (pObjLandViewModel == null)
                pObjLandViewModel = new TPLandViewModel();

            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                AssetTypeID = (int)EnumList.AssetType.Land
            });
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
            // Wards are filtered by the model's LGAID as well as by status and the current ward. A
            // changed LGA on a form shown again changes which wards are requested.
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
            // Land functions depend on the chosen LandPurposeID, in the same way that ward depends
            // on LGA above.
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
        /// Description: To View Add Land
        /// </summary>
        public ActionResult AddLand()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                // Builds the taxpayer header for the add-land form. The guard and both redirects
                // match AddBusiness.
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    var TPLandModel = new TPLandViewModel()
                    {
                        TaxPayerID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        TaxPayerRIN = ObjIndividualResult.IndividualRIN,
                        TaxPayerTIN = ObjIndividualResult.TIN,
                        TaxPayerName = ObjIndividualResult.FirstName + " " + ObjIndividualResult.LastName,
                        MobileNumber = ObjIndividualResult.MobileNumber1,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        AssetTypeID = (int)EnumList.AssetType.Land
                    };

                    // Called without a model, so every land lookup uses a fresh model's default
                    // IDs.
                    UI_FillLandDropDown();
                    return View(TPLandModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Fill Vehicle DropDown
        /// </summary>
        /// <param name="pObjVehicleViewModel"></param>
        public void UI_FillVehicleDropDown(VehicleViewModel pObjVehicleViewModel = null)
        {
            // Vehicle version of the same helper. Sub-types are filtered by VehicleTypeID and
            // functions by VehiclePurposeID. This method takes a VehicleViewModel, while
            // AddVehicle's page model is a TPVehicleViewModel, so it is called with no argument
            // there.
            if (pObjVehicleViewModel != null)
                pObjVehicleViewModel.AssetTypeID = (int)EnumList.AssetType.Vehicle;
            else if (pObjVehicleViewModel == null)
                pObjVehicleViewModel = new VehicleViewModel();

            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                AssetTypeID = (int)EnumList.AssetType.Vehicle
            });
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
        /// Description: To Load Add Vehicle
        /// </summary>
        public ActionResult AddVehicle()
        {
            // The guard, lookup and redirects match the other Add pages. The model's AssetTypeID
            // is fixed to Vehicle.
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    var TPVehicleModel = new TPVehicleViewModel()
                    {
                        TaxPayerID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        TaxPayerRIN = ObjIndividualResult.IndividualRIN,
                        TaxPayerTIN = ObjIndividualResult.TIN,
                        TaxPayerName = ObjIndividualResult.FirstName + " " + ObjIndividualResult.LastName,
                        MobileNumber = ObjIndividualResult.MobileNumber1,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        AssetTypeID = (int)EnumList.AssetType.Vehicle
                    };

                    // Called without a model, so the vehicle lookups use default IDs for their
                    // Include strings.
                    UI_FillVehicleDropDown();

                    return View(TPVehicleModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Fill Building DropDown
        /// </summary>
        /// <param name="pObjBuildingViewModel"></param>
        public void UI_FillBuildingDropDown(TPBuildingViewModel pObjBuildingViewModel = null)
        {
            // Building version of the helper. Besides the building lookups, it loads unit purpose,
            // function, occupancy and size lists with only the Active filter. It also places the
            // session's building-unit list in ViewBag for the form's unit table.
            if (pObjBuildingViewModel != null)
                pObjBuildingViewModel.AssetTypeID = (int)EnumList.AssetType.Building;
            else if (pObjBuildingViewModel == null)
                pObjBuildingViewModel = new TPBuildingViewModel();

            UI_FillTaxPayerRoleDropDown(new TaxPayer_Roles()
            {
                TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                AssetTypeID = (int)EnumList.AssetType.Building
            });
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
            // Wards are narrowed by LGAID, as in the land helper.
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
            UI_FillUnitPurposeDropDown(new Unit_Purpose()
            {
                intStatus = (int)EnumList.Status.Active,
            });
            UI_FillUnitFunctionDropDown(new Unit_Function()
            {
                intStatus = (int)EnumList.Status.Active,
            });
            UI_FillUnitOccupancyDropDown(new Unit_Occupancy()
            {
                intStatus = (int)EnumList.Status.Active,
            });
            UI_FillSizeDropDown(new Size()
            {
                intStatus = (int)EnumList.Status.Active,
            });
            // Copies SessionManager.LstBuildingUnit as it stands at call time. Whatever units the
            // session already holds appear in the view.
            ViewBag.BuildingUnitList = SessionManager.LstBuildingUnit;
        }

        /// <summary>
        /// Description: To Load Add Building
        /// </summary>
        public ActionResult AddBuilding()
        {
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    // Unlike the other Add pages, FirstName is trimmed before the space and
                    // LastName are appended to form TaxPayerName.
                    var TPBuildingModel = new TPBuildingViewModel()
                    {
                        TaxPayerID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        TaxPayerRIN = ObjIndividualResult.IndividualRIN,
                        TaxPayerTIN = ObjIndividualResult.TIN,
                        TaxPayerName = ObjIndividualResult.FirstName.Trim() + " " + ObjIndividualResult.LastName,
                        MobileNumber = ObjIndividualResult.MobileNumber1,
                        ContactAddress = ObjIndividualResult.ContactAddress,
                        AssetTypeID = (int)EnumList.AssetType.Building
                    };
                    // The session unit list is replaced with an empty list before the dropdowns
                    // are filled, because UI_FillBuildingDropDown copies that list into ViewBag.
                    // With the two lines reversed, units left in the session from an earlier
                    // building form would show on a new one.
                    SessionManager.LstBuildingUnit = new List<Building_BuildingUnit>();
                    UI_FillBuildingDropDown();
                    return View(TPBuildingModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Generate Service Bill
        /// </summary>
        public ActionResult GenerateServiceBill()
        {
            // Opens the page where the individual picks MDA services for a new service bill. It
            // has the usual session guard and profile lookup.
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    GenerateServiceBillViewModel GenerateServiceBillModel = new GenerateServiceBillViewModel()
                    {
                        TaxPayerID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                        TaxPayerTypeName = ObjIndividualResult.TaxPayerTypeName,
                        TaxPayerRIN = ObjIndividualResult.IndividualRIN,
                        TaxPayerTIN = ObjIndividualResult.TIN,
                        TaxPayerName = ObjIndividualResult.FirstName + " " + ObjIndividualResult.LastName,
                        ContactNumber = ObjIndividualResult.MobileNumber1,
                        ContactAddress = ObjIndividualResult.ContactAddress
                    };
                    // The services offered for billing are requested for this taxpayer's ID with
                    // the Individual type.
                    ViewBag.MDAServiceInformation = new BLMDAService().BL_GetMDAServiceForServiceBill((int)EnumList.TaxPayerType.Individual, GenerateServiceBillModel.TaxPayerID);

                    return View(GenerateServiceBillModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Generate Service Bill
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult GenerateServiceBill(GenerateServiceBillViewModel pObjGenerateServiceBillModel)
        {
            // An invalid post rebuilds the service list from the posted TaxPayerID, because
            // ViewBag contents from the GET request do not carry over to this request.
            if (!ModelState.IsValid)
            {
                var mArrData = new BLMDAService().BL_GetMDAServiceForServiceBill((int)EnumList.TaxPayerType.Individual, pObjGenerateServiceBillModel.TaxPayerID);
                ViewBag.MDAServiceInformation = mArrData;

                return View(pObjGenerateServiceBillModel);
            }
            else
            {
                // The chosen IDs are joined with commas and encrypted into the stsmid query value.
                // For IDs 3 and 7 the plain text is "3,7". A null MDAServiceIds becomes an empty
                // array and so an encrypted empty string. tpid and tprin also travel in the URL,
                // but AddServiceBill reads the taxpayer from the session.
                return RedirectToAction("AddServiceBill", new { tpid = pObjGenerateServiceBillModel.TaxPayerID, tprin = pObjGenerateServiceBillModel.TaxPayerRIN, stsmid = EncryptDecrypt.Encrypt(string.Join(",", pObjGenerateServiceBillModel.MDAServiceIds ?? new int[0])) });
            }
        }

        /// <summary>
        /// Description: To View Add Service Bill
        /// </summary>
        public ActionResult AddServiceBill()
        {
            // A missing stsmid becomes an empty string before decryption.
            string stsmid = Request.QueryString["stsmid"] ?? string.Empty;
            if (SessionManager.TaxPayerID > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ObjIndividualResult = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ObjIndividualResult != null)
                {
                    // The new bill's settlement due date defaults to the current time from
                    // CommUtil. The taxpayer identity comes from the session profile.
                    ServiceBillViewModel pObjServiceBillModel = new ServiceBillViewModel()
                    {
                        TaxPayerID = ObjIndividualResult.IndividualID.GetValueOrDefault(),
                        TaxPayerRIN = ObjIndividualResult.IndividualRIN,
                        TaxPayerName = ObjIndividualResult.FirstName + " " + ObjIndividualResult.LastName,
                        TaxPayerAddress = ObjIndividualResult.ContactAddress,
                        SettlementDuedate = CommUtil.GetCurrentDateTime(),
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                    };

                    // These two lists become the working copy of the bill, held in the session
                    // between this page and its POST. Items point to their service through
                    // MDAService_RowID and not through database keys, because nothing has been
                    // saved yet.
                    IList<ServiceBill_MDAService> lst_MDAService = new List<ServiceBill_MDAService>();
                    IList<ServiceBill_MDAServiceItem> lst_MDAServiceItem = new List<ServiceBill_MDAServiceItem>();

                    BLMDAService pObjBLMDAService = new BLMDAService();
                    BLMDAServiceItem pObjBLMDAServiceItem = new BLMDAServiceItem();

                    string mstrDecryptMDAIDs = EncryptDecrypt.Decrypt(stsmid);
                    // RemoveEmptyEntries drops blanks caused by doubled or trailing commas, so
                    // "3,,7," yields two IDs. The whitespace check below also skips entries made
                    // only of spaces.
                    string[] mArr_Ids = mstrDecryptMDAIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strMDAID in mArr_Ids)
                    {
                        if (!string.IsNullOrWhiteSpace(strMDAID))
                        {
                            //reterived MDA Service
                            var pObjMDAService = pObjBLMDAService.BL_GetMDAServiceDetails(new MDA_Services() { MDAServiceID = TrynParse.parseInt(strMDAID), IntStatus = (int)EnumList.SettingsSBID.GeneratedBill });
                            // A service that the lookup does not return is skipped, so the bill
                            // carries only services that were found. RowID is the list count plus
                            // one, numbering services 1, 2, 3 in the order their IDs appeared.
                            // Items use the same scheme in their own list.
                            if (pObjMDAService != null)
                            {
                                //save MDA Service
                                var objMDAServiceModel = new ServiceBill_MDAService()
                                {
                                    RowID = lst_MDAService.Count + 1,
                                    MDAServiceID = pObjMDAService.MDAServiceID.GetValueOrDefault(),
                                    MDAServiceName = pObjMDAService.MDAServiceCode + " - " + pObjMDAService.MDAServiceName,
                                    intTrack = EnumList.Track.Add,
                                    TaxYear = pObjMDAService.TaxYear.GetValueOrDefault()
                                };
                                lst_MDAService.Add(objMDAServiceModel);

                                //save MDA Service Items Under MDA Service
                                string[] arrMDASI_IDs = pObjMDAService.MDAServiceItemIds.Split(',');
                                // MDAServiceItemIds is a comma-separated string on the service. It
                                // is split without removing empty entries. The check below drops
                                // blanks and anything else for which TrynParse.parseInt gives no
                                // positive value.
                                foreach (string mstrMDASI_ID in arrMDASI_IDs)
                                {
                                    // When the item's ComputationID is 2, the billed amount is
                                    // ServiceAmount × Percentage / 100. Otherwise it is
                                    // ServiceAmount itself. Both the base and the billed amount
                                    // are kept. For a base of 2,000 at 5 percent, the first case
                                    // gives 100 and the other case gives 2,000. MDAService_RowID
                                    // ties the item to the service row added just above.
                                    if (TrynParse.parseInt(mstrMDASI_ID) > 0)
                                    {
                                        //retrive MDA Service Item
                                        var pObjMDAServiceItem = pObjBLMDAServiceItem.BL_GetMDAServiceItemDetails(new MDA_Service_Items() { intStatus = (int)EnumList.SettingsSBID.GeneratedBill, MDAServiceItemID = TrynParse.parseInt(mstrMDASI_ID) });

                                        //save MDA Service Item 
                                        var objMDAServiceItemModel = new ServiceBill_MDAServiceItem()
                                        {
                                            RowID = lst_MDAServiceItem.Count + 1,
                                            ComputationID = pObjMDAServiceItem.ComputationID.GetValueOrDefault(),
                                            ComputationName = pObjMDAServiceItem.ComputationName,
                                            MDAServiceItemID = pObjMDAServiceItem.MDAServiceItemID.GetValueOrDefault(),
                                            MDAServiceItemName = pObjMDAServiceItem.MDAServiceItemName,
                                            MDAServiceItemReferenceNo = pObjMDAServiceItem.MDAServiceItemReferenceNo,
                                            MDAService_RowID = objMDAServiceModel.RowID,
                                            Percentage = pObjMDAServiceItem.Percentage.GetValueOrDefault(),
                                            ServiceBaseAmount = pObjMDAServiceItem.ServiceAmount.GetValueOrDefault(),
                                            ServiceAmount = pObjMDAServiceItem.ComputationID == 2 ? pObjMDAServiceItem.ServiceAmount.GetValueOrDefault() * pObjMDAServiceItem.Percentage.GetValueOrDefault() / 100 : pObjMDAServiceItem.ServiceAmount.GetValueOrDefault(),
                                            intTrack = EnumList.Track.Add
                                        };
                                        lst_MDAServiceItem.Add(objMDAServiceItemModel);
                                    }
                                }
                                // The service's amount is the sum of its own items' billed
                                // amounts, matched by RowID: items of 100 and 250 give 350. This
                                // runs after the inner loop so that every item of this service is
                                // counted.
                                objMDAServiceModel.ServiceAmount = lst_MDAServiceItem.Where(t => t.MDAService_RowID == objMDAServiceModel.RowID).Sum(t => t.ServiceAmount);
                            }
                        }
                    }
                    // Both session lists are overwritten here, replacing any earlier working bill.
                    // The POST action reads them back as the source of what gets saved.
                    SessionManager.lstMDAService = lst_MDAService;
                    SessionManager.lstMDAServiceItem = lst_MDAServiceItem;

                    // Rows tracked as Delete are hidden from the view. On a fresh bill every row
                    // is tracked as Add, so all of them show.
                    ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();

                    return View(pObjServiceBillModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Save Add Service Bill
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddServiceBill(ServiceBillViewModel pObjServiceBillModel)
        {
            // An invalid post shows the form again with the service rows still held in the
            // session. Nothing is written.
            if (!ModelState.IsValid)
            {
                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();

                return View(pObjServiceBillModel);
            }
            else
            {
                // TaxPayerID and type are overwritten from the session and from the Individual
                // constant, so posted values for them have no effect.
                pObjServiceBillModel.TaxPayerID = SessionManager.TaxPayerID;
                pObjServiceBillModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual;

                // All inserts below run in one TransactionScope. The bill becomes permanent only
                // if Complete is called before the scope is disposed. Any return before that
                // leaves the work uncommitted.
                using (TransactionScope objTransactionScope = new TransactionScope())
                {
                    #region Save into Database
                    // Null session lists are replaced by empty ones, so the count check below
                    // decides what happens instead of a null dereference.
                    IList<ServiceBill_MDAServiceItem> mLstSBMSI = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();
                    IList<ServiceBill_MDAService> mLstSBMS = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();
                    int intActiveMDAServices = mLstSBMS.Where(t => t.intTrack != EnumList.Track.Delete).Count();

                    // At least one non-deleted service is required. With none, the form returns
                    // before anything is written.
                    if (intActiveMDAServices == 0)
                    {
                        ViewBag.Message = "Please Add Atleast One MDA Service";
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        return View(pObjServiceBillModel);
                    }

                    BLServiceBill mObj_BLServiceBill = new BLServiceBill();
                    // ServiceBillAmount is the sum over all non-deleted items in the session,
                    // across every service: items of 100, 250 and 400 give 750. ServiceBillID is 0
                    // here, while EditServiceBill passes the existing ID to the same method. The
                    // bill starts UnSettled and Active.
                    var mObj_ServiceBill = new ServiceBill()
                    {
                        ServiceBillID = 0,
                        TaxPayerID = pObjServiceBillModel.TaxPayerID,
                        TaxPayerTypeID = pObjServiceBillModel.TaxPayerTypeID,
                        ServiceBillAmount = mLstSBMSI.Count > 0 ? mLstSBMSI.Where(t => t.intTrack != EnumList.Track.Delete).Sum(t => t.ServiceAmount) : 0,
                        ServiceBillDate = CommUtil.GetCurrentDateTime(),
                        Notes = pObjServiceBillModel.Notes,
                        SettlementDueDate = pObjServiceBillModel.SettlementDuedate,
                        SettlementStatusID = (int)EnumList.SettlementStatus.UnSettled,
                        Active = true,
                        CreatedBy = SessionManager.UserID,
                        CreatedDate = CommUtil.GetCurrentDateTime()
                    };

                    try
                    {
                        // AdditionalData on a successful response supplies the ServiceBillID that
                        // each service mapping below is linked to.
                        var mObj_FuncResponse = mObj_BLServiceBill.BL_InsertUpdateServiceBill(mObj_ServiceBill);
                        if (mObj_FuncResponse.Success)
                        {
                            // Services are written one at a time, each followed by its items,
                            // because an item row needs the SBSID returned when its service row is
                            // saved.
                            foreach (var mObjSBS in mLstSBMS.Where(t => t.intTrack != EnumList.Track.Delete))
                            {
                                /*INSERT_START_MDAService*/
                                MAP_ServiceBill_MDAService pObjMAPServiceBill_MDAService = new MAP_ServiceBill_MDAService()
                                {
                                    ServiceBillID = mObj_FuncResponse.AdditionalData.ServiceBillID,
                                    MDAServiceID = mObjSBS.MDAServiceID,
                                    ServiceAmount = mObjSBS.ServiceAmount,
                                    ServiceBillYear = mObjSBS.TaxYear,
                                    CreatedBy = SessionManager.UserID,
                                    CreatedDate = CommUtil.GetCurrentDateTime()
                                };
                                // The service mapping stores the amount and tax year that the GET
                                // step computed, not values read fresh from the service
                                // definition.
                                var mObjFuncResponse_MDAService = mObj_BLServiceBill.BL_InsertUpdateMDAService(pObjMAPServiceBill_MDAService);
                                if (mObjFuncResponse_MDAService.Success)
                                {
                                    /*INSERT_START_MDAServiceItem*/
                                    IList<MAP_ServiceBill_MDAServiceItem> mLstMDAServiceItem = new List<MAP_ServiceBill_MDAServiceItem>();
                                    // Items are matched to the current service by RowID, the
                                    // session-only link set in the GET. Every matching item is
                                    // saved as UnPaid.
                                    foreach (var mObjSBSI in mLstSBMSI.Where(t => t.MDAService_RowID == mObjSBS.RowID))
                                    {
                                        MAP_ServiceBill_MDAServiceItem mObjSBSMSI = new MAP_ServiceBill_MDAServiceItem()
                                        {
                                            SBSID = mObjFuncResponse_MDAService.AdditionalData.SBSID,
                                            MDAServiceItemID = mObjSBSI.MDAServiceItemID,
                                            ServiceBaseAmount = mObjSBSI.ServiceBaseAmount,
                                            ServiceAmount = mObjSBSI.ServiceAmount,
                                            Percentage = mObjSBSI.Percentage,
                                            PaymentStatusID = (int)EnumList.PaymentStatus.UnPaid,
                                            CreatedBy = SessionManager.UserID,
                                            CreatedDate = CommUtil.GetCurrentDateTime()
                                        };
                                        mLstMDAServiceItem.Add(mObjSBSMSI);
                                    }
                                    // All items of one service go to BL_InsertServiceBillItem as a
                                    // single list. A service with no matching items passes an
                                    // empty list.
                                    var mObjFuncResponse_MDAServiceItem = mObj_BLServiceBill.BL_InsertServiceBillItem(mLstMDAServiceItem);
                                    if (!mObjFuncResponse_MDAServiceItem.Success)
                                    {
                                        // A failed response is turned into an exception so that
                                        // control jumps to the catch, which rolls the whole bill
                                        // back. If the response's Exception is null, the throw
                                        // raises a NullReferenceException, which the same catch
                                        // handles.
                                        throw mObjFuncResponse_MDAServiceItem.Exception;
                                    }
                                    /*INSERT_END_MDAServiceItem*/
                                }
                                else
                                {
                                    throw mObjFuncResponse_MDAService.Exception;
                                }
                                /*INSERT_END_MDAService*/
                            }

                            // Notifications run inside the transaction, after all rows are written
                            // and before Complete. An exception while notifying therefore also
                            // rolls the bill back.
                            if (GlobalDefaultValues.SendNotification)
                            {
                                //SEND EMAIL & SMS
                                var serviceBillDetails = mObj_BLServiceBill.BL_GetServiceBillDetails(new ServiceBill()
                                {
                                    ServiceBillID = mObj_FuncResponse.AdditionalData.ServiceBillID,
                                    IntStatus = (int)EnumList.Status.NotDeleted
                                });

                                // The bill is read back with the NotDeleted status for its
                                // reference number and stored amount, and the taxpayer is reloaded
                                // with the Active status for contact details.
                                var taxPayer = new BLIndividual().BL_GetIndividualDetails(new Individual() { IndividualID = pObjServiceBillModel.TaxPayerID, intStatus = (int)EnumList.Status.Active });

                                var lstRulenames = mObj_BLServiceBill.BL_GetMDAServiceList(serviceBillDetails.ServiceBillID.GetValueOrDefault());
                                // The MDA service names are joined with commas and no spaces into
                                // RuleNames: services named X and Y give "X,Y".
                                string ruleNames = String.Join(",", lstRulenames.Select(t => t.MDAServiceName).ToArray());

                                // Both lookups must succeed for a message to be built. Email and
                                // SMS then each depend on their own non-blank contact field.
                                if (taxPayer != null && serviceBillDetails != null)
                                {
                                    EmailDetails mObjEmail = new EmailDetails()
                                    {
                                        TaxPayerTypeID = taxPayer.TaxPayerTypeID.GetValueOrDefault(),
                                        TaxPayerTypeName = taxPayer.TaxPayerTypeName,
                                        TaxPayerID = taxPayer.IndividualID.GetValueOrDefault(),
                                        TaxPayerName = taxPayer.FirstName + " " + taxPayer.LastName,
                                        TaxPayerRIN = taxPayer.IndividualRIN,
                                        TaxPayerMobileNumber = taxPayer.MobileNumber1,
                                        TaxPayerEmail = taxPayer.EmailAddress1,
                                        BillRefNo = serviceBillDetails.ServiceBillRefNo,
                                        BillAmount = CommUtil.GetFormatedCurrency(serviceBillDetails.ServiceBillAmount),
                                        BillTypeName = "Service Bill",
                                        LoggedInUserID = SessionManager.UserID,
                                        RuleNames = ruleNames
                                    };

                                    if (!string.IsNullOrWhiteSpace(taxPayer.EmailAddress1))
                                    {
                                        BLEmailHandler.BL_BillGenerated(mObjEmail);
                                    }

                                    if (!string.IsNullOrWhiteSpace(taxPayer.MobileNumber1))
                                    {
                                        UtilityController.BL_BillGenerated(mObjEmail);
                                    }
                                }
                            }
                            // Complete marks the scope for commit. The commit happens when the
                            // using block disposes the scope as the return below leaves it.
                            objTransactionScope.Complete();
                            FlashMessage.Info(mObj_FuncResponse.Message);
                            // tpid and tprin are added to the Details URL, but Details itself
                            // reads the taxpayer from the session.
                            return RedirectToAction("Details", "IndividualPanel", new { tpid = pObjServiceBillModel.TaxPayerID, tprin = pObjServiceBillModel.TaxPayerRIN });
                        }
                        else
                        {
                            ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                            ViewBag.Message = mObj_FuncResponse.Message;
                            // Rollback aborts the ambient transaction immediately. Disposing the
                            // scope afterwards does not commit, since Complete was never called.
                            Transaction.Current.Rollback();
                            return View(pObjServiceBillModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        /*Send Error Message*/
                        Logger.SendErrorToText(ex);
                        // The exception is logged to text and to Elmah. The form is then shown
                        // again from the session rows, the transaction is rolled back, and a fixed
                        // message is shown.
                        ErrorSignal.FromCurrentContext().Raise(ex);
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        ViewBag.Message = "Error occurred while saving service bill";
                        Transaction.Current.Rollback();
                        return View(pObjServiceBillModel);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Description: To View Edit Service Bill
        /// </summary>
        /// <param name="sbid" >Service BillID</param>
        public ActionResult EditServiceBill(int? sbid)
        {
            // sbid is nullable, and a null compares as not greater than 0, so a missing ID
            // redirects to Dashboard just as zero does.
            if (SessionManager.TaxPayerID > 0 && sbid > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ind_ObjIndividual = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                var sob_MDAService = new BLMDAService();
                var sob_MDAServiceItem = new BLMDAServiceItem();
                var sob_ServiceBill = new BLServiceBill();
                // The bill is fetched with the GeneratedBill status setting. The test below then
                // requires it to belong to the session taxpayer with the Individual type, so
                // another taxpayer's bill ID also lands on Dashboard.
                var obj_ServiceBill = sob_ServiceBill.BL_GetServiceBillDetails(new ServiceBill()
                {
                    ServiceBillID = sbid ?? 0,
                    IntStatus = (int)EnumList.SettingsSBID.GeneratedBill
                });

                if (ind_ObjIndividual != null && obj_ServiceBill != null && obj_ServiceBill.TaxPayerID == SessionManager.TaxPayerID && obj_ServiceBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Individual)
                {
                    // Null IDs and dates from the stored bill fall back to 0 or the default
                    // DateTime, and the taxpayer header comes from the session profile.
                    var pObjServiceBillModel = new ServiceBillViewModel()
                    {
                        TaxPayerID = ind_ObjIndividual.IndividualID ?? 0,
                        TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual,
                        TaxPayerRIN = ind_ObjIndividual.IndividualRIN,
                        TaxPayerName = ind_ObjIndividual.FirstName + " " + ind_ObjIndividual.LastName,
                        TaxPayerAddress = ind_ObjIndividual.ContactAddress,
                        Notes = obj_ServiceBill.Notes,
                        ServiceBillID = sbid ?? 0,
                        SettlementDuedate = obj_ServiceBill.SettlementDueDate.GetValueOrDefault(),
                        ServiceBillDate = obj_ServiceBill.ServiceBillDate.GetValueOrDefault()
                    };

                    // Stored rows are turned into the same session working lists that
                    // AddServiceBill builds. Here they are tracked as Fetch and carry their
                    // database keys in TablePKID: SBSID for services and SBSIID for items. The
                    // POST needs those keys for updates and deletes.
                    IList<ServiceBill_MDAService> lst_MDAService = new List<ServiceBill_MDAService>();
                    IList<ServiceBill_MDAServiceItem> lst_MDAServiceItem = new List<ServiceBill_MDAServiceItem>();

                    var mLst_SBS = sob_ServiceBill.BL_GetMDAServices(obj_ServiceBill.ServiceBillID.GetValueOrDefault());
                    // Each stored service row gets a fresh RowID from 1 upward. Its display name
                    // and tax year are read through its MDA_Services property.
                    foreach (var objSBS in mLst_SBS)
                    {
                        //save MDA Service
                        var objMDAServiceModel = new ServiceBill_MDAService()
                        {
                            RowID = lst_MDAService.Count + 1,
                            TablePKID = objSBS.SBSID,
                            MDAServiceID = objSBS.MDAServiceID ?? 0,
                            ServiceAmount = objSBS.ServiceAmount ?? 0,
                            MDAServiceName = objSBS.MDA_Services.MDAServiceCode + " - " + objSBS.MDA_Services.MDAServiceName,
                            TaxYear = objSBS.MDA_Services.TaxYear ?? 0,
                            intTrack = EnumList.Track.Fetch
                        };
                        lst_MDAService.Add(objMDAServiceModel);

                        // Items are loaded per stored service row. Name, reference number and
                        // computation come from the current item definition. Amounts and
                        // percentage come from the stored row, so the figures shown are those
                        // saved with this bill.
                        var mLst_SBSI = sob_ServiceBill.BL_GetServiceBillItems(objSBS.SBSID);
                        foreach (var objSBSI in mLst_SBSI)
                        {
                            //retrive MDA Service Item
                            var pObjMDAServiceItem = sob_MDAServiceItem.BL_GetMDAServiceItemDetails(new MDA_Service_Items() { intStatus = (int)EnumList.SettingsSBID.GeneratedBill, MDAServiceItemID = objSBSI.MDAServiceItemID ?? 0 });

                            //save MDA Service Item 
                            var objMDAServiceItemModel = new ServiceBill_MDAServiceItem()
                            {
                                RowID = lst_MDAServiceItem.Count + 1,
                                MDAService_RowID = objMDAServiceModel.RowID,
                                TablePKID = objSBSI.SBSIID,
                                MDAServiceItemID = objSBSI.MDAServiceItemID ?? 0,
                                MDAServiceItemName = pObjMDAServiceItem.MDAServiceItemName,
                                MDAServiceItemReferenceNo = pObjMDAServiceItem.MDAServiceItemReferenceNo,
                                ServiceAmount = objSBSI.ServiceAmount ?? 0,
                                ServiceBaseAmount = objSBSI.ServiceBaseAmount ?? 0,
                                ComputationID = pObjMDAServiceItem.ComputationID ?? 0,
                                ComputationName = pObjMDAServiceItem.ComputationName,
                                Percentage = objSBSI.Percentage ?? 0,
                                intTrack = EnumList.Track.Fetch
                            };
                            lst_MDAServiceItem.Add(objMDAServiceItemModel);
                        }
                    }

                    // Replacing the session lists here discards any working bill left from an
                    // earlier add or edit page.
                    SessionManager.lstMDAService = lst_MDAService;
                    SessionManager.lstMDAServiceItem = lst_MDAServiceItem;

                    ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                    return View(pObjServiceBillModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Save Edit Service Bill
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditServiceBill(ServiceBillViewModel pObjServiceBillModel)
        {
            // An invalid post shows the form again from the session rows without touching the
            // database.
            if (!ModelState.IsValid)
            {
                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();

                return View(pObjServiceBillModel);
            }
            else
            {
                // Ownership is checked again on post because ServiceBillID comes from the form. A
                // bill that is missing, belongs to another taxpayer, or is not an Individual's
                // bill sends the user to Dashboard before anything is written.
                var mObj_ExistingServiceBill = new BLServiceBill().BL_GetServiceBillDetails(new ServiceBill()
                {
                    ServiceBillID = pObjServiceBillModel.ServiceBillID,
                    IntStatus = (int)EnumList.SettingsSBID.GeneratedBill
                });

                if (SessionManager.TaxPayerID <= 0 || mObj_ExistingServiceBill == null || mObj_ExistingServiceBill.TaxPayerID != SessionManager.TaxPayerID || mObj_ExistingServiceBill.TaxPayerTypeID != (int)EnumList.TaxPayerType.Individual)
                {
                    return RedirectToAction("Dashboard", "IndividualPanel");
                }

                // The taxpayer fields are overwritten from the session so that the redirect and
                // notifications below use the logged-in taxpayer.
                pObjServiceBillModel.TaxPayerID = SessionManager.TaxPayerID;
                pObjServiceBillModel.TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual;

                // Header and row changes share one TransactionScope, with the same
                // Complete-or-rollback rule as in AddServiceBill.
                using (TransactionScope objTransactionScope = new TransactionScope())
                {
                    IList<ServiceBill_MDAServiceItem> mLstSBMSI = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();
                    IList<ServiceBill_MDAService> mLstSBMS = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();
                    // As in AddServiceBill, at least one service not marked Delete must remain, or
                    // the form is returned unchanged.
                    int intActiveMDAServices = mLstSBMS.Where(t => t.intTrack != EnumList.Track.Delete).Count();

                    if (intActiveMDAServices == 0)
                    {
                        ViewBag.Message = "Please Add Atleast One MDA Service";
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        return View(pObjServiceBillModel);
                    }

                    BLServiceBill mObj_BLServiceBill = new BLServiceBill();
                    // Only the changing header fields are set: the recomputed total over
                    // non-deleted items, notes, due date and modification stamp. For example,
                    // removing a 250 item from a 750 bill gives 500.
                    var mObj_ServiceBill = new ServiceBill()
                    {
                        ServiceBillID = pObjServiceBillModel.ServiceBillID,
                        ServiceBillAmount = mLstSBMSI.Count > 0 ? mLstSBMSI.Where(t => t.intTrack != EnumList.Track.Delete).Sum(t => t.ServiceAmount) : 0,
                        Notes = pObjServiceBillModel.Notes,
                        SettlementDueDate = pObjServiceBillModel.SettlementDuedate,
                        ModifiedBy = SessionManager.UserID,
                        ModifiedDate = CommUtil.GetCurrentDateTime()
                    };

                    try
                    {
                        // The response's AdditionalData supplies the ServiceBillID that the added
                        // and edited mappings below are linked to.
                        var mObj_FuncResponse = mObj_BLServiceBill.BL_InsertUpdateServiceBill(mObj_ServiceBill);
                        if (mObj_FuncResponse.Success)
                        {
                            #region SAVE CHANGES INTO DATABASE

                            // Each session service row is handled according to its intTrack. Add
                            // inserts a new mapping and its items. Delete removes the mapping by
                            // TablePKID. Edit updates the mapping and its items by their keys.
                            // Fetch rows match no branch and are left as stored.
                            foreach (var mObjSBS in mLstSBMS)
                            {
                                // An Add row follows the same insert sequence as in
                                // AddServiceBill, linked to the existing bill.
                                if (mObjSBS.intTrack == EnumList.Track.Add)
                                {
                                    /*INSERT_START_MDAService*/
                                    MAP_ServiceBill_MDAService mObjMAPServiceBill_MDAService = new MAP_ServiceBill_MDAService()
                                    {
                                        ServiceBillID = mObj_FuncResponse.AdditionalData.ServiceBillID,
                                        MDAServiceID = mObjSBS.MDAServiceID,
                                        ServiceAmount = mObjSBS.ServiceAmount,
                                        ServiceBillYear = mObjSBS.TaxYear,
                                        CreatedBy = SessionManager.UserID,
                                        CreatedDate = CommUtil.GetCurrentDateTime()
                                    };
                                    var mObjFuncResponse_MDAService = mObj_BLServiceBill.BL_InsertUpdateMDAService(mObjMAPServiceBill_MDAService);
                                    if (mObjFuncResponse_MDAService.Success)
                                    {
                                        /*INSERT_START_MDAServiceItem*/
                                        IList<MAP_ServiceBill_MDAServiceItem> mLstMDAServiceItem = new List<MAP_ServiceBill_MDAServiceItem>();
                                        // Items are gathered by the service's session RowID and
                                        // all saved as UnPaid under the new SBSID.
                                        foreach (var mObjSBSI in mLstSBMSI.Where(t => t.MDAService_RowID == mObjSBS.RowID))
                                        {
                                            MAP_ServiceBill_MDAServiceItem mObjSBSMSI = new MAP_ServiceBill_MDAServiceItem()
                                            {
                                                SBSID = mObjFuncResponse_MDAService.AdditionalData.SBSID,
                                                MDAServiceItemID = mObjSBSI.MDAServiceItemID,
                                                ServiceBaseAmount = mObjSBSI.ServiceBaseAmount,
                                                ServiceAmount = mObjSBSI.ServiceAmount,
                                                Percentage = mObjSBSI.Percentage,
                                                PaymentStatusID = (int)EnumList.PaymentStatus.UnPaid,
                                                CreatedBy = SessionManager.UserID,
                                                CreatedDate = CommUtil.GetCurrentDateTime()
                                            };
                                            mLstMDAServiceItem.Add(mObjSBSMSI);
                                        }
                                        var mObjFuncResponse_MDAServiceItem = mObj_BLServiceBill.BL_InsertServiceBillItem(mLstMDAServiceItem);
                                        if (!mObjFuncResponse_MDAServiceItem.Success)
                                        {
                                            throw mObjFuncResponse_MDAServiceItem.Exception;
                                        }
                                        /*INSERT_END_MDAServiceItem*/
                                    }
                                    else
                                    {
                                        throw mObjFuncResponse_MDAService.Exception;
                                    }
                                    /*INSERT_END_MDAService*/
                                }
                                else if (mObjSBS.intTrack == EnumList.Track.Delete)
                                {
                                    // Delete passes only the service row's database key to
                                    // BL_DeleteMDAService. This controller sends no item rows for
                                    // a deleted service.
                                    var mObj_FuncResponse_DMSI = mObj_BLServiceBill.BL_DeleteMDAService(mObjSBS.TablePKID);
                                    if (!mObj_FuncResponse_DMSI.Success)
                                    {
                                        throw mObj_FuncResponse_DMSI.Exception;
                                    }
                                }
                                else if (mObjSBS.intTrack == EnumList.Track.Edit)
                                {
                                    /*UPDATE_START_MDAService*/
                                    MAP_ServiceBill_MDAService mObj_MAPServiceBill_MDAService = new MAP_ServiceBill_MDAService()
                                    {
                                        SBSID = mObjSBS.TablePKID,
                                        ServiceBillID = mObj_FuncResponse.AdditionalData.ServiceBillID,
                                        MDAServiceID = mObjSBS.MDAServiceID,
                                        ServiceAmount = mObjSBS.ServiceAmount,
                                        ServiceBillYear = mObjSBS.TaxYear,
                                        ModifiedBy = SessionManager.UserID,
                                        ModifiedDate = CommUtil.GetCurrentDateTime()
                                    };
                                    // For Edit, the mapping carries SBSID from TablePKID so that
                                    // the stored row is addressed. Its amount and year are taken
                                    // from the session row.
                                    var mObj_FuncResponse_MDAService = mObj_BLServiceBill.BL_InsertUpdateMDAService(mObj_MAPServiceBill_MDAService);
                                    if (mObj_FuncResponse_MDAService.Success)
                                    {
                                        /*INSERT_START_MDAServiceItem*/
                                        IList<MAP_ServiceBill_MDAServiceItem> mLstMDAServiceItem = new List<MAP_ServiceBill_MDAServiceItem>();
                                        // Each item of the edited service carries its own stored
                                        // key in SBSIID, so the business layer can tell which item
                                        // row each entry refers to.
                                        foreach (var mObjSBSI in mLstSBMSI.Where(t => t.MDAService_RowID == mObjSBS.RowID))
                                        {
                                            MAP_ServiceBill_MDAServiceItem mObjSBSMSI = new MAP_ServiceBill_MDAServiceItem()
                                            {
                                                SBSIID = mObjSBSI.TablePKID,
                                                SBSID = mObj_FuncResponse_MDAService.AdditionalData.SBSID,
                                                MDAServiceItemID = mObjSBSI.MDAServiceItemID,
                                                ServiceBaseAmount = mObjSBSI.ServiceBaseAmount,
                                                ServiceAmount = mObjSBSI.ServiceAmount,
                                                Percentage = mObjSBSI.Percentage,
                                                PaymentStatusID = (int)EnumList.PaymentStatus.UnPaid,
                                                ModifiedBy = SessionManager.UserID,
                                                ModifiedDate = CommUtil.GetCurrentDateTime()
                                            };
                                            mLstMDAServiceItem.Add(mObjSBSMSI);
                                        }
                                        // Edited items go through the same
                                        // BL_InsertServiceBillItem call as new ones. They differ
                                        // only in having SBSIID and the Modified fields set.
                                        var mObj_FuncResponse_MDAServiceItem = mObj_BLServiceBill.BL_InsertServiceBillItem(mLstMDAServiceItem);
                                        if (!mObj_FuncResponse_MDAServiceItem.Success)
                                        {
                                            throw mObj_FuncResponse_MDAServiceItem.Exception;
                                        }
                                        /*UPDATE_END_MDAServiceItem*/
                                    }
                                    else
                                    {
                                        throw mObj_FuncResponse_MDAService.Exception;
                                    }
                                    /*INSERT_END_MDAService*/
                                }
                            }

                            // After all rows are processed, notifications follow the same rules as
                            // in AddServiceBill and still run before Complete.
                            if (GlobalDefaultValues.SendNotification)
                            {
                                //SEND EMAIL & SMS
                                var serviceBillDetails = mObj_BLServiceBill.BL_GetServiceBillDetails(new ServiceBill()
                                {
                                    ServiceBillID = mObj_FuncResponse.AdditionalData.ServiceBillID,
                                    IntStatus = (int)EnumList.Status.NotDeleted
                                });

                                // The contact details and rule names for the message come from
                                // fresh reads, so they reflect the rows just written in this
                                // transaction.
                                var taxPayer = new BLIndividual().BL_GetIndividualDetails(new Individual() { IndividualID = pObjServiceBillModel.TaxPayerID, intStatus = (int)EnumList.Status.Active });
                                var lstRulenames = mObj_BLServiceBill.BL_GetMDAServiceList(serviceBillDetails.ServiceBillID.GetValueOrDefault());

                                string ruleNames = String.Join(",", lstRulenames.Select(t => t.MDAServiceName).ToArray());

                                if (taxPayer != null && serviceBillDetails != null)
                                {
                                    EmailDetails mObjEmail = new EmailDetails()
                                    {
                                        TaxPayerTypeID = taxPayer.TaxPayerTypeID.GetValueOrDefault(),
                                        TaxPayerTypeName = taxPayer.TaxPayerTypeName,
                                        TaxPayerID = taxPayer.IndividualID.GetValueOrDefault(),
                                        TaxPayerName = taxPayer.FirstName + " " + taxPayer.LastName,
                                        TaxPayerRIN = taxPayer.IndividualRIN,
                                        TaxPayerMobileNumber = taxPayer.MobileNumber1,
                                        TaxPayerEmail = taxPayer.EmailAddress1,
                                        BillRefNo = serviceBillDetails.ServiceBillRefNo,
                                        BillAmount = CommUtil.GetFormatedCurrency(serviceBillDetails.ServiceBillAmount),
                                        BillTypeName = "Service Bill",
                                        LoggedInUserID = SessionManager.UserID,
                                        RuleNames = ruleNames
                                    };

                                    if (!string.IsNullOrWhiteSpace(taxPayer.EmailAddress1))
                                    {
                                        BLEmailHandler.BL_BillGenerated(mObjEmail);
                                    }

                                    if (!string.IsNullOrWhiteSpace(taxPayer.MobileNumber1))
                                    {
                                        UtilityController.BL_BillGenerated(mObjEmail);
                                    }
                                }
                            }
                            // The commit happens when the scope is disposed on return. The user
                            // then lands on Details with a flash message.
                            objTransactionScope.Complete();
                            FlashMessage.Info(mObj_FuncResponse.Message);
                            return RedirectToAction("Details", "IndividualPanel", new { tpid = pObjServiceBillModel.TaxPayerID, tprin = pObjServiceBillModel.TaxPayerRIN });
                            #endregion
                        }
                        else
                        {
                            // A failed header update shows the form again with its message and
                            // aborts the transaction before any service rows are touched.
                            ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                            ViewBag.Message = mObj_FuncResponse.Message;
                            Transaction.Current.Rollback();
                            return View(pObjServiceBillModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch raises the exception to Elmah, then rolls back and shows the
                        // form again from the session rows.
                        ErrorSignal.FromCurrentContext().Raise(ex);
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        ViewBag.Message = "Error occurred while saving service bill";
                        Transaction.Current.Rollback();
                        return View(pObjServiceBillModel);
                    }
                }
            }
        }

        /// <summary>
        /// Description: To View Bill Detail
        /// </summary>
        /// <param name="billid">Service BillID</param>
        /// <param name="billrefno">Service BillRefNo</param>
        public ActionResult BillDetail(int? billid, string billrefno)
        {
            // billid must be positive and a session taxpayer present. billrefno selects the bill
            // kind by its leading characters: "AB" leads to the assessment path, "SB" to the
            // service-bill path, and any other prefix to Dashboard. StartsWith compares
            // case-sensitively, so lower-case prefixes fall through to Dashboard.
            if (SessionManager.TaxPayerID > 0 && billid > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ind_ObjIndividual = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ind_ObjIndividual != null)
                {
                    if (billrefno.StartsWith("AB"))
                    {
                        var sob_Assessment = new BLAssessment();
                        var sob_AssessmentItem = new BLAssessmentItem();

                        // The ID is widened to long for AssessmentID. The record must belong to
                        // the session individual and be of the Individual type, or the user is
                        // redirected.
                        var mObj_AssessmentBill = sob_Assessment.BL_GetAssessmentDetails(new Assessment()
                        {
                            AssessmentID = (long)(billid ?? 0),
                            IntStatus = (int)EnumList.SettingsSBID.GeneratedBill
                        });

                        if (mObj_AssessmentBill != null && mObj_AssessmentBill.TaxPayerID == ind_ObjIndividual.IndividualID && mObj_AssessmentBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Individual)
                        {
                            // Rules, rule items, rule-based settlements, adjustments, late charges
                            // and settlement methods are loaded separately for the assessment.
                            // Each goes into its own ViewBag entry below.
                            var mLstMAPAssessmentRule = sob_Assessment.BL_GetAssessmentRules((mObj_AssessmentBill.AssessmentID ?? 0));
                            var mLstMAPAssessmentItem = sob_Assessment.BL_GetAssessmentRuleItem((mObj_AssessmentBill.AssessmentID ?? 0));
                            var mLstMAPAssessmentRuleSettlement = sob_Assessment.BL_GetAssessmentRuleBasedSettlement((mObj_AssessmentBill.AssessmentID ?? 0));
                            var mLstMAPAssessmentAdjustment = sob_Assessment.BL_GetAssessmentAdjustment((mObj_AssessmentBill.AssessmentID ?? 0));
                            var mLstMAPAssessmentLateCharge = sob_Assessment.BL_GetAssessmentLateCharge((mObj_AssessmentBill.AssessmentID ?? 0));
                            var mLstSettlementMethod = sob_Assessment.BL_GetSettlementMethodAssessmentRuleBased(mObj_AssessmentBill.AssessmentID ?? 0);
                            // The settlement filter pairs the assessment's ID with a ServiceBillID
                            // of -1. The service-bill branch below does the reverse.
                            var lstSettlement = new BLSettlement().BL_GetSettlementList(new Settlement() { ServiceBillID = -1, AssessmentID = mObj_AssessmentBill.AssessmentID ?? 0 });

                            // The settlement methods are wrapped in a SelectList, using their "id"
                            // property as the value and "text" as the label.
                            ViewBag.SettlementMethodList = new SelectList(mLstSettlementMethod, "id", "text");
                            ViewBag.MAPAssessmentRules = mLstMAPAssessmentRule;
                            ViewBag.AssessmentItems = mLstMAPAssessmentItem;
                            ViewBag.AssessmentRuleSettlement = mLstMAPAssessmentRuleSettlement;
                            ViewBag.SettlementList = lstSettlement;
                            ViewBag.AdjustmentList = mLstMAPAssessmentAdjustment;
                            ViewBag.LateChargeList = mLstMAPAssessmentLateCharge;

                            // An explicit view name is needed because neither detail view is named
                            // after this action.
                            return View("AssessmentBillDetail", mObj_AssessmentBill);
                        }
                        else
                            return RedirectToAction("Dashboard", "IndividualPanel");
                    }
                    else if (billrefno.StartsWith("SB"))
                    {
                        var sob_MDAService = new BLMDAService();
                        var sob_MDAServiceItem = new BLMDAServiceItem();
                        var sob_ServiceBill = new BLServiceBill();

                        var mObj_ServiceBill = sob_ServiceBill.BL_GetServiceBillDetails(new ServiceBill()
                        {
                            ServiceBillID = (long)(billid ?? 0),
                            IntStatus = (int)EnumList.SettingsSBID.GeneratedBill
                        });

                        // Has the same ownership test as the assessment path: the bill must be the
                        // session individual's and of the Individual type.
                        if (mObj_ServiceBill != null && mObj_ServiceBill.TaxPayerID == ind_ObjIndividual.IndividualID && mObj_ServiceBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Individual)
                        {
                            var lst_MAPMDAService = sob_ServiceBill.BL_GetMDAServiceList(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var lst_MAPMDAServiceItem = sob_ServiceBill.BL_GetServiceBillItem(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var mLstMDAServiceRuleSettlement = sob_ServiceBill.BL_GetMDAServiceBasedSettlement(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var mLstMAPServiceBillAdjustment = sob_ServiceBill.BL_GetServiceBillAdjustment(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var mLstMAPServiceBillLateCharge = sob_ServiceBill.BL_GetServiceBillLateCharge(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var mLstSettlementMethod = sob_ServiceBill.BL_GetSettlementMethodMDAServiceBased(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());

                            // AssessmentID is set to -1 while ServiceBillID names this bill when
                            // settlements are listed.
                            var lstSettlement = new BLSettlement().BL_GetSettlementList(new Settlement() { AssessmentID = -1, ServiceBillID = mObj_ServiceBill.ServiceBillID.GetValueOrDefault() });

                            ViewBag.SettlementMethodList = new SelectList(mLstSettlementMethod, "id", "text");
                            ViewBag.MAPServiceBillRules = lst_MAPMDAService;
                            ViewBag.ServiceBillItems = lst_MAPMDAServiceItem;
                            ViewBag.ServiceBillRuleSettlement = mLstMDAServiceRuleSettlement;
                            ViewBag.SettlementList = lstSettlement;
                            ViewBag.AdjustmentList = mLstMAPServiceBillAdjustment;
                            ViewBag.LateChargeList = mLstMAPServiceBillLateCharge;

                            // The service bill is rendered by its own named view, with the ViewBag
                            // lists filled above.
                            return View("ServiceBillDetail", mObj_ServiceBill);
                        }
                        else
                            return RedirectToAction("Dashboard", "IndividualPanel");
                    }
                    else
                        return RedirectToAction("Dashboard", "IndividualPanel");
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To Generate Bill
        /// </summary>
        /// <param name="billid">BillID</param>
        /// <param name="billrefno">Bill RefNo</param>
        public ActionResult GenerateBill(int? billid, string billrefno)
        {
            // Renders the bill as a PDF with the Bill.rdlc report, saves a copy on disk, emails it
            // to the bill notification address and returns it to the browser. The guards, prefixes
            // and ownership checks match BillDetail.
            if (SessionManager.TaxPayerID > 0 && billid > 0)
            {
                var mObjIndividual = new Individual() { IndividualID = SessionManager.TaxPayerID, intStatus = (int)EnumList.Status.Active };
                var ind_ObjIndividual = new BLIndividual().BL_GetIndividualDetails(mObjIndividual);

                if (ind_ObjIndividual != null)
                {
                    if (billrefno.StartsWith("AB"))
                    {
                        var sob_Assessment = new BLAssessment();

                        var mObj_AssessmentBill = sob_Assessment.BL_GetAssessmentDetails(new Assessment()
                        {
                            AssessmentID = (long)(billid ?? 0),
                            IntStatus = (int)EnumList.SettingsSBID.GeneratedBill
                        });

                        if (mObj_AssessmentBill != null && mObj_AssessmentBill.TaxPayerID == ind_ObjIndividual.IndividualID && mObj_AssessmentBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Individual)
                        {
                            var mLstMAPAssessmentRule = sob_Assessment.BL_GetAssessmentRules(mObj_AssessmentBill.AssessmentID.GetValueOrDefault());
                            var mLstMAPAssessmentAdjustment = sob_Assessment.BL_GetAssessmentAdjustment(mObj_AssessmentBill.AssessmentID.GetValueOrDefault());
                            var mLstMAPAssessmentLateCharge = sob_Assessment.BL_GetAssessmentLateCharge(mObj_AssessmentBill.AssessmentID.GetValueOrDefault());

                            // The report's tax year is the server's current calendar year, not a
                            // year stored on the assessment.
                            DateTime curntDateTime = DateTime.Now;
                            int yr = curntDateTime.Year;
                            string mstrTaxYear = yr.ToString();

                            // The rule summary is an HTML unordered list passed as one report
                            // parameter. Two rules give <ul><li>name - amount</li><li>name -
                            // amount</li></ul>, with amounts formatted by
                            // CommUtil.GetFormatedCurrency.
                            StringBuilder SBRules = new StringBuilder();
                            SBRules.Append("<ul>");
                            foreach (var mObjMAPAssessmentRule in mLstMAPAssessmentRule)
                            {
                                SBRules.Append("<li>");
                                SBRules.Append(mObjMAPAssessmentRule.AssessmentRuleName);
                                SBRules.Append(" - ");
                                SBRules.Append(CommUtil.GetFormatedCurrency(mObjMAPAssessmentRule.AssessmentRuleAmount));
                                SBRules.Append("</li>");
                            }
                            SBRules.Append("</ul>");

                            // External images and hyperlinks are enabled for the report.
                            // ReportPath is resolved under the web root with Server.MapPath.
                            LocalReport localReport = new LocalReport()
                            {
                                EnableExternalImages = true,
                                EnableHyperlinks = true,
                                ReportPath = Server.MapPath("~/RDLC/Bill.rdlc")
                            };
                            localReport.Refresh();
                            localReport.DataSources.Clear();

                            // The array is sized for exactly sixteen parameters, and all sixteen
                            // are filled below. Adding one needs a larger array and a new index,
                            // and each name must match a parameter that Bill.rdlc declares.
                            ReportParameter[] rptparams = new ReportParameter[16];
                            rptparams[0] = new ReportParameter("rptTaxYear", mstrTaxYear);
                            // rptBillType is "1" on this branch and "2" on the service-bill
                            // branch. The same report layout serves both.
                            rptparams[1] = new ReportParameter("rptBillType", "1");
                            rptparams[2] = new ReportParameter("rptReferenceNumber", mObj_AssessmentBill.AssessmentRefNo);
                            rptparams[3] = new ReportParameter("rptTaxPayerRIN", ind_ObjIndividual.IndividualRIN);
                            rptparams[4] = new ReportParameter("rptTaxPayerName", ind_ObjIndividual.FirstName + " " + ind_ObjIndividual.LastName);
                            rptparams[5] = new ReportParameter("rptTaxPayerNumber", ind_ObjIndividual.MobileNumber1);
                            rptparams[6] = new ReportParameter("rptTaxPayerContactAddress", ind_ObjIndividual.ContactAddress);
                            rptparams[7] = new ReportParameter("rptBillSummary", SBRules.ToString());
                            rptparams[8] = new ReportParameter("rptBillNotes", mObj_AssessmentBill.AssessmentNotes);
                            rptparams[9] = new ReportParameter("rptBillDate", CommUtil.GetFormatedFullDate(mObj_AssessmentBill.AssessmentDate));
                            rptparams[10] = new ReportParameter("rptBillStatus", mObj_AssessmentBill.SettlementStatusName);
                            rptparams[11] = new ReportParameter("rptBillAmount", CommUtil.GetFormatedCurrency(mObj_AssessmentBill.AssessmentAmount));
                            rptparams[12] = new ReportParameter("rptBillPaidAmount", CommUtil.GetFormatedCurrency(mObj_AssessmentBill.SettlementAmount));
                            // The amount due is the assessment amount minus the settled amount,
                            // with a missing settlement counted as zero: 10,000 with 4,000 settled
                            // gives 6,000.
                            rptparams[13] = new ReportParameter("rptBillAmountDue", CommUtil.GetFormatedCurrency(mObj_AssessmentBill.AssessmentAmount - mObj_AssessmentBill.SettlementAmount.GetValueOrDefault()));
                            rptparams[14] = new ReportParameter("rptBillDueDate", CommUtil.GetFormatedFullDate(mObj_AssessmentBill.SettlementDueDate));
                            rptparams[15] = new ReportParameter("rptAgencyName", mObj_AssessmentBill.ReportingAgencyName);

                            localReport.SetParameters(rptparams);
                            localReport.Refresh();

                            // The data source names dsAdjustment and dsLateCharge must match the
                            // dataset names in the report definition for the adjustment and
                            // late-charge tables to bind.
                            ReportDataSource dsAdjustment = new ReportDataSource("dsAdjustment", mLstMAPAssessmentAdjustment);
                            ReportDataSource dsLateCharge = new ReportDataSource("dsLateCharge", mLstMAPAssessmentLateCharge);

                            localReport.DataSources.Add(dsAdjustment);
                            localReport.DataSources.Add(dsLateCharge);
                            localReport.Refresh();

                            string relpath = "/Bills/";
                            // The file name is day, month, four-digit year, minutes and seconds
                            // from the server clock, then an underscore, the reference number and
                            // ".pdf". The format string contains no hour field.
                            string p_strFileName = DateTime.Now.ToString("ddMMyyyymmss_") + mObj_AssessmentBill.AssessmentRefNo + ".pdf";
                            var path = GlobalDefaultValues.DocumentLocation + relpath + p_strFileName;

                            // The Bills folder under DocumentLocation is created on first use. An
                            // existing file with the same name is deleted before the new PDF is
                            // written.
                            if (!Directory.Exists(GlobalDefaultValues.DocumentLocation + relpath))
                            {
                                Directory.CreateDirectory(GlobalDefaultValues.DocumentLocation + relpath);
                            }
                            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
                            // Render("PDF") produces the whole document as a byte array, which is
                            // written to the path above.
                            byte[] mByteReport = localReport.Render("PDF");
                            System.IO.File.WriteAllBytes(path, mByteReport);

                            string subject = string.Format("Assessment Bill Generated : {0}", mObj_AssessmentBill.AssessmentRefNo);
                            // The saved file is attached and sent with BILL_NOTIFICATION_EMAIL as
                            // both sender and recipient and an empty body, before the same file is
                            // returned.
                            ArrayList attachments = new ArrayList() { new System.Net.Mail.Attachment(path) };
                            EmailHandler.SendEmail(GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, subject, false, "", attachments);

                            // File streams the saved PDF from disk with the application/pdf
                            // content type, not the in-memory bytes.
                            return File(path, "application/pdf");
                        }
                        else
                            return RedirectToAction("Dashboard", "IndividualPanel");
                    }
                    else if (billrefno.StartsWith("SB"))
                    {
                        var sob_MDAService = new BLMDAService();
                        var sob_MDAServiceItem = new BLMDAServiceItem();
                        var sob_ServiceBill = new BLServiceBill();

                        var mObj_ServiceBill = sob_ServiceBill.BL_GetServiceBillDetails(new ServiceBill()
                        {
                            ServiceBillID = (long)(billid ?? 0),
                            IntStatus = (int)EnumList.SettingsSBID.GeneratedBill
                        });

                        // Ownership is checked the same way as on the assessment path before any
                        // report work starts.
                        if (mObj_ServiceBill != null && mObj_ServiceBill.TaxPayerID == ind_ObjIndividual.IndividualID && mObj_ServiceBill.TaxPayerTypeID == (int)EnumList.TaxPayerType.Individual)
                        {
                            var lst_MAPMDAService = sob_ServiceBill.BL_GetMDAServiceList(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var mLstMAPServiceBillAdjustment = sob_ServiceBill.BL_GetServiceBillAdjustment(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());
                            var mLstMAPServiceBillLateCharge = sob_ServiceBill.BL_GetServiceBillLateCharge(mObj_ServiceBill.ServiceBillID.GetValueOrDefault());

                            DateTime curntDateTime = DateTime.Now;
                            int yr = curntDateTime.Year;
                            string mstrTaxYear = yr.ToString();

                            StringBuilder SBRules = new StringBuilder();
                            SBRules.Append("<ul>");
                            // The summary list uses each MDA service's name and stored
                            // ServiceAmount, in the order BL_GetMDAServiceList returns them.
                            foreach (var obj_MAPMDAService in lst_MAPMDAService)
                            {
                                SBRules.Append("<li>");
                                SBRules.Append(obj_MAPMDAService.MDAServiceName);
                                SBRules.Append(" - ");
                                SBRules.Append(CommUtil.GetFormatedCurrency(obj_MAPMDAService.ServiceAmount));
                                SBRules.Append("</li>");
                            }
                            SBRules.Append("</ul>");

                            LocalReport localReport = new LocalReport()
                            {
                                EnableExternalImages = true,
                                EnableHyperlinks = true,
                                ReportPath = Server.MapPath("~/RDLC/Bill.rdlc")
                            };
                            localReport.Refresh();
                            localReport.DataSources.Clear();

                            ReportParameter[] rptparams = new ReportParameter[16];
                            rptparams[0] = new ReportParameter("rptTaxYear", mstrTaxYear);
                            rptparams[1] = new ReportParameter("rptBillType", "2");
                            rptparams[2] = new ReportParameter("rptReferenceNumber", mObj_ServiceBill.ServiceBillRefNo);
                            rptparams[3] = new ReportParameter("rptTaxPayerRIN", ind_ObjIndividual.IndividualRIN);
                            rptparams[4] = new ReportParameter("rptTaxPayerName", ind_ObjIndividual.FirstName + " " + ind_ObjIndividual.LastName);
                            rptparams[5] = new ReportParameter("rptTaxPayerNumber", ind_ObjIndividual.MobileNumber1);
                            rptparams[6] = new ReportParameter("rptTaxPayerContactAddress", ind_ObjIndividual.ContactAddress);
                            rptparams[7] = new ReportParameter("rptBillSummary", SBRules.ToString());
                            rptparams[8] = new ReportParameter("rptBillNotes", mObj_ServiceBill.Notes);
                            rptparams[9] = new ReportParameter("rptBillDate", CommUtil.GetFormatedFullDate(mObj_ServiceBill.ServiceBillDate));
                            rptparams[10] = new ReportParameter("rptBillStatus", mObj_ServiceBill.SettlementStatusName);
                            rptparams[11] = new ReportParameter("rptBillAmount", CommUtil.GetFormatedCurrency(mObj_ServiceBill.ServiceBillAmount));
                            rptparams[12] = new ReportParameter("rptBillPaidAmount", CommUtil.GetFormatedCurrency(mObj_ServiceBill.SettlementAmount));
                            // The amount due is ServiceBillAmount minus the settled amount, with
                            // null counted as zero: 750 with 500 settled gives 250.
                            rptparams[13] = new ReportParameter("rptBillAmountDue", CommUtil.GetFormatedCurrency(mObj_ServiceBill.ServiceBillAmount - mObj_ServiceBill.SettlementAmount.GetValueOrDefault()));
                            rptparams[14] = new ReportParameter("rptBillDueDate", CommUtil.GetFormatedFullDate(mObj_ServiceBill.SettlementDueDate));
                            rptparams[15] = new ReportParameter("rptAgencyName", mObj_ServiceBill.ReportingAgencyName);

                            localReport.SetParameters(rptparams);
                            localReport.Refresh();

                            ReportDataSource dsAdjustment = new ReportDataSource("dsAdjustment", mLstMAPServiceBillAdjustment);
                            ReportDataSource dsLateCharge = new ReportDataSource("dsLateCharge", mLstMAPServiceBillLateCharge);

                            localReport.DataSources.Add(dsAdjustment);
                            localReport.DataSources.Add(dsLateCharge);
                            localReport.Refresh();

                            string relpath = "/Bills/";
                            // Uses the same timestamped naming and Bills folder as the assessment
                            // branch, keyed by the service bill reference number.
                            string p_strFileName = DateTime.Now.ToString("ddMMyyyymmss_") + mObj_ServiceBill.ServiceBillRefNo + ".pdf";
                            var path = GlobalDefaultValues.DocumentLocation + relpath + p_strFileName;

                            if (!Directory.Exists(GlobalDefaultValues.DocumentLocation + relpath))
                            {
                                Directory.CreateDirectory(GlobalDefaultValues.DocumentLocation + relpath);
                            }
                            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
                            byte[] mByteReport = localReport.Render("PDF");
                            System.IO.File.WriteAllBytes(path, mByteReport);

                            // The email subject carries the service bill reference. Attachment and
                            // recipient are the same as on the assessment branch.
                            string subject = string.Format("Service Bill Generated : {0}", mObj_ServiceBill.ServiceBillRefNo);
                            ArrayList attachments = new ArrayList() { new System.Net.Mail.Attachment(path) };
                            EmailHandler.SendEmail(GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, GlobalDefaultValues.BILL_NOTIFICATION_EMAIL, subject, false, "", attachments);

                            return File(path, "application/pdf");
                        }
                        else
                            return RedirectToAction("Dashboard", "IndividualPanel");
                    }
                    else
                        return RedirectToAction("Dashboard", "IndividualPanel");
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Business
        /// </summary>
        public ActionResult Business()
        {
            // Lists business assets linked to the session taxpayer. It uses the session's
            // TaxPayerTypeID rather than the fixed Individual type used by the form actions.
            // Building, Land and Vehicle follow the same pattern.
            var mLstData = new BLTaxPayerAsset().BL_GetTaxPayerBusinessList(new MAP_TaxPayer_Asset()
            {
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                TaxPayerID = SessionManager.TaxPayerID
            });

            return View(mLstData);
        }

        /// <summary>
        /// Description: To View Business Detail
        /// </summary>
        /// <param name="id">BusinessID</param>
        /// <param name="name">Business Name</param>
        public ActionResult BusinessDetail(int? id, string name)
        {
            // A null or non-positive id goes to Dashboard. Otherwise the business is loaded with
            // the CompleteRecord status setting.
            if (id > 0)
            {
                var obj_Business = new Business() { BusinessID = id ?? 0, intStatus = (int)EnumList.SettingsSBID.CompleteRecord };
                var mObj_Business = new BLBusiness().BL_GetBusinessDetails(obj_Business);

                if (mObj_Business != null)
                {
                    var BusinessModel = new BusinessViewModel()
                    {
                        BusinessID = mObj_Business.BusinessID ?? 0,
                        BusinessRIN = mObj_Business.BusinessRIN,
                        AssetTypeName = mObj_Business.AssetTypeName,
                        BusinessTypeName = mObj_Business.BusinessTypeName,
                        BusinessName = mObj_Business.BusinessName,
                        LGAName = mObj_Business.LGAName,
                        BusinessCategoryName = mObj_Business.BusinessCategoryName,
                        BusinessSectorName = mObj_Business.BusinessSectorName,
                        BusinessSubSectorName = mObj_Business.BusinessSubSectorName,
                        BusinessStructureName = mObj_Business.BusinessStructureName,
                        BusinessOperationName = mObj_Business.BusinessOperationName,
                        SizeName = mObj_Business.SizeName,
                        ContactName = mObj_Business.ContactName,
                        BusinessAddress = mObj_Business.BusinessAddress,
                        BusinessNumber = mObj_Business.BusinessNumber,
                        ActiveText = mObj_Business.ActiveText
                    };

                    var mObjMAPTaxPayerAsset = new MAP_TaxPayer_Asset()
                    {
                        AssetID = obj_Business.BusinessID,
                        AssetTypeID = (int)EnumList.AssetType.Business
                    };
                    // The link list is fetched for the asset, not for the taxpayer, so it may
                    // include other taxpayers tied to the same business. The page is shown only if
                    // one link matches both the session TaxPayerID and TaxPayerTypeID, and the
                    // whole list goes to ViewBag.AssetList.
                    var lstData = new BLTaxPayerAsset().BL_GetTaxPayerAssetList(mObjMAPTaxPayerAsset);
                    if (!lstData.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "IndividualPanel"); }
                    ViewBag.AssetList = lstData;

                    return View(BusinessModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Building
        /// </summary>
        public ActionResult Building()
        {
            // Lists buildings linked to the session taxpayer, using the session's type and ID.
            var mLstData = new BLTaxPayerAsset().BL_GetTaxPayerBuildingList(new MAP_TaxPayer_Asset()
            {
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                TaxPayerID = SessionManager.TaxPayerID
            });

            return View(mLstData);
        }

        /// <summary>
        /// Description: To View Building Detail
        /// </summary>
        /// <param name="id">Building ID</param>
        /// <param name="name">Building Name</param>
        public ActionResult BuildingDetail(int? id, string name)
        {
            // The building is loaded with the CompleteRecord status setting. Missing ids and
            // missing records both go to Dashboard.
            if (id > 0)
            {
                var obj_Building = new Building() { BuildingID = id ?? 0, intStatus = (int)EnumList.SettingsSBID.CompleteRecord };
                var mObj_Building = new BLBuilding().BL_GetBuildingDetails(obj_Building);

                if (mObj_Building != null)
                {
                    var BuildingModel = new BuildingViewModel()
                    {
                        BuildingID = mObj_Building.BuildingID ?? 0,
                        BuildingRIN = mObj_Building.BuildingRIN,
                        BuildingTAGNumber = mObj_Building.BuildingTagNumber,
                        BuildingName = mObj_Building.BuildingName,
                        BuildingNumber = mObj_Building.BuildingNumber,
                        StreetName = mObj_Building.StreetName,
                        OffStreetName = mObj_Building.OffStreetName,
                        TownName = mObj_Building.TownName,
                        LGAName = mObj_Building.LGAName,
                        WardName = mObj_Building.WardName,
                        AssetTypeName = mObj_Building.AssetTypeName,
                        BuildingTypeName = mObj_Building.BuildingTypeName,
                        BuildingCompletionName = mObj_Building.BuildingCompletionName,
                        BuildingPurposeName = mObj_Building.BuildingPurposeName,
                        NoOfUnits = mObj_Building.NoOfUnits ?? 0,
                        BuildingOwnershipName = mObj_Building.BuildingOwnershipName,
                        Latitude = mObj_Building.Latitude,
                        Longitude = mObj_Building.Longitude,
                        ActiveText = mObj_Building.ActiveText
                    };

                    var mObjMAPTaxPayerAsset = new MAP_TaxPayer_Asset()
                    {
                        AssetID = obj_Building.BuildingID,
                        AssetTypeID = (int)EnumList.AssetType.Building
                    };
                    var lstData = new BLTaxPayerAsset().BL_GetTaxPayerAssetList(mObjMAPTaxPayerAsset);
                    // The page requires a link between this building and the session taxpayer with
                    // a matching type. Without one, the user is redirected before any unit data is
                    // loaded.
                    if (!lstData.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "IndividualPanel"); }
                    ViewBag.AssetList = lstData;

                    // The unit numbers for this building fill ViewBag.UnitList, a list that only
                    // the building detail page loads.
                    var lstUnitData = new BLBuilding().BL_GetBuildingUnitNumberList(new MAP_Building_BuildingUnit() { BuildingID = id });
                    ViewBag.UnitList = lstUnitData;

                    return View(BuildingModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Land
        /// </summary>
        public ActionResult Land()
        {
            // Lists land assets linked to the session taxpayer, filtered by the session's type and
            // ID.
            var mLstData = new BLTaxPayerAsset().BL_GetTaxPayerLandList(new MAP_TaxPayer_Asset()
            {
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                TaxPayerID = SessionManager.TaxPayerID
            });

            return View(mLstData);
        }

        /// <summary>
        /// Description: To View Land Detail
        /// </summary>
        /// <param name="id">Land ID</param>
        /// <param name="name">Land Name</param>
        public ActionResult LandDetail(int? id, string name)
        {
            if (id > 0)
            {
                var obj_Land = new Land() { LandID = id ?? 0, intStatus = (int)EnumList.SettingsSBID.CompleteRecord };
                // The land record is loaded with the CompleteRecord status setting, and a missing
                // record goes to Dashboard.
                var mObj_Land = new BLLand().BL_GetLandDetails(obj_Land);

                if (mObj_Land != null)
                {
                    var LandModel = new LandViewModel()
                    {
                        LandID = mObj_Land.LandID ?? 0,
                        LandRIN = mObj_Land.LandRIN,
                        PlotNumber = mObj_Land.PlotNumber,
                        StreetName = mObj_Land.StreetName,
                        TownName = mObj_Land.TownName,
                        LGAName = mObj_Land.LGAName,
                        WardName = mObj_Land.WardName,
                        AssetTypeName = mObj_Land.AssetTypeName,
                        LandSize_Length = mObj_Land.LandSize_Length,
                        LandSize_Width = mObj_Land.LandSize_Width,
                        C_OF_O_Ref = mObj_Land.C_OF_O_Ref,
                        LandPurposeName = mObj_Land.LandPurposeName,
                        LandFunctionName = mObj_Land.LandFunctionName,
                        LandOwnershipName = mObj_Land.LandOwnershipName,
                        LandDevelopmentName = mObj_Land.LandDevelopmentName,
                        Latitude = mObj_Land.Latitude,
                        Longitude = mObj_Land.Longitude,
                        ValueOfLand = mObj_Land.ValueOfLand ?? 0,
                        LandStreetConditionName = mObj_Land.LandStreetConditionName,
                        Neighborhood = mObj_Land.Neighborhood,
                        ActiveText = mObj_Land.ActiveText
                    };

                    var mObjMAPTaxPayerAsset = new MAP_TaxPayer_Asset()
                    {
                        AssetID = mObj_Land.LandID,
                        AssetTypeID = (int)EnumList.AssetType.Land
                    };
                    var lstData = new BLTaxPayerAsset().BL_GetTaxPayerAssetList(mObjMAPTaxPayerAsset);
                    // As with the other asset detail pages, a land parcel not linked to the
                    // session taxpayer and type redirects to Dashboard.
                    if (!lstData.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "IndividualPanel"); }
                    ViewBag.AssetList = lstData;

                    return View(LandModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Vehicle
        /// </summary>
        public ActionResult Vehicle()
        {
            // Lists vehicle assets linked to the session taxpayer, filtered by the session's type
            // and ID.
            var mLstData = new BLTaxPayerAsset().BL_GetTaxPayerVehicleList(new MAP_TaxPayer_Asset()
            {
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                TaxPayerID = SessionManager.TaxPayerID
            });

            return View(mLstData);
        }

        /// <summary>
        /// Description: To View Vehicle Detail
        /// </summary>
        /// <param name="id">Vehcile ID</param>
        /// <param name="name">Vehcile Name</param>
        public ActionResult VehicleDetail(int? id, string name)
        {
            if (id > 0)
            {
                var obj_Vehicle = new Vehicle() { VehicleID = id ?? 0, intStatus = (int)EnumList.SettingsSBID.CompleteRecord };
                // The vehicle is loaded with the CompleteRecord status setting, and a missing
                // record goes to Dashboard.
                var mObj_Vehicle = new BLVehicle().BL_GetVehicleDetails(obj_Vehicle);

                if (mObj_Vehicle != null)
                {
                    var VehicleModel = new VehicleViewModel()
                    {
                        VehicleID = mObj_Vehicle.VehicleID ?? 0,
                        VehicleRIN = mObj_Vehicle.VehicleRIN,
                        VehicleRegNumber = mObj_Vehicle.VehicleRegNumber,
                        VIN = mObj_Vehicle.VIN,
                        AssetTypeName = mObj_Vehicle.AssetTypeName,
                        VehicleTypeName = mObj_Vehicle.VehicleTypeName,
                        VehicleSubTypeName = mObj_Vehicle.VehicleSubTypeName,
                        LGAName = mObj_Vehicle.LGAName,
                        VehiclePurposeName = mObj_Vehicle.VehiclePurposeName,
                        VehicleFunctionName = mObj_Vehicle.VehicleFunctionName,
                        VehicleOwnershipName = mObj_Vehicle.VehicleOwnershipName,
                        VehicleDescription = mObj_Vehicle.VehicleDescription,
                        ActiveText = mObj_Vehicle.ActiveText
                    };

                    var mObjMAPTaxPayerAsset = new MAP_TaxPayer_Asset()
                    {
                        AssetID = mObj_Vehicle.VehicleID,
                        AssetTypeID = (int)EnumList.AssetType.Vehicle
                    };
                    var lstData = new BLTaxPayerAsset().BL_GetTaxPayerAssetList(mObjMAPTaxPayerAsset);
                    // A vehicle with no link to the session taxpayer and type sends the user to
                    // Dashboard instead of showing its details.
                    if (!lstData.Any(t => t.TaxPayerID == SessionManager.TaxPayerID && t.TaxPayerTypeID == SessionManager.TaxPayerTypeID))
                    { return RedirectToAction("Dashboard", "IndividualPanel"); }
                    ViewBag.AssetList = lstData;

                    return View(VehicleModel);
                }
                else
                    return RedirectToAction("Dashboard", "IndividualPanel");
            }
            else
                return RedirectToAction("Dashboard", "IndividualPanel");
        }

        /// <summary>
        /// Description: To View Assessment Bill
        /// </summary>
        public ActionResult AssessmentBill()
        {
            // Lists assessments for the session taxpayer and type with the Active status.
            var lstData = new BLAssessment().BL_GetAssessmentList(new Assessment()
            {
                TaxPayerID = SessionManager.TaxPayerID,
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                IntStatus = (int)EnumList.Status.Active
            });

            return View(lstData);
        }

        /// <summary>
        /// Description: To View Service Bill
        /// </summary>
        public ActionResult ServiceBill()
        {
            // Lists service bills for the session taxpayer and type with the Active status. These
            // bills are the ones EditServiceBill and BillDetail open by ID.
            var lstData = new BLServiceBill().BL_GetServiceBillList(new ServiceBill()
            {
                TaxPayerID = SessionManager.TaxPayerID,
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                IntStatus = (int)EnumList.Status.Active
            });

            return View(lstData);
        }

        /// <summary>
        /// Description: To View Assessment Rule
        /// </summary>
        public ActionResult AssessmentRule()
        {
            // Returns the view with no model; any data on it is loaded by the view itself.
            return View();
        }

        /// <summary>
        /// Description: To View MDA Service
        /// </summary>
        public ActionResult MDAService()
        {
            // Returns the view with no model, as AssessmentRule does.
            return View();
        }

        /// <summary>
        /// Description: To View Bill List
        /// </summary>
        public ActionResult BillList()
        {
            // Passes the Active status as the third argument, where Details passes 0 to the same
            // method.
            var lstData = new BLAssessment().BL_GetTaxPayerBill(SessionManager.TaxPayerID, SessionManager.TaxPayerTypeID, (int)EnumList.Status.Active);

            return View(lstData);
        }

        /// <summary>
        /// Description: To View Notification List
        /// </summary>
        public ActionResult NotficationList()
        {
            // Lists notifications for the session taxpayer and type with the Active status.
            var lstData = new BLNotification().BL_GetNotificationList(new Notification()
            {
                TaxPayerID = SessionManager.TaxPayerID,
                TaxPayerTypeID = SessionManager.TaxPayerTypeID,
                IntStatus = (int)EnumList.Status.Active
            });

            return View(lstData);
        }

        /// <summary>
        /// Description:  To View Settlement List
        /// </summary>
        public ActionResult SettlementList()
        {
            // Lists settlements for the session taxpayer and type with no status filter, unlike
            // the bill and notification lists.
            var lstData = new BLSettlement().BL_GetSettlementList(new Settlement()
            {
                TaxPayerID = SessionManager.TaxPayerID,
                TaxPayerTypeID = SessionManager.TaxPayerTypeID
            });

            return View(lstData);
        }

        /// <summary>
        /// Description:  To View Payment Account List
        /// </summary>
        public ActionResult PaymentAccountList()
        {
            // Lists payment accounts for the session taxpayer and type, also without a status
            // filter.
            var lstData = new BLPaymentAccount().BL_GetPaymentAccountList(new Payment_Account()
            {
                TaxPayerID = SessionManager.TaxPayerID,
                TaxPayerTypeID = SessionManager.TaxPayerTypeID
            });

            return View(lstData);
        }

        /// <summary>
        /// Description: To View Report 
        /// </summary>
        public ActionResult Report()
        {
            // The year and month dropdowns must be filled before the view renders, because the
            // report form posts their values back as TaxYear and TaxMonth.
            UI_FillYearDropDown();
            UI_FillMonthDropDown();
            return View();
        }

        /// <summary>
        /// Description: To Get Particular Report [Generate Report]
        /// </summary>
        [HttpPost]
        public ActionResult Report(FormCollection p_ObjFormCollection)
        {
            // TaxYear and TaxMonth are read from the posted form and parsed with
            // TrynParse.parseInt. The report is built for the session taxpayer and type and
            // returned as the GenerateTaxPayerReportList partial.
            int intTaxYear = TrynParse.parseInt(p_ObjFormCollection.Get("TaxYear"));
            int intTaxMonth = TrynParse.parseInt(p_ObjFormCollection.Get("TaxMonth"));

            var mLstRP = new BLReport().BL_GetTaxPayerReport(intTaxYear, intTaxMonth, SessionManager.TaxPayerTypeID, SessionManager.TaxPayerID);
            return PartialView("GenerateTaxPayerReportList", mLstRP);
        }
    }
}
