/*
 * Carries the outcome of a license check: activation id and status, int-typed quota counts unlike
 * LicenseQuota's longs, a message and an issuer signature.
 */
namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class LicenseValidity
    {
        public long ActivationID { get; set; }
        public bool ActivationStatus { get; set; }
        public int Quota { get; set; }
        public int Remaining { get; set; }
        public int Consumed { get; set; }
        public string Message { get; set; }
        public string IssuerSignature { get; set; }
    }
}
