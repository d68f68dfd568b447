/*
 * Records settlement progress for service bills: one method sets a bill item's payment status and
 * the other sets the bill's settlement status and date. Each finds the row by its key in a fresh
 * context, copies only those fields and the modified fields, and saves. A missing row gives a
 * not-found message without Success being set.
 */
using System;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLServiceBill
    {
        #region Settlement
        public FuncResponse BL_UpdateMDAServiceItemStatus(MAP_ServiceBill_MDAServiceItem pObjServiceBillItem)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // Only PaymentStatusID and the modified fields are overwritten; amounts and
                    // links on the item stay as stored.
                    var mObjExisting = _db.MAP_ServiceBill_MDAServiceItem.Find(pObjServiceBillItem.SBSIID);
                    if (mObjExisting == null)
                    {
                        mObjResponse.Message = "Service Bill Item not found";
                        return mObjResponse;
                    }
                    mObjExisting.PaymentStatusID = pObjServiceBillItem.PaymentStatusID;
                    mObjExisting.ModifiedBy = pObjServiceBillItem.ModifiedBy;
                    mObjExisting.ModifiedDate = pObjServiceBillItem.ModifiedDate;
                    _db.SaveChanges();
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }

        public FuncResponse BL_UpdateServiceBillSettlementStatus(ServiceBill pObjServiceBill)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    var mObjExisting = _db.ServiceBills.Find(pObjServiceBill.ServiceBillID);
                    if (mObjExisting == null)
                    {
                        mObjResponse.Message = "Service Bill not found";
                        return mObjResponse;
                    }
                    // The date is copied as given, so the caller must supply it together with the
                    // status.
                    mObjExisting.SettlementStatusID = pObjServiceBill.SettlementStatusID;
                    mObjExisting.SettlementDate = pObjServiceBill.SettlementDate;
                    mObjExisting.ModifiedBy = pObjServiceBill.ModifiedBy;
                    mObjExisting.ModifiedDate = pObjServiceBill.ModifiedDate;
                    _db.SaveChanges();
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }
        #endregion
    }
}
