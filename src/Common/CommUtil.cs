/*
 * Gives the server's local time; the panels take the current year and month from it.
 */
using System;

namespace WELVEBEX.Common
{
    public static partial class CommUtil
    {
        public static DateTime GetCurrentDateTime()
        {
            return DateTime.Now;
        }
    }
}
