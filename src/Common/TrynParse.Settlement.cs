/*
 * Parses a decimal with the invariant culture, allowing a sign and thousands separators:
 * "1,234.50" gives 1234.50, and null or unparsable text gives 0.
 */
using System.Globalization;

namespace WELVEBEX.Common
{
    public static partial class TrynParse
    {
        public static decimal parseDecimal(string pStrValue)
        {
            decimal mDecValue;
            return decimal.TryParse(pStrValue, NumberStyles.Number, CultureInfo.InvariantCulture, out mDecValue) ? mDecValue : 0;
        }
    }
}
