/*
 * Entity rows for the settlement area: an operation on a taxpayer's payment account moves an
 * amount from a taxpayer, named by type and id, to a bill, named by type and id. An audit log row
 * records a dated comment with the client address and staff id. Both are keyed by a long id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace WELVEBEX.BOL
{
    /// <summary>An operation on a taxpayer's payment account (e.g. a settlement of a bill from it).</summary>
    public class MAP_PaymentAccount_Operation
    {
        [Key]
        public long PAOID { get; set; }
        public int? OperationTypeID { get; set; }
        public DateTime? OperationDate { get; set; }
        /// <summary>
        /// The type and the id are read together, because companies and individuals are kept in
        /// separate tables, each with its own key.
        /// </summary>
        public int? From_TaxPayerTypeID { get; set; }
        public int? From_TaxPayerID { get; set; }
        public int? To_BillTypeID { get; set; }
        public int? To_BillID { get; set; }
        public decimal? Amount { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public class Audit_Log
    {
        [Key]
        public long AuditLogID { get; set; }
        public DateTime? LogDate { get; set; }
        public int? ASLID { get; set; }
        public string Comment { get; set; }
        public string IPAddress { get; set; }
        public int? StaffID { get; set; }
    }
}
