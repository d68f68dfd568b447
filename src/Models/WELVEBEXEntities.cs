using System.Configuration;
using System.IO;
using Microsoft.EntityFrameworkCore;
using WELVEBEX.BOL;

namespace WELVEBEX.Models
{
    /// <summary>
    /// The application's database (PostgreSQL). The schema is created from this model at
    /// application start; a newly created database then gets App_Data/seed.sql.
    /// The entity sets of each area are declared in further partial files.
    /// </summary>
    public partial class WELVEBEXEntities : DbContext
    {
        public DbSet<MST_Users> MST_Users { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<Individual> Individuals { get; set; }
        public DbSet<TaxPayer_Types> TaxPayer_Types { get; set; }
        public DbSet<Asset_Types> Asset_Types { get; set; }
        public DbSet<Building> Buildings { get; set; }
        public DbSet<Business> Businesses { get; set; }
        public DbSet<Land> Lands { get; set; }
        public DbSet<Vehicle> Vehicles { get; set; }
        public DbSet<MAP_TaxPayer_Asset> MAP_TaxPayer_Asset { get; set; }
        public DbSet<SFTP_DataSubmitter> SFTP_DataSubmitter { get; set; }
        public DbSet<SFTP_DataSubmissionType> SFTP_DataSubmissionType { get; set; }
        public DbSet<SFTP_MAP_DataSubmitter_DataSubmissionType> SFTP_MAP_DataSubmitter_DataSubmissionType { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["WELVEBEXEntities"].ConnectionString);
            }
        }

        /// <summary>Creates the schema when the database does not exist yet and loads the seed file into it.</summary>
        public static void InitializeDatabase(string pStrSeedFile)
        {
            using (var db = new WELVEBEXEntities())
            {
                if (!db.Database.EnsureCreated() || !File.Exists(pStrSeedFile))
                {
                    return;
                }
                var connection = db.Database.GetDbConnection();
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(pStrSeedFile);
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
