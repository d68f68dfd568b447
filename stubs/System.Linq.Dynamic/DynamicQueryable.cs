// Stand-in for the System.Linq.Dynamic library (not served by a package registry): OrderBy with a
// "column dir" string over a list, handed on to System.Linq.Dynamic.Core.
using System.Collections.Generic;
using System.Linq;

namespace System.Linq.Dynamic
{
    public static class DynamicQueryable
    {
        public static IQueryable<T> OrderBy<T>(this IEnumerable<T> source, string ordering)
        {
            return Core.DynamicQueryableExtensions.OrderBy(source.AsQueryable(), ordering);
        }
    }
}
