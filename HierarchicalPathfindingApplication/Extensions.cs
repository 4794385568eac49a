/*
 * Adds a Center helper to WPF Rect returning its midpoint, e.g. Left 10 and Width 20 give x 30.
 */
using System.Windows;

namespace HierarchicalPathfindingApplication
{
    public static class Extensions
    {
        public static Point Center(this Rect rect)
        {
            var x = rect.Left + (rect.Width / 2);
            var y = rect.Top + (rect.Height / 2);
            return new Point(x, y);

        }
    }
}
