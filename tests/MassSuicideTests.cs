/*
 * Tests of the MassSuicide script. With the hold key held, the press key makes nearby peds leave
 * their vehicles and become mission peds holding a handgun with one round, and they play the
 * suicide animation. Past six tenths of that animation each ped fires, bleeds, dies and is
 * released, while the player is untouched. The settings file decides the keys and whether the hold
 * key is needed.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class MassSuicideTests
    {
        [Fact]
        public void EveryPedAroundShootsItselfPastSixTenthsOfTheAnimation()
        {
            using (var game = new Game("MassSuicide"))
            {
                // The default settings file, with newlines as bars. The hold key is needed by
                // default.
                Assert.Equal("[keys]|suicide_press_key=M|suicide_hold_key=RControlKey|use_suicide_hold_key=True|[other]|force_value=-5|",
                    game.Ini("MassSuicide").Replace("\n", "|"));
                // Ped 1 stands at 10 m and ped 2 at 20 m. Ped 4 sits in police car 3 at 30 m.
                game.Do("ped M_Y_COP 10 0 0", "ped M_Y_COP 20 0 0", "vehicle POLICE 30 0 0", "ped M_Y_COP 30 0 0", "enter 3 4");
                // The press key alone does nothing while the hold key is required.
                Assert.DoesNotContain("asuicide", game.Do("key M", "wait 200", "world"));

                // After 12 s the animation has reached 0.59 and no shot has been fired yet. The
                // next second takes it past 0.6.
                string before = game.Do("down RControlKey", "key M", "up RControlKey", "wait 12000", "world");
                Assert.DoesNotContain("fires", before);
                // Ammo 0 with clip 1 means a single round, already in the gun.
                Assert.Matches(@"ped 4 M_Y_COP .* mission .* holds Handgun_\w+ \(ammo 0, clip 1\), plays asuicide/suicide at 0.59", before);
                Assert.DoesNotContain("driving", before);

                string after = game.Do("wait 1000", "world");
                foreach (int ped in new[] { 1, 2, 4 })
                {
                    Assert.Matches("ped " + ped + @" fires Handgun_\w+ at .*\n.* effect blood_shotgun_entry at", after);
                    Assert.Contains("ped " + ped + " dies", after);
                    // Released: no longer a mission ped.
                    Assert.Matches("ped " + ped + @" M_Y_COP [^\n]*\) health 0 armour 0 dead ragdoll", after);
                }
                // The player keeps full health and is not part of the move.
                Assert.Contains("ped 0 player at (0, 0, 0) velocity (0, 0, 0) health 200 armour 0 holds", after);
            }
        }

        [Fact]
        public void ThePressKeyNeedsTheHoldKeyUnlessTheSettingsSayOtherwise()
        {
            using (var game = new Game("MassSuicide"))
            {
                game.Do("ped M_Y_COP 10 0 0");
                Assert.DoesNotContain("asuicide", game.Do("key M", "wait 100", "world"));
                Assert.Contains("asuicide", game.Do("down RControlKey", "key M", "up RControlKey", "wait 100", "world"));

                // The edited file lacks the hold key line and the other section. After the restart
                // it stays exactly as written, and use_suicide_hold_key=False lets N work alone.
                string edited = "[keys]\nsuicide_press_key=N\nuse_suicide_hold_key=False\n";
                File.WriteAllText(Path.Combine(game.Folder, "scripts", "MassSuicide.ini"), edited);
                game.Restart("MassSuicide");
                Assert.Equal(edited, game.Ini("MassSuicide"));
                game.Do("ped M_Y_COP -10 0 0");
                Assert.DoesNotContain("asuicide", game.Do("down RControlKey", "key M", "up RControlKey", "wait 100", "world"));
                Assert.Contains("asuicide", game.Do("key N", "wait 100", "world"));
            }
        }

        [Fact]
        public void APedInAVehicleLeavesItBeforeTheAnimation()
        {
            using (var game = new Game("MassSuicide"))
            {
                // After 100 ms the ped is out of the car but has not started the animation. The
                // next 100 ms starts it.
                string first = game.Do("vehicle POLICE 30 0 0", "ped M_Y_COP 30 0 0", "enter 1 2", "down RControlKey", "key M", "up RControlKey", "wait 100", "world");
                Assert.DoesNotContain("driving", first);
                Assert.DoesNotContain("asuicide", first);
                Assert.Contains("plays asuicide/suicide", game.Do("wait 100", "world"));
            }
        }
    }
}
