/*
 * Pairs an activation code with a license category, which JSON carries under "ResourceName" as a
 * member name such as "Machine".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrinoVex.Web.CustomerManagement.Client.Models
{
    public class LicenseDetails
    {
        [JsonProperty("ResourceName")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Enums.LicenseCategory LicenseCategory { get; set; }
        public string ActivationCode { get;  set; }
    }
}
