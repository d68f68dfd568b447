/*
 * Lenient integer parsing: a failure becomes 0 instead of an exception.
 */
using System;
using System.Linq;

namespace WELVEBEX.Common
{
    public static partial class TrynParse
    {
        public static int parseInt(string pStrValue)
        {
            int mIntValue;
            return int.TryParse(pStrValue, out mIntValue) ? mIntValue : 0;
        }

        public static int[] parseIntArray(string pStrValue)
        {
            if (string.IsNullOrWhiteSpace(pStrValue))
            {
                return new int[] { };
            }
            // Empty entries are dropped and entries that are not numbers become 0: " 3, x,,5"
            // gives [3, 0, 5].
            return pStrValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => parseInt(t.Trim())).ToArray();
        }
    }
}
