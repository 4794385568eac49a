/*
 * Entry point whose Main is empty, so running it does nothing.
 */
namespace HierarchicalPathfinding.Models
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
