/*
 * Searches the base graph from s to g with the shared search routine and returns the found edge
 * list unchanged, with no smoothing step.
 */
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Core.Models
{
    class AStarSearch : FinalPath
    {
        public AStarSearch(Point start, Point target) : base(start, target)
        { }
        public static LinkedList<Edge> PureSearch(Node s, Node g, BaseGraph bgraph)
        {
            return Search.SearchForPath(s, g, null, null, 1, bgraph, false, false);
        }
    }
}
