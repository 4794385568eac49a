using HierarchicalPathfinding.Models.Assets;

namespace HierarchicalPathfinding.Core.Factories
{
    /// <summary>
    /// Builds a Map from a file's contents, given as a string array.
    /// </summary>
    public interface IMapFactory
    {
        Map LoadFromFile(string[] inputFile);
    }
}
