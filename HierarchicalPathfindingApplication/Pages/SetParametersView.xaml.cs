using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Gu.Wpf.NumericInput;
using Stylet;

namespace HierarchicalPathfindingApplication.Pages
{
    /// <summary>
    /// Interaction logic for SetParametersView.xaml
    /// </summary>
    public partial class SetParametersView
    {
    }
}
