/*
 * Plays every level without a player by giving actions to walking aliens whose position matches
 * that level's rules, then asserts the level ended with a "Level complete" message. Each step
 * checks the rules, gives at most one action, and then advances the game five frames. A blocker
 * that is the last alien alive is blown up so the level can end. The given and done sets are
 * rebuilt for each level, so rule firings never carry over between levels.
 */
using System.Collections.Generic;
using System.Linq;
using LGM_Game;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static LGM.Tests.Helpers;
using Status = LGM_Game.Avatar.AvatarStatus;

namespace LGM.Tests
{
    [Collection("game")]
    public class LevelSolutionTests
    {
        readonly GameFixture fixture;

        public LevelSolutionTests(GameFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// Give the action to a walking alien between two X positions (and Y bounds): to each one,
        /// or only to the first that gets there.
        /// </summary>
        record Rule(int Action, float From, float To, bool Once, bool Left = false, float MinY = 0, float MaxY = 720);

        /// <summary>
        /// Keyed by level index, with each rule's action number passed to Play.Give. Levels with no
        /// entry, such as 1, 7, 11 and 12, must be won without any action. Level 15 has two rules
        /// with the same X range, told apart by Y: an alien at Y 350 matches only the first rule
        /// and one at Y 460 matches only the second.
        /// </summary>
        static readonly Dictionary<int, Rule[]> solutions = new()
        {
            [0] = new[] { new Rule(5, 560, 620, false) },
            [2] = new[] { new Rule(3, 600, 620, true) },
            [3] = new[] { new Rule(0, 300, 400, true) },
            [4] = new[] { new Rule(6, 520, 540, true) },
            [5] = new[] { new Rule(1, 800, 820, true) },
            [6] = new[] { new Rule(4, 150, 600, false) },
            [8] = new[] { new Rule(5, 430, 480, false), new Rule(5, 780, 830, false) },
            [9] = new[] { new Rule(0, 300, 400, true), new Rule(6, 1070, 1085, true) },
            [10] = new[] { new Rule(3, 560, 585, true) },
            [13] = new[] { new Rule(4, 150, 500, false) },
            [14] = new[] { new Rule(1, 800, 820, true), new Rule(6, 335, 345, true, true) },
            [15] = new[] { new Rule(0, 300, 400, true, false, 0, 360), new Rule(0, 300, 400, true, false, 440, 470) },
            [16] = new[] { new Rule(5, 150, 600, false) },
            [17] = new[] { new Rule(5, 540, 580, false), new Rule(5, 840, 880, false), new Rule(5, 1140, 1180, false) },
            [18] = new[] { new Rule(3, 560, 585, true), new Rule(3, 1060, 1085, true) },
            [19] = new[] { new Rule(4, 150, 600, false), new Rule(5, 1040, 1080, false), new Rule(6, 1470, 1480, true) },
            [20] = new[] { new Rule(0, 300, 400, true) },
        };

        [Fact]
        public void EveryLevelCanBeWonWithItsOwnActions()
        {
            for (int level = 0; level < new Levels().LevelCount(); level++)
            {
                var play = new Play(fixture, level);
                // given holds (alien, rule) pairs that have already fired, and done holds the rule
                // indices that have fired for any alien.
                Rule[] rules = solutions.GetValueOrDefault(level, new Rule[0]);
                var given = new HashSet<(Avatar, int)>();
                var done = new HashSet<int>();
                // Stops at 18000 frames, which is 3600 steps of five frames, or as soon as any
                // screen appears, since the level's end pops one up.
                for (int frame = 0; frame < 60 * 300 && !play.Screens.GetScreens().Any(); frame += 5)
                {
                    if (level == 0 && Field<bool>(Field<object>(play.Scene, "tLevel"), "showingTip"))
                        play.Aim(play.First);
                    foreach (Avatar alien in play.Aliens.Where(a => a != null && a.status == Status.Walk && !a.actionRunning()))
                    {
                        // Picks the lowest-numbered matching rule, or -1 when none matches. Rules
                        // with the default Left = false match only aliens that are not facing
                        // left. A Once rule is skipped after done records it.
                        int r = Enumerable.Range(0, rules.Length).FirstOrDefault(i =>
                            !(rules[i].Once && done.Contains(i)) &&
                            (alien.avatarOrientation == Avatar.AvatarOrientation.Left) == rules[i].Left &&
                            alien.position.X >= rules[i].From && alien.position.X <= rules[i].To &&
                            alien.position.Y >= rules[i].MinY && alien.position.Y <= rules[i].MaxY, -1);
                        // given.Add fails for a pair that already fired, so a wide non-Once rule
                        // such as level 6's 150–600 still gives each alien the action only once.
                        // The break limits the whole step to a single action.
                        if (r >= 0 && given.Add((alien, r)))
                        {
                            play.Give(alien, rules[r].Action);
                            done.Add(r);
                            break;
                        }
                    }
                    // A blocker left alone at the end is blown up, so the level can end.
                    Avatar[] alive = play.Aliens.Where(a => a != null).ToArray();
                    // Only acts once every alien has entered, meaning aliensInPlay equals
                    // numberOfAliens, so a blocker that is momentarily alone earlier in the level
                    // is left standing.
                    if (alive.Length == 1 && alive[0].status == Status.Block &&
                        Field<int>(play.Scene, "aliensInPlay") == Field<int>(play.Scene, "numberOfAliens"))
                        play.Give(alive[0], 2);
                    play.Frames(5);
                }
                Assert.True(play.Screens.GetScreens().Any(), "level " + level + " did not end");
                Assert.StartsWith("Level complete", Field<string>(play.Screens.GetScreens().Single(), "message"));
            }
        }
    }
}
