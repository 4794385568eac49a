using System.Collections.Generic;
using System.Drawing;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Factories
{
    /// <summary>
    /// Callers run the steps in order: Initialize, BuildHierarchy, SearchForPath, RefinePath. Each
    /// step reads the state left by the previous one.
    /// </summary>
    public interface IAlgorithm
    {
        public AbstractGraph AbsGraph { get; }
        public BaseGraph BaseGraph { get; }
        public Map BaseMap { get; }        
        public Node Start { get; }
        public Node Goal { get; }
        public string Name { get; }
        
        /// <summary>
        /// The number of blocks per cluster.
        /// Cluster size 12 means that there are 12x12 blocks per cluster.
        /// </summary>
        public int ClusterSize { get; set;  }

        /// <summary>
        /// The resulting cost path
        /// </summary>
        public LinkedList<Edge> Path{ get; set;  }
        public int NodesExpandedCount { get; set;  }
        public HashSet<Point> NodesExpanded { get; set; }
        /// <summary>
        /// Counts cells examined while connecting start and goal to the abstract graph; flat
        /// searches report 0.
        /// </summary>
        public int StartGoalExpandedCount { get; set; }
        public HashSet<Point> StartGoalExpanded { get; set; }


        /// <summary>
        /// Hierarchical implementations may keep AbsGraph from one run to the next, so call order
        /// affects reuse.
        /// </summary>
        public void Initialize(Map map, Node start, Node goal);
        public void BuildHierarchy(Map map, int clusterSize, Node start, Node goal);
        public void SearchForPath();
        public void RefinePath();
    }
}
