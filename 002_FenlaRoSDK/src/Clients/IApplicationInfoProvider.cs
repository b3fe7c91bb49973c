namespace FenlaRo.SDK.Clients
{
    /// <summary>
    /// Both properties are read-write, and the interface sets no rule for null or empty values.
    /// </summary>
    public interface IApplicationInfoProvider
    {
        /// <summary>
        /// Gets or sets the application Id.
        /// </summary>
        /// <value>The application Id.</value>
        string ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the application secret.
        /// </summary>
        /// <value>The application secret.</value>
        string ApplicationSecret { get; set; }
    }
}
