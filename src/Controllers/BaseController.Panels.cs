/*
 * Fills ViewBag with SelectLists for the panels' forms. Each lookup method loads its table's rows
 * as id, name and Active, narrowed by a parent id of the filter object when one is set.
 * UI_LookupList then keeps active rows plus included ids, sorts them by name and marks a selected
 * value. A parent id of 0 or null means no narrowing. The gender, marital status, nationality,
 * year and month lists are built directly, without these rules.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using WELVEBEX.BOL;
using WELVEBEX.Common;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>The dropdown helpers of the taxpayer panels (CorporatePanel, IndividualPanel).</summary>
    public partial class BaseController
    {
        /// <summary>A lookup row with its Active flag.</summary>
        private class LookupRow : DropDownListResult
        {
            /// <summary>
            /// Carries the Active flag next to id and text so that UI_LookupList can filter the
            /// rows after they are loaded; the SelectList itself reads only id and text.
            /// </summary>
            public bool? Active { get; set; }
        }

        /// <summary>The lookup's active rows (all rows when intStatus is not 1) plus the rows whose ids are in the include list.</summary>
        private SelectList UI_LookupList(IEnumerable<LookupRow> pLstRows, int pIntStatus, string pStrIncludeIds, int pIntSelectedValue = 0)
        {
            // A null or blank include string yields no ids, so only the status rule applies.
            int[] mArrIncludeIds = TrynParse.parseIntArray(pStrIncludeIds);
            // Example: rows 1 A (active), 2 B (inactive) and 3 C (Active null), with status 1 and
            // include "3", leave A and C sorted by text. B drops out because both null and false
            // fail Active == true.
            var lstRows = pLstRows.Where(t => pIntStatus != (int)EnumList.Status.Active || t.Active == true || mArrIncludeIds.Contains(t.id)).OrderBy(t => t.text).ToList();
            // Only a positive id is preselected; 0 leaves nothing selected, and an id that is not
            // among the kept rows also selects nothing.
            return new SelectList(lstRows, "id", "text", pIntSelectedValue > 0 ? (object)pIntSelectedValue : null);
        }

        public void UI_FillTaxOfficeDropDown(Tax_Offices pObjTaxOffice, bool pBlnAddAll = false)
        {
            // Only a null argument gets status 1; a passed object whose intStatus was never set
            // has 0, so inactive offices are listed too.
            pObjTaxOffice = pObjTaxOffice ?? new Tax_Offices() { intStatus = (int)EnumList.Status.Active };
            // Loads the whole table; the status and include rules then run in memory.
            var lstRows = _db.Tax_Offices.AsQueryable()
                .Select(t => new LookupRow() { id = t.TaxOfficeID, text = t.TaxOfficeName, Active = t.Active }).ToList();
            ViewBag.TaxOfficeList = UI_LookupList(lstRows, pObjTaxOffice.intStatus, pObjTaxOffice.IncludeTaxOfficeIds);
        }

        public void UI_FillTaxPayerTypeDropDown(TaxPayer_Types pObjTaxPayerType, int pIntSelectedValue = 0)
        {
            // Uses the same null default as tax offices; here the caller can also preselect a
            // type.
            pObjTaxPayerType = pObjTaxPayerType ?? new TaxPayer_Types() { intStatus = (int)EnumList.Status.Active };
            var lstRows = _db.TaxPayer_Types.AsQueryable()
                .Select(t => new LookupRow() { id = t.TaxPayerTypeID, text = t.TaxPayerTypeName, Active = t.Active }).ToList();
            ViewBag.TaxPayerTypeList = UI_LookupList(lstRows, pObjTaxPayerType.intStatus, pObjTaxPayerType.IncludeTaxPayerTypeIds, pIntSelectedValue);
        }

        public void UI_FillEconomicActivitiesDropDown(Economic_Activities pObjEconomicActivities)
        {
            // A filter TaxPayerTypeID of 0 or null lists the activities of every type. The
            // argument is read directly, so a null argument throws, unlike in the two methods
            // above.
            var lstRows = _db.Economic_Activities.AsQueryable()
                .Where(t => pObjEconomicActivities.TaxPayerTypeID.GetValueOrDefault() == 0 || t.TaxPayerTypeID == pObjEconomicActivities.TaxPayerTypeID)
                .Select(t => new LookupRow() { id = t.EconomicActivitiesID, text = t.EconomicActivitiesName, Active = t.Active }).ToList();
            ViewBag.EconomicActivitiesList = UI_LookupList(lstRows, pObjEconomicActivities.intStatus, pObjEconomicActivities.IncludeEconomicActivitiesIds);
        }

        public void UI_FillNotificationMethodDropDown(Notification_Method pObjNotificationMethod)
        {
            // No parent filter. As in every method below that has no null default, the argument
            // must not be null, because its intStatus is read.
            var lstRows = _db.Notification_Method.AsQueryable()
                .Select(t => new LookupRow() { id = t.NotificationMethodID, text = t.NotificationMethodName, Active = t.Active }).ToList();
            ViewBag.NotificationMethodList = UI_LookupList(lstRows, pObjNotificationMethod.intStatus, pObjNotificationMethod.IncludeNotificationMethodIds);
        }

        public void UI_FillTitleDropDown(Title pObjTitle)
        {
            // Titles are narrowed by gender when the filter has a GenderID; for example, GenderID
            // 2 keeps only titles whose GenderID is 2.
            var lstRows = _db.Title.AsQueryable()
                .Where(t => pObjTitle.GenderID.GetValueOrDefault() == 0 || t.GenderID == pObjTitle.GenderID)
                .Select(t => new LookupRow() { id = t.TitleID, text = t.TitleName, Active = t.Active }).ToList();
            ViewBag.TitleList = UI_LookupList(lstRows, pObjTitle.intStatus, pObjTitle.IncludeTitleIds);
        }

        public void UI_FillAssetTypeDropDown(Asset_Types pObjAssetType, int pIntSelectedValue = 0)
        {
            var lstRows = _db.Asset_Types.AsQueryable()
                .Select(t => new LookupRow() { id = t.AssetTypeID, text = t.AssetTypeName, Active = t.Active }).ToList();
            // Preselects pIntSelectedValue when it is positive, in the same way as the taxpayer
            // type list.
            ViewBag.AssetTypeList = UI_LookupList(lstRows, pObjAssetType.intStatus, pObjAssetType.IncludeAssetTypeIds, pIntSelectedValue);
        }

        public void UI_FillBusinessTypeDropDown(Business_Types pObjBusinessType)
        {
            // An unfiltered list of business types; only intStatus and the include ids decide
            // which rows show.
            var lstRows = _db.Business_Types.AsQueryable()
                .Select(t => new LookupRow() { id = t.BusinessTypeID, text = t.BusinessTypeName, Active = t.Active }).ToList();
            ViewBag.BusinessTypeList = UI_LookupList(lstRows, pObjBusinessType.intStatus, pObjBusinessType.IncludeBusinessTypeIds);
        }

        public void UI_FillBusinessCategoryDropDown(Business_Category pObjBusinessCategory)
        {
            // Categories of the filter's business type, or every category when no type is set.
            var lstRows = _db.Business_Category.AsQueryable()
                .Where(t => pObjBusinessCategory.BusinessTypeID.GetValueOrDefault() == 0 || t.BusinessTypeID == pObjBusinessCategory.BusinessTypeID)
                .Select(t => new LookupRow() { id = t.BusinessCategoryID, text = t.BusinessCategoryName, Active = t.Active }).ToList();
            ViewBag.BusinessCategoryList = UI_LookupList(lstRows, pObjBusinessCategory.intStatus, pObjBusinessCategory.IncludeBusinessCategoryIds);
        }

        public void UI_FillBusinessSectorDropDown(Business_Sector pObjBusinessSector)
        {
            // Both conditions apply together: BusinessTypeID 1 with BusinessCategoryID 0 keeps
            // every sector of type 1, while setting both keeps only the sectors that match both.
            var lstRows = _db.Business_Sector.AsQueryable()
                .Where(t => pObjBusinessSector.BusinessTypeID.GetValueOrDefault() == 0 || t.BusinessTypeID == pObjBusinessSector.BusinessTypeID)
                .Where(t => pObjBusinessSector.BusinessCategoryID.GetValueOrDefault() == 0 || t.BusinessCategoryID == pObjBusinessSector.BusinessCategoryID)
                .Select(t => new LookupRow() { id = t.BusinessSectorID, text = t.BusinessSectorName, Active = t.Active }).ToList();
            ViewBag.BusinessSectorList = UI_LookupList(lstRows, pObjBusinessSector.intStatus, pObjBusinessSector.IncludeBusinessSectorIds);
        }

        public void UI_FillBusinessSubSectorDropDown(Business_SubSector pObjBusinessSubSector)
        {
            // Sub-sectors of the given sector; no business type filter is applied here.
            var lstRows = _db.Business_SubSector.AsQueryable()
                .Where(t => pObjBusinessSubSector.BusinessSectorID.GetValueOrDefault() == 0 || t.BusinessSectorID == pObjBusinessSubSector.BusinessSectorID)
                .Select(t => new LookupRow() { id = t.BusinessSubSectorID, text = t.BusinessSubSectorName, Active = t.Active }).ToList();
            ViewBag.BusinessSubSectorList = UI_LookupList(lstRows, pObjBusinessSubSector.intStatus, pObjBusinessSubSector.IncludeBusinessSubSectorIds);
        }

        public void UI_FillBusinessStructureDropDown(Business_Structure pObjBusinessStructure)
        {
            // Structures of the filter's business type when one is set, otherwise all of them.
            var lstRows = _db.Business_Structure.AsQueryable()
                .Where(t => pObjBusinessStructure.BusinessTypeID.GetValueOrDefault() == 0 || t.BusinessTypeID == pObjBusinessStructure.BusinessTypeID)
                .Select(t => new LookupRow() { id = t.BusinessStructureID, text = t.BusinessStructureName, Active = t.Active }).ToList();
            ViewBag.BusinessStructureList = UI_LookupList(lstRows, pObjBusinessStructure.intStatus, pObjBusinessStructure.IncludeBusinessStructureIds);
        }

        public void UI_FillBusinessOperationDropDown(Business_Operation pObjBusinessOperation)
        {
            // Operations are narrowed by business type in the same way as structures.
            var lstRows = _db.Business_Operation.AsQueryable()
                .Where(t => pObjBusinessOperation.BusinessTypeID.GetValueOrDefault() == 0 || t.BusinessTypeID == pObjBusinessOperation.BusinessTypeID)
                .Select(t => new LookupRow() { id = t.BusinessOperationID, text = t.BusinessOperationName, Active = t.Active }).ToList();
            ViewBag.BusinessOperationList = UI_LookupList(lstRows, pObjBusinessOperation.intStatus, pObjBusinessOperation.IncludeBusinessOperationIds);
        }

        public void UI_FillLGADropDown(LGA pObjLGA)
        {
            // Every LGA row; only the status and include rules filter them.
            var lstRows = _db.LGA.AsQueryable()
                .Select(t => new LookupRow() { id = t.LGAID, text = t.LGAName, Active = t.Active }).ToList();
            ViewBag.LGAList = UI_LookupList(lstRows, pObjLGA.intStatus, pObjLGA.IncludeLGAIds);
        }

        public void UI_FillSizeDropDown(Size pObjSize)
        {
            // Sizes are loaded unfiltered; an inactive size can still be listed through
            // IncludeSizeIds.
            var lstRows = _db.Size.AsQueryable()
                .Select(t => new LookupRow() { id = t.SizeID, text = t.SizeName, Active = t.Active }).ToList();
            ViewBag.SizeList = UI_LookupList(lstRows, pObjSize.intStatus, pObjSize.IncludeSizeIds);
        }

        public void UI_FillTownDropDown(Town pObjTown)
        {
            // Towns are not narrowed by LGA or ward here; every row goes to the status rule.
            var lstRows = _db.Town.AsQueryable()
                .Select(t => new LookupRow() { id = t.TownID, text = t.TownName, Active = t.Active }).ToList();
            ViewBag.TownList = UI_LookupList(lstRows, pObjTown.intStatus, pObjTown.IncludeTownIds);
        }

        public void UI_FillWardDropDown(Ward pObjWard)
        {
            // Wards of the filter's LGA; an LGAID of 0 or null lists every ward.
            var lstRows = _db.Ward.AsQueryable()
                .Where(t => pObjWard.LGAID.GetValueOrDefault() == 0 || t.LGAID == pObjWard.LGAID)
                .Select(t => new LookupRow() { id = t.WardID, text = t.WardName, Active = t.Active }).ToList();
            ViewBag.WardList = UI_LookupList(lstRows, pObjWard.intStatus, pObjWard.IncludeWardIds);
        }

        public void UI_FillLandPurposeDropDown(Land_Purpose pObjLandPurpose)
        {
            // Land purposes, unfiltered; this list is the parent of the land function list below.
            var lstRows = _db.Land_Purpose.AsQueryable()
                .Select(t => new LookupRow() { id = t.LandPurposeID, text = t.LandPurposeName, Active = t.Active }).ToList();
            ViewBag.LandPurposeList = UI_LookupList(lstRows, pObjLandPurpose.intStatus, pObjLandPurpose.IncludeLandPurposeIds);
        }

        public void UI_FillLandFunctionDropDown(Land_Function pObjLandFunction)
        {
            // Functions of the chosen land purpose, or every function when none is set.
            var lstRows = _db.Land_Function.AsQueryable()
                .Where(t => pObjLandFunction.LandPurposeID.GetValueOrDefault() == 0 || t.LandPurposeID == pObjLandFunction.LandPurposeID)
                .Select(t => new LookupRow() { id = t.LandFunctionID, text = t.LandFunctionName, Active = t.Active }).ToList();
            ViewBag.LandFunctionList = UI_LookupList(lstRows, pObjLandFunction.intStatus, pObjLandFunction.IncludeLandFunctionIds);
        }

        public void UI_FillLandDevelopmentDropDown(Land_Development pObjLandDevelopment)
        {
            // Unfiltered; the rows are sorted by name in UI_LookupList, not in the query.
            var lstRows = _db.Land_Development.AsQueryable()
                .Select(t => new LookupRow() { id = t.LandDevelopmentID, text = t.LandDevelopmentName, Active = t.Active }).ToList();
            ViewBag.LandDevelopmentList = UI_LookupList(lstRows, pObjLandDevelopment.intStatus, pObjLandDevelopment.IncludeLandDevelopmentIds);
        }

        public void UI_FillLandOwnershipDropDown(Land_Ownership pObjLandOwnership)
        {
            // Land, vehicle and building ownership come from separate tables, each with its own
            // ids.
            var lstRows = _db.Land_Ownership.AsQueryable()
                .Select(t => new LookupRow() { id = t.LandOwnershipID, text = t.LandOwnershipName, Active = t.Active }).ToList();
            ViewBag.LandOwnershipList = UI_LookupList(lstRows, pObjLandOwnership.intStatus, pObjLandOwnership.IncludeLandOwnershipIds);
        }

        public void UI_FillLandStreetConditionDropDown(Land_StreetCondition pObjLandStreetCondition)
        {
            // Unfiltered; status and the include ids alone decide the rows.
            var lstRows = _db.Land_StreetCondition.AsQueryable()
                .Select(t => new LookupRow() { id = t.LandStreetConditionID, text = t.LandStreetConditionName, Active = t.Active }).ToList();
            ViewBag.LandStreetConditionList = UI_LookupList(lstRows, pObjLandStreetCondition.intStatus, pObjLandStreetCondition.IncludeLandStreetConditionIds);
        }

        public void UI_FillVehicleTypeDropDown(Vehicle_Types pObjVehicleType)
        {
            // Parent list of the vehicle sub-types.
            var lstRows = _db.Vehicle_Types.AsQueryable()
                .Select(t => new LookupRow() { id = t.VehicleTypeID, text = t.VehicleTypeName, Active = t.Active }).ToList();
            ViewBag.VehicleTypeList = UI_LookupList(lstRows, pObjVehicleType.intStatus, pObjVehicleType.IncludeVehicleTypeIds);
        }

        public void UI_FillVehicleSubTypeDropDown(Vehicle_SubTypes pObjVehicleSubType)
        {
            // Sub-types of the filter's vehicle type; a type id of 0 or null lists them all.
            var lstRows = _db.Vehicle_SubTypes.AsQueryable()
                .Where(t => pObjVehicleSubType.VehicleTypeID.GetValueOrDefault() == 0 || t.VehicleTypeID == pObjVehicleSubType.VehicleTypeID)
                .Select(t => new LookupRow() { id = t.VehicleSubTypeID, text = t.VehicleSubTypeName, Active = t.Active }).ToList();
            ViewBag.VehicleSubTypeList = UI_LookupList(lstRows, pObjVehicleSubType.intStatus, pObjVehicleSubType.IncludeVehicleSubTypeIds);
        }

        public void UI_FillVehiclePurposeDropDown(Vehicle_Purpose pObjVehiclePurpose)
        {
            // Parent list of the vehicle functions.
            var lstRows = _db.Vehicle_Purpose.AsQueryable()
                .Select(t => new LookupRow() { id = t.VehiclePurposeID, text = t.VehiclePurposeName, Active = t.Active }).ToList();
            ViewBag.VehiclePurposeList = UI_LookupList(lstRows, pObjVehiclePurpose.intStatus, pObjVehiclePurpose.IncludeVehiclePurposeIds);
        }

        public void UI_FillVehicleFunctionDropDown(Vehicle_Function pObjVehicleFunction)
        {
            // Functions of the chosen vehicle purpose, or every function when none is set.
            var lstRows = _db.Vehicle_Function.AsQueryable()
                .Where(t => pObjVehicleFunction.VehiclePurposeID.GetValueOrDefault() == 0 || t.VehiclePurposeID == pObjVehicleFunction.VehiclePurposeID)
                .Select(t => new LookupRow() { id = t.VehicleFunctionID, text = t.VehicleFunctionName, Active = t.Active }).ToList();
            ViewBag.VehicleFunctionList = UI_LookupList(lstRows, pObjVehicleFunction.intStatus, pObjVehicleFunction.IncludeVehicleFunctionIds);
        }

        public void UI_FillVehicleOwnershipDropDown(Vehicle_Ownership pObjVehicleOwnership)
        {
            // Vehicle ownership rows, unfiltered.
            var lstRows = _db.Vehicle_Ownership.AsQueryable()
                .Select(t => new LookupRow() { id = t.VehicleOwnershipID, text = t.VehicleOwnershipName, Active = t.Active }).ToList();
            ViewBag.VehicleOwnershipList = UI_LookupList(lstRows, pObjVehicleOwnership.intStatus, pObjVehicleOwnership.IncludeVehicleOwnershipIds);
        }

        public void UI_FillBuildingTypeDropDown(Building_Types pObjBuildingType)
        {
            // Building types, with no parent id to narrow them.
            var lstRows = _db.Building_Types.AsQueryable()
                .Select(t => new LookupRow() { id = t.BuildingTypeID, text = t.BuildingTypeName, Active = t.Active }).ToList();
            ViewBag.BuildingTypeList = UI_LookupList(lstRows, pObjBuildingType.intStatus, pObjBuildingType.IncludeBuildingTypeIds);
        }

        public void UI_FillBuildingCompletionDropDown(Building_Completion pObjBuildingCompletion)
        {
            // Building completion rows, unfiltered.
            var lstRows = _db.Building_Completion.AsQueryable()
                .Select(t => new LookupRow() { id = t.BuildingCompletionID, text = t.BuildingCompletionName, Active = t.Active }).ToList();
            ViewBag.BuildingCompletionList = UI_LookupList(lstRows, pObjBuildingCompletion.intStatus, pObjBuildingCompletion.IncludeBuildingCompletionIds);
        }

        public void UI_FillBuildingPurposeDropDown(Building_Purpose pObjBuildingPurpose)
        {
            // Building purpose rows; unit purposes come from their own table below.
            var lstRows = _db.Building_Purpose.AsQueryable()
                .Select(t => new LookupRow() { id = t.BuildingPurposeID, text = t.BuildingPurposeName, Active = t.Active }).ToList();
            ViewBag.BuildingPurposeList = UI_LookupList(lstRows, pObjBuildingPurpose.intStatus, pObjBuildingPurpose.IncludeBuildingPurposeIds);
        }

        public void UI_FillBuildingOwnershipDropDown(Building_Ownership pObjBuildingOwnership)
        {
            // Building ownership rows, unfiltered.
            var lstRows = _db.Building_Ownership.AsQueryable()
                .Select(t => new LookupRow() { id = t.BuildingOwnershipID, text = t.BuildingOwnershipName, Active = t.Active }).ToList();
            ViewBag.BuildingOwnershipList = UI_LookupList(lstRows, pObjBuildingOwnership.intStatus, pObjBuildingOwnership.IncludeBuildingOwnershipIds);
        }

        public void UI_FillUnitPurposeDropDown(Unit_Purpose pObjUnitPurpose)
        {
            // No include list is passed, so with status 1 an inactive unit purpose never shows,
            // even one that a unit already uses.
            var lstRows = _db.Unit_Purpose.AsQueryable()
                .Select(t => new LookupRow() { id = t.UnitPurposeID, text = t.UnitPurposeName, Active = t.Active }).ToList();
            ViewBag.UnitPurposeList = UI_LookupList(lstRows, pObjUnitPurpose.intStatus, null);
        }

        public void UI_FillUnitFunctionDropDown(Unit_Function pObjUnitFunction)
        {
            // Same rule as unit purposes: only intStatus decides which rows show.
            var lstRows = _db.Unit_Function.AsQueryable()
                .Select(t => new LookupRow() { id = t.UnitFunctionID, text = t.UnitFunctionName, Active = t.Active }).ToList();
            ViewBag.UnitFunctionList = UI_LookupList(lstRows, pObjUnitFunction.intStatus, null);
        }

        public void UI_FillUnitOccupancyDropDown(Unit_Occupancy pObjUnitOccupancy)
        {
            // Same rule again, with no parent filter.
            var lstRows = _db.Unit_Occupancy.AsQueryable()
                .Select(t => new LookupRow() { id = t.UnitOccupancyID, text = t.UnitOccupancyName, Active = t.Active }).ToList();
            ViewBag.UnitOccupancyList = UI_LookupList(lstRows, pObjUnitOccupancy.intStatus, null);
        }
        public void UI_FillTaxPayerRoleDropDown(TaxPayer_Roles pObjTaxPayerRole, int pIntSelectedValue = 0)
        {
            // The two parent filters apply together; for example, TaxPayerTypeID 2 with
            // AssetTypeID 0 keeps the active roles of type 2 for every asset type.
            var lstRows = _db.TaxPayer_Roles.Where(t => t.Active == true)
                .Where(t => pObjTaxPayerRole.TaxPayerTypeID.GetValueOrDefault() == 0 || t.TaxPayerTypeID == pObjTaxPayerRole.TaxPayerTypeID)
                .Where(t => pObjTaxPayerRole.AssetTypeID.GetValueOrDefault() == 0 || t.AssetTypeID == pObjTaxPayerRole.AssetTypeID)
                .Select(t => new LookupRow() { id = t.TaxPayerRoleID, text = t.TaxPayerRoleName, Active = t.Active }).ToList();
            // Inactive roles are already dropped in the query and status 1 is passed, so the
            // filter's intStatus has no effect here.
            ViewBag.TaxPayerRoleList = UI_LookupList(lstRows, (int)EnumList.Status.Active, null, pIntSelectedValue);
        }

        public void UI_FillGender()
        {
            // Active genders only, in database order, with nothing preselected; an inactive gender
            // cannot be added back.
            var lstRows = _db.Gender.Where(t => t.Active == true).Select(t => new DropDownListResult() { id = t.GenderID, text = t.GenderName }).ToList();
            ViewBag.GenderList = new SelectList(lstRows, "id", "text");
        }

        public void UI_FillMaritalStatus()
        {
            // Same active-only rule as genders, also unsorted.
            var lstRows = _db.MaritalStatus.Where(t => t.Active == true).Select(t => new DropDownListResult() { id = t.MaritalStatusID, text = t.MaritalStatusName }).ToList();
            ViewBag.MaritalStatusList = new SelectList(lstRows, "id", "text");
        }

        public void UI_FillNationality()
        {
            // Sorted by name inside the query itself, before the projection.
            var lstRows = _db.Nationality.Where(t => t.Active == true).OrderBy(t => t.NationalityName).Select(t => new DropDownListResult() { id = t.NationalityID, text = t.NationalityName }).ToList();
            ViewBag.NationalityList = new SelectList(lstRows, "id", "text");
        }

        public void UI_FillYearDropDown()
        {
            // The current year comes from the server clock through GetCurrentDateTime.
            int mIntYear = CommUtil.GetCurrentDateTime().Year;
            // Ten years counting down: year N gives N, N-1, ..., N-9, with N preselected; later
            // years are not offered.
            var lstYear = Enumerable.Range(0, 10).Select(t => new DropDownListResult() { id = mIntYear - t, text = (mIntYear - t).ToString() }).ToList();
            ViewBag.YearList = new SelectList(lstYear, "id", "text", mIntYear);
        }

        public void UI_FillMonthDropDown()
        {
            // Months 1 to 12 with invariant (English) names, e.g. 3 is March; the current month is
            // preselected.
            var lstMonth = Enumerable.Range(1, 12).Select(t => new DropDownListResult() { id = t, text = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(t) }).ToList();
            ViewBag.MonthList = new SelectList(lstMonth, "id", "text", CommUtil.GetCurrentDateTime().Month);
        }
    }
}
