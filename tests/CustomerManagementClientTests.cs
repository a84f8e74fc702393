/*
 * Checks the customer-management client: each environment gives a client its own base URL while
 * the product id is kept, and Newtonsoft.Json writes the license category by name but order status
 * as a number.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrinoVex.Web.CustomerManagement.Client;
using PrinoVex.Web.CustomerManagement.Client.Models;
using Xunit;

public class CustomerManagementClientTests
{
    [Fact]
    public void EachEnvironmentGetsItsOwnBaseUrlAndTheProductIdIsKept()
    {
        CRMClient_v1[] clients = new[] { Enums.Environment.Development, Enums.Environment.Staging, Enums.Environment.Production }
            .Select(environment => new CRMClient_v1(environment, 42)).ToArray();

        Assert.All(clients, client => Assert.Equal(42, client.ProductId));
        Assert.All(clients, client => Assert.Contains(".vendor.example/", client.BaseUrl));
        // Three distinct URLs show that no two environments share one.
        Assert.Equal(3, clients.Select(client => client.BaseUrl).Distinct().Count());
    }

    [Fact]
    public void LicenseCategoryGoesByNameUnderResourceNameAndPlainEnumsGoAsNumbers()
    {
        string json = JsonConvert.SerializeObject(new LicenseDetails { LicenseCategory = Enums.LicenseCategory.Team, ActivationCode = "A-1" });

        // LicenseCategory is written as its name under the JSON key ResourceName, and reads back
        // as the same value.
        Assert.Equal("Team", (string)JObject.Parse(json)["ResourceName"]);
        Assert.Equal(Enums.LicenseCategory.Team, JsonConvert.DeserializeObject<LicenseDetails>(json).LicenseCategory);
        JObject order = JObject.Parse(JsonConvert.SerializeObject(new OrderDetails { Status = Enums.OrderStatus.License_Sent }));
        // OrderStatus is written as a plain number; License_Sent is 2.
        Assert.Equal(JTokenType.Integer, order["Status"].Type);
        Assert.Equal(2, (int)order["Status"]);
    }
}
