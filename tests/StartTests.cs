/*
 * Starts one Game and checks that its output reports seven named scripts as loaded, that three
 * scripts' ini text holds given settings, and that the world command lists the player ped.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SevenScriptsStartFromAFreshGameFolder()
        {
            // The using block disposes the game once the assertions finish, even when one of them
            // fails.
            using (var game = new Game())
            {
                foreach (string name in new[] { "PickupLogger", "FlightTest", "BikeRiders", "DmC", "PoliceMenu", "MissionManager", "MassSuicide" })
                    Assert.Contains("0 script " + name + " loaded", game.Output);
                Assert.Contains("Biker1 Skin=ig_Roman", game.Ini("BikeRiders"));
                Assert.Contains("shoot speed=150", game.Ini("DmC"));
                Assert.Contains("suicide_press_key=M", game.Ini("MassSuicide"));
                Assert.Contains("ped 0 player at (0, 0, 0)", game.Do("world"));
            }
        }
    }
}
