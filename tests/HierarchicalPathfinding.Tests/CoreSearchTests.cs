using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using HierarchicalPathfinding.Core.Algorithms;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;
using Xunit;

namespace HierarchicalPathfinding.Tests
{
    /// <summary>
    /// Each search runs as AlgoService.RunSearch runs it: Initialize, BuildHierarchy, SearchForPath,
    /// RefinePath, then AlgoResult, on maps loaded by MapFactory.
    /// </summary>
    public class CoreSearchTests
    {
        // Wall at x = 20 from the top down to row 29: (18,0) and (23,0) lie in different clusters
        // and the way round passes below the wall.
        static readonly Func<int, int, bool> Wall = (x, y) => x == 20 && y < 30;

        static readonly Point Start = new Point(18, 0);
        static readonly Point Goal = new Point(23, 0);

        static Map Load(Func<int, int, bool> blocked, int width = 40, int height = 40)
        {
            var lines = new List<string> { "type octile", "height " + height, "width " + width, "map" };
            for (int y = 0; y < height; y++)
            {
                lines.Add(new string(Enumerable.Range(0, width).Select(x => blocked(x, y) ? '@' : '.').ToArray()));
            }
            return new MapFactory().LoadFromFile(lines.ToArray());
        }

        /// <summary>
        /// Finds the search the way the program's IoC does: every IAlgorithm in the Core assembly.
        /// </summary>
        static IAlgorithm Algorithm(string name)
        {
            return typeof(IAlgorithm).Assembly.GetTypes()
                .Where(t => typeof(IAlgorithm).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .Select(t => (IAlgorithm)Activator.CreateInstance(t))
                .Single(a => a.Name == name);
        }

        static AlgoResult Run(IAlgorithm algo, Map map, Point start, Point goal, int clusterSize = 10)
        {
            // MainViewModel makes both nodes with its MaxLevel, which no dialog sets, so 0.
            var s = new Node(0, start);
            var g = new Node(0, goal);
            algo.Initialize(map, s, g);
            algo.BuildHierarchy(map, clusterSize, s, g);
            algo.SearchForPath();
            algo.RefinePath();
            return new AlgoResult(map, algo, 0, 0, 0, 0);
        }

        static void AssertGridPath(Map map, LinkedList<Edge> path, Point start, Point goal)
        {
            AssertGridSteps(map.Base, path.Select(e => (e.StartNode.Coordinates, e.EndNode.Coordinates)).ToList(), start, goal);
        }

        /// <summary>
        /// Each step starts where the one before ended and moves to a free neighbouring cell.
        /// </summary>
        internal static void AssertGridSteps(bool[][] blocked, List<(Point From, Point To)> steps, Point start, Point goal)
        {
            Assert.Equal(start, steps.First().From);
            Assert.Equal(goal, steps.Last().To);
            Point at = start;
            foreach (var (from, to) in steps)
            {
                Assert.Equal(at, from);
                Assert.True(Math.Abs(to.X - at.X) <= 1 && Math.Abs(to.Y - at.Y) <= 1, $"{at} -> {to} is no grid step");
                Assert.False(blocked[to.Y][to.X], $"{to} is blocked");
                at = to;
            }
        }

        static void AssertSmoothedPath(Map map, AlgoResult result, AlgoResult gridResult, Point start, Point goal)
        {
            Assert.Equal(start, result.Path.First.Value.StartNode.Coordinates);
            Assert.Equal(goal, result.Path.Last.Value.EndNode.Coordinates);
            Assert.All(result.Path, e => Assert.False(map.Base[e.StartNode.Coordinates.Y][e.StartNode.Coordinates.X]));
            Assert.True(result.Path.Count < gridResult.Path.Count);
            Assert.True(result.Length <= gridResult.Length + 0.001);
        }

        static List<Point> Cells(AlgoResult result)
        {
            return result.Path.Select(e => e.StartNode.Coordinates).Append(result.Path.Last.Value.EndNode.Coordinates).ToList();
        }

        /// <summary>
        /// Runs the search again on the same Map object: it keeps its graph and gives the same path.
        /// </summary>
        static void AssertSameOnSecondRun(IAlgorithm algo, Map map, AlgoResult first)
        {
            var second = Run(algo, map, Start, Goal);
            Assert.Same(first.AbsGraph, second.AbsGraph);
            Assert.Equal(first.Length, second.Length);
            Assert.Equal(Cells(first), Cells(second));
        }

        [Fact]
        public void MapFactory_reads_size_and_blocked_cells_and_refuses_unknown_characters()
        {
            var map = new MapFactory().LoadFromFile(new[] { "type octile", "height 2", "width 7", "map", ".GS@OWT", "......." });

            Assert.Equal(7, map.Width);
            Assert.Equal(2, map.Height);
            Assert.Equal(new[] { false, false, false, true, true, true, true }, map.Base[0]);
            Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1 }, map.BinaryRepresentation[0]);
            Assert.All(map.Base[1], Assert.False);

