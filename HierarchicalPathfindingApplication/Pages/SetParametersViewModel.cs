/*
 * Dialog screen holding the search parameters bound from the view. ClickOK and ClickCancel close
 * it with true or false through RequestClose. OK is enabled only while ClusterSizeValid is true,
 * and ValueChanged sets that flag from the cluster-size box.
 */
using Gu.Wpf.NumericInput;
using Stylet;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace HierarchicalPathfindingApplication.Pages
{
    public class SetParametersViewModel : Screen
    {
        private bool _clusterValid;

        public readonly Func<TabViewModel> _tab;

        public int MaxLevel { get; set; } 
        public int ClusterSize { get; set; }
        public int StartX { get; set; }
        public int StartY { get; set; }
        public int GoalX { get; set; } 
        public int GoalY { get; set; }
        /// <summary>
        /// By the Stylet convention this guard enables ClickOK; it starts false, so OK stays
        /// disabled until a valid size is entered.
        /// </summary>
        public bool CanClickOK => ClusterSizeValid; 

        public SetParametersViewModel() {}

        public void ClickCancel()
        {
            RequestClose(false);
        }

        public void ClickOK()
        {
            RequestClose(true);
        }

        protected override bool SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            bool changed = base.SetAndNotify(ref field, value, propertyName);
            return changed;
        }

        public bool ClusterSizeValid
        {
            get { return _clusterValid; }
            set
            {
                SetAndNotify(ref _clusterValid, value);
                // Raising this change makes the OK button re-read its guard.
                NotifyOfPropertyChange(() => CanClickOK);
            }
        }

        public void ValueChanged(object sender, ValueChangedEventArgs<int?> e)
        {
            var txtBox = sender as IntBox;

            if (txtBox == null) return;

            if (txtBox.Name.Equals("IntClusterSize"))
            {
                // check for valid cluster size
                ClusterSizeValid = e.NewValue > 0 && e.NewValue <= 1000;
            }
        }
    }
}
