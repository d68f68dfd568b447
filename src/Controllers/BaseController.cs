using System.Linq;
using System.Web.Mvc;
using WELVEBEX.BOL;
using WELVEBEX.Models;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>
    /// What the controllers call on this: the database context and the UI_Fill…DropDown helpers
    /// (each puts a SelectList of the lookup's active rows into ViewBag.&lt;Name&gt;List).
    /// The helpers of each area are in further partial files.
    /// </summary>
    public partial class BaseController : Controller
    {
        protected readonly WELVEBEXEntities _db;
        protected readonly WELVEBEXEntities _appDbContext;

        public BaseController()
        {
            _db = new WELVEBEXEntities();
            _appDbContext = _db;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _db.Dispose();
            }
            base.Dispose(disposing);
        }

        public void UI_FillSFTPDataSubmissionTypeDropDown(SFTP_DataSubmissionType pObjDataSubmissionType)
        {
            var lstType = _db.SFTP_DataSubmissionType.Where(t => t.Active == true).OrderBy(t => t.DataSubmissionTypeName).ToList();
            ViewBag.DataSubmissionTypeList = new SelectList(lstType, "DataSubmissionTypeID", "DataSubmissionTypeName");
        }
    }
}
