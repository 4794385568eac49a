/*
 * Builds and maintains the entrances between clusters of a hierarchical grid graph. For two
 * clusters that share a full edge, BuildEntrances scans the facing rows or columns of free cells
 * and splits them into runs. It places one or two entrance pairs per run, joined by weight-1
 * InterEdges. GoToLowerLevel instead lifts crossings already found between child clusters up to
 * their parents. BuildIntraEdges and ConnectToBorder then link entrance nodes inside one cluster
 * with IntraEdges weighted by the summed cost of a path found by Search, so entrances must exist
 * before they run. Cluster bounds are inclusive on both ends throughout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Models
{
    public class ClusterRepository
    {
        /// <summary>
        /// Scans the shared border of two adjacent clusters position by position and turns each
        /// maximal run of cells that are free on both sides into entrances. Throws if the clusters
        /// do not share a full edge with no gap.
        /// </summary>
        public static void BuildEntrances(Cluster c1, Cluster c2, AbstractGraph graph)
        {
            // Length of the current run of free facing cell pairs; it is reset when an obstacle on
            // either side ends the run.
            var interedgeLength = 0;
            List<Cluster> orderedClusters = GetOrderedClusters(c1, c2);
            var parameters = GetParameters(c1, c2, orderedClusters);
            // Declared outside the loop so that the final flush below can use i - 1, which after
            // the loop equals the last border position.
            int i;
            for (i = parameters[0]; i <= parameters[1]; i++)
            {
                // Both points stay at (0,0) only if neither boundary test matches, but
                // GetOrderedClusters has already thrown in that case.
                Point upper = new Point();
                Point lower = new Point();
                // A pair with the same X range is stacked in Y, so the scan walks X along a fixed
                // pair of rows; the vertical case walks Y along a fixed pair of columns.
                if (BoundaryHorizontal(c1, c2))
                {
                    upper = new Point(i, parameters[2]);
                    lower = new Point(i, parameters[3]);
                }
                else if (BoundaryVertical(c1, c2))
                {
                    upper = new Point(parameters[2], i);
                    lower = new Point(parameters[3], i);
                }

                // A position counts only if both facing cells have base-graph nodes; a blocked
                // cell on either side breaks the run.
                if (IsFreeBorderPoint(upper, graph) && IsFreeBorderPoint(lower, graph))
                {
                    interedgeLength += 1;
                }
                else
                {
                    if (interedgeLength > 0)
                    {
                        // The run ended at the previous position, so i - 1 is its last free
                        // position.
                        BuildInterEdges(orderedClusters[0], orderedClusters[1], interedgeLength, (i - 1), graph);
                        interedgeLength = 0;
                    }
                }
            }

            // Flushes a run that reaches the end of the border; a zero length makes
            // BuildInterEdges do nothing.
            BuildInterEdges(orderedClusters[0], orderedClusters[1], interedgeLength, (i - 1), graph);
        }

        /// <summary>
        /// Returns {first scan position, last scan position, border coordinate in the first
        /// cluster, border coordinate in the second}, where the first cluster is the one with the
        /// lower coordinates. Example: for clusters at X 0..9 and X 10..19, both spanning Y 0..9,
        /// it yields {0, 9, 9, 10}.
        /// </summary>
        private static int[] GetParameters(Cluster c1, Cluster c2, List<Cluster> orderedClusters)
        {
            int pathBegin, pathEnd, borderUpper, borderLower;
            if (BoundaryVertical(c1, c2))
            {
                Cluster upper = orderedClusters[0];
                Cluster lower = orderedClusters[1];
                pathBegin = upper.Bounds.Lower.Y;
                pathEnd = upper.Bounds.Upper.Y;
                borderUpper = upper.Bounds.Upper.X;
                borderLower = lower.Bounds.Lower.X;
                return new int[] { pathBegin, pathEnd, borderUpper, borderLower };
            }
            else if (BoundaryHorizontal(c1, c2))
            {
                Cluster upper = orderedClusters[0];
                Cluster lower = orderedClusters[1];
                pathBegin = upper.Bounds.Lower.X;
                pathEnd = upper.Bounds.Upper.X;
                borderUpper = upper.Bounds.Upper.Y;
                borderLower = lower.Bounds.Lower.Y;
                return new int[] { pathBegin, pathEnd, borderUpper, borderLower };
            }
            else
            {
                throw new System.Exception("Error in boundaries, Clusters are not adjacent. ");
            }


        }

        /// <summary>
        /// Places entrances for one run of length maxBorderLength that ends at lastFreePosition.
        /// Runs of 1 to 5 cells get one entrance at the middle: length 3 ending at 7 covers 5..7
        /// and gives 7 - 1 = 6, while length 4 ending at 7 gives 7 - 2 = 5, the lower of the two
        /// middles. Runs of 6 or more get one entrance at each end: length 6 ending at 10 gives 10
        /// and 5.
        /// </summary>
        private static void BuildInterEdges(Cluster c1, Cluster c2, int maxBorderLength, int lastFreePosition,
            AbstractGraph graph)
        {
            if (maxBorderLength > 0 && maxBorderLength < 6) //Wariant z jednym przejściem w środku
            {
                InterEdge(c1, c2, lastFreePosition - maxBorderLength / 2, graph);
            }
            else if (maxBorderLength >= 6)
            {
                InterEdge(c1, c2, lastFreePosition, graph);
                InterEdge(c1, c2, lastFreePosition - maxBorderLength + 1, graph);
            }
            else
            {
                //Ignore, maxBorderLength is zero
            }
        }

        /// <summary>
        /// Adds a pair of opposite edges of weight 1 between facing cells. If a cell already has an
        /// entrance node, both edges use the existing node so entrances are never duplicated, and a
        /// crossing that is already there is not added again.
        /// </summary>
        private static void InterEdge(Cluster c1, Cluster c2, int position, AbstractGraph graph)
        {
            // c1 must be the cluster with the lower coordinates, since its border cell comes from
            // its Upper bound and c2's from its Lower bound.
            var coordinates = GetCoordinates(c1, c2, position);
            var interNode1 = EntranceNodeAt(c1, c2, coordinates[0]);
            var interNode2 = EntranceNodeAt(c2, c1, coordinates[1]);
            var interEdge1 = new Edge()
                {StartNode = interNode1, EndNode = interNode2, Type = Position.InterEdge, Weight = 1};
            var interEdge2 = new Edge()
                {StartNode = interNode2, EndNode = interNode1, Type = Position.InterEdge, Weight = 1};
            if (!interNode1.AdjacentEdges.Any(e => e.EndNode == interNode2))
            {
                interNode1.AdjacentEdges.Add(interEdge1);
                interNode2.AdjacentEdges.Add(interEdge2);
            }
            // New nodes are registered by coordinates so that later calls and ConnectToBorder find
            // them through EntranceNodes.
            if (!c1.EntranceNodes.ContainsKey(coordinates[0]))
            {
                c1.EntranceNodes.Add(coordinates[0], interNode1);
            }

            if (!c2.EntranceNodes.ContainsKey(coordinates[1]))
            {
                c2.EntranceNodes.Add(coordinates[1], interNode2);
            }
        }

        /// <summary>
        /// Maps a scan position to the two facing cells. For side-by-side clusters it uses the X of
        /// c1's last column and c2's first column; for stacked ones, the Y of c1's last row and
        /// c2's first row. Throws with an empty message when neither span matches.
        /// </summary>
        private static List<Point> GetCoordinates(Cluster c1, Cluster c2, int position)
        {
            if (BoundaryVertical(c1, c2))
            {
                var node1 = new Point(c1.Bounds.Upper.X, position);
                var node2 = new Point(c2.Bounds.Lower.X, position);
                return new List<Point> {node1, node2};
            }
            else if (BoundaryHorizontal(c1, c2))
            {
                var node1 = new Point(position, c1.Bounds.Upper.Y);
                var node2 = new Point(position, c2.Bounds.Lower.Y);
                return new List<Point> {node1, node2};
            }
            else
            {
                throw new System.Exception("");
            }
        }

        /// <summary>
        /// Links a node s, such as a start or goal, into cluster c at the given level. First s is
        /// registered as an entrance if no entrance sits at its coordinates. Then paths inside c
        /// are searched from s to every entrance node and back. When s was added here, the loop
        /// also pairs it with itself.
        /// </summary>
        internal static void ConnectToBorder(Node s, Cluster c, int level, AbstractGraph graph, bool lazy = false, bool startGoalInsert = false)
        {
            if (!c.EntranceNodes.ContainsKey(s.Coordinates))
            {
                c.EntranceNodes.Add(s.Coordinates, s);
            }

            foreach (var node in c.EntranceNodes.Values)
            {
                // Only the outward search gets the startGoalInsert flag; the return search always
                // passes false.
                var path1 = Search.SearchForPathInsideCluster(s, node, graph, c, level, graph.BaseLowLevelGraph, startGoalInsert, true);
                var path2 =
                    Search.SearchForPathInsideCluster(node, s, graph, c, level, graph.BaseLowLevelGraph, false, true);
                var distance1 = SearchForDistance(path1);
                var distance2 = SearchForDistance(path2);

                // An edge needs a finite summed weight and a non-empty path; an empty path sums to
                // 0, so the count test is what rejects it.
                if (distance1 < float.PositiveInfinity)
                {
                    if (path1.Count > 0)
                    {
                        Edge e1 = new Edge() {StartNode = s, EndNode = node, Weight = distance1, Type = Position.IntraEdge,LowerLevelPath = path1};
                        s.AdjacentEdges.Add(e1);
                    }
                }

                if (distance2 < float.PositiveInfinity)
                {
                    if (path2.Count > 0)
                    {
                        Edge e2 = new Edge() {StartNode = node, EndNode = s, Weight = distance2, Type = Position.IntraEdge,LowerLevelPath = path2};
                        node.AdjacentEdges.Add(e2);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first cluster of level l whose inclusive bounds contain n, scanning
        /// abstractGraph.C[l] in order, and throws when none does.
        /// </summary>
        internal static Cluster DetermineCluster(Node n, int l, AbstractGraph abstractGraph)
        {
            foreach (var cluster in abstractGraph.C[l])
            {
                if (DoesClusterContainsNode(cluster, n))
                    return cluster;
            }

            throw new System.Exception("Any cluster found");
        }


        /// <summary>
        /// Connects every ordered pair of distinct entrance nodes of c with IntraEdges in both
        /// directions. Each edge is weighted by the summed cost of the path Search finds inside c
        /// at c.Level and keeps that path in LowerLevelPath. A direction with no finite, non-empty
        /// path gets no edge.
        /// </summary>
        internal static void BuildIntraEdges(Cluster c, AbstractGraph graph)
        {
            var visitedPairs = new Dictionary<Tuple<Node, Node>, Tuple<Edge, Edge>>();
            foreach (var upperNode in c.EntranceNodes.Values)
            {
                foreach (var lowerNode in c.EntranceNodes.Values)
                {
                    var pair = Tuple.Create(upperNode, lowerNode);
                    if (upperNode != lowerNode && !visitedPairs.ContainsKey(pair))
                    {
                        var path1 = Search.SearchForPathInsideCluster(upperNode, lowerNode, graph, c, c.Level, graph.BaseLowLevelGraph, false, false);
                        var path2 = Search.SearchForPathInsideCluster(lowerNode, upperNode, graph, c, c.Level, graph.BaseLowLevelGraph, false, false);
                        Edge edge1 = new Edge();
                        Edge edge2 = new Edge();
                        var distance1 = SearchForDistance(path1);
                        var distance2 = SearchForDistance(path2);

                        if (distance1 < float.PositiveInfinity && path1.Count > 0)
                        {
                            edge1 = new Edge()
                                {StartNode = upperNode, EndNode = lowerNode, Weight = distance1, Type = Position.IntraEdge,LowerLevelPath = path1};
                            upperNode.AdjacentEdges.Add(edge1);
                        }

                        if (distance2 < float.PositiveInfinity && path2.Count > 0)
                        {
                            edge2 = new Edge()
                                {StartNode = lowerNode, EndNode = upperNode, Weight = distance2, Type = Position.IntraEdge,LowerLevelPath = path2};
                            lowerNode.AdjacentEdges.Add(edge2);
                        }

                        visitedPairs.Add(pair, Tuple.Create(edge1, edge2));
                    }
                }
            }
        }

        /// <summary>
        /// Total weight of a path's edges; an empty path gives 0. Example: two straight steps and
        /// one diagonal give 1 + 1 + 1.414 = 3.414.
        /// </summary>
        private static float SearchForDistance(LinkedList<Edge> path)
        {
            return path.Select(e => e.Weight).Sum();
        }

        /// <summary>
        /// Builds entrances between two parent clusters from the crossings already present between
        /// their children. Every child of c1 is tested against every child of c2, and only adjacent
        /// child pairs are examined.
        /// </summary>
        public static void GoToLowerLevel(Cluster c1, Cluster c2, AbstractGraph graph)
        {
            foreach (var lowCluster1 in c1.LowerLevelClusters)
            {
                foreach (var lowCluster2 in c2.LowerLevelClusters)
                {
                    if (AreClustersAdjacent(lowCluster1, lowCluster2))
                    {
                        GetEntrances(c1, c2, lowCluster1, lowCluster2, graph);
                    }
                }
            }
        }

        /// <summary>
        /// Lifts crossings between two adjacent child clusters to their parents c1 and c2, which
        /// must share a level or EntranceNodeAt throws.
        /// </summary>
        internal static void GetEntrances(Cluster c1, Cluster c2, Cluster lowCluster1, Cluster lowCluster2,
            AbstractGraph graph)
        {
            // Keeps the InterEdges leaving lowCluster1's entrance nodes whose end lies outside
            // lowCluster1 and inside lowCluster2; the query below does the same in the other
            // direction.
            List<Edge> entrancesCluster1To2 = lowCluster1.EntranceNodes.Values
                .SelectMany(n => n.AdjacentEdges.Where(e =>
                    e.Type == Position.InterEdge && !ClusterRepository.DoesClusterContainsNode(lowCluster1, e.EndNode) &&
                    ClusterRepository.DoesClusterContainsNode(lowCluster2, e.EndNode))).ToList();

            List<Edge> entrancesCluster2To1 = lowCluster2.EntranceNodes.Values
                .SelectMany(n => n.AdjacentEdges.Where(e =>
                    e.Type == Position.InterEdge && !ClusterRepository.DoesClusterContainsNode(lowCluster2, e.EndNode) &&
                    ClusterRepository.DoesClusterContainsNode(lowCluster1, e.EndNode))).ToList();

            foreach (var e1 in entrancesCluster1To2)
            {
                foreach (var e2 in entrancesCluster2To1)
                {
                    // A crossing counts only when an edge from lowCluster1 lands on the very node
                    // that starts an edge back, so the cells at e1's start and e2's start face
                    // each other across the border.
                    if (e1.EndNode == e2.StartNode)
                    {
                        // A cell that already is an entrance of the parent keeps its node, which
                        // then takes this crossing too.
                        var node1 = EntranceNodeAt(c1, c2, e1.StartNode.Coordinates);
                        var node2 = EntranceNodeAt(c2, c1, e2.StartNode.Coordinates);
                        var e1Low = new Edge()
                            {StartNode = node1, EndNode = node2, Type = Position.InterEdge, Weight = 1};
                        var e2Low = new Edge()
                            {StartNode = node2, EndNode = node1, Type = Position.InterEdge, Weight = 1};
                        List<Node> nodesToAdd1 = new List<Node>();
                        List<Node> nodesToAdd2 = new List<Node>();
                        // Each direction is checked on its own, so a crossing already present one
                        // way only gets its missing direction.
                        if (!node1.AdjacentEdges.Any(e => e.EndNode == node2))
                        {
                            node1.AdjacentEdges.Add(e1Low);
                        }

                        if (!node2.AdjacentEdges.Any(e => e.EndNode == node1))
                        {
                            node2.AdjacentEdges.Add(e2Low);
                        }

                        // Only nodes newly registered in a parent are collected, so a reused
                        // entrance node is not appended to NodesInLevels a second time.
                        if (!c1.EntranceNodes.ContainsKey(node1.Coordinates))
                        {
                            c1.EntranceNodes.Add(node1.Coordinates, node1);
                            nodesToAdd1.Add(node1);
                        }

                        if (!c2.EntranceNodes.ContainsKey(node2.Coordinates))
                        {
                            c2.EntranceNodes.Add(node2.Coordinates, node2);
                            nodesToAdd2.Add(node2);
                        }


                        // Each matched crossing adds its new nodes to the level's list.
                        (graph.NodesInLevels[c1.Level] ??= new List<Node>()).AddRange(nodesToAdd1);
                        (graph.NodesInLevels[c2.Level] ??= new List<Node>()).AddRange(nodesToAdd2);
                    }
                }
            }
        }

        /// <summary>
        /// Inclusive on all four bounds, so a node on a cluster's last row or column is inside it.
        /// </summary>
        public static bool DoesClusterContainsNode(Cluster cluster, Node node)
        {
            return node.Coordinates.X >= cluster.Bounds.Lower.X && node.Coordinates.X <= cluster.Bounds.Upper.X &&
                   node.Coordinates.Y >= cluster.Bounds.Lower.Y && node.Coordinates.Y <= cluster.Bounds.Upper.Y;
        }


        /// <summary>
        /// Orders the pair so that the cluster with the lower coordinates on the crossing axis
        /// comes first; GetCoordinates depends on that order.
        /// </summary>
        private static List<Cluster> GetOrderedClusters(Cluster c1, Cluster c2)
        {
            if (BoundaryHorizontal(c1, c2))
            {
                return ClusterCoordinatesOrder(c1, c2, true);
            }
            else if (BoundaryVertical(c1, c2))
            {
                return ClusterCoordinatesOrder(c1, c2, false);
            }
            else
            {
                throw new System.Exception("Error in boundaries, Clusters are not adjacent. ");
            }
        }

        /// <summary>
        /// Adjacency allows no gap and no overlap. With inclusive bounds Y 0..9 and Y 10..19, 9 ==
        /// 10 - 1 puts the 0..9 cluster first, whichever argument it was. yBoundary true compares
        /// Y, false compares X.
        /// </summary>
        private static List<Cluster> ClusterCoordinatesOrder(Cluster c1, Cluster c2, bool yBoundary)
        {
            if (yBoundary)
            {
                if (c1.Bounds.Upper.Y == c2.Bounds.Lower.Y - 1)
                    return new List<Cluster> {c1, c2};
                else if (c2.Bounds.Upper.Y == (c1.Bounds.Lower.Y - 1))
                    return new List<Cluster> {c2, c1};
                else throw new System.Exception("Boundaries Error while finding lower Cluster Coordinates");
            }
            else
            {
                if (c1.Bounds.Upper.X == c2.Bounds.Lower.X - 1)
                    return new List<Cluster> {c1, c2};
                else if (c2.Bounds.Upper.X == c1.Bounds.Lower.X - 1)
                    return new List<Cluster> {c2, c1};
                else throw new System.Exception("Boundaries Error while finding lower Cluster Coordinates");
            }
        }

        /// <summary>
        /// Free means the cell has a base-graph node. CreateNodes makes nodes only for unblocked
        /// in-map cells, so blocked and out-of-map points both read as not free.
        /// </summary>
        private static bool IsFreeBorderPoint(Point xy, AbstractGraph graph)
        {
            return graph.BaseLowLevelGraph.LowLevelNodes.ContainsKey(xy);
        }

        /// <summary>
        /// The entrance node c already holds at these coordinates, or a new node on the level of c
        /// and other.
        /// </summary>
        private static Node EntranceNodeAt(Cluster c, Cluster other, Point coordinates)
        {
            return c.EntranceNodes.TryGetValue(coordinates, out var node) ? node : new Node(ClusterLevel(c, other), coordinates);
        }

        /// <summary>
        /// Throws rather than pick a level when the clusters sit on different levels.
        /// </summary>
        private static int ClusterLevel(Cluster c1, Cluster c2)
        {
            if (c1.Level == c2.Level)
            {
                return c1.Level;
            }
            else
            {
                throw new System.Exception("Edge is created between Nodes are not from the same abstraction level. ");
            }
        }

        /// <summary>
        /// True when lowLevelCluster lies entirely within currentCluster, bounds included; equal
        /// bounds also count.
        /// </summary>
        public static bool IsClusterInside(Cluster currentCluster, Cluster lowLevelCluster)
        {
            return lowLevelCluster.Bounds.Lower.X >= currentCluster.Bounds.Lower.X &&
                   lowLevelCluster.Bounds.Lower.Y >= currentCluster.Bounds.Lower.Y &&
                   lowLevelCluster.Bounds.Upper.X <= currentCluster.Bounds.Upper.X &&
                   lowLevelCluster.Bounds.Upper.Y <= currentCluster.Bounds.Upper.Y;
        }


        /// <summary>
        /// A shared Y span means the clusters sit side by side along X, so their shared border runs
        /// vertically; this checks alignment only, not that they touch.
        /// </summary>
        private static bool BoundaryVertical(Cluster c1, Cluster c2)
        {
            return (c1.Bounds.Lower.Y == c2.Bounds.Lower.Y) && (c1.Bounds.Upper.Y == c2.Bounds.Upper.Y);
        }


        /// <summary>
        /// A shared X span means the clusters are stacked along Y with a horizontal border; like
        /// BoundaryVertical, it does not check that they touch.
        /// </summary>
        private static bool BoundaryHorizontal(Cluster c1, Cluster c2)
        {
            return (c1.Bounds.Lower.X == c2.Bounds.Lower.X) && (c1.Bounds.Upper.X == c2.Bounds.Upper.X);
        }

        /// <summary>
        /// Adjacent only when both clusters have the same full span along the border and touch with
        /// no gap; clusters that meet along just part of a side do not count.
        /// </summary>
        public static bool AreClustersAdjacent(Cluster c1, Cluster c2)
        {
            if ((BoundaryHorizontal(c1, c2) && AdjacentYMaxMin(c1, c2)) ||
                (BoundaryVertical(c1, c2) && AdjacentXMaxMin(c1, c2))) return true;
            else return false;
        }

        private static bool AdjacentYMaxMin(Cluster c1, Cluster c2)
        {
            return (c1.Bounds.Upper.Y == c2.Bounds.Lower.Y - 1) || c2.Bounds.Upper.Y == (c1.Bounds.Lower.Y - 1);
        }

        private static bool AdjacentXMaxMin(Cluster c1, Cluster c2)
        {
            return (c1.Bounds.Upper.X == c2.Bounds.Lower.X - 1) || c2.Bounds.Upper.X == (c1.Bounds.Lower.X - 1);
        }
    }
}
