/*
 * Starts helper programs found in the install folder that the kernel reports, with that folder as
 * the working directory; a program that is not there is skipped without error.
 */
using System.Diagnostics;
using System.IO;
using CSharpShareCode;

namespace SolnoVel
{
    /// <summary>
    /// Starts the product's other programs from the install folder.
    /// </summary>
    public class ExternalApplication
    {
        private static void Start(string fileName)
        {
            // Before GoingKernel.Init the install folder is empty, so the path is just the file
            // name and is resolved against the current directory.
            string path = Path.Combine(GoingKernel.Instance.GetInstallDirFromKernel(), fileName);
            if (File.Exists(path))
                Process.Start(new ProcessStartInfo(path) { WorkingDirectory = GoingKernel.Instance.GetInstallDirFromKernel() });
        }

        public static void CallVirtualKeyboard()
        {
            Start("VirtualKeyboard.exe");
        }

        public static void CallOfflineLearning()
        {
            Start("OfflineLearning.exe");
        }
    }
}
