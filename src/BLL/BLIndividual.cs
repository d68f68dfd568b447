/*
 * Reads and saves individual taxpayers through Entity Framework, using a new WELVEBEXEntities
 * context for each call. The list query serves both the list and the details lookup: the details
 * method only adds a guard on the ID and takes the first row. The insert/update method decides
 * between adding and editing from IndividualID. It reports the outcome in a FuncResponse instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLIndividual
    {
        #region List/Details
        /// <summary>
        /// The filters come from the fields of pObjIndividual. An intStatus equal to Active keeps
        /// only active rows, and any other value keeps every row. An IndividualID of 0 keeps all
        /// individuals; any other value keeps only that one.
        /// </summary>
        public IList<usp_GetIndividualList_Result> BL_GetIndividualList(Individual pObjIndividual)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // ToList runs the query before the using block disposes the context, because a
                // deferred query would fail once the context is gone. Each lookup is a left join
                // through DefaultIfEmpty, so a missing gender, title, office or other lookup row
                // leaves that name null instead of dropping the individual. Rows are sorted by
                // first name, then last name.
                return (from i in _db.Individuals
                        where pObjIndividual.intStatus != (int)EnumList.Status.Active || i.Active == true
                        where pObjIndividual.IndividualID == 0 || i.IndividualID == pObjIndividual.IndividualID
                        from g in _db.Gender.Where(t => t.GenderID == i.GenderID).DefaultIfEmpty()
                        from ti in _db.Title.Where(t => t.TitleID == i.TitleID).DefaultIfEmpty()
                        from tof in _db.Tax_Offices.Where(t => t.TaxOfficeID == i.TaxOfficeID).DefaultIfEmpty()
                        from ms in _db.MaritalStatus.Where(t => t.MaritalStatusID == i.MaritalStatusID).DefaultIfEmpty()
                        from n in _db.Nationality.Where(t => t.NationalityID == i.NationalityID).DefaultIfEmpty()
                        from tpt in _db.TaxPayer_Types.Where(t => t.TaxPayerTypeID == i.TaxPayerTypeID).DefaultIfEmpty()
                        from ea in _db.Economic_Activities.Where(t => t.EconomicActivitiesID == i.EconomicActivitiesID).DefaultIfEmpty()
                        from nm in _db.Notification_Method.Where(t => t.NotificationMethodID == i.NotificationMethodID).DefaultIfEmpty()
                        orderby i.FirstName, i.LastName
                        select new usp_GetIndividualList_Result()
                        {
                            // Further down, ActiveText is "Active" only when Active is true; a
                            // false or null Active gives "In Active".
                            IndividualID = i.IndividualID,
                            IndividualRIN = i.IndividualRIN,
                            GenderID = i.GenderID,
                            GenderName = g.GenderName,
                            TitleID = i.TitleID,
                            TitleName = ti.TitleName,
                            FirstName = i.FirstName,
                            LastName = i.LastName,
                            MiddleName = i.MiddleName,
                            DOB = i.DOB,
                            TIN = i.TIN,
                            MobileNumber1 = i.MobileNumber1,
                            MobileNumber2 = i.MobileNumber2,
                            EmailAddress1 = i.EmailAddress1,
                            EmailAddress2 = i.EmailAddress2,
                            BiometricDetails = i.BiometricDetails,
                            TaxOfficeID = i.TaxOfficeID,
                            TaxOfficeName = tof.TaxOfficeName,
                            MaritalStatusID = i.MaritalStatusID,
                            MaritalStatusName = ms.MaritalStatusName,
                            NationalityID = i.NationalityID,
                            NationalityName = n.NationalityName,
                            TaxPayerTypeID = i.TaxPayerTypeID,
                            TaxPayerTypeName = tpt.TaxPayerTypeName,
                            EconomicActivitiesID = i.EconomicActivitiesID,
                            EconomicActivitiesName = ea.EconomicActivitiesName,
                            NotificationMethodID = i.NotificationMethodID,
                            NotificationMethodName = nm.NotificationMethodName,
                            ContactAddress = i.ContactAddress,
                            Active = i.Active,
                            ActiveText = i.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }

        public usp_GetIndividualList_Result BL_GetIndividualDetails(Individual pObjIndividual)
        {
            // The guard is needed because BL_GetIndividualList treats an ID of 0 as "all". Without
            // it, an ID of 0 would return the first individual of the whole list. A negative ID
            // returns null as well.
            if (pObjIndividual.IndividualID <= 0)
            {
                return null;
            }
            // The result is null when no row matches. That includes an inactive individual when
            // intStatus asks for active rows only.
            return BL_GetIndividualList(pObjIndividual).FirstOrDefault();
        }
        #endregion

        #region Insert/Update
        /// <summary>
        /// An IndividualID of 0 inserts the object as given. Any other ID loads the stored row and
        /// overwrites its editable fields. The saved entity goes back in AdditionalData along with
        /// a message.
        /// </summary>
        public FuncResponse<Individual> BL_InsertUpdateIndividual(Individual pObjIndividual, bool pBlnSkipRINCheck)
        {
            var mObjResponse = new FuncResponse<Individual>();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    if (pObjIndividual.IndividualID == 0)
                    {
                        _db.Individuals.Add(pObjIndividual);
                        // After SaveChanges, Entity Framework writes a database-generated key back
                        // into pObjIndividual, so AdditionalData carries the new ID.
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = pObjIndividual;
                        mObjResponse.Message = "Individual Added Successfully";
                    }
                    else
                    {
                        // Find looks first among the entities this context already tracks, then
                        // queries the database by primary key.
                        var mObjExisting = _db.Individuals.Find(pObjIndividual.IndividualID);
                        if (mObjExisting == null)
                        {
                            mObjResponse.Message = "Individual not found";
                            // The method returns here before Success is set to true, and the
                            // caller sees only the not-found message.
                            return mObjResponse;
                        }
                        // Only the fields assigned below are copied. IndividualRIN and every
                        // column not listed keep their stored values, whatever the incoming object
                        // holds.
                        mObjExisting.GenderID = pObjIndividual.GenderID;
                        mObjExisting.TitleID = pObjIndividual.TitleID;
                        mObjExisting.FirstName = pObjIndividual.FirstName;
                        mObjExisting.LastName = pObjIndividual.LastName;
                        mObjExisting.MiddleName = pObjIndividual.MiddleName;
                        mObjExisting.DOB = pObjIndividual.DOB;
                        mObjExisting.TIN = pObjIndividual.TIN;
                        mObjExisting.MobileNumber1 = pObjIndividual.MobileNumber1;
                        mObjExisting.MobileNumber2 = pObjIndividual.MobileNumber2;
                        mObjExisting.EmailAddress1 = pObjIndividual.EmailAddress1;
                        mObjExisting.EmailAddress2 = pObjIndividual.EmailAddress2;
                        mObjExisting.BiometricDetails = pObjIndividual.BiometricDetails;
                        mObjExisting.TaxOfficeID = pObjIndividual.TaxOfficeID;
                        mObjExisting.MaritalStatusID = pObjIndividual.MaritalStatusID;
                        mObjExisting.NationalityID = pObjIndividual.NationalityID;
                        mObjExisting.TaxPayerTypeID = pObjIndividual.TaxPayerTypeID;
                        mObjExisting.EconomicActivitiesID = pObjIndividual.EconomicActivitiesID;
                        mObjExisting.NotificationMethodID = pObjIndividual.NotificationMethodID;
                        mObjExisting.ContactAddress = pObjIndividual.ContactAddress;
                        mObjExisting.Active = pObjIndividual.Active;
                        mObjExisting.ModifiedBy = pObjIndividual.ModifiedBy;
                        mObjExisting.ModifiedDate = pObjIndividual.ModifiedDate;
                        // The row was loaded by this context, so SaveChanges writes only the
                        // properties that change tracking marked as modified.
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = mObjExisting;
                        mObjResponse.Message = "Individual Updated Successfully";
                    }
                    // This line is reached after either path has saved, so Success is true for
                    // both an insert and an update.
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the context or from SaveChanges end up here, such as validation
                // or database errors. Callers must check Success and Exception instead of
                // expecting an exception.
                mObjResponse.Success = false;
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }
        #endregion
    }
}
