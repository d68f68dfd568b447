/*
 * Searches buildings and lists a building's units. BL_GetBuildingList applies optional ID, status
 * and text filters, left-joins eight lookup tables for display names and sorts by RIN.
 * BL_GetBuildingDetails reuses it for one building. Unit numbers come from the building-to-unit
 * mapping, joined to unit rows and their lookup names.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLBuilding
    {
        public IList<usp_GetBuildingList_Result> BL_GetBuildingList(Building pObjBuilding)
        {
            // Text filters are trimmed and lowercased, with null treated as empty; an empty filter
            // is skipped by the "" checks below.
            string mStrRIN = (pObjBuilding.BuildingRIN ?? string.Empty).Trim().ToLower();
            string mStrName = (pObjBuilding.BuildingName ?? string.Empty).Trim().ToLower();
            string mStrStreet = (pObjBuilding.StreetName ?? string.Empty).Trim().ToLower();
            using (var _db = new WELVEBEXEntities())
            {
                return (from b in _db.Buildings
                        where pObjBuilding.intStatus != (int)EnumList.Status.Active || b.Active == true
                        where pObjBuilding.BuildingID == 0 || b.BuildingID == pObjBuilding.BuildingID
                        where mStrRIN == "" || b.BuildingRIN.ToLower().Contains(mStrRIN)
                        where mStrName == "" || b.BuildingName.ToLower().Contains(mStrName)
                        where mStrStreet == "" || b.StreetName.ToLower().Contains(mStrStreet)
                        from tw in _db.Town.Where(t => t.TownID == b.TownID).DefaultIfEmpty()
                        from lga in _db.LGA.Where(t => t.LGAID == b.LGAID).DefaultIfEmpty()
                        from wd in _db.Ward.Where(t => t.WardID == b.WardID).DefaultIfEmpty()
                        from at in _db.Asset_Types.Where(t => t.AssetTypeID == b.AssetTypeID).DefaultIfEmpty()
                        from bt in _db.Building_Types.Where(t => t.BuildingTypeID == b.BuildingTypeID).DefaultIfEmpty()
                        from bc in _db.Building_Completion.Where(t => t.BuildingCompletionID == b.BuildingCompletionID).DefaultIfEmpty()
                        from bp in _db.Building_Purpose.Where(t => t.BuildingPurposeID == b.BuildingPurposeID).DefaultIfEmpty()
                        from bo in _db.Building_Ownership.Where(t => t.BuildingOwnershipID == b.BuildingOwnershipID).DefaultIfEmpty()
                        orderby b.BuildingRIN
                        select new usp_GetBuildingList_Result()
                        {
                            BuildingID = b.BuildingID,
                            BuildingRIN = b.BuildingRIN,
                            BuildingTagNumber = b.BuildingTagNumber,
                            BuildingName = b.BuildingName,
                            BuildingNumber = b.BuildingNumber,
                            StreetName = b.StreetName,
                            OffStreetName = b.OffStreetName,
                            TownName = tw.TownName,
                            LGAName = lga.LGAName,
                            WardName = wd.WardName,
                            AssetTypeName = at.AssetTypeName,
                            BuildingTypeName = bt.BuildingTypeName,
                            BuildingCompletionName = bc.BuildingCompletionName,
                            BuildingPurposeName = bp.BuildingPurposeName,
                            NoOfUnits = b.NoOfUnits,
                            BuildingOwnershipName = bo.BuildingOwnershipName,
                            Latitude = b.Latitude,
                            Longitude = b.Longitude,
                            Active = b.Active,
                            ActiveText = b.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public usp_GetBuildingList_Result BL_GetBuildingDetails(Building pObjBuilding)
        {
            // IDs of zero or below return null, because 0 would switch off the ID filter and
            // return the first building by RIN. For a valid ID, the status and text filters of the
            // passed object still apply.
            if (pObjBuilding.BuildingID <= 0)
            {
                return null;
            }
            return BL_GetBuildingList(pObjBuilding).FirstOrDefault();
        }

        public IList<usp_GetBuildingUnitNumberList_Result> BL_GetBuildingUnitNumberList(MAP_Building_BuildingUnit pObjBuildingUnit)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Starts only from the mappings for the given BuildingID; the passed object's
                // other fields are not used, and unit status is not filtered.
                return (from m in _db.MAP_Building_BuildingUnit
                        where m.BuildingID == pObjBuildingUnit.BuildingID
                        join u in _db.Building_BuildingUnit on m.BuildingUnitID equals (int?)u.BuildingUnitID
                        from up in _db.Unit_Purpose.Where(t => t.UnitPurposeID == u.UnitPurposeID).DefaultIfEmpty()
                        from uf in _db.Unit_Function.Where(t => t.UnitFunctionID == u.UnitFunctionID).DefaultIfEmpty()
                        from uo in _db.Unit_Occupancy.Where(t => t.UnitOccupancyID == u.UnitOccupancyID).DefaultIfEmpty()
                        from sz in _db.Size.Where(t => t.SizeID == u.SizeID).DefaultIfEmpty()
                        orderby u.UnitNumber
                        select new usp_GetBuildingUnitNumberList_Result()
                        {
                            BuildingID = m.BuildingID,
                            BuildingUnitID = u.BuildingUnitID,
                            UnitNumber = u.UnitNumber,
                            UnitPurposeName = up.UnitPurposeName,
                            UnitFunctionName = uf.UnitFunctionName,
                            UnitOccupancyName = uo.UnitOccupancyName,
                            SizeName = sz.SizeName
                        }).ToList();
            }
        }
    }
}
