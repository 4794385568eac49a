/*
 * Plain hierarchical A*: HierarchicalSearch asks Search.SearchForPath for an abstract path from s
 * to g at level abstractGraph.Levels with no fixed cluster. RefinePath expands that edge list
 * through Search.RefinePath; FinalPath holds the start and target points.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Models
{
    public class HPAStarSearch : FinalPath
    {
        public HPAStarSearch(Point start, Point target) : base(start, target)
        {
        }

        public static LinkedList<Edge> HierarchicalSearch(Node s, Node g, AbstractGraph abstractGraph)
        {
            var abstractEdges = Search.SearchForPath(s, g, abstractGraph, null, abstractGraph.Levels,
                abstractGraph.BaseLowLevelGraph, false, false);
            return abstractEdges;
        }

        public static LinkedList<Edge> RefinePath(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            LinkedList<Edge> refinedPath = Search.RefinePath(absPath, abstractGraph);
            return refinedPath;
        }
    }
}
