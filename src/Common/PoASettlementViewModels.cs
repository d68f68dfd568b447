/*
 * View models for settling bills from a taxpayer's payment account. The first describes one bill
 * in a list. The second adds the amount to pay and is the type SessionManager.LstPOS keeps between
 * requests. Both carry an assessment id and a service bill id side by side.
 */
using System;

namespace WELVEBEX.Common
{
    /// <summary>A bill (assessment or service bill) shown for settlement from the taxpayer's payment account.</summary>
    public class PoASettlementViewModel
    {
        public long AssessmentID { get; set; }
        public long ServiceBillID { get; set; }
        public int TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string BillRefNo { get; set; }
        public DateTime? BillDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string StatusName { get; set; }
        public string BillNotes { get; set; }
        /// <summary>
        /// BillAmount and TotalPaid are nullable, so an outstanding amount worked out from them
        /// needs defaults: with BillAmount 500 and TotalPaid null, GetValueOrDefault gives 500 - 0
        /// = 500.
        /// </summary>
        public decimal? BillAmount { get; set; }
        public decimal? TotalPaid { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>A bill shown while its item amounts are changed before settling.</summary>
    public class NewPoASettlementViewModel
    {
        public long AssessmentID { get; set; }
        public long ServiceBillID { get; set; }
        public int TaxPayerID { get; set; }
        /// <summary>
        /// Unlike the list model, TaxPayerTypeID here is not nullable, so a missing type reads as
        /// 0.
        /// </summary>
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string BillRefNo { get; set; }
        public DateTime? BillDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string StatusName { get; set; }
        public string BillNotes { get; set; }
        public decimal? BillAmount { get; set; }
        public decimal? TotalPaid { get; set; }
        public decimal AmountToPay { get; set; }
        public int HolderId { get; set; }
    }
}
