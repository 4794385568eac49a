/*
 * Holds every IAlgorithm resolved from the container, each under a fresh Guid, plus a Guid-to-name
 * map for the UI. RunSearch drives the chosen algorithm through four phases in a fixed order
 * (Initialize, BuildHierarchy, SearchForPath, RefinePath), timing each with one Stopwatch, and
 * publishes the algorithm and timings in a SearchDoneEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfinding.Core.Models;
using HierarchicalPathfinding.Models.Assets;
using HierarchicalPathfindingApplication.Events;
using Stylet;
using StyletIoC;

namespace HierarchicalPathfindingApplication.Services
{
    public class AlgoService
    { 
        private readonly IEventAggregator _eventAggregator;

        public AlgoService(IContainer container, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Guids are generated on each construction, so keys only mean something within this
            // service instance.
            Algos = container
                .GetAll<IAlgorithm>().ToDictionary(_ => Guid.NewGuid());

            foreach (var (guid, algorithm) in Algos)
            {
                DisplayNames.Add(guid, algorithm.Name);
            }
        }


        public Dictionary<Guid, IAlgorithm> Algos { get; }
        public Dictionary<Guid, string> DisplayNames { get; } = new Dictionary<Guid, string>();
        

        public LinkedList<HierarchicalPathfinding.Models.Assets.Edge> Path = new LinkedList<HierarchicalPathfinding.Models.Assets.Edge>();

        internal void RunSearch(Guid guid, Map map, Node start, Node goal, int clusterSize)
        {
            // An unknown guid, such as the default Guid when no algorithm was loaded, does nothing
            // and publishes no event.
            var success = Algos.TryGetValue(guid, out var algo);

            if (success)
            {
                var sw = Stopwatch.StartNew();
                algo.Initialize(map, start, goal);
                // Restart resets the elapsed count to zero, so each phase is measured on its own,
                // in whole milliseconds.
                var initTime = sw.ElapsedMilliseconds;
                sw.Restart();
                algo.BuildHierarchy(map, clusterSize, start, goal);
                sw.Stop();
                var buildHierarchyTime = sw.ElapsedMilliseconds;
                sw.Restart();
                algo.SearchForPath();
                sw.Stop();
                var searchForPathTime = sw.ElapsedMilliseconds;
                sw.Restart();
                algo.RefinePath();
                sw.Stop();
                var refinePathTime = sw.ElapsedMilliseconds;

                // The constructor takes search time before hierarchy time, unlike the order in
                // which the phases ran.
                var result = new AlgoResult(map, algo, initTime, searchForPathTime, buildHierarchyTime, refinePathTime);

                _eventAggregator.Publish(new SearchDoneEvent(result));
            }
        }
    }
}
