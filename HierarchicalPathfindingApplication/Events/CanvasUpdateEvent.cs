/*
 * Carries no data; MyCanvasView handles it by re-rendering its canvas.
 */
namespace HierarchicalPathfindingApplication.Events
{
    public class CanvasUpdateEvent { }
}
