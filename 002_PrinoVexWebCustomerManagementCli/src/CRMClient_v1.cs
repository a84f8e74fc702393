/*
 * Ties a client to one environment: the base constructor stores the product id first, then the
 * base URL is set from the environment's lookup.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using PrinoVex.Web.CustomerManagement.Client.Models;
using PrinoVex.Web.CustomerManagement.Client.Helpers;

namespace PrinoVex.Web.CustomerManagement.Client
{
    public class CRMClient_v1 : CRMClient
    {
        public CRMClient_v1(Enums.Environment environment, long productId) : base(productId)
        {
            SetBaseUrl(UrlHelper.GetBaseUrl(environment));
        }
    }
}
