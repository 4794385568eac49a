/*
 * Wraps the Win32 open and save dialogs, filtered to .map files, and plain File calls behind
 * IIOService so view models can pick, read and write maps. Both dialogs return the chosen path, or
 * an empty string when cancelled.
 */
using System.IO;
using Microsoft.Win32;

namespace HierarchicalPathfindingApplication.Services
{
    public class IOService: IIOService
    {
        public string OpenFileDialog(string defaultPath = null)
        {
            var dialog = new OpenFileDialog
            {
                Filter = ".map file|*.map",
                DefaultExt = ".map"
            };

            // defaultPath is split into name and folder, e.g. C:\maps\a.map gives a.map in
            // C:\maps; a bare file name leaves the folder unset.
            if (!string.IsNullOrEmpty(defaultPath))
            {
                dialog.FileName = Path.GetFileName(defaultPath);
                var initialDir = Path.GetDirectoryName(defaultPath);
                if (!string.IsNullOrEmpty(initialDir))
                {
                    dialog.InitialDirectory = initialDir;
                }
            }
            // ShowDialog returns bool?, so only an explicit true counts as confirmation.
            if (dialog.ShowDialog() == true)
            {
                return dialog.FileName;
            }

            return string.Empty;
        }
        

        /// <summary>
        /// The caller owns the returned reader and must dispose it.
        /// </summary>
        public TextReader OpenTextFile(string path)
        {
            return File.OpenText(path);
        }

        /// <summary>
        /// Same defaults as the open dialog; DefaultExt adds .map when the user types a name
        /// without an extension.
        /// </summary>
        public string SaveFileDialog(string defaultPath = null)
        {
            var dialog = new SaveFileDialog
            {
                Filter = ".map file|*.map",
                DefaultExt = ".map"
            };

            if (!string.IsNullOrEmpty(defaultPath))
            {
                dialog.FileName = Path.GetFileName(defaultPath);
                var initialDir = Path.GetDirectoryName(defaultPath);
                if (!string.IsNullOrEmpty(initialDir))
                {
                    dialog.InitialDirectory = initialDir;
                }
            }

            if (dialog.ShowDialog() == true)
            {
                return dialog.FileName;
            }

            return string.Empty;
        }

        public void WriteAllText(string path, string contents)
        {
            // Creates the file or overwrites an existing one.
            File.WriteAllText(path, contents);
        }
    }
}
