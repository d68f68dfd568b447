/*
 * Formats amounts and dates for display with the invariant culture, so the output does not change
 * with the server's culture.
 */
using System;
using System.Globalization;

namespace WELVEBEX.Common
{
    public static partial class CommUtil
    {
        public static string GetFormatedCurrency(decimal? pDecAmount)
        {
            // A null amount shows as 0.00; 1234567.5 shows as 1,234,567.50.
            return pDecAmount.GetValueOrDefault().ToString("#,##0.00", CultureInfo.InvariantCulture);
        }

        public static string GetFormatedFullDate(DateTime? pDtDate)
        {
            return pDtDate.HasValue ? pDtDate.Value.ToString("dd MMMM yyyy", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
