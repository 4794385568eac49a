/*
 * A directed, weighted link between two nodes; intra edges built by the cluster code store the
 * lower-level path they stand for in LowerLevelPath.
 */
using System;
using System.Collections.Generic;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class Edge
    {
        public Node StartNode;
        public Node EndNode;

        public Position Type;
        public float Weight;
        public int Level;
        public LinkedList<Edge> LowerLevelPath;

        public void setLevel(int l)
        {
            Level = l;
        }

        public List<int> Levels = new List<int>();


        public void addLevel(int l)
        {
            Levels.Add(l);
        }

    }
}
