using System;
using System.IO;

namespace Logger
{
    /// <summary>
    /// Appends one line per caught exception to a log file: time, class, method and message.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly string m_LogFileName;
        private readonly object m_Lock = new object();

        public ExceptionLogger(string p_LogFileName)
        {
            this.m_LogFileName = p_LogFileName;
        }

        public void LogError(string className, string methodName, Exception ex)
        {
            lock (this.m_Lock)
            {
                File.AppendAllText(this.m_LogFileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + className + "\t" + methodName + "\t" + ex.Message + Environment.NewLine);
            }
        }
    }
}
