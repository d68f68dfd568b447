/*
 * Loads one assessment bill for the settlement detail page after a menu-access check, then builds
 * a view model and fills ViewBag and session state from it. The assessment, the taxpayer's wallet
 * balance, and the assessment's rules, rule items and rule-based settlements are read in turn. The
 * raw lists go into both session and ViewBag, while a renumbered copy of the rules and items is
 * kept in session for later editing. A missing or non-positive id, or an assessment that is not
 * found, redirects to the PoASettlement page.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Common.Enums;
using WELVEBEX.Models;
using WELVEBEX.Web.Filters;
using Elmah;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Transactions;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using static WELVEBEX.Common.Enums.BaseEnum;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
        public ActionResult AssessmentBillDetail(int? id, string name)
        {

            var LabelName = getUrl();
            // Access is judged by the label that getUrl derives from the current request, and a
            // failed check redirects before any data is read.
            bool check = new UtilityController().CheckAccess(LabelName);
            if (!check)
            {
                return RedirectToAction("AccessDenied", "Utility");
            }
            // A null id makes this lifted comparison false, so a null id falls through to the same
            // redirect as zero or a negative id.
            if (id > 0)
            {

                BLAssessment _blAssessment = new BLAssessment();
                BLAssessmentItem _blAssessmentItem = new BLAssessmentItem();

                // Only an assessment with the active status is requested, so an inactive bill
                // comes back as not found and redirects.
                var assessment = _blAssessment.BL_GetAssessmentDetails(new BOL.Assessment { AssessmentID = Convert.ToInt64(id), IntStatus = Convert.ToInt32(GeneralStatus.Active) });

                if (assessment != null)
                {

                    var TaxpayerBalance = new BLPaymentAccount().BL_GetWalletBalance(Convert.ToInt32(assessment.TaxPayerTypeID), Convert.ToInt32(assessment.TaxPayerID));


                    PoASettlementViewModel model = new PoASettlementViewModel
                    {

                        AssessmentID = Convert.ToInt64(assessment.AssessmentID),
                        TaxPayerID = Convert.ToInt32(assessment.TaxPayerID),
                        TaxPayerTypeID = Convert.ToInt32(assessment.TaxPayerTypeID),
                        TaxPayerName = assessment.TaxPayerName,
                        TaxPayerTypeName = assessment.TaxPayerTypeName,
                        TaxPayerRIN = assessment.TaxPayerRIN,
                        BillDate = assessment.AssessmentDate,
                        DueDate = assessment.SettlementDueDate,
                        BillRefNo = assessment.AssessmentRefNo,
                        StatusName = assessment.SettlementStatusName,
                        BillNotes = assessment.AssessmentNotes,
                        BillAmount = assessment.AssessmentAmount,
                        TotalPaid = assessment.SettlementAmount,
                    };

                    ViewBag.PoABalance = TaxpayerBalance;

                    ViewBag.Determinate = true;


                    // The model above already copied the original value, so TotalPaid can still be
                    // null. Only the ToSettle figure below sees zero, for example an amount of 500
                    // with a null settlement gives 500 rather than null.
                    if (assessment.SettlementAmount == null)
                        assessment.SettlementAmount = 0;

                    ViewBag.newToSettle = (assessment.AssessmentAmount - assessment.SettlementAmount);

                    SessionManager.ContactNumber = assessment.TaxPayerMobile;




                    // GetValueOrDefault passes 0 when AssessmentID is null, so all three lookups
                    // use the same key.
                    var _assessmentRuleList = _blAssessment.BL_GetAssessmentRules(assessment.AssessmentID.GetValueOrDefault());
                    var _assessmentItemRuleList = _blAssessment.BL_GetAssessmentRuleItem(assessment.AssessmentID.GetValueOrDefault());
                    var _assessmentRuleBasedSettlement = _blAssessment.BL_GetAssessmentRuleBasedSettlement(assessment.AssessmentID.GetValueOrDefault());

                    SessionManager.lstAssessmentRules = _assessmentRuleList;
                    SessionManager.lstAssessmentItems = _assessmentItemRuleList;
                    SessionManager.lstAssessmentRuleSettlement = _assessmentRuleBasedSettlement;
                    // The rules and items the amount-change page (UpdateAssessmentNewItem) edits.
                    IList<Assessment_AssessmentRule> mLstRule = new List<Assessment_AssessmentRule>();
                    IList<Assessment_AssessmentItem> mLstItem = new List<Assessment_AssessmentItem>();
                    foreach (var r in _assessmentRuleList)
                    {
                        // RowID follows the list count, so rules are numbered 1, 2, 3 in load
                        // order. UnSettled and ToSettle both start as the rule amount minus the
                        // settled amount; for example, 1000 with 400 settled gives 600 in each,
                        // and a null settled amount counts as 0.
                        Assessment_AssessmentRule mObjRule = new Assessment_AssessmentRule()
                        {
                            RowID = mLstRule.Count + 1, TablePKID = r.AARID.GetValueOrDefault(), AssetTypeID = r.AssetTypeID.GetValueOrDefault(), AssetTypeName = r.AssetTypeName, AssetID = r.AssetID.GetValueOrDefault(), AssetRIN = r.AssetRIN,
                            ProfileID = r.ProfileID.GetValueOrDefault(), ProfileDescription = r.ProfileDescription, AssessmentRuleID = r.AssessmentRuleID.GetValueOrDefault(), AssessmentRuleName = r.AssessmentRuleName,
                            AssessmentRuleAmount = r.AssessmentRuleAmount.GetValueOrDefault(), TaxYear = r.TaxYear.GetValueOrDefault(), SettledAmount = r.SettledAmount,
                            UnSettledAmount = r.AssessmentRuleAmount.GetValueOrDefault() - r.SettledAmount.GetValueOrDefault(), ToSettleAmount = r.AssessmentRuleAmount.GetValueOrDefault() - r.SettledAmount.GetValueOrDefault(), intTrack = EnumList.Track.New
                        };
                        mLstRule.Add(mObjRule);
                        // Items are matched to their rule by AARID. Their RowIDs run on across all
                        // rules, so if rule 1 has two items numbered 1 and 2, the first item of
                        // rule 2 is numbered 3. AssessmentRule_RowID ties each item to its rule's
                        // new number.
                        foreach (var i in _assessmentItemRuleList.Where(t => t.AARID == r.AARID))
                        {
                            mLstItem.Add(new Assessment_AssessmentItem() { RowID = mLstItem.Count + 1, AssessmentRule_RowID = mObjRule.RowID, TablePKID = i.AAIID.GetValueOrDefault(), TaxBaseAmount = i.TaxBaseAmount.GetValueOrDefault() });
                        }
                    }
                    SessionManager.lstAssessmentRule = mLstRule;
                    SessionManager.lstAssessmentItem = mLstItem;
                    // The bill id is stored in SettlementBillID, narrowed to int, so the settling
                    // step knows which bill the session lists belong to.
                    SessionManager.SettlementBillID = Convert.ToInt32(id);
                    ViewBag.AssessmentRuleList = _assessmentRuleList;
                    ViewBag.lstAssessmentItem = _assessmentItemRuleList;

                    // This figure comes from the item and rule lists rather than from the
                    // assessment totals used for newToSettle. For example, items totalling 1500
                    // with 400 settled across the rules give 1100, so the two figures can differ.
                    var grandTotalOfItemRule = _assessmentItemRuleList.Sum(t => t.TotalAmount);
                    var grandTotalPaidAmountRule = _assessmentRuleList.Sum(t => t.SettledAmount);

                    //TotalAmount >> totalAmountOfItemRule - totalPaidAmountOfRule = AmountToPay
                    ViewBag.AmountToPay = grandTotalOfItemRule - grandTotalPaidAmountRule;


                    return View(model);
                }
                else
                {
                    return RedirectToAction("PoASettlement", "OperationManager");
                }
            }
            else
            {
                return RedirectToAction("PoASettlement", "OperationManager");
            }
        }
    }
}
