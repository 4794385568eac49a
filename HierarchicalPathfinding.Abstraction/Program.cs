/*
 * Entry point whose Main does nothing and ignores its arguments.
 */
namespace HierarchicalPathfinding.Abstraction
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
