/*
 * Console entry point; Main receives the arguments and runs no code.
 */
namespace HierarchicalPathfindingGaltalin
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