            // A row of trees and water alone is a map row too.
            var trees = new MapFactory().LoadFromFile(new[] { "type octile", "height 3", "width 4", "map", "....", "TTWW", "...." });
            Assert.All(trees.Base[1], Assert.True);
            Assert.All(trees.Base[2], Assert.False);

            var error = Assert.Throws<Exception>(() => new MapFactory().LoadFromFile(new[] { "type octile", "height 1", "width 3", "map", ".X." }));
            Assert.Equal("Invalid SourceMap Character.", error.Message);
        }

        [Fact]
        public void AStar_finds_the_shortest_path_round_the_wall()
        {
            var map = Load(Wall);
            var result = Run(Algorithm("A*"), map, Start, Goal);

            AssertGridPath(map, result.Path, Start, Goal);
            // Down column 19 to row 30, two steps across, up column 21: 59 straight and 3 diagonal.
            Assert.Equal(59 + 3 * Math.Sqrt(2), result.Length, 3);
            Assert.Null(result.AbsGraph);
        }

        [Fact]
        public void AStarPS_smooths_the_AStar_path_without_cutting_through_the_wall()
        {
            var map = Load(Wall);
            var result = Run(Algorithm("A* PS"), map, Start, Goal);

            AssertSmoothedPath(map, result, Run(Algorithm("A*"), map, Start, Goal), Start, Goal);
            // Any line from start to goal must pass below (20,29): at least 60 long.
            Assert.True(result.Length > 60, $"length {result.Length}");

            // A single step stays one step of length 1.
            var step = Run(Algorithm("A* PS"), map, new Point(5, 5), new Point(6, 5));
            Assert.Single(step.Path);
            Assert.Equal(1, step.Length);
        }

        [Fact]
        public void HPAStar_finds_a_grid_path_and_reuses_its_graph_for_the_same_map()
        {
            var map = Load(Wall);
            var algo = Algorithm("Hierarchical Pathfinding A*");

            var first = Run(algo, map, Start, Goal);
            AssertGridPath(map, first.Path, Start, Goal);
            Assert.Equal(3, first.AbsGraph.Levels);
            Assert.NotEmpty(first.NodesExpanded);
            Assert.NotEmpty(first.StartGoalExpanded);
            AssertSameOnSecondRun(algo, map, first);
        }

        [Fact]
        public async Task Levels_grow_until_one_cluster_covers_the_map_and_a_cluster_over_half_the_map_is_searched()
        {
            // Sides 10, 20, 40 and 80 on an 80x20 map: 8x2, 4x1, 2x1 and 1x1 clusters.
            var wide = Run(new HPAStar(), Load((x, y) => false, width: 80, height: 20), Start, new Point(75, 15));
            Assert.Equal(new[] { 16, 4, 2, 1 }, Enumerable.Range(1, wide.AbsGraph.Levels).Select(l => wide.AbsGraph.C[l].Count));

            var map = Load(Wall);
            var search = Task.Run(() => Run(new HPAStar(), map, Start, Goal, clusterSize: 25));
            Assert.Same(search, await Task.WhenAny(search, Task.Delay(TimeSpan.FromSeconds(30))));
            var result = await search;
            AssertGridPath(map, result.Path, Start, Goal);
            Assert.Equal(2, result.AbsGraph.Levels);
        }

        [Fact]
        public void A_corner_entrance_is_one_node_with_both_crossings_and_every_lifted_node_is_listed()
        {
            var graph = Run(new HPAStar(), Load((x, y) => false), Start, Goal).AbsGraph;

            for (int level = 1; level < graph.Levels; level++)
            {
                var stored = graph.C[level].SelectMany(c => c.EntranceNodes.Values).ToList();
                var crossings = stored.SelectMany(n => n.AdjacentEdges).Where(e => e.LowerLevelPath == null).ToList();
                Assert.All(crossings, e => Assert.Contains(e.EndNode, stored));
                Assert.Equal(crossings.Count, crossings.Select(e => (e.StartNode, e.EndNode)).Distinct().Count());
                // (9,9) on level 1 and (19,19) on level 2 lie on the right and the bottom border of their cluster.
                int last = (10 << (level - 1)) - 1;
                var corner = stored.Single(n => n.Coordinates == new Point(last, last));
                Assert.Equal(new[] { new Point(last, last + 1), new Point(last + 1, last) },
                    crossings.Where(e => e.StartNode == corner).Select(e => e.EndNode.Coordinates).OrderBy(p => p.X));
                if (level > 1)
                {
                    Assert.True(new HashSet<Node>(stored).SetEquals(graph.NodesInLevels[level]));
                }
            }
        }

