/*
 * Writes one audit log row through a new context and reports the outcome in a FuncResponse. On any
 * exception, Success is not set and the exception and its message are returned instead of thrown.
 */
using System;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLAuditLog
    {
        public FuncResponse BL_InsertAuditLog(Audit_Log pObjAuditLog)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    _db.Audit_Log.Add(pObjAuditLog);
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
    }
}
