/*
 * Bundles a map with its low-level nodes keyed by grid point. Edges is the map's own list object,
 * not a copy, and the expansion counter starts at zero.
 */
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfindingGaltalin.Assets
{
    public class BaseGraph
    {
        public Map SourceMap { get; set; }
        public Dictionary<Point, Node> LowLevelNodes { get; set; }
        public List<Edge> Edges { get; set; }
        public int NodesExpanded { get; set; }
        public BaseGraph(Map map, Dictionary<Point, Node> lowLevelNodes)
        {
            SourceMap = map;
            LowLevelNodes = lowLevelNodes;
            Edges = map.Edges;
            NodesExpanded = 0;
        }
    }
}
