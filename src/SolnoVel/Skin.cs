/*
 * Lists skin names as the names of the immediate subdirectories of the Skin folder under the
 * kernel's install directory, reading the disk again on every access.
 */
using System.Collections.Generic;
using System.IO;

namespace SolnoVel
{
    public class Skin
    {
        public static List<string> AvailableSkinNames
        {
            get
            {
                List<string> names = new List<string>();
                DirectoryInfo skinDir = new DirectoryInfo(Path.Combine(GoingKernel.Instance.GetInstallDirFromKernel(), "Skin"));
                foreach (DirectoryInfo dir in skinDir.GetDirectories())
                {
                    names.Add(dir.Name);
                }
                return names;
            }
        }
    }
}
