/*
 * Finds, refines and straightens paths over a multi-level cluster graph. SearchForPath and
 * SearchForPathInsideCluster run A* keyed by cell coordinates, with straight-line distance as the
 * heuristic; they first map the given endpoints to the graph's own node objects for the requested
 * level and rebuild the edge chain through CreatePath. The first can build cluster edges lazily,
 * and the second can be kept inside one cluster. RefinePath expands an abstract edge path down to
 * level-0 edges, and PathSmoothing thins a path using LineOfSight over the map's Base grid. Both
 * searches may write expansion counts into the BaseGraph passed in.
 */
using HierarchicalPathfinding.Models.Assets;
using Priority_Queue;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace HierarchicalPathfinding.Core.Models
{
    class Search
    {
        /// <summary>
        /// Returns the edges in order from start, or an empty list when the queue empties first;
        /// the priority is cost so far plus straight-line distance to the goal.
        /// </summary>
        public static LinkedList<Edge> SearchForPath(Node start, Node end, AbstractGraph graph, Cluster c = null, int? level = null, BaseGraph bgraph = null, bool lazy = false, bool startGoalInsert = false)
        {
            Node insertedStart = null;
            Node insertedEnd = null;
            // Level 1 takes the BaseGraph's node objects for the two cells; any other level takes,
            // from the clusters in graph.C at index level - 1, the first entrance node at each
            // cell, or null when no cluster has one.
            if (level == 1)
            {
                insertedStart = bgraph.LowLevelNodes[start.Coordinates];
                insertedEnd = bgraph.LowLevelNodes[end.Coordinates];
            }else
            {
                insertedStart = graph.C[level.Value -1].Where(cluster => cluster.EntranceNodes.ContainsKey(start.Coordinates)).Select(cluster => cluster.EntranceNodes[start.Coordinates]).FirstOrDefault();
                insertedEnd = graph.C[level.Value -1].Where(cluster => cluster.EntranceNodes.ContainsKey(end.Coordinates)).Select(cluster => cluster.EntranceNodes[end.Coordinates]).FirstOrDefault();
            }
            // From here on the search works with these graph-held nodes, so the adjacent edges it
            // reads are the ones stored in the graph.
            start = insertedStart;
            end = insertedEnd;

            // nodesExpanded is the closed set, pathEdges maps each reached cell to the edge that
            // reached it most cheaply so far, and fScore holds that cost so far, not cost plus
            // heuristic; all are keyed by Point, so two Node objects at one cell share a record.
            HashSet<Point> nodesExpanded = new HashSet<Point>();
            Dictionary<Point, Edge> pathEdges = new Dictionary<Point, Edge>();
            Dictionary<Point, float> fScore = new Dictionary<Point, float>();
            HashSet<Cluster> whole_clusters = new HashSet<Cluster>();
            SimplePriorityQueue<Node, float> OPEN = new SimplePriorityQueue<Node, float>();

            fScore[start.Coordinates] = 0.0f;
            // The start carries cost 0, so its first priority is just its straight-line distance
            // to the goal.
            OPEN.Enqueue(start, EuklidianDistance(start, end));
            var bestFscore = float.PositiveInfinity;

            while (OPEN.Count > 0)
            {
                Node activeNode = OPEN.Dequeue();

                // Lazy mode builds intra-cluster edges only when a node is first reached; start
                // and goal cells are skipped, whichever node stands for them, and whole_clusters
                // keeps each cluster from being built twice in one search.
                if (lazy && activeNode.Coordinates != start.Coordinates && activeNode.Coordinates != end.Coordinates && !nodesExpanded.Contains(activeNode.Coordinates))
                {
                    var activeCluster = new Cluster();
                    // Walks every level from 1 to graph.Levels and builds the cluster holding the
                    // node at each one.
                    for (int i = 1; i <= graph.Levels; i++)
                    {
                        activeCluster = ClusterRepository.DetermineCluster(activeNode, i, graph);
                        if (!whole_clusters.Contains(activeCluster))
                        {
                            ClusterRepository.BuildIntraEdges(activeCluster, graph);
                            whole_clusters.Add(activeCluster);
                        }
                    }
                    // The node is then replaced by the entrance node stored for its cell in
                    // graph.C at index activeNode.Level if one exists, else by the entrance node
                    // of its containing cluster at that level, so the edge loop below reads that
                    // object's adjacent edges.
                    if ((graph.C[activeNode.Level].Where(cluster => cluster.EntranceNodes.ContainsKey(activeNode.Coordinates)).Select(cluster => cluster.EntranceNodes[activeNode.Coordinates]).FirstOrDefault()) != null)
                    {
                        activeNode = graph.C[activeNode.Level].Where(cluster => cluster.EntranceNodes.ContainsKey(activeNode.Coordinates)).Select(cluster => cluster.EntranceNodes[activeNode.Coordinates]).FirstOrDefault();
                    }else
                    {
                        Cluster containingCluster = ClusterRepository.DetermineCluster(activeNode, activeNode.Level, graph);
                        activeNode = containingCluster.EntranceNodes[activeNode.Coordinates];
                    }                   
                }

                nodesExpanded.Add(activeNode.Coordinates);

                // Requiring a recorded edge keeps the first pop of the start from ending the
                // search when start and goal share a cell; that cell is then closed, so such a
                // search returns an empty path.
                if (activeNode.Coordinates == end.Coordinates && pathEdges.Count > 0)
                {
                    var path = CreatePath(pathEdges, activeNode);
                    // With startGoalInsert at level 1 the counts add up across calls; otherwise
                    // they replace the stored totals, and NodesExpanded then refers to this
                    // search's own set.
                    if (bgraph != null)
                    {
                        if (startGoalInsert && level == 1)
                        {
                            bgraph.StartGoalExpandedCount += nodesExpanded.Count();
                            bgraph.StartGoalExpanded.AddRange(nodesExpanded.ToList<Point>());
                        }else
                        {
                            bgraph.NodesExpandedCount = nodesExpanded.Count();
                            bgraph.NodesExpanded = nodesExpanded;
                        }
                    }                      
                    return path;
                }
                else
                {
                    foreach (Edge edge in activeNode.AdjacentEdges)
                    {  
                        Node adjacentNode = edge.EndNode;                      
                        // Closed cells are never reopened.
                        if (nodesExpanded.Contains(adjacentNode.Coordinates))
                        {
                            continue;
                        }

                        // For example a node reached at cost 3 with an edge of weight 1.5 offers
                        // 4.5 to its neighbour.
                        var costSoFar = fScore[activeNode.Coordinates] + edge.Weight;

                        // bestFscore is reset for every edge: the neighbour's recorded cost, or
                        // infinity if it has none yet.
                        if (fScore.ContainsKey(adjacentNode.Coordinates))
                        {
                            bestFscore = fScore[adjacentNode.Coordinates];
                        }else
                        {
                            bestFscore = float.PositiveInfinity;
                        }
                        
                        // A worse offer is dropped; an equal one only switches the parent edge,
                        // since a recorded cost means the neighbour was queued already; a better
                        // one records edge and cost and queues the neighbour with cost plus
                        // heuristic.
                        if (costSoFar > bestFscore)
                        {
                            continue;
                        }else if (costSoFar == bestFscore)
                        {
                            pathEdges[adjacentNode.Coordinates] = edge;
                            fScore[adjacentNode.Coordinates] = costSoFar;
                        }
                        else
                        {
                            pathEdges[adjacentNode.Coordinates] = edge;
                            fScore[adjacentNode.Coordinates] = costSoFar;
                            OPEN.Enqueue(adjacentNode, costSoFar + EuklidianDistance(adjacentNode, end));
                        }
                    }
                }
            }
            return new LinkedList<Edge>();
        }

        /// <summary>
        /// Same A* as SearchForPath without lazy edge building; with connectToBorder set,
        /// neighbours that cluster c does not contain are skipped, which keeps the search inside c.
        /// </summary>
        public static LinkedList<Edge> SearchForPathInsideCluster(Node start, Node end, AbstractGraph graph, Cluster c = null, int? level = null, BaseGraph bgraph = null, bool startGoalInsert = false, bool connectToBorder = false)
        {
            Node insertedStart = null;
            Node insertedEnd = null;
            if (level == 1)
            {
                insertedStart = bgraph.LowLevelNodes[start.Coordinates];
                insertedEnd = bgraph.LowLevelNodes[end.Coordinates];
            }
            else
            {
                insertedStart = graph.C[level.Value - 1].Where(cluster => cluster.EntranceNodes.ContainsKey(start.Coordinates)).Select(cluster => cluster.EntranceNodes[start.Coordinates]).FirstOrDefault();
                insertedEnd = graph.C[level.Value - 1].Where(cluster => cluster.EntranceNodes.ContainsKey(end.Coordinates)).Select(cluster => cluster.EntranceNodes[end.Coordinates]).FirstOrDefault();
            }
            start = insertedStart;
            end = insertedEnd;

            HashSet<Point> nodesExpanded = new HashSet<Point>();
            Dictionary<Point, Edge> pathEdges = new Dictionary<Point, Edge>();
            Dictionary<Point, float> fScore = new Dictionary<Point, float>();
            SimplePriorityQueue<Node, float> OPEN = new SimplePriorityQueue<Node, float>();
            
            fScore[start.Coordinates] = 0.0f;
            OPEN.Enqueue(start, EuklidianDistance(start, end));
            var bestFscore = float.PositiveInfinity;

            while (OPEN.Count > 0)
            {
                var activeNode = OPEN.Dequeue();
                // Nodes are used as dequeued, with no swap for another object at the same cell.
                nodesExpanded.Add(activeNode.Coordinates);

                if (activeNode.Coordinates == end.Coordinates && pathEdges.Count > 0)
                {
                    var path = CreatePath(pathEdges, activeNode);
                    if (bgraph != null)
                    {
                        if (startGoalInsert && level == 1)
                        {
                            bgraph.StartGoalExpandedCount += nodesExpanded.Count();
                            bgraph.StartGoalExpanded.AddRange(nodesExpanded.ToList<Point>());
                        }
                        else
                        {
                            bgraph.NodesExpandedCount = nodesExpanded.Count();
                            bgraph.NodesExpanded = nodesExpanded;
                        }
                    }
                    return path;
                }
                else
                {
                    foreach (Edge edge in activeNode.AdjacentEdges)
                    {
                        Node adjacentNode = edge.EndNode;
                        // The containment test comes before the closed check, so cells outside c
                        // are never costed.
                        if (connectToBorder)
                        {
                            if (!ClusterRepository.DoesClusterContainsNode(c, adjacentNode))
                            {
                                continue;
                            }
                        }
                        if (nodesExpanded.Contains(adjacentNode.Coordinates))
                        {
                            continue;
                        }

                        var costSoFar = fScore[activeNode.Coordinates] + edge.Weight;

                        // From here the relaxation matches SearchForPath: worse offers are
                        // dropped, ties switch the parent edge, better offers queue the neighbour.
                        if (fScore.ContainsKey(adjacentNode.Coordinates))
                        {
                            bestFscore = fScore[adjacentNode.Coordinates];
                        }
                        else
                        {
                            bestFscore = float.PositiveInfinity;
                        }

                        if (costSoFar > bestFscore)
                        {
                            continue;
                        }
                        else if (costSoFar == bestFscore)
                        {
                            pathEdges[adjacentNode.Coordinates] = edge;
                            fScore[adjacentNode.Coordinates] = costSoFar;
                        }
                        else
                        {
                            pathEdges[adjacentNode.Coordinates] = edge;
                            fScore[adjacentNode.Coordinates] = costSoFar;
                            OPEN.Enqueue(adjacentNode, costSoFar + EuklidianDistance(adjacentNode, end));
                        }
                    }
                }
            }
            return new LinkedList<Edge>();
        }

        /// <summary>
        /// Walks back from the goal, each step looking up the edge recorded for the current edge's
        /// start cell and putting it in front. E.g. with pathEdges {B: A→B, C: B→C} and goal C it
        /// yields A→B, B→C and stops at A, which has no entry.
        /// </summary>
        public static LinkedList<Edge> CreatePath(Dictionary<Point, Edge> pathEdges, Node activeNode)
        {
            LinkedList<Edge> path = new LinkedList<Edge>();
            Edge edge = pathEdges[activeNode.Coordinates];
            path.AddFirst(edge);
            // The walk stops at the first cell with no recorded edge, the search start, and never
            // takes more than pathEdges.Count edges in all.
            for (int i = 1; i < pathEdges.Count; i++)
            {
                if (pathEdges.ContainsKey(edge.StartNode.Coordinates))
                {
                    edge = pathEdges[edge.StartNode.Coordinates];
                    path.AddFirst(edge);
                }
                else break;
            }
            return path;
        }

        /// <summary>
        /// Breadth-first descent: every edge begins at the top level; an intra edge is replaced
        /// by its lower-level path one level down, an inter edge is queued again one level
        /// lower, and only level-0 edges reach the output, in order.
        /// </summary>
        public static LinkedList<Edge> RefinePath(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            LinkedList<Edge> loPath = new LinkedList<Edge>();
            Queue<Edge> queue = new Queue<Edge>();
            foreach (var edge in absPath)
            {
                edge.SetLevel(abstractGraph.Levels);
                queue.Enqueue(edge);
            }
            // An edge above level 0 whose type is neither intra nor inter is dropped.
            while (queue.Count > 0)
            {
                Edge activeEdge = queue.Dequeue();
                if (activeEdge.Level == 0)
                {
                    loPath.AddLast(activeEdge);
                }else if (activeEdge.Type == Position.IntraEdge)
                {
                    // Each sub-edge takes the level just below its parent's before being queued.
                    foreach (var subedge in activeEdge.LowerLevelPath)
                    {
                        subedge.SetLevel(activeEdge.Level-1);
                        queue.Enqueue(subedge);
                    }
                }
                else if(activeEdge.Type == Position.InterEdge)
                {
                    // An inter edge stays itself and is requeued one level lower each pass, so
                    // from level L it reaches the output after L requeues.
                    activeEdge.SetLevel(activeEdge.Level - 1);
                    queue.Enqueue(activeEdge);
                }
            }
            return loPath;
        }

        /// <summary>
        /// Keeps an edge only where the last kept start cell cannot see the start of the following
        /// edge, and gives each kept edge a straight-line weight from the previous kept cell; the
        /// first and last edges are always kept, and a path of fewer than two edges stays as it is.
        /// </summary>
        public static LinkedList<Edge> PathSmoothing(LinkedList<Edge> llPath, BaseGraph baseGraph)
        {
            // Copies of the edges take the new weights, so the graph's own edges stay as they were.
            llPath = new LinkedList<Edge>(llPath.Select(e => new Edge() { StartNode = e.StartNode, EndNode = e.EndNode, Type = e.Type, Weight = e.Weight, Level = e.Level }));
            // An empty path (no route) or a single step has nothing to smooth.
            if (llPath.Count < 2)
                return llPath;
            // Index in smoothPath of the last kept edge, whose start cell is where sight is tested
            // from.
            int j = 0;
            LinkedList<Edge> smoothPath = new LinkedList<Edge>();

            smoothPath.AddLast(llPath.ElementAt(0));
            // Only middle edges can be dropped; e.g. for A→B, B→C, C→D the one pass tests sight
            // from A to C, and if it is clear, B→C is dropped and C→D is kept with weight
            // distance(A, C).
            for (int i = 1; i < llPath.Count - 1; i++)
            {
                if (!LineOfSight(smoothPath.ElementAt(j).StartNode.Coordinates, llPath.ElementAt(i + 1).StartNode.Coordinates, baseGraph))
                {
                    llPath.ElementAt(i).Weight = EuklidianDistance(smoothPath.ElementAt(j).StartNode, llPath.ElementAt(i).StartNode);
                    smoothPath.AddLast(llPath.ElementAt(i));
                    j++;
                }
            }
            // The final edge is always kept, weighted from the last kept start cell to its own
            // start cell.
            llPath.ElementAt(llPath.Count - 1).Weight = EuklidianDistance(smoothPath.ElementAt(j).StartNode, llPath.ElementAt(llPath.Count - 1).StartNode);
            smoothPath.AddLast(llPath.ElementAt(llPath.Count - 1));

            return smoothPath;
        }

        /// <summary>
        /// Tests whether the segment between two cells crosses a blocked cell in the map's Base
        /// grid; same-column and same-row pairs are scanned cell by cell, and any other pair is
        /// checked as four corner-to-corner lines.
        /// </summary>
        static bool LineOfSight(Point current, Point next, BaseGraph baseGraph)
        {
            if (current.X == next.X)
            {
                int deltay = MathF.Sign((next.Y - current.Y));
                if (deltay == 0) return true;

                // Both end cells are included, so a blocked start or end cell also means no sight;
                // e.g. (2,1) to (2,4) tests rows 1 through 4 of column 2.
                for (int y = current.Y; y != (next.Y + deltay); y += deltay)
                {
                    if (baseGraph.SourceMap.Base[y][current.X]) return false;
                }
                return true;
            }
            //horizontal check
            else if (current.Y == next.Y)
            {
                int deltax = MathF.Sign((next.X - current.X));
                if (deltax == 0) return true;

                for (int x = current.X; x != (next.X + deltax); x += deltax)
                {
                    if (baseGraph.SourceMap.Base[current.Y][x]) return false;
                }
                return true;
            }
            else // diagonal check
            {
                // xpos and ypos are the unit steps from current toward next, each -1 or 1 here
                // since both coordinates differ.
                var deltax = (next.X - current.X);
                var deltay = (next.Y - current.Y);
                var xpos = MathF.Sign(deltax);
                var ypos = MathF.Sign(deltay);

                // Pairs each cell with its neighbours one step toward the other end; e.g. (0,0) to
                // (3,2) gives the pairs (0,0)-(3,2), (1,0)-(2,2), (0,1)-(3,1) and (1,1)-(2,1).
                var current2 = new List<Point>() { new Point(current.X, current.Y), new Point(current.X + xpos, current.Y), new Point(current.X, current.Y + ypos), new Point(current.X + xpos, (current.Y + ypos)) };
                var next2 = new List<Point>() { new Point(next.X, next.Y), new Point((next.X - xpos), next.Y), new Point((next.X), (next.Y - ypos)), new Point(next.X - xpos, (next.Y - ypos)) };

                for (int i = 0; i < 4; i++)
                {
                    if (current2.Count == 0 || next2.Count == 0)
                    {
                        return false;
                    }
                    // A pair with either cell off the map is left out of the test.
                    if (!baseGraph.SourceMap.Boundaries.IsInside(current2[i]) || !baseGraph.SourceMap.Boundaries.IsInside(next2[i]))
                    {
                        continue;
                    }
                    // A shifted cell that is blocked falls back to the original end point, so that
                    // pair is tested from the real cell instead.
                    if (baseGraph.SourceMap.Base[current2[i].Y][current2[i].X])
                    {
                        current2[i] = current;
                    }
                    if (baseGraph.SourceMap.Base[next2[i].Y][next2[i].X])
                    {
                        next2[i] = next;
                    }
                    if (!baseGraph.SourceMap.Boundaries.IsInside(current2[i]))
                    {
                        current2[i] = current;
                    }
                    if (!baseGraph.SourceMap.Boundaries.IsInside(next2[i]))
                    {
                        next2[i] = next;
                    }
                    // Every remaining pair must have clear sight; one blocked line fails the whole
                    // check.
                    if (!LineOfSightDiagonal(current2[i], next2[i], baseGraph))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Steps one unit at a time along the longer axis, rounds the other coordinate from the
        /// slope, and tests the cells just behind each step at both the previous and the new
        /// rounded position, so a line passing between two cells checks both.
        /// </summary>
        static bool LineOfSightDiagonal(Point start, Point end, BaseGraph baseGraph)
        {
            var dx = end.X - start.X;
            var dy = end.Y - start.Y;
            int xpos = MathF.Sign(dx);
            int ypos = MathF.Sign(dy);

            if (MathF.Abs(dx) > MathF.Abs(dy))
            {
                float lasty = start.Y;
                for (int x = start.X + xpos; x != (end.X + xpos); x += xpos)
                {
                    // MathF.Round rounds halves to even; e.g. from (0,0) to (3,1) the steps x = 1,
                    // 2, 3 give y = 0, 1, 1.
                    float y = MathF.Round(start.Y + dy * (float)(x - start.X) / dx);
                    // Moving right checks column x - 1, moving left checks x itself; in the
                    // example the columns are 0, 1 and 2.
                    int cellX = xpos > 0 ? x - xpos : x;
                    // The lower and the higher of the previous and new y are both tested, e.g. at
                    // x = 2 rows 0 and 1 of column 1.
                    int cellY = (int)MathF.Min((int)y, (int)lasty);

                    // An index past the grid's row count or row length counts as no sight.
                    if (baseGraph.SourceMap.Base.Count() <= cellY || baseGraph.SourceMap.Base[1].Length <= cellX)
                    {
                        return false;
                    }
                    if (baseGraph.SourceMap.Base[cellY][cellX]) return false;

                    cellY = (int)MathF.Max((int)y, (int)lasty);
                    if (baseGraph.SourceMap.Base[cellY][cellX]) return false;
                    lasty = y;
                }
            }
            else
            {
                // Same scan with the roles of x and y swapped, used when the line is at least as
                // tall as it is wide.
                float lastx = start.X;
                for (int y = start.Y + ypos; y != (end.Y + ypos); y += ypos)
                {
                    float x = MathF.Round(start.X + dx * (float)(y - start.Y) / dy);
                    int cellY = ypos > 0 ? y - ypos : y;
                    int cellX = (int)MathF.Min((int)x, (int)lastx);

                    if (baseGraph.SourceMap.Base.Count() <= cellY || baseGraph.SourceMap.Base[1].Length <= cellX)
                    {
                        return false;
                    }
                    if (baseGraph.SourceMap.Base[cellY][cellX]) return false;

                    cellX = (int)MathF.Max((int)x, (int)lastx);
                    if (baseGraph.SourceMap.Base[cellY][cellX]) return false;
                    lastx = x;
                }
            }
            return true;
        }

        /// <summary>
        /// Straight-line distance between the two nodes' cells, e.g. (0,0) to (3,4) gives 5; it
        /// serves as the search heuristic and as the smoothed edge weights.
        /// </summary>
        public static float EuklidianDistance(Node start, Node end)
        {
            return (float)Math.Sqrt(Math.Pow(end.Coordinates.X - start.Coordinates.X, 2) + Math.Pow(end.Coordinates.Y - start.Coordinates.Y, 2));
        }
    }
}
