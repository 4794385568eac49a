/*
 * Answers a start-goal query with hierarchical A*, keeping the abstract cluster graph between
 * queries when it still fits. Initialize rebuilds the base graph and records whether start and
 * goal match the last query. BuildHierarchy builds or reuses the abstract graph and inserts start
 * and goal. SearchForPath searches the abstract level and then deletes those two nodes again.
 * RefinePath expands the abstract path and copies the statistics. BuildHierarchy compares against
 * BaseMap, so Initialize must run first.
 */
using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Algorithms
{
    public class HPAStar : IAlgorithm
    {
        public string Name => "Hierarchical Pathfinding A*";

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
        public bool StartGoalUnchanged { get; set; }

        public void Initialize(Map map, Node start, Node goal)
        {
            // Computed before Start and Goal are overwritten. When AbsGraph is still null, the
            // check stops early, so the old Start and Goal are never read.
            StartGoalUnchanged = AbsGraph != null && Start.Coordinates == start.Coordinates && Goal.Coordinates == goal.Coordinates;
            Start = start;
            Goal = goal;
            BaseMap = map;
            BaseGraph = new BaseGraph(map, MapRepository.GetNodesAndEdges(map));
            StartGoalExpanded = new HashSet<Point>();
        }

        public void BuildHierarchy(Map map, int clusterSize, Node start, Node goal)
        {
            // Rebuilds only when no graph exists, or when the stored map or cluster size differs.
            // Otherwise the cached graph is reused.
            if (AbsGraph == null || !(AbsGraph.SourceMap == BaseMap) || !(AbsGraph.ClusterSize == clusterSize))
            {
                AbsGraph = AbstractGraphRepository.BuildGraph(BaseGraph, clusterSize, map, start, goal);
            }

            // Start/goal figures begin at zero for this query, before the two insertions below.
            AbsGraph.BaseLowLevelGraph.StartGoalExpandedCount = 0;
            AbsGraph.BaseLowLevelGraph.StartGoalExpanded = new List<Point>();

            AbstractGraphRepository.InsertNode(Start, AbsGraph, true);
            AbstractGraphRepository.InsertNode(Goal, AbsGraph, true);



        }

        public void SearchForPath()
        {

            PathToRefine = HPAStarSearch.HierarchicalSearch(Start, Goal, AbsGraph);

            // Taking start and goal back out leaves the cached graph ready for the next query's
            // insertions.
            AbstractGraphRepository.DeleteNode(Start, AbsGraph);
            AbstractGraphRepository.DeleteNode(Goal, AbsGraph);
        }

        public void RefinePath()
        {
            Path = HPAStarSearch.RefinePath(PathToRefine, AbsGraph);

            NodesExpanded = AbsGraph.BaseLowLevelGraph.NodesExpanded;
            NodesExpandedCount = AbsGraph.BaseLowLevelGraph.NodesExpandedCount;
            // The list becomes a set, which drops repeated points. Its size can therefore fall
            // below StartGoalExpandedCount, which is copied separately.
            StartGoalExpanded = new HashSet<Point>(AbsGraph.BaseLowLevelGraph.StartGoalExpanded);
            StartGoalExpandedCount = AbsGraph.BaseLowLevelGraph.StartGoalExpandedCount;
        }

    }
}
