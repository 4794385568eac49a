/*
 * Message that wraps a single AlgoResult, which is set in the constructor and exposed read-only.
 */
using HierarchicalPathfinding.Core.Models;

namespace HierarchicalPathfindingApplication.Events
{
    public class SearchDoneEvent
    {
        public SearchDoneEvent(AlgoResult result)
        {
            Result = result;
        }

        public AlgoResult Result { get; }
    }
}
