using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class ClusterRepository
    {

        /// <summary>
        /// Builds all the needed Entrances between two adjacent Clusters.
        /// Cluster is comprised of Entrances and IntraEdges.
        /// Entrance is the place where the transition occurs between Clusters.
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="graph"></param>
        public static void BuildEntrances(Cluster c1, Cluster c2, AbstractGraph graph)
        {
            // Counts the current run of cells that are free on both sides of the border. It resets
            // to 0 at each blocked cell.
            int maxBorderLength = 0; //Tracks how long the interval of free nodes on the border between given two Clusters, for example: ...#...#...#....#...#...#... 
            int lastFreePosition;

            List<Cluster> orderedClusters = GetOrderedClusters(c1, c2);
            int[] parameters = GetParameters(c1, c2, orderedClusters);

            // parameters holds: the scan start, the scan end, the border row or column in the
            // lower cluster, and the one in the higher cluster.
            lastFreePosition = parameters[0];
            //From starting position to ending position
            for (; lastFreePosition <= parameters[1]; lastFreePosition++)
            {
                Point c1XY = new Point();
                Point c2XY = new Point();
                // Point X and Y are swapped between the two cases: horizontal borders scan along
                // X, vertical borders along Y.
                if (BoundaryHorizontal(c1, c2))
                {
                    c1XY = new Point(lastFreePosition, parameters[2]);

                    c2XY = new Point(lastFreePosition, parameters[3]);
                }
                else if (BoundaryVertical(c1, c2))
                {
                    c1XY = new Point(parameters[2], lastFreePosition);
                    c2XY = new Point(parameters[3], lastFreePosition);
                }


                if (IsFreeBorderPoint(c1XY, graph) && IsFreeBorderPoint(c2XY, graph))
                {
                    maxBorderLength++;
                }
                else //If node is blocked 
                {                 
                    // A blocked cell closes the current run, and lastFreePosition - 1 is the last
                    // free cell of that run.
                    if (maxBorderLength > 0)
                    {
                        BuildInterEdges(orderedClusters[0], orderedClusters[1], maxBorderLength, lastFreePosition - 1, graph);
                        maxBorderLength = 0;
                    }
                }
            }

            // Handles a run that reaches the end of the border. After the loop lastFreePosition is
            // one past the end. BuildInterEdges ignores a zero length.
            BuildInterEdges(orderedClusters[0], orderedClusters[1], maxBorderLength, lastFreePosition - 1, graph);

        }

        /// <summary>
        /// Returns starting and ending position between two clusters a last free node 
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="orderedClusters"></param>
        /// <returns></returns>
        private static int[] GetParameters(Cluster c1, Cluster c2, List<Cluster> orderedClusters)
        {
            // All three are filled from the lower cluster, so callers must pass the order from
            // GetOrderedClusters.
            int startPosition; //First Coordinate where there can be a node between two clusters
            int endingPosition; //Last Coordinate wehre there can be a node between two clusters         
            int lastFreePosition; //Border coordinate of the lower cluster

            // Vertical is checked before horizontal. Two clusters with identical bounds match
            // both, but such a pair is never adjacent.
            if (BoundaryVertical(c1, c2))
            {

                Cluster lC = orderedClusters[0];
                Cluster hC = orderedClusters[1];

                startPosition = lC.Bounds.Lower.Y;
                endingPosition = lC.Bounds.Upper.Y;

                lastFreePosition = lC.Bounds.Upper.X;

                int comparingPositionLower = hC.Bounds.Lower.X;
                return new int[] { startPosition, endingPosition, lastFreePosition, comparingPositionLower };

            }
            else if (BoundaryHorizontal(c1, c2))
            {
                Cluster lC = orderedClusters[0];
                Cluster hC = orderedClusters[1];

                startPosition = lC.Bounds.Lower.X;
                endingPosition = lC.Bounds.Upper.X;

                lastFreePosition = lC.Bounds.Upper.Y;

                int comparingPositionLower = hC.Bounds.Lower.Y;

                return new int[] { startPosition, endingPosition, lastFreePosition, comparingPositionLower };
            }
            else
            {
                throw new Exception("Error in boundaries, Clusters are not adjacent. ");
            }

        }

        /// <summary>
        /// Creates InterEdges between 2 adjacent clusters
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="maxBorderLength"></param>
        /// <param name="lastFreePosition"></param>
        /// <param name="graph"></param>
        private static void BuildInterEdges(Cluster c1, Cluster c2, int maxBorderLength, int lastFreePosition, AbstractGraph graph)
        {

            // Short runs (1 to 5 cells) get one entrance near the middle: a run ending at 14 with
            // length 5 puts it at 14 - 2 = 12.
            if (maxBorderLength > 0 && maxBorderLength < 6)
            {
                InterEdge(c1, c2, (lastFreePosition - (maxBorderLength / 2)), graph);
            }
            else if (maxBorderLength >= 6)
            {
                InterEdge(c1, c2, lastFreePosition, graph);
                InterEdge(c1, c2, lastFreePosition - maxBorderLength + 1, graph);
            }

        }

        /// <summary>
        /// Creates InterEdge and corresponding nodes
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="position"></param>
        /// <param name="graph"></param>
        private static void InterEdge(Cluster c1, Cluster c2, int position, AbstractGraph graph)
        {
            // c1 must be the lower cluster; coordinates are taken from c1's upper side and c2's
            // lower side.
            var xy = GetCoordinates(c1, c2, position); // [C1 coordinates, C2 coordinates]

            // A coordinate that already has an entrance keeps its node, so the edges attach to the
            // stored node.
            Node n1 = EntranceNodeAt(c1, c2, xy[0]);
            Node n2 = EntranceNodeAt(c2, c1, xy[1]);


            if (!c1.EntranceNodes.ContainsKey(xy[0]))
            {
                c1.EntranceNodes.Add(xy[0], n1);
            }

            if (!c2.EntranceNodes.ContainsKey(xy[1]))
            {
                c2.EntranceNodes.Add(xy[1], n2);
            }

            // Crossing the border is one step, so both directions have weight 1.
            Edge e1 = new Edge
            {
                StartNode = n1,
                EndNode = n2,
                Type = Position.InterEdge,
                Weight = 1
            };

            Edge e2 = new Edge
            {
                StartNode = n2,
                EndNode = n1,
                Type = Position.InterEdge,
                Weight = 1
            };


            // Edge has no equality override, so an existing crossing is found by its end node;
            // the border is built in both cluster orders.
            if (!n1.AdjacentEdges.Any(e => e.EndNode == n2))
                n1.AdjacentEdges.Add(e1);
            if (!n2.AdjacentEdges.Any(e => e.EndNode == n1))
                n2.AdjacentEdges.Add(e2);

        }

        /// <summary>
        /// Returns x and y coordinates for a given pair of nodes
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        private static List<Point> GetCoordinates(Cluster c1, Cluster c2, int position)
        {

            if (BoundaryVertical(c1, c2))
            {

                Point c1p = new Point(c1.Bounds.Upper.X, position);
                Point c2p = new Point(c2.Bounds.Lower.X, position);

                return new List<Point>() { c1p, c2p };

            }
            else if (BoundaryHorizontal(c1, c2))
            {
                Point c1p = new Point(position, c1.Bounds.Upper.Y);
                Point c2p = new Point(position, c2.Bounds.Lower.Y);

                return new List<Point>() { c1p, c2p };
            }
            else
            {
                throw new Exception("");
            }

        }

        /// <summary>
        /// Creates Intra Edges from the given Node to all reachable Entrances 
        /// </summary>
        /// <param name="s">Start Node to which intra edges should be connected</param>
        /// <param name="c"></param>
        /// <param name="graph"></param>
        internal static void ConnectToBorder(Node s, Cluster c, int level, AbstractGraph graph, bool theta)
        {
            // A start point on an entrance cell leaves the stored entrance in place; searches
            // find it by its coordinates.
            if (!c.EntranceNodes.ContainsKey(s.Coordinates))
                c.EntranceNodes.Add(s.Coordinates, s);

            // The loop also visits s itself, which searches from s to s.
            foreach (Node goal in c.EntranceNodes.Values)
            {
                LinkedList<Edge> path = new LinkedList<Edge>();
                LinkedList<Edge> backPath = new LinkedList<Edge>();

                if (theta)
                {
                    // The theta branch passes c.Level while the A* branch passes level; both come
                    // from the same cluster.
                    path = Pathfinding.SearchForPathTheta(s, goal, graph, c, c.Level); // from start to goal
                    backPath = Pathfinding.SearchForPathTheta(goal, s, graph, c, c.Level);
                }
                else
                {
                    path = Pathfinding.SearchForPath(s, goal, graph, c, level);
                    backPath = Pathfinding.SearchForPath(goal, s, graph, c, level);
                }

                float distanceTowardsGoal = SearchForDistance(path);
                float distanceTowardsStart = SearchForDistance(backPath);

                // An empty path means none was found, or s was paired with itself; both are
                // skipped, so no zero-weight self edge is made.
                if (distanceTowardsGoal < double.PositiveInfinity && path.Count > 0)
                {
                    var pathEdge = new Edge
                    {
                        StartNode = s,
                        EndNode = goal,
                        Weight = distanceTowardsGoal,
                        Type = Position.IntraEdge,
                        LowerLevelPath = path
                    };

                    s.AdjacentEdges.Add(pathEdge);
                }
                if (distanceTowardsStart < double.PositiveInfinity && backPath.Count > 0)
                {
                    var backPathEdge = new Edge
                    {
                        StartNode = goal,
                        EndNode = s,
                        Weight = distanceTowardsStart,
                        Type = Position.IntraEdge,
                        LowerLevelPath = backPath
                    };
                    goal.AdjacentEdges.Add(backPathEdge);
                }
            }
        }



        /// <summary>
        /// Determines Cluster Node is located in
        /// </summary>
        /// <param name="n"></param>
        /// <param name="l"></param>
        /// <param name="abstractGraph"></param>
        /// <returns></returns>
        internal static Cluster DetermineCluster(Node n, int l, AbstractGraph abstractGraph)
        {
            // Returns the first match. Clusters on one level do not overlap, so a node on the map
            // falls in exactly one.
            foreach (Cluster c in abstractGraph.C[l])
            {
                if (DoesClusterContainsNode(c, n))
                    return c;
            }
            // Throws when the node lies outside every cluster of the level, such as a point off
            // the map.
            throw new Exception("Any cluster found");
        }

        /// <summary>
        /// Creates IntraEdges between Entrances in the same Cluster 
        /// </summary>
        /// <param name="c"></param>
        /// <param name="graph"></param>
        internal static void BuildIntraEdges(Cluster c, AbstractGraph graph, bool theta)
        {
            // Keyed on the ordered pair, so (a, b) and (b, a) are both searched; each direction
            // runs two searches, four per unordered pair in all.
            var checkedCoordinates = new Dictionary<Tuple<Node, Node>, Tuple<Edge, Edge>>();
            foreach (Node start in c.EntranceNodes.Values)
            {
                foreach (Node goal in c.EntranceNodes.Values)
                {

                    var pair = Tuple.Create(start, goal);
                    if (start != goal && !checkedCoordinates.ContainsKey(pair))
                    {
                        LinkedList<Edge> path = new LinkedList<Edge>();
                        LinkedList<Edge> backPath = new LinkedList<Edge>();

                        if (theta)
                        {
                            path = Pathfinding.SearchForPathTheta(start, goal, graph, c, c.Level); // from start to goal
                            backPath = Pathfinding.SearchForPathTheta(goal, start, graph, c, c.Level);

                        }
                        else
                        {
                            path = Pathfinding.SearchForPath(start, goal, graph, c, c.Level);
                            backPath = Pathfinding.SearchForPath(goal, start, graph, c, c.Level);

                        }

                        Edge edge12 = new Edge();
                        Edge edge21 = new Edge();

                        float distanceTowardsGoal = SearchForDistance(path);
                        float distanceTowardsStart = SearchForDistance(backPath);

                        // As in ConnectToBorder, an empty result means no path and makes no edge.
                        if (distanceTowardsGoal < double.PositiveInfinity && path.Count > 0)
                        {
                            edge12 = new Edge
                            {
                                StartNode = start,
                                EndNode = goal,
                                Weight = distanceTowardsGoal,
                                Type = Position.IntraEdge,
                                LowerLevelPath = path
                            };

                            start.AdjacentEdges.Add(edge12);
                        }
                        if (distanceTowardsStart < double.PositiveInfinity && backPath.Count > 0)
                        {
                            edge21 = new Edge
                            {
                                StartNode = goal,
                                EndNode = start,
                                Weight = distanceTowardsStart,
                                Type = Position.IntraEdge,
                                LowerLevelPath = backPath
                            };
                            goal.AdjacentEdges.Add(edge21);
                        }
                        checkedCoordinates.Add(pair, Tuple.Create(edge12, edge21));

                    }
                }
            }
        }

        /// <summary>
        /// Gives 0 for an empty path, never infinity, so callers check the path's Count as well.
        /// </summary>
        private static float SearchForDistance(LinkedList<Edge> path) => path.Sum(e => e.Weight);


        /// <summary>
        /// Creates InterEdges/Entrances between two adjacent clusters on c1.Level at Lower level Graph
        /// Moves To lower level  to Calculate the correct Cut-Points
        /// as there can be some cut points Minimized by higher level Graph 
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        public static void GoToLowerLevel(Cluster c1, Cluster c2, AbstractGraph graph)
        {
            // Compares every child of c1 with every child of c2, so cost grows with the product of
            // their child counts.
            foreach (Cluster lowClusterOfC1 in c1.LowerLevelClusters)
            {
                foreach (Cluster lowClusterOfC2 in c2.LowerLevelClusters)
                {
                    if (AreClustersAdjacent(lowClusterOfC1, lowClusterOfC2))
                    {
                        GetEntrances(c1, c2, lowClusterOfC1, lowClusterOfC2, graph);
                    }

                }
            }
        }

        /// <summary>
        /// Calculates InterEdges for given Cluster from Lower Level.
        /// Edges not corresponding to Nodes in current Cluster pair are ignored
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="lowCluster1"></param>
        /// <param name="lowCluster2"></param>
        /// <param name="graph"></param>
        internal static void GetEntrances(Cluster c1, Cluster c2, Cluster lowCluster1, Cluster lowCluster2, AbstractGraph graph)
        {
            // Keeps only level below inter edges that leave lowCluster1 and end in lowCluster2.
            List<Edge> lowCluster1Entrances = lowCluster1.EntranceNodes.Values
                                .SelectMany(n => n.AdjacentEdges.Where(e => e.Type == Position.InterEdge && !DoesClusterContainsNode(lowCluster1, e.EndNode) && DoesClusterContainsNode(lowCluster2, e.EndNode)))
                                .ToList();

            List<Edge> lowCluster2Entrances = lowCluster2.EntranceNodes.Values
                                .SelectMany(n => n.AdjacentEdges.Where(e => e.Type == Position.InterEdge && !DoesClusterContainsNode(lowCluster2, e.EndNode) && DoesClusterContainsNode(lowCluster1, e.EndNode)))
                                .ToList();

            foreach (var c1E in lowCluster1Entrances)
            {
                foreach (var c2E in lowCluster2Entrances)
                {
                    // Reference check: matches an edge pair only when lowCluster2's edge starts at
                    // the exact node object lowCluster1's edge ends at.
                    if (c1E.EndNode == c2E.StartNode)
                    {
                        // Higher level nodes are made at the lower level's coordinates, unless the
                        // cluster already holds a node there; then the edges link to that node.
                        Node n1 = EntranceNodeAt(c1, c2, c1E.StartNode.Coordinates);
                        Node n2 = EntranceNodeAt(c2, c1, c2E.StartNode.Coordinates);

                        Edge e1 = new Edge
                        {
                            StartNode = n1,
                            EndNode = n2,
                            Type = Position.InterEdge,
                            Weight = 1
                        };
                        Edge e2 = new Edge
                        {
                            StartNode = n2,
                            EndNode = n1,
                            Type = Position.InterEdge,
                            Weight = 1
                        };
                        List<Node> C1NodeList = new List<Node>();
                        List<Node> C2NodeList = new List<Node>();

                        if (!n1.AdjacentEdges.Any(e => e.EndNode == n2))
                            n1.AdjacentEdges.Add(e1);
                        if (!n2.AdjacentEdges.Any(e => e.EndNode == n1))
                            n2.AdjacentEdges.Add(e2);
                        if (!c1.EntranceNodes.ContainsKey(n1.Coordinates))
                        {
                            c1.EntranceNodes.Add(n1.Coordinates, n1);
                            C1NodeList.Add(n1);
                        }
                        if (!c2.EntranceNodes.ContainsKey(n2.Coordinates))
                        {
                            c2.EntranceNodes.Add(n2.Coordinates, n2);
                            C2NodeList.Add(n2);
                        }

                        // Each match adds its new nodes to the level's list.
                        (graph.NodesInLevels[c1.Level] ??= new List<Node>()).AddRange(C1NodeList);
                        (graph.NodesInLevels[c2.Level] ??= new List<Node>()).AddRange(C2NodeList);
                    }

                }
            }
        }

        /// <summary>
        /// Returns if Cluster contains Node
        /// </summary>
        /// <param name="cluster"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool DoesClusterContainsNode(Cluster cluster, Node node)
        {
            // Same inclusive rectangle test as Bounds.IsInside.
            return (node.Coordinates.X >= cluster.Bounds.Lower.X && node.Coordinates.X <= cluster.Bounds.Upper.X
                    && node.Coordinates.Y >= cluster.Bounds.Lower.Y && node.Coordinates.Y <= cluster.Bounds.Upper.Y);
        }

        /// <summary>
        /// Returns two clusters ordered in list according to coordinates
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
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
                throw new Exception("Error in boundaries, Clusters are not adjacent. ");
            }
        }

        /// <summary>
        /// Returns order of given clusters
        /// First is at lower level coordinate, second is at higher coordinates
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="yBoundary"></param>
        /// <returns></returns>
        private static List<Cluster> ClusterCoordinatesOrder(Cluster c1, Cluster c2, bool yBoundary)
        {
            if (yBoundary)
            {
                // Adjacent means no gap and no overlap: one cluster's upper edge is directly
                // before the other's lower edge.
                if (c1.Bounds.Upper.Y == c2.Bounds.Lower.Y - 1)
                {
                    return new List<Cluster>() { c1, c2 };
                }
                else if (c2.Bounds.Upper.Y == c1.Bounds.Lower.Y - 1)
                {
                    return new List<Cluster>() { c2, c1 };
                }
                else
                    throw new Exception("Boundaries Error while finding lower Cluster Coordinates");
            }
            else
            {

                if (c1.Bounds.Upper.X == c2.Bounds.Lower.X - 1)
                {
                    return new List<Cluster>() { c1, c2 };
                }
                else if (c2.Bounds.Upper.X == c1.Bounds.Lower.X - 1)
                {
                    return new List<Cluster>() { c2, c1 };
                }
                else
                    throw new Exception("Boundaries Error while finding lower Cluster Coordinates");
            }
        }

        /// <summary>
        /// Returns if certain Point is Free Point returns true
        /// </summary>
        /// <param name="xy"></param>
        /// <param name="graph"></param>
        /// <returns></returns>
        private static bool IsFreeBorderPoint(Point xy, AbstractGraph graph)
        {
            // A cell counts as free only if it has a base graph node.
            return graph.BaseLowLevelGraph.LowLevelNodes.ContainsKey(xy);
        }

        /// <summary>
        /// Returns the entrance node c already holds at xy, or a new node on the level of c and other
        /// </summary>
        private static Node EntranceNodeAt(Cluster c, Cluster other, Point xy)
        {
            return c.EntranceNodes.TryGetValue(xy, out var node) ? node : new Node(ClusterLevel(c, other), xy);
        }

        /// <summary>
        /// Returns level of Cluster
        /// Throws Exception if the clusters don't belong to the same level
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static int ClusterLevel(Cluster c1, Cluster c2)
        {
            if (c1.Level == c2.Level)
            {
                return c1.Level;
            }
            else
            {
                throw new Exception("Edge is created between Nodes are not from the same abstraction level. ");
            }
        }

        /// <summary>
        /// Tells if certain cluster on lower level is inside cluster from higher level
        /// </summary>
        /// <param name="currentCluster"></param>
        /// <param name="lowLevelCluster"></param>
        /// <returns></returns>
        public static bool IsClusterInside(Cluster currentCluster, Cluster lowLevelCluster)
        {
            // Inclusive containment; a child that equals the parent also counts as inside.
            return (lowLevelCluster.Bounds.Lower.X >= currentCluster.Bounds.Lower.X && lowLevelCluster.Bounds.Lower.Y >= currentCluster.Bounds.Lower.Y && lowLevelCluster.Bounds.Upper.X <= currentCluster.Bounds.Upper.X && lowLevelCluster.Bounds.Upper.Y <= currentCluster.Bounds.Upper.Y);
        }


        /// <summary>
        /// returns if there is a vertical Boundary between 2 clusters
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static bool BoundaryVertical(Cluster c1, Cluster c2)
        {
            // Equal Y span means the clusters sit side by side, separated by a vertical line.
            return (c1.Bounds.Lower.Y == c2.Bounds.Lower.Y && c1.Bounds.Upper.Y == c2.Bounds.Upper.Y);
        }

        /// <summary>
        /// returns if there is a horizontal Boundary between 2 clusters
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static bool BoundaryHorizontal(Cluster c1, Cluster c2)
        {
            // Equal X span means the clusters are stacked, separated by a horizontal line.
            return (c1.Bounds.Lower.X == c2.Bounds.Lower.X && c1.Bounds.Upper.X == c2.Bounds.Upper.X);
        }

        /// <summary>
        /// Determines if 2 clusters are adjacent neighbour
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static bool AreClustersAdjacent(Cluster c1, Cluster c2)
        {
            // Neighbours must share a full side; diagonal neighbours and partial overlaps do not
            // count.
            return (BoundaryHorizontal(c1, c2) && AdjacentYMaxMin(c1, c2)
                        || BoundaryVertical(c1, c2) && AdjacentXMaxMin(c1, c2));
        }

        /// <summary>
        /// Determines if Clusters are adjacent horizontally
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static bool AdjacentYMaxMin(Cluster c1, Cluster c2)
        {
            return (c1.Bounds.Upper.Y == c2.Bounds.Lower.Y - 1)
                     || (c2.Bounds.Upper.Y == c1.Bounds.Lower.Y - 1);
        }


        /// <summary>
        /// Determines if Clusters are adjacent Vertically
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static bool AdjacentXMaxMin(Cluster c1, Cluster c2)
        {
            return (c1.Bounds.Upper.X == c2.Bounds.Lower.X - 1)
                 || (c2.Bounds.Upper.X == c1.Bounds.Lower.X - 1);
        }

    }
}
