/*
 * Record pairing a start and end cluster with a start and end node.
 */
namespace Hierarchical_Pathfinding_Galtalin.Assets
{
    public class Entrance
    {

        public Cluster StartCluster { get; set; }
        public Cluster EndCluster { get; set; }
        public Node StartNode { get; set; }
        public Node EndNode { get; set; }

    }
}
