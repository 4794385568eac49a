/*
 * Loads a test map, builds a layered cluster graph over it, and prints the level-1 clusters and
 * entrances before and after a hierarchical search between two fixed cells.
 */
using System;
using System.Collections.Generic;
using Hierarchical_Pathfinding_Galtalin.Assets;
using System.IO;
using static Hierarchical_Pathfinding_Galtalin.Assets.MapRepository;

namespace Hierarchical_Pathfinding_Galtalin
{
    class Program
    {

        static void Main(string[] args)
        {
            string fileName = "baseTestMap.map";
            // The Maps folder is looked up one level above the executable's directory.
            string filePath = System.IO.Path.Combine(AppContext.BaseDirectory, "..", "Maps", fileName);
            bool theta = true; //false for A*

            Map map = MapRepository.LoadFromFile(filePath);
            MapRepository.ShowMap(map);
            int maxLevel = 3;
            int clusterSize = 10;
            BaseGraph bgraph = new BaseGraph(map);
            // Cluster sides double per level, so they are 10, 20 and 40 cells on levels 1 to 3.
            AbstractGraph abstractGraph = AbstractGraphRepository.BuildGraph(bgraph, maxLevel, clusterSize, map, theta);
       
            AbstractGraphRepository.ShowMap(abstractGraph, map, 1);

            
            Node start = new Node(maxLevel, new System.Drawing.Point(18, 0)); 
            Node goal = new Node(maxLevel, new System.Drawing.Point(23, 0));

            LinkedList<Edge> path = Pathfinding.HierarchicalSearch(start, goal, maxLevel, abstractGraph, theta);
           
  
  

            // Passing the path marks both ends of every edge in it with P.
            AbstractGraphRepository.ShowMap(abstractGraph, map, 1, path);

        }
    }


}
