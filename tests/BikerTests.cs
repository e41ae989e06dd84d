/*
 * Tests of the BikeRiders script, driven through key presses, waits and world dumps. They check
 * the settings file it writes and the bikers the hotkey brings. Entities are numbered in creation
 * order, so ped 1 rides vehicle 2 and ped 3 rides vehicle 4. The last test moves the bikes and the
 * player by hand to show when a rider gets a new drive task.
 */
using System.IO;
using GTA;
using Xunit;

namespace Tests
{
    public class BikerTests
    {
        [Fact]
        public void TheHotkeyBringsTwoBikersAndTakesThemAway()
        {
            using (var game = new Game("BikeRiders"))
            {
                // The default settings file, with newlines turned into bars so the whole file
                // compares as one line.
                Assert.Equal("[HotKeys]|Biker1 Skin=ig_Roman|Biker1 Vehicle=HELLFURY|Biker2 Skin=ig_Mallorie|Biker2 Vehicle=SANCHEZ|Bikers=I|",
                    game.Ini("BikeRiders").Replace("\n", "|"));
                string world = game.Do("key I", "wait 500", "world");
                Assert.Contains("text \"Biker Exist\" shown", world);
                Assert.Matches(@"ped 1 ig_Roman at .* blip proof to: bullets fire explosions collisions melee mission .* driving vehicle 2 task: drive to \(0, 0, 0\) at 70", world);
                Assert.Matches(@"vehicle 2 HELLFURY .* proof to: bullets fire explosions collisions melee mission .* undamageable not visibly damageable", world);
                Assert.Matches(@"ped 3 ig_Mallorie at .* blip .* driving vehicle 4 task: drive to \(0, 0, 0\) at 70", world);
                Assert.Contains("vehicle 4 SANCHEZ", world);

                // A second press of the hotkey removes the bikers, but not at once. Nothing is
                // deleted in the first 3000 ms and all four entities are gone within the next 1500
                // ms, so removal falls between 3 and 4.5 seconds after the press.
                Assert.Contains("text \"Biker Not Exist\" shown", game.Do("key I"));
                Assert.DoesNotContain("deleted", game.Do("wait 3000"));
                string gone = game.Do("wait 1500");
                foreach (string entity in new[] { "ped 1", "vehicle 2", "ped 3", "vehicle 4" })
                    Assert.Contains(entity + " deleted", gone);
            }
        }

        [Fact]
        public void EmptyOrMissingSettingsAreWrittenBackAndTheHotkeyIsRead()
        {
            using (var game = new Game("BikeRiders"))
            {
                // Biker1 Skin is empty and both vehicle lines are missing. After the restart,
                // defaults fill those gaps in the file while the given ig_Brucie skin and the K
                // hotkey are kept.
                File.WriteAllText(Path.Combine(game.Folder, "scripts", "BikeRiders.ini"), "[HotKeys]\nBiker1 Skin=\nBiker2 Skin=ig_Brucie\nBikers=K\n");
                game.Restart("BikeRiders");
                string ini = game.Ini("BikeRiders");
                Assert.Contains("Biker1 Skin=ig_Roman", ini);
                Assert.Contains("Biker2 Skin=ig_Brucie", ini);
                Assert.Contains("Biker2 Vehicle=SANCHEZ", ini);
                Assert.DoesNotContain("made", game.Do("key I", "wait 400"));
                Assert.Contains("ig_Brucie made", game.Do("key K", "wait 400"));
            }
        }

        [Fact]
        public void ARiderIsSentAgainOnlyBeyond7MetresAndPutBackOnItsBike()
        {
            using (var game = new Game("BikeRiders"))
            {
                game.Do("key I", "wait 400");
                // The bikes are put 50 m either side of the origin. Their riders sit on them, so
                // this moves the riders too.
                game.Entity(2).Position = new Vector3(0f, 50f, 0f);
                game.Entity(4).Position = new Vector3(0f, -50f, 0f);
                var rider1 = (Ped)game.Entity(1);
                var rider2 = (Ped)game.Entity(3);
                // The player at (100, 0, 0) is about 111.8 m from rider 1 at (0, 50, 0), which is
                // beyond 7 m, so rider 1 is sent to the player's new spot.
                game.Do("goto 100 0 0", "wait 20");
                Assert.Equal("drive to (100, 0, 0) at 70", rider1.TaskText);

                // At (0, 53, 0) the player is 3 m from rider 1, which keeps its old task. Rider 2,
                // at (0, -50, 0), is 103 m away and is sent again.
                game.Do("goto 0 53 0", "wait 20");
                Assert.Equal("drive to (100, 0, 0) at 70", rider1.TaskText);
                Assert.Equal("drive to (0, 53, 0) at 70", rider2.TaskText);

                // Taking rider 2 off its bike shows that one 20 ms tick puts it back on vehicle 4.
                rider2.Task.LeaveVehicle(rider2.CurrentVehicle, true);
                Assert.Null(rider2.CurrentVehicle);
                game.Do("wait 20");
                Assert.Same(game.Entity(4), rider2.CurrentVehicle);
            }
        }
    }
}
