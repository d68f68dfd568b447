/*
 * Defines entity classes for the four asset kinds (buildings, businesses, land and vehicles),
 * their asset type lookup, and the rows that link assets to taxpayers and buildings to units.
 * [Key] marks each primary key. The nullable int ID fields hold keys of lookup rows from
 * Lookups.cs, and BLVehicle joins on them to show names. Members marked [NotMapped] are never
 * stored, so they only carry values the caller sets on the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELVEBEX.BOL
{
    /// <summary>
    /// AssetTypeID on Building, Business, Land, Vehicle and the map rows refers to a row here.
    /// </summary>
    public class Asset_Types
    {
        [Key]
        public int AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public bool? Active { get; set; }
        /// <summary>
        /// Being [NotMapped], intStatus is never saved and is 0 on every row the context loads.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
        [NotMapped]
        public string IncludeAssetTypeIds { get; set; }
    }

    /// <summary>
    /// TownID, LGAID and WardID are stored separately. A Ward row names its own LGA, but nothing
    /// here checks that the two agree.
    /// </summary>
    public class Building
    {
        [Key]
        public int BuildingID { get; set; }
        public string BuildingRIN { get; set; }
        public string BuildingTagNumber { get; set; }
        public string BuildingName { get; set; }
        public string BuildingNumber { get; set; }
        public string StreetName { get; set; }
        public string OffStreetName { get; set; }
        public int? TownID { get; set; }
        public int? LGAID { get; set; }
        public int? WardID { get; set; }
        public int? AssetTypeID { get; set; }
        public int? BuildingTypeID { get; set; }
        public int? BuildingCompletionID { get; set; }
        public int? BuildingPurposeID { get; set; }
        public int? BuildingOwnershipID { get; set; }
        /// <summary>
        /// NoOfUnits is a plain stored number. Nothing here ties it to the count of
        /// MAP_Building_BuildingUnit rows for the building.
        /// </summary>
        public int? NoOfUnits { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, so no numeric range is enforced and they must be
        /// parsed before any calculation.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// The business type, category, sector and sub-sector IDs are stored side by side, although the
    /// lookups form a chain from sub-sector up to type. Nothing here checks that the copies agree.
    /// </summary>
    public class Business
    {
        [Key]
        public int BusinessID { get; set; }
        public string BusinessRIN { get; set; }
        public int? AssetTypeID { get; set; }
        public int? BusinessTypeID { get; set; }
        public string BusinessName { get; set; }
        public int? LGAID { get; set; }
        public int? BusinessCategoryID { get; set; }
        public int? BusinessSectorID { get; set; }
        public int? BusinessSubSectorID { get; set; }
        public int? BusinessStructureID { get; set; }
        public int? BusinessOperationID { get; set; }
        public int? SizeID { get; set; }
        public string ContactName { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessNumber { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class Land
    {
        [Key]
        public int LandID { get; set; }
        public string LandRIN { get; set; }
        public string PlotNumber { get; set; }
        public string StreetName { get; set; }
        public int? TownID { get; set; }
        public int? LGAID { get; set; }
        public int? WardID { get; set; }
        public int? AssetTypeID { get; set; }
        /// <summary>
        /// Length and width are strings, so an area has to be parsed out of them. ValueOfLand is
        /// the only decimal figure on the row.
        /// </summary>
        public string LandSize_Length { get; set; }
        public string LandSize_Width { get; set; }
        public string C_OF_O_Ref { get; set; }
        public int? LandPurposeID { get; set; }
        public int? LandFunctionID { get; set; }
        public int? LandOwnershipID { get; set; }
        public int? LandDevelopmentID { get; set; }
        public int? LandStreetConditionID { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public decimal? ValueOfLand { get; set; }
        public string Neighborhood { get; set; }
        public string LandOccupier { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>
    /// BL_GetVehicleList uses a Vehicle both as a data row and as its search form. There, VehicleID
    /// 0 and empty texts mean "no filter".
    /// </summary>
    public class Vehicle
    {
        [Key]
        public int VehicleID { get; set; }
        public string VehicleRIN { get; set; }
        public string VehicleRegNumber { get; set; }
        public string VIN { get; set; }
        public int? AssetTypeID { get; set; }
        public int? VehicleTypeID { get; set; }
        public int? VehicleSubTypeID { get; set; }
        public int? LGAID { get; set; }
        public int? VehiclePurposeID { get; set; }
        public int? VehicleFunctionID { get; set; }
        public int? VehicleOwnershipID { get; set; }
        public string VehicleDescription { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// In that search, only the value of EnumList.Status.Active restricts results to rows with
        /// Active true.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
    }

    /// <summary>Links a taxpayer (company or individual, by TaxPayerTypeID) to an asset (by AssetTypeID).</summary>
    public class MAP_TaxPayer_Asset
    {
        [Key]
        public int TPAID { get; set; }
        public int? TaxPayerID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        /// <summary>
        /// Building, Business, Land and Vehicle each have their own key column, so the same number
        /// can exist in several tables. AssetID is therefore read together with AssetTypeID.
        /// </summary>
        public int? AssetID { get; set; }
        public int? AssetTypeID { get; set; }
        /// <summary>
        /// Refers to TaxPayer_Roles, whose rows carry their own TaxPayerTypeID and AssetTypeID for
        /// the role to fit.
        /// </summary>
        public int? TaxPayerRoleID { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    /// <summary>
    /// A unit has no BuildingID of its own. It is tied to a building only through
    /// MAP_Building_BuildingUnit.
    /// </summary>
    public class Building_BuildingUnit
    {
        [Key]
        public int BuildingUnitID { get; set; }
        public string UnitNumber { get; set; }
        public int? UnitPurposeID { get; set; }
        public int? UnitFunctionID { get; set; }
        public int? UnitOccupancyID { get; set; }
        public int? SizeID { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    /// <summary>
    /// One row links one building and one unit. Nothing in the class stops a unit from being linked
    /// to several buildings.
    /// </summary>
    public class MAP_Building_BuildingUnit
    {
        [Key]
        public int BBUID { get; set; }
        public int? BuildingID { get; set; }
        public int? BuildingUnitID { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
