/*
 * Entity classes for the two kinds of taxpayer, companies and individuals, plus the taxpayer-type
 * lookup and the staff users. AccountController finds a taxpayer by CompanyRIN or IndividualRIN
 * among rows whose Active is true, and a staff user by UserName. Properties marked NotMapped are
 * not columns; they only carry values while a request uses the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELVEBEX.BOL
{
    public class Company
    {
        [Key]
        public int CompanyID { get; set; }
        public string CompanyRIN { get; set; }
        public string CompanyName { get; set; }
        public string TIN { get; set; }
        public string MobileNumber1 { get; set; }
        public string MobileNumber2 { get; set; }
        public string EmailAddress1 { get; set; }
        public string EmailAddress2 { get; set; }
        public int? TaxOfficeID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public int? EconomicActivitiesID { get; set; }
        public int? NotificationMethodID { get; set; }
        public string ContactAddress { get; set; }
        public string CACRegistrationNumber { get; set; }
        /// <summary>
        /// Sign-in compares Active with true, so a company whose Active is null is treated like one
        /// whose Active is false.
        /// </summary>
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// Not stored in the database; it holds a value only for the lifetime of the object.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class Individual
    {
        [Key]
        public int IndividualID { get; set; }
        public string IndividualRIN { get; set; }
        public int? GenderID { get; set; }
        public int? TitleID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public DateTime? DOB { get; set; }
        public string TIN { get; set; }
        public string MobileNumber1 { get; set; }
        public string MobileNumber2 { get; set; }
        public string EmailAddress1 { get; set; }
        public string EmailAddress2 { get; set; }
        public string BiometricDetails { get; set; }
        public int? TaxOfficeID { get; set; }
        public int? MaritalStatusID { get; set; }
        public int? NationalityID { get; set; }
        public int? TaxPayerTypeID { get; set; }
        public int? EconomicActivitiesID { get; set; }
        public int? NotificationMethodID { get; set; }
        public string ContactAddress { get; set; }
        /// <summary>
        /// A null Active keeps an individual from signing in, just as false does, because Login
        /// matches only true.
        /// </summary>
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class TaxPayer_Types
    {
        [Key]
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public bool? Active { get; set; }
        /// <summary>
        /// UI_FillTaxPayerTypeDropDown reads this value: 1 lists active types plus the included
        /// ones, and any other value lists every type, including the int default of 0.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
        /// <summary>
        /// Comma-separated ids, e.g. "2,5", whose types stay in the dropdown even when inactive;
        /// empty entries are skipped, and text that is not a number becomes 0.
        /// </summary>
        [NotMapped]
        public string IncludeTaxPayerTypeIds { get; set; }
    }

    /// <summary>A staff user of the revenue service (signs in through Account/Login).</summary>
    public class MST_Users
    {
        [Key]
        public int UserID { get; set; }
        /// <summary>
        /// Login trims the entered name and matches this column for equality, among rows whose
        /// Active is true only.
        /// </summary>
        public string UserName { get; set; }
        public string ContactName { get; set; }
        public bool? Active { get; set; }
    }
}
