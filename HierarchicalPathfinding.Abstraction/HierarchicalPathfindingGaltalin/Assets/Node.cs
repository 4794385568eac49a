/*
 * A graph vertex at a level and grid point, with its own new edge list plus a parent node and
 * cost.
 */
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfindingGaltalin.Assets
{
    public class Node
    {
        /// <summary>
        /// The constructor leaves ID at 0.
        /// </summary>
        public int ID;
        public int Level;
        public Point Coordinates;
        public List<Edge> AdjacentEdges;
        public Node ParentNode { get; set; }
        public float ParentCost { get; set; }
        public Node(int level, Point xy)
        {
            Level = level;
            Coordinates = xy;
            AdjacentEdges = new List<Edge>();
        }
    }
}
