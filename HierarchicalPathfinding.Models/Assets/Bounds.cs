/*
 * Axis-aligned rectangle with an inclusive containment test.
 */
using System.Drawing;

namespace HierarchicalPathfinding.Models.Assets
{
    public class Bounds
    {
        public Point Upper;
        public Point Lower;

        public bool IsInside(Point point)
        {
            // Points on the edges count as inside; Upper must hold the smaller coordinates.
            return (point.X >= Upper.X && point.X <= Lower.X && point.Y >= Upper.Y && point.Y <= Lower.Y);
        }
    }
}
