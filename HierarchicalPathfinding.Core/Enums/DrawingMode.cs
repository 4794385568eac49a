namespace HierarchicalPathfinding.Core.Enums
{
    /// <summary>
    /// Chooses what an edit places: obstacles, the start, or the target.
    /// </summary>
    public enum DrawingMode
    {
        Obstacle,
        Start,
        Target
    }
}
