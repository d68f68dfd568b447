/*
 * Builds read-only views of assessments for lists, details and bills. BL_GetAssessmentList is the
 * base query: it filters assessments, left-joins lookup names, totals settlements per assessment,
 * then fills taxpayer fields row by row; the details and taxpayer-bill methods build on it. The
 * rule, item, adjustment and late-charge views all start from the assessment's rule mappings.
 * GetRuleItems is the shared step that turns item rows into total, settled and pending amounts,
 * and BL_GetAssessmentRules rolls these up per rule. Methods that query the database open their
 * own context and dispose it before returning; the rest build on those methods.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLAssessment
    {
        #region List/Details
        /// <summary>
        /// Each filter on the passed Assessment is switched off by its zero value: AssessmentID 0,
        /// TaxPayerID or TaxPayerTypeID 0 or null. Any IntStatus other than Active lets inactive
        /// rows through. For example, TaxPayerID 12 with IntStatus Active and the other filters at
        /// zero returns the active assessments of taxpayer 12 of any type, newest AssessmentDate
        /// first.
        /// </summary>
        public IList<usp_GetAssessmentList_Result> BL_GetAssessmentList(Assessment pObjAssessment)
        {
            using (var _db = new WELVEBEXEntities())
            {
                var lstAssessment = (from a in _db.Assessments
                                     where pObjAssessment.IntStatus != (int)EnumList.Status.Active || a.Active == true
                                     where pObjAssessment.AssessmentID == 0 || a.AssessmentID == pObjAssessment.AssessmentID
                                     where pObjAssessment.TaxPayerID.GetValueOrDefault() == 0 || a.TaxPayerID == pObjAssessment.TaxPayerID
                                     where pObjAssessment.TaxPayerTypeID.GetValueOrDefault() == 0 || a.TaxPayerTypeID == pObjAssessment.TaxPayerTypeID
                                     from tpt in _db.TaxPayer_Types.Where(t => t.TaxPayerTypeID == a.TaxPayerTypeID).DefaultIfEmpty()
                                     from ss in _db.Settlement_Status.Where(t => t.SettlementStatusID == a.SettlementStatusID).DefaultIfEmpty()
                                     orderby a.AssessmentDate descending
                                     select new usp_GetAssessmentList_Result()
                                     {
                                         AssessmentID = a.AssessmentID,
                                         AssessmentRefNo = a.AssessmentRefNo,
                                         TaxPayerID = a.TaxPayerID,
                                         TaxPayerTypeID = a.TaxPayerTypeID,
                                         TaxPayerTypeName = tpt.TaxPayerTypeName,
                                         AssessmentDate = a.AssessmentDate,
                                         AssessmentAmount = a.AssessmentAmount,
                                         SettlementAmount = _db.Settlements.Where(s => s.AssessmentID == a.AssessmentID).Sum(s => s.SettlementAmount) ?? 0,
                                         SettlementDueDate = a.SettlementDueDate,
                                         SettlementStatusID = a.SettlementStatusID,
                                         SettlementStatusName = ss.SettlementStatusName,
                                         AssessmentNotes = a.AssessmentNotes,
                                         Active = a.Active,
                                         ActiveText = a.Active == true ? "Active" : "In Active"
                                     }).ToList();
                // After ToList, taxpayer RIN, name and mobile come from one
                // BLTaxPayerAsset.GetTaxPayerInfo call per row on the still-open context, so n
                // assessments mean n further calls.
                foreach (var mObjAssessment in lstAssessment)
                {
                    TaxPayerInfo mObjTaxPayer = BLTaxPayerAsset.GetTaxPayerInfo(_db, mObjAssessment.TaxPayerTypeID, mObjAssessment.TaxPayerID);
                    mObjAssessment.TaxPayerRIN = mObjTaxPayer.TaxPayerRIN;
                    mObjAssessment.TaxPayerName = mObjTaxPayer.TaxPayerName;
                    mObjAssessment.TaxPayerMobile = mObjTaxPayer.TaxPayerMobile;
                }
                return lstAssessment;
            }
        }

        public usp_GetAssessmentList_Result BL_GetAssessmentDetails(Assessment pObjAssessment)
        {
            // IDs of zero or below return null at once, because zero would disable the ID filter
            // and return whichever assessment sorts first.
            if (pObjAssessment.AssessmentID <= 0)
            {
                return null;
            }
            // The IntStatus filter still applies here, so an inactive assessment is not found when
            // IntStatus is Active.
            return BL_GetAssessmentList(pObjAssessment).FirstOrDefault();
        }

        /// <summary>The taxpayer's assessments and service bills (pIntStatus 1 = active bills only).</summary>
        public IList<usp_GetTaxPayerBill_Result> BL_GetTaxPayerBill(int pIntTaxPayerID, int pIntTaxPayerTypeID, int pIntStatus)
        {
            // Both kinds of bill are mapped into one shape, told apart by BillTypeID and
            // BillTypeName. The same taxpayer, type and status filters are passed to each source.
            var lstBill = new List<usp_GetTaxPayerBill_Result>();
            // Zero taxpayer or type IDs are passed through unchanged, and the assessment query
            // treats zero as no filter on that field.
            foreach (var mObjAssessment in BL_GetAssessmentList(new Assessment() { TaxPayerID = pIntTaxPayerID, TaxPayerTypeID = pIntTaxPayerTypeID, IntStatus = pIntStatus }))
            {
                lstBill.Add(new usp_GetTaxPayerBill_Result()
                {
                    BillID = mObjAssessment.AssessmentID,
                    BillRefNo = mObjAssessment.AssessmentRefNo,
                    BillTypeID = (int)EnumList.BillType.Assessment,
                    BillTypeName = "Assessment Bill",
                    BillDate = mObjAssessment.AssessmentDate,
                    BillAmount = mObjAssessment.AssessmentAmount,
                    SettlementAmount = mObjAssessment.SettlementAmount,
                    SettlementDueDate = mObjAssessment.SettlementDueDate,
                    SettlementStatusName = mObjAssessment.SettlementStatusName
                });
            }
            foreach (var mObjServiceBill in new BLServiceBill().BL_GetServiceBillList(new ServiceBill() { TaxPayerID = pIntTaxPayerID, TaxPayerTypeID = pIntTaxPayerTypeID, IntStatus = pIntStatus }))
            {
                lstBill.Add(new usp_GetTaxPayerBill_Result()
                {
                    BillID = mObjServiceBill.ServiceBillID,
                    BillRefNo = mObjServiceBill.ServiceBillRefNo,
                    BillTypeID = (int)EnumList.BillType.Service,
                    BillTypeName = "Service Bill",
                    BillDate = mObjServiceBill.ServiceBillDate,
                    BillAmount = mObjServiceBill.ServiceBillAmount,
                    SettlementAmount = mObjServiceBill.SettlementAmount,
                    SettlementDueDate = mObjServiceBill.SettlementDueDate,
                    SettlementStatusName = mObjServiceBill.SettlementStatusName
                });
            }
            // The merged list is sorted by BillDate descending, so assessment and service bills
            // interleave by date rather than being grouped by kind.
            return lstBill.OrderByDescending(t => t.BillDate).ToList();
        }
        #endregion

        #region Rules, Items, Settlements
        /// <summary>
        /// Lists the assessment's rule mappings in AARID order, with rule and asset type names
        /// left-joined, then adds each rule's asset RIN and settled amount.
        /// </summary>
        public IList<usp_GetAssessment_AssessmentRuleList_Result> BL_GetAssessmentRules(long pLngAssessmentID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                var lstRule = (from m in _db.MAP_Assessment_AssessmentRule
                               where m.AssessmentID == pLngAssessmentID
                               from r in _db.Assessment_Rules.Where(t => t.AssessmentRuleID == m.AssessmentRuleID).DefaultIfEmpty()
                               from at in _db.Asset_Types.Where(t => t.AssetTypeID == m.AssetTypeID).DefaultIfEmpty()
                               orderby m.AARID
                               select new usp_GetAssessment_AssessmentRuleList_Result()
                               {
                                   AARID = m.AARID,
                                   AssessmentID = m.AssessmentID,
                                   AssetTypeID = m.AssetTypeID,
                                   AssetTypeName = at.AssetTypeName,
                                   AssetID = m.AssetID,
                                   AssessmentRuleID = m.AssessmentRuleID,
                                   AssessmentRuleName = r.AssessmentRuleName,
                                   AssessmentRuleAmount = m.AssessmentRuleAmount,
                                   TaxYear = m.TaxYear
                               }).ToList();
                // Items are loaded once for the whole assessment and summed per rule in memory.
                // For example, a rule whose two items have settled 400 and 100 gets SettledAmount
                // 500, and a rule with no items gets 0.
                var lstItem = GetRuleItems(_db, pLngAssessmentID);
                foreach (var mObjRule in lstRule)
                {
                    // One GetAssetInfo call per rule; AssetRIN is read directly from its result.
                    mObjRule.AssetRIN = BLTaxPayerAsset.GetAssetInfo(_db, mObjRule.AssetTypeID, mObjRule.AssetID).AssetRIN;
                    mObjRule.SettledAmount = lstItem.Where(t => t.AARID == mObjRule.AARID).Sum(t => t.SettlementAmount);
                }
                return lstRule;
            }
        }

        public IList<usp_GetAssessmentRuleItemList_Result> BL_GetAssessmentRuleItem(long pLngAssessmentID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Exposes the shared item calculation. GetRuleItems takes the open context, so it
                // must run inside this using block.
                return GetRuleItems(_db, pLngAssessmentID);
            }
        }

        /// <summary>The items of the assessment's rules: TotalAmount = TaxAmount + adjustments (debit +, credit -) + late charges, PendingAmount = TotalAmount - settled.</summary>
        private static IList<usp_GetAssessmentRuleItemList_Result> GetRuleItems(WELVEBEXEntities _db, long pLngAssessmentID)
        {
            // The join from rule to item is an inner join, so rules with no items add no rows. The
            // cast to long? lets the rule key be compared with the item's AARID.
            var lstItem = (from r in _db.MAP_Assessment_AssessmentRule
                           where r.AssessmentID == pLngAssessmentID
                           join i in _db.MAP_Assessment_AssessmentItem on (long?)r.AARID equals i.AARID
                           from ai in _db.Assessment_Items.Where(t => t.AssessmentItemID == i.AssessmentItemID).DefaultIfEmpty()
                           orderby i.AAIID
                           select new usp_GetAssessmentRuleItemList_Result()
                           {
                               AAIID = i.AAIID,
                               AARID = i.AARID,
                               AssessmentItemName = ai.AssessmentItemName,
                               TaxBaseAmount = i.TaxBaseAmount,
                               TaxAmount = i.TaxAmount,
                               PaymentStatusID = i.PaymentStatusID
                           }).ToList();
            // The item keys drive three batch queries, each sent as an IN list, instead of one
            // query per item; an empty item list yields empty batches.
            var lstAAIID = lstItem.Select(t => (long?)t.AAIID).ToList();
            var lstAdjustment = _db.MAP_Assessment_Adjustment.Where(t => lstAAIID.Contains(t.AAIID)).ToList();
            var lstLateCharge = _db.MAP_Assessment_LateCharge.Where(t => lstAAIID.Contains(t.AAIID)).ToList();
            var lstSettled = _db.MAP_Settlement_SettlementItem.Where(t => lstAAIID.Contains(t.AAIID)).ToList();
            foreach (var mObjItem in lstItem)
            {
                // Only the Credit type counts as negative; every other AdjustmentTypeID adds. For
                // example, TaxAmount 1000 with a debit of 200 and a credit of 50 gives
                // AdjustmentAmount 150. Penalty 30 plus interest 20 gives LateChargeAmount 50, so
                // TotalAmount is 1200, and settled rows of 700 leave PendingAmount 500. Null
                // amounts count as zero throughout.
                mObjItem.AdjustmentAmount = lstAdjustment.Where(t => t.AAIID == mObjItem.AAIID).Sum(t => t.AdjustmentTypeID == (int)EnumList.AdjustmentType.Credit ? -t.Amount.GetValueOrDefault() : t.Amount.GetValueOrDefault());
                mObjItem.LateChargeAmount = lstLateCharge.Where(t => t.AAIID == mObjItem.AAIID).Sum(t => t.PenaltyAmount.GetValueOrDefault() + t.InterestAmount.GetValueOrDefault());
                mObjItem.TotalAmount = mObjItem.TaxAmount.GetValueOrDefault() + mObjItem.AdjustmentAmount + mObjItem.LateChargeAmount;
                mObjItem.SettlementAmount = lstSettled.Where(t => t.AAIID == mObjItem.AAIID).Sum(t => t.SettlementAmount.GetValueOrDefault());
                mObjItem.PendingAmount = mObjItem.TotalAmount - mObjItem.SettlementAmount;
            }
            return lstItem;
        }

        /// <summary>
        /// Reuses the full rule query, including the asset lookups, and keeps only each rule's ID,
        /// name, rule amount and settled amount.
        /// </summary>
        public IList<usp_GetAssessmentRuleBasedSettlement_Result> BL_GetAssessmentRuleBasedSettlement(long pLngAssessmentID)
        {
            return BL_GetAssessmentRules(pLngAssessmentID).Select(t => new usp_GetAssessmentRuleBasedSettlement_Result()
            {
                AARID = t.AARID,
                AssessmentRuleName = t.AssessmentRuleName,
                AssessmentRuleAmount = t.AssessmentRuleAmount,
                SettledAmount = t.SettledAmount
            }).ToList();
        }

        /// <summary>
        /// The inner joins from rule to item to adjustment limit the list to items that have
        /// adjustments. The item name comes from a left join and is null when the item definition
        /// is missing.
        /// </summary>
        public IList<usp_GetAssessmentAdjustmentList_Result> BL_GetAssessmentAdjustment(long pLngAssessmentID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return (from r in _db.MAP_Assessment_AssessmentRule
                        where r.AssessmentID == pLngAssessmentID
                        join i in _db.MAP_Assessment_AssessmentItem on (long?)r.AARID equals i.AARID
                        join a in _db.MAP_Assessment_Adjustment on (long?)i.AAIID equals a.AAIID
                        from ai in _db.Assessment_Items.Where(t => t.AssessmentItemID == i.AssessmentItemID).DefaultIfEmpty()
                        orderby a.AdjustmentID
                        select new usp_GetAssessmentAdjustmentList_Result()
                        {
                            AdjustmentID = a.AdjustmentID,
                            AdjustmentLine = ai.AssessmentItemName,
                            TypeName = a.AdjustmentTypeID == (int)EnumList.AdjustmentType.Credit ? "Credit" : "Debit",
                            Amount = a.Amount,
                            AdjustmentDate = a.AdjustmentDate
                        }).ToList();
            }
        }

        public IList<usp_GetAssessmentLateChargeList_Result> BL_GetAssessmentLateCharge(long pLngAssessmentID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Follows the same rule-to-item chain as the adjustment list, here inner-joined to
                // late charges and ordered by LateChargeID.
                return (from r in _db.MAP_Assessment_AssessmentRule
                        where r.AssessmentID == pLngAssessmentID
                        join i in _db.MAP_Assessment_AssessmentItem on (long?)r.AARID equals i.AARID
                        join l in _db.MAP_Assessment_LateCharge on (long?)i.AAIID equals l.AAIID
                        from ai in _db.Assessment_Items.Where(t => t.AssessmentItemID == i.AssessmentItemID).DefaultIfEmpty()
                        orderby l.LateChargeID
                        select new usp_GetAssessmentLateChargeList_Result()
                        {
                            LateChargeID = l.LateChargeID,
                            LateChargeLine = ai.AssessmentItemName,
                            PenaltyAmount = l.PenaltyAmount,
                            InterestAmount = l.InterestAmount,
                            TotalAmount = (l.PenaltyAmount ?? 0) + (l.InterestAmount ?? 0),
                            ChargeDate = l.ChargeDate
                        }).ToList();
            }
        }

        /// <summary>The active settlement methods that every rule of the assessment allows.</summary>
        public IList<DropDownListResult> BL_GetSettlementMethodAssessmentRuleBased(long pLngAssessmentID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Takes the assessment's distinct rule IDs, then loads the method-to-rule mappings
                // for all of them at once.
                var lstRuleID = _db.MAP_Assessment_AssessmentRule.Where(t => t.AssessmentID == pLngAssessmentID).Select(t => t.AssessmentRuleID).Distinct().ToList();
                var lstMap = _db.MAP_AssessmentRule_SettlementMethod.Where(t => lstRuleID.Contains(t.AssessmentRuleID)).ToList();
                // Active methods are sorted by name and loaded, then filtered in memory, which
                // keeps that order. A method remains only if every rule has a mapping to it: if
                // rule A allows methods 1 and 2 and rule B allows method 2, only method 2 is
                // returned. With no rules, All is true for any method, so every active method is
                // returned.
                return _db.Settlement_Method.Where(t => t.Active == true).OrderBy(t => t.SettlementMethodName).ToList()
                    .Where(t => lstRuleID.All(r => lstMap.Any(m => m.AssessmentRuleID == r && m.SettlementMethodID == t.SettlementMethodID)))
                    .Select(t => new DropDownListResult() { id = t.SettlementMethodID, text = t.SettlementMethodName }).ToList();
            }
        }
        #endregion
    }

    public class BLAssessmentItem
    {
    }
}
