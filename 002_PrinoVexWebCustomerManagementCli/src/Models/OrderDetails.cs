/*
 * Describes an order by its quota, license type and category, status, product id and evaluation
 * mode. OrderDetailsHistory separately records a quota with a reference id and comments.
 */
namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class OrderDetails
    {
        public int Quota { get; set; }
        public Enums.LicenseType LicenseType { get; set; }
        public Enums.LicenseCategory LicenseCategory { get; set; }
        public Enums.OrderStatus Status { get; set; }
        public long ProductID { get; set; }
        public Enums.LicenseEvaluation LicenseEvaluation { get; set; }
    }
    public class OrderDetailsHistory
    {
        public int Quota { get; set; }
        public string ReferenceID { get; set; }
        public string Comments { get; set; }

    }
}
