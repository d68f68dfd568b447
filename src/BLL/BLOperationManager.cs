using System;
using System.Collections.Generic;
using WELVEBEX.BOL;

namespace WELVEBEX.BLL
{
    /// <summary>The staff's revenue reports.</summary>
    public class BLOperationManager
    {
        public IList<usp_GetPaymentByRevenueStream_Result> BL_GetPaymentByRevenueStream(int pIntPaymentTypeID, int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate)
        {
            return new List<usp_GetPaymentByRevenueStream_Result>();
        }

        public IList<usp_GetBillByRevenueStreamDetail_Result> BL_GetBillByRevenueStreamDetails(int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate, int pIntBillTypeID, int pIntBillStatusID, int pIntRevenueStreamID)
        {
            return new List<usp_GetBillByRevenueStreamDetail_Result>();
        }

        public IList<usp_GetBillAgingByRevenueStream_Result> BL_GetBillAgingByRevenueStream(int pIntBillTypeID, int pIntStageID)
        {
            return new List<usp_GetBillAgingByRevenueStream_Result>();
        }

        public IList<usp_GetBillAgingDetailByRevenueStream_Result> BL_GetBillAgingDetailByRevenueStream(int? pIntBillTypeID, int? pIntStageID, int? pIntRevenueStreamID)
        {
            return new List<usp_GetBillAgingDetailByRevenueStream_Result>();
        }

        public IList<usp_GetPOATaxPayerWithoutAsset_Result> BL_GetPOATaxPayerWithoutAsset(int pIntTaxYear, DateTime? pDtFromDate, DateTime? pDtToDate, int pIntTaxPayerTypeID, int pIntTaxOfficeID)
        {
            return new List<usp_GetPOATaxPayerWithoutAsset_Result>();
        }
    }
}
