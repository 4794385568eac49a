/*
 * Holds one query's start and goal as new Node objects built from 0 and copies of the given
 * coordinates, plus an empty, replaceable list of path edges.
 */
using HierarchicalPathfinding.Models.Assets;
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Core.Factories
{
    public class FinalPath
    {
        public FinalPath(Point start, Point goal)
        {
            Start = new Node(0, new Point(start.X, start.Y));
            Target =  new Node(0, new Point(goal.X, goal.Y));
            Path = new List<Edge>();
        }
        public List<Edge> Path { get; set; }
        public Node Start { get; }
        public Node Target { get; }
    }
}
