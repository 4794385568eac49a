/*
 * Holds a loaded grid: its size, the grid in boolean, integer and character forms, its bounds and
 * its edges.
 */
using System.Collections.Generic;

namespace Hierarchical_Pathfinding_Galtalin.Assets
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
