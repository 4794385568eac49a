/*
 * Grid map data: size, the cell layout in three array forms, bounds and edge list; with no
 * constructor, references start null.
 */
using System.Collections.Generic;

namespace HierarchicalPathfinding.Models.Assets
{
    public class Map
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public bool[][] Base { get; set; }
        public int[][] BinaryRepresentation { get; set; }
        public char[][] CharRepresentation { get; set; }
        public Bounds Boundaries { get; set; }
        public List<Edge> Edges { get; set; }
    }
}
