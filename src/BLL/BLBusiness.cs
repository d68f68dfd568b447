/*
 * Searches businesses for lists and detail views. The list query filters by ID, by status and by
 * case-insensitive substrings of RIN, name and address. It left-joins nine lookup tables for
 * display names and sorts by RIN. The details method runs the same query for one ID and takes the
 * first row.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLBusiness
    {
        public IList<usp_GetBusinessListNewTy_Result> BL_GetBusinessList(Business pObjBusiness)
        {
            // Null filters become empty strings, and all three are trimmed and lowercased; an
            // empty string switches its filter off.
            string mStrRIN = (pObjBusiness.BusinessRIN ?? string.Empty).Trim().ToLower();
            string mStrName = (pObjBusiness.BusinessName ?? string.Empty).Trim().ToLower();
            string mStrAddress = (pObjBusiness.BusinessAddress ?? string.Empty).Trim().ToLower();
            using (var _db = new WELVEBEXEntities())
            {
                return (from b in _db.Businesses
                        where pObjBusiness.intStatus != (int)EnumList.Status.Active || b.Active == true
                        where pObjBusiness.BusinessID == 0 || b.BusinessID == pObjBusiness.BusinessID
                        where mStrRIN == "" || b.BusinessRIN.ToLower().Contains(mStrRIN)
                        where mStrName == "" || b.BusinessName.ToLower().Contains(mStrName)
                        where mStrAddress == "" || b.BusinessAddress.ToLower().Contains(mStrAddress)
                        from at in _db.Asset_Types.Where(t => t.AssetTypeID == b.AssetTypeID).DefaultIfEmpty()
                        from bt in _db.Business_Types.Where(t => t.BusinessTypeID == b.BusinessTypeID).DefaultIfEmpty()
                        from lga in _db.LGA.Where(t => t.LGAID == b.LGAID).DefaultIfEmpty()
                        from bc in _db.Business_Category.Where(t => t.BusinessCategoryID == b.BusinessCategoryID).DefaultIfEmpty()
                        from bs in _db.Business_Sector.Where(t => t.BusinessSectorID == b.BusinessSectorID).DefaultIfEmpty()
                        from bss in _db.Business_SubSector.Where(t => t.BusinessSubSectorID == b.BusinessSubSectorID).DefaultIfEmpty()
                        from bst in _db.Business_Structure.Where(t => t.BusinessStructureID == b.BusinessStructureID).DefaultIfEmpty()
                        from bo in _db.Business_Operation.Where(t => t.BusinessOperationID == b.BusinessOperationID).DefaultIfEmpty()
                        from sz in _db.Size.Where(t => t.SizeID == b.SizeID).DefaultIfEmpty()
                        orderby b.BusinessRIN
                        select new usp_GetBusinessListNewTy_Result()
                        {
                            BusinessID = b.BusinessID,
                            BusinessRIN = b.BusinessRIN,
                            AssetTypeName = at.AssetTypeName,
                            BusinessTypeName = bt.BusinessTypeName,
                            BusinessName = b.BusinessName,
                            LGAName = lga.LGAName,
                            BusinessCategoryName = bc.BusinessCategoryName,
                            BusinessSectorName = bs.BusinessSectorName,
                            BusinessSubSectorName = bss.BusinessSubSectorName,
                            BusinessStructureName = bst.BusinessStructureName,
                            BusinessOperationName = bo.BusinessOperationName,
                            SizeName = sz.SizeName,
                            ContactName = b.ContactName,
                            BusinessAddress = b.BusinessAddress,
                            BusinessNumber = b.BusinessNumber,
                            Active = b.Active,
                            ActiveText = b.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public usp_GetBusinessListNewTy_Result BL_GetBusinessDetails(Business pObjBusiness)
        {
            // IDs of zero or below return null, because 0 would disable the ID filter; for a valid
            // ID, the text and status filters of the passed object still apply.
            if (pObjBusiness.BusinessID <= 0)
            {
                return null;
            }
            return BL_GetBusinessList(pObjBusiness).FirstOrDefault();
        }
    }
}
