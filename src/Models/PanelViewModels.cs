using System;
using System.ComponentModel.DataAnnotations;

namespace WELVEBEX.Web.Models
{
    public class CompanyViewModel
    {
        public int CompanyID { get; set; }

        [Display(Name = "RIN")]
        public string CompanyRIN { get; set; }

        [Required(ErrorMessage = "Enter Company Name")]
        [Display(Name = "Company Name")]
        public string CompanyName { get; set; }

        public string TIN { get; set; }

        [Display(Name = "Mobile Number 1")]
        public string MobileNumber1 { get; set; }

        [Display(Name = "Mobile Number 2")]
        public string MobileNumber2 { get; set; }

        [Display(Name = "Email Address 1")]
        public string EmailAddress1 { get; set; }

        [Display(Name = "Email Address 2")]
        public string EmailAddress2 { get; set; }

        [Display(Name = "Tax Office")]
        public int? TaxOfficeID { get; set; }

        [Display(Name = "Tax Payer Type")]
        public int TaxPayerTypeID { get; set; }

        [Display(Name = "Economic Activities")]
        public int EconomicActivitiesID { get; set; }

        [Display(Name = "Notification Method")]
        public int NotificationMethodID { get; set; }

        [Display(Name = "Contact Address")]
        public string ContactAddress { get; set; }

        [Display(Name = "CAC Registration Number")]
        public string CACRegistrationNumber { get; set; }

        public bool Active { get; set; }

        public string TaxOfficeName { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string EconomicActivitiesName { get; set; }
        public string NotificationMethodName { get; set; }
        public string ActiveText { get; set; }
    }

    public class IndividualViewModel
    {
        public int IndividualID { get; set; }

        [Display(Name = "RIN")]
        public string IndividualRIN { get; set; }

        [Display(Name = "Gender")]
        public int GenderID { get; set; }

        [Display(Name = "Title")]
        public int TitleID { get; set; }

