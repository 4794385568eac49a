extern alias Console;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Console::Hierarchical_Pathfinding_Galtalin.Assets;
using Xunit;

namespace HierarchicalPathfinding.Tests
{
    /// <summary>
    /// 001's search as its Main joins it: MapRepository, BaseGraph, AbstractGraphRepository.BuildGraph
    /// with 3 levels of clusters of 10, then Pathfinding.HierarchicalSearch.
    /// </summary>
    public class ConsoleSearchTests
    {
        static Map Load(Func<int, int, char> cell, int width = 40, int height = 40)
        {
            var lines = new List<string> { "type octile", "height " + height, "width " + width, "map" };
            for (int y = 0; y < height; y++)
            {
                lines.Add(new string(Enumerable.Range(0, width).Select(x => cell(x, y)).ToArray()));
            }
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            try
            {
                return MapRepository.LoadFromFile(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        static (AbstractGraph, LinkedList<Edge>) Search(Map map, Point start, Point goal, bool theta)
        {
            var graph = AbstractGraphRepository.BuildGraph(new BaseGraph(map), 3, 10, map, theta);
            var path = Pathfinding.HierarchicalSearch(new Node(3, start), new Node(3, goal), 3, graph, theta);
            return (graph, path);
        }

        // Two walls from the top down to row 29; on an 80x40 map the two clusters of level 3 are
        // 40 wide, so a path from the left to the right half has more than one abstract edge.
        static readonly Func<int, int, char> Walls = (x, y) => (x == 20 || x == 50) && y < 30 ? '@' : '.';
        static readonly Point Goal = new Point(63, 0);

        [Fact]
        public void A_start_on_an_entrance_cell_gets_a_whole_path_of_grid_steps_without_theta()
        {
            var map = Load(Walls, width: 80);
            // (9,9) is an entrance of the cluster (0..9, 0..9).
            var (_, path) = Search(map, new Point(9, 9), new Point(63, 35), false);

            CoreSearchTests.AssertGridSteps(map.Base, path.Select(e => (e.StartNode.Coordinates, e.EndNode.Coordinates)).ToList(), new Point(9, 9), new Point(63, 35));
        }

        [Fact]
        public void Theta_shortcuts_go_round_the_wall_and_leave_the_graph_edges_as_they_were()
        {
            var (graph, path) = Search(Load(Walls, width: 80), new Point(18, 0), Goal, true);

            Assert.Equal(new Point(18, 0), path.First.Value.StartNode.Coordinates);
            Assert.Equal(Goal, path.Last.Value.EndNode.Coordinates);
            // A straight segment from one side of a wall to the other needs an end at row 30 or below.
            Assert.Contains(path, e => e.StartNode.Coordinates.Y >= 30 || e.EndNode.Coordinates.Y >= 30);
            // Round the walls' ends the straight line is about 93 long; each shortcut weighs its length.
            Assert.InRange(path.Sum(e => e.Weight), 92f, 100f);
            var nodes = graph.BaseLowLevelGraph.LowLevelNodes.Values.Concat(Enumerable.Range(1, 3).SelectMany(l => graph.C[l]).SelectMany(c => c.EntranceNodes.Values));
            Assert.All(nodes, n => Assert.All(n.AdjacentEdges, e => Assert.Same(n, e.StartNode)));
        }

        [Fact]
        public void Entrances_keep_one_node_per_cell_and_no_edge_joins_cells_that_cannot_reach_each_other()
        {
            // Column 5 is water from top to bottom, and row 25 is all trees.
            var map = Load((x, y) => y == 25 ? 'T' : x == 5 ? 'W' : '.');
            Assert.All(map.Base[25], Assert.True);
            Assert.Equal(new[] { false, true, false }, map.Base[39].Skip(4).Take(3));

            var (graph, path) = Search(map, new Point(2, 2), new Point(8, 2), false);

            Assert.Empty(path);
            // Sides 10, 20 and 40: every cluster lies inside one cluster of the level above.
            Assert.All(graph.C[1].Concat(graph.C[2]), low => Assert.Single(graph.C[low.Level + 1], c => c.LowerLevelClusters.Contains(low)));
            for (int level = 1; level < 3; level++)
            {
                var stored = graph.C[level].SelectMany(c => c.EntranceNodes.Values).ToList();
                var crossings = stored.SelectMany(n => n.AdjacentEdges).Where(e => e.LowerLevelPath == null).ToList();
                Assert.All(crossings, e => Assert.Contains(e.EndNode, stored));
                Assert.Equal(crossings.Count, crossings.Select(e => (e.StartNode, e.EndNode)).Distinct().Count());
                Assert.All(stored.SelectMany(n => n.AdjacentEdges).Where(e => e.LowerLevelPath != null), e => Assert.NotEmpty(e.LowerLevelPath));
                if (level > 1)
                {
                    Assert.True(new HashSet<Node>(stored.Where(n => n.Level == level)).SetEquals(graph.NodesInLevels[level]));
                }
            }
        }
    }
}
