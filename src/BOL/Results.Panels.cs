/*
 * Declares flat row shapes for list, detail and report reads about tax payers, their assets,
 * assessments, service bills, settlements, notifications and MDA services, plus a drop-down pair
 * and two summary shapes. The types hold no logic and relate to one another only through shared
 * key fields such as SBSID and AARID, which let a caller match item and settlement rows back to
 * their parent row. Every value-type field except DropDownListResult.id is nullable, so a missing
 * value is held as null instead of being forced to zero, and callers must test for null before
 * arithmetic or formatting.
 */
using System;

namespace WELVEBEX.BOL
{
    public class usp_GetCompanyList_Result
    {
        /// <summary>
        /// CompanyID is nullable although it identifies the row, so code must check HasValue before
        /// converting it to int, because reading .Value on a null row throws
        /// InvalidOperationException.
        /// </summary>
        public int? CompanyID { get; set; }
        public string CompanyRIN { get; set; }
        public string CompanyName { get; set; }
        public string TIN { get; set; }
        public string MobileNumber1 { get; set; }
        public string MobileNumber2 { get; set; }
        public string EmailAddress1 { get; set; }
        public string EmailAddress2 { get; set; }
        public int? TaxOfficeID { get; set; }
        public string TaxOfficeName { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public int? EconomicActivitiesID { get; set; }
        public string EconomicActivitiesName { get; set; }
        public int? NotificationMethodID { get; set; }
        public string NotificationMethodName { get; set; }
        public string ContactAddress { get; set; }
        public string CACRegistrationNumber { get; set; }
        /// <summary>
        /// Active and ActiveText are independent: nothing here derives the text from the flag, so
        /// whatever fills a row must set both, and a null Active may sit beside any ActiveText.
        /// Many list rows below repeat this same pair.
        /// </summary>
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetIndividualList_Result
    {
        public int? IndividualID { get; set; }
        public string IndividualRIN { get; set; }
        public int? GenderID { get; set; }
        public string GenderName { get; set; }
        public int? TitleID { get; set; }
        public string TitleName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        /// <summary>
        /// DOB is a nullable DateTime, so a missing birth date must be handled before formatting
        /// it, since reading .Value on null throws; showing it as a date only is left to the
        /// caller.
        /// </summary>
        public DateTime? DOB { get; set; }
        public string TIN { get; set; }
        public string MobileNumber1 { get; set; }
        public string MobileNumber2 { get; set; }
        public string EmailAddress1 { get; set; }
        public string EmailAddress2 { get; set; }
        public string BiometricDetails { get; set; }
        public int? TaxOfficeID { get; set; }
        public string TaxOfficeName { get; set; }
        public int? MaritalStatusID { get; set; }
        public string MaritalStatusName { get; set; }
        public int? NationalityID { get; set; }
        public string NationalityName { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public int? EconomicActivitiesID { get; set; }
        public string EconomicActivitiesName { get; set; }
        public int? NotificationMethodID { get; set; }
        public string NotificationMethodName { get; set; }
        public string ContactAddress { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    /// <summary>
    /// A flat row holds one payer, one asset and one role, so a payer with several assets, or an
    /// asset held in two roles, needs several rows; group on the ID fields to rebuild the links.
    /// </summary>
    public class usp_GetTaxPayerAssetList_Result
    {
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public int? AssetID { get; set; }
        public int? AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public string AssetRIN { get; set; }
        public string AssetName { get; set; }
        public int? TaxPayerRoleID { get; set; }
        public string TaxPayerRoleName { get; set; }
        public bool? Active { get; set; }
    }

    /// <summary>
    /// The four per-kind asset rows for a payer (business, building, land, vehicle) carry a role
    /// name and ActiveText but no Active flag, no payer ID and no type ID, so status here can be
    /// tested only by comparing text.
    /// </summary>
    public class usp_GetTaxPayerBusinessList_Result
    {
        public int? BusinessID { get; set; }
        public string BusinessRIN { get; set; }
        public string BusinessName { get; set; }
        public string BusinessTypeName { get; set; }
        public string BusinessAddress { get; set; }
        public string TaxPayerRoleName { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetTaxPayerBuildingList_Result
    {
        public int? BuildingID { get; set; }
        public string BuildingRIN { get; set; }
        public string BuildingName { get; set; }
        public string BuildingNumber { get; set; }
        public string StreetName { get; set; }
        public string TaxPayerRoleName { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetTaxPayerLandList_Result
    {
        public int? LandID { get; set; }
        public string LandRIN { get; set; }
        public string PlotNumber { get; set; }
        public string StreetName { get; set; }
        public string LandOccupier { get; set; }
        public string TaxPayerRoleName { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetTaxPayerVehicleList_Result
    {
        public int? VehicleID { get; set; }
        public string VehicleRIN { get; set; }
        public string VehicleRegNumber { get; set; }
        public string VehicleDescription { get; set; }
        public string TaxPayerRoleName { get; set; }
        public string ActiveText { get; set; }
    }

    /// <summary>
    /// Town, LGA, ward, type, completion, purpose and ownership appear only as names with no IDs,
    /// so a building row cannot be matched back to those lookups by key.
    /// </summary>
    public class usp_GetBuildingList_Result
    {
        public int? BuildingID { get; set; }
        public string BuildingRIN { get; set; }
        public string BuildingTagNumber { get; set; }
        public string BuildingName { get; set; }
        public string BuildingNumber { get; set; }
        public string StreetName { get; set; }
        public string OffStreetName { get; set; }
        public string TownName { get; set; }
        public string LGAName { get; set; }
        public string WardName { get; set; }
        public string AssetTypeName { get; set; }
        public string BuildingTypeName { get; set; }
        public string BuildingCompletionName { get; set; }
        public string BuildingPurposeName { get; set; }
        public int? NoOfUnits { get; set; }
        public string BuildingOwnershipName { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, not numbers, so map or distance code must parse them
        /// and expect blank or malformed text; land rows use the same string form.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    /// <summary>
    /// Category, sector, sub-sector, structure, operation and size appear only as names, so
    /// filtering or editing by their IDs cannot start from this row alone.
    /// </summary>
    public class usp_GetBusinessListNewTy_Result
    {
        public int? BusinessID { get; set; }
        public string BusinessRIN { get; set; }
        public string AssetTypeName { get; set; }
        public string BusinessTypeName { get; set; }
        public string BusinessName { get; set; }
        public string LGAName { get; set; }
        public string BusinessCategoryName { get; set; }
        public string BusinessSectorName { get; set; }
        public string BusinessSubSectorName { get; set; }
        public string BusinessStructureName { get; set; }
        public string BusinessOperationName { get; set; }
        public string SizeName { get; set; }
        public string ContactName { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessNumber { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetLandList_Result
    {
        public int? LandID { get; set; }
        public string LandRIN { get; set; }
        public string PlotNumber { get; set; }
        public string StreetName { get; set; }
        public string TownName { get; set; }
        public string LGAName { get; set; }
        public string WardName { get; set; }
        public string AssetTypeName { get; set; }
        /// <summary>
        /// Length and width are strings, so an area needs parsing first: "30" and "15" parse to 30
        /// × 15 = 450, while a blank side makes decimal.TryParse fail and must be handled.
        /// ValueOfLand, in contrast, is already a nullable decimal.
        /// </summary>
        public string LandSize_Length { get; set; }
        public string LandSize_Width { get; set; }
        public string C_OF_O_Ref { get; set; }
        public string LandPurposeName { get; set; }
        public string LandFunctionName { get; set; }
        public string LandOwnershipName { get; set; }
        public string LandDevelopmentName { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public decimal? ValueOfLand { get; set; }
        public string LandStreetConditionName { get; set; }
        public string Neighborhood { get; set; }
        public string LandOccupier { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetVehicleList_Result
    {
        public int? VehicleID { get; set; }
        public string VehicleRIN { get; set; }
        public string VehicleRegNumber { get; set; }
        public string VIN { get; set; }
        public string AssetTypeName { get; set; }
        public string VehicleTypeName { get; set; }
        public string VehicleSubTypeName { get; set; }
        public string LGAName { get; set; }
        public string VehiclePurposeName { get; set; }
        public string VehicleFunctionName { get; set; }
        public string VehicleOwnershipName { get; set; }
        public string VehicleDescription { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetBuildingUnitNumberList_Result
    {
        /// <summary>
        /// Each unit row carries its parent BuildingID beside its own BuildingUnitID, so units from
        /// several buildings fetched together can be grouped back under their building by that
        /// value.
        /// </summary>
        public int? BuildingID { get; set; }
        public int? BuildingUnitID { get; set; }
        public string UnitNumber { get; set; }
        public string UnitPurposeName { get; set; }
        public string UnitFunctionName { get; set; }
        public string UnitOccupancyName { get; set; }
        public string SizeName { get; set; }
    }

    public class usp_GetAssessmentList_Result
    {
        /// <summary>
        /// AssessmentID is a long while TaxPayerID is an int, so the two cannot share one ID
        /// variable without a widening or narrowing conversion.
        /// </summary>
        public long? AssessmentID { get; set; }
        public string AssessmentRefNo { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerMobile { get; set; }
        public DateTime? AssessmentDate { get; set; }
        /// <summary>
        /// Amounts are nullable decimals, and C# lifted arithmetic turns any null operand into a
        /// null result: 5000 minus a null SettlementAmount is null, not 5000, so apply
        /// GetValueOrDefault() first when deriving a figure from them.
        /// </summary>
        public decimal? AssessmentAmount { get; set; }
        public decimal? SettlementAmount { get; set; }
        public DateTime? SettlementDueDate { get; set; }
        public int? SettlementStatusID { get; set; }
        public string SettlementStatusName { get; set; }
        public string AssessmentNotes { get; set; }
        public string ReportingAgencyName { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    /// <summary>
    /// Matches the assessment row field for field, with ServiceBill names in place of Assessment
    /// ones and Notes for AssessmentNotes; because it is a separate type, code that treats both
    /// alike must map each one.
    /// </summary>
    public class usp_GetServiceBillList_Result
    {
        public long? ServiceBillID { get; set; }
        public string ServiceBillRefNo { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerMobile { get; set; }
        public DateTime? ServiceBillDate { get; set; }
        public decimal? ServiceBillAmount { get; set; }
        public decimal? SettlementAmount { get; set; }
        public DateTime? SettlementDueDate { get; set; }
        public int? SettlementStatusID { get; set; }
        public string SettlementStatusName { get; set; }
        public string Notes { get; set; }
        public string ReportingAgencyName { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetTaxPayerBill_Result
    {
        /// <summary>
        /// One shape for any bill kind, told apart only by BillTypeID and BillTypeName; there is no
        /// status ID, only SettlementStatusName, so status checks on this row must compare text.
        /// </summary>
        public long? BillID { get; set; }
        public string BillRefNo { get; set; }
        public int? BillTypeID { get; set; }
        public string BillTypeName { get; set; }
        public DateTime? BillDate { get; set; }
        public decimal? BillAmount { get; set; }
        public decimal? SettlementAmount { get; set; }
        public DateTime? SettlementDueDate { get; set; }
        public string SettlementStatusName { get; set; }
    }

    public class usp_GetTaxPayerPayment_Result
    {
        public long? SettlementID { get; set; }
        public string SettlementRefNo { get; set; }
        public string BillRefNo { get; set; }
        public DateTime? SettlementDate { get; set; }
        public decimal? SettlementAmount { get; set; }
        public string SettlementMethodName { get; set; }
        public string TransactionRefNo { get; set; }
    }

    public class usp_GetSettlementList_Result
    {
        /// <summary>
        /// A settlement row has both AssessmentID and ServiceBillID as nullable longs, and nothing
        /// here requires exactly one of them to be set, so readers should test each for null
        /// instead of assuming which bill it settles.
        /// </summary>
        public long? SettlementID { get; set; }
        public string SettlementRefNo { get; set; }
        public long? AssessmentID { get; set; }
        public long? ServiceBillID { get; set; }
        public string BillRefNo { get; set; }
        public DateTime? SettlementDate { get; set; }
        public decimal? SettlementAmount { get; set; }
        public int? SettlementMethodID { get; set; }
        public string SettlementMethodName { get; set; }
        public string SettlementNotes { get; set; }
        public string TransactionRefNo { get; set; }
    }

    public class usp_GetTaxPayerMDAService_Result
    {
        public long? ServiceBillID { get; set; }
        public string ServiceBillRefNo { get; set; }
        public int? MDAServiceID { get; set; }
        public string MDAServiceCode { get; set; }
        public string MDAServiceName { get; set; }
        public int? TaxYear { get; set; }
        public decimal? ServiceAmount { get; set; }
    }

    public class usp_GetAssessmentRuleInformation_Result
    {
        public long? AssessmentID { get; set; }
        public string AssessmentRefNo { get; set; }
        public string AssetTypeName { get; set; }
        public string AssetRIN { get; set; }
        public string AssessmentRuleName { get; set; }
        public int? TaxYear { get; set; }
        public decimal? AssessmentRuleAmount { get; set; }
    }

    public class usp_GetNotificationList_Result
    {
        /// <summary>
        /// Notification rows carry no ID, so two rows with the same date, method and content cannot
        /// be told apart.
        /// </summary>
        public DateTime? NotificationDate { get; set; }
        public string NotificationMethodName { get; set; }
        public string NotificationContent { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetPaymentAccountList_Result
    {
        /// <summary>
        /// These rows have no settlement or bill ID; TransactionRefNo is the only reference text
        /// they hold.
        /// </summary>
        public string TransactionRefNo { get; set; }
        public DateTime? PaymentDate { get; set; }
        public decimal? Amount { get; set; }
        public string SettlementMethodName { get; set; }
        public string Notes { get; set; }
    }

    public class usp_RPT_GetTaxPayerReport_Result
    {
        public string BillTypeName { get; set; }
        public string BillRefNo { get; set; }
        public DateTime? BillDate { get; set; }
        public decimal? BillAmount { get; set; }
        public decimal? SettlementAmount { get; set; }
        /// <summary>
        /// BalanceAmount is held as its own field rather than computed from BillAmount and
        /// SettlementAmount here, so nothing in this type keeps the three consistent.
        /// </summary>
        public decimal? BalanceAmount { get; set; }
        public string SettlementStatusName { get; set; }
    }

    public class usp_GetMDAServiceList_Result
    {
        public int? MDAServiceID { get; set; }
        public string MDAServiceCode { get; set; }
        public string MDAServiceName { get; set; }
        public int? TaxYear { get; set; }
        /// <summary>
        /// MDAServiceItemIds is a single string rather than a collection, so a caller needing the
        /// individual IDs must split and parse it in whatever format it was filled with.
        /// </summary>
        public string MDAServiceItemIds { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetMDAServiceItemList_Result
    {
        public int? MDAServiceItemID { get; set; }
        public int? MDAServiceID { get; set; }
        public string MDAServiceItemReferenceNo { get; set; }
        public string MDAServiceItemName { get; set; }
        /// <summary>
        /// ServiceAmount and Percentage are both nullable and nothing here chooses between them;
        /// ComputationID and ComputationName sit beside them, so code must not assume that only one
        /// of the two is set.
        /// </summary>
        public int? ComputationID { get; set; }
        public string ComputationName { get; set; }
        public decimal? ServiceAmount { get; set; }
        public decimal? Percentage { get; set; }
        public bool? Active { get; set; }
    }

    public class usp_GetServiceBill_MDAServiceList_Result
    {
        /// <summary>
        /// SBSID is this row's key and ServiceBillID its parent; item rows and MDA-service
        /// settlement rows carry the same SBSID, which is the value to join them on.
        /// </summary>
        public long? SBSID { get; set; }
        public long? ServiceBillID { get; set; }
        public int? MDAServiceID { get; set; }
        public string MDAServiceName { get; set; }
        public decimal? ServiceAmount { get; set; }
        public int? TaxYear { get; set; }
        public decimal? SettledAmount { get; set; }
    }

    public class usp_GetServiceBillItemList_Result
    {
        /// <summary>
        /// SBSIID keys the item and SBSID points to its service row. TotalAmount, SettlementAmount
        /// and PendingAmount are held separately, not computed here, so no rule in this type ties
        /// them together.
        /// </summary>
        public long? SBSIID { get; set; }
        public long? SBSID { get; set; }
        public int? MDAServiceItemID { get; set; }
        public string MDAServiceItemReferenceNo { get; set; }
        public string MDAServiceItemName { get; set; }
        public string ComputationName { get; set; }
        public decimal? ServiceBaseAmount { get; set; }
        public decimal? ServiceAmount { get; set; }
        public decimal? Percentage { get; set; }
        public decimal? AdjustmentAmount { get; set; }
        public decimal? LateChargeAmount { get; set; }
        public decimal? TotalAmount { get; set; }
        public decimal? SettlementAmount { get; set; }
        public decimal? PendingAmount { get; set; }
        /// <summary>
        /// PaymentStatusID is a bare nullable int with no name carried beside it, unlike the
        /// SettlementStatusName on bill rows.
        /// </summary>
        public int? PaymentStatusID { get; set; }
    }

    public class usp_GetMDAServiceBasedSettlement_Result
    {
        public long? SBSID { get; set; }
        public string MDAServiceName { get; set; }
        public decimal? ServiceAmount { get; set; }
        public decimal? SettledAmount { get; set; }
    }

    public class usp_GetServiceBillAdjustmentList_Result
    {
        public long? AdjustmentID { get; set; }
        public string AdjustmentLine { get; set; }
        public string TypeName { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? AdjustmentDate { get; set; }
    }

    public class usp_GetServiceBillLateChargeList_Result
    {
        public long? LateChargeID { get; set; }
        public string LateChargeLine { get; set; }
        public decimal? PenaltyAmount { get; set; }
        public decimal? InterestAmount { get; set; }
        public decimal? TotalAmount { get; set; }
        public DateTime? ChargeDate { get; set; }
    }

    public class usp_GetAssessment_AssessmentRuleList_Result
    {
        /// <summary>
        /// AARID keys this rule row and AssessmentID points to its assessment; rule item rows and
        /// rule settlement rows carry the same AARID for joining. ProfileID with ProfileDescription
        /// ties the rule line to a profile.
        /// </summary>
        public long? AARID { get; set; }
        public long? AssessmentID { get; set; }
        public int? AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public int? AssetID { get; set; }
        public string AssetRIN { get; set; }
        public int? ProfileID { get; set; }
        public string ProfileDescription { get; set; }
        public int? AssessmentRuleID { get; set; }
        public string AssessmentRuleName { get; set; }
        public decimal? AssessmentRuleAmount { get; set; }
        public decimal? SettledAmount { get; set; }
        public int? TaxYear { get; set; }
    }

    public class usp_GetAssessmentRuleItemList_Result
    {
        /// <summary>
        /// AAIID keys the item and AARID links it to its rule row; the amount and status fields use
        /// the same names as the service-bill item row, so shared code for both kinds can map them
        /// alike.
        /// </summary>
        public long? AAIID { get; set; }
        public long? AARID { get; set; }
        public string AssessmentItemName { get; set; }
        public decimal? TaxBaseAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? AdjustmentAmount { get; set; }
        public decimal? LateChargeAmount { get; set; }
        public decimal? TotalAmount { get; set; }
        public decimal? SettlementAmount { get; set; }
        public decimal? PendingAmount { get; set; }
        public int? PaymentStatusID { get; set; }
    }

    public class usp_GetAssessmentRuleBasedSettlement_Result
    {
        /// <summary>
        /// Settled totals per rule, keyed by the same AARID as the rule row they belong to.
        /// </summary>
        public long? AARID { get; set; }
        public string AssessmentRuleName { get; set; }
        public decimal? AssessmentRuleAmount { get; set; }
        public decimal? SettledAmount { get; set; }
    }

    /// <summary>An assessment's adjustments have the columns of a service bill's.</summary>
    public class usp_GetAssessmentAdjustmentList_Result : usp_GetServiceBillAdjustmentList_Result
    {
    }

    /// <summary>An assessment's late charges have the columns of a service bill's.</summary>
    public class usp_GetAssessmentLateChargeList_Result : usp_GetServiceBillLateChargeList_Result
    {
    }

    public class DropDownListResult
    {
        /// <summary>
        /// id is a non-nullable int that defaults to 0, and text a string; reflection-based
        /// serializers emit these lower-case names as keys by default, so renaming them changes the
        /// output.
        /// </summary>
        public int id { get; set; }
        public string text { get; set; }
    }

    /// <summary>A company or an individual: type, RIN, name, mobile number, address, TIN and tax office.</summary>
    public class TaxPayerInfo
    {
        /// <summary>
        /// Type and ID are both nullable, so an unfilled payer has neither, and code looking up the
        /// payer must check both before use.
        /// </summary>
        public int? TaxPayerTypeID { get; set; }
        public int? TaxPayerID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerMobile { get; set; }
        public string ContactAddress { get; set; }
        public string TaxPayerTIN { get; set; }
        /// <summary>
        /// TaxOfficeID is a nullable int with no office name here, unlike the company and
        /// individual list rows, which also carry TaxOfficeName.
        /// </summary>
        public int? TaxOfficeID { get; set; }
    }

    /// <summary>The RIN and name of a building, vehicle, business or land.</summary>
    public class AssetInfo
    {
        /// <summary>
        /// Holds only the RIN and name, with no asset ID or type, so it cannot be used to look the
        /// asset up by key.
        /// </summary>
        public string AssetRIN { get; set; }
        public string AssetName { get; set; }
    }
}
