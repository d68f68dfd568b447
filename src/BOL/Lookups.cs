/*
 * Defines the lookup tables that the asset, taxpayer and billing entities refer to by ID. Most
 * share one shape: an int key marked [Key], a display name, a nullable Active flag, and
 * [NotMapped] members that are never stored. Those members are intStatus and, on many classes, a
 * string named Include…Ids. Several lookups also carry a parent lookup's ID, forming chains such
 * as Ward under LGA, Vehicle_SubTypes under Vehicle_Types and Business_SubSector under
 * Business_Sector, so rows can be filtered by their parent value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELVEBEX.BOL
{
    public class Tax_Offices
    {
        [Key]
        public int TaxOfficeID { get; set; }
        public string TaxOfficeName { get; set; }
        public bool? Active { get; set; }
        /// <summary>
        /// Being [NotMapped], intStatus is 0 on every row the context loads and only holds a value
        /// the caller sets. In the vehicle search, a similar field selects active-only rows.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
        /// <summary>
        /// Not stored either. It is a plain string, and this class neither parses nor checks it.
        /// </summary>
        [NotMapped]
        public string IncludeTaxOfficeIds { get; set; }
    }

    public class Economic_Activities
    {
        [Key]
        public int EconomicActivitiesID { get; set; }
        public string EconomicActivitiesName { get; set; }
        /// <summary>
        /// Scopes the activity to one taxpayer type. A null value leaves it unscoped in the data.
        /// </summary>
        public int? TaxPayerTypeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeEconomicActivitiesIds { get; set; }
    }

    /// <summary>
    /// Referenced by Notification.NotificationMethodID.
    /// </summary>
    public class Notification_Method
    {
        [Key]
        public int NotificationMethodID { get; set; }
        public string NotificationMethodName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeNotificationMethodIds { get; set; }
    }

    /// <summary>
    /// Gender, MaritalStatus and Nationality have intStatus but no Include…Ids member.
    /// </summary>
    public class Gender
    {
        [Key]
        public int GenderID { get; set; }
        public string GenderName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class Title
    {
        [Key]
        public int TitleID { get; set; }
        public string TitleName { get; set; }
        /// <summary>
        /// Ties a title to a Gender row. It is nullable, so a title can stand for any gender.
        /// </summary>
        public int? GenderID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeTitleIds { get; set; }
    }

    public class MaritalStatus
    {
        [Key]
        public int MaritalStatusID { get; set; }
        public string MaritalStatusName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class Nationality
    {
        [Key]
        public int NationalityID { get; set; }
        public string NationalityName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// Referenced by Building, Business, Land and Vehicle. BLVehicle shows LGAName in its vehicle
    /// list through a left join.
    /// </summary>
    public class LGA
    {
        [Key]
        public int LGAID { get; set; }
        public string LGAName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeLGAIds { get; set; }
    }

    /// <summary>
    /// Town has no LGAID, so unlike Ward it is not placed under an LGA in this model.
    /// </summary>
    public class Town
    {
        [Key]
        public int TownID { get; set; }
        public string TownName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeTownIds { get; set; }
    }

    public class Ward
    {
        [Key]
        public int WardID { get; set; }
        public string WardName { get; set; }
        /// <summary>
        /// The parent LGA. Assets store their own LGAID next to WardID rather than reading it from
        /// here.
        /// </summary>
        public int? LGAID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeWardIds { get; set; }
    }

    /// <summary>
    /// Referenced by Business.SizeID and Building_BuildingUnit.SizeID.
    /// </summary>
    public class Size
    {
        [Key]
        public int SizeID { get; set; }
        public string SizeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeSizeIds { get; set; }
    }

    /// <summary>
    /// The root of the business chain: Business_Category, Business_Sector, Business_Structure and
    /// Business_Operation all carry a BusinessTypeID.
    /// </summary>
    public class Business_Types
    {
        [Key]
        public int BusinessTypeID { get; set; }
        public string BusinessTypeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBusinessTypeIds { get; set; }
    }

    public class Business_Category
    {
        [Key]
        public int BusinessCategoryID { get; set; }
        public string BusinessCategoryName { get; set; }
        public int? BusinessTypeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBusinessCategoryIds { get; set; }
    }

    /// <summary>
    /// Holds both BusinessTypeID and BusinessCategoryID. The category has its own type, so the type
    /// is stored twice and nothing checks that the two match.
    /// </summary>
    public class Business_Sector
    {
        [Key]
        public int BusinessSectorID { get; set; }
        public string BusinessSectorName { get; set; }
        public int? BusinessTypeID { get; set; }
        public int? BusinessCategoryID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBusinessSectorIds { get; set; }
    }

    public class Business_SubSector
    {
        [Key]
        public int BusinessSubSectorID { get; set; }
        public string BusinessSubSectorName { get; set; }
        /// <summary>
        /// Only the sector is stored. Category and type are reached through Business_Sector.
        /// </summary>
        public int? BusinessSectorID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBusinessSubSectorIds { get; set; }
    }

    public class Business_Structure
    {
        [Key]
        public int BusinessStructureID { get; set; }
        public string BusinessStructureName { get; set; }
        public int? BusinessTypeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBusinessStructureIds { get; set; }
    }

    public class Business_Operation
    {
        [Key]
        public int BusinessOperationID { get; set; }
        public string BusinessOperationName { get; set; }
        public int? BusinessTypeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBusinessOperationIds { get; set; }
    }

    /// <summary>
    /// Parent of Land_Function. Land stores LandPurposeID and LandFunctionID as separate columns.
    /// </summary>
    public class Land_Purpose
    {
        [Key]
        public int LandPurposeID { get; set; }
        public string LandPurposeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeLandPurposeIds { get; set; }
    }

    public class Land_Function
    {
        [Key]
        public int LandFunctionID { get; set; }
        public string LandFunctionName { get; set; }
        /// <summary>
        /// Links the function to its purpose. Land rows keep both IDs without a check between them.
        /// </summary>
        public int? LandPurposeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeLandFunctionIds { get; set; }
    }

    public class Land_Development
    {
        [Key]
        public int LandDevelopmentID { get; set; }
        public string LandDevelopmentName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeLandDevelopmentIds { get; set; }
    }

    /// <summary>
    /// Land_Development, Land_Ownership and Land_StreetCondition have no parent ID and are
    /// referenced directly by Land.
    /// </summary>
    public class Land_Ownership
    {
        [Key]
        public int LandOwnershipID { get; set; }
        public string LandOwnershipName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeLandOwnershipIds { get; set; }
    }

    public class Land_StreetCondition
    {
        [Key]
        public int LandStreetConditionID { get; set; }
        public string LandStreetConditionName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeLandStreetConditionIds { get; set; }
    }

    /// <summary>
    /// Joined by VehicleTypeID in BL_GetVehicleList to fill VehicleTypeName.
    /// </summary>
    public class Vehicle_Types
    {
        [Key]
        public int VehicleTypeID { get; set; }
        public string VehicleTypeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeVehicleTypeIds { get; set; }
    }

    public class Vehicle_SubTypes
    {
        [Key]
        public int VehicleSubTypeID { get; set; }
        public string VehicleSubTypeName { get; set; }
        /// <summary>
        /// Parent vehicle type. The vehicle search joins sub-types by VehicleSubTypeID alone,
        /// without checking this value against the vehicle's own type.
        /// </summary>
        public int? VehicleTypeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeVehicleSubTypeIds { get; set; }
    }

    /// <summary>
    /// Parent of Vehicle_Function. Both names appear in the vehicle list through separate left
    /// joins.
    /// </summary>
    public class Vehicle_Purpose
    {
        [Key]
        public int VehiclePurposeID { get; set; }
        public string VehiclePurposeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeVehiclePurposeIds { get; set; }
    }

    public class Vehicle_Function
    {
        [Key]
        public int VehicleFunctionID { get; set; }
        public string VehicleFunctionName { get; set; }
        /// <summary>
        /// Links the function to its purpose. As with land, the vehicle stores both IDs
        /// independently.
        /// </summary>
        public int? VehiclePurposeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeVehicleFunctionIds { get; set; }
    }

    /// <summary>
    /// Supplies VehicleOwnershipName to the vehicle list. A vehicle with no match shows an empty
    /// name, not an error.
    /// </summary>
    public class Vehicle_Ownership
    {
        [Key]
        public int VehicleOwnershipID { get; set; }
        public string VehicleOwnershipName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeVehicleOwnershipIds { get; set; }
    }

    /// <summary>
    /// Building_Types, Building_Completion, Building_Purpose and Building_Ownership are flat
    /// lookups, one for each matching ID on Building.
    /// </summary>
    public class Building_Types
    {
        [Key]
        public int BuildingTypeID { get; set; }
        public string BuildingTypeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBuildingTypeIds { get; set; }
    }

    public class Building_Completion
    {
        [Key]
        public int BuildingCompletionID { get; set; }
        public string BuildingCompletionName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBuildingCompletionIds { get; set; }
    }

    public class Building_Purpose
    {
        [Key]
        public int BuildingPurposeID { get; set; }
        public string BuildingPurposeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBuildingPurposeIds { get; set; }
    }

    public class Building_Ownership
    {
        [Key]
        public int BuildingOwnershipID { get; set; }
        public string BuildingOwnershipName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeBuildingOwnershipIds { get; set; }
    }

    /// <summary>
    /// Unit_Purpose, Unit_Function and Unit_Occupancy back the IDs on Building_BuildingUnit and
    /// have no Include…Ids member.
    /// </summary>
    public class Unit_Purpose
    {
        [Key]
        public int UnitPurposeID { get; set; }
        public string UnitPurposeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class Unit_Function
    {
        [Key]
        public int UnitFunctionID { get; set; }
        public string UnitFunctionName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class Unit_Occupancy
    {
        [Key]
        public int UnitOccupancyID { get; set; }
        public string UnitOccupancyName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// Scoped by taxpayer type and asset type. MAP_TaxPayer_Asset carries the same two IDs beside
    /// its TaxPayerRoleID.
    /// </summary>
    public class TaxPayer_Roles
    {
        [Key]
        public int TaxPayerRoleID { get; set; }
        public string TaxPayerRoleName { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public int? AssetTypeID { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// Referenced by SettlementStatusID on Assessment and ServiceBill.
    /// </summary>
    public class Settlement_Status
    {
        [Key]
        public int SettlementStatusID { get; set; }
        public string SettlementStatusName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// Referenced by Settlement, Payment_Account and the two settlement method map tables.
    /// </summary>
    public class Settlement_Method
    {
        [Key]
        public int SettlementMethodID { get; set; }
        public string SettlementMethodName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>A revenue stream the bills' assessment rules and MDA services and the payments on account belong to (the revenue reports).</summary>
    public class Revenue_Stream
    {
        [Key]
        public int RevenueStreamID { get; set; }
        public string RevenueStreamName { get; set; }
        /// <summary>
        /// Has an Active flag but no [NotMapped] intStatus, which makes it the only lookup in this
        /// file without one.
        /// </summary>
        public bool? Active { get; set; }
    }

    /// <summary>
    /// Referenced by ComputationID on Assessment_Items and MDA_Service_Items.
    /// </summary>
    public class Computation
    {
        [Key]
        public int ComputationID { get; set; }
        public string ComputationName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }
}
