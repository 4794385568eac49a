/*
 * Searches the base graph from s to g with the shared search routine, then returns the found edge
 * list after path smoothing rather than raw.
 */
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Core.Models
{
    class AStarPSSearch : FinalPath
    {
        public AStarPSSearch(Point start, Point target) : base(start, target)
        { }
        public static LinkedList<Edge> PureSearch(Node s, Node g, BaseGraph bgraph)
        {
            var path = Search.SearchForPath(s, g, null, null, 1, bgraph, false, false);
            return Search.PathSmoothing(path, bgraph);
        }
    }
}
