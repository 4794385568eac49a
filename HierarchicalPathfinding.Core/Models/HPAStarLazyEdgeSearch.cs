/*
 * Runs the lazy-edge variant of hierarchical A*. HierarchicalLazySearch asks Search.SearchForPath
 * for an abstract path from s to g at level abstractGraph.Levels with no fixed cluster, and
 * RefinePath expands that edge list through Search.RefinePath.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Models
{
    public class HPAStarLazyEdgeSearch : FinalPath
    {
        public HPAStarLazyEdgeSearch(Point start, Point target) : base(start, target)
        {
        }

        public static LinkedList<Edge> HierarchicalLazySearch(Node s, Node g, AbstractGraph abstractGraph)
        {
            // Same call as in HPAStarSearch except that the first boolean is true.
            var abstractEdges = Search.SearchForPath(s,g,abstractGraph,null,abstractGraph.Levels,abstractGraph.BaseLowLevelGraph,true,false);
            return abstractEdges;
        }


        public static LinkedList<Edge> RefinePath(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            LinkedList<Edge> refinedPath = Search.RefinePath(absPath, abstractGraph);
            return refinedPath;
        }
    }
}
