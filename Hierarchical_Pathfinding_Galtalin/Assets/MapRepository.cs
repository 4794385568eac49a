/*
 * Reads a text grid map into a Map and turns its open cells into a search graph. LoadFromFile
 * checks the joined text against a header pattern, reads height and width from it, then fills
 * three parallel grids (raw characters, 0/1 values and the Base blocked flags) from the grid
 * lines. GetNodesAndEdges must run after loading: CreateNodes makes one level-1 Node per open Base
 * cell keyed by its (x, y) Point, and CreateEdges links each node to its open neighbours with
 * weight-1 edges. ShowMap prints the 0/1 grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Priority_Queue;
using Hierarchical_Pathfinding_Galtalin.Assets;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    /// <summary>
    /// Every member is static, and the three Regex fields are built once and shared by all loads.
    /// </summary>
    class MapRepository
    {
        #region Regex OPERATIONS
        //check if 
        //" type
        //height 
        //width 
        // map
        //" follows either UNIX or DOS
        private static Regex isRightMapFormat = new Regex(
            "(" +
            @"((?<type>type\s{1}octile)?)?" +
            @"\n" +
            @"(?<height>height\s{1}\d+)" +
            @"\n" +
            @"(?<width>width\s{1}\d+)" +
            @"\n" +
            @"((?<map>\.|@|T)?)"
            + ")" +
            @"(map)?" +
            @"(((?<mapLine>\n[\W|T|G|O|S|W](\.*@*T*O*S*W*G*)*)?)?)"
            , RegexOptions.IgnorePatternWhitespace
            );

        //extract data from
        //" type
        //height 
        //width 
        // map
        //"
        private static Regex findHeader = new Regex(
                @"(?<header>" +
                "(" +
                @"(?<type>type\s{1}octile)?" +
                @"\n" +
                @"(?<height>height\s{1}\d+)?" +
                @"\n" +
                @"(?<width>width\s{1}\d+)?" +
                @"\n" + ")" +
                "map" +
                ")"
                , RegexOptions.IgnorePatternWhitespace
                );

        //extract data from map columns / map rows; a row may hold only map letters such as T or W.
        private static Regex findMapLine = new Regex(
            @"[\.+|@+TOWGS]",
            RegexOptions.IgnorePatternWhitespace
            );
        #endregion

        /// <summary>
        /// Loads the Map form a .map file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <exception cref="Exception">Exception. invalidFormatMap.</exception>
        /// <returns></returns>
        public static Map LoadFromFile(string filePath)
        {
            var map = new Map();

            // ReadAllLines strips both \r\n and \n endings, so joining with \n lets the pattern's
            // \n separators match either kind of file.
            Match isRightMap = isRightMapFormat.Match(string.Join("\n", File.ReadAllLines(filePath)));

            // The pattern is not anchored, so success needs only a run of '\nheight N\nwidth N\n'
            // somewhere in the text, which means some line must come before the height line. Grid
            // characters are checked one by one further down.
            if (!isRightMap.Success)
            {
                throw new Exception("Invalid input map format");
            }

            Match header = findHeader.Match(string.Join("\n", File.ReadAllLines(filePath)));
            // 'height 4' splits at the space into 'height' and '4', giving Height 4. If no height
            // line matched, the value is empty and index [1] throws.
            string height = header.Groups["height"].Value;
            map.Height = int.Parse(height.Split(" ")[1]);

            string width = header.Groups["width"].Value;
            map.Width = int.Parse(width.Split(" ")[1]);

            int count = 0;

            // Bounds run from (0,0) to (Width-1, Height-1), so both corners are inclusive cell
            // coordinates; Lower holds the smaller corner, as IsInside expects, and a 4x3 map gives
            // Upper = (3,2).
            map.Boundaries = new Bounds { Lower = new Point(0, 0), Upper = new Point(map.Width - 1, map.Height - 1) };
            // Grids are jagged and indexed [y][x]. Each row array is made when its line is read,
            // so rows the file lacks stay null.
            map.CharRepresentation = new char[map.Height][];
            map.BinaryRepresentation = new int[map.Height][];
            map.Base = new bool[map.Height][];

            
            // Every line that contains '.', '@' or a map letter is taken as a grid row, in file
            // order, and the row counter picks the target row.
            foreach (var line in File.ReadLines(filePath))
            {
                // Header lines are skipped because their words are lower case and hold none of the
                // pattern's characters, so neither 'map' nor 'height 4' matches.
                if (findMapLine.Match(line).Success) //values
                {
                    map.CharRepresentation[count] = new char[map.Width];
                    map.BinaryRepresentation[count] = new int[map.Width];
                    map.Base[count] = new bool[map.Width];
                    // Only the first Width characters are read. A shorter line throws at line[i],
                    // and a line beyond Height rows throws at count.
                    for (int i = 0; i < map.Width; i++)
                    {
                        char characterRepres = line[i];
                        map.CharRepresentation[count][i] = characterRepres;
                        // '@', 'O', 'W' and 'T' become 1 (blocked), while '.', 'G' and 'S' become
                        // 0. Any other character, such as a space, aborts the load. A row '.@T.'
                        // gives 0,1,1,0.
                        map.BinaryRepresentation[count][i] = characterRepres is ('@' or 'O' or 'W' or 'T') ? 1
                            : characterRepres is ('.' or 'G' or 'S') ? 0 : throw new Exception("Invalid SourceMap Character.");

                        // Base holds the same split as booleans, with true meaning blocked, and
                        // graph building and line-of-sight checks read it.
                        map.Base[count][i] = characterRepres is ('@' or 'O' or 'W' or 'T') ? true
                            : characterRepres is ('.' or 'G' or 'S') ? false : throw new Exception("Invalid SourceMap Character.");
                    }
                    count++;
                }
            }

            return map;
        }

        /// <summary>
        /// Every node must exist before CreateEdges, which looks each open neighbour up by its
        /// Point.
        /// </summary>
        internal static Dictionary<Point, Node> GetNodesAndEdges(Map map)
        {
            var nodes = CreateNodes(map);
            CreateEdges(map, nodes);

            return nodes;
        }

        private static void CreateEdges(Map map, Dictionary<Point, Node> nodes)
        {
            // Replaces any earlier list; each edge also goes into its start node's AdjacentEdges.
            map.Edges = new List<Edge>();

            foreach (var node in nodes.Values)
            {
                var neighbours = new List<Point>
                    {
                        new Point(node.Coordinates.X -1, node.Coordinates.Y),
                        new Point(node.Coordinates.X +1, node.Coordinates.Y),
                        new Point(node.Coordinates.X, node.Coordinates.Y -1),
                        new Point(node.Coordinates.X, node.Coordinates.Y +1)
                    };
                foreach (var neighbour in neighbours)
                {
                    // Bounds are checked before Base is indexed. Only the neighbour is tested,
                    // since nodes exist only on open cells, and any open neighbour has a node for
                    // nodes[neighbour] to find.
                    if (neighbour.X >= 0 &&
                        neighbour.X < map.Width && neighbour.Y >= 0 &&
                        neighbour.Y < map.Height && !map.Base[neighbour.Y][neighbour.X])
                    {
                        // Each node adds its own outgoing edge, so two open neighbours get two
                        // edges, one per direction.
                        var edge = new Edge() { StartNode = node, EndNode = nodes[neighbour], Type = Position.InterEdge, Weight = 1 };
                        node.AdjacentEdges.Add(edge);
                        map.Edges.Add(edge);
                    }
                }
                var diagonalNeighbours = new List<Point>
                    {
                        new Point(node.Coordinates.X -1, node.Coordinates.Y -1),
                        new Point(node.Coordinates.X -1, node.Coordinates.Y +1),
                        new Point(node.Coordinates.X +1, node.Coordinates.Y -1),
                        new Point(node.Coordinates.X +1, node.Coordinates.Y +1)
                    };
                foreach (var diagonalNeighbour in diagonalNeighbours)
                {
                    // A diagonal also needs both cells it cuts past to be open: from (2,2) to
                    // (3,3), the cells (3,2) and (2,3) are tested as well as (3,3).
                    if (diagonalNeighbour.X >= 0 &&
                        diagonalNeighbour.X < map.Width &&
                        diagonalNeighbour.Y >= 0 &&
                        diagonalNeighbour.Y < map.Height &&
                        !map.Base[node.Coordinates.Y][diagonalNeighbour.X] &&
                        !map.Base[diagonalNeighbour.Y][node.Coordinates.X] &&
                        !map.Base[diagonalNeighbour.Y][diagonalNeighbour.X])
                    {
                        // A diagonal step costs 1, the same as a straight one.
                        var edge = new Edge() { StartNode = node, EndNode = nodes[diagonalNeighbour], Type = Position.InterEdge, Weight = 1 };
                        node.AdjacentEdges.Add(edge);
                        map.Edges.Add(edge);
                    }
                }
            }
        }

        private static Dictionary<Point, Node> CreateNodes(Map map)
        {
            Dictionary<Point, Node> nodes = new Dictionary<Point, Node>();
            //Buildnodes across map in layer 1.
            for (int i = 0; i < map.Width; i++)
            {
                for (int j = 0; j < map.Height; j++)
                {
                    if (!map.Base[j][i])
                    {


                        // Keys are Point(x, y) with x the column, matching Base[y][x]. Each cell
                        // is visited once, so Add never meets a duplicate key.
                        nodes.Add(new Point(i, j), new Node(1, (new Point(i, j))));
                    }
                }
            }

            return nodes;
        }

        internal static void ShowMap(Map map)
        {
            // Each row prints as one digit string such as '0110', and Debug.WriteLine output
            // appears only in debug builds.
            foreach (var line in map.BinaryRepresentation)
            {
                string temp = string.Join("", line);
                Debug.WriteLine(temp);
            }

        }
    }
}
