/*
 * Lists every payment a taxpayer made, newest first, whether or not it is active, together with
 * its settlement method name.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLPaymentAccount
    {
        public IList<usp_GetPaymentAccountList_Result> BL_GetPaymentAccountList(Payment_Account pObjPaymentAccount)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The DefaultIfEmpty form is a left join, so a payment with no matching settlement
                // method is still listed and its SettlementMethodName is null.
                return (from p in _db.Payment_Account
                        where p.TaxPayerID == pObjPaymentAccount.TaxPayerID && p.TaxPayerTypeID == pObjPaymentAccount.TaxPayerTypeID
                        from sm in _db.Settlement_Method.Where(t => t.SettlementMethodID == p.SettlementMethodID).DefaultIfEmpty()
                        orderby p.PaymentDate descending
                        select new usp_GetPaymentAccountList_Result()
                        {
                            TransactionRefNo = p.TransactionRefNo,
                            PaymentDate = p.PaymentDate,
                            Amount = p.Amount,
                            SettlementMethodName = sm.SettlementMethodName,
                            Notes = p.Notes
                        }).ToList();
            }
        }
    }
}
