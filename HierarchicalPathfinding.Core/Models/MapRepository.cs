/*
 * Turns a Map's blocked-cell grid into the base graph. Each unblocked cell gets a level-1 node
 * keyed by its coordinates. Each node then gets directed edges to its free straight and diagonal
 * neighbours, which are also collected in map.Edges. Nodes must exist before edges because edges
 * look up neighbours in the node dictionary. ShowMap prints the map's binary rows to debug output.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Models
{
    public class MapRepository
    {
        internal static Dictionary<Point, Node> GetNodesAndEdges(Map map)
        {
            var nodes = CreateNodes(map);
            CreateEdges(map, nodes);
            return nodes;
        }

        /// <summary>
        /// Straight moves cost 1 and diagonal moves cost sqrt(2), about 1.414. Every base edge is
        /// typed InterEdge, which GetEntrances filters on.
        /// </summary>
        private static void CreateEdges(Map map, Dictionary<Point, Node> nodes)
        {
            // Replaced on each call, so rebuilding does not keep old edges in map.Edges.
            map.Edges = new List<Edge>();
            foreach (var node in nodes.Values)
            {
                var directPathPoints = new List<Point>()
                {
                    new Point(node.Coordinates.X - 1, node.Coordinates.Y),
                    new Point(node.Coordinates.X + 1, node.Coordinates.Y),
                    new Point(node.Coordinates.X, node.Coordinates.Y - 1),
                    new Point(node.Coordinates.X, node.Coordinates.Y + 1)
                };
                foreach (var point in directPathPoints)
                {
                    // Base is indexed row first, Base[y][x], and true marks a blocked cell; a free
                    // in-bounds neighbour always has a node, so the lookup cannot miss.
                    if (point.X >= 0 && point.X < map.Width && point.Y >= 0 && point.Y < map.Height &&
                        map.Base[point.Y][point.X] == false)
                    {
                        // Each free pair gets one edge per direction, since the outer loop visits
                        // both nodes.
                        var e = new Edge() {StartNode = node, EndNode = nodes[point], Type = Position.InterEdge, Weight = 1};
                        node.AdjacentEdges.Add(e);
                        map.Edges.Add(e);
                    }
                }
                var diagonalPathPoints = new List<Point>()
                {
                    new Point(node.Coordinates.X - 1, node.Coordinates.Y -1),
                    new Point(node.Coordinates.X - 1, node.Coordinates.Y + 1),
                    new Point(node.Coordinates.X + 1, node.Coordinates.Y -1),
                    new Point(node.Coordinates.X + 1, node.Coordinates.Y + 1)
                };
                foreach (var point in diagonalPathPoints)
                {
                    // A diagonal step also needs both orthogonal cells it passes between to be
                    // free, so paths cannot cut corners: from (2,2) to (3,3), both (3,2) and (2,3)
                    // must be open.
                    if (point.X >= 0 && point.X < map.Width && point.Y >= 0 && point.Y < map.Height &&
                        map.Base[node.Coordinates.Y][point.X] == false && map.Base[point.Y][node.Coordinates.X] == false &&
                        map.Base[point.Y][point.X] == false)
                    {
                        var e = new Edge() {StartNode = node, EndNode = nodes[point], Type = Position.InterEdge, Weight = (float)Math.Sqrt(2)};
                        node.AdjacentEdges.Add(e);
                        map.Edges.Add(e);
                    }
                }
            }
        }

        /// <summary>
        /// Scans columns, then rows, adding a level-1 node for every cell where Base[y][x] is
        /// false.
        /// </summary>
        private static Dictionary<Point, Node> CreateNodes(Map map)
        {
            var nodes = new Dictionary<Point, Node>();
            for (int x = 0; x < map.Width; x++)
            {
                for (int y = 0; y < map.Height; y++)
                {
                    if (map.Base[y][x] == false)
                    {
                        nodes.Add(new Point(x, y), new Node(1, new Point(x, y)));
                    }
                }
            }

            return nodes;
        }


        /// <summary>
        /// Writes each row of BinaryRepresentation as one concatenated line to the debug listeners.
        /// </summary>
        public static void ShowMap(Map map)
        {
            foreach (var row in map.BinaryRepresentation)
            {
                string s = string.Join("", row);
                Debug.WriteLine(s);
            }
        }
    }
}
