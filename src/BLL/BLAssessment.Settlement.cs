/*
 * Reads and updates the settlement state of assessments and their items. Each method opens its own
 * WELVEBEXEntities context and loads the row by key with Find. The update methods copy only the
 * status and audit fields from the passed object and save; its other properties are ignored.
 * Update failures are not thrown: the caught exception and its message are returned in a
 * FuncResponse.
 */
using System;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLAssessment
    {
        #region Settlement
        /// <summary>
        /// Returns null when no row has this key; the entity comes from a context that is disposed
        /// before the caller receives it.
        /// </summary>
        public MAP_Assessment_AssessmentItem GetAssessmentItems(long pLngAAIID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return _db.MAP_Assessment_AssessmentItem.Find(pLngAAIID);
            }
        }

        public FuncResponse BL_UpdateAssessmentItemStatus(MAP_Assessment_AssessmentItem pObjAssessmentItem)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    var mObjExisting = _db.MAP_Assessment_AssessmentItem.Find(pObjAssessmentItem.AAIID);
                    // A missing row returns early with only the message set, so Success is not set
                    // to true on this path.
                    if (mObjExisting == null)
                    {
                        mObjResponse.Message = "Assessment Item not found";
                        return mObjResponse;
                    }
                    mObjExisting.PaymentStatusID = pObjAssessmentItem.PaymentStatusID;
                    mObjExisting.ModifiedBy = pObjAssessmentItem.ModifiedBy;
                    mObjExisting.ModifiedDate = pObjAssessmentItem.ModifiedDate;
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

        /// <summary>
        /// Same load, copy and save pattern as the item update, here applying SettlementStatusID,
        /// SettlementDate and the modified stamps to the assessment row.
        /// </summary>
        public FuncResponse BL_UpdateAssessmentSettlementStatus(Assessment pObjAssessment)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    var mObjExisting = _db.Assessments.Find(pObjAssessment.AssessmentID);
                    if (mObjExisting == null)
                    {
                        mObjResponse.Message = "Assessment not found";
                        return mObjResponse;
                    }
                    mObjExisting.SettlementStatusID = pObjAssessment.SettlementStatusID;
                    mObjExisting.SettlementDate = pObjAssessment.SettlementDate;
                    mObjExisting.ModifiedBy = pObjAssessment.ModifiedBy;
                    mObjExisting.ModifiedDate = pObjAssessment.ModifiedDate;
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
        #endregion
    }
}
