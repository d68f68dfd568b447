/*
 * Lists, reads and saves SFTP data submitters and the submission types mapped to them, and each
 * method opens its own context. The list method loads the matching submitters and every
 * submitter-to-type mapping, then joins them in memory into one row per submitter that carries its
 * type IDs and names as joined strings. The details method reuses the list with a single ID.
 * Insert and update share one method, chosen by whether the ID is zero. Mappings are added and
 * removed one row at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLSFTPDataSubmitter
    {
        #region List/Details
        public IList<usp_GetSFTPDataSubmitterList_Result> BL_GetDataSubmitterList(SFTP_DataSubmitter pObjDataSubmitter)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // A DataSubmitterID of 0 means no ID filter, so every submitter passing the status
                // rule is returned. IntStatus equal to Active keeps only active rows, and any
                // other value keeps all of them.
                var lstSubmitter = _db.SFTP_DataSubmitter
                    .Where(t => pObjDataSubmitter.intStatus != (int)EnumList.Status.Active || t.Active == true)
                    .Where(t => pObjDataSubmitter.DataSubmitterID == 0 || t.DataSubmitterID == pObjDataSubmitter.DataSubmitterID)
                    .OrderBy(t => t.DataSubmitterID).ToList();

                // The mappings are not filtered by submitter, so every mapping in the table is
                // loaded once and grouped per submitter in memory below.
                var lstMap = (from map in _db.SFTP_MAP_DataSubmitter_DataSubmissionType
                              join dst in _db.SFTP_DataSubmissionType on map.DataSubmissionTypeID equals dst.DataSubmissionTypeID
                              select new { map.DataSubmitterID, dst.DataSubmissionTypeID, dst.DataSubmissionTypeName }).ToList();

                return lstSubmitter.Select(t =>
                {
                    // Ordering by type ID keeps both joined strings in the same order, so the
                    // first ID matches the first name.
                    var lstType = lstMap.Where(m => m.DataSubmitterID == t.DataSubmitterID).OrderBy(m => m.DataSubmissionTypeID).ToList();
                    return new usp_GetSFTPDataSubmitterList_Result
                    {
                        DataSubmitterID = t.DataSubmitterID,
                        RIN = t.RIN,
                        UserName = t.UserName,
                        Password = t.Password,
                        DataSubmissionTypeIds = string.Join(",", lstType.Select(m => m.DataSubmissionTypeID)),
                        DataSubmissionTypeNames = string.Join(", ", lstType.Select(m => m.DataSubmissionTypeName)),
                        Active = t.Active,
                        ActiveText = t.Active == true ? "Active" : "In Active"
                    };
                }).ToList();
            }
        }

        public usp_GetSFTPDataSubmitterList_Result BL_GetDataSubmitterDetails(SFTP_DataSubmitter pObjDataSubmitter)
        {
            // An ID of 0 would make the list method return every submitter, so IDs of zero or less
            // give null instead of the first submitter.
            if (pObjDataSubmitter.DataSubmitterID <= 0)
            {
                return null;
            }
            return BL_GetDataSubmitterList(pObjDataSubmitter).FirstOrDefault();
        }
        #endregion

        #region Insert/Update
        public FuncResponse<SFTP_DataSubmitter> BL_InsertUpdateDataSubmitter(SFTP_DataSubmitter pObjDataSubmitter)
        {
            var mObjResponse = new FuncResponse<SFTP_DataSubmitter>();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // An ID of 0 means a new row. After SaveChanges, Entity Framework writes the
                    // generated key back onto the passed object, which is returned as
                    // AdditionalData.
                    if (pObjDataSubmitter.DataSubmitterID == 0)
                    {
                        _db.SFTP_DataSubmitter.Add(pObjDataSubmitter);
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = pObjDataSubmitter;
                        mObjResponse.Message = "Data Submitter Added Successfully";
                    }
                    else
                    {
                        // Only RIN, user name, password, active flag and the modified fields are
                        // copied, so other columns of the stored row keep their values.
                        var mObjExisting = _db.SFTP_DataSubmitter.Find(pObjDataSubmitter.DataSubmitterID);
                        if (mObjExisting == null)
                        {
                            mObjResponse.Message = "Data Submitter not found";
                            // Returns early with Success not set to true, so the caller sees
                            // failure and this message.
                            return mObjResponse;
                        }
                        mObjExisting.RIN = pObjDataSubmitter.RIN;
                        mObjExisting.UserName = pObjDataSubmitter.UserName;
                        mObjExisting.Password = pObjDataSubmitter.Password;
                        mObjExisting.Active = pObjDataSubmitter.Active;
                        mObjExisting.ModifiedBy = pObjDataSubmitter.ModifiedBy;
                        mObjExisting.ModifiedDate = pObjDataSubmitter.ModifiedDate;
                        _db.SaveChanges();
                        mObjResponse.AdditionalData = mObjExisting;
                        mObjResponse.Message = "Data Submitter Updated Successfully";
                    }
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                mObjResponse.Success = false;
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }
        #endregion

        #region Data Submission Type
        public IList<SFTP_MAP_DataSubmitter_DataSubmissionType> BL_GetDataSubmissionTypeList(int pIntDataSubmitterID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Returns the raw mapping rows without type names, in database order.
                return _db.SFTP_MAP_DataSubmitter_DataSubmissionType.Where(t => t.DataSubmitterID == pIntDataSubmitterID).ToList();
            }
        }

        public FuncResponse BL_InsertDataSubmissionType(SFTP_MAP_DataSubmitter_DataSubmissionType pObjMap)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    _db.SFTP_MAP_DataSubmitter_DataSubmissionType.Add(pObjMap);
                    _db.SaveChanges();
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }

        public FuncResponse BL_RemoveDataSubmissionType(SFTP_MAP_DataSubmitter_DataSubmissionType pObjMap)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    // A mapping that is not found is treated as already removed, and Success is
                    // still true.
                    var mObjExisting = _db.SFTP_MAP_DataSubmitter_DataSubmissionType.Find(pObjMap.DSTDSID);
                    if (mObjExisting != null)
                    {
                        _db.SFTP_MAP_DataSubmitter_DataSubmissionType.Remove(mObjExisting);
                        _db.SaveChanges();
                    }
                    mObjResponse.Success = true;
                }
            }
            catch (Exception ex)
            {
                mObjResponse.Message = ex.Message;
                mObjResponse.Exception = ex;
            }
            return mObjResponse;
        }
        #endregion
    }
}
