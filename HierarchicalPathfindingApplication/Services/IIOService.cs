using System.IO;

namespace HierarchicalPathfindingApplication.Services
{
    /// <summary>
    /// File access behind an interface, so view models can open and save maps without calling
    /// dialogs or the disk directly.
    /// </summary>
    public interface IIOService
    {
        /// <summary>
        /// Opens a file and returns the contents as a string
        /// </summary>
        /// <returns>Contents of file</returns>
        string OpenFileDialog(string defaultPath = null);

        /// <summary>
        /// Opens a stream for the file at the specified path
        /// </summary>
        /// <param name="path">Path to file</param>
        /// <returns>StreamReader for file</returns>
        TextReader OpenTextFile(string path);

        /// <summary>
        /// Shows a save file dialog
        /// </summary>
        /// <returns>Path to file if dialog is OKed, null otherwise</returns>
        string SaveFileDialog(string defaultPath = null);

        /// <summary>
        /// Write a string to a file at a specified path. File is overwritten.
        /// If file does not exist it is created.
        /// </summary>
        /// <param name="path">Path to file</param>
        /// <param name="contents">String to write.</param>
        void WriteAllText(string path, string contents);
    }
}
