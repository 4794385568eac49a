/*
 * Turns a text map given as lines into a Map. The joined text must first match a header pattern;
 * the height and width numbers are then read from the header, and each later line holding a map
 * character fills the next row of three parallel grids. Blocked and open cells are told apart by
 * their character, and any other character in a grid row stops the load with an exception.
 */
using HierarchicalPathfinding.Models.Assets;
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace HierarchicalPathfinding.Core.Factories
{
    public class MapFactory : IMapFactory
    {
        /// <summary>
        /// The height and width lines of the header are required, each after a line break; the
        /// rest of the pattern is optional. The real parsing below depends on findHeader.
        /// </summary>
        private static readonly Regex isRightMapFormat = new Regex(@"(((?<type>type\s{1}octile)?)?
                                                                    \n(?<height>height\s{1}\d+)
                                                                    \n(?<width>width\s{1}\d+)
                                                                    \n((?<map>\.|@|T)?))(map)?
                                                                    (((?<mapLine>\n[\W|T|G|O|S|W](\.*@*T*O*S*W*G*)*)?)?)", RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Captures the header that ends at the word map; height and width are optional here, so a
        /// missing one leaves its group Value empty and the Split below then throws.
        /// </summary>
        private static readonly Regex findHeader = new Regex(@"(?<header>((?<type>type\s{1}octile)?
                                                                \n(?<height>height\s{1}\d+)?\n(?<width>width\s{1}\d+)?\n)map)", RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// The class matches any single '.', '+', '|', '@' or map letter (T, O, W, G, S), so header
        /// lines are skipped only because they contain none of these.
        /// </summary>
        private static readonly Regex findMapLine = new Regex(@"[\.+|@+TOWGS]", RegexOptions.IgnorePatternWhitespace);

        public Map LoadFromFile(string[] inputFile)
        {
            var map = new Map();

            // IgnorePatternWhitespace drops the layout whitespace inside the pattern, and the
            // match is unanchored, so the required header lines may appear anywhere in the joined
            // text.
            Match match = isRightMapFormat.Match(String.Join("\n", inputFile));

            if (!match.Success)
            {
                throw new Exception("Invalid input map format");
            }
            else
            {

                Match findingHeader = findHeader.Match(String.Join("\n", inputFile));
                String heightLine = findingHeader.Groups["height"].Value;
                // Takes the number after the single space, e.g. "height 512" gives 512; int.Parse
                // throws on anything else.
                map.Height = int.Parse(heightLine.Split(" ")[1]);
                String widthLine = findingHeader.Groups["width"].Value;
                map.Width = int.Parse(widthLine.Split(" ")[1]);
                // Index of the next grid row to fill; it advances only on lines findMapLine
                // accepts, so more such lines than Height throw IndexOutOfRangeException and fewer
                // leave the later rows null.
                int i = 0;

                // Inclusive corner cells, e.g. width 4 and height 3 give (0,0) to (3,2).
                map.Boundaries = new Bounds()
                {
                    Upper = new Point(0, 0),
                    Lower = new Point(map.Width - 1, map.Height - 1)
                };

                map.CharRepresentation = new Char[map.Height][];
                map.BinaryRepresentation = new int[map.Height][];
                map.Base = new Boolean[map.Height][];

                foreach (var line in inputFile)
                {
                    if (findMapLine.Match(line).Success)
                    {
                        map.CharRepresentation[i] = new char[map.Width];
                        map.BinaryRepresentation[i] = new int[map.Width];
                        map.Base[i] = new Boolean[map.Width];
                        for (int j = 0; j < map.Width; j++)
                        {                        
                            // Reads exactly Width characters: a shorter row throws, and characters
                            // past Width are ignored.
                            var c = line[j];
                            map.CharRepresentation[i][j] = c;
                            // '@', 'O', 'W' and 'T' are blocked (1 here, true in Base); '.', 'G'
                            // and 'S' are open (0, false).
                            map.BinaryRepresentation[i][j] = c == '@' || c == 'O' || c == 'W' || c == 'T' ? 1 :
                                                             c == '.' || c == 'G' || c == 'S' ? 0 : throw new Exception("Invalid SourceMap Character.");
                            map.Base[i][j] = c == '@' || c == 'O' || c == 'W' || c == 'T' ? true :
                                             c == '.' || c == 'G' || c == 'S' ? false : throw new Exception("Invalid SourceMap Character.");

                        }
                        i++;
                    }
                }
                return map;
            }
        }
    }
}
