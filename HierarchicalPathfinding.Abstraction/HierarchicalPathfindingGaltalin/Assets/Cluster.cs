/*
 * Describes one cluster in the hierarchy: its level, extent, bounds, entrance and low-level nodes,
 * child clusters and neighbours.
 */
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfindingGaltalin.Assets
{
    public class Cluster
    {
        public int Level;
        public int XLength { get; set; }
        public int YLength { get; set; }
        public Bounds Bounds;
        public Dictionary<Point, Node> EntranceNodes;
        public Dictionary<Point, Node> LowLevelNodes;
        public List<Cluster> LowerLevelClusters;
        public List<Cluster> AdjacentClusters { get; set; }
        /// <summary>
        /// An omitted length is derived from Bounds, so Bounds must be set before such a call.
        /// </summary>
        public void GetParameters(int level, int? xLength = null, int? yLength = null)
        { 
            Level = level;
            XLength = xLength ?? Bounds.Upper.X + 1 - Bounds.Lower.X;
            YLength = yLength ?? Bounds.Upper.Y + 1 - Bounds.Lower.Y;
            // Each call replaces the entrance and neighbour collections with empty ones;
            // LowLevelNodes and LowerLevelClusters are left as they are.
            EntranceNodes = new Dictionary<Point, Node>();
            AdjacentClusters = new List<Cluster>();
        }
    }
}
