/*
 * Per-tab screen holding the loaded map, start and goal points with their set flags, the search
 * parameters, and the graphs last drawn by the canvas. It creates its own MyCanvasViewModel on
 * construction. CanvasResized records the size as InitSize until the view registers a resize
 * handler, then forwards each later change to that handler. Setting FullPath also sets the tab
 * title to the file name.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using HierarchicalPathfinding.Models.Assets;
using HierarchicalPathfindingApplication.Events;
using HierarchicalPathfindingApplication.Utils;
using Point = System.Drawing.Point;

namespace HierarchicalPathfindingApplication.Pages
{
    /// <summary>
    /// TabViewModel provides taken part of our DataContext for tab description
    /// </summary>
    public class TabViewModel : Stylet.Screen
    {
        private Map _map;

        private string _fullPath = string.Empty;

        public Point Start { get; set; }

        public Point Goal { get; set; }

        public bool StartSet { get; set; } 

        public bool GoalSet { get; set; }

        public int MaxLevel { get; set; } 

        public int ClusterSize { get; set; }

        public string Id { get; } = Guid.NewGuid().ToString();

        public MyCanvasViewModel MyCanvas { get; }

        public TabViewModel()
        {
            MyCanvas = new MyCanvasViewModel(this);
        }

        /// <summary>
        /// Reading Map before one is assigned throws, so canvas sizing and rendering need the map
        /// set first.
        /// </summary>
        public Map Map
        {
            get
            {
                if (_map is null) throw new InvalidOperationException("Map cannot be null.");

                return _map;
            }
            set
            {
                if (value is null) throw new InvalidOperationException("Map cannot be null.");

                SetAndNotify(ref _map, value);
            }
        }

        /// <summary>
        /// Written by the canvas when it draws expanded nodes.
        /// </summary>
        public BaseGraph Graph = null;
        public void CanvasResized(object sender, SizeChangedEventArgs e)
        {
            if (MyCanvas.ResizeHandler == null)
            {
                MyCanvas.InitSize = e.NewSize;
            }
            else
            {
                MyCanvas.ResizeHandler(sender, e);
            }
        }

        protected override bool SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            bool changed = base.SetAndNotify(ref field, value, propertyName);
            return changed;
        }

        public string FullPath
        {
            get { return _fullPath; }
            set
            {
                SetAndNotify(ref _fullPath, value);

                // A path ending in level1.txt gives the tab the title level1.txt.
                DisplayName = Path.GetFileName(value);
            }
        }

        /// <summary>
        /// Written by the canvas when it draws level boundaries.
        /// </summary>
        public AbstractGraph AbsGraph { get; set; }
    }
}
