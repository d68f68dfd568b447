/*
 * Reads MDA services and their items for lists, details and service-bill choices. The service list
 * runs two queries and joins them in memory: the filtered services, and the IDs of all active
 * items. From these it builds a comma-separated item-ID string for each service. The other service
 * methods filter that list or query service bills, each on its own WELVEBEXEntities context.
 */
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    public class BLMDAService
    {
        public IList<usp_GetMDAServiceList_Result> BL_GetMDAServiceList(MDA_Services pObjMDAService)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The status and ID filters follow the usual rules: an Active IntStatus keeps only
                // active services, and an ID of 0 keeps all. The services are loaded into memory
                // before the item IDs are attached.
                var lstService = _db.MDA_Services
                    .Where(t => pObjMDAService.IntStatus != (int)EnumList.Status.Active || t.Active == true)
                    .Where(t => pObjMDAService.MDAServiceID == 0 || t.MDAServiceID == pObjMDAService.MDAServiceID)
                    .OrderBy(t => t.MDAServiceName).ToList();
                // Only active items are read, whatever status filter the caller passed. Just the
                // service and item IDs are read, in one query, instead of one query per service.
                var lstItem = _db.MDA_Service_Items.Where(t => t.Active == true).Select(t => new { t.MDAServiceID, t.MDAServiceItemID }).ToList();
                // MDAServiceItemIds lists a service's active item IDs in ascending order. For
                // example, items 7 and 3 give "3,7". A service with no active items gets an empty
                // string, and BL_GetMDAServiceForServiceBill relies on that string.
                return lstService.Select(t => new usp_GetMDAServiceList_Result()
                {
                    MDAServiceID = t.MDAServiceID,
                    MDAServiceCode = t.MDAServiceCode,
                    MDAServiceName = t.MDAServiceName,
                    TaxYear = t.TaxYear,
                    MDAServiceItemIds = string.Join(",", lstItem.Where(i => i.MDAServiceID == t.MDAServiceID).OrderBy(i => i.MDAServiceItemID).Select(i => i.MDAServiceItemID)),
                    Active = t.Active,
                    ActiveText = t.Active == true ? "Active" : "In Active"
                }).ToList();
            }
        }

        public usp_GetMDAServiceList_Result BL_GetMDAServiceDetails(MDA_Services pObjMDAService)
        {
            // An ID of 0 would return the whole list, so IDs of 0 or less return null. A missing
            // or filtered-out service also gives null.
            if (pObjMDAService.MDAServiceID <= 0)
            {
                return null;
            }
            return BL_GetMDAServiceList(pObjMDAService).FirstOrDefault();
        }

        /// <summary>The MDA services a taxpayer may choose for a new service bill: the active ones open to the taxpayer's type that have active items.</summary>
        public IList<usp_GetMDAServiceList_Result> BL_GetMDAServiceForServiceBill(int pIntTaxPayerTypeID, int pIntTaxPayerID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // A null TaxPayerTypeID on a service means it is open to every taxpayer type.
                var lstServiceID = _db.MDA_Services.Where(t => t.TaxPayerTypeID == null || t.TaxPayerTypeID == pIntTaxPayerTypeID).Select(t => t.MDAServiceID).ToList();
                // The full active list is built by BL_GetMDAServiceList, which opens its own
                // context. It is then narrowed to the allowed IDs and to services with at least
                // one active item. A null MDAServiceID on a result row counts as 0.
                return BL_GetMDAServiceList(new MDA_Services() { IntStatus = (int)EnumList.Status.Active }).Where(t => lstServiceID.Contains(t.MDAServiceID.GetValueOrDefault()) && !string.IsNullOrEmpty(t.MDAServiceItemIds)).ToList();
            }
        }

        /// <summary>The MDA services on the taxpayer's service bills.</summary>
        public IList<usp_GetTaxPayerMDAService_Result> BL_GetTaxPayerMDAService(int pIntTaxPayerTypeID, int pIntTaxPayerID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Taxpayer ID and taxpayer type together select the bills. The cast to long? makes
                // both sides of the join the same type, as the C# join syntax requires. The
                // service is left-joined, so a mapped service that no longer exists still appears,
                // with a null code and name. TaxYear comes from the bill's map row rather than
                // from the service. The active flag is not filtered here.
                return (from b in _db.ServiceBills
                        where b.TaxPayerID == pIntTaxPayerID && b.TaxPayerTypeID == pIntTaxPayerTypeID
                        join m in _db.MAP_ServiceBill_MDAService on (long?)b.ServiceBillID equals m.ServiceBillID
                        from s in _db.MDA_Services.Where(t => t.MDAServiceID == m.MDAServiceID).DefaultIfEmpty()
                        orderby b.ServiceBillID, m.SBSID
                        select new usp_GetTaxPayerMDAService_Result()
                        {
                            ServiceBillID = b.ServiceBillID,
                            ServiceBillRefNo = b.ServiceBillRefNo,
                            MDAServiceID = m.MDAServiceID,
                            MDAServiceCode = s.MDAServiceCode,
                            MDAServiceName = s.MDAServiceName,
                            TaxYear = m.ServiceBillYear,
                            ServiceAmount = m.ServiceAmount
                        }).ToList();
            }
        }
    }

    public class BLMDAServiceItem
    {
        public usp_GetMDAServiceItemList_Result BL_GetMDAServiceItemDetails(MDA_Service_Items pObjMDAServiceItem)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Returns the item with that ID together with its computation name through a left
                // join. The result is null when the item does not exist, or when it is inactive
                // and only active rows were requested.
                return (from i in _db.MDA_Service_Items
                        where i.MDAServiceItemID == pObjMDAServiceItem.MDAServiceItemID
                        where pObjMDAServiceItem.intStatus != (int)EnumList.Status.Active || i.Active == true
                        from c in _db.Computation.Where(t => t.ComputationID == i.ComputationID).DefaultIfEmpty()
                        select new usp_GetMDAServiceItemList_Result()
                        {
                            MDAServiceItemID = i.MDAServiceItemID,
                            MDAServiceID = i.MDAServiceID,
                            MDAServiceItemReferenceNo = i.MDAServiceItemReferenceNo,
                            MDAServiceItemName = i.MDAServiceItemName,
                            ComputationID = i.ComputationID,
                            ComputationName = c.ComputationName,
                            ServiceAmount = i.ServiceAmount,
                            Percentage = i.Percentage,
                            Active = i.Active
                        }).FirstOrDefault();
            }
        }
    }
}
