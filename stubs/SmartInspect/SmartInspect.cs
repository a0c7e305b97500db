// Stand-in for Gurock.SmartInspect: only the members that Galritra.Logging.SmartInspect calls. It writes
// every log entry as one text line to the file that the "file(filename=...)" connection names; other
// connections (pipe, tcp) have no receiver here and are ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Gurock.SmartInspect
{
    public enum Level
    {
        Debug = 0,
        Verbose = 1,
        Message = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
        Control = 6
    }

    public class SmartInspect : IDisposable
    {
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly object writeLock = new object();
        private string connections;

        public SmartInspect(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; }

        public string Connections
        {
            get => connections;
            set
            {
                connections = value;
                Match match = Regex.Match(value ?? string.Empty, @"file\s*\(\s*filename\s*=\s*""([^""]*)""");
                LogFileName = match.Success ? match.Groups[1].Value : null;
            }
        }

        public bool Enabled { get; set; }

        public Level Level { get; set; } = Level.Debug;

        internal string LogFileName { get; private set; }

        /// <summary>Reads "key = value" lines: connections, enabled and level.</summary>
        public void LoadConfiguration(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                int split = line.IndexOf('=');
                if (split < 0)
                    continue;
                string key = line.Substring(0, split).Trim().ToLowerInvariant();
                string value = line.Substring(split + 1).Trim();
                // Only the connections, enabled and level keys are read here. Other keys of the
                // real configuration format, such as appname, are skipped without notice.
                if (key == "connections")
                    Connections = value;
                else if (key == "enabled")
                    Enabled = bool.Parse(value);
                else if (key == "level")
                    Level = (Level)Enum.Parse(typeof(Level), value, true);
            }
        }

        public Session GetSession(string sessionName)
        {
            lock (sessions)
                return sessions.TryGetValue(sessionName, out Session session) ? session : null;
        }

        public Session AddSession(string sessionName)
        {
            lock (sessions)
            {
                var session = new Session(this, sessionName);
                sessions[sessionName] = session;
                return session;
            }
        }

        internal void Write(Level level, string sessionName, string text)
        {
            if (!Enabled || level < Level || string.IsNullOrEmpty(LogFileName))
                return;
            lock (writeLock)
                File.AppendAllText(LogFileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{level}\t{AppName}\t{sessionName}\t{text}{Environment.NewLine}");
        }

        /// <summary>
        /// Dispose here only turns Enabled off, so setting Enabled to true afterwards logs again;
        /// the real SmartInspect also disconnects and releases its connections when disposed.
        /// </summary>
        public void Dispose()
        {
            Enabled = false;
        }
    }

    public class Session
    {
        private readonly SmartInspect parent;

        internal Session(SmartInspect parent, string name)
        {
            this.parent = parent;
            Name = name;
        }

        public string Name { get; }

        public void EnterMethod(Level level, string methodName) => parent.Write(level, Name, "Enter: " + methodName);

        public void LeaveMethod(Level level, string methodName) => parent.Write(level, Name, "Leave: " + methodName);

        public void LogDebug(string title) => parent.Write(Level.Debug, Name, title);

        public void LogVerbose(string title) => parent.Write(Level.Verbose, Name, title);

        public void LogMessage(string title) => parent.Write(Level.Message, Name, title);

        public void LogWarning(string title) => parent.Write(Level.Warning, Name, title);

        public void LogError(string title) => parent.Write(Level.Error, Name, title);

        public void LogException(string title, Exception exception) => parent.Write(Level.Error, Name, title + ": " + exception);
    }
}
