/*
 * Defines a weighted link from StartNode to EndNode, tagged as inside a cluster or between
 * clusters, with a level and a linked list of lower-level edges.
 */
using System.Collections.Generic;
using System.ComponentModel;

public enum Position
{
    [Description("Edges inside clusters")]
    IntraEdge = 1,

    [Description("Edges connecting clusters")]
    InterEdge = 2,
}

namespace HierarchicalPathfindingGaltalin.Assets
{
    public class Edge
    {
        public Node StartNode;
        public Node EndNode;
        public Position Type;
        public float Weight;
        public int Level;
        public LinkedList<Edge> LowerLevelPath;
        
        /// <summary>
        /// Separate from Level; SetLevel does not touch it.
        /// </summary>
        public List<int> Levels = new List<int>();

        public void SetLevel(int l)
        {
            Level = l;
        }
    }
}
