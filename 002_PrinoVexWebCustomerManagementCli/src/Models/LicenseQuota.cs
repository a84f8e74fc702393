/*
 * Holds a license's total quota with its consumed and remaining counts, all as long integers.
 */
namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class LicenseQuota
    {
        public long Quota { get; set; }
        public long Consumed { get; set; }
        public long Remaining { get; set; }    
    }
}
