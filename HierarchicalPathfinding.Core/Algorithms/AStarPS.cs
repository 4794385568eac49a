/*
 * Searches the full grid graph with AStarPSSearch.PureSearch and skips any hierarchy. Initialize
 * builds a fresh BaseGraph from the map's nodes and edges, and SearchForPath runs the search on
 * it. RefinePath passes the result through unchanged and copies the expansion figures that
 * BaseGraph holds, so it must run after SearchForPath.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Algorithms
{
    class AStarPS : IAlgorithm
    {
        public string Name => "A* PS";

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
        }

        public void BuildHierarchy(Map map, int clusterSize, Node start, Node goal)
        {
            // There is no abstract level, so a graph kept from an earlier query is discarded.
            AbsGraph = null;
        }

        public void SearchForPath()
        {
            PathToRefine = AStarPSSearch.PureSearch(Start, Goal, BaseGraph);
        }

        public void RefinePath()
        {
            // The path is already at grid level. Start/goal figures are zeroed because no start or
            // goal insertion takes place here.
            Path = PathToRefine;
            NodesExpandedCount = BaseGraph.NodesExpandedCount;
            NodesExpanded = BaseGraph.NodesExpanded;
            StartGoalExpanded = null;
            StartGoalExpandedCount = 0;
        }

    }
}
