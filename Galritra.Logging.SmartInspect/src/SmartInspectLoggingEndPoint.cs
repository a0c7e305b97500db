using Gurock.SmartInspect;
using Microsoft.Extensions.Options;
using System;
using System.IO;

namespace Galritra.Logging
{
    /// <summary>
    /// Contains the logic for adding information to the log host.  The Start and End logging
    /// won't have a title, because we assume those will always work the same, where as the exception
    /// logging can provide a title, because it is context specific.
    /// </summary>
    internal sealed class SmartInspectLoggingEndPoint:ILoggingEndPoint, IDisposable
    {
        #region Private Fields

        private readonly SmartInspect smartInspectHost;
        private readonly object lockCookie = new object();
        /// <summary>
        /// This is the default live-viewer connection appended after the file connection. The
        /// Connections setter overwrites it.
        /// </summary>
        private string smartInspectConnectionsTemplate = @"pipe(reconnect=""true"", reconnect.interval=""10"")";

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// The connections of the log host.  Setting this replaces the connections with the given value.
        /// </summary>
        public string Connections
        {
            get
            {
                return smartInspectHost?.Connections;
            }
            set
            {
                smartInspectConnectionsTemplate = value;
                // The host is created in the constructor, so this check only matters if
                // construction failed partway through.
                if (this.smartInspectHost != null)
                {
                    this.smartInspectHost.Connections = this.smartInspectConnectionsTemplate;
                }
            }
        }

        /// <summary>
        /// Session name used within SmartInspect.
        /// </summary>
        public string SessionId
        {
            get; set;
        } = "Galritra Application Logging Session";

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Instantiates the object and prepares it for logging.
        /// </summary>
        /// <param name="options"></param>
        public SmartInspectLoggingEndPoint(IOptions<SmartInspectOptions> options)
        {
            this.ValidateOptions(options.Value);
            
            // The name of the application that all the sessions will be sent to.
            smartInspectHost = new SmartInspect(options.Value.ApplicationName);

            // Now we have to make our application log directory.
            string folder = Path.Combine(options.Value.BasePath, options.Value.ApplicationVendor, options.Value.ApplicationName, "Logs");
            // CreateDirectory builds any missing parent folders, so BasePath\Vendor\Name\Logs can
            // be created in a single call.
            if(Directory.Exists(folder) == false)
                Directory.CreateDirectory(folder);

            // See if we can load a configuration from the logging folder.
            string configurationFileName = Path.Combine(folder, "configuration.sic");
            // When a configuration file is present, it alone decides the connections, the enabled
            // state and the level. None of the settings in the else branch are applied, and the
            // host stays disabled unless the file enables it.
            if (File.Exists(configurationFileName) == true)
            {
                this.smartInspectHost.LoadConfiguration(configurationFileName);
            }
            else
            {
                // Now set up the output name for the log file.
                string logFileName = Path.Combine(folder, $@"{options.Value.ApplicationName}-Log.sil");

                // The file connection comes first, followed by the pipe template, joined by the
                // trailing comma. A Connections value set after construction replaces this whole
                // list, the file connection included.
                this.smartInspectHost.Connections = $@"file(filename=""{logFileName}"", append=true, maxparts=""20"", maxsize=""10240"", rotate=""weekly"", reconnect=""true"", reconnect.interval=""5""),"
                + this.smartInspectConnectionsTemplate;
                this.smartInspectHost.Enabled = true;
                this.smartInspectHost.Level = ConvertToSmartInspectLevel(options.Value.Level);
            }
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// This handles the cross over from our own enumeration to SmartInspect's level enumeration.
        /// They match up 1-to-1 so this is easy.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private Level ConvertToSmartInspectLevel(LoggingEndPointLevel level)
        {
            // This is a plain numeric cast, so it stays correct only while LoggingEndPointLevel
            // keeps the same underlying values as SmartInspect's Level.
            return (Level)level;
        }

        /// <summary>
        /// Make sure there's a session available, and if not create one.
        /// </summary>
        /// <returns></returns>
        private Session EnsureSession()
        {
            // The lock makes lookup-then-add atomic, so two threads logging at the same moment
            // can't each add a session with the same name.
            lock (this.lockCookie)
            {
                // The session is looked up by SessionId on every call, so changing SessionId at
                // runtime starts logging into a new session.
                Session result = smartInspectHost.GetSession(SessionId);
                if (result == null)
                    result = smartInspectHost.AddSession(SessionId);
                return result;
            }
        }

        /// <summary>
        /// Runs before any host or folder work, so missing settings fail construction instead of
        /// producing a path such as BasePath\\\\Logs.
        /// </summary>
        private void ValidateOptions(SmartInspectOptions options)
        {
            if(string.IsNullOrEmpty(options.ApplicationName))
                throw new ArgumentNullException("ApplicationName");
            if (string.IsNullOrEmpty(options.ApplicationVendor))
                throw new ArgumentNullException("ApplicationVendor");
            if (string.IsNullOrEmpty(options.BasePath))
                throw new ArgumentNullException("BasePath");
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Standard dispose method.
        /// </summary>
        public void Dispose()
        {
            smartInspectHost?.Dispose();
        }

        /// <summary>
        /// Method entry handling.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="name"></param>
        public void EnterMethod(LoggingEndPointLevel level, string name)
        {
            Session session = this.EnsureSession();
            session.EnterMethod(ConvertToSmartInspectLevel(level), name);
        }

        /// <summary>
        /// Method exit handling.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="name"></param>
        public void LeaveMethod(LoggingEndPointLevel level, string name)
        {
            Session session = this.EnsureSession();
            session.LeaveMethod(ConvertToSmartInspectLevel(level), name);
        }

        /// <summary>
        /// Log an error.
        /// </summary>
        /// <param name="message"></param>
        public void LogError(string message)
        {
            Session session = this.EnsureSession();
            session.LogError(message);
        }

        /// <summary>
        /// Log an exception.
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="title"></param>
        public void LogException(Exception exception, string title)
        {
            // A blank title or a null exception is silently dropped rather than throwing.
            if (string.IsNullOrWhiteSpace(title) || exception == null)
                return;

            Session session = this.EnsureSession();
            session.LogException(title, exception);
        }

        /// <summary>
        /// Log a new message.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="message"></param>
        public void LogMessage(LoggingEndPointLevel level, string message)
        {
            Session session = this.EnsureSession();
            switch (level)
            {
                case LoggingEndPointLevel.Debug:
                    session.LogDebug(message);
                    break;
                case LoggingEndPointLevel.Verbose:
                    session.LogVerbose(message);
                    break;
                // Every other level, including ones above Verbose and Debug, goes through the
                // plain message method.
                default:
                    session.LogMessage(message);
                    break;
            }
        }

        /// <summary>
        /// Log a warning.
        /// </summary>
        /// <param name="message"></param>
        public void LogWarning(string message)
        {
            Session session = this.EnsureSession();
            session.LogWarning(message);
        }
        #endregion Public Methods
    }
}
