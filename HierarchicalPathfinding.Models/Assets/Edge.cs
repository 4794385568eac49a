/*
 * Edge between two nodes, tagged as inside a cluster or between clusters, with a weight and an
 * optional chain of lower-level edges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public enum Position
{
    [Description("Edges inside clusters")]
    IntraEdge = 1,
    [Description("Edges connecting clusters")]
    InterEdge = 2
}

namespace HierarchicalPathfinding.Models.Assets
{
    public class Edge
    {
        public List<int> Levels = new List<int>();
        public Node StartNode;
        public Node EndNode;
        public Position Type;
        public float Weight;
        public int Level;
        public LinkedList<Edge> LowerLevelPath;

        /// <summary>
        /// Changes only Level; the Levels list is left as is.
        /// </summary>
        public void SetLevel(int l)
        {
            Level = l;
        }
    }
}
