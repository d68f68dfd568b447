using System.Linq;
using System.Web.Mvc;
using WELVEBEX.BLL;
using WELVEBEX.BOL;
using WELVEBEX.Common;

namespace WELVEBEX.Web.Controllers
{
    public partial class OperationManagerController
    {
        /// <summary>The active assessments and service bills not fully settled, each linking to its settlement page.</summary>
        public ActionResult PoASettlement()
        {
            bool check = new UtilityController().CheckAccess(getUrl());
            if (!check)
            {
                return RedirectToAction("AccessDenied", "Utility");
            }
            ViewBag.AssessmentList = new BLAssessment().BL_GetAssessmentList(new Assessment { IntStatus = (int)EnumList.ActiveStatus.Active })
                .Where(t => t.SettlementAmount.GetValueOrDefault() < t.AssessmentAmount.GetValueOrDefault()).ToList();
            ViewBag.ServiceBillList = new BLServiceBill().BL_GetServiceBillList(new ServiceBill { IntStatus = (int)EnumList.ActiveStatus.Active })
                .Where(t => t.SettlementAmount.GetValueOrDefault() < t.ServiceBillAmount.GetValueOrDefault()).ToList();
            return View();
        }

        /// <summary>The form that asks the GIS service for a page of files (posts PageNo to CallGISApi).</summary>
        public ActionResult GISSearchParameter()
        {
            bool check = new UtilityController().CheckAccess(getUrl());
            if (!check)
            {
                return RedirectToAction("AccessDenied", "Utility");
            }
            return View();
        }
    }
}
