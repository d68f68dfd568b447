/*
 * Edits the amounts of service items on a service bill that is being settled, keeping the working
 * lists in session between requests. When rowdata has no "@@" (null included), the bill identified
 * by SessionManager.SettlementBillID is loaded with status 2 and the settlement view is rendered.
 * When rowdata has "@@", it is parsed as "~~"-separated "rowId@@amount" pairs. Each pair updates
 * one cached item and recomputes its parent service total, and the _BindMDAServiceForServiceBill
 * partial is re-rendered into a JSON reply. The bill is then reloaded to refresh the session, so
 * item RowIDs and MDAService_RowID links must already be in session before an edit arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Mvc;
using System.Web.SessionState;
using System.Web.Configuration;

using System.Net.Http;
using System.Transactions;

using WELVEBEX.BLL;
using WELVEBEX.Common;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController : BaseController
    {

         public ActionResult UpdateServiceBillNewItem(string rowdata)
        {
            // A null rowdata, or any text without the "@@" pair separator, takes this display
            // branch; only strings containing "@@" reach the update branch.
            if (rowdata != null && !rowdata.Contains("@@"))
            {
                // Falls back to an empty list when the session has none; the list is written back
                // to the session further down, so later requests see at least an empty list.
                IList<ServiceBill_MDAService> mObjServiceBillMDAService = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();

                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();

                // Passes the POS list cached in session, which the update branch fills with a
                // single settlement model for the current bill.
                ViewBag.pos = SessionManager.LstPOS.ToList();

                IList<ServiceBill_MDAServiceItem> mLstServiceItemList = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();

                BLAssessment mObjBLAssessment = new BLAssessment();
                BLMDAService mObjBLMDAService = new BLMDAService();
                BLMDAServiceItem mObjBLMDAServiceItem = new BLMDAServiceItem();


                BLServiceBill mObjBLServiceBill = new BLServiceBill();
                // The bill being settled is identified only through session state, so this action
                // depends on an earlier request having stored SettlementBillID.
                int serviceBillId = SessionManager.SettlementBillID;


                // The lookup passes the bill id together with status 2; a null result means no
                // matching bill and sends the user back to the settlement page.
                var MObjServiceBillDetail = mObjBLServiceBill.BL_GetServiceBillDetails(new BOL.ServiceBill
                {
                    ServiceBillID = serviceBillId,
                    IntStatus = 2
                });
                if (MObjServiceBillDetail == null)
                {
                    return RedirectToAction("PoASettlement", "OperationManager");
                }

                // The wallet balance is keyed by taxpayer type and taxpayer id; GetValueOrDefault
                // turns a missing id into 0 rather than throwing.
                decimal PoABalance = new BLPaymentAccount().BL_GetWalletBalance(MObjServiceBillDetail.TaxPayerTypeID.GetValueOrDefault(), MObjServiceBillDetail.TaxPayerID.GetValueOrDefault());

                    // Copies the bill's header fields into the view model; TotalPaid comes from
                    // the bill's SettlementAmount and BillAmount from ServiceBillAmount.
                    var mObjSettlement = new NewPoASettlementViewModel
                    {
                        ServiceBillID = MObjServiceBillDetail.ServiceBillID.GetValueOrDefault(),
                        TaxPayerID = MObjServiceBillDetail.TaxPayerID.GetValueOrDefault(),
                        TaxPayerTypeID = MObjServiceBillDetail.TaxPayerTypeID.GetValueOrDefault(),
                        TaxPayerName = MObjServiceBillDetail.TaxPayerName,
                        TaxPayerTypeName = MObjServiceBillDetail.TaxPayerTypeName,
                        TaxPayerRIN = MObjServiceBillDetail.TaxPayerRIN,
                        BillDate = MObjServiceBillDetail.ServiceBillDate,
                        DueDate = MObjServiceBillDetail.SettlementDueDate,
                        BillRefNo = MObjServiceBillDetail.ServiceBillRefNo,
                        StatusName = MObjServiceBillDetail.SettlementStatusName,
                        BillNotes = MObjServiceBillDetail.Notes,
                        BillAmount = MObjServiceBillDetail.ServiceBillAmount,
                        TotalPaid = MObjServiceBillDetail.SettlementAmount,
                    };

                ViewBag.PoABalance = PoABalance;

                var Mds = mObjBLServiceBill.BL_GetMDAServiceList(MObjServiceBillDetail.ServiceBillID.GetValueOrDefault());

                var mdsItem = mObjBLServiceBill.BL_GetServiceBillItem(MObjServiceBillDetail.ServiceBillID.GetValueOrDefault());

                // Per-service settlement rows are read fresh from the database and cached in
                // session for later steps of the settlement.
                var MDAServiceBasedSettlement = mObjBLServiceBill.BL_GetMDAServiceBasedSettlement(MObjServiceBillDetail.ServiceBillID.GetValueOrDefault());

                SessionManager.lstMDAService = mObjServiceBillMDAService;

                SessionManager.lstMDAServiceItem = mLstServiceItemList;
                SessionManager.lstMDAServiceSettlement = MDAServiceBasedSettlement;

                ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();
                // Unlike the list above, this total does not filter out entries tracked as Delete;
                // for example services of 500 and 300, where the 300 one is deleted, give 800.
                ViewBag.AmountToPay = mObjServiceBillMDAService.Sum(t => t.ServiceAmount);

                return View(mObjSettlement);
            }
            else
            {
                #region Update List

                IList<ServiceBill_MDAService> mObjServiceBillMDAService = SessionManager.lstMDAService ?? new List<ServiceBill_MDAService>();
                IList<ServiceBill_MDAServiceItem> mLstServiceItemList = SessionManager.lstMDAServiceItem ?? new List<ServiceBill_MDAServiceItem>();


                var output = new Dictionary<string, dynamic>();

                // Pairs are separated by "~~" and empty pieces are dropped; for example
                // "3@@1500~~5@@200" yields "3@@1500" and "5@@200".
                string[] mServiceItemParamArray = (rowdata ?? string.Empty).Split(new[] { "~~" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string data in mServiceItemParamArray)
                {
                    // Because empty entries are removed, a pair such as "3@@" splits into one
                    // element and fails the length check below, so it is ignored.
                    string[] strServiceItemData = data.Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);

                    if (strServiceItemData.Length == 2)
                    {
                        // Looks up the cached item by its session RowID, not its database key; ids
                        // with no match are skipped silently.
                        var mObjUpdateMDAServiceItem = mLstServiceItemList.Where(t => t.RowID == TrynParse.parseInt(strServiceItemData[0])).FirstOrDefault();

                        if (mObjUpdateMDAServiceItem != null)
                        {
                            // The posted amount always becomes the item's base amount, whatever
                            // its computation type.
                            decimal RateAmt = TrynParse.parseDecimal(strServiceItemData[1]);
                            mObjUpdateMDAServiceItem.ServiceBaseAmount = RateAmt;

                            // Computation 2 is percentage based: a rate of 1500 with Percentage 10
                            // gives a ServiceAmount of 150. Computations 1 and 3 take the rate as
                            // the amount. Any other id keeps the old ServiceAmount, although the
                            // base amount still changes.
                            if (mObjUpdateMDAServiceItem.ComputationID == 2)
                            {
                                mObjUpdateMDAServiceItem.ServiceAmount = (RateAmt * (mObjUpdateMDAServiceItem.Percentage / 100));
                                mObjUpdateMDAServiceItem.ServiceBaseAmount = RateAmt;

                            }
                            else if (mObjUpdateMDAServiceItem.ComputationID == 1 || mObjUpdateMDAServiceItem.ComputationID == 3)
                                mObjUpdateMDAServiceItem.ServiceAmount = RateAmt;

                            // Rows that already have a database key (TablePKID > 0) are marked
                            // Edit, the rest New; this overwrites whatever track value the item
                            // had before.
                            mObjUpdateMDAServiceItem.intTrack = (mObjUpdateMDAServiceItem.TablePKID > 0 ? EnumList.Track.Edit : EnumList.Track.New);


                            // Finds the parent service through the item's MDAService_RowID, the
                            // same session-local numbering used when the lists were built.
                            var mObjUpdateMDAService = mObjServiceBillMDAService.Where(t => t.RowID == mObjUpdateMDAServiceItem.MDAService_RowID).FirstOrDefault();
                            
                            // Recomputes the parent total from all of its child items, whatever
                            // their track value; for example children of 150 and 200 make the
                            // service 350.
                            mObjUpdateMDAService.ServiceAmount = mLstServiceItemList.Where(t => t.MDAService_RowID == mObjUpdateMDAService.RowID).Sum(t => t.ServiceAmount);
                           
                            mObjUpdateMDAService.intTrack = (mObjUpdateMDAService.TablePKID > 0 ? EnumList.Track.Edit : EnumList.Track.New);



                        }
                    }
                }


                // The partial reads ViewBag.MDAServiceList, so it must be set before rendering;
                // deleted services are left out of the displayed rows.
                ViewBag.MDAServiceList = mObjServiceBillMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();


                output["success"] = true;
                // Renders the partial against the current ViewData into an HTML string, which
                // travels inside the JSON reply instead of being returned as a view.
                output["MDAServiceDetails"] = Common.CommUtil.RenderPartialToString("_BindMDAServiceForServiceBill", null, ControllerContext, ViewData, null);

                // Persists the edited item and service objects so that the next request sees the
                // new amounts.
                SessionManager.lstMDAService = mObjServiceBillMDAService;
                SessionManager.lstMDAServiceItem = mLstServiceItemList;

                ViewBag.MDAServiceList = mObjServiceBillMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();

                var mObjServiceLst = (IList<ServiceBill_MDAService>)ViewBag.MDAServiceList;
                decimal pamt = mObjServiceLst.Sum(t => t.ServiceAmount);

                #endregion


                #region update po

                // The rest of the update branch reloads the bill so that the session and ViewBag
                // reflect its current database state.
                int serviceBillId = SessionManager.SettlementBillID;


                // With no bill id in session, the action redirects, even though the edits above
                // have already been saved to session.
                if (serviceBillId > 0)
                {
                    BLMDAService mObjBLMDAService = new BLMDAService();
                    BLMDAServiceItem mObjBLMDAServiceItem = new BLMDAServiceItem();
                    BLServiceBill mObjBLServiceBill = new BLServiceBill();
                    var MObjServiceBillDetail = mObjBLServiceBill.BL_GetServiceBillDetails(new BOL.ServiceBill
                    {
                        ServiceBillID = serviceBillId,
                        IntStatus = 2
                    });

                    // Holds a single settlement model; it is stored as SessionManager.LstPOS,
                    // which the display branch reads on later requests.
                    IList<NewPoASettlementViewModel> lstpos = new List<NewPoASettlementViewModel>();

                    if (MObjServiceBillDetail != null)
                    {
                        decimal PoABalance = new BLPaymentAccount().BL_GetWalletBalance(MObjServiceBillDetail.TaxPayerTypeID.GetValueOrDefault(), MObjServiceBillDetail.TaxPayerID.GetValueOrDefault());

                        var mObjSettlement = new NewPoASettlementViewModel
                        {
                            ServiceBillID = MObjServiceBillDetail.ServiceBillID.GetValueOrDefault(),
                            TaxPayerID = MObjServiceBillDetail.TaxPayerID.GetValueOrDefault(),
                            TaxPayerTypeID = MObjServiceBillDetail.TaxPayerTypeID.GetValueOrDefault(),
                            TaxPayerName = MObjServiceBillDetail.TaxPayerName,
                            TaxPayerTypeName = MObjServiceBillDetail.TaxPayerTypeName,
                            TaxPayerRIN = MObjServiceBillDetail.TaxPayerRIN,
                            BillDate = MObjServiceBillDetail.ServiceBillDate,
                            DueDate = MObjServiceBillDetail.SettlementDueDate,
                            BillRefNo = MObjServiceBillDetail.ServiceBillRefNo,
                            StatusName = MObjServiceBillDetail.SettlementStatusName,
                            BillNotes = MObjServiceBillDetail.Notes,
                            BillAmount = MObjServiceBillDetail.ServiceBillAmount,
                            TotalPaid = MObjServiceBillDetail.SettlementAmount,
                        };

                        lstpos.Add(mObjSettlement);

                        ViewBag.PoABalance = PoABalance;

                        // These lists are built from the database rows below, separately from the
                        // edited session lists.
                        IList<ServiceBill_MDAService> mObjSearchMDAService = new List<ServiceBill_MDAService>();

                        IList<ServiceBill_MDAServiceItem> mObjSearchMDAServiceItem = new List<ServiceBill_MDAServiceItem>();

                        #region Service Item

                        var Mds = mObjBLServiceBill.BL_GetMDAServiceList(MObjServiceBillDetail.ServiceBillID.GetValueOrDefault());
                        var mdsItem = mObjBLServiceBill.BL_GetServiceBillItem(MObjServiceBillDetail.ServiceBillID.GetValueOrDefault());
                        var MDAServiceBasedSettlement = mObjBLServiceBill.BL_GetMDAServiceBasedSettlement(MObjServiceBillDetail.ServiceBillID.GetValueOrDefault());

                        foreach (var item in Mds)
                        {

                            // Service RowIDs are numbered from 1 in load order, and both UnSettled
                            // and ToSettle are the service amount minus the settled amount; for
                            // example 1000 - 400 = 600. Every row starts tracked as New, even
                            // though it carries a database key.
                            ServiceBill_MDAService mObjSearchMDAService1 = new ServiceBill_MDAService
                            {
                                RowID = mObjSearchMDAService.Count + 1,
                                TablePKID = item.SBSID.GetValueOrDefault(),
                                MDAServiceID = item.MDAServiceID.GetValueOrDefault(),
                                MDAServiceName = item.MDAServiceName,
                                ServiceAmount = item.ServiceAmount.GetValueOrDefault(),
                                TaxYear = item.TaxYear.GetValueOrDefault(),
                                SettledAmount = item.SettledAmount,
                                UnSettledAmount = item.ServiceAmount.GetValueOrDefault() - item.SettledAmount.GetValueOrDefault(),
                                ToSettleAmount = item.ServiceAmount.GetValueOrDefault() - item.SettledAmount.GetValueOrDefault(),
                                intTrack = EnumList.Track.New
                            };

                            mObjSearchMDAService.Add(mObjSearchMDAService1);


                            //add item to session
                            foreach (var smi in mdsItem.Where(t => t.SBSID == item.SBSID))
                            {
                                // Fetches the item master record once for each bill item, to get
                                // its computation type and percentage, which the bill item rows do
                                // not carry.
                                var getServiceItem = mObjBLMDAServiceItem.BL_GetMDAServiceItemDetails(new BOL.MDA_Service_Items()
                                {
                                    intStatus = 2,
                                    MDAServiceItemID = smi.MDAServiceItemID.GetValueOrDefault()
                                });

                                // Item RowIDs count across the whole bill rather than per service,
                                // and MDAService_RowID ties each item to the service row built
                                // just above. UnSettled and ToSettle both start from the item's
                                // PendingAmount.
                                ServiceBill_MDAServiceItem mObjSearchMDAServiceItem1 = new ServiceBill_MDAServiceItem
                                {
                                    RowID = mObjSearchMDAServiceItem.Count + 1,
                                    MDAService_RowID = mObjSearchMDAService1.RowID,
                                    TablePKID = smi.SBSIID.GetValueOrDefault(),

                                    MDAServiceItemID = getServiceItem.MDAServiceItemID.GetValueOrDefault(),
                                    MDAServiceItemName = getServiceItem.MDAServiceItemName,
                                    MDAServiceItemReferenceNo = getServiceItem.MDAServiceItemReferenceNo,

                                    ComputationID = getServiceItem.ComputationID.GetValueOrDefault(),
                                    ComputationName = getServiceItem.ComputationName,
                                    Percentage = getServiceItem.Percentage.GetValueOrDefault(),

                                    ServiceAmount = smi.ServiceAmount.GetValueOrDefault(),
                                    AdjustmentAmount = smi.AdjustmentAmount.GetValueOrDefault(),
                                    LateChargeAmount = smi.LateChargeAmount.GetValueOrDefault(),
                                    TotalAmount = smi.TotalAmount.GetValueOrDefault(),
                                    SettlementAmount = smi.SettlementAmount.GetValueOrDefault(),
                                    UnSettledAmount = smi.PendingAmount.GetValueOrDefault(),
                                    ToSettleAmount = smi.PendingAmount.GetValueOrDefault(),

                                    PaymentStatusID = smi.PaymentStatusID.GetValueOrDefault(),

                                    intTrack = EnumList.Track.New
                                };

                                mObjSearchMDAServiceItem.Add(mObjSearchMDAServiceItem1);
                            }

                        }

                        // Writes the edited lists saved earlier back to the session again.
                        SessionManager.lstMDAService = mObjServiceBillMDAService;

                        SessionManager.lstMDAServiceItem = mLstServiceItemList;

                        // Replaces the cached per-service settlement rows with the ones just read
                        // for this bill.
                        SessionManager.lstMDAServiceSettlement = MDAServiceBasedSettlement;

                        SessionManager.LstPOS = lstpos;

                        ViewBag.MDAServiceList = SessionManager.lstMDAService.Where(t => t.intTrack != EnumList.Track.Delete).ToList();



                        ViewBag.MDAServiceItemList = SessionManager.lstMDAServiceItem;

                        // The amount due is the sum of ToSettleAmount over the freshly loaded
                        // services, that is, what remains unsettled according to the database.
                        ViewBag.AmountToPay = mObjSearchMDAService.Sum(t => t.ToSettleAmount);



                        ViewBag.POS = SessionManager.LstPOS.ToList();
                        // Returns the dictionary holding the success flag and the rendered partial
                        // HTML; AllowGet lets the reply be served to GET requests.
                        return Json(output, JsonRequestBehavior.AllowGet);
                        #endregion

                    }
                    else
                    {

                        // No bill was found with this id and status 2, so no JSON is sent and the
                        // user goes back to the settlement page.
                        return RedirectToAction("PoASettlement", "OperationManager");
                    }


                }
                else
                {

                    // A bill id of 0 or less in session also leads back to the settlement page.
                    return RedirectToAction("PoASettlement", "OperationManager");
                }


                #endregion
            }

        }
    }
}
