/*
 * Reads taxpayer–asset links, assessment rule lines and the per-type asset lists of a taxpayer.
 * Static helpers resolve a taxpayer (a company or an individual) or an asset (by asset type) to
 * its RIN and name. When nothing matches, they return an empty object instead of null. The list
 * methods first materialize their main query, then call these helpers row by row on the same open
 * context. Each public method opens its own context and returns a fully loaded list before that
 * context is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLTaxPayerAsset
    {
        #region TaxPayer and Asset names
        /// <summary>RIN, name and mobile number of a company or an individual.</summary>
        internal static TaxPayerInfo GetTaxPayerInfo(WELVEBEXEntities _db, int? pIntTaxPayerTypeID, int? pIntTaxPayerID)
        {
            // Only the source that matches the type id queries the database, and the other one is
            // an empty sequence. An unknown type, a null id or a missing row therefore yields a
            // new TaxPayerInfo with no values rather than null.
            return GetTaxPayers(pIntTaxPayerTypeID == (int)EnumList.TaxPayerType.Company ? _db.Companies.Where(t => t.CompanyID == pIntTaxPayerID) : Enumerable.Empty<Company>(),
                pIntTaxPayerTypeID == (int)EnumList.TaxPayerType.Individual ? _db.Individuals.Where(t => t.IndividualID == pIntTaxPayerID) : Enumerable.Empty<Individual>()).FirstOrDefault() ?? new TaxPayerInfo();
        }

        /// <summary>The companies and individuals as taxpayer rows: type, id, RIN, name, mobile number, address, TIN and tax office.</summary>
        internal static List<TaxPayerInfo> GetTaxPayers(IEnumerable<Company> pLstCompany, IEnumerable<Individual> pLstIndividual)
        {
            // The parameters are IEnumerable, so these Select calls map the loaded entities in
            // memory. Companies come first in the result, followed by individuals.
            var lstTaxPayer = pLstCompany.Select(t => new TaxPayerInfo() { TaxPayerTypeID = (int)EnumList.TaxPayerType.Company, TaxPayerID = t.CompanyID, TaxPayerRIN = t.CompanyRIN, TaxPayerName = t.CompanyName, TaxPayerMobile = t.MobileNumber1, ContactAddress = t.ContactAddress, TaxPayerTIN = t.TIN, TaxOfficeID = t.TaxOfficeID }).ToList();
            // The individual's name is the first and last name joined by a space, for example
            // "Ada" and "Obi" give "Ada Obi". A null part becomes empty under C# concatenation, so
            // a missing first name gives " Obi".
            lstTaxPayer.AddRange(pLstIndividual.Select(t => new TaxPayerInfo() { TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual, TaxPayerID = t.IndividualID, TaxPayerRIN = t.IndividualRIN, TaxPayerName = t.FirstName + " " + t.LastName, TaxPayerMobile = t.MobileNumber1, ContactAddress = t.ContactAddress, TaxPayerTIN = t.TIN, TaxOfficeID = t.TaxOfficeID }));
            return lstTaxPayer;
        }

        /// <summary>RIN and name of a building, vehicle, business or land.</summary>
        internal static AssetInfo GetAssetInfo(WELVEBEXEntities _db, int? pIntAssetTypeID, int? pIntAssetID)
        {
            AssetInfo mObjAsset = null;
            // A type that matches no case, including a null type, leaves mObjAsset null. Vehicles
            // use the registration number as their name, and land uses the plot number.
            switch (pIntAssetTypeID.GetValueOrDefault())
            {
                case (int)EnumList.AssetType.Building:
                    mObjAsset = _db.Buildings.Where(t => t.BuildingID == pIntAssetID).Select(t => new AssetInfo() { AssetRIN = t.BuildingRIN, AssetName = t.BuildingName }).FirstOrDefault();
                    break;
                case (int)EnumList.AssetType.Vehicle:
                    mObjAsset = _db.Vehicles.Where(t => t.VehicleID == pIntAssetID).Select(t => new AssetInfo() { AssetRIN = t.VehicleRIN, AssetName = t.VehicleRegNumber }).FirstOrDefault();
                    break;
                case (int)EnumList.AssetType.Business:
                    mObjAsset = _db.Businesses.Where(t => t.BusinessID == pIntAssetID).Select(t => new AssetInfo() { AssetRIN = t.BusinessRIN, AssetName = t.BusinessName }).FirstOrDefault();
                    break;
                case (int)EnumList.AssetType.Land:
                    mObjAsset = _db.Lands.Where(t => t.LandID == pIntAssetID).Select(t => new AssetInfo() { AssetRIN = t.LandRIN, AssetName = t.PlotNumber }).FirstOrDefault();
                    break;
            }
            // Never returns null, so callers can read AssetRIN and AssetName without checking.
            return mObjAsset ?? new AssetInfo();
        }
        #endregion

        /// <summary>
        /// Each filter field that is null or 0 is ignored, so an empty argument lists every
        /// mapping. Rows are ordered by asset type and then TPAID. Lookup names come from left
        /// joins, so they are null when the lookup row is missing.
        /// </summary>
        public IList<usp_GetTaxPayerAssetList_Result> BL_GetTaxPayerAssetList(MAP_TaxPayer_Asset pObjTaxPayerAsset)
        {
            using (var _db = new WELVEBEXEntities())
            {
                var lstAsset = (from m in _db.MAP_TaxPayer_Asset
                                where pObjTaxPayerAsset.TaxPayerID.GetValueOrDefault() == 0 || m.TaxPayerID == pObjTaxPayerAsset.TaxPayerID
                                where pObjTaxPayerAsset.TaxPayerTypeID.GetValueOrDefault() == 0 || m.TaxPayerTypeID == pObjTaxPayerAsset.TaxPayerTypeID
                                where pObjTaxPayerAsset.AssetID.GetValueOrDefault() == 0 || m.AssetID == pObjTaxPayerAsset.AssetID
                                where pObjTaxPayerAsset.AssetTypeID.GetValueOrDefault() == 0 || m.AssetTypeID == pObjTaxPayerAsset.AssetTypeID
                                from at in _db.Asset_Types.Where(t => t.AssetTypeID == m.AssetTypeID).DefaultIfEmpty()
                                from tpt in _db.TaxPayer_Types.Where(t => t.TaxPayerTypeID == m.TaxPayerTypeID).DefaultIfEmpty()
                                from tpr in _db.TaxPayer_Roles.Where(t => t.TaxPayerRoleID == m.TaxPayerRoleID).DefaultIfEmpty()
                                orderby m.AssetTypeID, m.TPAID
                                select new usp_GetTaxPayerAssetList_Result()
                                {
                                    TaxPayerID = m.TaxPayerID,
                                    TaxPayerTypeID = m.TaxPayerTypeID,
                                    TaxPayerTypeName = tpt.TaxPayerTypeName,
                                    AssetID = m.AssetID,
                                    AssetTypeID = m.AssetTypeID,
                                    AssetTypeName = at.AssetTypeName,
                                    TaxPayerRoleID = m.TaxPayerRoleID,
                                    TaxPayerRoleName = tpr.TaxPayerRoleName,
                                    Active = m.Active
                                }).ToList();
                // Names are filled in after ToList, inside the using, with two more queries per
                // row: one for the taxpayer and one for the asset. A row with no matching taxpayer
                // or asset gets null RIN and name.
                foreach (var mObjAsset in lstAsset)
                {
                    TaxPayerInfo mObjTaxPayer = GetTaxPayerInfo(_db, mObjAsset.TaxPayerTypeID, mObjAsset.TaxPayerID);
                    mObjAsset.TaxPayerRIN = mObjTaxPayer.TaxPayerRIN;
                    mObjAsset.TaxPayerName = mObjTaxPayer.TaxPayerName;
                    AssetInfo mObjAssetInfo = GetAssetInfo(_db, mObjAsset.AssetTypeID, mObjAsset.AssetID);
                    mObjAsset.AssetRIN = mObjAssetInfo.AssetRIN;
                    mObjAsset.AssetName = mObjAssetInfo.AssetName;
                }
                return lstAsset;
            }
        }

        public IList<usp_GetAssessmentRuleInformation_Result> BL_GetTaxPayerAssessmentRuleInformation(int pIntTaxPayerTypeID, int pIntTaxPayerID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The inner join drops assessments that have no rule mapping, and the left joins
                // keep lines whose rule or asset type is missing. The cast to long? lets the
                // assessment id match the mapping's nullable key. The anonymous projection is
                // loaded first because GetAssetInfo cannot be translated into the database query.
                var lstRule = (from a in _db.Assessments
                               where a.TaxPayerID == pIntTaxPayerID && a.TaxPayerTypeID == pIntTaxPayerTypeID
                               join m in _db.MAP_Assessment_AssessmentRule on (long?)a.AssessmentID equals m.AssessmentID
                               from r in _db.Assessment_Rules.Where(t => t.AssessmentRuleID == m.AssessmentRuleID).DefaultIfEmpty()
                               from at in _db.Asset_Types.Where(t => t.AssetTypeID == m.AssetTypeID).DefaultIfEmpty()
                               orderby a.AssessmentID, m.AARID
                               select new { a.AssessmentID, a.AssessmentRefNo, m.AssetTypeID, m.AssetID, at.AssetTypeName, r.AssessmentRuleName, m.TaxYear, m.AssessmentRuleAmount }).ToList();
                // Runs in memory while the context is still open, issuing one asset query per rule
                // line, in the order set by assessment and then AARID.
                return lstRule.Select(t => new usp_GetAssessmentRuleInformation_Result()
                {
                    AssessmentID = t.AssessmentID,
                    AssessmentRefNo = t.AssessmentRefNo,
                    AssetTypeName = t.AssetTypeName,
                    AssetRIN = GetAssetInfo(_db, t.AssetTypeID, t.AssetID).AssetRIN,
                    AssessmentRuleName = t.AssessmentRuleName,
                    TaxYear = t.TaxYear,
                    AssessmentRuleAmount = t.AssessmentRuleAmount
                }).ToList();
            }
        }

        #region TaxPayer's Assets
        /// <summary>
        /// Business mappings of one taxpayer, matched on both id and type. The inner join drops
        /// mappings whose asset id has no business row, and the business type and role are
        /// left-joined. A null TaxPayerID or TaxPayerTypeID on the argument matches no rows.
        /// </summary>
        public IList<usp_GetTaxPayerBusinessList_Result> BL_GetTaxPayerBusinessList(MAP_TaxPayer_Asset pObjTaxPayerAsset)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return (from m in _db.MAP_TaxPayer_Asset
                        where m.TaxPayerID == pObjTaxPayerAsset.TaxPayerID && m.TaxPayerTypeID == pObjTaxPayerAsset.TaxPayerTypeID && m.AssetTypeID == (int)EnumList.AssetType.Business
                        join b in _db.Businesses on m.AssetID equals (int?)b.BusinessID
                        from bt in _db.Business_Types.Where(t => t.BusinessTypeID == b.BusinessTypeID).DefaultIfEmpty()
                        from tpr in _db.TaxPayer_Roles.Where(t => t.TaxPayerRoleID == m.TaxPayerRoleID).DefaultIfEmpty()
                        orderby b.BusinessRIN
                        select new usp_GetTaxPayerBusinessList_Result()
                        {
                            BusinessID = b.BusinessID,
                            BusinessRIN = b.BusinessRIN,
                            BusinessName = b.BusinessName,
                            BusinessTypeName = bt.BusinessTypeName,
                            BusinessAddress = b.BusinessAddress,
                            TaxPayerRoleName = tpr.TaxPayerRoleName,
                            ActiveText = b.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public IList<usp_GetTaxPayerBuildingList_Result> BL_GetTaxPayerBuildingList(MAP_TaxPayer_Asset pObjTaxPayerAsset)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Same pattern as the business list, restricted to building mappings and ordered
                // by building RIN, with only the taxpayer role left-joined.
                return (from m in _db.MAP_TaxPayer_Asset
                        where m.TaxPayerID == pObjTaxPayerAsset.TaxPayerID && m.TaxPayerTypeID == pObjTaxPayerAsset.TaxPayerTypeID && m.AssetTypeID == (int)EnumList.AssetType.Building
                        join b in _db.Buildings on m.AssetID equals (int?)b.BuildingID
                        from tpr in _db.TaxPayer_Roles.Where(t => t.TaxPayerRoleID == m.TaxPayerRoleID).DefaultIfEmpty()
                        orderby b.BuildingRIN
                        select new usp_GetTaxPayerBuildingList_Result()
                        {
                            BuildingID = b.BuildingID,
                            BuildingRIN = b.BuildingRIN,
                            BuildingName = b.BuildingName,
                            BuildingNumber = b.BuildingNumber,
                            StreetName = b.StreetName,
                            TaxPayerRoleName = tpr.TaxPayerRoleName,
                            ActiveText = b.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public IList<usp_GetTaxPayerLandList_Result> BL_GetTaxPayerLandList(MAP_TaxPayer_Asset pObjTaxPayerAsset)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Same pattern, restricted to land mappings and ordered by land RIN, with the role
                // left-joined.
                return (from m in _db.MAP_TaxPayer_Asset
                        where m.TaxPayerID == pObjTaxPayerAsset.TaxPayerID && m.TaxPayerTypeID == pObjTaxPayerAsset.TaxPayerTypeID && m.AssetTypeID == (int)EnumList.AssetType.Land
                        join l in _db.Lands on m.AssetID equals (int?)l.LandID
                        from tpr in _db.TaxPayer_Roles.Where(t => t.TaxPayerRoleID == m.TaxPayerRoleID).DefaultIfEmpty()
                        orderby l.LandRIN
                        select new usp_GetTaxPayerLandList_Result()
                        {
                            LandID = l.LandID,
                            LandRIN = l.LandRIN,
                            PlotNumber = l.PlotNumber,
                            StreetName = l.StreetName,
                            LandOccupier = l.LandOccupier,
                            TaxPayerRoleName = tpr.TaxPayerRoleName,
                            ActiveText = l.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public IList<usp_GetTaxPayerVehicleList_Result> BL_GetTaxPayerVehicleList(MAP_TaxPayer_Asset pObjTaxPayerAsset)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Same pattern, restricted to vehicle mappings and ordered by vehicle RIN. As in
                // the other lists, mappings without a vehicle row are dropped.
                return (from m in _db.MAP_TaxPayer_Asset
                        where m.TaxPayerID == pObjTaxPayerAsset.TaxPayerID && m.TaxPayerTypeID == pObjTaxPayerAsset.TaxPayerTypeID && m.AssetTypeID == (int)EnumList.AssetType.Vehicle
                        join v in _db.Vehicles on m.AssetID equals (int?)v.VehicleID
                        from tpr in _db.TaxPayer_Roles.Where(t => t.TaxPayerRoleID == m.TaxPayerRoleID).DefaultIfEmpty()
                        orderby v.VehicleRIN
                        select new usp_GetTaxPayerVehicleList_Result()
                        {
                            VehicleID = v.VehicleID,
                            VehicleRIN = v.VehicleRIN,
                            VehicleRegNumber = v.VehicleRegNumber,
                            VehicleDescription = v.VehicleDescription,
                            TaxPayerRoleName = tpr.TaxPayerRoleName,
                            ActiveText = v.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }
        #endregion
    }
}
