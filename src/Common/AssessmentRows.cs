namespace WELVEBEX.Common
{
    /// <summary>A rule of an assessment being settled or edited (kept in the session).</summary>
    public class Assessment_AssessmentRule
    {
        public int RowID { get; set; }
        public long TablePKID { get; set; }
        public int AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public int AssetID { get; set; }
        public string AssetRIN { get; set; }
        public int ProfileID { get; set; }
        public string ProfileDescription { get; set; }
        public int AssessmentRuleID { get; set; }
        public string AssessmentRuleName { get; set; }
        public decimal AssessmentRuleAmount { get; set; }
        public int TaxYear { get; set; }
        public decimal? SettledAmount { get; set; }
        public decimal UnSettledAmount { get; set; }
        public decimal ToSettleAmount { get; set; }
        public EnumList.Track intTrack { get; set; }
    }

    /// <summary>An item of a rule of an assessment being settled or edited (kept in the session).</summary>
    public class Assessment_AssessmentItem
    {
        public int RowID { get; set; }
        public int AssessmentRule_RowID { get; set; }
        public long TablePKID { get; set; }
        public decimal TaxBaseAmount { get; set; }
        public EnumList.Track intTrack { get; set; }
    }
}
