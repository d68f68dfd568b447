using System.ComponentModel.DataAnnotations;

namespace WELVEBEX.Web.Models
{
    public class SFTPDataSubmitterViewModel
    {
        public int DataSubmitterID { get; set; }

        [Required(ErrorMessage = "Enter RIN")]
        [Display(Name = "RIN")]
        public string SubmitterRIN { get; set; }

        [Required(ErrorMessage = "Enter User Name")]
        [Display(Name = "User Name")]
        public string UserName { get; set; }

        [Required(ErrorMessage = "Enter Password")]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        [Required(ErrorMessage = "Enter Confirm Password")]
        [DataType(DataType.Password)]
        [Display(Name = "Confirm Password")]
        [Compare("Password", ErrorMessage = "Password and Confirm Password do not match")]
        public string ConfirmPassword { get; set; }

        [Display(Name = "Data Submission Types")]
        public int[] DataSubmissionTypeID { get; set; }

        public bool Active { get; set; }
    }
}
