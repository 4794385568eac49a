/*
 * Describes an inclusive rectangle of grid cells by two corner points, and can list the cells it
 * covers or test one point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class Bounds
    {
        public Point Upper;
        public Point Lower;

        /// <summary>
        /// Returns all points inside the given pair of bounds
        /// </summary>
        /// <returns></returns>
        public List<Point> InsideArea()
        {
            List<Point> result = new List<Point>();

            // Min and Max let InsideArea accept corners in either order, while IsInside assumes
            // Lower is the smaller corner.
            int xMin = Math.Min(Lower.X, Upper.X);
            int xMax = Math.Max(Lower.X, Upper.X);
            int yMin = Math.Min(Lower.Y, Upper.Y);
            int yMax = Math.Max(Lower.Y, Upper.Y);

            int xLength = xMax - xMin;
            int yLength = yMax - yMin;

            // Rows are outer and columns inner, so Lower (0,0) and Upper (1,1) give (0,0), (1,0),
            // (0,1), (1,1).
            for (int j = yMin; j <= yMax; j++)
            {
                for (int i = xMin; i <= xMax; i++)
                {
                    result.Add(new Point(i, j));
                }
            }

            return result;
        }

        internal bool IsInside(Point point)
        {
            return (point.X >= Lower.X && point.X <= Upper.X && point.Y >= Lower.Y && point.Y <= Upper.Y);
        }
    }
}
