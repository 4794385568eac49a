/*
 * Runs hierarchical A* on an abstract graph that BuildGraphLazy builds again for every query.
 * Initialize stores the query and builds the base graph. BuildHierarchy creates the lazy abstract
 * graph and inserts start and goal. SearchForPath runs HPAStarLazyEdgeSearch at the abstract
 * level, and RefinePath turns its result into a grid path and copies the statistics.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Algorithms
{
    public class HPAStarLazyEdge : IAlgorithm
    {
        public string Name => "HPA* LEC";

        public Node Start { get; set; }
        public Node Goal { get; set; }
        public Map BaseMap { get; set; }
        public BaseGraph BaseGraph { get; set; }

        public AbstractGraph AbsGraph { get; set; }

        public LinkedList<Edge> PathToRefine { get; set; }
        public int NodesExpandedCount { get; set; }
        public HashSet<Point> NodesExpanded { get; set; }

        public LinkedList<Edge> Path { get; set; }
        public int ClusterSize { get; set; }
        public int StartGoalExpandedCount { get; set; }
        public HashSet<Point> StartGoalExpanded { get; set; }


        public void Initialize(Map map, Node start, Node goal)
        {
            Start = start;
            Goal = goal;
            BaseMap = map;
            BaseGraph = new BaseGraph(map, MapRepository.GetNodesAndEdges(map));
            StartGoalExpanded = new HashSet<Point>();
        }

        public void BuildHierarchy(Map map, int clusterSize, Node start, Node goal)
        {

            // No cache check is made here. The abstract graph is replaced on every call, whatever
            // its earlier map or cluster size.
            AbsGraph = AbstractGraphRepository.BuildGraphLazy(BaseGraph, clusterSize, map);

            AbstractGraphRepository.InsertNode(Start, AbsGraph, true);
            AbstractGraphRepository.InsertNode(Goal, AbsGraph, true);

        }

        public void SearchForPath()
        {

            // Start and goal are not deleted afterwards. The next BuildHierarchy replaces the
            // whole graph.
            PathToRefine = HPAStarLazyEdgeSearch.HierarchicalLazySearch(Start, Goal, AbsGraph);
        }

        public void RefinePath()
        {
            // Refinement reads the same AbsGraph the search used, so it must follow SearchForPath.
            Path = HPAStarLazyEdgeSearch.RefinePath(PathToRefine, AbsGraph);

            NodesExpandedCount = AbsGraph.BaseLowLevelGraph.NodesExpandedCount;
            NodesExpanded = AbsGraph.BaseLowLevelGraph.NodesExpanded;
            // Turning the list into a set drops repeated points, while the count is copied on its
            // own.
            StartGoalExpanded = new HashSet<Point>(AbsGraph.BaseLowLevelGraph.StartGoalExpanded);
            StartGoalExpandedCount = AbsGraph.BaseLowLevelGraph.StartGoalExpandedCount;
        }

    }
}
