using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLNotification
    {
        public IList<usp_GetNotificationList_Result> BL_GetNotificationList(Notification pObjNotification)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return (from n in _db.Notifications
                        where pObjNotification.IntStatus != 1 || n.Active == true
                        where n.TaxPayerID == pObjNotification.TaxPayerID && n.TaxPayerTypeID == pObjNotification.TaxPayerTypeID
                        from nm in _db.Notification_Method.Where(t => t.NotificationMethodID == n.NotificationMethodID).DefaultIfEmpty()
                        orderby n.NotificationDate descending
                        select new usp_GetNotificationList_Result()
                        {
                            NotificationID = n.NotificationID,
                            NotificationDate = n.NotificationDate,
                            NotificationMethodName = nm.NotificationMethodName,
                            NotificationContent = n.NotificationContent,
                            ActiveText = n.Active == true ? "Active" : "In Active"
                        }).ToList();
            }
        }
    }

    public partial class BLPaymentAccount
    {
        public IList<usp_GetPaymentAccountList_Result> BL_GetPaymentAccountList(Payment_Account pObjPaymentAccount)
        {
            using (var _db = new WELVEBEXEntities())
            {
                return (from p in _db.Payment_Account
                        where p.TaxPayerID == pObjPaymentAccount.TaxPayerID && p.TaxPayerTypeID == pObjPaymentAccount.TaxPayerTypeID
                        from sm in _db.Settlement_Method.Where(t => t.SettlementMethodID == p.SettlementMethodID).DefaultIfEmpty()
                        orderby p.PaymentDate descending
                        select new usp_GetPaymentAccountList_Result()
                        {
                            PaymentAccountID = p.PaymentAccountID,
                            TransactionRefNo = p.TransactionRefNo,
                            PaymentDate = p.PaymentDate,
                            Amount = p.Amount,
                            SettlementMethodName = sm.SettlementMethodName,
                            Notes = p.Notes
                        }).ToList();
            }
        }
    }

    public class BLReport
    {
        /// <summary>The taxpayer's bills dated in the year and month, with what is settled and what is due.</summary>
        public IList<usp_RPT_GetTaxPayerReport_Result> BL_GetTaxPayerReport(int pIntYear, int pIntMonth, int pIntTaxPayerTypeID, int pIntTaxPayerID)
        {
            return new BLAssessment().BL_GetTaxPayerBill(pIntTaxPayerID, pIntTaxPayerTypeID, 1)
                .Where(t => t.BillDate.HasValue && t.BillDate.Value.Year == pIntYear && t.BillDate.Value.Month == pIntMonth)
                .Select(t => new usp_RPT_GetTaxPayerReport_Result()
                {
                    BillTypeName = t.BillTypeName,
                    BillRefNo = t.BillRefNo,
                    BillDate = t.BillDate,
                    BillAmount = t.BillAmount,
                    SettlementAmount = t.SettlementAmount,
                    BalanceAmount = t.BillAmount.GetValueOrDefault() - t.SettlementAmount.GetValueOrDefault(),
                    SettlementStatusName = t.SettlementStatusName
                }).ToList();
        }
    }
}
