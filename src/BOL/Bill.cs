/*
 * Defines entity classes for bills and payments. An Assessment branches into
 * MAP_Assessment_AssessmentRule rows (one rule, asset and tax year each), which branch into
 * MAP_Assessment_AssessmentItem rows keyed by AAIID. A ServiceBill branches the same way through
 * MAP_ServiceBill_MDAService (SBSID) into MAP_ServiceBill_MDAServiceItem rows keyed by SBSIID.
 * Adjustments and late charges hang off those item keys, and MAP_Settlement_SettlementItem applies
 * a Settlement to items of either kind. The rule and service catalogues, with their items and
 * allowed settlement methods, sit beside the bills.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELVEBEX.BOL
{
    public class Assessment
    {
        [Key]
        public long AssessmentID { get; set; }
        public string AssessmentRefNo { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public DateTime? AssessmentDate { get; set; }
        /// <summary>
        /// AssessmentAmount is stored on the header. Nothing here derives it from the item rows.
        /// </summary>
        public decimal? AssessmentAmount { get; set; }
        public string AssessmentNotes { get; set; }
        public DateTime? SettlementDueDate { get; set; }
        /// <summary>
        /// Refers to Settlement_Status, as on ServiceBill.
        /// </summary>
        public int? SettlementStatusID { get; set; }
        public DateTime? SettlementDate { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// Spelled IntStatus here but intStatus on the asset and lookup classes, so code reading
        /// the status must use each class's own casing.
        /// </summary>
        [NotMapped]
        public int IntStatus { get; set; }
    }

    /// <summary>
    /// TaxYear and RevenueStreamID place a rule in a year and a Revenue_Stream. Its items are in
    /// Assessment_Items and its allowed methods in MAP_AssessmentRule_SettlementMethod.
    /// </summary>
    public class Assessment_Rules
    {
        [Key]
        public int AssessmentRuleID { get; set; }
        public string AssessmentRuleCode { get; set; }
        public string AssessmentRuleName { get; set; }
        public int? TaxYear { get; set; }
        public int? RevenueStreamID { get; set; }
        public bool? Active { get; set; }
    }

    /// <summary>
    /// Each row applies one rule to one asset on an assessment. The asset is named by AssetTypeID
    /// plus AssetID, as in MAP_TaxPayer_Asset, and TaxYear is stored here as well as on the rule.
    /// </summary>
    public class MAP_Assessment_AssessmentRule
    {
        [Key]
        public long AARID { get; set; }
        public long? AssessmentID { get; set; }
        public int? AssetTypeID { get; set; }
        public int? AssetID { get; set; }
        public int? AssessmentRuleID { get; set; }
        /// <summary>
        /// AssessmentRuleAmount is stored beside the item amounts. Nothing here sums them.
        /// </summary>
        public decimal? AssessmentRuleAmount { get; set; }
        public int? TaxYear { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public class Assessment_Items
    {
        [Key]
        public int AssessmentItemID { get; set; }
        /// <summary>
        /// Links the item to its rule. ComputationID refers to Computation.
        /// </summary>
        public int? AssessmentRuleID { get; set; }
        public string AssessmentItemReferenceNo { get; set; }
        public string AssessmentItemName { get; set; }
        public int? ComputationID { get; set; }
        public bool? Active { get; set; }
    }

    public class MAP_Assessment_AssessmentItem
    {
        [Key]
        public long AAIID { get; set; }
        /// <summary>
        /// AARID points to one MAP_Assessment_AssessmentRule row, not directly to the assessment.
        /// </summary>
        public long? AARID { get; set; }
        public int? AssessmentItemID { get; set; }
        /// <summary>
        /// TaxBaseAmount and TaxAmount are both stored. No computation between them happens in this
        /// class.
        /// </summary>
        public decimal? TaxBaseAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        /// <summary>
        /// Payment status is kept per item, not per bill.
        /// </summary>
        public int? PaymentStatusID { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }

    /// <summary>An adjustment of an assessment item (AdjustmentTypeID: EnumList.AdjustmentType).</summary>
    public class MAP_Assessment_Adjustment
    {
        [Key]
        public long AdjustmentID { get; set; }
        /// <summary>
        /// Points to MAP_Assessment_AssessmentItem.AAIID, so adjustments attach to single items.
        /// </summary>
        public long? AAIID { get; set; }
        public int? AdjustmentTypeID { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? AdjustmentDate { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    /// <summary>
    /// Penalty and interest are recorded as separate amounts for one item, each row with its own
    /// ChargeDate.
    /// </summary>
    public class MAP_Assessment_LateCharge
    {
        [Key]
        public long LateChargeID { get; set; }
        public long? AAIID { get; set; }
        public decimal? PenaltyAmount { get; set; }
        public decimal? InterestAmount { get; set; }
        public DateTime? ChargeDate { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    /// <summary>The settlement methods a bill of the assessment rule may be settled with.</summary>
    public class MAP_AssessmentRule_SettlementMethod
    {
        [Key]
        public int ARSMID { get; set; }
        public int? AssessmentRuleID { get; set; }
        public int? SettlementMethodID { get; set; }
    }

    /// <summary>
    /// Mirrors Assessment for service bills: a stored total amount and a Settlement_Status ID on
    /// the header, with the lines in MAP_ServiceBill_MDAService.
    /// </summary>
    public class ServiceBill
    {
        [Key]
        public long ServiceBillID { get; set; }
        public string ServiceBillRefNo { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public decimal? ServiceBillAmount { get; set; }
        public DateTime? ServiceBillDate { get; set; }
        public string Notes { get; set; }
        public DateTime? SettlementDueDate { get; set; }
        public int? SettlementStatusID { get; set; }
        public DateTime? SettlementDate { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        [NotMapped]
        public int IntStatus { get; set; }
    }

    /// <summary>
    /// A catalogue entry per tax year and revenue stream. Its items are in MDA_Service_Items and
    /// its allowed methods in MAP_MDAService_SettlementMethod.
    /// </summary>
    public class MDA_Services
    {
        [Key]
        public int MDAServiceID { get; set; }
        public string MDAServiceCode { get; set; }
        public string MDAServiceName { get; set; }
        public int? TaxYear { get; set; }
        /// <summary>The taxpayer type the service is open to (null = every taxpayer type).</summary>
        public int? TaxPayerTypeID { get; set; }
        public int? RevenueStreamID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int IntStatus { get; set; }
    }

    /// <summary>
    /// ServiceAmount and Percentage are both kept on the item. ComputationID refers to Computation,
    /// as on Assessment_Items.
    /// </summary>
    public class MDA_Service_Items
    {
        [Key]
        public int MDAServiceItemID { get; set; }
        public int? MDAServiceID { get; set; }
        public string MDAServiceItemReferenceNo { get; set; }
        public string MDAServiceItemName { get; set; }
        public int? ComputationID { get; set; }
        public decimal? ServiceAmount { get; set; }
        public decimal? Percentage { get; set; }
        public bool? Active { get; set; }
        /// <summary>
        /// Lower-case intStatus here, although the parent MDA_Services uses IntStatus.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// One service on one service bill for one year. It is the only class shown with a navigation
    /// property.
    /// </summary>
    public class MAP_ServiceBill_MDAService
    {
        [Key]
        public long SBSID { get; set; }
        public long? ServiceBillID { get; set; }
        public int? MDAServiceID { get; set; }
        public decimal? ServiceAmount { get; set; }
        public int? ServiceBillYear { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// [ForeignKey] ties the MDA_Services navigation to the MDAServiceID column. Being virtual,
        /// it can be lazy-loaded by Entity Framework proxies, which needs the context still open.
        /// </summary>
        [ForeignKey("MDAServiceID")]
        public virtual MDA_Services MDA_Services { get; set; }
    }

    public class MAP_ServiceBill_MDAServiceItem
    {
        [Key]
        public long SBSIID { get; set; }
        /// <summary>
        /// SBSID points to the MAP_ServiceBill_MDAService line this item belongs to.
        /// </summary>
        public long? SBSID { get; set; }
        public int? MDAServiceItemID { get; set; }
        /// <summary>
        /// The line keeps its own base amount, amount and percentage, in columns separate from the
        /// catalogue item's.
        /// </summary>
        public decimal? ServiceBaseAmount { get; set; }
        public decimal? ServiceAmount { get; set; }
        public decimal? Percentage { get; set; }
        public int? PaymentStatusID { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }

    /// <summary>An adjustment of a service bill item (AdjustmentTypeID: EnumList.AdjustmentType).</summary>
    public class MAP_ServiceBill_Adjustment
    {
        [Key]
        public long AdjustmentID { get; set; }
        /// <summary>
        /// Points to MAP_ServiceBill_MDAServiceItem.SBSIID, matching how assessment adjustments use
        /// AAIID.
        /// </summary>
        public long? SBSIID { get; set; }
        public int? AdjustmentTypeID { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? AdjustmentDate { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    /// <summary>
    /// Same shape as MAP_Assessment_LateCharge, keyed to a service bill item instead.
    /// </summary>
    public class MAP_ServiceBill_LateCharge
    {
        [Key]
        public long LateChargeID { get; set; }
        public long? SBSIID { get; set; }
        public decimal? PenaltyAmount { get; set; }
        public decimal? InterestAmount { get; set; }
        public DateTime? ChargeDate { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    /// <summary>The settlement methods a bill of the MDA service may be settled with.</summary>
    public class MAP_MDAService_SettlementMethod
    {
        [Key]
        public int MSSMID { get; set; }
        public int? MDAServiceID { get; set; }
        public int? SettlementMethodID { get; set; }
    }

    /// <summary>
    /// A settlement points to an assessment or a service bill through two nullable IDs. Nothing
    /// here enforces that exactly one is set.
    /// </summary>
    public class Settlement
    {
        [Key]
        public long SettlementID { get; set; }
        public string SettlementRefNo { get; set; }
        public long? AssessmentID { get; set; }
        public long? ServiceBillID { get; set; }
        public decimal? SettlementAmount { get; set; }
        public int? SettlementMethodID { get; set; }
        public DateTime? SettlementDate { get; set; }
        public string SettlementNotes { get; set; }
        public string TransactionRefNo { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// TaxPayerID and TaxPayerTypeID are [NotMapped], so they are not saved and are 0 after
        /// loading. The stored taxpayer is on the bill.
        /// </summary>
        [NotMapped]
        public int TaxPayerID { get; set; }
        [NotMapped]
        public int TaxPayerTypeID { get; set; }
    }

    public class MAP_Settlement_SettlementItem
    {
        [Key]
        public long SSIID { get; set; }
        /// <summary>
        /// Each row applies part of a settlement to one assessment item (AAIID) or one service bill
        /// item (SBSIID). Both IDs are nullable and neither is required here.
        /// </summary>
        public long? SettlementID { get; set; }
        public long? AAIID { get; set; }
        public long? SBSIID { get; set; }
        public decimal? SettlementAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public class Notification
    {
        [Key]
        public long NotificationID { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        /// <summary>
        /// Refers to Notification_Method.
        /// </summary>
        public int? NotificationMethodID { get; set; }
        public DateTime? NotificationDate { get; set; }
        public string NotificationContent { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int IntStatus { get; set; }
    }

    /// <summary>
    /// Has no settlement or bill ID. It is tied only to a taxpayer, a settlement method and a
    /// revenue stream, and it carries a TransactionRefNo of its own.
    /// </summary>
    public class Payment_Account
    {
        [Key]
        public long PaymentAccountID { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TransactionRefNo { get; set; }
        public DateTime? PaymentDate { get; set; }
        public decimal? Amount { get; set; }
        public int? SettlementMethodID { get; set; }
        public string Notes { get; set; }
        /// <summary>The revenue stream the money was paid for (the payment-by-revenue-stream report).</summary>
        public int? RevenueStreamID { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
