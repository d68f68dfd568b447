using Microsoft.EntityFrameworkCore;
using WELVEBEX.BOL;

namespace WELVEBEX.Models
{
    /// <summary>The entity sets of the staff's settlement screens (OperationManager).</summary>
    public partial class WELVEBEXEntities
    {
        public DbSet<MAP_PaymentAccount_Operation> MAP_PaymentAccount_Operation { get; set; }
        public DbSet<Audit_Log> Audit_Log { get; set; }
    }
}