        [Required(ErrorMessage = "Enter First Name")]
        [Display(Name = "First Name")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Enter Last Name")]
        [Display(Name = "Last Name")]
        public string LastName { get; set; }

        [Display(Name = "Middle Name")]
        public string MiddleName { get; set; }

        [Display(Name = "Date of Birth (dd/MM/yyyy)")]
        public string DOB { get; set; }

        public string TIN { get; set; }

        [Display(Name = "Mobile Number 1")]
        public string MobileNumber1 { get; set; }

        [Display(Name = "Mobile Number 2")]
        public string MobileNumber2 { get; set; }

        [Display(Name = "Email Address 1")]
        public string EmailAddress1 { get; set; }

        [Display(Name = "Email Address 2")]
        public string EmailAddress2 { get; set; }

        [Display(Name = "Biometric Details")]
        public string BiometricDetails { get; set; }

        [Display(Name = "Tax Office")]
        public int? TaxOfficeID { get; set; }

        [Display(Name = "Marital Status")]
        public int? MaritalStatusID { get; set; }

        [Display(Name = "Nationality")]
        public int NationalityID { get; set; }

        [Display(Name = "Tax Payer Type")]
        public int TaxPayerTypeID { get; set; }

        [Display(Name = "Economic Activities")]
        public int EconomicActivitiesID { get; set; }

        [Display(Name = "Notification Method")]
        public int NotificationMethodID { get; set; }

        [Display(Name = "Contact Address")]
        public string ContactAddress { get; set; }

        public bool Active { get; set; }

        public string GenderName { get; set; }
        public string TitleName { get; set; }
        public string TaxOfficeName { get; set; }
        public string MaritalStatusName { get; set; }
        public string NationalityName { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string EconomicActivitiesName { get; set; }
        public string NotificationMethodName { get; set; }
        public string ActiveText { get; set; }
    }

    /// <summary>The taxpayer an add-asset form is for.</summary>
    public class TaxPayerAssetViewModel
    {
        public int TaxPayerID { get; set; }
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerTIN { get; set; }
        public string TaxPayerName { get; set; }
        public string MobileNumber { get; set; }
        public string ContactAddress { get; set; }
        public int AssetTypeID { get; set; }
    }

    public class TPBusinessViewModel : TaxPayerAssetViewModel
    {
        public int BusinessTypeID { get; set; }
        public int LGAID { get; set; }
        public int BusinessCategoryID { get; set; }
        public int BusinessSectorID { get; set; }
        public int BusinessSubSectorID { get; set; }
        public int BusinessStructureID { get; set; }
        public int BusinessOperationID { get; set; }
        public int SizeID { get; set; }
    }

    public class TPLandViewModel : TaxPayerAssetViewModel
    {
        public int TownID { get; set; }
        public int LGAID { get; set; }
        public int WardID { get; set; }
        public int LandPurposeID { get; set; }
        public int LandFunctionID { get; set; }
        public int LandDevelopmentID { get; set; }
        public int LandOwnershipID { get; set; }
        public int LandStreetConditionID { get; set; }
    }

    public class TPVehicleViewModel : TaxPayerAssetViewModel
    {
    }

    public class TPBuildingViewModel : TaxPayerAssetViewModel
    {
        public int TownID { get; set; }
        public int LGAID { get; set; }
        public int WardID { get; set; }
        public int BuildingTypeID { get; set; }
        public int BuildingCompletionID { get; set; }
        public int BuildingPurposeID { get; set; }
        public int BuildingOwnershipID { get; set; }
    }

    public class BusinessViewModel
    {
        public int BusinessID { get; set; }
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
        public string ActiveText { get; set; }
    }

    public class BuildingViewModel
    {
        public int BuildingID { get; set; }
        public string BuildingRIN { get; set; }
        public string BuildingTAGNumber { get; set; }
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
        public int NoOfUnits { get; set; }
        public string BuildingOwnershipName { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string ActiveText { get; set; }
    }

    public class LandViewModel
    {
        public int LandID { get; set; }
        public string LandRIN { get; set; }
        public string PlotNumber { get; set; }
        public string StreetName { get; set; }
        public string TownName { get; set; }
        public string LGAName { get; set; }
        public string WardName { get; set; }
        public string AssetTypeName { get; set; }
        public string LandSize_Length { get; set; }
        public string LandSize_Width { get; set; }
        public string C_OF_O_Ref { get; set; }
        public string LandPurposeName { get; set; }
        public string LandFunctionName { get; set; }
        public string LandOwnershipName { get; set; }
        public string LandDevelopmentName { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public decimal ValueOfLand { get; set; }
        public string LandStreetConditionName { get; set; }
        public string Neighborhood { get; set; }
        public string ActiveText { get; set; }
    }

    public class VehicleViewModel
    {
        public int VehicleID { get; set; }
        public string VehicleRIN { get; set; }
        public string VehicleRegNumber { get; set; }
        public string VIN { get; set; }
        public int AssetTypeID { get; set; }
        public int LGAID { get; set; }
        public int VehicleTypeID { get; set; }
        public int VehicleSubTypeID { get; set; }
        public int VehiclePurposeID { get; set; }
        public int VehicleFunctionID { get; set; }
        public int VehicleOwnershipID { get; set; }
        public string AssetTypeName { get; set; }
        public string VehicleTypeName { get; set; }
        public string VehicleSubTypeName { get; set; }
        public string LGAName { get; set; }
        public string VehiclePurposeName { get; set; }
        public string VehicleFunctionName { get; set; }
        public string VehicleOwnershipName { get; set; }
        public string VehicleDescription { get; set; }
        public string ActiveText { get; set; }
    }

    public class GenerateServiceBillViewModel
    {
        public int TaxPayerID { get; set; }
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerTIN { get; set; }
        public string TaxPayerName { get; set; }
        public string ContactNumber { get; set; }
        public string ContactAddress { get; set; }

        /// <summary>The MDA services chosen for the new service bill.</summary>
        public int[] MDAServiceIds { get; set; }
    }

    public class ServiceBillViewModel
    {
        public long ServiceBillID { get; set; }
        public int TaxPayerID { get; set; }
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerAddress { get; set; }
        public string Notes { get; set; }

        [Display(Name = "Settlement Due Date")]
        public DateTime SettlementDuedate { get; set; }

        public DateTime ServiceBillDate { get; set; }
    }
}
