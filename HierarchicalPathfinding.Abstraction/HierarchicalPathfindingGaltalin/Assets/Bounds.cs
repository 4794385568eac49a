/*
 * Rectangle test where Upper holds the smallest X and Y and Lower the largest, with edges counting
 * as inside.
 */
using System.Drawing;

namespace HierarchicalPathfindingGaltalin.Assets
{
    public class Bounds
    {
        public Point Upper;
        public Point Lower;
        public bool IsInside(Point point)
        {
            return point.X >= Upper.X && point.X <= Lower.X && point.Y >= Upper.Y && point.Y <= Lower.Y;
        }
    }
}
