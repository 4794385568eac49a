/*
 * Declares an empty repository class with only a parameterless constructor.
 */
namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class BaseGraphRepository
    {
        public BaseGraphRepository()
        {

        }
    }
}
