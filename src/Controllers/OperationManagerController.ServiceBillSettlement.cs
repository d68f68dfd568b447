/*
 * Handles the posted form that pays a service bill out of the tax payer's PoA wallet balance. Item
 * and service lists come from session state rather than the posted model, and the wallet balance
 * is re-read inside a lock and a TransactionScope before anything is written. After the settlement
 * header is saved, the action writes one settlement item per qualifying service item and updates
 * that item's status. It then updates the bill's settlement status and records a payment-account
 * operation and an audit entry, and completes the scope only after all of these succeed. Every
 * rejection or failure path redisplays the same view with the balance, the non-IIRS service list,
 * the amount to pay and a message.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;
using WELVEBEX.Web.Filters;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;
using System.Web.Configuration;
using System.Web.Mvc;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
        /// <summary>
        /// Settles a service bill from the tax payer's PoA balance.
        /// Records the settlement and its items, updates item and bill payment status,
        /// records the payment account operation and writes an audit log entry.
        /// </summary>
        /// <param name="pObjSettlementModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ServiceBillDetail(PoASettlementViewModel pObjSettlementModel)
        {
            // The balance is read before validation so the invalid-model view can still show it;
            // it is read again under the lock before being trusted for the balance check.
            decimal poABalance = new BLPaymentAccount().BL_GetWalletBalance(pObjSettlementModel.TaxPayerTypeID.GetValueOrDefault(), pObjSettlementModel.TaxPayerID);

            if (!ModelState.IsValid)
            {
                ViewBag.PoABalance = poABalance;
                // IIRS-track services are left out of both the displayed list and the amount to
                // pay, and every redisplay branch below repeats this same filter.
                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).ToList();
                ViewBag.AmountToPay = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).Sum(t => t.ToSettleAmount);
                return View(pObjSettlementModel);
            }
            else
            {

                // The lock makes requests that share mObjWalletLock wait for one another, so two
                // settlements cannot both pass the balance check against the same balance.
                // Business-layer writes that enlist in the ambient transaction commit only if
                // scope.Complete is reached before the using block is left.
                lock (mObjWalletLock)
                using (TransactionScope scope = new TransactionScope())
                {
                    // Re-reading under the lock means the check sees any settlement that finished
                    // while this request was waiting.
                    poABalance = new BLPaymentAccount().BL_GetWalletBalance(pObjSettlementModel.TaxPayerTypeID.GetValueOrDefault(), pObjSettlementModel.TaxPayerID);
                    // Missing session lists become empty lists, so an empty item list sums to zero
                    // and is rejected by the zero check rather than failing on null.
                    IList<ServiceBill_MDAServiceItem> lstMdaServiceItems = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();
                    IList<ServiceBill_MDAService> lstMdaServices = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();

                    // The zero check sums the item list, while the balance check and the header
                    // amount below sum the service list.
                    if (lstMdaServiceItems.Sum(t => t.ToSettleAmount) == decimal.Zero)
                    {
                        ViewBag.PoABalance = poABalance;
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).ToList();
                        ViewBag.AmountToPay = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).Sum(t => t.ToSettleAmount);
                        ViewBag.Message = "Settlement Amount Cannot be zero";
                        return View(pObjSettlementModel);
                    }

                    // Example: services totalling 5,000 to settle against a balance of 4,000 are
                    // rejected here, before anything is written.
                    if (lstMdaServices.Sum(t => t.ToSettleAmount) > poABalance)
                    {
                        ViewBag.PoABalance = poABalance;
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).ToList();
                        ViewBag.AmountToPay = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).Sum(t => t.ToSettleAmount);
                        ViewBag.Message = "Insufficent PoA balance";
                        return View(pObjSettlementModel);
                    }

                    BLSettlement objBLSettlement = new BLSettlement();

                    // The header amount is the sum of ToSettleAmount over the services. The
                    // reference number is a fixed prefix followed by a generated number requested
                    // with length 6, and the audit comment later repeats it.
                    Settlement objSettlement = new Settlement()
                    {
                        SettlementDate = CommUtil.GetCurrentDateTime(),
                        SettlementAmount = lstMdaServices.Sum(t => t.ToSettleAmount),
                        SettlementMethodID = (int)EnumList.SettlementMethod.PoA,
                        SettlementNotes = pObjSettlementModel.Notes,
                        ServiceBillID = pObjSettlementModel.ServiceBillID,
                        TransactionRefNo = "WELVEBEX-" + CommUtil.GenerateUniqueNumber(LengthCount: 6),
                        Active = true,
                        CreatedBy = SessionManager.UserID,
                        CreatedDate = CommUtil.GetCurrentDateTime()
                    };

                    // Any exception inside this block, including a rethrown item-insert failure,
                    // goes to the catch, which rolls back the whole transaction, header included.
                    try
                    {
                        var response = objBLSettlement.BL_InsertUpdateSettlement(objSettlement);

                        if (response.Success)
                        {
                            //Send Push Notification
                            if (response.AdditionalData != null && GlobalDefaultValues.SendNotification)
                            {
                                // A notification is built only when the insert returned settlement
                                // data and notifications are switched on globally. The mobile
                                // number comes from the session, not the posted model, and nothing
                                // is sent when it is blank.
                                EmailDetails objMessageDetail = new EmailDetails
                                {
                                    TaxPayerID = pObjSettlementModel.TaxPayerID,
                                    TaxPayerTypeID = pObjSettlementModel.TaxPayerTypeID.Value,
                                    TaxPayerName = pObjSettlementModel.TaxPayerName,
                                    TaxPayerMobileNumber = SessionManager.ContactNumber,
                                    BillAmount = response.AdditionalData.SettlementAmount.ToString(),
                                    BillRefNo = response.AdditionalData.SettlementRefNo,
                                    LoggedInUserID = SessionManager.UserID
                                };

                                if (!string.IsNullOrWhiteSpace(objMessageDetail.TaxPayerMobileNumber))
                                {
                                    UtilityController.BL_SettlementReceived(objMessageDetail);
                                }

                            }

                            BLServiceBill objBLServiceBill = new BLServiceBill();

                            foreach (var item in lstMdaServiceItems)//Update service bill item status
                            {
                                // An item qualifies if it is not already Paid and either has
                                // something to settle now or has a total of zero. A zero-total
                                // item gets a zero-amount settlement row: total 0, settled 0, to
                                // settle 0 gives 0 == 0, so it is marked Paid below.
                                if (item.PaymentStatusID != (int)EnumList.PaymentStatus.Paid && (item.ToSettleAmount > decimal.Zero || item.TotalAmount == decimal.Zero))
                                {
                                    // SettlementAmount holds only this round's payment, while
                                    // TaxAmount carries the item's full total.
                                    MAP_Settlement_SettlementItem objSettlementItem = new MAP_Settlement_SettlementItem()
                                    {
                                        SettlementID = response.AdditionalData.SettlementID,
                                        SettlementAmount = item.ToSettleAmount,
                                        TaxAmount = item.TotalAmount,
                                        SBSIID = item.TablePKID,
                                        CreatedBy = SessionManager.UserID,
                                        CreatedDate = CommUtil.GetCurrentDateTime()
                                    };

                                    FuncResponse insertSettlementItem = objBLSettlement.BL_InsertSettlementItem(objSettlementItem);

                                    if (insertSettlementItem.Success)
                                    {
                                        MAP_ServiceBill_MDAServiceItem objServiceBillMDAServiceItem = new MAP_ServiceBill_MDAServiceItem()
                                        {
                                            SBSIID = item.TablePKID,
                                            ModifiedBy = SessionManager.UserID,
                                            ServiceAmount = item.TotalAmount,
                                            ServiceBaseAmount = item.TotalAmount,
                                            ModifiedDate = CommUtil.GetCurrentDateTime()
                                        };

                                        // The status compares what was settled before plus this
                                        // round against the item total. With a total of 1,000 and
                                        // 400 already settled: paying 600 gives 1,000 (Paid),
                                        // paying 300 gives 700 (PartPayment), paying 700 gives
                                        // 1,100 (also Paid). The three comparisons cover every
                                        // case, so a status is always set.
                                        if (item.TotalAmount == item.SettlementAmount + item.ToSettleAmount)
                                        {
                                            objServiceBillMDAServiceItem.PaymentStatusID = (int)EnumList.PaymentStatus.Paid;
                                        }
                                        else if (item.SettlementAmount + item.ToSettleAmount > item.TotalAmount)
                                        {
                                            objServiceBillMDAServiceItem.PaymentStatusID = (int)EnumList.PaymentStatus.Paid;
                                        }
                                        else if (item.SettlementAmount + item.ToSettleAmount < item.TotalAmount)
                                        {
                                            objServiceBillMDAServiceItem.PaymentStatusID = (int)EnumList.PaymentStatus.PartPayment;
                                        }

                                        if (objServiceBillMDAServiceItem.PaymentStatusID != null)
                                            objBLServiceBill.BL_UpdateMDAServiceItemStatus(objServiceBillMDAServiceItem);//update service bill item
                                    }
                                    else
                                    {
                                        // Throwing here skips the remaining items and sends
                                        // control to the catch, which discards the settlement
                                        // header and any items already written in this scope.
                                        throw insertSettlementItem.Exception;
                                    }
                                }
                            }


                            // The stored bill amount is read by ServiceBillID and passed back
                            // unchanged, so the status update carries the existing amount.
                            decimal? serviceBillAmount = _db.ServiceBills.FirstOrDefault(o => o.ServiceBillID == pObjSettlementModel.ServiceBillID).ServiceBillAmount;

                            ServiceBill objServiceBill = new ServiceBill()
                            {
                                ServiceBillID = pObjSettlementModel.ServiceBillID,
                                SettlementDate = CommUtil.GetCurrentDateTime(),
                                ModifiedDate = CommUtil.GetCurrentDateTime(),
                                ModifiedBy = SessionManager.UserID,
                                ServiceBillAmount = serviceBillAmount
                            };

                            // The bill status uses the same comparison at bill level: item totals
                            // against the services' SettledAmount plus this round's item
                            // ToSettleAmount. For example, items totalling 10,000 with 2,000
                            // settled before and 8,000 now give Paid; 5,000 now gives PartPaid.
                            if (lstMdaServiceItems.Sum(t => t.TotalAmount) == lstMdaServices.Sum(t => t.SettledAmount) +
                                    lstMdaServiceItems.Sum(t => t.ToSettleAmount))
                            {
                                objServiceBill.SettlementStatusID = (int)EnumList.SettlementStatus.Paid;
                            }
                            else if (lstMdaServices.Sum(t => t.SettledAmount) + lstMdaServiceItems.Sum(t => t.ToSettleAmount) >
                                lstMdaServiceItems.Sum(t => t.TotalAmount))
                            {
                                objServiceBill.SettlementStatusID = (int)EnumList.SettlementStatus.Paid;
                            }
                            else if (lstMdaServices.Sum(t => t.SettledAmount) + lstMdaServiceItems.Sum(t => t.ToSettleAmount) <
                                lstMdaServiceItems.Sum(t => t.TotalAmount))
                            {
                                objServiceBill.SettlementStatusID = (int)EnumList.SettlementStatus.PartPaid;
                            }

                            if (objServiceBill.SettlementStatusID != null)
                                objBLServiceBill.BL_UpdateServiceBillSettlementStatus(objServiceBill);


                            BLPaymentAccount objBLPaymentAccount = new BLPaymentAccount();
                            // This records the wallet outflow from the tax payer to the service
                            // bill, using the header amount so that the wallet movement matches
                            // the settlement total.
                            MAP_PaymentAccount_Operation objPAOperation = new MAP_PaymentAccount_Operation()
                            {
                                OperationTypeID = (int)EnumList.PAOperationType.Settlement,
                                OperationDate = CommUtil.GetCurrentDateTime(),
                                From_TaxPayerTypeID = pObjSettlementModel.TaxPayerTypeID,
                                From_TaxPayerID = pObjSettlementModel.TaxPayerID,
                                To_BillTypeID = (int)EnumList.BillType.Service,
                                To_BillID = (int)pObjSettlementModel.ServiceBillID,
                                Amount = objSettlement.SettlementAmount,
                                Active = true,
                                CreatedBy = SessionManager.UserID,
                                CreatedDate = CommUtil.GetCurrentDateTime()
                            };

                            objBLPaymentAccount.BL_InsertPaymentOperation(objPAOperation);

                            //Insert Audit log
                            Audit_Log objAudit = new Audit_Log()
                            {
                                LogDate = CommUtil.GetCurrentDateTime(),
                                ASLID = (int)EnumList.AuditOperationType.PoASettlement,
                                Comment = $"PoA Settlement with transaction ref no. {objSettlement.TransactionRefNo} and Amount {objSettlement.SettlementAmount}",
                                IPAddress = CommUtil.GetIPAddress(),
                                StaffID = SessionManager.UserID
                            };
                            new BLAuditLog().BL_InsertAuditLog(objAudit);
                            // Complete runs only after every write above has returned. The actual
                            // commit happens when the using block disposes the scope as the method
                            // returns, after the flash message is queued.
                            scope.Complete();
                            Vereyon.Web.FlashMessage.Info(response.Message);
                            return RedirectToAction("PoASettlement", "OperationManager");
                        }
                        else
                        {
                            //Rollback
                            ViewBag.PoABalance = poABalance;
                            ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).ToList();
                            ViewBag.Message = response.Message;
                            ViewBag.AmountToPay = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).Sum(t => t.ToSettleAmount);
                            // Rolling back the ambient transaction ensures nothing written in this
                            // scope persists, even though the header insert reported failure.
                            Transaction.Current.Rollback();
                            return View(pObjSettlementModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is raised to the error log, and the user sees only a
                        // generic message along with the same redisplayed data.
                        Elmah.ErrorSignal.FromCurrentContext().Raise(ex);
                        ViewBag.PoABalance = poABalance;
                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).ToList();
                        ViewBag.Message = "Error occurred while saving settlement";
                        ViewBag.AmountToPay = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.IIRS).Sum(t => t.ToSettleAmount);
                        Transaction.Current.Rollback();
                        return View(pObjSettlementModel);
                    }
                }
            }
        }
    }
}
