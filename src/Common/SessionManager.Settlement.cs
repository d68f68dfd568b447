/*
 * Each property reads and writes one session key through Get and Set; without a session, reads
 * give the default and writes are dropped. The lists hold the rules, items and settlement rows of
 * the bill being worked on, so they persist across the screens of one settlement.
 */
using System.Collections.Generic;
using WELVEBEX.BOL;

namespace WELVEBEX.Common
{
    /// <summary>The values the staff's settlement screens keep between requests.</summary>
    public static partial class SessionManager
    {
        /// <summary>The id of the bill being settled (set by AssessmentBillDetail and ServiceBillDetail).</summary>
        public static int SettlementBillID
        {
            // Reads as 0 when the key is missing or holds something other than an int.
            get { return Get("SettlementBillID") as int? ?? 0; }
            set { Set("SettlementBillID", value); }
        }

        public static string ContactNumber
        {
            get { return Get("ContactNumber") as string; }
            set { Set("ContactNumber", value); }
        }

        public static IList<Assessment_AssessmentRule> lstAssessmentRule
        {
            // A missing key gives a fresh list that is not stored, as with the other lists, so
            // changes must be written back through the setter.
            get { return Get("lstAssessmentRule") as IList<Assessment_AssessmentRule> ?? new List<Assessment_AssessmentRule>(); }
            set { Set("lstAssessmentRule", value); }
        }

        public static IList<Assessment_AssessmentItem> lstAssessmentItem
        {
            get { return Get("lstAssessmentItem") as IList<Assessment_AssessmentItem> ?? new List<Assessment_AssessmentItem>(); }
            set { Set("lstAssessmentItem", value); }
        }

        /// <summary>
        /// This is a separate session entry from lstAssessmentRule; the two names differ only by
        /// the trailing s and hold different row types.
        /// </summary>
        public static IList<usp_GetAssessment_AssessmentRuleList_Result> lstAssessmentRules
        {
            get { return Get("lstAssessmentRules") as IList<usp_GetAssessment_AssessmentRuleList_Result> ?? new List<usp_GetAssessment_AssessmentRuleList_Result>(); }
            set { Set("lstAssessmentRules", value); }
        }

        public static IList<usp_GetAssessmentRuleItemList_Result> lstAssessmentItems
        {
            get { return Get("lstAssessmentItems") as IList<usp_GetAssessmentRuleItemList_Result> ?? new List<usp_GetAssessmentRuleItemList_Result>(); }
            set { Set("lstAssessmentItems", value); }
        }

        public static IList<usp_GetAssessmentRuleBasedSettlement_Result> lstAssessmentRuleSettlement
        {
            get { return Get("lstAssessmentRuleSettlement") as IList<usp_GetAssessmentRuleBasedSettlement_Result> ?? new List<usp_GetAssessmentRuleBasedSettlement_Result>(); }
            set { Set("lstAssessmentRuleSettlement", value); }
        }

        /// <summary>
        /// Holds the bills whose amounts to pay are being changed before settling.
        /// </summary>
        public static IList<NewPoASettlementViewModel> LstPOS
        {
            get { return Get("LstPOS") as IList<NewPoASettlementViewModel> ?? new List<NewPoASettlementViewModel>(); }
            set { Set("LstPOS", value); }
        }

        public static IList<usp_GetMDAServiceBasedSettlement_Result> lstMDAServiceSettlement
        {
            get { return Get("lstMDAServiceSettlement") as IList<usp_GetMDAServiceBasedSettlement_Result> ?? new List<usp_GetMDAServiceBasedSettlement_Result>(); }
            set { Set("lstMDAServiceSettlement", value); }
        }
    }
}
