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
            if (DateTime.TryParseExact((pStrValue ?? string.Empty).Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out mDtValue))
            {
                return mDtValue;
            }
            return null;
        }
    }
}
