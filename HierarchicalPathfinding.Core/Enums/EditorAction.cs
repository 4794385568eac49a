namespace HierarchicalPathfinding.Core.Enums
{
    /// <summary>
    /// Kind of change an edit makes: none, an addition, or a removal.
    /// </summary>
    public enum EditorAction
    {
        Nothing,
        Add,
        Remove
    }
}
