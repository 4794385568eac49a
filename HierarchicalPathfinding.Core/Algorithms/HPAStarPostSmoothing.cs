/*
 * Runs a hierarchical path search with post-smoothing in four stages, and the calls must come in
 * order because each stage reads state set by the one before. Initialize builds a base graph from
 * the map, and BuildHierarchy builds an abstract graph over clusters and adds the start and goal
 * to it. SearchForPath finds an abstract edge path, and RefinePath turns that into Path.
 */
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;
using System.Collections.Generic;
using System.Drawing;

namespace HierarchicalPathfinding.Core.Algorithms
{
    public class HPAStarPostSmoothing : IAlgorithm
    {
        public string Name => "HPA* PS";
        public Node Start { get; set; }
        public Node Goal { get; set; }
        public Map BaseMap { get; set; }
        public BaseGraph BaseGraph { get; set; }
        public AbstractGraph AbsGraph { get; set; }
        public LinkedList<Edge> PathToRefine { get; set; }
        public int NodesExpandedCount { get; set; }
        public HashSet<Point> NodesExpanded { get; set; }
        public int StartGoalExpandedCount { get; set; }
        public HashSet<Point> StartGoalExpanded { get; set; }
        public LinkedList<Edge> Path { get; set; }
        public int ClusterSize { get; set; }

        public void Initialize(Map map, Node start, Node goal)
        {
            Start = start;
            Goal = goal;
            BaseMap = map;
            BaseGraph = new BaseGraph(map, MapRepository.GetNodesAndEdges(map));
        }

        public void BuildHierarchy(Map map, int clusterSize, Node start, Node goal)
        {
            AbsGraph = AbstractGraphRepository.BuildGraph(BaseGraph, clusterSize, map, start, goal);
            // The nodes inserted are the Start and Goal properties set by Initialize, not the
            // start and goal parameters.
            AbstractGraphRepository.InsertNode(Start, AbsGraph, false);
            AbstractGraphRepository.InsertNode(Goal, AbsGraph, false);
        }

        public void SearchForPath()
        {
            // Uses AbsGraph from BuildHierarchy and keeps the abstract path for RefinePath.
            PathToRefine = HPAStarPostSmoothingSearch.HierarchicalSearch(Start, Goal, AbsGraph);
            // Copies the base graph's record, so NodesExpanded holds whatever BaseGraph reports
            // after the search.
            NodesExpanded = BaseGraph.NodesExpanded;
        }

        public void RefinePath()
        {
            Path = HPAStarPostSmoothingSearch.RefinePath(PathToRefine, AbsGraph);
            // Read again after refinement, so NodesExpanded holds what BaseGraph reports at this
            // point.
            NodesExpanded = BaseGraph.NodesExpanded;
        }
    }
}
