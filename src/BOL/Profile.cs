using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELVEBEX.BOL
{
    /// <summary>A tax profile of a revenue family (the family is told by its description).</summary>
    public class Profile
    {
        [Key]
        public int ProfileID { get; set; }
        public string ProfileReferenceNo { get; set; }
        public string ProfileDescription { get; set; }
        public bool? Active { get; set; }
        /// <summary>1 = description equals ProfileDescription; 2 (EnumList.SearchType.LikeKeyword) = contains it.</summary>
        [NotMapped]
        public int IntSearchType { get; set; }
        /// <summary>1 = active profiles only; any other value includes inactive ones.</summary>
        [NotMapped]
        public int IntStatus { get; set; }
    }

    /// <summary>Links a profile to a taxpayer (company or individual, told by TaxPayerTypeID).</summary>
    public class MAP_Profile_TaxPayer
    {
        [Key]
        public int PTPID { get; set; }
        public int ProfileID { get; set; }
        public int TaxPayerID { get; set; }
        public int TaxPayerTypeID { get; set; }
    }

    /// <summary>Links a profile to an asset (building, vehicle, business or land, told by AssetTypeID).</summary>
    public class MAP_Profile_Asset
    {
        [Key]
        public int PAID { get; set; }
        public int ProfileID { get; set; }
        public int AssetID { get; set; }
        public int AssetTypeID { get; set; }
    }

    public class usp_GetProfileData_Result
    {
        public int ProfileID { get; set; }
        public string ProfileReferenceNo { get; set; }
        public string ProfileDescription { get; set; }
        public int? TaxPayerCount { get; set; }
    }

    public class usp_GetProfileList_Result
    {
        public int ProfileID { get; set; }
        public string ProfileReferenceNo { get; set; }
        public string ProfileDescription { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }

    public class usp_GetProfileTaxPayerData_Result
    {
        public int TaxPayerID { get; set; }
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string MobileNumber { get; set; }
        public string ContactAddress { get; set; }
    }

    public class usp_GetProfileAssetData_Result
    {
        public int AssetID { get; set; }
        public int AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public string AssetName { get; set; }
        public string AssetRIN { get; set; }
        public int? TaxPayerCount { get; set; }
    }
}