        [Fact]
        public void HPAStarLazyEdge_finds_a_grid_path_where_intra_edges_are_built_on_demand()
        {
            // Upper clusters meet their intra edges before the ones below them are built; an empty
            // lower path must give no edge, or the path jumps across the wall.
            var map = Load((x, y) => x + y == 30 && x >= 5 && x <= 25);
            var start = new Point(12, 12);
            var goal = new Point(22, 22);

            var result = Run(Algorithm("HPA* LEC"), map, start, goal);

            AssertGridPath(map, result.Path, start, goal);

            // A goal on the entrance cell (19,19) is reached as well.
            var open = Load((x, y) => false);
            AssertGridPath(open, Run(Algorithm("HPA* LEC"), open, Start, new Point(19, 19)).Path, Start, new Point(19, 19));
        }

        [Fact]
        public void HPAStarPathSmoothing_smooths_and_gives_the_same_result_when_run_again()
        {
            var map = Load(Wall);
            var algo = Algorithm("HPA* PS");

            var first = Run(algo, map, Start, Goal);
            AssertSmoothedPath(map, first, Run(Algorithm("Hierarchical Pathfinding A*"), map, Start, Goal), Start, Goal);

            // The graph is kept for the same map; smoothing must leave its edge weights alone.
            AssertSameOnSecondRun(algo, map, first);
        }

        [Fact]
        public void Entrances_are_one_in_the_middle_of_a_short_free_run_and_two_at_the_ends_of_a_long_one()
        {
            // Between clusters (0..9, 0..9) and (10..19, 0..9) the border is free on rows 0-2 and
            // 4-9; row 10 closes the borders below.
            var map = Load((x, y) => (x == 10 && y == 3) || (y == 10 && x < 20));

            var result = Run(new HPAStar(), map, new Point(25, 25), new Point(35, 35));

            var cluster = result.AbsGraph.C[1].Single(c => c.Bounds.Lower == new Point(0, 0));
            Assert.Equal(new[] { new Point(9, 1), new Point(9, 4), new Point(9, 9) }, cluster.EntranceNodes.Keys.OrderBy(p => p.Y));
        }

        [Fact]
        public void Clusters_are_clipped_at_the_map_edge_and_a_goal_there_is_reached()
        {
            var map = Load(Wall, width: 45);
            var goal = new Point(44, 39);

            var result = Run(new HPAStar(), map, Start, goal);

            AssertGridPath(map, result.Path, Start, goal);
            for (int level = 1; level <= result.AbsGraph.Levels; level++)
            {
                var lastColumn = result.AbsGraph.C[level].Where(c => c.Bounds.Lower.X == result.AbsGraph.C[level].Max(d => d.Bounds.Lower.X));
                Assert.All(lastColumn, c => Assert.Equal(44, c.Bounds.Upper.X));
                Assert.All(result.AbsGraph.C[level], c => Assert.True(c.Bounds.Upper.Y <= 39));
            }
        }

        [Fact]
        public void Start_and_goal_are_removed_from_the_kept_graph_after_the_search()
        {
            var map = Load(Wall);
            var algo = new HPAStar();

            var result = Run(algo, map, Start, Goal);

            for (int level = 1; level < result.AbsGraph.Levels; level++)
            {
                foreach (var end in new[] { algo.Start, algo.Goal })
                {
                    var cluster = result.AbsGraph.C[level].Single(c => ClusterRepository.DoesClusterContainsNode(c, end));
                    Assert.False(cluster.EntranceNodes.ContainsKey(end.Coordinates));
                    Assert.DoesNotContain(cluster.EntranceNodes.Values.SelectMany(n => n.AdjacentEdges), e => e.EndNode == end || e.StartNode == end);
                }
            }

            // A start on the entrance cell (9,9) leaves that entrance in the kept graph.
            var onEntrance = Run(algo, map, new Point(9, 9), Goal);
            Assert.Contains(new Point(9, 9), onEntrance.AbsGraph.C[1].Single(c => c.Bounds.Lower == new Point(0, 0)).EntranceNodes.Keys);
        }

        [Fact]
        public void A_point_outside_every_cluster_is_refused()
        {
            var map = Load(Wall);

            var error = Assert.Throws<Exception>(() => Run(new HPAStar(), map, new Point(50, 0), Goal));

            Assert.Equal("Any cluster found", error.Message);
        }
    }
}
