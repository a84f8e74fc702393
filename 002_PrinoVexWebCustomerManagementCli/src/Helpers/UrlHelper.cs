/*
 * Picks the customer-management service's base URL from the environment, one fixed URL for each of
 * Development, Staging and Production.
 */
using System;

namespace PrinoVex.Web.CustomerManagement.Client.Helpers
{
    public static class UrlHelper
    {
        /// <summary>
        /// The base URL of the customer-management service in the given environment.
        /// </summary>
        public static string GetBaseUrl(Enums.Environment environment)
        {
            switch (environment)
            {
                case Enums.Environment.Development:
                    return "https://crm-dev.vendor.example/api/";
                case Enums.Environment.Staging:
                    return "https://crm-staging.vendor.example/api/";
                case Enums.Environment.Production:
                    return "https://crm.vendor.example/api/";
                // Any other value, such as a number cast to the enum, throws
                // ArgumentOutOfRangeException naming the parameter.
                default:
                    throw new ArgumentOutOfRangeException("environment");
            }
        }
    }
}
