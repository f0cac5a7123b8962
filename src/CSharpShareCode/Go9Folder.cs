using System;
using System.IO;

namespace CSharpShareCode
{
    /// <summary>
    /// Folders of the install and of the user's data.
    /// </summary>
    public class Go9Folder
    {
        /// <summary>
        /// The user-data folder, ApplicationData\Going32; created when missing.
        /// </summary>
        public static string GetAppDataGoing32Dir()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Going32");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The install folder is the one that holds the UI assembly.
        /// </summary>
        public static string GetGoing9InstallDir()
        {
            return Path.GetDirectoryName(typeof(Go9Folder).Assembly.Location);
        }
    }
}
