/*
 * Holds the state shared by all abstraction levels: the base grid graph, the map, and per-level
 * cluster and node lists that AbstractGraphRepository fills level by level.
 */
using System.Collections.Generic;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class AbstractGraph
    {

        public int Levels { get; set; }
        public Map SourceMap { get; set; }
        public BaseGraph BaseLowLevelGraph { get; set; }

        public List<Node>[] NodesInLevels { get; set; }
        public List<Cluster>[] C { get; set; }
        public List<Entrance> Entrances { get; set; }

        public AbstractGraph(BaseGraph baseGraph, int maxLevel, Map map)
        {
            Levels = maxLevel;
            BaseLowLevelGraph = baseGraph;
            // Sized maxLevel + 1 so a level number indexes its slot directly; entries stay null
            // until clusters are built for that level.
            C = new List<Cluster>[maxLevel + 1];
            Entrances = new List<Entrance>();
            NodesInLevels = new List<Node>[maxLevel + 1];
            SourceMap = map;

        }

    }
}
