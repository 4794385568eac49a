using System.Collections.Generic;
using System.Drawing;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    /// <summary>
    /// A rectangle of map cells at one level. EntranceNodes is keyed by coordinate, so a cell holds
    /// at most one entrance per cluster.
    /// </summary>
    public class Cluster
    {
        public int Level;
        public Bounds Bounds;
        public int XLength { get; set; }
        public int YLength { get; set; }

        /// <summary>
        /// Nodes the gateways to the adjacent clusters
        /// </summary>
        public Dictionary<Point, Node> EntranceNodes;
        public Dictionary<Point, Node> LowLevelNodes;



        /// <summary>
        /// Returns List Of Clusters on Lower level that are inside the cluster on higher level
        /// </summary>
        public List<Cluster> LowerLevelClusters;



        /// <summary>
        /// Must run after Bounds is set. It also replaces EntranceNodes with an empty dictionary,
        /// so calling it again drops all entrances.
        /// </summary>
        public void GetParameters(int level, int? xLength = null, int? yLength = null)
        {
            Level = level;
            // Inclusive bounds, so a cluster from X 0 to 9 has length 10.
            XLength = xLength ?? (Bounds.Upper.X + 1 - Bounds.Lower.X);
            YLength = yLength ?? (Bounds.Upper.Y + 1 - Bounds.Lower.Y);

            EntranceNodes = new Dictionary<Point, Node>();
        }

    }
}
