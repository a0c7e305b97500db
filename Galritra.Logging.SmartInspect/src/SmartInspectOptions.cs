namespace Galritra.Logging
{
    /// <summary>
    /// This class is used to define the options for SmartInspect logging.
    /// </summary>
    public class SmartInspectOptions
    {
        #region Public Properties

        /// <summary>
        /// Application name via Applicaiton Context.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Application vendor name.
        /// </summary>
        public string ApplicationVendor { get; set; }

        /// <summary>
        /// Typically this will be set to the Local Data location.  
        /// Logs are written to {BasePath}\{Vendor Name}\{ApplicationName}\Logs
        /// </summary>
        public string BasePath { get; set; }

        /// <summary>
        /// Overall log level for this application.
        /// </summary>
        public LoggingEndPointLevel Level { get; set; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Formatted string for diagnostic purposes.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lists all four settings by property name, which makes it easy to see which defaults
            // were resolved.
            return new ObjectStringBuilder().AppendProperty(nameof(this.ApplicationName), this.ApplicationName)
                .AppendProperty(nameof(this.ApplicationVendor), this.ApplicationVendor)
                .AppendProperty(nameof(this.BasePath), this.BasePath)
                .AppendProperty(nameof(this.Level), this.Level).ToString();
        }
        #endregion Public Methods
    }
}
