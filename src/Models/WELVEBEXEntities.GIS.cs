using Microsoft.EntityFrameworkCore;
using WELVEBEX.Web.GISModels;

namespace WELVEBEX.Models
{
    public partial class WELVEBEXEntities
    {
        public DbSet<GISFileHolder> GISFileHolder { get; set; }
        public DbSet<GISFileParty> GISFileParty { get; set; }
        public DbSet<GISFileInvoice> GISFileInvoice { get; set; }
        public DbSet<GISFileInvoiceItem> GISFileInvoiceItem { get; set; }
        public DbSet<GISFileAssessment> GISFileAssessment { get; set; }
        public DbSet<GISFileAssessmentItem> GISFileAssessmentItem { get; set; }
        public DbSet<GISFileAsset> GISFileAsset { get; set; }
    }
}
