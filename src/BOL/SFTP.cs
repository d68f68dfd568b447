/*
 * Maps data submitters, data submission types and the link rows between them as entity classes,
 * with [Key] marking each primary key, and adds a list row that carries a submitter's linked types
 * as two strings of IDs and names. The submitter and link types hold nullable creator and
 * creation-date fields, and the submitter also holds modifier fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WELVEBEX.BOL
{
    public class SFTP_DataSubmitter
    {
        [Key]
        public int DataSubmitterID { get; set; }
        public string RIN { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// [NotMapped] keeps intStatus out of the table mapping, so it is never read from or
        /// written to the database and lives only in memory.
        /// </summary>
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class SFTP_DataSubmissionType
    {
        [Key]
        public int DataSubmissionTypeID { get; set; }
        public string DataSubmissionTypeName { get; set; }
        public bool? Active { get; set; }
        [NotMapped]
        public int intStatus { get; set; }
    }

    public class SFTP_MAP_DataSubmitter_DataSubmissionType
    {
        [Key]
        public long DSTDSID { get; set; }
        /// <summary>
        /// Both link columns are nullable, so a link row can exist with either side unset.
        /// </summary>
        public int? DataSubmitterID { get; set; }
        public int? DataSubmissionTypeID { get; set; }
        public bool? Active { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public class usp_GetSFTPDataSubmitterList_Result
    {
        public int? DataSubmitterID { get; set; }
        public string RIN { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Type IDs and names arrive as single strings rather than collections, so a caller must
        /// split them to get individual entries.
        /// </summary>
        public string DataSubmissionTypeIds { get; set; }
        public string DataSubmissionTypeNames { get; set; }
        public bool? Active { get; set; }
        public string ActiveText { get; set; }
    }
}
