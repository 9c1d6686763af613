/*
 * Writes messages and exceptions through log4net at five levels. Each method looks up a logger for
 * the executing assembly's repository, named after the LZLogger type, and passes the message and
 * exception to it. Where the output goes depends on the log4net configuration loaded for that
 * repository.
 */
using log4net;
using System;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class LZLogger
    {

        public static void DebugLog(object message, Exception exception)
        {
            // GetCurrentMethod().DeclaringType is LZLogger, so every message is logged under that
            // type's logger, not under the caller's type.
            var log = LogManager.GetLogger(System.Reflection.Assembly.GetExecutingAssembly(), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
            log.Debug(message, exception);
        }

        public static void ErrorLog(object message, Exception exception)
        {
            var log = LogManager.GetLogger(System.Reflection.Assembly.GetExecutingAssembly(), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
            log.Error(message, exception);
        }
        public static void FatalLog(object message, Exception exception)
        {
            var log = LogManager.GetLogger(System.Reflection.Assembly.GetExecutingAssembly(), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
            log.Fatal(message, exception);
        }
        public static void InfoLog(object message, Exception exception)
        {
            var log = LogManager.GetLogger(System.Reflection.Assembly.GetExecutingAssembly(), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
            log.Info(message, exception);
        }

        public static void WarnLog(object message, Exception exception)
        {
            var log = LogManager.GetLogger(System.Reflection.Assembly.GetExecutingAssembly(), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
            log.Warn(message, exception);
        }

    }
}
