/*
 * Tests of the PoliceMenu script. A toggle key, F1 unless PoliceMenu.ini sets TOGGLE_MENU_KEY,
 * shows twelve rows drawn as text. NumPad2 moves the selection down and NumPad8 moves it up. The
 * selected row is drawn red, and Enter runs it. Drawn picks the drawn-text lines out of a world
 * dump.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class PoliceMenuTests
    {
        static string[] Drawn(string world)
        {
            // The world dump indents drawn text by two spaces.
            return world.Split('\n').Where(l => l.StartsWith("  drawn ")).ToArray();
        }

        [Fact]
        public void F1ShowsTheMenuAndEnterRunsTheSelectedRow()
        {
            using (var game = new Game("PoliceMenu"))
            {
                string[] rows = Drawn(game.Do("key F1", "wait 20", "world"));
                Assert.Equal(12, rows.Length);
                // Rows start at 10% of the stub's 1920 by 1080 screen, (192, 108), and step 21.6
                // down. Row 11 is at 108 + 11 × 21.6 = 345.6.
                Assert.Equal("  drawn \"Spawn Police Car\" at (192, 108) colour (255, 0, 0)", rows[0]);
                Assert.Equal("  drawn \"Spawn Noose\" at (192, 129.6) colour (255, 255, 255)", rows[1]);
                Assert.Equal("  drawn \"Credits\" at (192, 345.6) colour (255, 255, 255)", rows[11]);

                // Two moves down select the third row, which spawns the FBI car.
                string spawn = game.Do("key NumPad2", "key NumPad2", "key Enter");
                Match made = Regex.Match(spawn, @"vehicle 1 FBI made at \((-?[\d.]+), (-?[\d.]+), 0\)");
                Assert.True(made.Success, spawn);
                // The car is made about 10 m from the player at the origin.
                Assert.InRange(new GTA.Vector3(float.Parse(made.Groups[1].Value), float.Parse(made.Groups[2].Value), 0f).Length(), 9.9f, 10.1f);
                Assert.Contains("text \"FBI Spawned\" shown for 3000 ms", spawn);
            }
        }

        [Fact]
        public void EachRowDoesItsPart()
        {
            using (var game = new Game("PoliceMenu"))
            {
                // The expected output of each row, in menu order. Null marks the two rows that
                // print nothing on foot.
                string[] parts =
                {
                    "POLICE made", "NOOSE made", "FBI made", "NSTOCKADE made", "POLPATRIOT made", "PREDATOR made",
                    "ped 0 model changed to M_Y_STROOPER", "ped 0 model changed to M_Y_COP", null, null, "\"Player Healed!\"", "\"Mod By Sample Studio\" shown for 20000 ms"
                };
                game.Do("key F1");
                foreach (string part in parts)
                {
                    // Enter runs the selected row and NumPad2 moves to the next, so the loop walks
                    // all twelve rows and ends just below the last.
                    string done = game.Do("key Enter", "key NumPad2");
                    // On foot, Repair and Wash do nothing.
                    if (part == null) Assert.Equal("", done); else Assert.Contains(part, done);
                }
                // The healing row sets health and armour to 1000.
                Assert.Contains("health 1000 armour 1000", game.Do("world"));

                // The new car is vehicle 7 after the six spawned by the menu. Three moves up from
                // below the last row select row 9, the wash row.
                game.Do("vehicle POLICE 3 0 0", "enter 7", "key NumPad8", "key NumPad8", "key NumPad8");
                Assert.Contains("\"Vehicle Washed!\"", game.Do("key Enter"));
                // Washing leaves dirt at 0.
                Assert.Contains("vehicle 7 POLICE at (3, 0, 0) velocity (0, 0, 0) health 1000 dirt 0", game.Do("world"));
                // One move up, row 8, repairs.
                Assert.Contains("\"Vehicle Repaired!\"", game.Do("key NumPad8", "key Enter"));
            }
        }

        [Fact]
        public void TheSelectionMovesAndOutsideTheRowsDoesNothing()
        {
            using (var game = new Game("PoliceMenu"))
            {
                // Down, down, up leaves only row 1 red.
                string[] rows = Drawn(game.Do("key F1", "key NumPad2", "key NumPad2", "key NumPad8", "wait 20", "world"));
                Assert.Equal(new[] { 1 }, Enumerable.Range(0, 12).Where(i => rows[i].EndsWith("(255, 0, 0)")));

                // Two more moves up pass above the first row, so no row is red and Enter makes
                // nothing.
                rows = Drawn(game.Do("key NumPad8", "key NumPad8", "wait 20", "world"));
                Assert.DoesNotContain(rows, r => r.EndsWith("(255, 0, 0)"));
                Assert.DoesNotContain("made", game.Do("key Enter", "wait 20"));
            }
        }

        [Fact]
        public void TheToggleKeyFromTheSettingsFileAttachesAndDetachesTheMenu()
        {
            using (var game = new Game("PoliceMenu"))
            {
                File.WriteAllText(Path.Combine(game.Folder, "scripts", "PoliceMenu.ini"), "TOGGLE_MENU_KEY=F2\n");
                game.Restart("PoliceMenu");
                // With F2 set, F1 no longer opens the menu.
                Assert.Empty(Drawn(game.Do("key F1", "wait 20", "world")));
                Assert.Equal(12, Drawn(game.Do("key F1", "key F2", "wait 20", "world")).Length);

                // F2 closes the menu, and the keys pressed while it is closed spawn nothing.
                string closed = game.Do("key F2", "key NumPad2", "key Enter", "wait 20", "world");
                Assert.Empty(Drawn(closed));
                Assert.DoesNotContain("made", closed);
                // On reopening, the first row is selected again despite the NumPad2 pressed while
                // closed.
                Assert.Contains("  drawn \"Spawn Police Car\" at (192, 108) colour (255, 0, 0)", game.Do("key F2", "wait 20", "world"));
            }
        }
    }
}
