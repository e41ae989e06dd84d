// Stand-in for the game and its script host: the game's World and Game, over the stand-in's
// world (ScriptHost).
using System.Drawing;
using System.Linq;

namespace GTA
{
    public static class World
    {
        static ScriptHost Host { get { return ScriptHost.Current; } }

        public static Object[] GetAllObjects()
        {
            return Host.Entities.OfType<Object>().ToArray();
        }

        public static Ped[] GetAllPeds()
        {
            return Host.Entities.OfType<Ped>().ToArray();
        }

        public static Ped[] GetPeds(Vector3 position, float radius)
        {
            return GetAllPeds().Where(p => p.Position.DistanceTo(position) <= radius).ToArray();
        }

        public static Vehicle[] GetVehicles(Vector3 position, float radius)
        {
            return Host.Entities.OfType<Vehicle>().Where(v => v.Position.DistanceTo(position) <= radius).ToArray();
        }

        public static Ped CreatePed(Model model, Vector3 position)
        {
            return new Ped(model, position, true);
        }

        public static Ped CreatePed(Model model, Vector3 position, RelationshipGroup group)
        {
            Ped ped = new Ped(model, position, true);
            ped.Group = group;
            return ped;
        }

        public static Vehicle CreateVehicle(Model model, Vector3 position)
        {
            return new Vehicle(model, position, true);
        }

        public static Object CreateObject(Model model, Vector3 position)
        {
            return new Object(model, position, true);
        }

        /// <summary>
        /// The stand-in's ground is street everywhere: the nearest street point is the point on
        /// the ground below.
        /// </summary>
        public static Vector3 GetNextPositionOnStreet(Vector3 position)
        {
            return position.ToGround();
        }
    }

    public static class Game
    {
        public static Player LocalPlayer { get { return ScriptHost.Current.Player; } }

        /// <summary>
        /// Milliseconds of game time since the host started.
        /// </summary>
        public static int GameTime { get { return ScriptHost.Current.Time; } }

        /// <summary>
        /// A fixed 1920 by 1080 in this stub, whereas the game reports its actual screen
        /// resolution.
        /// </summary>
        public static Size Resolution { get { return new Size(1920, 1080); } }

        public static bool Exists(Entity entity)
        {
            return entity != null && entity.Exists();
        }

        public static void DisplayText(string text)
        {
            DisplayText(text, 1000);
        }

        public static void DisplayText(string text, int duration)
        {
            ScriptHost.Current.Show("display", text, duration);
        }
    }
}
