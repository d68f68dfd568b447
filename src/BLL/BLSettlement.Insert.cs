/*
 * Saves settlements and their item links, returning a response object that carries the result or
 * the caught exception instead of throwing. A SettlementID of zero means insert: the row is added
 * and saved once so the database assigns the id, then the reference number is built from that id
 * and saved again. Any other id updates six fields on the stored row. If that row does not exist,
 * the method returns "Settlement not found" without setting Success.
 */
using System;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLSettlement
    {
        /// <summary>Saves a settlement; a new one gets its reference number ST… from its id.</summary>
        public FuncResponse<Settlement> BL_InsertUpdateSettlement(Settlement pObjSettlement)
        {
            var mObjResponse = new FuncResponse<Settlement>();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    if (pObjSettlement.SettlementID == 0)
                    {
                        _db.Settlements.Add(pObjSettlement);
                        // This first save must come before the reference number is built, because
                        // SettlementID is only filled in by the insert; for example, id 42 gives
                        // "ST" + "00000042" = "ST00000042".
                        _db.SaveChanges();
                        pObjSettlement.SettlementRefNo = "ST" + pObjSettlement.SettlementID.ToString("D8");
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = pObjSettlement;
                        mObjResponse.Message = "Settlement Added Successfully";
                    }
                    else
                    {
                        var mObjExisting = _db.Settlements.Find(pObjSettlement.SettlementID);
                        if (mObjExisting == null)
                        {
                            mObjResponse.Message = "Settlement not found";
                            return mObjResponse;
                        }
                        // Only these six fields are copied; other values on pObjSettlement, such
                        // as AssessmentID or ServiceBillID, are left as stored.
                        mObjExisting.SettlementAmount = pObjSettlement.SettlementAmount;
                        mObjExisting.SettlementMethodID = pObjSettlement.SettlementMethodID;
                        mObjExisting.SettlementDate = pObjSettlement.SettlementDate;
                        mObjExisting.SettlementNotes = pObjSettlement.SettlementNotes;
                        mObjExisting.TransactionRefNo = pObjSettlement.TransactionRefNo;
                        mObjExisting.Active = pObjSettlement.Active;
                        _db.SaveChanges();
                        // The tracked row is returned rather than the argument, so the caller sees
                        // the stored values of the fields that were not copied.
                        mObjResponse.AdditionalData = mObjExisting;
                        mObjResponse.Message = "Settlement Updated Successfully";
                    }
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                mObjResponse.Success = false;
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }

        /// <summary>
        /// Adds one settlement-item link in its own context; on an exception, Success is not set
        /// here and the message and exception are returned.
        /// </summary>
        public FuncResponse BL_InsertSettlementItem(MAP_Settlement_SettlementItem pObjSettlementItem)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    _db.MAP_Settlement_SettlementItem.Add(pObjSettlementItem);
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
    }
}
