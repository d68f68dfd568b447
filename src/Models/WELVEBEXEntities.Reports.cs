using Microsoft.EntityFrameworkCore;
using WELVEBEX.BOL;

namespace WELVEBEX.Models
{
    public partial class WELVEBEXEntities
    {
        public DbSet<Revenue_Stream> Revenue_Stream { get; set; }
    }
}
