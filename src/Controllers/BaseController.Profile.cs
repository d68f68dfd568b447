/*
 * Sorts the rows of three profile grids by a DataTables column index, sent as a string, and by a
 * sort direction. Each public method maps its index to one property of its row type and passes
 * that key to Profile_SortByOrder, which returns a new sorted list. An unknown index returns the
 * input list itself, unsorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;

namespace WELVEBEX.Web.Controllers
{
    public partial class BaseController
    {
        #region Profile grids (DataTables column index + asc/desc)
        /// <summary>
        /// Column "0" sorts by ProfileReferenceNo, "1" by ProfileDescription and "2" by
        /// TaxPayerCount. The index is matched as an exact string, so values such as "00" or " 1"
        /// fall to the default and leave the order unchanged.
        /// </summary>
        protected IList<usp_GetProfileData_Result> ProfileData_SortByColumnWithOrder(string pStrSortColumn, string pStrSortOrder, IList<usp_GetProfileData_Result> plstProfileData)
        {
            switch (pStrSortColumn)
            {
                case "0": return Profile_SortByOrder(plstProfileData, t => t.ProfileReferenceNo, pStrSortOrder);
                case "1": return Profile_SortByOrder(plstProfileData, t => t.ProfileDescription, pStrSortOrder);
                case "2": return Profile_SortByOrder(plstProfileData, t => t.TaxPayerCount, pStrSortOrder);
                default: return plstProfileData;
            }
        }

        /// <summary>
        /// Five columns, "0" to "4", are mapped here. For example, pStrSortColumn "2" with
        /// pStrSortOrder "desc" returns the taxpayers ordered by TaxPayerRIN from highest to
        /// lowest.
        /// </summary>
        protected IList<usp_GetProfileTaxPayerData_Result> ProfileTaxPayerData_SortByColumnWithOrder(string pStrSortColumn, string pStrSortOrder, IList<usp_GetProfileTaxPayerData_Result> plstTaxPayerData)
        {
            switch (pStrSortColumn)
            {
                case "0": return Profile_SortByOrder(plstTaxPayerData, t => t.TaxPayerTypeName, pStrSortOrder);
                case "1": return Profile_SortByOrder(plstTaxPayerData, t => t.TaxPayerName, pStrSortOrder);
                case "2": return Profile_SortByOrder(plstTaxPayerData, t => t.TaxPayerRIN, pStrSortOrder);
                case "3": return Profile_SortByOrder(plstTaxPayerData, t => t.MobileNumber, pStrSortOrder);
                case "4": return Profile_SortByOrder(plstTaxPayerData, t => t.ContactAddress, pStrSortOrder);
                default: return plstTaxPayerData;
            }
        }

        protected IList<usp_GetProfileAssetData_Result> ProfileAssetData_SortByColumnWithOrder(string pStrSortColumn, string pStrSortOrder, IList<usp_GetProfileAssetData_Result> plstAssetData)
        {
            switch (pStrSortColumn)
            {
                case "0": return Profile_SortByOrder(plstAssetData, t => t.AssetTypeName, pStrSortOrder);
                case "1": return Profile_SortByOrder(plstAssetData, t => t.AssetName, pStrSortOrder);
                case "2": return Profile_SortByOrder(plstAssetData, t => t.AssetRIN, pStrSortOrder);
                case "3": return Profile_SortByOrder(plstAssetData, t => t.TaxPayerCount, pStrSortOrder);
                default: return plstAssetData;
            }
        }

        /// <summary>
        /// Only the exact lowercase "desc" sorts descending; "asc", "DESC", null or any other value
        /// sorts ascending. LINQ ordering is stable, so rows with equal keys keep their input
        /// order, and ToList builds a new list, leaving plstData's own order as it was.
        /// </summary>
        private static IList<T> Profile_SortByOrder<T, TKey>(IList<T> plstData, Func<T, TKey> pFuncKey, string pStrSortOrder)
        {
            return pStrSortOrder == "desc" ? plstData.OrderByDescending(pFuncKey).ToList() : plstData.OrderBy(pFuncKey).ToList();
        }
        #endregion
    }
}
