/*
 * Reads profiles and the taxpayers and assets mapped to them; every method opens its own context
 * and returns detached result objects. BL_GetProfileData and BL_GetProfileDetails share one status
 * rule: when IntStatus is the Active value only active profiles are kept, and any other value
 * keeps all profiles. The taxpayer and asset lookups run one query per taxpayer or asset type and
 * merge the lists in memory. Asset rows then get their type names and a count of active taxpayer
 * links, filled in from two further queries.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLProfile
    {
        #region List/Details
        public IList<usp_GetProfileData_Result> BL_GetProfileData(Profile pObjProfile)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // A null description becomes the empty string. An exact search then matches only
                // profiles with an empty description, and a LikeKeyword search with empty text
                // matches every profile whose description is not null.
                string mStrDescription = pObjProfile.ProfileDescription ?? string.Empty;
                var qryProfile = _db.Profiles.Where(t => pObjProfile.IntStatus != (int)EnumList.Status.Active || t.Active == true);

                // IntSearchType 1 lists the profiles whose description equals the text, LikeKeyword those whose description contains it
                if (pObjProfile.IntSearchType == (int)EnumList.SearchType.LikeKeyword)
                {
                    qryProfile = qryProfile.Where(t => t.ProfileDescription.Contains(mStrDescription));
                }
                else
                {
                    qryProfile = qryProfile.Where(t => t.ProfileDescription == mStrDescription);
                }

                // The count is a correlated subquery over every mapping row of the profile, with
                // no Active filter on the mapping.
                return qryProfile.OrderBy(t => t.ProfileID).Select(t => new usp_GetProfileData_Result
                {
                    ProfileID = t.ProfileID,
                    ProfileReferenceNo = t.ProfileReferenceNo,
                    ProfileDescription = t.ProfileDescription,
                    TaxPayerCount = _db.MAP_Profile_TaxPayer.Count(m => m.ProfileID == t.ProfileID)
                }).ToList();
            }
        }

        public usp_GetProfileList_Result BL_GetProfileDetails(Profile pObjProfile)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Returns null when no profile has that ID, or when the status rule filters out an
                // inactive one. ActiveText is "In Active" both for false and for null.
                return _db.Profiles.Where(t => t.ProfileID == pObjProfile.ProfileID && (pObjProfile.IntStatus != (int)EnumList.Status.Active || t.Active == true))
                    .Select(t => new usp_GetProfileList_Result
                    {
                        ProfileID = t.ProfileID,
                        ProfileReferenceNo = t.ProfileReferenceNo,
                        ProfileDescription = t.ProfileDescription,
                        Active = t.Active,
                        ActiveText = t.Active == true ? "Active" : "In Active"
                    }).FirstOrDefault();
            }
        }
        #endregion

        #region TaxPayer/Asset
        public IList<usp_GetProfileTaxPayerData_Result> BL_GetProfileTaxPayerData(Profile pObjProfile)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The inner joins drop any mapping whose company or taxpayer type row is missing,
                // so the result can be shorter than the profile's mapping count.
                var lstCompany = (from map in _db.MAP_Profile_TaxPayer
                                  join cmp in _db.Companies on map.TaxPayerID equals cmp.CompanyID
                                  join tpt in _db.TaxPayer_Types on map.TaxPayerTypeID equals tpt.TaxPayerTypeID
                                  where map.ProfileID == pObjProfile.ProfileID && map.TaxPayerTypeID == (int)EnumList.TaxPayerType.Company
                                  select new usp_GetProfileTaxPayerData_Result { TaxPayerID = cmp.CompanyID, TaxPayerTypeID = map.TaxPayerTypeID, TaxPayerTypeName = tpt.TaxPayerTypeName, TaxPayerName = cmp.CompanyName, TaxPayerRIN = cmp.CompanyRIN, MobileNumber = cmp.MobileNumber1, ContactAddress = cmp.ContactAddress }).ToList();

                // Same shape as the company query, but the display name is built from first and
                // last name joined by a space.
                var lstIndividual = (from map in _db.MAP_Profile_TaxPayer
                                     join ind in _db.Individuals on map.TaxPayerID equals ind.IndividualID
                                     join tpt in _db.TaxPayer_Types on map.TaxPayerTypeID equals tpt.TaxPayerTypeID
                                     where map.ProfileID == pObjProfile.ProfileID && map.TaxPayerTypeID == (int)EnumList.TaxPayerType.Individual
                                     select new usp_GetProfileTaxPayerData_Result { TaxPayerID = ind.IndividualID, TaxPayerTypeID = map.TaxPayerTypeID, TaxPayerTypeName = tpt.TaxPayerTypeName, TaxPayerName = ind.FirstName + " " + ind.LastName, TaxPayerRIN = ind.IndividualRIN, MobileNumber = ind.MobileNumber1, ContactAddress = ind.ContactAddress }).ToList();

                // Companies come first and individuals after them, and neither list is sorted.
                return lstCompany.Concat(lstIndividual).ToList();
            }
        }

        public IList<usp_GetProfileAssetData_Result> BL_GetProfileAssetData(Profile pObjProfile)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // qryMap is still a query, so each of the four uses below runs as a separate
                // database query filtered by asset type.
                var qryMap = _db.MAP_Profile_Asset.Where(t => t.ProfileID == pObjProfile.ProfileID);

                var lstAsset = (from map in qryMap.Where(t => t.AssetTypeID == (int)EnumList.AssetType.Building)
                                join bld in _db.Buildings on map.AssetID equals bld.BuildingID
                                select new usp_GetProfileAssetData_Result { AssetID = map.AssetID, AssetTypeID = map.AssetTypeID, AssetName = bld.BuildingName, AssetRIN = bld.BuildingRIN }).ToList();
                lstAsset.AddRange(from map in qryMap.Where(t => t.AssetTypeID == (int)EnumList.AssetType.Vehicle)
                                  join vhc in _db.Vehicles on map.AssetID equals vhc.VehicleID
                                  select new usp_GetProfileAssetData_Result { AssetID = map.AssetID, AssetTypeID = map.AssetTypeID, AssetName = vhc.VehicleRegNumber, AssetRIN = vhc.VehicleRIN });
                lstAsset.AddRange(from map in qryMap.Where(t => t.AssetTypeID == (int)EnumList.AssetType.Business)
                                  join bus in _db.Businesses on map.AssetID equals bus.BusinessID
                                  select new usp_GetProfileAssetData_Result { AssetID = map.AssetID, AssetTypeID = map.AssetTypeID, AssetName = bus.BusinessName, AssetRIN = bus.BusinessRIN });
                lstAsset.AddRange(from map in qryMap.Where(t => t.AssetTypeID == (int)EnumList.AssetType.Land)
                                  join lnd in _db.Lands on map.AssetID equals lnd.LandID
                                  select new usp_GetProfileAssetData_Result { AssetID = map.AssetID, AssetTypeID = map.AssetTypeID, AssetName = lnd.PlotNumber, AssetRIN = lnd.LandRIN });

                // asset type names, and the count of active taxpayers each asset is linked to
                var lstAssetType = _db.Asset_Types.ToList();
                // The cast to int? lets the list be matched against the AssetID column in the
                // Contains below, and Distinct trims repeated IDs from the IN list.
                var lstAssetID = lstAsset.Select(t => (int?)t.AssetID).Distinct().ToList();
                // Links are fetched by asset ID alone, so a building and a vehicle can share an
                // ID. The loop below therefore also matches on type: with building 7 and vehicle
                // 7, a link (7, Vehicle) counts only for the vehicle.
                var lstLink = _db.MAP_TaxPayer_Asset.Where(t => t.Active == true && lstAssetID.Contains(t.AssetID)).Select(t => new { t.AssetID, t.AssetTypeID }).ToList();
                foreach (var mObjAsset in lstAsset)
                {
                    // AssetTypeName stays null when the type ID has no row in Asset_Types.
                    mObjAsset.AssetTypeName = lstAssetType.Where(t => t.AssetTypeID == mObjAsset.AssetTypeID).Select(t => t.AssetTypeName).FirstOrDefault();
                    mObjAsset.TaxPayerCount = lstLink.Count(t => t.AssetID == mObjAsset.AssetID && t.AssetTypeID == mObjAsset.AssetTypeID);
                }
                return lstAsset;
            }
        }
        #endregion
    }
}
