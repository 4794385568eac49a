/*
 * Wraps a map as its lowest-level graph, with free cells keyed by coordinate from MapRepository
 * and the edge list the map carries.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class BaseGraph
    {
        public Map SourceMap { get; set; }
        public Dictionary<Point, Node> LowLevelNodes { get; set; }
        public List<Edge> Edges { get; set; }

        public BaseGraph(Map map)
        {
            SourceMap = map;
            LowLevelNodes = MapRepository.GetNodesAndEdges(map);
            Edges = map.Edges;

        }



    }




}
