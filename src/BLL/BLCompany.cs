/*
 * Lists companies and saves them. The list query filters by ID and status, left-joins tax office,
 * taxpayer type, economic activity and notification method names, and sorts by company name; the
 * details method reuses it for one ID. BL_InsertUpdateCompany chooses insert or update from
 * CompanyID. It returns the saved entity, a message and the outcome in a FuncResponse, capturing
 * any exception instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLCompany
    {
        #region List/Details
        public IList<usp_GetCompanyList_Result> BL_GetCompanyList(Company pObjCompany)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return (from c in _db.Companies
                        where pObjCompany.intStatus != (int)EnumList.Status.Active || c.Active == true
                        where pObjCompany.CompanyID == 0 || c.CompanyID == pObjCompany.CompanyID
                        from tof in _db.Tax_Offices.Where(t => t.TaxOfficeID == c.TaxOfficeID).DefaultIfEmpty()
                        from tpt in _db.TaxPayer_Types.Where(t => t.TaxPayerTypeID == c.TaxPayerTypeID).DefaultIfEmpty()
                        from ea in _db.Economic_Activities.Where(t => t.EconomicActivitiesID == c.EconomicActivitiesID).DefaultIfEmpty()
                        from nm in _db.Notification_Method.Where(t => t.NotificationMethodID == c.NotificationMethodID).DefaultIfEmpty()
                        orderby c.CompanyName
                        select new usp_GetCompanyList_Result()
                        {
                            CompanyID = c.CompanyID,
                            CompanyRIN = c.CompanyRIN,
                            CompanyName = c.CompanyName,
                            TIN = c.TIN,
                            MobileNumber1 = c.MobileNumber1,
                            MobileNumber2 = c.MobileNumber2,
                            EmailAddress1 = c.EmailAddress1,
                            EmailAddress2 = c.EmailAddress2,
                            TaxOfficeID = c.TaxOfficeID,
                            TaxOfficeName = tof.TaxOfficeName,
                            TaxPayerTypeID = c.TaxPayerTypeID,
                            TaxPayerTypeName = tpt.TaxPayerTypeName,
                            EconomicActivitiesID = c.EconomicActivitiesID,
                            EconomicActivitiesName = ea.EconomicActivitiesName,
                            NotificationMethodID = c.NotificationMethodID,
                            NotificationMethodName = nm.NotificationMethodName,
                            ContactAddress = c.ContactAddress,
                            CACRegistrationNumber = c.CACRegistrationNumber,
                            Active = c.Active,
                            ActiveText = c.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public usp_GetCompanyList_Result BL_GetCompanyDetails(Company pObjCompany)
        {
            // IDs of zero or below return null, since 0 would switch off the ID filter.
            if (pObjCompany.CompanyID <= 0)
            {
                return null;
            }
            return BL_GetCompanyList(pObjCompany).FirstOrDefault();
        }
        #endregion

        #region Insert/Update
        public FuncResponse<Company> BL_InsertUpdateCompany(Company pObjCompany, bool pBlnSkipRINCheck)
        {
            var mObjResponse = new FuncResponse<Company>();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // CompanyID 0 means a new company. The passed entity itself is added and
                    // returned, so any values SaveChanges writes back to it are visible to the
                    // caller.
                    if (pObjCompany.CompanyID == 0)
                    {
                        _db.Companies.Add(pObjCompany);
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = pObjCompany;
                        mObjResponse.Message = "Company Added Successfully";
                    }
                    else
                    {
                        // Otherwise the stored row is loaded by key; an unknown ID returns with
                        // only the message set, without setting Success.
                        var mObjExisting = _db.Companies.Find(pObjCompany.CompanyID);
                        if (mObjExisting == null)
                        {
                            mObjResponse.Message = "Company not found";
                            return mObjResponse;
                        }
                        // Only the fields below are copied. CompanyRIN is not among them, so an
                        // update keeps the stored RIN.
                        mObjExisting.CompanyName = pObjCompany.CompanyName;
                        mObjExisting.TIN = pObjCompany.TIN;
                        mObjExisting.MobileNumber1 = pObjCompany.MobileNumber1;
                        mObjExisting.MobileNumber2 = pObjCompany.MobileNumber2;
                        mObjExisting.EmailAddress1 = pObjCompany.EmailAddress1;
                        mObjExisting.EmailAddress2 = pObjCompany.EmailAddress2;
                        mObjExisting.TaxOfficeID = pObjCompany.TaxOfficeID;
                        mObjExisting.TaxPayerTypeID = pObjCompany.TaxPayerTypeID;
                        mObjExisting.EconomicActivitiesID = pObjCompany.EconomicActivitiesID;
                        mObjExisting.NotificationMethodID = pObjCompany.NotificationMethodID;
                        mObjExisting.ContactAddress = pObjCompany.ContactAddress;
                        mObjExisting.CACRegistrationNumber = pObjCompany.CACRegistrationNumber;
                        mObjExisting.Active = pObjCompany.Active;
                        mObjExisting.ModifiedBy = pObjCompany.ModifiedBy;
                        mObjExisting.ModifiedDate = pObjCompany.ModifiedDate;
                        _db.SaveChanges();
                        // The response carries the tracked row after saving, not the passed
                        // object.
                        mObjResponse.AdditionalData = mObjExisting;
                        mObjResponse.Message = "Company Updated Successfully";
                    }
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from SaveChanges during an insert, sets Success to
                // false and returns the message and exception.
                mObjResponse.Success = false;
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }
        #endregion
    }
}
