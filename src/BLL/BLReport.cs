/*
 * Builds a monthly bill report for one taxpayer by filtering and reshaping the active bills
 * returned by BLAssessment.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;

namespace WELVEBEX.BLL
{
    public class BLReport
    {
        /// <summary>The taxpayer's bills dated in the year and month, with what is settled and what is due.</summary>
        public IList<usp_RPT_GetTaxPayerReport_Result> BL_GetTaxPayerReport(int pIntYear, int pIntMonth, int pIntTaxPayerTypeID, int pIntTaxPayerID)
        {
            // The callee takes the taxpayer ID before the type ID, the other way round from this
            // method's parameters. The year and month filter runs in memory, and bills with no
            // date are dropped. Null amounts count as zero in the balance, so a bill of 1000 with
            // no settlement shows 1000 due.
            return new BLAssessment().BL_GetTaxPayerBill(pIntTaxPayerID, pIntTaxPayerTypeID, (int)EnumList.Status.Active)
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
