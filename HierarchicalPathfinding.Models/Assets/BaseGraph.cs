/*
 * Level-zero graph over a map: nodes keyed by grid point, the map's edge list, and records of
 * points expanded during searches.
 */
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Models.Assets
{
    public class BaseGraph
    {
        public Map SourceMap { get; set; }
        public Dictionary<Point, Node> LowLevelNodes { get; set; }
        public List<Edge> Edges { get; set; }
        public HashSet<Point> NodesExpanded { get; set; }
        public List<Point> StartGoalExpanded { get; set; }
        public int NodesExpandedCount { get; set; }
        public int StartGoalExpandedCount { get; set; }

        public BaseGraph(Map map, Dictionary<Point, Node> lowLevelNodes)
        {
            SourceMap = map;
            LowLevelNodes = lowLevelNodes;
            // Same list object as the map's, so an edge added through either appears in both.
            Edges = map.Edges;
            NodesExpanded = new HashSet<Point>();
            StartGoalExpanded = new List<Point>();
        }
    }
}
