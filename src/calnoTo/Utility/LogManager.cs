using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace calnoTo.Utility
{
    /// <summary>
    /// Static-only access point to one shared LogWriter; the private constructor blocks instances.
    /// </summary>
    public class LogManager
    {
        //Variable declaration
        private static LogWriter m_LogWriter;
        private LogManager()
        {
        }

        //Sync for monitor whether instance is available or not
        private static object m_Sync = new object();
        /// <summary>
        /// Getter method for LogWriter instance
        /// </summary>
        public static LogWriter LogWriterInstance
        {
            get
            {
                if (m_LogWriter == null)
                {
                    lock (m_Sync)
                    {
                        // Checked again inside the lock so concurrent first callers still create
                        // only one writer from the container.
                        if (m_LogWriter == null)
                        {
                            //Creates single instance of LogWriter
                            m_LogWriter = EnterpriseLibraryContainer.Current.GetInstance<LogWriter>();
                        }
                    }
                }
                return m_LogWriter;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Writes string message to text file defined in Enterprise library
        /// </summary>
        /// <param name="message">Message of type string which need to be written to file</param>
        public static void WriteToFile(string message)
        {
            // Resolves the writer through the property on first use, so the first write triggers
            // the container lookup.
            if (m_LogWriter == null)
            {
                m_LogWriter = LogWriterInstance;
            }

            // When logging is disabled in configuration, the message is dropped without error.
            if (!(m_LogWriter.IsLoggingEnabled()))
            {
                return;
            }

            m_LogWriter.Write(message);
        }

        /// <summary>
        /// Writes log entry of specified type to log file
        /// </summary>
        /// <param name="message">Message to be written to File</param>
        /// <param name="logType">Log type entry for message</param>
        public static void WriteToFile(string message, LOG_TYPE logType)
        {
            if (m_LogWriter == null)
            {
                m_LogWriter = LogWriterInstance;
            }

            if (!(m_LogWriter.IsLoggingEnabled()))
            {
                return;
            }

            LogEntry entry = new LogEntry();
            entry.Message = message;

            // The severity becomes the entry title; any value other than exception, info or error
            // gets the debug title.
            if (logType == LOG_TYPE.LOG_TYPE_EXCEPTION)
            {
                entry.Title = GlobalConstants.LOG_EXCEPTION_STR;
            }
            else if (logType == LOG_TYPE.LOG_TYPE_INFO)
            {
                entry.Title = GlobalConstants.LOG_INFO_STR;
            }
            else if (logType == LOG_TYPE.LOG_TYPE_ERROR)
            {
                entry.Title = GlobalConstants.LOG_ERROR_STR;
            }
            else
            {
                entry.Title = GlobalConstants.LOG_DEBUG_STR;
            }
            m_LogWriter.Write(entry);
        }
    }
}
