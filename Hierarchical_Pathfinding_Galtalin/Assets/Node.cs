/*
 * A grid cell as a graph vertex at one hierarchy level; it owns its outgoing edges, and Theta*
 * writes ParentNode and ParentCost to record how it was reached.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class Node
    {
        public int ID;
        public int Level;
        public Point Coordinates;
        public List<Edge> AdjacentEdges;
        public Cluster ParentCluster { get; set; }
        public Node ParentNode { get; set; }
        public float ParentCost { get; set; }

        public Node(int level, Point xy)
        {
            this.Level = level;
            this.Coordinates = xy;
            this.AdjacentEdges = new List<Edge>();

        }
    }
}
