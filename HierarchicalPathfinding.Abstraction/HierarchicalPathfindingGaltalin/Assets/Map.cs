/*
 * Holds a grid map's size, its cells as boolean, integer and character jagged arrays, its
 * boundaries and its edge list.
 */
using System.Collections.Generic;

namespace HierarchicalPathfindingGaltalin.Assets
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
