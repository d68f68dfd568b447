/*
 * Settles an assessment from the taxpayer's PoA wallet: the posted model names the taxpayer and
 * assessment, while the items to settle come from session lists built earlier. After model
 * validation, under a static lock and inside a TransactionScope, it re-reads the wallet balance
 * and rejects a zero total or a total above the balance. It then inserts one settlement and one
 * settlement item per item with money still pending, updates each item's status and the
 * assessment's status, and records the wallet operation and an audit entry. Only when every step
 * succeeds is the scope completed and the user redirected; otherwise the transaction is rolled
 * back and the form is shown again with a message.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;
using WELVEBEX.Web.Controllers;
using WELVEBEX.Web.Filters;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Mvc;
using Vereyon.Web;
using static WELVEBEX.Common.EnumList;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
        /// <summary>Lets one PoA settlement at a time read the wallet balance and spend it.</summary>
        private static readonly object mObjWalletLock = new object();

        /// <summary>
        /// Each early return redisplays the same view, so every failure path refills PoABalance,
        /// AssessmentRuleList and AmountToPay from session before returning.
        /// </summary>
        [HttpPost]
        public ActionResult AssessmentBillDetail(PoASettlementViewModel pObjSettlementModel)
        {
            // This first balance read only serves the invalid-model redisplay; the figure used for
            // the real check is read again inside the lock.
            BLPaymentAccount mObjBLPaymentAccount = new BLPaymentAccount();
            decimal mDecPOABalance = mObjBLPaymentAccount.BL_GetWalletBalance(pObjSettlementModel.TaxPayerTypeID.GetValueOrDefault(), pObjSettlementModel.TaxPayerID);
            // Falling back to empty lists keeps the sums below from failing when the session has
            // expired; an empty item list sums to 0 and is then refused as a zero settlement.
            IList<usp_GetAssessmentRuleItemList_Result> lstAssessmentRuleItem = SessionManager.lstAssessmentItems ?? new List<usp_GetAssessmentRuleItemList_Result>();
            IList<usp_GetAssessment_AssessmentRuleList_Result> lstAssessmentrulewise = SessionManager.lstAssessmentRules ?? new List<usp_GetAssessment_AssessmentRuleList_Result>();
            // The amount settled is the sum of every session item's PendingAmount, not a figure
            // posted by the user. For example, pending amounts of 600 and 400 give a settlement of
            // 1000.
            decimal? mDecTotalToSettleAmount = lstAssessmentRuleItem.Sum(t => t.PendingAmount);


            if (!ModelState.IsValid)
            {
                // Rules on the Remita track are filtered out of both the list and the amount
                // shown, so the redisplayed page lists only rules eligible for wallet settlement.
                ViewBag.PoABalance = mDecPOABalance;
                ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule
                    .Where(t => t.intTrack != EnumList.Track.Remita)
                    .ToList();
                ViewBag.AmountToPay = SessionManager.lstAssessmentRule
                    .Where(t => t.intTrack != EnumList.Track.Remita)
                    .Sum(t => t.ToSettleAmount);
                return View(pObjSettlementModel);
            }
            // The lock wraps the balance read, the checks and all inserts, so two settlements in
            // this process cannot both pass the balance check against the same funds. The scope
            // makes the database writes commit together only when Complete is reached.
            lock (mObjWalletLock)
            using (var scope = new System.Transactions.TransactionScope())
            {
                // The balance is re-read under the lock because the earlier value may be stale by
                // the time this request holds it.
                mDecPOABalance = mObjBLPaymentAccount.BL_GetWalletBalance(pObjSettlementModel.TaxPayerTypeID.GetValueOrDefault(), pObjSettlementModel.TaxPayerID);
                if (mDecTotalToSettleAmount == 0 && mDecTotalToSettleAmount != null)
                {
                    ViewBag.PoABalance = mDecPOABalance;
                    ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule
                        .Where(t => t.intTrack != EnumList.Track.Remita)
                        .ToList();
                    ViewBag.AmountToPay = SessionManager.lstAssessmentRule
                        .Where(t => t.intTrack != EnumList.Track.Remita)
                        .Sum(t => t.ToSettleAmount);
                    ViewBag.Message = "Settlement Amount Cannot be zero";
                    return View(pObjSettlementModel);
                }
                // For example, a balance of 800 against a pending total of 1000 is refused here,
                // and nothing has been written yet.
                if (mDecTotalToSettleAmount > mDecPOABalance)
                {
                    ViewBag.PoABalance = mDecPOABalance;
                    ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule
                        .Where(t => t.intTrack != EnumList.Track.Remita)
                        .ToList();
                    ViewBag.AmountToPay = SessionManager.lstAssessmentRule
                        .Where(t => t.intTrack != EnumList.Track.Remita)
                        .Sum(t => t.ToSettleAmount);
                    ViewBag.Message = "Insufficent PoA balance";
                    return View(pObjSettlementModel);
                }




                BLSettlement mObjBLSettlement = new BLSettlement();

                // The settlement header carries the whole pending total as its amount, is marked
                // as a PoA method, and gets a reference of the fixed prefix plus
                // GenerateUniqueNumber(6).
                WELVEBEX.BOL.Settlement mObjSettlement = new WELVEBEX.BOL.Settlement
                {
                    SettlementDate = CommUtil.GetCurrentDateTime(),
                    SettlementAmount = mDecTotalToSettleAmount,
                    SettlementMethodID = (int)EnumList.SettlementMethod.PoA, //Wallet
                    SettlementNotes = pObjSettlementModel.Notes,
                    AssessmentID = pObjSettlementModel.AssessmentID,
                    TransactionRefNo = "WELVEBEX-" + CommUtil.GenerateUniqueNumber(6),
                    Active = true,
                    CreatedBy = SessionManager.UserID,
                    CreatedDate = CommUtil.GetCurrentDateTime()
                };
                // The amount is kept aside so the assessment-level status check further down can
                // add it to what was already settled.
                var AmtPaid = mObjSettlement.SettlementAmount;
                try
                {
                    // On success AdditionalData holds the saved settlement; its SettlementID links
                    // each item below and its amount and reference feed the notification.
                    FuncResponse<BOL.Settlement> mBLStatus = mObjBLSettlement.BL_InsertUpdateSettlement(mObjSettlement);
                    if (mBLStatus.Success)
                    {
                        if (mBLStatus.AdditionalData != null && GlobalDefaultValues.SendNotification == true)
                        {
                            // The SMS goes out only when notifications are switched on globally
                            // and the session holds a non-blank contact number.
                            EmailDetails mObjEmail = new EmailDetails
                            {
                                TaxPayerID = pObjSettlementModel.TaxPayerID,
                                TaxPayerTypeID = pObjSettlementModel.TaxPayerTypeID.Value,
                                TaxPayerName = pObjSettlementModel.TaxPayerName,
                                TaxPayerMobileNumber = SessionManager.ContactNumber,
                                BillAmount = mBLStatus.AdditionalData.SettlementAmount.ToString(),
                                BillRefNo = mBLStatus.AdditionalData.SettlementRefNo,
                                LoggedInUserID = SessionManager.UserID
                            };
                            if (!string.IsNullOrWhiteSpace(mObjEmail.TaxPayerMobileNumber))
                            {
                                //###########################Start SMS#####################
                                UtilityController.BL_SettlementReceived(mObjEmail);
                            }
                        }
                        BLAssessment mObjBLAssessment = new BLAssessment();
                        foreach (var mObjAIDetail in lstAssessmentRuleItem)
                        {
                            // Items already fully settled or with nothing pending are skipped, so
                            // no zero item rows are written. For example, Total 1000, settled 400,
                            // pending 600 produces one 600 item.
                            if (mObjAIDetail.TotalAmount != mObjAIDetail.SettlementAmount && mObjAIDetail.PendingAmount > 0)
                            {
                            var mObjSettlementItem = new MAP_Settlement_SettlementItem
                            {
                                SettlementID = mBLStatus.AdditionalData.SettlementID,
                                SettlementAmount = mObjAIDetail.PendingAmount,
                                TaxAmount = mObjAIDetail.TaxAmount,
                                AAIID = mObjAIDetail.AAIID,
                                CreatedBy = SessionManager.UserID,
                                CreatedDate = CommUtil.GetCurrentDateTime()
                            };

                            FuncResponse mBLValue = mObjBLSettlement.BL_InsertSettlementItem(mObjSettlementItem);
                            if (mBLValue.Success)
                            {
                                // This query is deferred; each Sum below runs it again over the
                                // stored settlement items for this AAIID.
                                IQueryable<MAP_Settlement_SettlementItem> SettlementItems = _db.MAP_Settlement_SettlementItem.Where(o => o.AAIID == mObjAIDetail.AAIID);


                                MAP_Assessment_AssessmentItem mObjItemData = mObjBLAssessment.GetAssessmentItems((long)mObjAIDetail.AAIID);

                                // Only the key, audit fields, tax amount and status are set,
                                // leaving BL_UpdateAssessmentItemStatus to apply the change to the
                                // stored item.
                                MAP_Assessment_AssessmentItem mCloneObjAI_DAO = new MAP_Assessment_AssessmentItem
                                {
                                    AAIID = (long)mObjAIDetail.AAIID,
                                    ModifiedBy = SessionManager.UserID,
                                    ModifiedDate = CommUtil.GetCurrentDateTime(),
                                    TaxAmount = mObjItemData.TaxAmount
                                };
                                // The item's status comes from its tax amount compared with the
                                // total of its settlement items. For example, with a tax amount of
                                // 1000, settled totals of 1000 or 1200 give Paid and 700 gives
                                // PartPayment.
                                if (mObjItemData.TaxAmount == SettlementItems.Sum(o => o.SettlementAmount) || mObjItemData.TaxAmount < SettlementItems.Sum(o => o.SettlementAmount))
                                {
                                    mCloneObjAI_DAO.PaymentStatusID = (int)EnumList.PaymentStatus.Paid;
                                }
                                else if (mObjItemData.TaxAmount > SettlementItems.Sum(o => o.SettlementAmount))
                                {
                                    mCloneObjAI_DAO.PaymentStatusID = (int)EnumList.PaymentStatus.PartPayment;
                                }
                                if (mCloneObjAI_DAO.PaymentStatusID != null)
                                {
                                    mObjBLAssessment.BL_UpdateAssessmentItemStatus(mCloneObjAI_DAO);
                                }

                            }

                            else
                            {
                                // A failed item insert is rethrown so the catch below rolls back
                                // the settlement header and every item already written.
                                throw mBLValue.Exception;
                            }
                            }
                        }

                        BOL.Assessment mAssessmentOBJDAO = _db.Assessments.Where(o => o.AssessmentID == pObjSettlementModel.AssessmentID).FirstOrDefault();
                        decimal? AssessmentAmount = mAssessmentOBJDAO.AssessmentAmount;

                        BOL.Assessment mObjAssessment = new BOL.Assessment
                        {
                            AssessmentID = pObjSettlementModel.AssessmentID,
                            SettlementDate = CommUtil.GetCurrentDateTime(),
                            ModifiedDate = CommUtil.GetCurrentDateTime(),
                            ModifiedBy = SessionManager.UserID,
                            AssessmentAmount = AssessmentAmount
                        };
                        // The assessment status compares the sum of the items' totals with this
                        // payment plus what they had already settled. For example, totals 5000,
                        // previously settled 2000 and paid 3000 give FullPaid, while paid 1000
                        // gives PendingPartialSettlement. If the sum exceeds the totals, no status
                        // is set and no update is made.
                        if (lstAssessmentRuleItem.Sum(t => t.TotalAmount) == (AmtPaid + lstAssessmentRuleItem.Sum(t => t.SettlementAmount)))
                        {
                            mObjAssessment.SettlementStatusID = (int)EnumList.AssessmentSettlementStatus.FullPaid;
                        }
                        else if (AmtPaid + lstAssessmentRuleItem.Sum(t => t.SettlementAmount) < lstAssessmentRuleItem.Sum(t => t.TotalAmount))
                        {
                            mObjAssessment.SettlementStatusID = (int)EnumList.AssessmentSettlementStatus.PendingPartialSettlement;
                        }
                        if (mObjAssessment.SettlementStatusID != null)
                        {
                            mObjBLAssessment.BL_UpdateAssessmentSettlementStatus(mObjAssessment);
                        }
                        #region PoATransaction

                        // The wallet movement is recorded as a Settlement operation from the
                        // taxpayer to this assessment bill, for the same amount as the settlement
                        // header.
                        MAP_PaymentAccount_Operation mObjPOA = new MAP_PaymentAccount_Operation
                        {
                            OperationTypeID = (int)EnumList.PAOperationType.Settlement,//Settlement
                            OperationDate = CommUtil.GetCurrentDateTime(),
                            From_TaxPayerTypeID = pObjSettlementModel.TaxPayerTypeID,
                            From_TaxPayerID = pObjSettlementModel.TaxPayerID,
                            To_BillTypeID = (int)EnumList.BillType.Assessment,
                            To_BillID = (int)pObjSettlementModel.AssessmentID,
                            Amount = mObjSettlement.SettlementAmount,
                            Active = true,
                            CreatedBy = SessionManager.UserID,
                            CreatedDate = CommUtil.GetCurrentDateTime()
                        };
                        new BLPaymentAccount().BL_InsertPaymentOperation(mObjPOA);

                        #endregion


                        //Audit Log Section
                        BOL.Audit_Log mAudit_LogDAO = new BOL.Audit_Log()
                        {
                            LogDate = CommUtil.GetCurrentDateTime(),
                            ASLID = (int)EnumList.AuditOperationType.PoASettlement, //PoA Settlement
                            Comment = String.Format("PoA Settlement with transaction ref no. {0} and Amount {1}", mObjSettlement.TransactionRefNo, mObjSettlement.SettlementAmount),
                            IPAddress = CommUtil.GetIPAddress(),
                            StaffID = SessionManager.UserID
                        };
                        new BLAuditLog().BL_InsertAuditLog(mAudit_LogDAO);

                        // Complete must come after every write; the flash message and redirect
                        // follow only once the transaction is committed.
                        scope.Complete();
                        FlashMessage.Info(mBLStatus.Message);
                        // Redirecting after a successful post stops a browser refresh from
                        // submitting the settlement again.
                        return RedirectToAction("PoASettlement", "OperationManager");
                    }
                    else
                    {
                        ViewBag.PoABalance = mDecPOABalance;
                        ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule
                            .Where(t => t.intTrack != EnumList.Track.Remita)
                            .ToList();
                        ViewBag.AmountToPay = SessionManager.lstAssessmentRule
                            .Where(t => t.intTrack != EnumList.Track.Remita)
                            .Sum(t => t.ToSettleAmount);
                        ViewBag.Message = mBLStatus.Message;
                        // Rolling back the ambient transaction here discards anything the failed
                        // insert may have written before the view is redisplayed.
                        System.Transactions.Transaction.Current.Rollback();
                        return View(pObjSettlementModel);
                    }
                }
                catch (Exception mObjEx)
                {
                    // The exception is logged through Elmah before the user sees only a generic
                    // message, so the original error stays available for diagnosis.
                    Elmah.ErrorSignal.FromCurrentContext().Raise(mObjEx);
                    ViewBag.PoABalance = mDecPOABalance;
                    ViewBag.AssessmentRuleList = SessionManager.lstAssessmentRule
                        .Where(t => t.intTrack != EnumList.Track.Remita)
                        .ToList();
                    ViewBag.AmountToPay = SessionManager.lstAssessmentRule
                        .Where(t => t.intTrack != EnumList.Track.Remita)
                        .Sum(t => t.ToSettleAmount);
                    ViewBag.Message = "Error occurred while saving settlement";
                    // Every exception thrown inside the try block, including the rethrown
                    // item-insert failure, reaches this rollback, so no part of the settlement is
                    // kept.
                    System.Transactions.Transaction.Current.Rollback();
                    return View(pObjSettlementModel);
                }
            }
        }
    }
}
