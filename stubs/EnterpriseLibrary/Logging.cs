// Stand-in for Enterprise Library logging (not served by the package registry): only the members
// that calnoTo's LogManager calls. Each entry is appended as one line (time, title, message) to
// the log file in the running program's folder.
using System;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>
    /// Where the log writer appends its lines.
    /// </summary>
    public static class LoggingSettings
    {
        public static string LogFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trace.log");
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public string Title { get; set; }
        public object Message { get; set; }
    }

    public class LogWriter
    {
        private static readonly object m_Sync = new object();

        public bool IsLoggingEnabled()
        {
            return true;
        }

        public void Write(object message)
        {
            this.Write(new LogEntry { Title = string.Empty, Message = message });
        }

        public void Write(LogEntry entry)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, entry.Title, entry.Message);
            lock (m_Sync)
            {
                File.AppendAllText(Configuration.LoggingSettings.LogFilePath, line + Environment.NewLine);
            }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    public class EnterpriseLibraryContainer
    {
        private static readonly EnterpriseLibraryContainer current = new EnterpriseLibraryContainer();

        public static EnterpriseLibraryContainer Current
        {
            get { return current; }
        }

        public T GetInstance<T>() where T : new()
        {
            return new T();
        }
    }
}
