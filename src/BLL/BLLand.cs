/*
 * Lists land assets with their lookup names, and returns one land by ID through the same query.
 * The list can be narrowed by active status, by ID, and by case-insensitive partial matches on the
 * RIN, plot number and occupier. The query runs on a new WELVEBEXEntities context and is
 * materialised before that context is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLLand
    {
        public IList<usp_GetLandList_Result> BL_GetLandList(Land pObjLand)
        {
            // Each text filter is trimmed and lower-cased once, outside the query. A null or blank
            // filter becomes an empty string, which the query treats as "no filter".
            string mStrRIN = (pObjLand.LandRIN ?? string.Empty).Trim().ToLower();
            string mStrPlot = (pObjLand.PlotNumber ?? string.Empty).Trim().ToLower();
            string mStrOccupier = (pObjLand.LandOccupier ?? string.Empty).Trim().ToLower();
            using (var _db = new WELVEBEXEntities())
            {
                // Both sides are lower-cased before Contains, so matching ignores case and looks
                // for a substring. For example, a RIN filter of " AB12 " becomes "ab12" and
                // matches a stored "LND-AB123". The status and ID filters follow the same rules as
                // the individual list. Lookups are left joins, so a missing town, ward or other
                // lookup row gives a null name. Rows are ordered by LandRIN.
                return (from l in _db.Lands
                        where pObjLand.intStatus != (int)EnumList.Status.Active || l.Active == true
                        where pObjLand.LandID == 0 || l.LandID == pObjLand.LandID
                        where mStrRIN == "" || l.LandRIN.ToLower().Contains(mStrRIN)
                        where mStrPlot == "" || l.PlotNumber.ToLower().Contains(mStrPlot)
                        where mStrOccupier == "" || l.LandOccupier.ToLower().Contains(mStrOccupier)
                        from tw in _db.Town.Where(t => t.TownID == l.TownID).DefaultIfEmpty()
                        from lga in _db.LGA.Where(t => t.LGAID == l.LGAID).DefaultIfEmpty()
                        from wd in _db.Ward.Where(t => t.WardID == l.WardID).DefaultIfEmpty()
                        from at in _db.Asset_Types.Where(t => t.AssetTypeID == l.AssetTypeID).DefaultIfEmpty()
                        from lp in _db.Land_Purpose.Where(t => t.LandPurposeID == l.LandPurposeID).DefaultIfEmpty()
                        from lf in _db.Land_Function.Where(t => t.LandFunctionID == l.LandFunctionID).DefaultIfEmpty()
                        from lo in _db.Land_Ownership.Where(t => t.LandOwnershipID == l.LandOwnershipID).DefaultIfEmpty()
                        from ld in _db.Land_Development.Where(t => t.LandDevelopmentID == l.LandDevelopmentID).DefaultIfEmpty()
                        from lsc in _db.Land_StreetCondition.Where(t => t.LandStreetConditionID == l.LandStreetConditionID).DefaultIfEmpty()
                        orderby l.LandRIN
                        select new usp_GetLandList_Result()
                        {
                            // ActiveText, further down, is "In Active" for a false or null Active.
                            LandID = l.LandID,
                            LandRIN = l.LandRIN,
                            PlotNumber = l.PlotNumber,
                            StreetName = l.StreetName,
                            TownName = tw.TownName,
                            LGAName = lga.LGAName,
                            WardName = wd.WardName,
                            AssetTypeName = at.AssetTypeName,
                            LandSize_Length = l.LandSize_Length,
                            LandSize_Width = l.LandSize_Width,
                            C_OF_O_Ref = l.C_OF_O_Ref,
                            LandPurposeName = lp.LandPurposeName,
                            LandFunctionName = lf.LandFunctionName,
                            LandOwnershipName = lo.LandOwnershipName,
                            LandDevelopmentName = ld.LandDevelopmentName,
                            Latitude = l.Latitude,
                            Longitude = l.Longitude,
                            ValueOfLand = l.ValueOfLand,
                            LandStreetConditionName = lsc.LandStreetConditionName,
                            Neighborhood = l.Neighborhood,
                            LandOccupier = l.LandOccupier,
                            Active = l.Active,
                            ActiveText = l.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public usp_GetLandList_Result BL_GetLandDetails(Land pObjLand)
        {
            // A LandID of 0 would switch off the ID filter and list every land, so IDs of 0 or
            // less return null instead.
            if (pObjLand.LandID <= 0)
            {
                return null;
            }
            // The result is null when no land matches, or when the land is inactive and only
            // active rows were requested.
            return BL_GetLandList(pObjLand).FirstOrDefault();
        }
    }
}
