/*
 * Tests of the DmC script. Holding the hotkey with a Glock, Desert Eagle or Uzi creates that
 * weapon as an object attached to the player and lifts the player into the rainstorm animation.
 * While the key is held it fires volleys of bullets at peds below. Releasing the key deletes the
 * object and lands the player with the land animation. The settings file gives the hotkey and the
 * pause between volleys. Entity numbers follow creation order, with the player as ped 0.
 */
using System.IO;
using System.Text.RegularExpressions;
using GTA.Native;
using Xunit;

namespace Tests
{
    public class DmCTests
    {
        [Fact]
        public void TheRainstormMoveFiresOnPedsBelowAndLands()
        {
            using (var game = new Game("DmC"))
            {
                string ini = game.Ini("DmC");
                // Each setting in the default file is preceded by a bracketed line describing it.
                Assert.Contains("[shoot speed, the lower the number, the faster shoot speed (default is 150)]\nshoot speed=150\n", ini);
                Assert.Contains("[rainstorm's hotkey (default is middle mouse 'MButton')]\nhotkey=MButton\n", ini);

                // A cop at (2, 0, 0) becomes entity 1 and a target below the move. The Glock
                // object is then entity 2.
                string start = game.Do("ped M_Y_COP 2 0 0", "weapon Handgun_Glock", "down MButton", "wait 1300", "world");
                Assert.Matches(@"object 2 w_glock at .* attached to ped 0 bone 1219", start);
                // After 1300 ms the player has been lifted to a height between 2 and 10.
                Assert.Matches(@"ped 0 player at \(0, 0, [2-9]\.\d+\) .*, plays DmC/rainstorm", start);

                string move = game.Do("wait 4000", "up MButton", "world");
                int bullets = Regex.Matches(move, "bullet from").Count;
                Assert.True(bullets > 6);
                // Exactly one bullet in three starts at (2, 0, 2), two metres above the cop. For
                // example, 9 bullets need 3 from that point.
                Assert.Equal(bullets, 3 * Regex.Matches(move, @"bullet from \(2, 0, 2\)").Count);
                Assert.Contains("effect muz_pistol_large on ped 0 bone 1232", move);
                Assert.Contains("object 2 deleted", move);
                // Landing on open ground plays break_ceramic. The last test shows it is absent
                // when the landing is on a vehicle or object.
                Assert.Contains("effect break_ceramic on ped 0 bone 0", move);
                Assert.Matches(@"ped 0 player at \(0, 0, 0(\.\d+)?\) .*, plays DmC/land", move);

                Assert.Contains("ped 0 model changed to ig_french_tom", game.Do("key I"));
            }
        }

        [Fact]
        public void OnlyTheGlockDesertEagleAndUziStartTheMoveWhileTheHotkeyIsHeld()
        {
            using (var game = new Game("DmC"))
            {
                // Unarmed and the M4 make no weapon object even with the hotkey pressed.
                Assert.DoesNotContain("made", game.Do("weapon Unarmed", "down MButton", "wait 100", "weapon Rifle_M4", "down MButton", "wait 100"));
                Assert.DoesNotContain("rainstorm", game.Do("world"));
                Assert.Contains("w_eagle made", game.Do("weapon Handgun_DesertEagle", "down MButton", "wait 1300"));
                // MButton is still held from the line before, so switching to the Uzi starts the
                // move again.
                Assert.Contains("w_uzi made", game.Do("weapon SMG_Uzi", "key A", "wait 1300"));
                Assert.DoesNotContain("made", game.Do("up MButton", "key A", "wait 20"));
            }
        }

        [Fact]
        public void VolleysAreAtLeastTheShootSpeedFromTheSettingsFileApart()
        {
            using (var game = new Game("DmC"))
            {
                File.WriteAllText(Path.Combine(game.Folder, "scripts", "DmC.ini"),
                    "[shoot speed, the lower the number, the faster shoot speed (default is 150)]\nshoot speed=1000\n");
                game.Restart("DmC");
                // The stopwatch measures real time. The upper bound allows one bullet per whole
                // elapsed second plus one, so 3.7 s allows at most 4.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                string move = game.Do("weapon Handgun_Glock", "down MButton", "wait 3500");
                // The shoot speed is timed by the clock, which a slow machine lets run ahead of game time.
                Assert.InRange(Regex.Matches(move, "bullet from").Count, 1, (int)(clock.ElapsedMilliseconds / 1000) + 1);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ANearbyVehicleOrATouchedObjectLandsTheMoveAboveTheGround(bool vehicle)
        {
            using (var game = new Game("DmC"))
            {
                if (vehicle) game.Do("vehicle POLICE 1 0 0");
                else
                {
                    // The bin is attached to the cop at (3, 0, 0) with offset (-3, 0, 1.5). It
                    // therefore hangs at about (0, 0, 1.5), right above the player.
                    game.Do("ped M_Y_COP 3 0 0", "object cj_bin 3 0 0");
                    Function.Call("ATTACH_OBJECT_TO_PED", game.Entity(2), game.Entity(1), 0, -3f, 0f, 1.5f, 0f, 0f, 0f, 0);
                }
                string move = game.Do("weapon Handgun_Glock", "down MButton", "wait 4200", "world");
                Assert.Matches(@"w_glock made .*\n(.*\n)*.* object \d deleted", move);
                // The player lands at a height of 1.5 to 1.9, on the vehicle or the bin, instead
                // of on the ground.
                Assert.Matches(@"ped 0 player at \(0, 0, 1\.[5-9]\d*\) .*, plays DmC/land", move);
                Assert.DoesNotContain("break_ceramic", move);
            }
        }
    }
}
