using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    class AbstractGraphRepository
    {
        /// <summary>
        /// Builds abstractGraph for all levels.
        /// L1 is built from baseGraph,
        /// From L2 to Lk AbstractGraph is built from abstractGraph generated in previous step 
        /// </summary>
        /// <param name="baseGraph"></param>      
        /// <param name="maxLevel"></param>
        /// <param name="clusterSize"></param>
        /// <param name="map"></param>
        /// <param name="theta"></param>
        /// <returns></returns>
        public static AbstractGraph BuildGraph(BaseGraph baseGraph, int maxLevel, int clusterSize, Map map, bool theta)
        {
            // Level 1 must be built first, because each higher level reads entrances and clusters
            // from the level below it.
            AbstractGraph graph = new AbstractGraph(baseGraph, maxLevel, map);
            AbstractMaze(graph, clusterSize, theta);

            // Levels are built in increasing order; BuildClusters for level k reads graph.C[k -
            // 1].
            for (int level = 2; level <= maxLevel; level++)
                AddLevelToGraph(level, clusterSize, graph, theta);

            return graph;
        }

        /// <summary>
        /// Builds abstractGraph for a given level.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="clusterSize"></param>
        /// <param name="graph"></param>
        /// <param name="theta"></param>
        private static void AddLevelToGraph(int level, int clusterSize, AbstractGraph graph, bool theta)
        {

            graph.C[level] = BuildClusters(level, clusterSize, graph); //Builds Clusters

            // Filled but never read here, so each adjacent pair is visited in both orders at this
            // level.
            List<Tuple<Cluster, Cluster>> checkedClusterPair = new List<Tuple<Cluster, Cluster>>(); //Used to check if a cluster pair is already checked (s1-s2 == s2-s1!!), 

            foreach (Cluster cluster in graph.C[level]) //For each Cluster on a given level
            {
                // Scans every walkable cell of the whole map for each cluster, so cost grows with
                // cluster count times map size.
                cluster.LowLevelNodes = graph.BaseLowLevelGraph.LowLevelNodes //Get all low level nodes from cluster
                        .Values.Where(n => ClusterRepository.DoesClusterContainsNode(cluster, n))
                        .ToDictionary(n => n.Coordinates);

                foreach (Cluster cluster2 in graph.C[level])
                {
                    var clusterPair = Tuple.Create(cluster, cluster2);
                    if (cluster != cluster2) // if From current cluster to all other clusters in this level
                    {
                        //Check if clusters are adjacent
                        if (ClusterRepository.AreClustersAdjacent(cluster, cluster2))
                        {
                            // Entrances at this level are copied from the lower level's inter
                            // edges, not rebuilt from the map border.
                            ClusterRepository.GoToLowerLevel(cluster, cluster2, graph);
                        }
                        checkedClusterPair.Add(clusterPair);
                    }

                }
            }

            // Intra edges can only be built after every entrance of the level exists, so this runs
            // as a separate pass.
            foreach (Cluster cluster in graph.C[level])
            {
                ClusterRepository.BuildIntraEdges(cluster, graph, theta);
            }

        }


        /// <summary>
        /// Creates Graph Level 1.
        /// Build Clusters, Entrances and IntraEdges.
        /// 
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="clusterSize"></param>
        /// <param name="theta"></param>
        public static void AbstractMaze(AbstractGraph graph, int clusterSize, bool theta)
        {
            int level = 1;
            // Level 1 clusters are cut directly from the map, with no lower level clusters.
            graph.C[level] = BuildClusters(level, clusterSize, graph); //Builds Clusters
            List<Tuple<Cluster, Cluster>> checkedClusterPair = new List<Tuple<Cluster, Cluster>>(); //Used to check if a cluster pair is already checked (s1-s2 == s2-s1!!), 

            foreach (Cluster c in graph.C[level]) //For each Cluster on a given level
            {
                c.LowLevelNodes = graph.BaseLowLevelGraph.LowLevelNodes //Get all low level nodes from cluster
                        .Values.Where(n => ClusterRepository.DoesClusterContainsNode(c, n))
                        .ToDictionary(n => n.Coordinates);

                foreach (Cluster c2 in graph.C[level]) //for each cluster
                {
                    var clusterPair = Tuple.Create(c, c2);
                    // The pair check holds only the ordered pair, so (c2, c) is still visited
                    // later. BuildEntrances then runs twice for each border; the ContainsKey
                    // checks in InterEdge keep entrance nodes from being added twice.
                    if (c != c2 && !checkedClusterPair.Contains(clusterPair)) // if From current cluster to all other clusters in this level
                    {
                        //Check if clusters are adjacent
                        if (ClusterRepository.AreClustersAdjacent(c, c2))
                        {
                            ClusterRepository.BuildEntrances(c, c2, graph);
                        }
                        checkedClusterPair.Add(clusterPair);
                    }

                }
            }

            // Runs after all borders are done so every cluster already has its complete set of
            // entrance nodes.
            foreach (Cluster c in graph.C[level])
            {
                ClusterRepository.BuildIntraEdges(c, graph, theta);
            }

        }


        /// <summary>
        /// Shows Map of an abstractGraph at a given level. 
        /// </summary>
        /// <param name="abstractGraph"></param>
        /// <param name="map"></param>
        /// <param name="level"></param>
        /// <param name="path"></param>
        internal static void ShowMap(AbstractGraph abstractGraph, Map map, int level, LinkedList<Edge> path = null)
        {
            int y = 0;
            List<Point> nodes = new List<Point>();
            List<Point> clusterStart = new List<Point>();
            List<Point> clusterEnd = new List<Point>();
            List<Point> pathPoints = new List<Point>();

            // Throws if the level has not been built, since C[level] is then null.
            foreach (Cluster c in abstractGraph.C[level])
            {
                clusterStart.Add(c.Bounds.Lower);
                clusterEnd.Add(c.Bounds.Upper);
                nodes.AddRange(c.EntranceNodes.Keys);
            }

            if (path != null)
            {
                foreach (var edge in path)
                {
                    pathPoints.Add(edge.EndNode.Coordinates);
                    pathPoints.Add(edge.StartNode.Coordinates);
                }
            }



            Debug.WriteLine("START");
            // Row index y is the map's Y coordinate and the column index is X, matching Point(X,
            // Y).
            foreach (int[] row in map.BinaryRepresentation)
            {
                string[] s = new string[row.Length];
                for (int i = 0; i < row.Length; i++)
                {
                    // Marks take priority in this order: path, entrance, cluster lower corner,
                    // cluster upper corner, then the raw map value.
                    if (path != null && pathPoints.Contains(new Point(i, y)))
                        s[i] = "P";
                    else if (nodes.Contains(new Point(i, y)))
                        s[i] = "x";
                    else if (clusterStart.Contains(new Point(i, y)))
                        s[i] = "s";
                    else if (clusterEnd.Contains(new Point(i, y)))
                        s[i] = "e";
                    else
                        s[i] = row[i].ToString();
                }
                String printString = string.Join("", s);

                Debug.WriteLine(printString);
                y++;
            }
        }

        /// <summary>
        /// Inserts node to a graph 
        /// </summary>
        /// <param name="n"></param>
        /// <param name="abstractGraph"></param>
        internal static void InsertNode(Node n, AbstractGraph abstractGraph, bool theta)
        {
            // The node is connected at every level from 1 up. ConnectToBorder adds it to each
            // cluster's EntranceNodes, which changes those clusters for later searches.
            for (int l = 1; l <= abstractGraph.Levels; l++)
            {
                Cluster c = ClusterRepository.DetermineCluster(n, l, abstractGraph);
                ClusterRepository.ConnectToBorder(n, c, l, abstractGraph, theta);
            }
        }


        /// <summary>
        /// Builds Clusters on a given level according to clusterSize
        /// </summary>
        /// <param name="level"></param>
        /// <param name="clusterSize"></param>
        /// <param name="graph"></param>
        /// <returns></returns>
        public static List<Cluster> BuildClusters(int level, int clusterSize, AbstractGraph graph)
        {

            List<Cluster> result = new List<Cluster>();
            // Cluster side doubles per level, so each cluster holds whole clusters of the level
            // below: with clusterSize 10, level 1 is 10, level 2 is 20 and level 3 is 40 cells.
            int sizeOfCluster = (int)(Math.Pow(2, level - 1) * clusterSize);

            int xEdgeLength = sizeOfCluster;
            int yEdgeLength = sizeOfCluster;

            // Rounding up gives a partial cluster at the far edge: a width of 25 with side 10
            // gives 3 columns, the last covering X 20 to 24.
            int numberOfXClusters = (int)Math.Ceiling((decimal)graph.BaseLowLevelGraph.SourceMap.Width / sizeOfCluster);
            int numberOfYClusters = (int)Math.Ceiling((decimal)graph.BaseLowLevelGraph.SourceMap.Height / yEdgeLength);

            for (int i = 0; i < numberOfXClusters; i++)
            {
                for (int j = 0; j < numberOfYClusters; j++)
                {
                    var cluster = new Cluster
                    {
                        Bounds = new Bounds()
                    };
                    cluster.Bounds.Lower.X = i * xEdgeLength; // LOWER X
                    cluster.Bounds.Lower.Y = j * yEdgeLength; // LOWER Y
                    // Upper corners are clamped to the last map cell, so edge clusters can be
                    // smaller than the side length.
                    cluster.Bounds.Upper.X = i * xEdgeLength + xEdgeLength - 1 < graph.BaseLowLevelGraph.SourceMap.Width - 1 ? i * xEdgeLength + xEdgeLength - 1 : graph.BaseLowLevelGraph.SourceMap.Width - 1; // UPPER X
                    cluster.Bounds.Upper.Y = j * yEdgeLength + yEdgeLength - 1 < graph.BaseLowLevelGraph.SourceMap.Height - 1 ? j * yEdgeLength + yEdgeLength - 1 : graph.BaseLowLevelGraph.SourceMap.Height - 1; // UPPER Y

                    //Sets Additional parameters like level, xSize, ySize...
                    cluster.GetParameters(level);

                    // Child clusters are only found if they lie fully inside; with doubling sides
                    // every lower cluster lies inside one parent.
                    if (level > 1)
                    {
                        cluster.LowerLevelClusters = new List<Cluster>();
                        foreach (var lowLevelCluster in graph.C[level - 1]) //all lower level clusters
                        {
                            if (ClusterRepository.IsClusterInside(cluster, lowLevelCluster))
                                cluster.LowerLevelClusters.Add(lowLevelCluster);
                        }
                    }

                    result.Add(cluster);
                }
            }

            return result;
        }
    }
}
