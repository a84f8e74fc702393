/*
 * Wraps a single string consumption id, the only field of a machine license.
 */
namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class MachineLicense
    {
        public string ConsumptionID { get; set; }
    }
}
