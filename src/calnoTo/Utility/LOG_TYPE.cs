/*
 * Names four log levels and adds aliases: WARNING shares the error value, and DEBUG, DEBUGLOG and
 * TRACE share the debug value, so code cannot tell aliases apart.
 */
using calnoTo.Class;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;


namespace calnoTo.Utility
{
     public enum LOG_TYPE
    {
        LOG_TYPE_INFO = 0,
        LOG_TYPE_DBG = 1,
        LOG_TYPE_EXCEPTION = 2,
        LOG_TYPE_ERROR = 3,
        ERROR = LOG_TYPE_ERROR,
        WARNING = LOG_TYPE_ERROR,
        DEBUG = LOG_TYPE_DBG,
        DEBUGLOG = LOG_TYPE_DBG,
        TRACE = LOG_TYPE_DBG,
        INFO = LOG_TYPE_INFO,
        EXCEPTION = LOG_TYPE_EXCEPTION
    }
}
