/*
 * Lists one taxpayer's notifications, newest first, with the name of the method used to send each
 * one. The query runs on its own WELVEBEXEntities context and is materialised before that context
 * is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLNotification
    {
        public IList<usp_GetNotificationList_Result> BL_GetNotificationList(Notification pObjNotification)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Both TaxPayerID and TaxPayerTypeID must match, since the pair identifies the
                // taxpayer. An Active IntStatus keeps only active notifications. A missing
                // notification method leaves its name null.
                return (from n in _db.Notifications
                        where pObjNotification.IntStatus != (int)EnumList.Status.Active || n.Active == true
                        where n.TaxPayerID == pObjNotification.TaxPayerID && n.TaxPayerTypeID == pObjNotification.TaxPayerTypeID
                        from nm in _db.Notification_Method.Where(t => t.NotificationMethodID == n.NotificationMethodID).DefaultIfEmpty()
                        orderby n.NotificationDate descending
                        select new usp_GetNotificationList_Result()
                        {
                            NotificationDate = n.NotificationDate,
                            NotificationMethodName = nm.NotificationMethodName,
                            NotificationContent = n.NotificationContent,
                            ActiveText = n.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }
    }
}
