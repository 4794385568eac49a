using System.Windows;

namespace HierarchicalPathfindingApplication
{
    /// <summary>
    /// Interaction logic for App.xaml; the ApplicationLoader there starts the Bootstrapper.
    /// </summary>
    public partial class App : Application
    {
    }
}
