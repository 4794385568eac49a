namespace HierarchicalPathfindingApplication.Pages
{
    /// <summary>
    /// Interaction logic for TabView.xaml
    /// </summary>
    public partial class TabView
    {
    }
}
