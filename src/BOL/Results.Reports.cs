/*
 * Holds row shapes for revenue reports: payment totals and bill aging per revenue stream, their
 * detail rows, and tax payers listed without assets, plus two working shapes that each carry one
 * payment or one bill line tagged with a revenue stream. The types have no logic, and totals such
 * as Amount and TransactionCount are held as given, not summed here.
 */
using System;

namespace WELVEBEX.BOL
{
    public class usp_GetPaymentByRevenueStream_Result
    {
        public string RevenueStreamName { get; set; }
        public decimal? Amount { get; set; }
        /// <summary>
        /// TransactionCount is a nullable int held as given; an average such as Amount 9000 over 3
        /// transactions = 3000 must guard against a null or zero count first.
        /// </summary>
        public int? TransactionCount { get; set; }
    }

    public class usp_GetBillByRevenueStreamDetail_Result
    {
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public DateTime? BillDate { get; set; }
        public string BillRef { get; set; }
        public string BillStatusName { get; set; }
        public decimal? Amount { get; set; }
    }

    public class usp_GetBillAgingByRevenueStream_Result
    {
        public int? RevenueStreamID { get; set; }
        public string RevenueStreamName { get; set; }
        public decimal? Amount { get; set; }
        public int? TransactionCount { get; set; }
    }

    public class usp_GetBillAgingDetailByRevenueStream_Result
    {
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerTIN { get; set; }
        public string BillRef { get; set; }
        public DateTime? BillDate { get; set; }
        public decimal? Amount { get; set; }
        public string BillStatusName { get; set; }
        public string ContactNumber { get; set; }
        public string ContactAddress { get; set; }
    }

    public class usp_GetPOATaxPayerWithoutAsset_Result
    {
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerMobileNumber { get; set; }
        public string TaxPayerAddress { get; set; }
    }

    /// <summary>A payment counted in a revenue stream: its key (ST… a settlement, PA… a payment on account) and the amount of the stream.</summary>
    public class RevenueStreamPayment
    {
        public string PaymentKey { get; set; }
        public int? RevenueStreamID { get; set; }
        /// <summary>
        /// Amount is a non-nullable decimal, so an unset payment reads as 0 rather than null,
        /// unlike the nullable Amount on bill lines.
        /// </summary>
        public decimal Amount { get; set; }
    }

    /// <summary>An assessment rule or MDA service line of an active bill whose rule/service has a revenue stream.</summary>
    public class RevenueStreamBillLine
    {
        /// <summary>
        /// BillTypeID and BillID are non-nullable, so every line carries both, with 0 if left
        /// unset.
        /// </summary>
        public int BillTypeID { get; set; }
        public long BillID { get; set; }
        public string BillRef { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public DateTime? BillDate { get; set; }
        public int? SettlementStatusID { get; set; }
        public int? TaxYear { get; set; }
        public int? RevenueStreamID { get; set; }
        public decimal? Amount { get; set; }
    }
}
