/*
 * Gathers the outcome of one algorithm run: the four timings are taken as passed, while the path,
 * both graphs and the expanded-node counts and sets are read from the algorithm.
 */
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace HierarchicalPathfinding.Core.Models
{
    public class AlgoResult
    {
        /// <summary>
        /// Timing values are stored as given; their unit is set by the caller.
        /// </summary>
        public long InitTime { get; }

        public long BuildHierarchyTime { get; }

        public long SearchTime { get; }

        public long RefineTime { get; }

        public double Length { get; }

        public int NodesExpandedCount { get; }

        public int StartGoalExpandedCount { get; }

        public HashSet<Point> NodesExpanded { get; }

        public HashSet<Point> StartGoalExpanded { get; }

        public LinkedList<Edge> Path { get; set; }

        public AbstractGraph AbsGraph { get; set; }

        public BaseGraph BaseGraph { get; set; }

        public AlgoResult(Map map, IAlgorithm algo, long initTime, long searchTime, long buildHierarchyTime, long refineTime)
        {
            InitTime = initTime;
            BuildHierarchyTime = buildHierarchyTime;
            SearchTime = searchTime;
            RefineTime = refineTime;
            Path = algo.Path;
            // Path length is the sum of edge weights, so an empty path gives 0 and a null Path
            // throws from Select.
            Length = algo.Path.Select(e => e.Weight).Sum();
            AbsGraph = algo.AbsGraph;
            BaseGraph = algo.BaseGraph;
            NodesExpandedCount = algo.NodesExpandedCount;
            NodesExpanded = algo.NodesExpanded;
            StartGoalExpandedCount = algo.StartGoalExpandedCount;
            StartGoalExpanded = algo.StartGoalExpanded;
        }
    }
}
