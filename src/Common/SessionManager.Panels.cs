/*
 * Session lists for the panels: building units, and the MDA services and items of a service bill.
 */
using System.Collections.Generic;
using WELVEBEX.BOL;

namespace WELVEBEX.Common
{
    public static partial class SessionManager
    {
        public static IList<Building_BuildingUnit> LstBuildingUnit
        {
            // When the session holds no list, a new empty list is returned but not stored; items
            // added to it are lost unless the list is assigned back through the setter.
            get { return Get("LstBuildingUnit") as IList<Building_BuildingUnit> ?? new List<Building_BuildingUnit>(); }
            set { Set("LstBuildingUnit", value); }
        }

        public static IList<ServiceBill_MDAService> lstMDAService
        {
            get { return Get("lstMDAService") as IList<ServiceBill_MDAService> ?? new List<ServiceBill_MDAService>(); }
            set { Set("lstMDAService", value); }
        }

        public static IList<ServiceBill_MDAServiceItem> lstMDAServiceItem
        {
            get { return Get("lstMDAServiceItem") as IList<ServiceBill_MDAServiceItem> ?? new List<ServiceBill_MDAServiceItem>(); }
            set { Set("lstMDAServiceItem", value); }
        }
    }
}
