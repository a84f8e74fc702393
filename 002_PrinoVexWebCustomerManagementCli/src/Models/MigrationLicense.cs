/*
 * Records one migration license consumption: its id, the source and destination email addresses,
 * the provider at each end, and the machine name.
 */
namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class MigrationLicense
    {
        public string ConsumptionID { get; set; }
        public string SourceEmailID { get; set; }
        public string DestinationEmailID { get; set; }
        public Enums.MigrationProvider Source { get; set; }
        public Enums.MigrationProvider Destination { get; set; }
        public string MachineName { get; set; }
    }
}
