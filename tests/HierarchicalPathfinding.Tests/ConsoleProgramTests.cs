using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace HierarchicalPathfinding.Tests
{
    /// <summary>
    /// Starts 001's console program as the README does, on the map it ships.
    /// </summary>
    public class ConsoleProgramTests
    {
        [Fact]
        public void Console_program_prints_the_map_its_level_1_clusters_and_the_path()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "HierarchicalPathfinding.sln")))
            {
                root = root.Parent;
            }
            var info = new ProcessStartInfo("dotnet", "run --no-build --project Hierarchical_Pathfinding_Galtalin")
            {
                WorkingDirectory = root.FullName,
                RedirectStandardError = true
            };
            info.Environment["DOTNET_DebugWriteToStdErr"] = "1";

            using var process = Process.Start(info);
            var lines = process.StandardError.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            process.WaitForExit();

            Assert.Equal(0, process.ExitCode);
            // The map as 0s and 1s: the wall at x = 20 on the first row.
            Assert.Equal("0000000000000000000010000000000000000000", lines[0]);
            var views = Enumerable.Range(0, lines.Count).Where(i => lines[i] == "START").ToList();
            Assert.Equal(2, views.Count);
            var levelOne = lines.Skip(views[0] + 1).Take(40).ToList();
            var withPath = lines.Skip(views[1] + 1).Take(40).ToList();
            Assert.StartsWith("s", levelOne[0]);
            Assert.Contains(levelOne, l => l.Contains('x'));
            Assert.Contains(withPath, l => l.Contains('P'));
            // The whole path is drawn, from the start (18,0) to the goal (23,0), and it passes
            // below the wall's end at row 29.
            Assert.Equal('P', withPath[0][18]);
            Assert.Equal('P', withPath[0][23]);
            Assert.Contains(withPath.Skip(30), l => l.Contains('P'));
        }
    }
}
