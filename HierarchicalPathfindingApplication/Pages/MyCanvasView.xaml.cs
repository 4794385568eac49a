/*
 * A WPF control that draws one tab's grid map. It fills cells whose Base value is true, marks
 * start and goal, and draws grid lines, and it can also draw expanded nodes, the found path and
 * the hierarchy level boundaries. Drawing goes into a DrawingGroup backing store that OnRender
 * replays. Render repaints that store on the UI thread when called from OnRender or from a
 * CanvasUpdateEvent, but only while this tab is the root view model's active item. When the
 * DataContext becomes a MyCanvasViewModel, the control takes its tab and root view model,
 * registers its resize handler, and sizes itself to the map's aspect ratio, which sets CellSize.
 */
using HierarchicalPathfinding.Models.Assets;
using HierarchicalPathfindingApplication.Events;
using HierarchicalPathfindingApplication.Utils;
using Stylet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace HierarchicalPathfindingApplication.Pages
{
    /// <summary>
    /// Interaction logic for MyCanvasView.xaml
    /// </summary>
    public partial class MyCanvasView : UserControl, IHandle<CanvasUpdateEvent>
    {
        #region Fields

        private MainViewModel _rootVM;
        private TabViewModel _tab;
        private AbstractGraph _absGraph;

        /// <summary>
        /// Holds the last finished drawing; OnRender draws this group, so its content persists
        /// between repaints.
        /// </summary>
        private readonly DrawingGroup _backingStore = new DrawingGroup();
        private readonly double _pixelsPerDip = 1;
        private readonly Typeface _typeface = new Typeface("Arial");

        #endregion Fields

        #region Props

        /// <summary>
        /// Edge length of one map cell, set only by SetCanvasSize; while it is zero,
        /// Render(DrawingContext) draws nothing.
        /// </summary>
        public double CellSize { get; private set; }

        /// <summary>
        /// Five percent of a cell, e.g. CellSize 20 gives a 1.0 pen; paths use ten times this and
        /// level lines a level-dependent multiple.
        /// </summary>
        private double LineWidth => CellSize * 0.05;

        #endregion Props

        #region Ctors

        public MyCanvasView(IEventAggregator eventAggregator)
        {
            DataContextChanged += OnDataContextChanged;
            // Subscribing routes CanvasUpdateEvent messages to Handle.
            eventAggregator.Subscribe(this);

            _pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
        }
        #endregion Ctors

        #region Private Methods



        /// <summary>
        /// When both _tab and _rootVM are null the comparison passes, and the inner Render then
        /// stops at its own null check.
        /// </summary>
        private void Render()
        {
            // dont render if tab isnt selected
            if (_tab != _rootVM?.ActiveItem)
            {
                return;
            }

            // render to backing store - faster subsequent displays
            Execute.PostToUIThread(() =>
            {
                // Open discards the group's previous content; nothing new appears until Close
                // commits it.
                var drawingContext = _backingStore.Open();
                Render(drawingContext);
                drawingContext.Close();
            });
        }

        /// <summary>
        /// Layers are painted in order, so later ones cover earlier ones: white background,
        /// expanded nodes, tiles with start and goal, grid, path, then level lines.
        /// </summary>
        private void Render(DrawingContext drawingContext)
        {
            if (_tab == null || CellSize == 0)
            {
                return;
            }

            double halfPenWidthOnDevice = LineWidth / 2;

            // A guideline at half the pen width on each axis snaps lines to device pixels; it is
            // popped at the end of this method.
            var guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add(halfPenWidthOnDevice);
            guidelines.GuidelinesY.Add(halfPenWidthOnDevice);
            guidelines.Freeze();

            drawingContext.PushGuidelineSet(guidelines);

            // whiteout canvas
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(new System.Windows.Point(), RenderSize));

            if (_rootVM?.RenderExpandedNodes ?? false)
            {
                RenderExpandedNodes(drawingContext);
            }
            RenderTiles(drawingContext);

            RenderGrid(drawingContext);

            if (_rootVM?.RenderPaths ?? false)
            {
                RenderPaths(drawingContext);
            }

            if (_rootVM?.RenderLevels ?? false)
            {
                RenderLevels(drawingContext);
            }

            drawingContext.Pop();
        }

        private void RenderGrid(DrawingContext drawingContext)
        {
            var width = RenderSize.Width;
            var height = RenderSize.Height;

            StreamGeometry geometry = new StreamGeometry();

            using (StreamGeometryContext ctx = geometry.Open())
            {
                // Vertical lines start at x = 0 and step by CellSize while below the width, e.g.
                // width 200 and CellSize 20 give ten lines at 0 to 180 and none at the right edge.
                for (var i = 0D; i < width; i += CellSize)
                {
                    ctx.BeginFigure(new System.Windows.Point(i, 0), isFilled: true, isClosed: true);
                    ctx.LineTo(new System.Windows.Point(i, height), isStroked: false, isSmoothJoin: false);
                }

                for (var i = 0D; i < height; i += CellSize)
                {
                    ctx.BeginFigure(new System.Windows.Point(0, i), isFilled: true, isClosed: true);
                    ctx.LineTo(new System.Windows.Point(width, i), isStroked: false, isSmoothJoin: false);
                }
            }

            geometry.Freeze();

            drawingContext.DrawGeometry(null, new Pen(Brushes.Gray, LineWidth), geometry);
        }

        private void RenderLevels(DrawingContext drawingContext)
        {
            var width = RenderSize.Width;
            var height = RenderSize.Height;

            // Stores the latest result's abstract graph on the tab, or null when there is none,
            // before drawing from it.
            _tab.AbsGraph = _rootVM?.AlgoResult?.AbsGraph;

            if (_tab.AbsGraph == null)
            {
                return;
            }

            var absGraphLevels = _tab.AbsGraph.Levels;
            // Grid -> top level gets 1st index in AbsGraph
            for (int level = 1; level <= absGraphLevels; level++)
            {
                StreamGeometry geometry = new StreamGeometry();

                using (StreamGeometryContext ctx = geometry.Open())
                {
                    // The first cluster of a level sets the spacing for the whole level: bounds X
                    // 0 to 9 span 10 cells, so a line is drawn every 10 × CellSize.
                    var clust = _tab.AbsGraph.C[level].First();
                    for (var i = 0D; i < width; i += CellSize * ((clust.Bounds.Upper.X - clust.Bounds.Lower.X) + 1))
                    {
                        // i j corresponds to x y
                        ctx.BeginFigure(new System.Windows.Point(i, 0), isFilled: true, isClosed: true);
                        ctx.LineTo(new System.Windows.Point(i, height), isStroked: false, isSmoothJoin: false);
                    }

                    for (var j = 0D; j < height; j += CellSize * ((clust.Bounds.Upper.Y - clust.Bounds.Lower.Y) + 1))
                    {
                        ctx.BeginFigure(new System.Windows.Point(0, j), isFilled: true, isClosed: true);
                        ctx.LineTo(new System.Windows.Point(width, j), isStroked: false, isSmoothJoin: false);
                    }
                }

                geometry.Freeze();
                // Integer division sets the width: levels 1–2 get 5× LineWidth, levels 3–5 get 4×,
                // and levels 6–8 get 3×.
                drawingContext.DrawGeometry(null, new Pen(DistinctColors.GetBrush(level+1), LineWidth * (5-level/3)), geometry);
            }
        }

        private void RenderTiles(DrawingContext drawingContext)
        {
            if (_tab == null)
            {
                return;
            }
            // render walkable tiles

            List<System.Windows.Point> walkableCoords = new List<System.Windows.Point>();
            // Row index i becomes Y and column index j becomes X; every row is read up to the
            // length of row 0.
            for (int i = 0; i < _tab.Map.Base.Count(); i++)
            {
                for (int j = 0; j < _tab.Map.Base[0].Length; j++)
                {
                    if (_tab.Map.Base[i][j])
                    {
                        walkableCoords.Add(new System.Windows.Point(j, i));
                    }
                }
            }

            // All marked cells go into one frozen geometry, so they are filled with a single draw
            // call.
            var geometry = new StreamGeometry();

            using (StreamGeometryContext ctx = geometry.Open())
            {
                foreach (var point in walkableCoords)
                {
                    var rect = new Rect(point.X * CellSize, point.Y * CellSize, CellSize, CellSize);
                    ctx.BeginFigure(rect.TopLeft, isFilled: true, isClosed: true);

                    ctx.PolyLineTo(new List<System.Windows.Point>
                    {
                        rect.TopRight,
                        rect.BottomRight,
                        rect.BottomLeft,
                        rect.TopLeft
                    }, isStroked: false, isSmoothJoin: false);
                }
            }


            geometry.Freeze();

            drawingContext.DrawGeometry(Brushes.Black, null, geometry);

            // render start
            if (_tab.StartSet)
            {
                var rect = new Rect(_tab.Start.X * CellSize, _tab.Start.Y * CellSize, CellSize, CellSize);
                drawingContext.DrawRectangle(Brushes.LightSkyBlue, null, rect);
            }



            if (_tab.GoalSet)
            {
                // render goal
                var rect = new Rect(_tab.Goal.X * CellSize, _tab.Goal.Y * CellSize, CellSize, CellSize);
                drawingContext.DrawRectangle(Brushes.MediumSpringGreen, null, rect);
            }

        }

        private void RenderExpandedNodes(DrawingContext drawingContext)
        {
            if (_tab == null)
            {
                return;
            }

            // Uses the abstract graph's low-level graph when a hierarchical result exists,
            // otherwise the base graph, and stores the choice on the tab.
            _tab.Graph = _rootVM?.AlgoResult?.AbsGraph != null ? _rootVM?.AlgoResult?.AbsGraph.BaseLowLevelGraph : _rootVM?.AlgoResult?.BaseGraph;

            if (_tab.Graph != null)
            {
                try
                {
                    var geometry = new StreamGeometry();

                    using (StreamGeometryContext ctx = geometry.Open())
                    {
                        foreach (var point in _tab.Graph.NodesExpanded)
                        {
                            var rect = new Rect(point.X * CellSize, point.Y * CellSize, CellSize, CellSize);
                            ctx.BeginFigure(rect.TopLeft, isFilled: true, isClosed: true);

                            ctx.PolyLineTo(new List<System.Windows.Point>
                            {
                            rect.TopRight,
                            rect.BottomRight,
                            rect.BottomLeft,
                            rect.TopLeft
                            }, isStroked: false, isSmoothJoin: false);
                        }
                    }

                    geometry.Freeze();

                    drawingContext.DrawGeometry(System.Windows.Media.Brushes.Pink, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Gray, LineWidth), geometry);
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// Path entries are edges. The line runs through the Center() of each edge's start cell and
        /// ends at the last edge's end cell.
        /// </summary>
        private void RenderPaths(DrawingContext drawingContext)
        {
            var path = _rootVM?.AlgoResult?.Path;

            if (path == null || path.Count == 0)
            {
                return;
            }

            // render path
            var geometry = new StreamGeometry();

            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(
                    new Rect(path.First().StartNode.Coordinates.X * CellSize, path.First().StartNode.Coordinates.Y * CellSize, CellSize,
                        CellSize).Center(), true, false);

                // The first point repeats the figure start. For edges A→B and B→C the points are
                // A, A, B, C.
                var points = path.Select(t => new Rect(t.StartNode.Coordinates.X * CellSize, t.StartNode.Coordinates.Y * CellSize, CellSize,
                    CellSize).Center()).ToList();

                points.Add(new Rect(path.Last().EndNode.Coordinates.X * CellSize, path.Last().EndNode.Coordinates.Y * CellSize, CellSize,
                        CellSize).Center());

                ctx.PolyLineTo(points, isStroked: true, isSmoothJoin: true);
            }

            geometry.Freeze();

            // With CellSize 20 the path pen is 10 units wide.
            drawingContext.DrawGeometry(null, new Pen(Brushes.RoyalBlue, LineWidth * 10), geometry);
        }

        /// <summary>
        /// Fits the map's aspect ratio inside the given size. A 100×50 map in 800×600 is
        /// width-limited: 800×400 with CellSize 8. A 50×100 map is height-limited: 300×600 with
        /// CellSize 6.
        /// </summary>
        void SetCanvasSize(System.Windows.Size size)
        {
            if (_tab == null)
            {
                return;
            }
            var wMap = (double)_tab.Map.Width;
            var hMap = (double)_tab.Map.Height;

            var aMap = wMap / hMap;

            var w1 = size.Width;
            var h1 = size.Height;

            var a1 = w1 / h1;

            double w2 = 0;
            double h2 = 0;
            if (aMap > a1)
            {
                w2 = size.Width;
                h2 = w2 / aMap;
            }
            else
            {
                h2 = size.Height;
                w2 = h2 * aMap;
            }

            // Setting Width and Height fixes the control to the fitted area rather than stretching
            // it to the full available size.
            Width = w2;
            Height = h2;

            CellSize = Math.Min(w2/_tab.Map.Width, h2/_tab.Map.Height);
        }

        #endregion Private Methods

        #region Event Handlers

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is MyCanvasViewModel mcVM))
            {
                return;
            }

            _tab = mcVM.Tab;
            // The tab's Parent must be a MainViewModel, otherwise this cast throws.
            _rootVM = (MainViewModel)_tab.Parent;

            // Once this handler is registered, TabViewModel.CanvasResized forwards size changes
            // here instead of storing them in InitSize.
            mcVM.ResizeHandler = OnResize;
            
            // InitSize holds the last size the tab recorded before the view was attached.
            SetCanvasSize(mcVM.InitSize);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            Render();

            drawingContext.DrawDrawing(_backingStore);
        }

        void OnResize(object sender, System.Windows.SizeChangedEventArgs e)
        {
            SetCanvasSize(e.NewSize);
        }

        #endregion Event Handlers

        /// <summary>
        /// Redraw request from the event aggregator; it goes through the same active-tab check as
        /// OnRender.
        /// </summary>
        public void Handle(CanvasUpdateEvent message)
        {
            Render();
        }
    }

    #region DataContext
    /// <summary>
    /// DataContext that links a tab to its canvas view; InitSize and ResizeHandler carry size
    /// changes from the tab to the control.
    /// </summary>
    public class MyCanvasViewModel
    {
        public MyCanvasViewModel(TabViewModel tab)
        {
            Tab = tab; 
        }
        public TabViewModel Tab { get; }
        public System.Windows.Size InitSize { get; set; }
        public Action<object, SizeChangedEventArgs> ResizeHandler { get; set; }
    }
    #endregion DataContext
}
