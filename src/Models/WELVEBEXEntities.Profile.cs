using Microsoft.EntityFrameworkCore;
using WELVEBEX.BOL;

namespace WELVEBEX.Models
{
    public partial class WELVEBEXEntities
    {
        public DbSet<Profile> Profiles { get; set; }
        public DbSet<MAP_Profile_TaxPayer> MAP_Profile_TaxPayer { get; set; }
        public DbSet<MAP_Profile_Asset> MAP_Profile_Asset { get; set; }
    }
}
