/*
 * Handles the assessment side of point-of-sale settlement: one action either renders the
 * settlement page for the assessment whose id is held in the session, or applies edited tax base
 * amounts posted from that page. Both paths read the rule and item lists that an earlier step left
 * in the session, change or filter them, and write them back, so the session id and lists must
 * already describe the same assessment. The edit path replies with JSON holding a success flag and
 * re-rendered rule rows. The render path returns the view with the taxpayer's wallet balance in
 * ViewBag.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Web.Filters;
using WELVEBEX.Web.Models;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
    #region Assessment
    /// <summary>
    /// The text chooses the path. A non-null string with no "@@" in it, even an empty or blank one,
    /// renders the page. Null, or any text containing "@@", goes to the edit path.
    /// </summary>
    public ActionResult UpdateAssessmentNewItem(string rowdata)
        {
            // Zero when the session holds no bill id; the edit path then skips the reload of the
            // assessment further down.
            int assessmentId = SessionManager.SettlementBillID;
            if (rowdata != null && !rowdata.Contains("@@"))
            {
                // Rules tracked as Delete are left out here, and because this filtered list is
                // written back below, they are dropped from the session as well.
                ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                ViewBag.POS =SessionManager.LstPOS.ToList();
                var assessmentRuleList = (IList<Assessment_AssessmentRule>)ViewBag.AssessmentRuleList;
                var posList = (IList<NewPoASettlementViewModel>)ViewBag.POS;
                var assessmentItems = SessionManager.lstAssessmentItem ?? new List<Assessment_AssessmentItem>();
                BLAssessment blassessment = new BLAssessment();
                // When no assessment comes back for this id with the active status, the user is
                // sent back to the settlement list.
                var getAssessmentById = blassessment.BL_GetAssessmentDetails(new BOL.Assessment { AssessmentID = assessmentId, IntStatus = (int)EnumList.ActiveStatus.Active });
                if (getAssessmentById == null)
                {
                    return RedirectToAction("PoASettlement", "OperationManager");
                }
                // A null taxpayer type or id reaches the wallet lookup as 0.
                var walletBalance = new BLPaymentAccount().BL_GetWalletBalance(getAssessmentById.TaxPayerTypeID.GetValueOrDefault(), getAssessmentById.TaxPayerID.GetValueOrDefault());
                var vmData = new NewPoASettlementViewModel
                {
                    AssessmentID = getAssessmentById.AssessmentID.GetValueOrDefault(), TaxPayerID = getAssessmentById.TaxPayerID.GetValueOrDefault(), TaxPayerTypeID = getAssessmentById.TaxPayerTypeID.GetValueOrDefault(),TaxPayerName = getAssessmentById.TaxPayerName,TaxPayerTypeName = getAssessmentById.TaxPayerTypeName,
                    TaxPayerRIN = getAssessmentById.TaxPayerRIN, BillDate = getAssessmentById.AssessmentDate, DueDate = getAssessmentById.SettlementDueDate, BillRefNo = getAssessmentById.AssessmentRefNo, StatusName =getAssessmentById.SettlementStatusName,
                    BillNotes = getAssessmentById.AssessmentNotes, BillAmount = getAssessmentById.AssessmentAmount, TotalPaid = getAssessmentById.SettlementAmount
                };
                ViewBag.PoABalance = walletBalance;
                // The POS list goes back as it was read, while the rule list is saved in its
                // filtered form. Both rule assignments below store the same list without
                // Delete-tracked rules.
                SessionManager.LstPOS = posList;
                SessionManager.lstAssessmentRule = assessmentRuleList;
                SessionManager.lstAssessmentRule = (IList<Assessment_AssessmentRule>)ViewBag.AssessmentRuleList;
                return View(vmData);
            }
            else
            {
                // Edit path. rowdata holds entries separated by "~~", each in the form
                // "rowID@@taxBaseAmount". For example, "3@@1500~~4@@200" sets item row 3 to 1500
                // and item row 4 to 200.
                var dictResult = new Dictionary<string, object>();
                var assessmentItems = SessionManager.lstAssessmentItem ?? new List<Assessment_AssessmentItem>();
                var assessmentRules = SessionManager.lstAssessmentRule ?? new List<Assessment_AssessmentRule>();
                Assessment_AssessmentRule objUpdateAssessmentRule = new Assessment_AssessmentRule();
                Assessment_AssessmentItem objUpdateAssessmentItem = new Assessment_AssessmentItem();
                if (!string.IsNullOrWhiteSpace(rowdata))
                {
                    // RemoveEmptyEntries drops blanks left by doubled or trailing separators, so
                    // "3@@1500~~" yields a single entry.
                    var dataArray = rowdata.Split(new string[] { "~~" }, StringSplitOptions.RemoveEmptyEntries);
                    if (dataArray.Length > 0)
                    {
                        foreach (var item in dataArray)
                        {
                            var itemData = item.Split(new string[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);
                            // An entry that does not split into exactly two non-empty parts, such
                            // as "3@@" or "3@@1@@2", is skipped without error.
                            if (itemData.Length == 2)
                            {
                                // Items are matched by their session RowID, not by database key,
                                // and a RowID that matches no item is ignored.
                                objUpdateAssessmentItem = assessmentItems.Where(t => t.RowID == TrynParse.parseInt(itemData[0])).FirstOrDefault();
                                if (objUpdateAssessmentItem != null)
                                {
                                    decimal taxBaseAmt = TrynParse.parseDecimal(itemData[1]);
                                    objUpdateAssessmentItem.TaxBaseAmount = taxBaseAmt;
                                    // An item that has a database key (TablePKID above 0) becomes
                                    // Update; one without a key becomes New. The same rule is
                                    // applied to the parent rule below.
                                    objUpdateAssessmentItem.intTrack = objUpdateAssessmentItem.TablePKID > 0 ?EnumList.Track.Update: EnumList.Track.New;
                                    objUpdateAssessmentRule = assessmentRules.Where(t => t.RowID == objUpdateAssessmentItem.AssessmentRule_RowID).FirstOrDefault();
                                    // The parent rule's amount is recomputed as the sum of all its
                                    // items, not only the edited one. Items of 1500 and 200 under
                                    // rule RowID 1 give the rule 1700.
                                    objUpdateAssessmentRule.AssessmentRuleAmount = assessmentItems.Where(t => t.AssessmentRule_RowID == objUpdateAssessmentRule.RowID).Sum(t => t.TaxBaseAmount);
                                    objUpdateAssessmentRule.intTrack = objUpdateAssessmentRule.TablePKID > 0 ?EnumList.Track.Update: EnumList.Track.New;
                                }
                            }
                        }
                        // This must be set before the partial is rendered below, because that
                        // render passes this controller's ViewData, which carries this list.
                        ViewBag.AssessmentRuleList = assessmentRules.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                        var getList = (IList<Assessment_AssessmentRule>)ViewBag.AssessmentRuleList;
                        // The session keeps the full lists, Delete-tracked rules included; only
                        // the ViewBag copy is filtered.
                        SessionManager.lstAssessmentRule = assessmentRules;
                        SessionManager.lstAssessmentItem = assessmentItems;
                        dictResult["success"] = true;
                        dictResult["AssessmentRuleDetails"] = CommUtil.RenderPartialToString("_BindAssessmentRuleForAssessment", null, this.ControllerContext, this.ViewData, null);
                        // The amount to pay is the total of the edited amounts of the rules that
                        // are not tracked as Delete.
                        var ruleSum = getList.Sum(t => t.AssessmentRuleAmount);
                        var itemSum = assessmentItems.Sum(t => t.TaxBaseAmount);
                        // With no bill id in the session, the edited lists are still saved and
                        // rendered, but the assessment is not reloaded and the POS list is left as
                        // it was.
                        if (assessmentId > 0)
                        {
                            BLAssessment blAssessment = new BLAssessment();
                            BLAssessmentItem blAssessmentItem = new BLAssessmentItem();
                            var getAssessmentById = blAssessment.BL_GetAssessmentDetails(new BOL.Assessment { AssessmentID = assessmentId, IntStatus = (int)EnumList.ActiveStatus.Active });
                            var AssessmentWalletItem = new List<NewPoASettlementViewModel>();
                            if (getAssessmentById != null)
                            {
                                var walletBalance = new BLPaymentAccount().BL_GetWalletBalance(getAssessmentById.TaxPayerTypeID.GetValueOrDefault(), getAssessmentById.TaxPayerID.GetValueOrDefault());
                                // HolderId and AmountToPay carry the assessment id and the edited
                                // rule total into the single POS entry built here.
                                var assessmentData = new NewPoASettlementViewModel
                                {
                                  AssessmentID = getAssessmentById.AssessmentID.GetValueOrDefault(), TaxPayerID = getAssessmentById.TaxPayerID.GetValueOrDefault(), TaxPayerTypeID = getAssessmentById.TaxPayerTypeID.GetValueOrDefault(), TaxPayerName = getAssessmentById.TaxPayerName, TaxPayerTypeName = getAssessmentById.TaxPayerTypeName,
                                  TaxPayerRIN = getAssessmentById.TaxPayerRIN, BillDate = getAssessmentById.AssessmentDate, DueDate = getAssessmentById.SettlementDueDate, BillRefNo = getAssessmentById.AssessmentRefNo, StatusName = getAssessmentById.SettlementStatusName,
                                  BillNotes = getAssessmentById.AssessmentNotes, BillAmount = getAssessmentById.AssessmentAmount,  AmountToPay = ruleSum, TotalPaid = getAssessmentById.SettlementAmount,
                                    HolderId = assessmentId
                                };
                                AssessmentWalletItem.Add(assessmentData);
                                ViewBag.PoABalance = walletBalance;
                                
                                // These rules are rebuilt from the database, not from the session,
                                // and they feed only the AmountToPay figure set below. Each one
                                // contributes its amount minus its settled amount, so a rule of
                                // 5000 with 2000 settled adds 3000.
                                IList<Assessment_AssessmentRule> lstRule = new List<Assessment_AssessmentRule>();
                                IList<Assessment_AssessmentItem> lstItem = new List<Assessment_AssessmentItem>();
                                var getAssessment_AssessmentRules = blAssessment.BL_GetAssessmentRules(getAssessmentById.AssessmentID.GetValueOrDefault());
                                var getAssessment_AssessmentRuleItems = blAssessment.BL_GetAssessmentRuleItem(getAssessmentById.AssessmentID.GetValueOrDefault());
                                var getAssessment_AssessmentRuleSettlements = blAssessment.BL_GetAssessmentRuleBasedSettlement(getAssessmentById.AssessmentID.GetValueOrDefault());
                                if (getAssessment_AssessmentRules != null)
                                {
                                    foreach (var r in getAssessment_AssessmentRules)
                                    {
                                        Assessment_AssessmentRule PropRule = new Assessment_AssessmentRule()
                                        {
                                            RowID = lstRule.Count + 1,
                                            TablePKID = r.AARID.GetValueOrDefault(),
                                            AssetTypeID = r.AssetTypeID.GetValueOrDefault(),
                                            AssetTypeName = r.AssetTypeName,
                                            AssetID = r.AssetID.GetValueOrDefault(),
                                            AssetRIN = r.AssetRIN,
                                            ProfileID = r.ProfileID.GetValueOrDefault(),
                                            ProfileDescription = r.ProfileDescription,
                                            AssessmentRuleID = r.AssessmentRuleID.GetValueOrDefault(),
                                            AssessmentRuleName = r.AssessmentRuleName,
                                            AssessmentRuleAmount = r.AssessmentRuleAmount.GetValueOrDefault(),
                                            TaxYear = r.TaxYear.GetValueOrDefault(),
                                            SettledAmount = r.SettledAmount,
                                            UnSettledAmount = r.AssessmentRuleAmount.GetValueOrDefault() - r.SettledAmount.GetValueOrDefault(),
                                            ToSettleAmount = r.AssessmentRuleAmount.GetValueOrDefault() - r.SettledAmount.GetValueOrDefault(),
                                            intTrack = EnumList.Track.New
                                        };
                                        lstRule.Add(PropRule);
                                    }
                                }
                                SessionManager.lstAssessmentRule = assessmentRules;
                                // The POS list is replaced by one entry, for this assessment only.
                                SessionManager.LstPOS = AssessmentWalletItem;
                                SessionManager.lstAssessmentItem = assessmentItems;
                                // Rule-based settlements are taken straight from the database for
                                // the settlement step.
                                SessionManager.lstAssessmentRuleSettlement = getAssessment_AssessmentRuleSettlements;
                                ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                                ViewBag.POS = SessionManager.LstPOS.ToList();
                                ViewBag.AmountToPay = lstRule.Sum(t => t.ToSettleAmount);
                                // The JSON holds only the success flag and the rendered rule rows;
                                // the ViewBag values set just above are not part of it.
                                return Json(dictResult, JsonRequestBehavior.AllowGet);
                            }
                        }
                    }
                    else
                    {
                        return Json(dictResult, JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    // Only a null rowdata reaches here, because non-null text without "@@" took
                    // the render branch and text containing "@@" is never blank. The reply is an
                    // empty object.
                    return Json(dictResult, JsonRequestBehavior.AllowGet);
                }
                // Reached when the session has no bill id or no assessment comes back. The reply
                // still reports success and carries the rendered rows.
                return Json(dictResult, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
