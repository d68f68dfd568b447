using Microsoft.EntityFrameworkCore;
using WELVEBEX.BOL;

namespace WELVEBEX.Models
{
    /// <summary>The entity sets of the taxpayer panels (CorporatePanel, IndividualPanel).</summary>
    public partial class WELVEBEXEntities
    {
        public DbSet<Tax_Offices> Tax_Offices { get; set; }
        public DbSet<Economic_Activities> Economic_Activities { get; set; }
        public DbSet<Notification_Method> Notification_Method { get; set; }
        public DbSet<Gender> Gender { get; set; }
        public DbSet<Title> Title { get; set; }
        public DbSet<MaritalStatus> MaritalStatus { get; set; }
        public DbSet<Nationality> Nationality { get; set; }
        public DbSet<LGA> LGA { get; set; }
        public DbSet<Town> Town { get; set; }
        public DbSet<Ward> Ward { get; set; }
        public DbSet<Size> Size { get; set; }
        public DbSet<Business_Types> Business_Types { get; set; }
        public DbSet<Business_Category> Business_Category { get; set; }
        public DbSet<Business_Sector> Business_Sector { get; set; }
        public DbSet<Business_SubSector> Business_SubSector { get; set; }
        public DbSet<Business_Structure> Business_Structure { get; set; }
        public DbSet<Business_Operation> Business_Operation { get; set; }
        public DbSet<Land_Purpose> Land_Purpose { get; set; }
        public DbSet<Land_Function> Land_Function { get; set; }
        public DbSet<Land_Development> Land_Development { get; set; }
        public DbSet<Land_Ownership> Land_Ownership { get; set; }
        public DbSet<Land_StreetCondition> Land_StreetCondition { get; set; }
        public DbSet<Vehicle_Types> Vehicle_Types { get; set; }
        public DbSet<Vehicle_SubTypes> Vehicle_SubTypes { get; set; }
        public DbSet<Vehicle_Purpose> Vehicle_Purpose { get; set; }
        public DbSet<Vehicle_Function> Vehicle_Function { get; set; }
        public DbSet<Vehicle_Ownership> Vehicle_Ownership { get; set; }
        public DbSet<Building_Types> Building_Types { get; set; }
        public DbSet<Building_Completion> Building_Completion { get; set; }
        public DbSet<Building_Purpose> Building_Purpose { get; set; }
        public DbSet<Building_Ownership> Building_Ownership { get; set; }
        public DbSet<Unit_Purpose> Unit_Purpose { get; set; }
        public DbSet<Unit_Function> Unit_Function { get; set; }
        public DbSet<Unit_Occupancy> Unit_Occupancy { get; set; }
        public DbSet<TaxPayer_Roles> TaxPayer_Roles { get; set; }
        public DbSet<Settlement_Status> Settlement_Status { get; set; }
        public DbSet<Settlement_Method> Settlement_Method { get; set; }
        public DbSet<Computation> Computation { get; set; }
        public DbSet<Building_BuildingUnit> Building_BuildingUnit { get; set; }
        public DbSet<MAP_Building_BuildingUnit> MAP_Building_BuildingUnit { get; set; }
        public DbSet<Assessment> Assessments { get; set; }
        public DbSet<Assessment_Rules> Assessment_Rules { get; set; }
        public DbSet<MAP_Assessment_AssessmentRule> MAP_Assessment_AssessmentRule { get; set; }
        public DbSet<Assessment_Items> Assessment_Items { get; set; }
        public DbSet<MAP_Assessment_AssessmentItem> MAP_Assessment_AssessmentItem { get; set; }
        public DbSet<MAP_Assessment_Adjustment> MAP_Assessment_Adjustment { get; set; }
        public DbSet<MAP_Assessment_LateCharge> MAP_Assessment_LateCharge { get; set; }
        public DbSet<MAP_AssessmentRule_SettlementMethod> MAP_AssessmentRule_SettlementMethod { get; set; }
        public DbSet<ServiceBill> ServiceBills { get; set; }
        public DbSet<MDA_Services> MDA_Services { get; set; }
        public DbSet<MDA_Service_Items> MDA_Service_Items { get; set; }
        public DbSet<MAP_ServiceBill_MDAService> MAP_ServiceBill_MDAService { get; set; }
        public DbSet<MAP_ServiceBill_MDAServiceItem> MAP_ServiceBill_MDAServiceItem { get; set; }
        public DbSet<MAP_ServiceBill_Adjustment> MAP_ServiceBill_Adjustment { get; set; }
        public DbSet<MAP_ServiceBill_LateCharge> MAP_ServiceBill_LateCharge { get; set; }
        public DbSet<MAP_MDAService_SettlementMethod> MAP_MDAService_SettlementMethod { get; set; }
        public DbSet<Settlement> Settlements { get; set; }
        public DbSet<MAP_Settlement_SettlementItem> MAP_Settlement_SettlementItem { get; set; }
        public DbSet<Notification> Notifications { get; set; }
        public DbSet<Payment_Account> Payment_Account { get; set; }
    }
}
