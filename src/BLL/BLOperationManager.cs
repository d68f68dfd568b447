/*
 * Builds the staff revenue reports by reading tables into memory and combining them there, because
 * the filters call C# helpers such as InPeriod and AgingStage that LINQ to Entities cannot
 * translate. GetBillLines turns active assessments and service bills into one line per rule or
 * service that has a revenue stream. The bill, aging and detail reports filter and group those
 * lines. The payment report maps settlement items and payment-account rows to streams.
 * GetRevenueStreams and GetTaxPayers supply names by key. Each public method opens a single
 * context and passes it to the helpers it calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVEBEX.BOL;
using WELVEBEX.Common;
using WELVEBEX.Models;

namespace WELVEBEX.BLL
{
    /// <summary>
    /// The staff's revenue reports. A bill belongs to the revenue streams of its assessment rules or MDA services
    /// (its amount in a stream = the amounts of its rules/services of that stream); bills and payments whose rule,
    /// service or payment account has no revenue stream are left out. A 0 filter means all.
    /// </summary>
    public class BLOperationManager
    {
        #region Payments
        /// <summary>
        /// Payments by revenue stream: PaymentTypeID 1 = settlements (by the streams of the items they paid, else of their bill),
        /// 2 = payments on account (money received into payment accounts), 0 = both. TaxYear, FromDate and ToDate filter the payment date.
        /// </summary>
        public IList<usp_GetPaymentByRevenueStream_Result> BL_GetPaymentByRevenueStream(int pIntPaymentTypeID, int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Each settlement item, item-less settlement and payment-account row becomes one
                // entry, so a single grouping step can total them. Entries of the same settlement
                // share a PaymentKey.
                var lstPayment = new List<RevenueStreamPayment>();
                // A PaymentTypeID of 0 runs both blocks. Any value other than 0, 1 or 2 runs
                // neither and gives an empty report.
                if (pIntPaymentTypeID == 0 || pIntPaymentTypeID == 1)
                {
                    // ToList comes before the period filter because InPeriod is a C# method. As a
                    // result, every active settlement is read and then filtered in memory.
                    var lstSettlement = _db.Settlements.Where(t => t.Active == true).ToList()
                        .Where(t => InPeriod(t.SettlementDate, pIntTaxYear, pDtFromDate, pDtToDate)).ToList();
                    // The bill lines are needed only for settlements that have no items.
                    var lstBillLine = GetBillLines(_db);
                    // All settlement items are read once and searched per settlement in memory.
                    var lstSettlementItem = _db.MAP_Settlement_SettlementItem.ToList();
                    // Maps each assessment item to the stream of its assessment rule, through the
                    // item's rule map row. Inner joins leave out items whose map or rule row is
                    // missing, so those items later get a null stream. ToDictionary throws if an
                    // AAIID appears twice.
                    var dcAAIStream = (from i in _db.MAP_Assessment_AssessmentItem
                                       from m in _db.MAP_Assessment_AssessmentRule.Where(t => t.AARID == i.AARID)
                                       from r in _db.Assessment_Rules.Where(t => t.AssessmentRuleID == m.AssessmentRuleID)
                                       select new { i.AAIID, r.RevenueStreamID }).ToDictionary(t => t.AAIID, t => t.RevenueStreamID);
                    // The same mapping for service-bill items, going through the bill's service
                    // map row to the MDA service's stream.
                    var dcSBSIStream = (from i in _db.MAP_ServiceBill_MDAServiceItem
                                        from m in _db.MAP_ServiceBill_MDAService.Where(t => t.SBSID == i.SBSID)
                                        from s in _db.MDA_Services.Where(t => t.MDAServiceID == m.MDAServiceID)
                                        select new { i.SBSIID, s.RevenueStreamID }).ToDictionary(t => t.SBSIID, t => t.RevenueStreamID);
                    foreach (var mObjSettlement in lstSettlement)
                    {
                        // The "ST" and "PA" prefixes keep settlement IDs and payment-account IDs
                        // apart in TransactionCount. All items of one settlement share the key, so
                        // a settlement counts once per stream.
                        string mStrKey = "ST" + mObjSettlement.SettlementID;
                        var lstItem = lstSettlementItem.Where(t => t.SettlementID == mObjSettlement.SettlementID).ToList();
                        if (lstItem.Count > 0)
                        {
                            foreach (var mObjItem in lstItem)
                            {
                                int? mIntStream = null;
                                // The assessment item is checked before the service-bill item. An
                                // item with neither match keeps a null stream and is dropped by
                                // the final filter.
                                if (mObjItem.AAIID != null && dcAAIStream.ContainsKey(mObjItem.AAIID.Value))
                                {
                                    mIntStream = dcAAIStream[mObjItem.AAIID.Value];
                                }
                                else if (mObjItem.SBSIID != null && dcSBSIStream.ContainsKey(mObjItem.SBSIID.Value))
                                {
                                    mIntStream = dcSBSIStream[mObjItem.SBSIID.Value];
                                }
                                // A null item amount counts as 0.
                                lstPayment.Add(new RevenueStreamPayment() { PaymentKey = mStrKey, RevenueStreamID = mIntStream, Amount = mObjItem.SettlementAmount.GetValueOrDefault() });
                            }
                        }
                        else
                        {
                            // With no items, the settlement's whole amount goes to the stream of
                            // the first line of its assessment, or of its service bill when
                            // AssessmentID is null. Lines are ordered by map row ID, so this is
                            // the lowest AARID or SBSID line, even if the bill spans several
                            // streams. A bill with no line here leaves the stream null.
                            var mObjLine = lstBillLine.FirstOrDefault(t => mObjSettlement.AssessmentID != null
                                ? t.BillTypeID == (int)EnumList.BillType.Assessment && t.BillID == mObjSettlement.AssessmentID
                                : t.BillTypeID == (int)EnumList.BillType.Service && t.BillID == mObjSettlement.ServiceBillID);
                            lstPayment.Add(new RevenueStreamPayment() { PaymentKey = mStrKey, RevenueStreamID = mObjLine != null ? mObjLine.RevenueStreamID : null, Amount = mObjSettlement.SettlementAmount.GetValueOrDefault() });
                        }
                    }
                }
                if (pIntPaymentTypeID == 0 || pIntPaymentTypeID == 2)
                {
                    // Rows without a stream are excluded in the database query; the period is
                    // checked in memory after ToList.
                    lstPayment.AddRange(_db.Payment_Account.Where(t => t.Active == true && t.RevenueStreamID != null).ToList()
                        .Where(t => InPeriod(t.PaymentDate, pIntTaxYear, pDtFromDate, pDtToDate))
                        .Select(t => new RevenueStreamPayment() { PaymentKey = "PA" + t.PaymentAccountID, RevenueStreamID = t.RevenueStreamID, Amount = t.Amount.GetValueOrDefault() }));
                }
                var dcStream = GetRevenueStreams(_db);
                // Entries with a null stream, or a stream missing from Revenue_Stream, are
                // dropped. For example, settlement 12 with items of 30 and 20 in stream 4, plus
                // payment account 5 of 50 in stream 4, give Amount 100 and TransactionCount 2.
                // Results are sorted by stream name.
                return lstPayment.Where(t => t.RevenueStreamID != null && dcStream.ContainsKey(t.RevenueStreamID.Value))
                    .GroupBy(t => t.RevenueStreamID.Value)
                    .Select(g => new usp_GetPaymentByRevenueStream_Result()
                    {
                        RevenueStreamName = dcStream[g.Key],
                        Amount = g.Sum(t => t.Amount),
                        TransactionCount = g.Select(t => t.PaymentKey).Distinct().Count()
                    }).OrderBy(t => t.RevenueStreamName).ToList();
            }
        }
        #endregion

        #region Bills
        /// <summary>
        /// The bills of a revenue stream: BillTypeID as EnumList.BillType (1 = assessment, 2 = service bill),
        /// BillStatusID = the bill's settlement status, TaxYear = the tax year of its rules/services, FromDate/ToDate = the bill date.
        /// </summary>
        public IList<usp_GetBillByRevenueStreamDetail_Result> BL_GetBillByRevenueStreamDetails(int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate, int pIntBillTypeID, int pIntBillStatusID, int pIntRevenueStreamID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // The filters apply to each line separately. TaxYear is the year on the rule or
                // service map row. InPeriod gets a tax year of 0, so it checks only the bill date.
                // A revenue-stream filter therefore shrinks a bill's Amount. For example, an
                // assessment with 100 in stream 1 and 50 in stream 2 shows 100 for stream 1.
                var lstLine = GetBillLines(_db).Where(t =>
                    (pIntTaxYear == 0 || t.TaxYear == pIntTaxYear) &&
                    InPeriod(t.BillDate, 0, pDtFromDate, pDtToDate) &&
                    (pIntBillTypeID == 0 || t.BillTypeID == pIntBillTypeID) &&
                    (pIntBillStatusID == 0 || t.SettlementStatusID == pIntBillStatusID) &&
                    (pIntRevenueStreamID == 0 || t.RevenueStreamID == pIntRevenueStreamID)).ToList();
                var dcStatus = _db.Settlement_Status.ToDictionary(t => t.SettlementStatusID, t => t.SettlementStatusName);
                var dcTaxPayer = GetTaxPayers(_db);
                // Grouping on both bill type and bill ID keeps an assessment and a service bill
                // with the same number apart.
                return lstLine.GroupBy(t => new { t.BillTypeID, t.BillID }).Select(g =>
                {
                    // Date, reference, taxpayer and status come from the bill row, so they are the
                    // same on every line, and the first line supplies them.
                    var mObjLine = g.First();
                    // An unknown taxpayer gives an empty TaxPayerInfo, so its name fields come out
                    // null.
                    TaxPayerInfo mObjTaxPayer = GetTaxPayer(dcTaxPayer, mObjLine.TaxPayerTypeID, mObjLine.TaxPayerID);
                    // BillStatusName is null when the status ID is null or not in
                    // Settlement_Status. Results are listed newest first.
                    return new usp_GetBillByRevenueStreamDetail_Result()
                    {
                        TaxPayerTypeName = mObjTaxPayer.TaxPayerTypeName,
                        TaxPayerRIN = mObjTaxPayer.TaxPayerRIN,
                        TaxPayerName = mObjTaxPayer.TaxPayerName,
                        BillDate = mObjLine.BillDate,
                        BillRef = mObjLine.BillRef,
                        BillStatusName = dcStatus.ContainsKey(mObjLine.SettlementStatusID.GetValueOrDefault()) ? dcStatus[mObjLine.SettlementStatusID.GetValueOrDefault()] : null,
                        Amount = g.Sum(t => t.Amount)
                    };
                }).OrderByDescending(t => t.BillDate).ToList();
            }
        }
        #endregion

        #region Bill aging
        /// <summary>The bills not fully paid by revenue stream: BillTypeID 1 = service bills, 2 = assessments (the page's list); StageID as AgingStage.</summary>
        public IList<usp_GetBillAgingByRevenueStream_Result> BL_GetBillAgingByRevenueStream(int pIntBillTypeID, int pIntStageID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                var dcStream = GetRevenueStreams(_db);
                // GetAgingLines yields only lines with a stream, so .Value cannot meet null here.
                // Amount adds the billed amounts of the unpaid bills' lines, with nothing paid
                // subtracted. TransactionCount counts distinct bills.
                return GetAgingLines(_db, pIntBillTypeID, pIntStageID)
                    .Where(t => dcStream.ContainsKey(t.RevenueStreamID.Value))
                    .GroupBy(t => t.RevenueStreamID.Value)
                    .Select(g => new usp_GetBillAgingByRevenueStream_Result()
                    {
                        RevenueStreamID = g.Key,
                        RevenueStreamName = dcStream[g.Key],
                        Amount = g.Sum(t => t.Amount),
                        TransactionCount = g.Select(t => new { t.BillTypeID, t.BillID }).Distinct().Count()
                    }).OrderBy(t => t.RevenueStreamName).ToList();
            }
        }

        /// <summary>The bills of one revenue stream in the aging report (same filters).</summary>
        public IList<usp_GetBillAgingDetailByRevenueStream_Result> BL_GetBillAgingDetailByRevenueStream(int? pIntBillTypeID, int? pIntStageID, int? pIntRevenueStreamID)
        {
            // Null and 0 both mean "all" for each filter, because the filters are read with
            // GetValueOrDefault.
            using (var _db = new WELVEBEXEntities())
            {
                var dcStatus = _db.Settlement_Status.ToDictionary(t => t.SettlementStatusID, t => t.SettlementStatusName);
                var dcTaxPayer = GetTaxPayers(_db);
                return GetAgingLines(_db, pIntBillTypeID.GetValueOrDefault(), pIntStageID.GetValueOrDefault())
                    .Where(t => pIntRevenueStreamID.GetValueOrDefault() == 0 || t.RevenueStreamID == pIntRevenueStreamID)
                    .GroupBy(t => new { t.BillTypeID, t.BillID }).Select(g =>
                    {
                        var mObjLine = g.First();
                        TaxPayerInfo mObjTaxPayer = GetTaxPayer(dcTaxPayer, mObjLine.TaxPayerTypeID, mObjLine.TaxPayerID);
                        // ContactNumber is the taxpayer's mobile number. The bills are listed
                        // oldest first.
                        return new usp_GetBillAgingDetailByRevenueStream_Result()
                        {
                            TaxPayerTypeName = mObjTaxPayer.TaxPayerTypeName,
                            TaxPayerRIN = mObjTaxPayer.TaxPayerRIN,
                            TaxPayerName = mObjTaxPayer.TaxPayerName,
                            ContactNumber = mObjTaxPayer.TaxPayerMobile,
                            ContactAddress = mObjTaxPayer.ContactAddress,
                            TaxPayerTIN = mObjTaxPayer.TaxPayerTIN,
                            BillRef = mObjLine.BillRef,
                            BillDate = mObjLine.BillDate,
                            Amount = g.Sum(t => t.Amount),
                            BillStatusName = dcStatus.ContainsKey(mObjLine.SettlementStatusID.GetValueOrDefault()) ? dcStatus[mObjLine.SettlementStatusID.GetValueOrDefault()] : null
                        };
                    }).OrderBy(t => t.BillDate).ToList();
            }
        }

        /// <summary>Aging stage of a bill date: 1 = up to 3 months old, 2 = 3 to 6, 3 = 6 to 12, 4 = more than 12 (a bill exactly 3 months old is in stage 2).</summary>
        private static int AgingStage(DateTime pDtBillDate, DateTime pDtNow)
        {
            // For example, a bill dated four months before now is not later than now minus 3
            // months, but it is later than now minus 6 months, so it gets stage 2.
            if (pDtBillDate > pDtNow.AddMonths(-3))
            {
                return 1;
            }
            if (pDtBillDate > pDtNow.AddMonths(-6))
            {
                return 2;
            }
            if (pDtBillDate > pDtNow.AddMonths(-12))
            {
                return 3;
            }
            // A bill exactly 12 months old, or older, gets stage 4.
            return 4;
        }

        private static List<RevenueStreamBillLine> GetAgingLines(WELVEBEXEntities _db, int pIntBillTypeID, int pIntStageID)
        {
            // the aging page's list: 1 = service bills, 2 = assessments
            int mIntBillTypeID = pIntBillTypeID == 1 ? (int)EnumList.BillType.Service : pIntBillTypeID == 2 ? (int)EnumList.BillType.Assessment : 0;
            // The current time is read once, so every line is staged against the same instant.
            DateTime mDtNow = CommUtil.GetCurrentDateTime();
            // Lines without a bill date are left out, because AgingStage needs a value. The
            // comparison with Paid is done in memory, so a null settlement status counts as not
            // paid and is kept.
            return GetBillLines(_db).Where(t => t.BillDate != null &&
                t.SettlementStatusID != (int)EnumList.SettlementStatus.Paid &&
                (mIntBillTypeID == 0 || t.BillTypeID == mIntBillTypeID) &&
                (pIntStageID == 0 || AgingStage(t.BillDate.Value, mDtNow) == pIntStageID)).ToList();
        }
        #endregion

        #region PoA taxpayers without an asset
        /// <summary>Taxpayers with a payment on account in the period (TaxYear, FromDate, ToDate of the payment date) who hold no active asset.</summary>
        public IList<usp_GetPOATaxPayerWithoutAsset_Result> BL_GetPOATaxPayerWithoutAsset(int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate, int pIntTaxPayerTypeID, int pIntTaxOfficeID)
        {
            using (var _db = new WELVEBEXEntities())
            {
                // Anonymous types compare by their fields, so Distinct and the later Contains work
                // on taxpayer type and ID pairs.
                var lstTaxPayer = _db.Payment_Account.Where(t => t.Active == true).ToList()
                    .Where(t => InPeriod(t.PaymentDate, pIntTaxYear, pDtFromDate, pDtToDate))
                    .Where(t => pIntTaxPayerTypeID == 0 || t.TaxPayerTypeID == pIntTaxPayerTypeID)
                    .Select(t => new { t.TaxPayerTypeID, t.TaxPayerID }).Distinct().ToList();
                // A taxpayer counts as an owner when it has at least one active asset link.
                var lstOwner = _db.MAP_TaxPayer_Asset.Where(t => t.Active == true).Select(t => new { t.TaxPayerTypeID, t.TaxPayerID }).Distinct().ToList();
                var dcTaxPayer = GetTaxPayers(_db);
                // The tax-office filter reads the taxpayer's TaxOfficeID. An unknown taxpayer gets
                // an empty row, which passes an office filter of 0 but is then removed by the RIN
                // check.
                return lstTaxPayer.Where(t => !lstOwner.Contains(t))
                    .Select(t => GetTaxPayer(dcTaxPayer, t.TaxPayerTypeID, t.TaxPayerID))
                    .Where(t => pIntTaxOfficeID == 0 || t.TaxOfficeID == pIntTaxOfficeID)
                    .Select(t => new usp_GetPOATaxPayerWithoutAsset_Result()
                    {
                        TaxPayerTypeName = t.TaxPayerTypeName,
                        TaxPayerRIN = t.TaxPayerRIN,
                        TaxPayerName = t.TaxPayerName,
                        TaxPayerMobileNumber = t.TaxPayerMobile,
                        TaxPayerAddress = t.ContactAddress
                    }).Where(t => t.TaxPayerRIN != null).OrderBy(t => t.TaxPayerName).ToList();
            }
        }
        #endregion

        #region Helpers
        private static List<RevenueStreamBillLine> GetBillLines(WELVEBEXEntities _db)
        {
            // Inner joins keep one line for each rule map row whose rule has a stream. Ordering by
            // AARID puts a bill's lowest map row first, which the settlement fallback relies on.
            var lstLine = (from a in _db.Assessments
                           where a.Active == true
                           from m in _db.MAP_Assessment_AssessmentRule.Where(t => t.AssessmentID == a.AssessmentID)
                           from r in _db.Assessment_Rules.Where(t => t.AssessmentRuleID == m.AssessmentRuleID && t.RevenueStreamID != null)
                           orderby m.AARID
                           select new RevenueStreamBillLine()
                           {
                               BillTypeID = (int)EnumList.BillType.Assessment,
                               BillID = a.AssessmentID,
                               BillRef = a.AssessmentRefNo,
                               TaxPayerID = a.TaxPayerID,
                               TaxPayerTypeID = a.TaxPayerTypeID,
                               BillDate = a.AssessmentDate,
                               SettlementStatusID = a.SettlementStatusID,
                               TaxYear = m.TaxYear,
                               RevenueStreamID = r.RevenueStreamID,
                               Amount = m.AssessmentRuleAmount
                           }).ToList();
            // Service-bill lines are appended after all assessment lines, built the same way from
            // the service map rows and ordered by SBSID.
            lstLine.AddRange((from b in _db.ServiceBills
                              where b.Active == true
                              from m in _db.MAP_ServiceBill_MDAService.Where(t => t.ServiceBillID == b.ServiceBillID)
                              from s in _db.MDA_Services.Where(t => t.MDAServiceID == m.MDAServiceID && t.RevenueStreamID != null)
                              orderby m.SBSID
                              select new RevenueStreamBillLine()
                              {
                                  BillTypeID = (int)EnumList.BillType.Service,
                                  BillID = b.ServiceBillID,
                                  BillRef = b.ServiceBillRefNo,
                                  TaxPayerID = b.TaxPayerID,
                                  TaxPayerTypeID = b.TaxPayerTypeID,
                                  BillDate = b.ServiceBillDate,
                                  SettlementStatusID = b.SettlementStatusID,
                                  TaxYear = m.ServiceBillYear,
                                  RevenueStreamID = s.RevenueStreamID,
                                  Amount = m.ServiceAmount
                              }).ToList());
            return lstLine;
        }

        private static Dictionary<int, string> GetRevenueStreams(WELVEBEXEntities _db)
        {
            // The whole Revenue_Stream table is read as ID-to-name pairs. A stream missing from it
            // causes its lines or payments to be dropped by the callers.
            return _db.Revenue_Stream.ToDictionary(t => t.RevenueStreamID, t => t.RevenueStreamName);
        }

        /// <summary>The date lies in the tax year (0 = any) and between the dates (whole days; null = open).</summary>
        private static bool InPeriod(DateTime? pDtDate, int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate)
        {
            // With no filters at all, this returns true even for a null date. Once any filter is
            // set, a null date fails.
            if (pIntTaxYear == 0 && pDtFromDate == null && pDtToDate == null)
            {
                return true;
            }
            // Only the date part is compared. For example, a ToDate of some day at 14:00 still
            // admits a payment at 18:00 on that day.
            return pDtDate != null
                && (pIntTaxYear == 0 || pDtDate.Value.Year == pIntTaxYear)
                && (pDtFromDate == null || pDtDate.Value.Date >= pDtFromDate.Value.Date)
                && (pDtToDate == null || pDtDate.Value.Date <= pDtToDate.Value.Date);
        }

        /// <summary>The companies and individuals (BLTaxPayerAsset.GetTaxPayers) with their type name, read once, by taxpayer type and id.</summary>
        private static Dictionary<string, TaxPayerInfo> GetTaxPayers(WELVEBEXEntities _db)
        {
            var dcType = _db.TaxPayer_Types.ToDictionary(t => t.TaxPayerTypeID, t => t.TaxPayerTypeName);
            var lstTaxPayer = BLTaxPayerAsset.GetTaxPayers(_db.Companies, _db.Individuals);
            foreach (TaxPayerInfo mObjTaxPayer in lstTaxPayer)
            {
                // The type name is written onto the shared TaxPayerInfo objects before they are
                // put in the dictionary. The code assumes TaxPayerTypeID is not null.
                mObjTaxPayer.TaxPayerTypeName = dcType.ContainsKey(mObjTaxPayer.TaxPayerTypeID.Value) ? dcType[mObjTaxPayer.TaxPayerTypeID.Value] : null;
            }
            // The key joins type and ID, so type 1 with ID 25 becomes "1-25". ToDictionary throws
            // if two taxpayers share a key.
            return lstTaxPayer.ToDictionary(t => t.TaxPayerTypeID + "-" + t.TaxPayerID);
        }

        /// <summary>The taxpayer of the type and id; a row without RIN or name when there is none.</summary>
        private static TaxPayerInfo GetTaxPayer(Dictionary<string, TaxPayerInfo> pDcTaxPayer, int? pIntTaxPayerTypeID, int? pIntTaxPayerID)
        {
            TaxPayerInfo mObjTaxPayer;
            // The key is built the same way as in GetTaxPayers. A null type or ID yields a key
            // such as "1-" that matches nothing, so an empty row is returned.
            return pDcTaxPayer.TryGetValue(pIntTaxPayerTypeID + "-" + pIntTaxPayerID, out mObjTaxPayer) ? mObjTaxPayer : new TaxPayerInfo();
        }
        #endregion
    }
}
