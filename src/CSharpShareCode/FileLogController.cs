using System;
using System.IO;

namespace CSharpShareCode
{
    /// <summary>
    /// Appends errors to log.txt in the user-data folder.
    /// </summary>
    public class FileLogController
    {
        private static object m_lock = new object();

        public static void WriteToErrLog(string where, Exception e)
        {
            try
            {
                lock (m_lock)
                {
                    File.AppendAllText(Path.Combine(Go9Folder.GetAppDataGoing32Dir(), "log.txt"),
                        DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + where + ": " + e + Environment.NewLine);
                }
            }
            catch (IOException)
            {
                // A log that cannot be written must not break the caller.
            }
        }
    }
}
