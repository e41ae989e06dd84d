/*
 * Tests of the FlightTest script. It plays engine wav files through a SoundPlayer held in its
 * private field externalSound, and it starts a game sound from the helicopter being boarded.
 * Vehicles are created by model hash numbers. Sound reads which wav file the player is on, and the
 * tests follow it through boarding, power changes, leaving and fading.
 */
using System.Media;
using Xunit;

namespace Tests
{
    public class FlightTests
    {
        static string Sound(Game game)
        {
            string location = ((SoundPlayer)game.Field("FlightTest", "externalSound")).SoundLocation;
            // Keeps what follows the last backslash, so a location ending in flightTest\engine.wav
            // gives engine.wav. With no backslash, LastIndexOf gives -1 and the whole location is
            // returned.
            return location.Substring(location.LastIndexOf('\\') + 1);
        }

        [Fact]
        public void BoardingAHelicopterStartsItsEngineThenIdles()
        {
            using (var game = new Game("FlightTest"))
            {
                string boarding = game.Do("vehicle 184814686 3 0 0", "enter 1", "wait 50");
                Assert.Contains("sound 1 VEHICLES_HELICOPTER_COPTER_PHASE started from vehicle 1", boarding);
                Assert.Equal("engineStartup.wav", Sound(game));
                // Startup lasts past 1050 ms after boarding and has turned to idle by 1200 ms.
                game.Do("wait 1000");
                Assert.Equal("engineStartup.wav", Sound(game));
                game.Do("wait 150");
                Assert.Equal("engineIdle.wav", Sound(game));
                // Across the whole run, the helicopter game sound is started just once.
                Assert.Single(game.Output.Split('\n'), l => l.Contains("VEHICLES_HELICOPTER"));
            }
        }

        [Fact]
        public void MovingGivesLowPowerAndWOrButton7FullPower()
        {
            using (var game = new Game("FlightTest"))
            {
                // Vehicle 1 is set moving before it is boarded, so boarding goes straight to low
                // power without startup.
                game.Do("vehicle -326285654 3 0 0", "move 1 5 0 0", "enter 1", "wait 50");
                Assert.Equal("engineLow.wav", Sound(game));
                game.Do("down W", "wait 20");
                Assert.Equal("engine.wav", Sound(game));
                game.Do("key A", "wait 20");
                Assert.Equal("engineLow.wav", Sound(game));
                // Gamepad button 7 gives full power just as W does.
                game.Do("button 7 on", "wait 20");
                Assert.Equal("engine.wav", Sound(game));
                // A slower motion of 0.5 falls back to idle.
                game.Do("button 7 off", "move 1 0.5 0 0", "wait 20");
                Assert.Equal("engineIdle.wav", Sound(game));
                // Boarded while moving: stopping later plays no startup.
                game.Do("move 1 0 0 0", "wait 20");
                Assert.Equal("engineIdle.wav", Sound(game));
            }
        }

        [Fact]
        public void LeavingOrAnotherModelStopsTheEngine()
        {
            using (var game = new Game("FlightTest"))
            {
                game.Do("vehicle 184814686 3 0 0", "vehicle POLICE 20 0 0", "enter 1", "wait 1200");
                Assert.Equal("engineIdle.wav", Sound(game));
                // Leaving stops the game sound, and boarding again begins once more at startup.
                Assert.Contains("sound 1 stopped", game.Do("leave", "wait 20"));
                game.Do("enter 1", "wait 20");
                Assert.Equal("engineStartup.wav", Sound(game));
                // Entering the POLICE car, a model the script does not fly, stops the game sound
                // and starts nothing. The external player stays on idle.
                string other = game.Do("wait 1200", "enter 2", "wait 20");
                Assert.Equal("engineIdle.wav", Sound(game));
                Assert.Contains("sound 1 stopped", other);
                Assert.DoesNotContain("started", other);
                // Another helicopter model, vehicle 3, starts both sounds afresh.
                string next = game.Do("vehicle -326285654 8 0 0", "enter 3", "wait 20");
                Assert.Contains("sound 1 VEHICLES_HELICOPTER_COPTER_PHASE started from vehicle 3", next);
                Assert.Equal("engineStartup.wav", Sound(game));
            }
        }

        [Fact]
        public void FadingHoldsTheSoundUntilItEnds()
        {
            using (var game = new Game("FlightTest"))
            {
                // Fading is turned on while the helicopter moves. Idle is held until the fade
                // ends, and then low power plays.
                game.Do("vehicle 184814686 3 0 0", "enter 1", "wait 1200", "fade on", "move 1 5 0 0", "wait 50");
                Assert.Equal("engineIdle.wav", Sound(game));
                game.Do("fade off", "wait 20");
                Assert.Equal("engineLow.wav", Sound(game));
            }
        }
    }
}
