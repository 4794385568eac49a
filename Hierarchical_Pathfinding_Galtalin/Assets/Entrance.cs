namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    /// <summary>
    /// Pairs two clusters with the nodes that join them. AbstractGraph.Entrances has this type.
    /// </summary>
    public class Entrance
    {

        public Hierarchical_Pathfinding_Galtalin.Assets.Cluster StartCluster { get; set; }
        public Hierarchical_Pathfinding_Galtalin.Assets.Cluster EndCluster { get; set; }
        public Hierarchical_Pathfinding_Galtalin.Assets.Node StartNode { get; set; }
        public Hierarchical_Pathfinding_Galtalin.Assets.Node EndNode { get; set; }

    }
}
