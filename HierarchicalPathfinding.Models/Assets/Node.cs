/*
 * Graph vertex at a grid point and hierarchy level, holding its edges and a parent link with cost.
 */
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Models.Assets
{
    public class Node
    {
        public int ID;
        public int Level;
        public Point Coordinates;
        public List<Edge> AdjacentEdges;
        public Node ParentNode { get; set; }
        public float ParentCost { get; set; }

        /// <summary>
        /// ParentNode stays null and ParentCost zero until set.
        /// </summary>
        public Node(int level, Point xy)
        {
            Level = level;
            Coordinates = xy;
            AdjacentEdges = new List<Edge>();
        }
    }
}
