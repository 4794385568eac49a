using System;
using System.Collections.Generic;

namespace HierarchicalPathfindingGaltalin.Assets
{
    public class AbstractGraph
    {
        public int Levels { get; set; }
        public Map SourceMap { get; set; }
        public BaseGraph BaseLowLevelGraph { get; set; }        // Contains all low-level nodes and edges
        public List<Node>[] NodesInLevels { get; set; }         // Contains the nodes in each level
        public List<Cluster>[] C { get; set; }                  // Contains the cluster in each level
        public AbstractGraph(BaseGraph baseGraph, Map map, int clusterSize)
        {
            // Levels and C index from 0 to Levels, so the arrays get Levels + 1 slots.
            Levels = GetNumberOfLevels(baseGraph, clusterSize);
            BaseLowLevelGraph = baseGraph;
            C = new List<Cluster>[Levels + 1];
            NodesInLevels = new List<Node>[Levels + 1];
            SourceMap = map;
        }
        ///<summary>
        /// Get the number of levels based on the map dimensions and cluster size.
        /// </summary>
        private int GetNumberOfLevels(BaseGraph graph, int clusterSize)
        {
            int level = 1;
            int xClusters = 0;
            int yClusters = 0;
            // The cluster side doubles per level; the level where one cluster covers the map is the top.
            do
            {
                int levelClusterSize = (int)(Math.Pow(2, level) * clusterSize);
                xClusters = (int)Math.Ceiling((decimal)graph.SourceMap.Width / levelClusterSize);
                yClusters = (int)Math.Ceiling((decimal)graph.SourceMap.Height / levelClusterSize);
                level++;
            }
            while (xClusters > 1 || yClusters > 1);
            return level;
        }
    }
}
