/*
 * Tests of the MissionManager script. Right Control starts and ends a mission in which hunters in
 * cars fight the player. Kills are counted on screen, and the target grows with new waves of
 * vehicles. Ending the mission or the player's death kills the hunters left. KillAllHunters kills
 * every living ped but the player in one Do, and Made counts vehicles of a model created in some
 * output.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GTA;
using Xunit;

namespace Tests
{
    public class MissionTests
    {
        static string KillAllHunters(Game game)
        {
            // World reads the current host, so this lists the peds of this game. Number 0 is the
            // player and is skipped.
            return game.Do(World.GetAllPeds().Where(p => p.isAlive && p.Number != 0).Select(p => "kill " + p.Number).ToArray());
        }

        static int Made(string output, string model)
        {
            return Regex.Matches(output, @"vehicle \d+ " + model + " made").Count;
        }

        [Fact]
        public void RightControlStartsAFightAgainstHuntersAndEndsIt()
        {
            using (var game = new Game("MissionManager"))
            {
                string start = game.Do("key RControlKey", "wait 1000", "world");
                Assert.Contains("Mission Started.\" shown", start);
                Assert.Contains("text \"Killed: 0 / 3\" shown", start);
                // Hunters 1, 3 and 5 each drive the next-numbered car and spawn about 10 m from
                // the origin.
                foreach (int hunter in new[] { 1, 3, 5 })
                {
                    Assert.Matches("ped " + hunter + @" M_Y_COP at .* blip mission health 1000 .* group Criminal .* carries Handgun_DesertEagle \(ammo 99999, clip 0\) driving vehicle " + (hunter + 1) + " task: fight against ped 0", start);
                    Assert.Contains("vehicle " + (hunter + 1) + " SULTANRS", start);
                    Assert.InRange(game.Entity(hunter).Position.Length(), 9.9f, 10.1f);
                }

                // The first kill raises the target to 5 and brings two SANCHEZ bikes, with hunters
                // 7 and 9.
                string kill = game.Do("kill 1", "wait 1000", "world");
                Assert.Matches(@"ped 1 M_Y_COP at .* velocity \(0, 0, 0\) health 0", kill);
                Assert.Equal(2, Made(kill, "SANCHEZ"));
                Assert.Contains("text \"Killed: 1 / 5\" shown", kill);

                string end = game.Do("key RControlKey", "wait 2000", "world");
                // Ending the mission kills the two hunters left from the start and the two that
                // came on bikes.
                foreach (int hunter in new[] { 3, 5, 7, 9 })
                {
                    Assert.Contains("ped " + hunter + " dies", end);
                    Assert.Matches("ped " + hunter + @" M_Y_COP at .* velocity \(0, 0, 0\) health 0", end);
                }
                Assert.DoesNotContain("Killed", end);
            }
        }

        [Fact]
        public void EachMilestoneWaveComesOnceARunEvenWhenHuntersDieTogether()
        {
            using (var game = new Game("MissionManager"))
            {
                string run = game.Do("key RControlKey", "wait 1000");
                // Three rounds of killing every hunter alive, then waiting a second, bring the
                // count to 21.
                for (int tick = 0; tick < 3; tick++) run += KillAllHunters(game) + game.Do("wait 1000");
                Assert.Contains("text \"Killed: 21 / ", run);
                // The 3 first SULTANRS plus 2 from one wave. Each milestone wave is made once,
                // even when several kills pass it in the same tick.
                Assert.Equal(3 + 2, Made(run, "SULTANRS"));
                Assert.Equal(2, Made(run, "INFERNUS"));
                Assert.Equal(3, Made(run, "PATRIOT"));
                Assert.Equal(1, Made(run, "ANNIHILATOR"));

                // Two presses end the run and start a new one. The count starts over at 9 after
                // two rounds, and the same first waves come again.
                string again = game.Do("key RControlKey", "key RControlKey", "wait 1000");
                for (int tick = 0; tick < 2; tick++) again += KillAllHunters(game) + game.Do("wait 1000");
                Assert.Contains("text \"Killed: 9 / ", again);
                Assert.Equal(3 + 2, Made(again, "SULTANRS"));
            }
        }

        [Fact]
        public void ThePlayersDeathEndsTheMission()
        {
            using (var game = new Game("MissionManager"))
            {
                // Kill 0 kills the player.
                string end = game.Do("key RControlKey", "wait 500", "kill 0", "wait 2000");
                foreach (int hunter in new[] { 1, 3, 5 }) Assert.Contains("ped " + hunter + " dies", end);
                Assert.DoesNotContain("Killed", end);
            }
        }
    }
}
