namespace WELVEBEX.Common
{
    /// <summary>An MDA service of a service bill being created or edited (kept in the session).</summary>
    public class ServiceBill_MDAService
    {
        public int RowID { get; set; }
        public long TablePKID { get; set; }
        public int MDAServiceID { get; set; }
        public string MDAServiceName { get; set; }
        public decimal ServiceAmount { get; set; }
        public int TaxYear { get; set; }
        public decimal? SettledAmount { get; set; }
        public decimal UnSettledAmount { get; set; }
        public decimal ToSettleAmount { get; set; }
        public EnumList.Track intTrack { get; set; }
    }

    /// <summary>An item of an MDA service of a service bill being created or edited (kept in the session).</summary>
    public class ServiceBill_MDAServiceItem
    {
        public int RowID { get; set; }
        public int MDAService_RowID { get; set; }
        public long TablePKID { get; set; }
        public int MDAServiceItemID { get; set; }
        public string MDAServiceItemName { get; set; }
        public string MDAServiceItemReferenceNo { get; set; }
        public int ComputationID { get; set; }
        public string ComputationName { get; set; }
        public decimal Percentage { get; set; }
        public decimal ServiceBaseAmount { get; set; }
        public decimal ServiceAmount { get; set; }
        public decimal AdjustmentAmount { get; set; }
        public decimal LateChargeAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal SettlementAmount { get; set; }
        public decimal UnSettledAmount { get; set; }
        public decimal ToSettleAmount { get; set; }
        public int PaymentStatusID { get; set; }
        public EnumList.Track intTrack { get; set; }
    }
}
