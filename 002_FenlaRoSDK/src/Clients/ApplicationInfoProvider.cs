/*
 * Plain holder for the application id and secret, with no checks.
 */
namespace FenlaRo.SDK.Clients
{
    public class ApplicationInfoProvider : IApplicationInfoProvider
    {
        public string ApplicationId { get; set; }

        public string ApplicationSecret { get; set; }
    }
}
