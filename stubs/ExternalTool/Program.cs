// Stand-in for the product's other programs (dictionary editor, online updater, status monitor,
// registration utility). The build copies this one exe under each of their names; it appends its
// name and arguments to ExternalTool.log in the user-data folder (ApplicationData/Going32) and exits.
using System;
using System.IO;
using System.Reflection;

namespace ExternalTool
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Going32");
            Directory.CreateDirectory(dir);
            File.AppendAllText(Path.Combine(dir, "ExternalTool.log"),
                Path.GetFileName(Assembly.GetEntryAssembly().Location) + " " + string.Join(" ", args) + Environment.NewLine);
        }
    }
}
