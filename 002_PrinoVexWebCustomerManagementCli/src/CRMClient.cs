namespace PrinoVex.Web.CustomerManagement.Client
{
    /// <summary>
    /// Base of the versioned clients: keeps the product id and the base URL of the service.
    /// </summary>
    public abstract class CRMClient
    {
        public long ProductId { get; private set; }
        public string BaseUrl { get; private set; }

        protected CRMClient(long productId)
        {
            ProductId = productId;
        }

        protected void SetBaseUrl(string baseUrl)
        {
            BaseUrl = baseUrl;
        }
    }
}
