/*
 * Holds the base addresses for the API and the service in test and production, plus path suffixes
 * and a hub name; the fields are static but not readonly.
 */
namespace FenlaRo.SDK.Clients
{
    public static class Constants
    {
        /// <summary>
        /// The endpoint selection in BaseClient chooses between these two addresses.
        /// </summary>
        public static string TestAPIUrl = "https://testapi.vendor.example/api/";
        public static string ProdAPIUrl = "https://api.vendor.example/api/";

        public static string BaseProdServiceUrl = "https://service.vendor.example/";
        public static string BaseTestServiceUrl = "https://testservice.vendor.example/";
        
        public static string ServiceSignalRUrlPostfix = "signalr";
        public static string ServiceAPIUrlPostfix = "api/v1/";

        public static string SignalRHubName = "NotificationHub";
    }
}
