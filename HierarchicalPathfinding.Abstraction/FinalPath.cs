/*
 * Holds a path query's result: level-0 start and target nodes built from the given points, plus an
 * edge list that starts empty.
 */
using HierarchicalPathfindingGaltalin.Assets;
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Abstraction
{
    public class FinalPath
    {
        public FinalPath(Point start, Point goal)
        {
            Start = new Node(0, new Point(start.X, start.Y));
            Target = new Node(0, new Point(goal.X, goal.Y));
            Path = new List<Edge>();
        }
        public List<Edge> Path { get; set; }
        /// <summary>
        /// The constructor leaves this null until it is assigned.
        /// </summary>
        public LinkedList<Node> NodesExpanded { get; set; }
        public Node Start { get; }
        public Node Target { get; }
    }
}
