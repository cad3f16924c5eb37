/*
 * Builds every level once per Levels object and hands them out by index. Levels are added in play
 * order, so a level's list position is its number and the index getLevel takes. Teleporters are
 * hung on afterwards through levels[n], which must name the level just added. telepad makes a
 * teleporter at a spot and adds its destinations in the order given.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LGM_Game
{
    /// <summary>
    /// Every level of the game in menu order; level 0 is the tutorial. Each call builds the levels
    /// anew, so a scene's action counts start full.
    /// </summary>
    public class Levels
    {
        List<Level> levels = new List<Level>();

        public Levels()
        {
            // Doors stand on the ground: their Y is 40 above it. Telepad destinations are the
            // torso's top, 44 above the ground.
            levels.Add(new TutorialLevel("Tutorial", "Maps/level0", "Backgrounds/sky", 150, 560, 1000, 560,
                5, 3, 4, Avatar.AvatarOrientation.Right, new int[] { 2, 2, 2, 3, 2, 3, 2 }));
            // Arguments are: name, map and background assets, entry door x and y, exit door x and
            // y, aliens that come out, aliens to save, seconds between arrivals, first direction,
            // then use counts for the slots drill to build. Here 5 aliens come out 3 seconds apart
            // and 3 must be saved.
            levels.Add(new Level("Walk This Way", "Maps/level1", "Backgrounds/sky", 100, 560, 1100, 612,
                5, 3, 3, Avatar.AvatarOrientation.Right, new int[] { 1, 1, 1, 1, 1, 1, 1 }));
            levels.Add(new Level("The Wall", "Maps/level2", "Backgrounds/sky", 100, 560, 1050, 560,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 1, 0, 2, 0, 6, 0 }));
            levels.Add(new Level("Going Down", "Maps/level3", "Backgrounds/cave", 100, 460, 1100, 580,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 6, 1, 0, 0, 0, 0, 0 }));
            levels.Add(new Level("Mind the Gap", "Maps/level4", "Backgrounds/sky", 100, 560, 1050, 560,
                8, 4, 6, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 0, 0, 0, 3 }));
            // The exit at x 150 lies left of the entry at 640, while the aliens set off to the
            // right.
            levels.Add(new Level("Stop Right There", "Maps/level5", "Backgrounds/dusk", 640, 560, 150, 560,
                8, 5, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 2, 1, 0, 0, 0, 0 }));
            levels.Add(new Level("Rocket Man", "Maps/level6", "Backgrounds/dusk", 100, 260, 1100, 580,
                5, 3, 4, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 0, 5, 0, 0 }));
            levels.Add(new Level("Beam Me Up", "Maps/level7", "Backgrounds/cave", 100, 560, 1700, 560,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 1, 1, 1, 1, 1, 1, 1 }));
            // 7 is the index of the level added just above, and a level inserted earlier in the
            // list would shift it. The pad takes a door's Y of 560 and the destinations 556,
            // because a door sits 40 and a destination 44 above ground at 600.
            levels[7]._teleporters = new Teleporter[] { telepad(new Vector2(560, 560), new Vector2(1400, 556), new Vector2(1450, 556)) };
            levels.Add(new Level("Up and Over", "Maps/level8", "Backgrounds/sky", 100, 560, 1100, 560,
                5, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 2, 0, 10, 0 }));
            levels.Add(new Level("Dig and Bridge", "Maps/level9", "Backgrounds/cave", 100, 460, 1700, 580,
                8, 4, 5, Avatar.AvatarOrientation.Right, new int[] { 4, 0, 0, 0, 0, 0, 3 }));
            levels.Add(new Level("Blast Through", "Maps/level10", "Backgrounds/dusk", 100, 560, 1750, 560,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 3, 2, 0, 2, 0 }));
            levels[10]._teleporters = new Teleporter[] { telepad(new Vector2(900, 560), new Vector2(1500, 556), new Vector2(1550, 556)) };
            // Door Y 600 puts this entry's ground at 640, lower than the usual 600.
            levels.Add(new Level("Long Walk", "Maps/level11", "Backgrounds/sky", 1000, 560, 2300, 600,
                8, 6, 4, Avatar.AvatarOrientation.Right, new int[] { 2, 2, 2, 2, 2, 2, 2 }));
            levels.Add(new Level("Other Way Round", "Maps/level12", "Backgrounds/cave", 1700, 560, 200, 560,
                6, 4, 3, Avatar.AvatarOrientation.Left, new int[] { 0, 1, 0, 0, 0, 0, 0 }));
            // Three destinations, added in this order; the teleporter test shows successive aliens
            // going to successive destinations.
            levels[12]._teleporters = new Teleporter[] { telepad(new Vector2(1300, 560), new Vector2(500, 556), new Vector2(450, 556), new Vector2(550, 556)) };
            levels.Add(new Level("Leap of Faith", "Maps/level13", "Backgrounds/dusk", 100, 310, 1100, 580,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 0, 6, 0, 0 }));
            levels.Add(new Level("Blocker Bridge", "Maps/level14", "Backgrounds/sky", 640, 560, 100, 560,
                10, 4, 5, Avatar.AvatarOrientation.Right, new int[] { 0, 2, 1, 0, 0, 0, 3 }));
            levels.Add(new Level("Deep Drill", "Maps/level15", "Backgrounds/cave", 100, 360, 1150, 580,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 12, 0, 0, 0, 0, 0, 0 }));
            levels.Add(new Level("Climbing Wall", "Maps/level16", "Backgrounds/dusk", 100, 560, 1050, 560,
                5, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 0, 0, 5, 0 }));
            levels.Add(new Level("Stairway", "Maps/level17", "Backgrounds/sky", 100, 560, 1600, 470,
                5, 3, 4, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 0, 0, 15, 3 }));
            levels.Add(new Level("Tunnel Vision", "Maps/level18", "Backgrounds/cave", 100, 560, 1600, 560,
                6, 4, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 0, 0, 2, 0, 4, 0 }));
            levels.Add(new Level("All Together", "Maps/level19", "Backgrounds/dusk", 100, 360, 2200, 560,
                6, 3, 3, Avatar.AvatarOrientation.Right, new int[] { 0, 1, 1, 2, 8, 8, 2 }));
            levels.Add(new Level("Final Exam", "Maps/level20", "Backgrounds/cave", 100, 460, 2350, 580,
                8, 5, 3, Avatar.AvatarOrientation.Right, new int[] { 8, 1, 1, 1, 1, 1, 1 }));
            // Index 20 is the last level added; the pad at 580 means ground at 620, so the
            // destinations sit at 576.
            levels[20]._teleporters = new Teleporter[] { telepad(new Vector2(1100, 580), new Vector2(2000, 576), new Vector2(2100, 576)) };
        }

        public int LevelCount()
        {
            return levels.Count;
        }

        /// <summary>
        /// Returns the stored object, not a copy, so changes to its fields such as _actions last as
        /// long as this Levels object. An index outside 0 to LevelCount() - 1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public Level getLevel(int i)
        {
            return levels[i];
        }

        /// <summary>
        /// params lets any number of destinations follow the pad's location; a call with none adds
        /// no destinations.
        /// </summary>
        static Teleporter telepad(Vector2 location, params Vector2[] destinations)
        {
            Teleporter teleporter = new Teleporter(location, true);
            foreach (Vector2 destination in destinations)
                teleporter.addLocation(destination);
            return teleporter;
        }
    }
}
