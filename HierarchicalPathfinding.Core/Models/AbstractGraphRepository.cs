/*
 * Builds a layered cluster hierarchy over a base graph and edits it when single nodes are added or
 * removed. Each level's clusters live in graph.C[level]. Level 1 is built first, and every higher
 * level is built in ascending order, because cutting a level into clusters reads the clusters of
 * the level below. On each level, every cluster takes the base nodes inside its bounds, each
 * adjacent pair is linked through entrances, and a final pass builds intra-cluster edges. The lazy
 * variants follow the same path but leave out the intra-edge pass, and lazy level 1 also leaves
 * adjacency lists untouched.
 */
using HierarchicalPathfinding.Models.Assets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HierarchicalPathfinding.Core.Models
{
    public class AbstractGraphRepository
    {
        /// <summary>
        /// The start and goal go into the graph's constructor, and level 1 is built before the loop
        /// so that C[1] exists when level 2 looks below it.
        /// </summary>
        public static AbstractGraph BuildGraph(BaseGraph baseGraph, int clusterSize, Map map, Node start, Node goal)
        {
            var abstractGraph = new AbstractGraph(baseGraph, map, clusterSize, start, goal);
            AbstractMaze(abstractGraph, clusterSize);

            // Inclusive bound: with Levels = 3 this builds levels 2 and 3.
            for (var i = 2; i <= abstractGraph.Levels; i++)
            {
                AddLevelToGraph(i, clusterSize, abstractGraph);
            }
            return abstractGraph;
        }

        /// <summary>
        /// Level 1 is where entrances come from BuildEntrances on base cells rather than
        /// GoToLowerLevel, and adjacency is recorded on both clusters of each pair.
        /// </summary>
        public static void AbstractMaze(AbstractGraph graph, int clusterSize)
        {
            var level = 1;
            graph.C[1] = BuildClusters(level, clusterSize, graph);

            List<Tuple<Cluster, Cluster>> buildEntrances = new List<Tuple<Cluster, Cluster>>();
            foreach (var cluster1 in graph.C[level])
            {
                // Base nodes inside the cluster's bounds, keyed by coordinates; ToDictionary
                // throws if two nodes share coordinates.
                cluster1.LowLevelNodes = graph.BaseLowLevelGraph.LowLevelNodes.Values
                    .Where(n => ClusterRepository.DoesClusterContainsNode(cluster1, n))
                    .ToDictionary(n => n.Coordinates);
                foreach (var cluster2 in graph.C[level])
                {
                    var clusters = Tuple.Create(cluster1, cluster2);
                    // ReferenceEquals keeps a cluster from being paired with itself.
                    if (!ReferenceEquals(cluster1, cluster2) && !buildEntrances.Contains(clusters))
                    {
                        if (ClusterRepository.AreClustersAdjacent(cluster1, cluster2))
                        {
                            cluster1.AdjacentClusters.Add(cluster2);
                            cluster2.AdjacentClusters.Add(cluster1);
                            ClusterRepository.BuildEntrances(cluster1, cluster2, graph);
                        }

                        buildEntrances.Add(clusters);
                    }
                }
            }

            // This is a separate pass, so every pair's entrances are built before any cluster's
            // intra edges.
            foreach (var cluster in graph.C[level])
            {
                ClusterRepository.BuildIntraEdges(cluster, graph);
            }
        }

        /// <summary>
        /// Higher levels derive entrances between adjacent clusters through GoToLowerLevel instead
        /// of from base cells, and do not add to AdjacentClusters.
        /// </summary>
        private static void AddLevelToGraph(int level, int clusterSize, AbstractGraph graph)
        {
            graph.C[level] = BuildClusters(level, clusterSize, graph);
            List<Tuple<Cluster, Cluster>> buildEntrances = new List<Tuple<Cluster, Cluster>>();

            foreach (var cluster1 in graph.C[level])
            {
                cluster1.LowLevelNodes = graph.BaseLowLevelGraph.LowLevelNodes.Values
                    .Where(n => ClusterRepository.DoesClusterContainsNode(cluster1, n))
                    .ToDictionary(n => n.Coordinates);
                foreach (var cluster2 in graph.C[level])
                {
                    var clusters = Tuple.Create(cluster1, cluster2);
                    if (!ReferenceEquals(cluster1, cluster2))
                    {
                        if (ClusterRepository.AreClustersAdjacent(cluster1, cluster2))
                        {
                            ClusterRepository.GoToLowerLevel(cluster1, cluster2, graph);
                        }

                        buildEntrances.Add(clusters);
                    }
                }
            }

            foreach (var cluster in graph.C[level])
            {
                ClusterRepository.BuildIntraEdges(cluster, graph);
            }
        }

        /// <summary>
        /// Same layering as BuildGraph, but the graph is constructed without a start or goal and no
        /// level gets intra edges.
        /// </summary>
        public static AbstractGraph BuildGraphLazy(BaseGraph baseGraph, int clusterSize, Map map)
        {
            var abstractGraph = new AbstractGraph(baseGraph, map, clusterSize);
            AbstractMazeLazy(abstractGraph, clusterSize);

            for (var i = 2; i <= abstractGraph.Levels; i++)
            {
                AddLevelToGraphLazy(i, clusterSize, abstractGraph);
            }
            return abstractGraph;
        }

        /// <summary>
        /// Builds level-1 clusters, their node sets and entrances only, without recording adjacency
        /// or building intra edges.
        /// </summary>
        public static void AbstractMazeLazy(AbstractGraph graph, int clusterSize)
        {
            var level = 1;
            graph.C[1] = BuildClusters(level, clusterSize, graph);

            List<Tuple<Cluster, Cluster>> buildEntrances = new List<Tuple<Cluster, Cluster>>();
            foreach (var cluster1 in graph.C[level])
            {
                cluster1.LowLevelNodes = graph.BaseLowLevelGraph.LowLevelNodes.Values
                    .Where(n => ClusterRepository.DoesClusterContainsNode(cluster1, n))
                    .ToDictionary(n => n.Coordinates);
                foreach (var cluster2 in graph.C[level])
                {
                    var clusters = Tuple.Create(cluster1, cluster2);
                    if (!ReferenceEquals(cluster1, cluster2) && !buildEntrances.Contains(clusters))
                    {
                        if (ClusterRepository.AreClustersAdjacent(cluster1, cluster2))
                        {
                            ClusterRepository.BuildEntrances(cluster1, cluster2, graph);
                        }

                        buildEntrances.Add(clusters);
                    }
                }
            }
        }

        /// <summary>
        /// For level 2 and up, builds clusters, node sets and GoToLowerLevel entrances, with no
        /// intra-edge pass.
        /// </summary>
        private static void AddLevelToGraphLazy(int level, int clusterSize, AbstractGraph graph)
        {
            graph.C[level] = BuildClusters(level, clusterSize, graph);
            List<Tuple<Cluster, Cluster>> buildEntrances = new List<Tuple<Cluster, Cluster>>();

            foreach (var cluster1 in graph.C[level])
            {
                cluster1.LowLevelNodes = graph.BaseLowLevelGraph.LowLevelNodes.Values
                    .Where(n => ClusterRepository.DoesClusterContainsNode(cluster1, n))
                    .ToDictionary(n => n.Coordinates);
                foreach (var cluster2 in graph.C[level])
                {
                    var clusters = Tuple.Create(cluster1, cluster2);
                    if (!ReferenceEquals(cluster1, cluster2))
                    {
                        if (ClusterRepository.AreClustersAdjacent(cluster1, cluster2))
                        {
                            ClusterRepository.GoToLowerLevel(cluster1, cluster2, graph);
                        }

                        buildEntrances.Add(clusters);
                    }
                }
            }
        }

        /// <summary>
        /// Connects n to the border of its containing cluster on levels 1 to Levels − 1; with
        /// Levels = 3 that is levels 1 and 2, and the top level is not touched.
        /// </summary>
        public static void InsertNode(Node n, AbstractGraph abstractGraph, bool startGoalInsert = false)
        {
            for (var i = 1; i < abstractGraph.Levels; i++)
            {
                var cluster = ClusterRepository.DetermineCluster(n, i, abstractGraph);
                ClusterRepository.ConnectToBorder(n, cluster, i, abstractGraph, false, startGoalInsert);
            }
        }

        public static void DeleteNode(Node n, AbstractGraph abstractGraph)
        {
            abstractGraph.BaseLowLevelGraph.NodesExpanded.Remove(n.Coordinates);
            abstractGraph.BaseLowLevelGraph.NodesExpandedCount--;

            // Walks the same levels as InsertNode, so each cluster n was connected to on those
            // levels is cleaned.
            for (var i = 1; i < abstractGraph.Levels; i++)
            {
                var cluster = ClusterRepository.DetermineCluster(n, i, abstractGraph);
                // A start or goal on an entrance cell was never stored, so the entrance stays.
                if (cluster.EntranceNodes.TryGetValue(n.Coordinates, out var stored) && stored == n)
                    cluster.EntranceNodes.Remove(n.Coordinates);
                // Edges touching n are collected first and removed in a second loop, so no
                // AdjacentEdges collection is changed while it is being enumerated.
                List<Edge> itemsToRemove = new List<Edge>();
                foreach (var node in cluster.EntranceNodes.Values)
                {
                    foreach (var edge in node.AdjacentEdges)
                    {
                        // Matched by reference: another Node object with the same coordinates
                        // keeps its edges.
                        if (ReferenceEquals(edge.StartNode, n) || ReferenceEquals(edge.EndNode, n))
                        {
                            itemsToRemove.Add(edge);
                        }
                    }
                }
                // Every collected edge is removed from every entrance node's list, not only from
                // the node where it was found.
                foreach (var item in cluster.EntranceNodes.Values)
                {
                    foreach (var item2 in itemsToRemove)
                    {
                        item.AdjacentEdges.Remove(item2);
                    }
                }
            }
        }

        /// <summary>
        /// Cluster side doubles per level: sizeOfCluster = 2^(level−1) × clusterSize, so
        /// clusterSize 10 at level 3 gives 40.
        /// </summary>
        public static List<Cluster> BuildClusters(int level, int clusterSize, AbstractGraph graph)
        {
            var clusters = new List<Cluster>();
            int sizeOfCluster = (int)(Math.Pow(2, level - 1) * clusterSize);

            // numClusterRow counts clusters along X (width) and numClusterCol along Y; decimal
            // division keeps the ceiling exact, e.g. width 100 / 40 gives 3.
            var numClusterRow = (int)Math.Ceiling((decimal)graph.BaseLowLevelGraph.SourceMap.Width / sizeOfCluster);
            var numClusterCol = (int)Math.Ceiling((decimal)graph.BaseLowLevelGraph.SourceMap.Height / sizeOfCluster);

            for (var i = 0; i < numClusterRow; i++)
            {
                for (var j = 0; j < numClusterCol; j++)
                {
                    Cluster cluster = new Cluster();
                    cluster.Bounds = new Bounds();
                    cluster.Bounds.Lower.X = i * sizeOfCluster;
                    cluster.Bounds.Lower.Y = j * sizeOfCluster;
                    // Upper bounds are inclusive and clamped to the map edge: with size 40 and
                    // width 100, i = 2 gives X from 80 to min(119, 99) = 99.
                    cluster.Bounds.Upper.X = i * sizeOfCluster + sizeOfCluster - 1 < graph.BaseLowLevelGraph.SourceMap.Width - 1 ? i * sizeOfCluster + sizeOfCluster - 1 : graph.BaseLowLevelGraph.SourceMap.Width - 1;
                    cluster.Bounds.Upper.Y = j * sizeOfCluster + sizeOfCluster - 1 < graph.BaseLowLevelGraph.SourceMap.Height - 1 ? j * sizeOfCluster + sizeOfCluster - 1 : graph.BaseLowLevelGraph.SourceMap.Height - 1;
                    cluster.GetParameters(level);

                    // Child clusters are those of level − 1 lying inside this one, so C[level − 1]
                    // must already be filled.
                    if (level > 1)
                    {
                        cluster.LowerLevelClusters = new List<Cluster>();
                        foreach (var lowerLvlCluster in graph.C[level - 1])
                        {
                            if (ClusterRepository.IsClusterInside(cluster, lowerLvlCluster))
                            {
                                cluster.LowerLevelClusters.Add(lowerLvlCluster);
                            }
                        }
                    }

                    clusters.Add(cluster);
                }
            }
            return clusters;
        }
    }
}
