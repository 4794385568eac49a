/*
 * Contract for a hierarchical pathfinder that exposes its graphs, map, endpoints, name, cluster
 * size, resulting edge path and expansion count, with separate initialize, hierarchy-building,
 * search and refine steps.
 */
using HierarchicalPathfindingGaltalin.Assets;
using System.Collections.Generic;

namespace HierarchicalPathfinding.Abstraction
{
    public interface IAlgorithm
    {
        public AbstractGraph AbsGraph { get; }
        public BaseGraph BaseGraph { get; }
        public Map BaseMap { get; }
        public Node Start { get; }
        public Node Goal { get; }
        public string Name { get; }
        public int ClusterSize { get; set; }
        public LinkedList<Edge> Path { get; set; }
        public int NodesExpanded { get; set; }
        void Initialize(Map map, Node start, Node goal);
        void BuildHierarchy(Map map, int clusterSize);
        void SearchForPath();
        void RefinePath();
    }
}
