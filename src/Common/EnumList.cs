/*
 * Integer codes cast to and from id columns and session values; for example, sign-in stores
 * TaxPayerType.Company as TaxPayerTypeID 2.
 */
namespace WELVEBEX.Common
{
    public static class EnumList
    {
        public enum Status { Active = 1, NotDeleted = 2 }

        public enum ActiveStatus { Active = 1 }

        public enum TaxPayerType { Individual = 1, Company = 2 }

        public enum AssetType { Building = 1, Vehicle = 2, Business = 3, Land = 4 }

        public enum SearchType { LikeKeyword = 2 }

        public enum StatusCheck { Pagination = 2 }

        /// <summary>
        /// Several names share a value (New and Add are 1, Delete and Deleted are 4). They compare
        /// equal, and ToString of such a value may print either name.
        /// </summary>
        public enum Track { New = 1, Add = 1, Update = 2, Edit = 2, Existing = 3, Fetch = 3, Delete = 4, Deleted = 4, IIRS = 5, Remita = 6 }

        public enum SettingsSBID { GeneratedBill = 2, CompleteRecord = 3 }

        public enum SettlementStatus { Pending = 1, PartPaid = 2, Paid = 3, UnSettled = 4 }

        public enum AssessmentSettlementStatus { PendingPartialSettlement = 2, FullPaid = 3 }

        public enum PaymentStatus { Pending = 1, PartPayment = 2, Paid = 3, UnPaid = 4 }

        public enum SettlementMethod { PoA = 7 }

        public enum BillType { Assessment = 1, Service = 2 }

        public enum AdjustmentType { Credit = 2 }

        public enum PAOperationType { Settlement = 3 }

        public enum AuditOperationType { PoASettlement = 9 }
    }
}
