/*
 * Manages service bills, the MDA services each bill holds, and the items under each service, and
 * works out what is settled and pending. Bills are listed with settled sums and taxpayer details.
 * Saving a new bill also gives it a reference number made from its generated ID. Item totals are
 * built by GetServiceBillItems from the item amount, adjustments and late charges, less
 * settlements, and the per-service settled figures reuse those same item rows. Every public method
 * opens and disposes its own context; the private helper works on the context passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLServiceBill
    {
        #region List/Details
        public IList<usp_GetServiceBillList_Result> BL_GetServiceBillList(ServiceBill pObjServiceBill)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Zero or null IDs turn their filter off, so a blank request object lists every
                // bill the status rule allows.
                var lstServiceBill = (from s in _db.ServiceBills
                                      where pObjServiceBill.IntStatus != (int)EnumList.Status.Active || s.Active == true
                                      where pObjServiceBill.ServiceBillID == 0 || s.ServiceBillID == pObjServiceBill.ServiceBillID
                                      where pObjServiceBill.TaxPayerID.GetValueOrDefault() == 0 || s.TaxPayerID == pObjServiceBill.TaxPayerID
                                      where pObjServiceBill.TaxPayerTypeID.GetValueOrDefault() == 0 || s.TaxPayerTypeID == pObjServiceBill.TaxPayerTypeID
                                      from tpt in _db.TaxPayer_Types.Where(t => t.TaxPayerTypeID == s.TaxPayerTypeID).DefaultIfEmpty()
                                      from ss in _db.Settlement_Status.Where(t => t.SettlementStatusID == s.SettlementStatusID).DefaultIfEmpty()
                                      orderby s.ServiceBillDate descending
                                      select new usp_GetServiceBillList_Result()
                                      {
                                          ServiceBillID = s.ServiceBillID,
                                          ServiceBillRefNo = s.ServiceBillRefNo,
                                          TaxPayerID = s.TaxPayerID,
                                          TaxPayerTypeID = s.TaxPayerTypeID,
                                          TaxPayerTypeName = tpt.TaxPayerTypeName,
                                          ServiceBillDate = s.ServiceBillDate,
                                          ServiceBillAmount = s.ServiceBillAmount,
                                          SettlementAmount = _db.Settlements.Where(t => t.ServiceBillID == s.ServiceBillID).Sum(t => t.SettlementAmount) ?? 0,
                                          SettlementDueDate = s.SettlementDueDate,
                                          SettlementStatusID = s.SettlementStatusID,
                                          SettlementStatusName = ss.SettlementStatusName,
                                          Notes = s.Notes,
                                          Active = s.Active,
                                          ActiveText = s.Active == true ? "Active" : "In Active"
                                      }).ToList();
                // Taxpayer RIN, name and mobile are looked up per bill on the same open context,
                // so this runs one extra lookup for each listed bill.
                foreach (var mObjServiceBill in lstServiceBill)
                {
                    TaxPayerInfo mObjTaxPayer = BLTaxPayerAsset.GetTaxPayerInfo(_db, mObjServiceBill.TaxPayerTypeID, mObjServiceBill.TaxPayerID);
                    mObjServiceBill.TaxPayerRIN = mObjTaxPayer.TaxPayerRIN;
                    mObjServiceBill.TaxPayerName = mObjTaxPayer.TaxPayerName;
                    mObjServiceBill.TaxPayerMobile = mObjTaxPayer.TaxPayerMobile;
                }
                return lstServiceBill;
            }
        }

        public usp_GetServiceBillList_Result BL_GetServiceBillDetails(ServiceBill pObjServiceBill)
        {
            // An ID of 0 would list every bill, so non-positive IDs give null instead.
            if (pObjServiceBill.ServiceBillID <= 0)
            {
                return null;
            }
            return BL_GetServiceBillList(pObjServiceBill).FirstOrDefault();
        }
        #endregion

        #region Insert/Update
        public FuncResponse<ServiceBill> BL_InsertUpdateServiceBill(ServiceBill pObjServiceBill)
        {
            var mObjResponse = new FuncResponse<ServiceBill>();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // The reference number depends on the generated ID, which exists only after
                    // the first SaveChanges, so the row is saved twice. ID 42 gives "SB00000042";
                    // IDs above eight digits come out longer.
                    if (pObjServiceBill.ServiceBillID == 0)
                    {
                        _db.ServiceBills.Add(pObjServiceBill);
                        _db.SaveChanges();
                        pObjServiceBill.ServiceBillRefNo = "SB" + pObjServiceBill.ServiceBillID.ToString("D8");
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = pObjServiceBill;
                        mObjResponse.Message = "Service Bill Added Successfully";
                    }
                    else
                    {
                        // An update changes amount, notes, due date and the modified fields only.
                        // Settlement status and date are set by
                        // BL_UpdateServiceBillSettlementStatus.
                        var mObjExisting = _db.ServiceBills.Find(pObjServiceBill.ServiceBillID);
                        if (mObjExisting == null)
                        {
                            mObjResponse.Message = "Service Bill not found";
                            return mObjResponse;
                        }
                        mObjExisting.ServiceBillAmount = pObjServiceBill.ServiceBillAmount;
                        mObjExisting.Notes = pObjServiceBill.Notes;
                        mObjExisting.SettlementDueDate = pObjServiceBill.SettlementDueDate;
                        mObjExisting.ModifiedBy = pObjServiceBill.ModifiedBy;
                        mObjExisting.ModifiedDate = pObjServiceBill.ModifiedDate;
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = mObjExisting;
                        mObjResponse.Message = "Service Bill Updated Successfully";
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

        public FuncResponse<MAP_ServiceBill_MDAService> BL_InsertUpdateMDAService(MAP_ServiceBill_MDAService pObjMDAService)
        {
            var mObjResponse = new FuncResponse<MAP_ServiceBill_MDAService>();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // SBSID 0 inserts a new service row, whose generated key is returned on the
                    // same object.
                    if (pObjMDAService.SBSID == 0)
                    {
                        _db.MAP_ServiceBill_MDAService.Add(pObjMDAService);
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = pObjMDAService;
                    }
                    else
                    {
                        var mObjExisting = _db.MAP_ServiceBill_MDAService.Find(pObjMDAService.SBSID);
                        mObjExisting.MDAServiceID = pObjMDAService.MDAServiceID;
                        mObjExisting.ServiceAmount = pObjMDAService.ServiceAmount;
                        mObjExisting.ServiceBillYear = pObjMDAService.ServiceBillYear;
                        mObjExisting.ModifiedBy = pObjMDAService.ModifiedBy;
                        mObjExisting.ModifiedDate = pObjMDAService.ModifiedDate;
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = mObjExisting;
                    }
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

        public FuncResponse BL_InsertServiceBillItem(IList<MAP_ServiceBill_MDAServiceItem> pLstServiceBillItem)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // New items, those with SBSIID 0, and updates to existing ones are staged
                    // together and written by the single SaveChanges below, so the batch is saved
                    // as a whole or not at all.
                    foreach (var mObjItem in pLstServiceBillItem)
                    {
                        if (mObjItem.SBSIID == 0)
                        {
                            _db.MAP_ServiceBill_MDAServiceItem.Add(mObjItem);
                        }
                        else
                        {
                            var mObjExisting = _db.MAP_ServiceBill_MDAServiceItem.Find(mObjItem.SBSIID);
                            mObjExisting.MDAServiceItemID = mObjItem.MDAServiceItemID;
                            mObjExisting.ServiceBaseAmount = mObjItem.ServiceBaseAmount;
                            mObjExisting.ServiceAmount = mObjItem.ServiceAmount;
                            mObjExisting.Percentage = mObjItem.Percentage;
                            mObjExisting.PaymentStatusID = mObjItem.PaymentStatusID;
                            mObjExisting.ModifiedBy = mObjItem.ModifiedBy;
                            mObjExisting.ModifiedDate = mObjItem.ModifiedDate;
                        }
                    }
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

        public FuncResponse BL_DeleteMDAService(long pLngSBSID)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // Items of the service are removed before the service row, in one SaveChanges.
                    // A service that is not found still has its items removed and reports success.
                    _db.MAP_ServiceBill_MDAServiceItem.RemoveRange(_db.MAP_ServiceBill_MDAServiceItem.Where(t => t.SBSID == pLngSBSID));
                    var mObjExisting = _db.MAP_ServiceBill_MDAService.Find(pLngSBSID);
                    if (mObjExisting != null)
                    {
                        _db.MAP_ServiceBill_MDAService.Remove(mObjExisting);
                    }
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

        #region MDA Services and Items
        public IList<usp_GetServiceBill_MDAServiceList_Result> BL_GetMDAServiceList(long pLngServiceBillID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The left join keeps services whose MDA service row is missing, with a null name.
                var lstService = (from m in _db.MAP_ServiceBill_MDAService
                        where m.ServiceBillID == pLngServiceBillID
                        from s in _db.MDA_Services.Where(t => t.MDAServiceID == m.MDAServiceID).DefaultIfEmpty()
                        orderby m.SBSID
                        select new usp_GetServiceBill_MDAServiceList_Result()
                        {
                            SBSID = m.SBSID,
                            ServiceBillID = m.ServiceBillID,
                            MDAServiceID = m.MDAServiceID,
                            MDAServiceName = s.MDAServiceName,
                            ServiceAmount = m.ServiceAmount,
                            TaxYear = m.ServiceBillYear
                        }).ToList();
                // Item totals are built once for the whole bill, then summed per service in
                // memory. A service whose items are settled 100 and 50 shows 150.
                var lstItem = GetServiceBillItems(_db, pLngServiceBillID);
                foreach (var mObjService in lstService)
                {
                    mObjService.SettledAmount = lstItem.Where(t => t.SBSID == mObjService.SBSID).Sum(t => t.SettlementAmount);
                }
                return lstService;
            }
        }

        public IList<MAP_ServiceBill_MDAService> BL_GetMDAServices(long pLngServiceBillID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Include loads the MDA service navigation with each row, so it can be read after
                // the context is disposed.
                return _db.MAP_ServiceBill_MDAService.Include(t => t.MDA_Services).Where(t => t.ServiceBillID == pLngServiceBillID).OrderBy(t => t.SBSID).ToList();
            }
        }

        public IList<MAP_ServiceBill_MDAServiceItem> BL_GetServiceBillItems(long pLngSBSID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return _db.MAP_ServiceBill_MDAServiceItem.Where(t => t.SBSID == pLngSBSID).OrderBy(t => t.SBSIID).ToList();
            }
        }

        public IList<usp_GetServiceBillItemList_Result> BL_GetServiceBillItem(long pLngServiceBillID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The same item computation used for the settled figures in BL_GetMDAServiceList.
                return GetServiceBillItems(_db, pLngServiceBillID);
            }
        }

        /// <summary>The items of the bill's MDA services: TotalAmount = ServiceAmount + adjustments (debit +, credit -) + late charges, PendingAmount = TotalAmount - settled.</summary>
        private static IList<usp_GetServiceBillItemList_Result> GetServiceBillItems(WELVEBEXEntities _db, long pLngServiceBillID)
        {
            // The inner join to items drops services that have no items. The cast to long? matches
            // the item's SBSID column in the join.
            var lstItem = (from m in _db.MAP_ServiceBill_MDAService
                           where m.ServiceBillID == pLngServiceBillID
                           join i in _db.MAP_ServiceBill_MDAServiceItem on (long?)m.SBSID equals i.SBSID
                           from si in _db.MDA_Service_Items.Where(t => t.MDAServiceItemID == i.MDAServiceItemID).DefaultIfEmpty()
                           from c in _db.Computation.Where(t => t.ComputationID == si.ComputationID).DefaultIfEmpty()
                           orderby i.SBSIID
                           select new usp_GetServiceBillItemList_Result()
                           {
                               SBSIID = i.SBSIID,
                               SBSID = i.SBSID,
                               MDAServiceItemID = i.MDAServiceItemID,
                               MDAServiceItemReferenceNo = si.MDAServiceItemReferenceNo,
                               MDAServiceItemName = si.MDAServiceItemName,
                               ComputationName = c.ComputationName,
                               ServiceBaseAmount = i.ServiceBaseAmount,
                               ServiceAmount = i.ServiceAmount,
                               Percentage = i.Percentage,
                               PaymentStatusID = i.PaymentStatusID
                           }).ToList();
            // Adjustments, late charges and settlements are each loaded in one query for all item
            // IDs, then matched per item in memory.
            var lstSBSIID = lstItem.Select(t => t.SBSIID).ToList();
            var lstAdjustment = _db.MAP_ServiceBill_Adjustment.Where(t => lstSBSIID.Contains(t.SBSIID)).ToList();
            var lstLateCharge = _db.MAP_ServiceBill_LateCharge.Where(t => lstSBSIID.Contains(t.SBSIID)).ToList();
            var lstSettled = _db.MAP_Settlement_SettlementItem.Where(t => lstSBSIID.Contains(t.SBSIID)).ToList();
            foreach (var mObjItem in lstItem)
            {
                // Worked example: service amount 1000, a debit of 100 and a credit of 30 give an
                // adjustment of 70. Penalty 20 plus interest 5 gives late charges of 25, so the
                // total is 1095. With 600 settled, 495 is pending. Null amounts count as zero.
                mObjItem.AdjustmentAmount = lstAdjustment.Where(t => t.SBSIID == mObjItem.SBSIID).Sum(t => t.AdjustmentTypeID == (int)EnumList.AdjustmentType.Credit ? -t.Amount.GetValueOrDefault() : t.Amount.GetValueOrDefault());
                mObjItem.LateChargeAmount = lstLateCharge.Where(t => t.SBSIID == mObjItem.SBSIID).Sum(t => t.PenaltyAmount.GetValueOrDefault() + t.InterestAmount.GetValueOrDefault());
                mObjItem.TotalAmount = mObjItem.ServiceAmount.GetValueOrDefault() + mObjItem.AdjustmentAmount + mObjItem.LateChargeAmount;
                mObjItem.SettlementAmount = lstSettled.Where(t => t.SBSIID == mObjItem.SBSIID).Sum(t => t.SettlementAmount.GetValueOrDefault());
                mObjItem.PendingAmount = mObjItem.TotalAmount - mObjItem.SettlementAmount;
            }
            return lstItem;
        }

        public IList<usp_GetMDAServiceBasedSettlement_Result> BL_GetMDAServiceBasedSettlement(long pLngServiceBillID)
        {
            // Reshapes the per-service list, so the settled figures come from the same item
            // totals.
            return BL_GetMDAServiceList(pLngServiceBillID).Select(t => new usp_GetMDAServiceBasedSettlement_Result()
            {
                SBSID = t.SBSID,
                MDAServiceName = t.MDAServiceName,
                ServiceAmount = t.ServiceAmount,
                SettledAmount = t.SettledAmount
            }).ToList();
        }

        public IList<usp_GetServiceBillAdjustmentList_Result> BL_GetServiceBillAdjustment(long pLngServiceBillID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The inner joins list only items that have adjustments. Any adjustment type other
                // than Credit is shown as "Debit".
                return (from m in _db.MAP_ServiceBill_MDAService
                        where m.ServiceBillID == pLngServiceBillID
                        join i in _db.MAP_ServiceBill_MDAServiceItem on (long?)m.SBSID equals i.SBSID
                        join a in _db.MAP_ServiceBill_Adjustment on (long?)i.SBSIID equals a.SBSIID
                        from si in _db.MDA_Service_Items.Where(t => t.MDAServiceItemID == i.MDAServiceItemID).DefaultIfEmpty()
                        orderby a.AdjustmentID
                        select new usp_GetServiceBillAdjustmentList_Result()
                        {
                            AdjustmentID = a.AdjustmentID,
                            AdjustmentLine = si.MDAServiceItemName,
                            TypeName = a.AdjustmentTypeID == (int)EnumList.AdjustmentType.Credit ? "Credit" : "Debit",
                            Amount = a.Amount,
                            AdjustmentDate = a.AdjustmentDate
                        }).ToList();
            }
        }

        public IList<usp_GetServiceBillLateChargeList_Result> BL_GetServiceBillLateCharge(long pLngServiceBillID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The inner joins list only items that have late charges. TotalAmount treats a
                // missing penalty or interest as zero.
                return (from m in _db.MAP_ServiceBill_MDAService
                        where m.ServiceBillID == pLngServiceBillID
                        join i in _db.MAP_ServiceBill_MDAServiceItem on (long?)m.SBSID equals i.SBSID
                        join l in _db.MAP_ServiceBill_LateCharge on (long?)i.SBSIID equals l.SBSIID
                        from si in _db.MDA_Service_Items.Where(t => t.MDAServiceItemID == i.MDAServiceItemID).DefaultIfEmpty()
                        orderby l.LateChargeID
                        select new usp_GetServiceBillLateChargeList_Result()
                        {
                            LateChargeID = l.LateChargeID,
                            LateChargeLine = si.MDAServiceItemName,
                            PenaltyAmount = l.PenaltyAmount,
                            InterestAmount = l.InterestAmount,
                            TotalAmount = (l.PenaltyAmount ?? 0) + (l.InterestAmount ?? 0),
                            ChargeDate = l.ChargeDate
                        }).ToList();
            }
        }

        /// <summary>The active settlement methods that every MDA service of the bill allows.</summary>
        public IList<DropDownListResult> BL_GetSettlementMethodMDAServiceBased(long pLngServiceBillID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Only the services of this bill matter, and Distinct removes services that appear
                // more than once on the bill.
                var lstServiceID = _db.MAP_ServiceBill_MDAService.Where(t => t.ServiceBillID == pLngServiceBillID).Select(t => t.MDAServiceID).Distinct().ToList();
                var lstMap = _db.MAP_MDAService_SettlementMethod.Where(t => lstServiceID.Contains(t.MDAServiceID)).ToList();
                // The All filter runs in memory on the loaded methods. If service A allows methods
                // 1 and 2 and service B allows 2 and 3, only method 2 is returned. A bill with no
                // services makes All true, so every active method is returned.
                return _db.Settlement_Method.Where(t => t.Active == true).OrderBy(t => t.SettlementMethodName).ToList()
                    .Where(t => lstServiceID.All(r => lstMap.Any(m => m.MDAServiceID == r && m.SettlementMethodID == t.SettlementMethodID)))
                    .Select(t => new DropDownListResult() { id = t.SettlementMethodID, text = t.SettlementMethodName }).ToList();
            }
        }
        #endregion
    }
}
