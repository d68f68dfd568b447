/*
 * Lists settlements, newest first, with each one's bill reference and settlement method name,
 * filtered by bill or by taxpayer. BL_GetTaxPayerPayment reuses that query with only a taxpayer
 * set and maps each row to a narrower payment row, keeping the same order.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLSettlement
    {
        /// <summary>Settlements of an assessment (ServiceBillID -1), of a service bill (AssessmentID -1), or of a taxpayer's bills.</summary>
        public IList<usp_GetSettlementList_Result> BL_GetSettlementList(Settlement pObjSettlement)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // A positive AssessmentID or ServiceBillID restricts the list to that bill, and
                // zero or a negative value ignores it. The value -1 also requires the other link
                // to be empty; for example, AssessmentID -1 with ServiceBillID 7 returns
                // settlements of service bill 7 that have no assessment. A nonzero TaxPayerID must
                // match the id and type on either the left-joined assessment or the left-joined
                // service bill.
                return (from s in _db.Settlements
                        where pObjSettlement.AssessmentID.GetValueOrDefault() <= 0 || s.AssessmentID == pObjSettlement.AssessmentID
                        where pObjSettlement.ServiceBillID.GetValueOrDefault() <= 0 || s.ServiceBillID == pObjSettlement.ServiceBillID
                        where pObjSettlement.AssessmentID != -1 || s.AssessmentID == null
                        where pObjSettlement.ServiceBillID != -1 || s.ServiceBillID == null
                        from a in _db.Assessments.Where(t => t.AssessmentID == s.AssessmentID).DefaultIfEmpty()
                        from b in _db.ServiceBills.Where(t => t.ServiceBillID == s.ServiceBillID).DefaultIfEmpty()
                        where pObjSettlement.TaxPayerID == 0 || (a.TaxPayerID == pObjSettlement.TaxPayerID && a.TaxPayerTypeID == pObjSettlement.TaxPayerTypeID) || (b.TaxPayerID == pObjSettlement.TaxPayerID && b.TaxPayerTypeID == pObjSettlement.TaxPayerTypeID)
                        from sm in _db.Settlement_Method.Where(t => t.SettlementMethodID == s.SettlementMethodID).DefaultIfEmpty()
                        orderby s.SettlementDate descending
                        select new usp_GetSettlementList_Result()
                        {
                            SettlementID = s.SettlementID,
                            SettlementRefNo = s.SettlementRefNo,
                            AssessmentID = s.AssessmentID,
                            ServiceBillID = s.ServiceBillID,
                            BillRefNo = a.AssessmentRefNo ?? b.ServiceBillRefNo,
                            SettlementDate = s.SettlementDate,
                            SettlementAmount = s.SettlementAmount,
                            SettlementMethodID = s.SettlementMethodID,
                            SettlementMethodName = sm.SettlementMethodName,
                            SettlementNotes = s.SettlementNotes,
                            TransactionRefNo = s.TransactionRefNo
                        }).ToList();
            }
        }

        public IList<usp_GetTaxPayerPayment_Result> BL_GetTaxPayerPayment(int pIntTaxPayerID, int pIntTaxPayerTypeID)
        {
            // Only the taxpayer fields are set, so AssessmentID and ServiceBillID default to no
            // value and skip the bill filters. A taxpayer id of 0 therefore returns every
            // settlement.
            return BL_GetSettlementList(new Settlement() { TaxPayerID = pIntTaxPayerID, TaxPayerTypeID = pIntTaxPayerTypeID }).Select(t => new usp_GetTaxPayerPayment_Result()
            {
                SettlementID = t.SettlementID,
                SettlementRefNo = t.SettlementRefNo,
                BillRefNo = t.BillRefNo,
                SettlementDate = t.SettlementDate,
                SettlementAmount = t.SettlementAmount,
                SettlementMethodName = t.SettlementMethodName,
                TransactionRefNo = t.TransactionRefNo
            }).ToList();
        }
    }
}
