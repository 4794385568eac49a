/*
 * Checks how many cluster levels the older AbstractGraph builds on empty maps, with a 30-second
 * limit on the build with a cluster side of 25.
 */
extern alias Older;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Older::HierarchicalPathfindingGaltalin.Assets;
using Xunit;

namespace HierarchicalPathfinding.Tests
{
    /// <summary>
    /// 002's AbstractGraph, built as the README's example builds it.
    /// </summary>
    public class OlderAbstractGraphTests
    {
        static int Levels(int width, int height, int clusterSize)
        {
            // Only width and height are set, with no edges and no nodes, so the map size and
            // cluster size alone decide the level count.
            var map = new Map { Width = width, Height = height, Edges = new List<Edge>() };
            return new AbstractGraph(new BaseGraph(map, new Dictionary<Point, Node>()), map, clusterSize).Levels;
        }

        [Fact]
        public async Task Levels_grow_until_one_cluster_covers_the_map()
        {
            // Sides 20, 40 and 80 on an 80x20 map with clusters of 10.
            Assert.Equal(4, Levels(80, 20, 10));
            Assert.Equal(3, Levels(40, 40, 10));

            var small = Task.Run(() => Levels(40, 40, 25));
            // If the build runs past 30 seconds, WhenAny returns the delay, and the test fails
            // instead of hanging.
            Assert.Same(small, await Task.WhenAny(small, Task.Delay(TimeSpan.FromSeconds(30))));
            // Sides 25 and 50: the second level already covers 40.
            Assert.Equal(2, await small);
        }
    }
}
