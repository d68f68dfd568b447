/*
 * Works out a taxpayer's wallet balance and records payment account operations, and each method
 * opens and disposes its own context. The balance adds up the active Payment_Account amounts for
 * the taxpayer and subtracts the active settlement-type operations that name the taxpayer as their
 * source. An active settlement operation saved through BL_InsertPaymentOperation with matching
 * From fields therefore lowers the next balance read.
 */
using System;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public partial class BLPaymentAccount
    {
        /// <summary>What the taxpayer's payment accounts received less what settlements took from them.</summary>
        public decimal BL_GetWalletBalance(int pIntTaxPayerTypeID, int pIntTaxPayerID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // A nullable Sum over no matching rows gives null, so ?? 0 makes an empty wallet
                // read as zero. For example, 500 received and 200 settled returns 300.
                decimal mDecReceived = _db.Payment_Account
                    .Where(t => t.TaxPayerTypeID == pIntTaxPayerTypeID && t.TaxPayerID == pIntTaxPayerID && t.Active == true)
                    .Sum(t => t.Amount) ?? 0;
                decimal mDecSettled = _db.MAP_PaymentAccount_Operation
                    .Where(t => t.From_TaxPayerTypeID == pIntTaxPayerTypeID && t.From_TaxPayerID == pIntTaxPayerID && t.OperationTypeID == (int)EnumList.PAOperationType.Settlement && t.Active == true)
                    .Sum(t => t.Amount) ?? 0;
                return mDecReceived - mDecSettled;
            }
        }

        public FuncResponse BL_InsertPaymentOperation(MAP_PaymentAccount_Operation pObjOperation)
        {
            var mObjResponse = new FuncResponse();
            try
            {
                using (var _db = new WELVEBEXEntities())
                {
                    _db.MAP_PaymentAccount_Operation.Add(pObjOperation);
                    _db.SaveChanges();
                    // Success is set only after the save; a failed save skips this line and ends
                    // in the catch below.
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
