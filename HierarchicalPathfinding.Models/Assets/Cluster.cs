/*
 * Region of the grid at one hierarchy level, holding its bounds, entrances, neighbours and the
 * lower-level clusters inside it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Models.Assets
{
    public class Cluster
    {
        public int Level;
        public int XLength { get; set; }
        public int YLength { get; set; }
        public Bounds Bounds;
        public Dictionary<Point, Node> EntranceNodes;
        public Dictionary<Point, Node> LowLevelNodes;
        public List<Cluster> AdjacentClusters { get; set; }
        public List<Cluster> LowerLevelClusters;

        /// <summary>
        /// Bounds must be set when a length is omitted; entrances and neighbours are reset to
        /// empty, so a second call drops earlier entries.
        /// </summary>
        public void GetParameters(int level, int? xLength = null, int? yLength = null)
        {
            Level = level;
            XLength = xLength ?? Bounds.Upper.X + 1 - Bounds.Lower.X;
            YLength = yLength ?? Bounds.Upper.Y + 1 - Bounds.Lower.Y;
            EntranceNodes = new Dictionary<Point, Node>();
            AdjacentClusters = new List<Cluster>();
        }
    }
}
