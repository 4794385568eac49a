using System;
using System.Collections.Generic;

namespace HierarchicalPathfinding.Models.Assets
{
    public class AbstractGraph
    {
        public int Levels { get; set; }
        public Map SourceMap { get; set; }
        public BaseGraph BaseLowLevelGraph { get; set; }
        public List<Node>[] NodesInLevels { get; set; }
        // Represents all Clusters organized by level
        public List<Cluster>[] C { get; set; }
        public int ClusterSize { get; set; }
        public Node Start { get; set; }
        public Node Goal { get; set; }

        public AbstractGraph(BaseGraph baseGraph, Map map, int clusterSize, Node start = null, Node goal = null)
        {
            Levels = GetNumberOfLevels(baseGraph, clusterSize);
            BaseLowLevelGraph = baseGraph;
            // Sized Levels + 1 so both arrays can be indexed by level number 0 through Levels.
            C = new List<Cluster>[Levels + 1];
            NodesInLevels = new List<Node>[Levels + 1];
            SourceMap = map;
            ClusterSize = clusterSize;
            Start = start;
            Goal = goal;
        }

        /// <summary>
        /// Doubles the cluster side per level, as BuildClusters does, until one cluster covers the
        /// whole map; that level is the top. ClusterSize must be nonzero or the division throws.
        /// </summary>
        private int GetNumberOfLevels(BaseGraph graph, int clusterSize)
        {
            int levels = 1;
            int xClusters = 0, yClusters = 0;
            do
            {
                // Side of a level (levels + 1) cluster: with size 10, passes give 20, then 40, then 80.
                int levelClusterSize = (int)(Math.Pow(2.0, levels) * clusterSize);
                // Rounded up, as BuildClusters counts its clusters.
                xClusters = (int) Math.Ceiling((decimal)graph.SourceMap.Width / levelClusterSize);
                yClusters = (int)Math.Ceiling((decimal)graph.SourceMap.Height / levelClusterSize);
                levels++;
            }
            while (xClusters > 1 || yClusters > 1);
            // Example: size 10 on a 100x100 map gives sides 20, 40, 80 and 160, and this returns 5.
            return levels;
        }
    }
}
