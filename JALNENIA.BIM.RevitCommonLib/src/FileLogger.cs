using System;
using System.IO;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// Writes log lines "time [LEVEL] message" to one file, creating its folder when needed.
    /// </summary>
    public class FileLogger
    {
        private readonly string m_path;

        public FileLogger(string path)
        {
            m_path = path;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
        }

        public void Clear()
        {
            File.WriteAllText(m_path, string.Empty);
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        public void Warn(string message)
        {
            Write("WARN", message);
        }

        private void Write(string level, string message)
        {
            File.AppendAllText(m_path, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine));
        }
    }
}
