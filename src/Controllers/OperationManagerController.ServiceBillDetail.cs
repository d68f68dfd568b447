/*
 * Shows one service bill for settlement against the taxpayer's wallet: after an access check, it
 * loads the bill, the wallet balance and the bill's MDA services, items and settlements. Services
 * and their items are flattened into two lists whose numbered rows link each item to its parent
 * service. These lists, the settlement list and the bill id are left in SessionManager, and a
 * summary is put in ViewBag for the view. A missing or non-positive id, or a bill that is not
 * found, redirects to PoASettlement instead.
 */
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {
        // GET: PoA Settlement Detail View
        public ActionResult ServiceBillDetail(int? id, string name)
        {
            string Title = getUrl();
            // The check is keyed by the string getUrl returns; when it fails, the user is
            // redirected before any bill data is read.
            bool isAccessExist = new UtilityController().CheckAccess(Title);
            if (!isAccessExist)
            {
                return RedirectToAction("AccessDenied", "Utility");
            }

            // With a null id the lifted comparison is false, so a missing id takes the same
            // redirect as zero or a negative id.
            if (id > 0)
            {
                BLMDAService blMDAService = new BLMDAService();
                BLMDAServiceItem blMDAServiceItem = new BLMDAServiceItem();
                BLServiceBill blServiceBill = new BLServiceBill();

                // IntStatus 2 is passed as given; a null result leads to the redirect further
                // down.
                usp_GetServiceBillList_Result _item = blServiceBill.BL_GetServiceBillDetails(new ServiceBill()
                {
                    ServiceBillID = id.GetValueOrDefault(),
                    IntStatus = 2
                });

                if (_item != null)
                {
                    // Null taxpayer type or id becomes 0 through GetValueOrDefault before the
                    // balance lookup.
                    decimal walletBalance = new BLPaymentAccount().BL_GetWalletBalance(_item.TaxPayerTypeID.GetValueOrDefault(), _item.TaxPayerID.GetValueOrDefault());
                    PoASettlementViewModel _viewModel = new PoASettlementViewModel()
                    {
                        ServiceBillID = _item.ServiceBillID.GetValueOrDefault(),
                        TaxPayerID = _item.TaxPayerID.GetValueOrDefault(),
                        TaxPayerTypeID = _item.TaxPayerTypeID.GetValueOrDefault(),
                        TaxPayerName = _item.TaxPayerName,
                        TaxPayerTypeName = _item.TaxPayerTypeName,
                        TaxPayerRIN = _item.TaxPayerRIN,
                        BillDate = _item.ServiceBillDate,
                        DueDate = _item.SettlementDueDate,
                        BillRefNo = _item.ServiceBillRefNo,
                        StatusName = _item.SettlementStatusName,
                        BillNotes = _item.Notes,
                        BillAmount = _item.ServiceBillAmount,
                        TotalPaid = _item.SettlementAmount,
                    };
                    ViewBag.PoABalance = walletBalance;
                    // Overwrites any contact number already held in the session with this bill's
                    // taxpayer mobile.
                    SessionManager.ContactNumber = _item.TaxPayerMobile;

                    IList<ServiceBill_MDAService> _lstMdaSbService = new List<ServiceBill_MDAService>();
                    IList<ServiceBill_MDAServiceItem> _lstMdaSbSItem = new List<ServiceBill_MDAServiceItem>();

                    // All three lists are fetched once per bill; items are matched to their
                    // service in memory below rather than queried per service.
                    IList < usp_GetServiceBill_MDAServiceList_Result> sbMDAService = blServiceBill.BL_GetMDAServiceList(_item.ServiceBillID.GetValueOrDefault());
                    IList<usp_GetServiceBillItemList_Result> sbMDAServiceItem = blServiceBill.BL_GetServiceBillItem(_item.ServiceBillID.GetValueOrDefault());
                    IList<usp_GetMDAServiceBasedSettlement_Result> sbMDAServiceSettlement = blServiceBill.BL_GetMDAServiceBasedSettlement(_item.ServiceBillID.GetValueOrDefault());

                    foreach (usp_GetServiceBill_MDAServiceList_Result item in sbMDAService)
                    {
                        // RowID is 1-based in load order. Unsettled and to-settle both start as
                        // service amount minus settled, with a null settled amount counted as 0,
                        // e.g. 5000 - 2000 = 3000.
                        ServiceBill_MDAService _mda = new ServiceBill_MDAService
                        {
                            RowID = _lstMdaSbService.Count + 1,
                            TablePKID = item.SBSID.GetValueOrDefault(),
                            MDAServiceID = item.MDAServiceID.GetValueOrDefault(),
                            MDAServiceName = item.MDAServiceName,
                            ServiceAmount = item.ServiceAmount.GetValueOrDefault(),
                            TaxYear = item.TaxYear.GetValueOrDefault(),
                            SettledAmount = item.SettledAmount,
                            UnSettledAmount = item.ServiceAmount.GetValueOrDefault() - item.SettledAmount.GetValueOrDefault(),
                            ToSettleAmount = item.ServiceAmount.GetValueOrDefault() - item.SettledAmount.GetValueOrDefault(),
                            intTrack = EnumList.Track.Existing
                        };
                        _lstMdaSbService.Add(_mda);

                        // Matching on SBSID ties each bill item to the service row just added.
                        var lookupItems = sbMDAServiceItem.Where(t => t.SBSID == item.SBSID);

                        foreach (usp_GetServiceBillItemList_Result i in lookupItems)
                        {
                            // One detail lookup per item supplies the name, reference number and
                            // computation fields, while the amounts below come from the bill item
                            // row.
                            usp_GetMDAServiceItemList_Result _i = blMDAServiceItem.BL_GetMDAServiceItemDetails(new MDA_Service_Items()
                            {
                                intStatus = 2,
                                MDAServiceItemID = i.MDAServiceItemID.GetValueOrDefault()
                            });

                            // Item RowID keeps counting across services instead of restarting, and
                            // MDAService_RowID points at the parent, e.g. two items under service
                            // row 1 get rows 1 and 2, and a third item under service row 2 gets
                            // row 3.
                            ServiceBill_MDAServiceItem _mdaItem = new ServiceBill_MDAServiceItem
                            {
                                RowID = _lstMdaSbSItem.Count + 1,
                                MDAService_RowID = _mda.RowID,
                                TablePKID = i.SBSIID.GetValueOrDefault(),
                                MDAServiceItemID = _i.MDAServiceItemID.GetValueOrDefault(),
                                MDAServiceItemName = _i.MDAServiceItemName,
                                MDAServiceItemReferenceNo = _i.MDAServiceItemReferenceNo,
                                ComputationID = _i.ComputationID.GetValueOrDefault(),
                                ComputationName = _i.ComputationName,
                                Percentage = _i.Percentage.GetValueOrDefault(),
                                ServiceBaseAmount = i.ServiceBaseAmount.GetValueOrDefault(),
                                ServiceAmount = i.ServiceAmount.GetValueOrDefault(),
                                AdjustmentAmount = i.AdjustmentAmount.GetValueOrDefault(),
                                LateChargeAmount = i.LateChargeAmount.GetValueOrDefault(),
                                TotalAmount = i.TotalAmount.GetValueOrDefault(),
                                SettlementAmount = i.SettlementAmount.GetValueOrDefault(),
                                UnSettledAmount = i.PendingAmount.GetValueOrDefault(),
                                ToSettleAmount = i.PendingAmount.GetValueOrDefault(),
                                PaymentStatusID = i.PaymentStatusID.GetValueOrDefault(),
                                intTrack = EnumList.Track.Existing,
                            };
                            _lstMdaSbSItem.Add(_mdaItem);
                        }
                    }

                    // These assignments replace whatever lists were held for a previously opened
                    // bill.
                    SessionManager.lstMDAService = _lstMdaSbService;
                    SessionManager.lstMDAServiceItem = _lstMdaSbSItem;
                    SessionManager.lstMDAServiceSettlement = sbMDAServiceSettlement;
                    // id is known to be positive here, so the conversion never meets null.
                    SessionManager.SettlementBillID = Convert.ToInt32(id);
                    // Every row built above is marked Existing, so on this load the filter keeps
                    // them all.
                    ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Deleted).ToList();
                    // The amount due is the sum of the per-service to-settle values, e.g. 3000 +
                    // 1500 = 4500.
                    ViewBag.AmountToPay = _lstMdaSbService.Sum(t => t.ToSettleAmount);
                    return View(_viewModel);
                }
                else
                {
                    // Reached when no bill comes back for the id.
                    return RedirectToAction("PoASettlement", "OperationManager");
                }
            }
            else
            {
                // Reached when id is null, zero or negative.
                return RedirectToAction("PoASettlement", "OperationManager");
            }
        }

    }
}
