/*
 * Finds routes on the hierarchical graph built over a Map. HierarchicalSearch inserts start and
 * goal into the abstract graph, runs A* (SearchForPath) or Theta* (SearchForPathTheta) at the top
 * level, and RefinePath expands each abstract edge through its LowerLevelPath down to level 0.
 * Both searches swap the given nodes for the graph's own nodes at that level and keep per-call
 * cost and reaching-edge dictionaries keyed by cell coordinates. They order the open queue by cost
 * plus EuklidianDistance and rebuild the route with CreatePath. LineOfSight walks Base cells
 * between two points for Theta* and PathSmoothing.
 */
using Priority_Queue;
using Map = Hierarchical_Pathfinding_Galtalin.Assets.Map;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

/// <summary>
/// During refinement an IntraEdge is replaced by its LowerLevelPath, while an InterEdge, the kind
/// given to base-grid edges and Theta* shortcuts here, is kept and only moved one level down.
/// </summary>
public enum Position
{
    [System.ComponentModel.Description("")]
    IntraEdge = 1,

    [System.ComponentModel.Description("")]
    InterEdge = 2
}

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    class Pathfinding
    {
        #region Basic AStar

        /// <summary>
        /// A* at the given level: level 1 uses the base grid nodes, and higher levels use the
        /// entrance nodes of the clusters in C[level - 1]. A null level goes to the cluster branch,
        /// where the cast throws.
        /// </summary>
        internal static LinkedList<Edge> SearchForPath(Node start, Node end, AbstractGraph graph, Cluster c = null, int? level = null)
        {
            Node insertedStart = null;
            Node insertedEnd = null;

            if (level == 1)
            {
                insertedStart = graph.BaseLowLevelGraph.LowLevelNodes[start.Coordinates];
                insertedEnd = graph.BaseLowLevelGraph.LowLevelNodes[end.Coordinates];
            }
            else
            {
                // Takes the first cluster at that level whose EntranceNodes holds the coordinate.
                // If none does, the node is null and reading start.Coordinates below throws.
                insertedStart = graph.C[(int)level - 1].Where(cluster => cluster.EntranceNodes.ContainsKey(start.Coordinates)).Select(cluster => cluster.EntranceNodes[start.Coordinates]).FirstOrDefault();
                insertedEnd = graph.C[(int)level - 1].Where(cluster => cluster.EntranceNodes.ContainsKey(end.Coordinates)).Select(cluster => cluster.EntranceNodes[end.Coordinates]).FirstOrDefault();
            }
            start = insertedStart;
            end = insertedEnd;

            //create graph to find path on...
            var visited = new HashSet<Point>();
            // Maps each reached cell to the edge that last lowered its cost, and CreatePath walks
            // these back from the goal.
            var pathEdges = new Dictionary<Point, Edge>();
            // Best known cost from the start to each cell.
            var compareCost = new Dictionary<Point, float>();

            var priorityQueue = new SimplePriorityQueue<Node, float>();


            compareCost[start.Coordinates] = 0;
            // Priority is cost so far plus straight-line distance to the goal; the start's cost is
            // 0, so it enters with the distance alone.
            priorityQueue.Enqueue(start, Pathfinding.EuklidianDistance(start, end));
            float oldEdgeCost = float.PositiveInfinity;


            while (priorityQueue.Count > 0)
            {
                Node activeNode = priorityQueue.Dequeue();
                // A cell is closed once dequeued, and edges leading back into closed cells are
                // skipped below.
                visited.Add(activeNode.Coordinates);

                if (activeNode.Coordinates == end.Coordinates)
                {
                    // An empty record means the goal is the start itself. The search then goes on,
                    // and since that cell is now closed, it ends with the empty list.
                    if (pathEdges.Count > 0)
                    {
                        return Pathfinding.CreatePath(pathEdges, activeNode);
                    }
                }

                foreach (Edge edge in activeNode.AdjacentEdges)
                {
                    var nextNode = edge.EndNode;

                    if (visited.Contains(nextNode.Coordinates))
                    {
                        continue;
                    }


                    // Example: an active cell at cost 3 and an edge of weight 1 give 4, and a
                    // neighbour already holding 4 or less is left alone.
                    var newCost = compareCost[activeNode.Coordinates] + edge.Weight;
                    if (compareCost.ContainsKey(nextNode.Coordinates))
                    {
                        oldEdgeCost = compareCost[nextNode.Coordinates];
                    }
                    else
                    {
                        oldEdgeCost = float.PositiveInfinity;
                    }

                    if (newCost >= oldEdgeCost)
                    {
                        continue;
                    }

                    pathEdges[nextNode.Coordinates] = edge;
                    compareCost[nextNode.Coordinates] = newCost;
                    priorityQueue.Enqueue(nextNode, newCost + Pathfinding.EuklidianDistance(nextNode, end));
                }
            }


            // The queue ran dry without the goal being dequeued, so no route was found.
            return new LinkedList<Edge>();

        }


        #endregion



        #region Theta*

        /// <summary>
        /// Theta*: like SearchForPath, except that a neighbour may link straight to the active
        /// node's parent when LineOfSight finds that line open, which gives any-angle hops.
        /// </summary>
        internal static LinkedList<Edge> SearchForPathTheta(Node start, Node end, AbstractGraph graph, Cluster c = null, int? level = null)
        {
            Node insertedStart = null;
            Node insertedEnd = null;

            if (level == 1)
            {
                insertedStart = graph.BaseLowLevelGraph.LowLevelNodes[start.Coordinates];
                insertedEnd = graph.BaseLowLevelGraph.LowLevelNodes[end.Coordinates];
            }
            else
            {
                // Same first-match cluster lookup as in SearchForPath, with a null result when no
                // cluster holds the coordinate.
                insertedStart = graph.C[(int)level - 1].Where(cluster => cluster.EntranceNodes.ContainsKey(start.Coordinates)).Select(cluster => cluster.EntranceNodes[start.Coordinates]).FirstOrDefault();
                insertedEnd = graph.C[(int)level - 1].Where(cluster => cluster.EntranceNodes.ContainsKey(end.Coordinates)).Select(cluster => cluster.EntranceNodes[end.Coordinates]).FirstOrDefault();
            }
            start = insertedStart;
            end = insertedEnd;
            //create graph to find path on...
            var visited = new HashSet<Point>();
            var pathEdges = new Dictionary<Point, Edge>();
            var compareCost = new Dictionary<Point, float>();

            var priorityQueue = new SimplePriorityQueue<Node, float>();


            compareCost[start.Coordinates] = 0;
            priorityQueue.Enqueue(start, Pathfinding.EuklidianDistance(start, end));
            float oldEdgeCost = float.PositiveInfinity;

            // Parent links from an earlier search are cleared on base-level nodes and on the start;
            // every other node gets its parent when this search reaches it.
            foreach (var nodeToSet in graph.BaseLowLevelGraph.LowLevelNodes.Values)
            {
                nodeToSet.ParentNode = null;
            }
            start.ParentNode = null;
            //in pseudocode s.Node ist activeNode

            while (priorityQueue.Count > 0)
            {
                Node activeNode = priorityQueue.Dequeue();
                visited.Add(activeNode.Coordinates);



                if (activeNode.Coordinates == end.Coordinates)
                {
                    if (pathEdges.Count > 0)
                    {
                        return Pathfinding.CreatePath(pathEdges, activeNode);
                    }
                }

                foreach (Edge edge in activeNode.AdjacentEdges)
                {
                    var nextNode = edge.EndNode;

                    // node contains neighour => still in edge stuff
                    if (visited.Contains(nextNode.Coordinates))
                    {
                        continue;
                    }

                    if (compareCost.ContainsKey(nextNode.Coordinates))
                    {
                        oldEdgeCost = compareCost[nextNode.Coordinates];
                    }
                    else
                    {
                        oldEdgeCost = float.PositiveInfinity;
                    }

                    // The shortcut branch is tried only once some edge has been recorded and the
                    // active node has a parent that can see the neighbour.
                    if (pathEdges.Count > 0 && activeNode.ParentNode != null && Pathfinding.LineOfSight(activeNode.ParentNode.Coordinates, nextNode.Coordinates, graph))
                    {                     
                        // The shortcut is a straight move from the parent, so it costs the parent's
                        // cost plus the straight-line distance.
                        var shortcutWeight = Pathfinding.EuklidianDistance(activeNode.ParentNode, nextNode);
                        // Example: a parent at (0,0) with cost 0 and a neighbour at (2,1) give 0 +
                        // √5 ≈ 2.24.
                        var newCost = compareCost[activeNode.ParentNode.Coordinates] + shortcutWeight;
                        // Once this branch is taken, the ordinary edge through the active node is
                        // not tried for this neighbour.
                        if (newCost >= oldEdgeCost)
                        {
                            continue;
                        }

                        // The neighbour shares the parent, so its own neighbours can later
                        // shortcut to that same ancestor; ParentCost holds the hop's length.
                        nextNode.ParentNode = activeNode.ParentNode;
                        nextNode.ParentCost = shortcutWeight;

                        // A new edge stands for the shortcut, so the graph's own edges keep their
                        // start nodes.
                        pathEdges[nextNode.Coordinates] = new Edge { StartNode = activeNode.ParentNode, EndNode = nextNode, Type = Position.InterEdge, Weight = shortcutWeight };

                        compareCost[nextNode.Coordinates] = newCost;
                        priorityQueue.Enqueue(nextNode, newCost + Pathfinding.EuklidianDistance(nextNode, end));
                    }
                    else
                    {
                        // Without line of sight this is plain A* relaxation, with the active node
                        // becoming the parent.
                        var newCost = compareCost[activeNode.Coordinates] + edge.Weight;

                        if(newCost >= oldEdgeCost)
                        {
                            continue;
                        }

                        nextNode.ParentNode = activeNode;
                        nextNode.ParentCost = edge.Weight;
                        pathEdges[nextNode.Coordinates] = edge;
                        compareCost[nextNode.Coordinates] = newCost;
                        priorityQueue.Enqueue(nextNode, newCost + Pathfinding.EuklidianDistance(nextNode, end));
                    }
                }
            }
            return new LinkedList<Edge>();

        }

        /// <summary>
        /// Inserts s and g into the abstract graph, searches at maxLevel and returns refinedPath,
        /// the level-0 expansion of the top-level path.
        /// </summary>
        internal static LinkedList<Edge> HierarchicalSearch(Node s, Node g, int maxLevel, AbstractGraph abstractGraph, bool theta)
        {
            // Insertion must come first because both searches look these nodes up by coordinates
            // at the chosen level.
            AbstractGraphRepository.InsertNode(s, abstractGraph, theta);
            AbstractGraphRepository.InsertNode(g, abstractGraph, theta);

            // With maxLevel 1 the search runs directly on the base grid.
            var path = theta ? Pathfinding.SearchForPathTheta(s, g, abstractGraph, null, maxLevel) : Pathfinding.SearchForPath(s, g, abstractGraph, null, maxLevel);


            // Every edge of the top-level path is refined; an empty path, when no route exists,
            // gives an empty result.
            var refinedPath = Pathfinding.RefinePath(path, abstractGraph);
            var thetaPath = Pathfinding.RefinePathTheta(path, abstractGraph);

            var smoothPath = PathSmoothing(refinedPath, abstractGraph);
            var superSmoothPath = PathSmoothing(smoothPath, abstractGraph);
            return refinedPath;

        }

        /// <summary>
        /// Greedy smoothing keeps the first and last edges and keeps a middle edge i only when the
        /// start of the last kept edge cannot see the start of edge i + 1. For e0..e3, i = 1 tests
        /// e0's start against e2's start and keeps e1 if blocked. Kept edges are the original
        /// objects; no new edge joins one kept edge to the next.
        /// </summary>
        private static LinkedList<Edge> PathSmoothing(LinkedList<Edge> llPath, AbstractGraph abstractGraph)
        {
            // A path of fewer than two edges has nothing to smooth.
            if (llPath.Count < 2)
                return llPath;
            // Index in smoothPath of the last kept edge, advanced with each kept edge.
            var counter = 0;
            var smoothPath = new LinkedList<Edge>();
            smoothPath.AddLast(llPath.ElementAt(0));
            // Paths of two edges skip the loop and keep both.
            for (int i = 1; i < llPath.Count - 1; i++)
            {
                // ElementAt walks each linked list from its head on every call.
                if (!LineOfSight(smoothPath.ElementAt(counter).StartNode.Coordinates, llPath.ElementAt(i + 1).StartNode.Coordinates, abstractGraph))
                {
                    counter++;
                    smoothPath.AddLast(llPath.ElementAt(i));
                }
            }
            smoothPath.AddLast(llPath.ElementAt(llPath.Count - 1));
            return smoothPath;
        }

        /// <summary>
        /// Tests whether the straight line between two cells avoids blocked Base cells. A shared
        /// column or row checks every cell between them, both ends included, so (2,1) to (2,4)
        /// tests rows 1 to 4 of column 2. Otherwise seven endpoint pairs are tested, each offset of
        /// current against the opposite offset of next, which checks the line with some width.
        /// </summary>
        private static bool LineOfSight(Point current, Point next, AbstractGraph abstractGraph)
        {
            if (current.X == next.X)
            {
                int direction = MathF.Sign(next.Y - current.Y);
                // Equal points count as visible.
                if (direction == 0) return true;
                for (int i = current.Y; i != next.Y + direction; i += direction)
                {
                    if (abstractGraph.SourceMap.Base[i][current.X])
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (current.Y == next.Y)
            {
                int direction = MathF.Sign(next.X - current.X);
                if (direction == 0) return true;
                for (int i = current.X; i != next.X + direction; i += direction)
                {
                    if (abstractGraph.SourceMap.Base[current.Y][i])
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                var currentNeighbours = new List<Point>
                    {
                        new Point(current.X, current.Y),
                        new Point(current.X+1, current.Y),
                        new Point(current.X, current.Y+1),
                        new Point(current.X+1, current.Y+1),

                        new Point(current.X-1, current.Y),
                        new Point(current.X, current.Y-1),
                        new Point(current.X-1, current.Y-1)
                    };
                var nextNeighbours = new List<Point>
                    {
                        new Point(next.X, next.Y),
                        new Point(next.X-1, next.Y),
                        new Point(next.X, next.Y-1),
                        new Point(next.X-1, next.Y-1),

                        new Point(next.X+1, next.Y),
                        new Point(next.X, next.Y+1),
                        new Point(next.X+1, next.Y+1),
                    };

                for (int i = 0; i < 7; i++)
                {
                    if (currentNeighbours.Count == 0 || nextNeighbours.Count == 0)
                    {
                        return false;
                    }
                    // A pair with a point off the map is skipped instead of counting as blocked.
                    if (!abstractGraph.SourceMap.Boundaries.IsInside(currentNeighbours[i]) || !abstractGraph.SourceMap.Boundaries.IsInside(nextNeighbours[i]))
                    {
                        continue;
                    }
                    else if (!LineOfSightPoints(currentNeighbours[i], nextNeighbours[i], abstractGraph))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Steps along the longer axis one unit at a time, works out where the exact line lies on
        /// the other axis and tests the cell it crosses in that step. A second cell is tested when
        /// the line crosses a boundary inside the step. Coinciding points return true because the
        /// loop never runs.
        /// </summary>
        private static bool LineOfSightPoints(Point start, Point end, AbstractGraph abstractGraph)
        {
            var deltaX = end.X - start.X;
            var deltaY = end.Y - start.Y;

            var signedX = MathF.Sign(deltaX);
            var signedY = MathF.Sign(deltaY);

            if (MathF.Abs(deltaX) > MathF.Abs(deltaY))
            {
                // Line's y at the previous step, starting at start.Y.
                float aheadValue = start.Y;

                for (var currentValue = start.X + signedX; currentValue != end.X + signedX; currentValue += signedX)
                {
                    // Exact y of the line at x = currentValue. From (0,0) to (3,1) the steps give
                    // y = 0.33, 0.67 and 1, and the cells tested are (0,0), (1,0) and (2,0).
                    var yValue = start.Y + (deltaY * (currentValue - start.X)) / (float)deltaX;
                    // Column between the previous and current x: currentValue - 1 when moving
                    // right, currentValue when moving left.
                    int aheadX = signedX > 0 ? currentValue - signedX : currentValue;
                    // Row of the lower of the two y values at this step's ends; the cast
                    // truncates, which is the floor for these non-negative values.
                    var aheadY = (int)MathF.Min(yValue, aheadValue);

                    if (abstractGraph.SourceMap.Base[aheadY][aheadX])
                    {
                        return false;
                    }

                    // A second row is tested only when the two y values lie in different rows and
                    // neither sits exactly on a row boundary. In the example, the step from 0.67
                    // to 1 ends on a boundary, so it tests no second cell.
                    if ((int)aheadValue != (int)yValue && aheadValue != MathF.Floor(aheadValue) && yValue != MathF.Ceiling(yValue))
                    {
                        aheadY = (int)MathF.Max(yValue, aheadValue);
                        if (abstractGraph.SourceMap.Base[aheadY][aheadX])
                        {
                            return false;
                        }
                    }
                    aheadValue = yValue;
                }
            }
            else
            {
                // Mirror of the branch above with x and y swapped, also taken when both spans are
                // equal.
                float aheadValue = start.X;

                for (var currentValue = start.Y + signedY; currentValue != end.Y + signedY; currentValue += signedY)
                {
                    var xValue = start.X + (deltaX * (currentValue - start.Y)) / (float)deltaY;
                    int aheadY = signedY > 0 ? currentValue - signedY : currentValue;
                    var aheadX = (int)MathF.Min(xValue, aheadValue);


                    if (abstractGraph.SourceMap.Base[aheadY][aheadX])
                    {
                        return false;
                    }

                    if ((int)aheadValue != (int)xValue && aheadValue != MathF.Floor(aheadValue) && xValue != MathF.Ceiling(xValue))
                    {
                        aheadX = (int)MathF.Max(xValue, aheadValue);
                        if (abstractGraph.SourceMap.Base[aheadY][aheadX])
                        {
                            return false;
                        }
                    }

                    aheadValue = xValue;
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps only InterEdges and folds them into straight hops. While every cell InsideArea
        /// lists for the box between the anchor's start and the next edge's start is open, that
        /// edge is absorbed; when the box is blocked, a hop from the anchor's start to the last
        /// absorbed edge's start is emitted and that edge becomes the anchor.
        /// </summary>
        private static LinkedList<Edge> EnhancePath(LinkedList<Edge> llPath, AbstractGraph abstractGraph)
        {
            var path = new LinkedList<Edge>();

            var interEdges = llPath.Where(e => e.Type == Position.InterEdge).ToList();
            foreach (var e in interEdges)
            {
                path.AddLast(e);
            }

            var intraEdges = new LinkedList<Edge>();

            // First() throws on a path with no InterEdge.
            var start = path.First();
            path.RemoveFirst();

            var end = new Edge();

            while (path.Count != 0)
            {
                var next = path.First();
                var shelf = new Bounds { Upper = start.StartNode.Coordinates, Lower = next.StartNode.Coordinates };
                List<Point> insideShelf = shelf.InsideArea();

                if (insideShelf.All(tile => !abstractGraph.SourceMap.Base[tile.Y][tile.X]))
                {
                    end = next;
                    path.Remove(next);
                }
                else
                {
                    // Emits the hop and moves the anchor to the last absorbed edge.
                    intraEdges.AddLast(new Edge { StartNode = start.StartNode, EndNode = end.StartNode });
                    start = end;
                    path.RemoveFirst();
                }
            }

            return intraEdges;
        }

        /// <summary>
        /// Walks back from the goal, each step looking up the edge that reached the current edge's
        /// StartNode and putting it in front. It stops at the start, which has no entry, or after
        /// pathEdges.Count edges. Edges A→B and B→C recorded under B and C give [A→B, B→C].
        /// </summary>
        private static LinkedList<Edge> CreatePath(Dictionary<Point, Edge> pathEdges, Node activeNode)
        {
            var path = new LinkedList<Edge>();
            var edge = pathEdges[activeNode.Coordinates];
            path.AddFirst(edge);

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

        #endregion


        /// <summary>
        /// Refines an abstract path to a detailed one. It uses Edges as input <seealso href="Edge"/>.
        /// </summary>
        /// <param name="absPath">the abstract path</param>
        /// <param name="abstractGraph">the abstract graph of the map</param>
        /// <returns></returns>
        private static LinkedList<Edge> RefineAndEnhancePath(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            // Joins runs of abstract edges whose box stays open into one new edge carrying a
            // level-1 A* path, then expands the queue much as RefinePath does.
            var detailedPath = new LinkedList<Edge>();

            var queue = new Queue<Edge>();
            var refinedQueue = new Queue<Edge>();
            foreach (var edge in absPath)
            {
                edge.setLevel(abstractGraph.Levels);
                edge.addLevel(abstractGraph.Levels);
                queue.Enqueue(edge);
            }

            var start = queue.Dequeue();
            refinedQueue.Enqueue(start);

            while (queue.Count() > 0)
            {
                var end = queue.Dequeue();
                var bounds = new Bounds { Upper = start.StartNode.Coordinates, Lower = end.StartNode.Coordinates };
                List<Point> insideBounds = bounds.InsideArea();
                // Keeps taking the next edge while the box from the anchor's start to its start
                // stays open, and Dequeue throws if the queue empties first.
                while (insideBounds.All(tile => !abstractGraph.SourceMap.Base[tile.Y][tile.X]))
                {
                    end = queue.Dequeue();
                    bounds = new Bounds { Upper = start.StartNode.Coordinates, Lower = end.StartNode.Coordinates };
                    insideBounds = bounds.InsideArea();
                }

                // The joined edge's lower path is searched on the base grid from the anchor's
                // start to the end of the last edge taken.
                refinedQueue.Enqueue(new Edge { StartNode = start.StartNode, EndNode = end.StartNode, LowerLevelPath = SearchForPath(start.StartNode, end.EndNode, abstractGraph, null, 1) });
                // The anchor edge itself is queued after the joined edge.
                refinedQueue.Enqueue(start);
                start = queue.Dequeue();
            }



            while (refinedQueue.Count > 0)
            {
                var edge = refinedQueue.Dequeue();
                if (edge.Level == 0)
                {
                    detailedPath.AddLast(edge);
                }
                else if (edge.Type == Position.InterEdge)
                {
                    edge.setLevel(edge.Level - 1);
                    edge.addLevel(edge.Level - 1);
                    refinedQueue.Enqueue(edge);
                }
                else if (edge.Type == Position.IntraEdge)
                {
                    foreach (var e in edge.LowerLevelPath)
                    {
                        e.setLevel(edge.Level - 1);
                        refinedQueue.Enqueue(e);
                    }
                }
            }


            return detailedPath;
        }

        /// <summary>
        /// Expands abstract edges with a FIFO queue. Edges with Level 0 go to the output, an
        /// IntraEdge is replaced by its LowerLevelPath edges given setLevel(Level - 1), and an
        /// InterEdge gets setLevel(Level - 1) and is queued again. New edges go behind all earlier
        /// ones, so each generation keeps path order.
        /// </summary>
        private static LinkedList<Edge> RefinePath(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            var detailedPath = new LinkedList<Edge>();

            var queue = new Queue<Edge>();

            foreach (var edge in absPath)
            {
                edge.setLevel(abstractGraph.Levels);
                queue.Enqueue(edge);
            }

            while (queue.Count > 0)
            {
                var edge = queue.Dequeue();
                if (edge.Level == 0)
                {
                    detailedPath.AddLast(edge);
                }
                else if (edge.Type == Position.IntraEdge)
                {
                    foreach (var e in edge.LowerLevelPath)
                    {
                        e.setLevel(edge.Level - 1);
                        queue.Enqueue(e);
                    }
                }
                else if (edge.Type == Position.InterEdge)
                {
                    edge.setLevel(edge.Level - 1);
                    queue.Enqueue(edge);
                }
            }

            return detailedPath;
        }

        /// <summary>
        /// Expands the abstract path by the same steps as RefinePath.
        /// </summary>
        private static LinkedList<Edge> RefinePathTheta(LinkedList<Edge> absPath, AbstractGraph abstractGraph)
        {
            var detailedPath = new LinkedList<Edge>();

            var queue = new Queue<Edge>();

            foreach (var edge in absPath)
            {
                edge.setLevel(abstractGraph.Levels);
                queue.Enqueue(edge);
            }

            while (queue.Count > 0)
            {
                var edge = queue.Dequeue();
                if (edge.Level == 0)
                {
                    detailedPath.AddLast(edge);
                }
                else if (edge.Type == Position.IntraEdge)
                {
                    foreach (var e in edge.LowerLevelPath)
                    {
                        e.setLevel(edge.Level - 1);
                        queue.Enqueue(e);
                    }
                }
                else if (edge.Type == Position.InterEdge)
                {
                    edge.setLevel(edge.Level - 1);
                    queue.Enqueue(edge);
                }
            }

            return detailedPath;
        }



        #region Euklidain_Distance

        /// <summary>
        /// Straight-line distance between the two nodes' cells, so (0,0) to (3,4) gives 5. Both
        /// searches use it as the queue heuristic, and Theta* also uses it as the cost of a
        /// shortcut hop.
        /// </summary>
        public static float EuklidianDistance(Node start, Node end)
        {
            return (float)Math.Sqrt(Math.Pow((end.Coordinates.X - start.Coordinates.X), 2) + Math.Pow((end.Coordinates.Y - start.Coordinates.Y), 2));
        }


        #endregion
    }
}
