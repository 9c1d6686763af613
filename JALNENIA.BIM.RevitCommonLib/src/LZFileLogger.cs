using System.IO;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class LZFileLogger
    {
        FileLogger m_Logger;

        /// <summary>
        /// 日志文件，未指定目录时存储在 Logs 目录下
        /// </summary>
        /// <param name="strLogFile"></param>
        public LZFileLogger(string strLogFile)
        {
            // With an empty path no logger is created, and the log methods below then do nothing.
            if (strLogFile != string.Empty)
            {
                string folder = Path.GetDirectoryName(strLogFile);
                string file = Path.GetFileName(strLogFile);
                if (folder == string.Empty)
                {
                    // A bare file name goes to the relative Logs folder, so "run.log" becomes
                    // "Logs\run.log". A path that names a folder is kept as given.
                    folder = "Logs";
                }

                string folderpath = Path.Combine(folder, file);

                m_Logger = new FileLogger(folderpath);
            }
        }


        /// <summary>
        /// 清空日志文件
        /// </summary>
        public void ClearLog()
        {
            m_Logger?.Clear(); 
        }

        /// <summary>
        /// 写入一般日志信息
        /// </summary>
        /// <param name="strLog">日志信息</param>
        public void InfoLog(string strLog)
        {
            m_Logger?.Info(strLog); 
        }

        /// <summary>
        /// 写入记录错误消息的日志记录
        /// </summary>
        /// <param name="strLog">日志消息</param>
        public void ErrorLog(string strLog)
        {
            m_Logger?.Error(strLog); 
        }

        /// <summary>
        /// 写入记录警告消息的日志记录
        /// </summary>
        /// <param name="strLog">日志消息</param>
        public void WarnLog(string strLog)
        {
            m_Logger?.Warn(strLog); 
        }

    }

}
