/*
 * Answers a query with hierarchical A* through HPAStarPostSmoothingSearch, keeping the abstract
 * graph between queries. Initialize rebuilds the base graph and records whether start and goal
 * equal the last query's. BuildHierarchy reuses or builds the abstract graph, resets the
 * start/goal counters and inserts both points. SearchForPath searches and then deletes them again,
 * so each query leaves the cached graph as it found it. RefinePath produces the grid path and
 * copies the statistics.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Algorithms
{
    public class HPAStarPathSmoothing : IAlgorithm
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

        public LinkedList<Edge> Path { get; set; }

        public int ClusterSize { get; set; }
        public int StartGoalExpandedCount { get; set; }
        public HashSet<Point> StartGoalExpanded { get; set; }
        public bool StartGoalUnchanged { get; set; }


        public void Initialize(Map map, Node start, Node goal)
        {

            // Evaluated before Start and Goal are replaced. A null AbsGraph stops the check before
            // the old Start and Goal are touched.
            StartGoalUnchanged = AbsGraph != null && Start.Coordinates == start.Coordinates && Goal.Coordinates == goal.Coordinates;

            Start = start;
            Goal = goal;
            BaseMap = map;
            BaseGraph = new BaseGraph(map, MapRepository.GetNodesAndEdges(map));
            StartGoalExpanded = new HashSet<Point>();
        }

        public void BuildHierarchy(Map map, int clusterSize, Node start, Node goal)
        {
            // Rebuilds only when there is no graph or it came from another map. A changed
            // clusterSize on its own keeps the cached graph.
            if (AbsGraph == null || !(AbsGraph.SourceMap == BaseMap))
            {
                AbsGraph = AbstractGraphRepository.BuildGraph(BaseGraph, clusterSize, map, start, goal);
            }

            // Zeroes the start/goal figures so they cover only this query's insertions.
            AbsGraph.BaseLowLevelGraph.StartGoalExpandedCount = 0;
            AbsGraph.BaseLowLevelGraph.StartGoalExpanded = new List<Point>();

            AbstractGraphRepository.InsertNode(Start, AbsGraph, true);
            AbstractGraphRepository.InsertNode(Goal, AbsGraph, true);



        }

        public void SearchForPath()
        {

            PathToRefine = HPAStarPostSmoothingSearch.HierarchicalSearch(Start, Goal, AbsGraph);

            // Removes the inserted start and goal so the reused graph holds only cluster nodes for
            // the next query.
            AbstractGraphRepository.DeleteNode(Start, AbsGraph);
            AbstractGraphRepository.DeleteNode(Goal, AbsGraph);
        }

        public void RefinePath()
        {
            Path = HPAStarPostSmoothingSearch.RefinePath(PathToRefine, AbsGraph);

            NodesExpanded = AbsGraph.BaseLowLevelGraph.NodesExpanded;
            NodesExpandedCount = AbsGraph.BaseLowLevelGraph.NodesExpandedCount;
            // The set drops duplicate points, so its size may differ from the separately copied
            // count.
            StartGoalExpanded = new HashSet<Point>(AbsGraph.BaseLowLevelGraph.StartGoalExpanded);
            StartGoalExpandedCount = AbsGraph.BaseLowLevelGraph.StartGoalExpandedCount;
        }

    }
}
