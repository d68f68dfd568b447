using System;
using System.Globalization;

namespace WELVEBEX.Common
{
    public static partial class TrynParse
    {
        /// <summary>Reads a date entered as dd/MM/yyyy; null when the text is no such date.</summary>
        public static DateTime? parseNullableDate(string pStrValue)
        {
            DateTime mDtValue;
            if (DateTime.TryParseExact((pStrValue ?? string.Empty).Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out mDtValue))
                return mDtValue;
            return null;
        }
    }
}
