namespace HierarchicalPathfindingApplication.Pages
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
    }
}
