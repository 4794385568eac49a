/*
 * Hierarchical A* followed by smoothing: HierarchicalSearch gets an abstract path from s to g
 * through Search.SearchForPath at level abstractGraph.Levels. RefinePath expands it with
 * Search.RefinePath, then passes the result to Search.PathSmoothing over the base grid graph.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Models
{
    public class HPAStarPostSmoothingSearch : FinalPath
    {
        public HPAStarPostSmoothingSearch(Point start, Point target) : base(start, target)
        {
        }

        public static LinkedList<Edge> HierarchicalSearch(Node s, Node g, AbstractGraph abstractGraph)
        {
            var abstractEdges = Search.SearchForPath(s,g,abstractGraph,null,abstractGraph.Levels,abstractGraph.BaseLowLevelGraph,false,false);
            return abstractEdges;
        }

         public static LinkedList<Edge> RefinePath(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            LinkedList<Edge> refinedPath = Search.RefinePath(absPath, abstractGraph);
            // Smoothing works on the refined path, so it must follow refinement.
            LinkedList<Edge> smoothedPath = Search.PathSmoothing(refinedPath, abstractGraph.BaseLowLevelGraph);

            return smoothedPath;
        }
    
    }
}
