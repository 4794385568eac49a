/*
 * Main window view model that conducts one TabViewModel per opened map file, with one tab active
 * at a time. It opens maps through IIOService and IMapFactory, takes start, goal, level and
 * cluster size from a SetParametersViewModel dialog, and passes the active tab's map to
 * AlgoService for the selected algorithm. Results return as SearchDoneEvent and are kept per tab,
 * so switching tabs shows that tab's result. Tab switches, new results, parameter changes and
 * render toggles publish CanvasUpdateEvent to request a redraw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;
using HierarchicalPathfindingApplication.Events;
using HierarchicalPathfindingApplication.Services;
using Stylet;
using StyletIoC;

namespace HierarchicalPathfindingApplication.Pages
{
    public class MainViewModel : Conductor<TabViewModel>.Collection.OneActive, IHandle<SearchDoneEvent>
    {
        private readonly IIOService _ioService;
        private readonly IEventAggregator _eventAggregator;
        private readonly AlgoService _algoService;
        private readonly Func<TabViewModel> _editorTabFactory;

        public MainViewModel(
            AlgoService algoService, 
            IEventAggregator eventAggregator,
            Func<TabViewModel> editorTabFactory, 
            IIOService ioService, 
            IMapFactory mapFactory, 
            Func<SetParametersViewModel> setParameters,
            IWindowManager windowManager
            )
        {
            _algoService = algoService;
            _eventAggregator = eventAggregator;
            _editorTabFactory = editorTabFactory;
            _ioService = ioService;
            _mapFactory = mapFactory;
            _setParameters = setParameters;
            _windowManager = windowManager;

            // Subscribing routes SearchDoneEvent messages published by AlgoService to Handle
            // below.
            _eventAggregator.Subscribe(this);
            // Algos is the service's own DisplayNames dictionary, not a copy.
            Algos = _algoService.DisplayNames;
            // The first algorithm becomes the default selection; with no algorithms loaded this is
            // the default Guid, which matches no entry.
            SelectedAlgo = Algos.Keys.FirstOrDefault();
        }

        public Dictionary<Guid, string> Algos { get; }
        
        /// <summary>
        /// Tab that StartSet and GoalSet write into; it is set when a file is opened, parameters
        /// are applied or a search is run.
        /// </summary>
        private TabViewModel _tab { get; set; }

        public int StartX { get; set; }
        public int StartY { get; set; }

        public int GoalX { get; set; }
        public int GoalY { get; set; }

        public System.Drawing.Point Start { get; set; }

        /// <summary>
        /// Rebuilds Start from StartX and StartY and marks it on _tab, so _tab must already be set,
        /// as SetParameters does before calling it.
        /// </summary>
        public void StartSet()
        {
            Start = new System.Drawing.Point(
              x: StartX,
              y: StartY
            );
            _tab.Start = Start;
            _tab.StartSet = true;
        }

        public System.Drawing.Point Goal { get; set; }

        public void GoalSet()
        {
            Goal = new System.Drawing.Point(
              x: GoalX,
              y: GoalY
            );
            _tab.Goal = Goal;
            _tab.GoalSet = true;
        }

        public int MaxLevel { get; set; }
        public int ClusterSize { get; set; }

        public Map Map { get; set; }

        private Guid _selectedAlgo;
        public Guid SelectedAlgo
        {
            get => _selectedAlgo;
            set { SetAndNotify(ref _selectedAlgo, value); }
        }


        #region settings
        private readonly IMapFactory _mapFactory;
        private readonly Func<SetParametersViewModel> _setParameters;
        private readonly IWindowManager _windowManager;

        #endregion settings

        #region results

        private readonly Dictionary<TabViewModel, AlgoResult> _algoResults = new Dictionary<TabViewModel, AlgoResult>();

        #endregion results

        #region render

        private bool _renderPaths = true;
        private bool _renderExpandedNodes = true;
        private bool _renderLevels = true;
        #endregion render

        /// <summary>
        /// AlgoResult and HasAlgoResult are re-raised because both read the per-tab result
        /// dictionary keyed by ActiveItem.
        /// </summary>
        public override void ActivateItem(TabViewModel item)
        {
            base.ActivateItem(item);
            NotifyOfPropertyChange(() => AlgoResult);
            NotifyOfPropertyChange(() => HasAlgoResult);
            _eventAggregator.Publish(new CanvasUpdateEvent());
        }

        public void SetParameters()
        {
            // SingleOrDefault yields null when no tab is active and throws if more than one tab
            // reports active.
            var selectedTab = base.Items
              .Where(t => t.IsActive)
              .SingleOrDefault();

            var viewModel = _setParameters.Invoke();

            // Cancel or closing the dialog keeps the values set before.
            if (_windowManager.ShowDialog(viewModel) != true)
            {
                return;
            }

            StartX = viewModel.StartX;
            StartY = viewModel.StartY;
            GoalX = viewModel.GoalX;
            GoalY = viewModel.GoalY;
            MaxLevel = viewModel.MaxLevel;
            ClusterSize = viewModel.ClusterSize;

            // While no tab is open, before the first one or after the last was closed, only the
            // fields are stored and no tab is updated.
            if (selectedTab is null)
            { 
                return;
            }
            
            // The tab first gets the current Start and Goal; StartSet and GoalSet then rebuild
            // both from the new coordinates and write them to _tab, which is this same tab.
            _tab = selectedTab;
            selectedTab.Start = Start;
            selectedTab.Goal = Goal;
            // HasParametersSet becomes true only here, once a tab has received parameters.
            HasParametersSet = true;
            NotifyOfPropertyChange(() => HasParametersSet);
            StartSet();
            GoalSet();
            _eventAggregator.Publish(new CanvasUpdateEvent());
        }

        /// <summary>
        /// Requires an active tab; the search runs on the calling thread and its result arrives
        /// through the SearchDoneEvent handled below.
        /// </summary>
        public void RunSearch()
        {
            var selectedTab = base.Items
              .Where(t => t.IsActive)
              .SingleOrDefault();
            _tab = selectedTab;
            // Both endpoints become Nodes at MaxLevel from the tab's stored Start and Goal, and
            // ClusterSize comes from the last accepted dialog.
            _algoService.RunSearch(SelectedAlgo, selectedTab.Map, new Node(MaxLevel, selectedTab.Start), new Node(MaxLevel, selectedTab.Goal), ClusterSize);
        }

        public void FileOpen()
        {
        
            var path = _ioService.OpenFileDialog();

            // The IO service returns an empty string when the dialog is cancelled.
            if (string.IsNullOrEmpty(path))
                return;

            // A file that is already open, matched by path ignoring case, only has its tab
            // activated; this keeps paths unique among tabs, which SingleOrDefault relies on.
            var tab = base.Items.SingleOrDefault(t => t.FullPath.Equals(path, StringComparison.OrdinalIgnoreCase));
            if (tab != null)
            {
                ActivateItem(tab);
            }
            else
            {
                var content = File.ReadAllLines(path);

                var newTab = _editorTabFactory.Invoke();
                _tab = newTab;
                newTab.FullPath = path;
                newTab.Map = _mapFactory.LoadFromFile(content);
                base.Items.Add(newTab);
                // A new tab takes the last Start and Goal, so the same endpoints carry over to
                // each newly opened map.
                newTab.Start = Start;
                newTab.Goal = Goal;
                ActivateItem(newTab);
            }

            // HasOpenTabs only changes when the count goes from 0 to 1, so it is notified just
            // then.
            if (base.Items.Count == 1)
            {
                NotifyOfPropertyChange(() => HasOpenTabs);
            }
        }

        /// <summary>
        /// Each render toggle stores its value and then publishes a redraw request.
        /// </summary>
        public bool RenderPaths
        {
            get => _renderPaths;
            set
            {
                SetAndNotify(ref _renderPaths, value);
                _eventAggregator.Publish(new CanvasUpdateEvent());
            }
        }

        public bool RenderExpandedNodes
        {
            get => _renderExpandedNodes;
            set
            {
                SetAndNotify(ref _renderExpandedNodes, value);
                _eventAggregator.Publish(new CanvasUpdateEvent());
            }
        }

        public bool RenderLevels
        {
            get => _renderLevels;
            set
            {
                SetAndNotify(ref _renderLevels, value);
                _eventAggregator.Publish(new CanvasUpdateEvent());
            }
        }

        public void TabClose(string param)
        {
            // Single requires exactly one tab with that id and throws otherwise.
            var tab = base.Items.Single(t => t.Id.Equals(param));
            ActivateItem(tab);
            CloseItem(tab);
            // Mirrors FileOpen: HasOpenTabs changes only when the last tab closes.
            if (base.Items.Count == 0)
            {
                NotifyOfPropertyChange(() => HasOpenTabs);
            }
        }

        #region subscribers

        /// <summary>
        /// The result is stored for whichever tab is active when the event is handled.
        /// </summary>
        public void Handle(SearchDoneEvent message)
        {
            AlgoResult = message.Result;
        }

        #endregion subscribers

        public AlgoResult AlgoResult
        {
            get
            {
                // Null when no tab is active or the active tab has no result yet.
                if (base.ActiveItem != null && _algoResults.TryGetValue(base.ActiveItem, out var result))
                    return result;
                else
                    return null;
            }
            set
            {
                // Keyed by ActiveItem; with no active tab the null key makes the dictionary throw.
                _algoResults[base.ActiveItem] = value;
                NotifyOfPropertyChange(() => AlgoResult);
                NotifyOfPropertyChange(() => HasAlgoResult);
                _eventAggregator.Publish(new CanvasUpdateEvent());
            }
        }

        public bool HasAlgoResult
        {
            get
            {
                var hasResult = false;
                if (base.ActiveItem != null)
                {
                    // True only when an entry exists and is not null.
                    hasResult = _algoResults.TryGetValue(base.ActiveItem, out var result) && result != null;
                }

                return hasResult;
            }
        }

        public bool HasOpenTabs => base.Items.Count > 0;
        public bool HasParametersSet { get; set; }
    }
}
