/*
 * Builds a client with product id 1001 for each Environment value and prints its id and base URL,
 * then prints a Machine license's details serialized to JSON with Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;
using PrinoVex.Web.CustomerManagement.Client;
using PrinoVex.Web.CustomerManagement.Client.Models;

namespace Example
{
    class Program
    {
        static void Main()
        {
            foreach (Enums.Environment environment in Enum.GetValues(typeof(Enums.Environment)))
            {
                CRMClient_v1 client = new CRMClient_v1(environment, 1001);
                Console.WriteLine(environment + ": product " + client.ProductId + " at " + client.BaseUrl);
            }
            LicenseDetails details = new LicenseDetails { LicenseCategory = Enums.LicenseCategory.Machine, ActivationCode = "ABCD-1234" };
            Console.WriteLine(JsonConvert.SerializeObject(details));
        }
    }
}
