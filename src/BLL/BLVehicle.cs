/*
 * Searches vehicles for list and detail views. BL_GetVehicleList turns the filled fields of a
 * Vehicle into optional filters and left-joins each lookup table to get display names. It returns
 * rows sorted by VehicleRIN. BL_GetVehicleDetails runs the same search with an ID filter and keeps
 * the first row.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLVehicle
    {
        /// <summary>
        /// Each filter is skipped when its input holds its empty value. So a new Vehicle, with
        /// intStatus 0, VehicleID 0 and null texts, returns every vehicle.
        /// </summary>
        public IList<usp_GetVehicleList_Result> BL_GetVehicleList(Vehicle pObjVehicle)
        {
            // Null texts become "". The search texts are trimmed and lower-cased here, and the
            // columns are lower-cased in the query, so matching ignores case: " ab1 " matches a
            // RIN of "XAB12".
            string mStrRIN = (pObjVehicle.VehicleRIN ?? string.Empty).Trim().ToLower();
            string mStrRegNumber = (pObjVehicle.VehicleRegNumber ?? string.Empty).Trim().ToLower();
            string mStrDescription = (pObjVehicle.VehicleDescription ?? string.Empty).Trim().ToLower();
            // ToList runs the query inside this using block, because the context is disposed when
            // the block ends and a deferred query could no longer run.
            using (var _db = new WELVEBEXEntities())
            {
                // Only an intStatus equal to EnumList.Status.Active limits the rows to Active
                // true; any other value, including 0, returns inactive vehicles too. Each lookup
                // join uses DefaultIfEmpty, a left join, so a vehicle with a null or unmatched
                // lookup ID still appears with that name empty. The Active flags of the lookup
                // rows are not checked.
                return (from v in _db.Vehicles
                        where pObjVehicle.intStatus != (int)EnumList.Status.Active || v.Active == true
                        where pObjVehicle.VehicleID == 0 || v.VehicleID == pObjVehicle.VehicleID
                        where mStrRIN == "" || v.VehicleRIN.ToLower().Contains(mStrRIN)
                        where mStrRegNumber == "" || v.VehicleRegNumber.ToLower().Contains(mStrRegNumber)
                        where mStrDescription == "" || v.VehicleDescription.ToLower().Contains(mStrDescription)
                        from at in _db.Asset_Types.Where(t => t.AssetTypeID == v.AssetTypeID).DefaultIfEmpty()
                        from vt in _db.Vehicle_Types.Where(t => t.VehicleTypeID == v.VehicleTypeID).DefaultIfEmpty()
                        from vst in _db.Vehicle_SubTypes.Where(t => t.VehicleSubTypeID == v.VehicleSubTypeID).DefaultIfEmpty()
                        from lga in _db.LGA.Where(t => t.LGAID == v.LGAID).DefaultIfEmpty()
                        from vp in _db.Vehicle_Purpose.Where(t => t.VehiclePurposeID == v.VehiclePurposeID).DefaultIfEmpty()
                        from vf in _db.Vehicle_Function.Where(t => t.VehicleFunctionID == v.VehicleFunctionID).DefaultIfEmpty()
                        from vo in _db.Vehicle_Ownership.Where(t => t.VehicleOwnershipID == v.VehicleOwnershipID).DefaultIfEmpty()
                        orderby v.VehicleRIN
                        select new usp_GetVehicleList_Result()
                        {
                            // ActiveText reads "In Active" for both a false and a null Active.
                            VehicleID = v.VehicleID,
                            VehicleRIN = v.VehicleRIN,
                            VehicleRegNumber = v.VehicleRegNumber,
                            VIN = v.VIN,
                            AssetTypeName = at.AssetTypeName,
                            VehicleTypeName = vt.VehicleTypeName,
                            VehicleSubTypeName = vst.VehicleSubTypeName,
                            LGAName = lga.LGAName,
                            VehiclePurposeName = vp.VehiclePurposeName,
                            VehicleFunctionName = vf.VehicleFunctionName,
                            VehicleOwnershipName = vo.VehicleOwnershipName,
                            VehicleDescription = v.VehicleDescription,
                            Active = v.Active,
                            ActiveText = v.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public usp_GetVehicleList_Result BL_GetVehicleDetails(Vehicle pObjVehicle)
        {
            // An ID of 0 would lift the ID filter and yield the first vehicle of all, so IDs of 0
            // or less return null without a query.
            if (pObjVehicle.VehicleID <= 0)
            {
                return null;
            }
            // The other fields of pObjVehicle still filter. For example, an inactive vehicle with
            // intStatus set to Active gives null.
            return BL_GetVehicleList(pObjVehicle).FirstOrDefault();
        }
    }
}
