// Stand-in for the game and its script host: the world, the loop of frames, the scripts' loader
// and the console. It is a plain stand-in that lets the scripts run; it renders nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace GTA
{
    public sealed class ScriptHost : IDisposable
    {
        internal static ScriptHost Current;
        internal static readonly Random Random = new Random();

        internal readonly string Folder;
        readonly TextWriter output;
        internal readonly List<Script> Scripts = new List<Script>();
        internal readonly List<Entity> Entities = new List<Entity>();
        internal readonly List<Light> Lights = new List<Light>();
        internal readonly HashSet<Keys> Held = new HashSet<Keys>();
        internal readonly HashSet<int> Buttons = new HashSet<int>();
        readonly Dictionary<string, Tuple<string, int>> texts = new Dictionary<string, Tuple<string, int>>();
        internal List<string> LastFrame = new List<string>();
        internal readonly Player Player;
        internal int Time, NextNumber, NextSoundId = 1;
        internal bool Fading, Stopping;

        /// <summary>
        /// A game in the given folder: the player, ped 0, stands at (0, 0, 0).
        /// </summary>
        public ScriptHost(string folder, TextWriter output)
        {
            Folder = folder;
            this.output = output;
            Current = this;
            Player = new Player(new Ped(new Model("player"), new Vector3(), false));
        }

        internal void Print(string line)
        {
            output.WriteLine(Time + " " + line);
        }

        internal void Show(string channel, string text, int duration)
        {
            texts[channel] = Tuple.Create(text, Time + duration);
            Print("text \"" + text + "\" shown for " + duration + " ms");
        }

        /// <summary>
        /// Constructs every Script subclass in scripts/*.net.dll, or only the named classes.
        /// </summary>
        public void Load(params string[] classNames)
        {
            // Only compiled *.net.dll files are loaded in this stub; script source files in the
            // folder are not compiled as the real host would do.
            foreach (string file in Directory.GetFiles(Path.Combine(Folder, "scripts"), "*.net.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types.Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract
                    && (classNames.Length == 0 || classNames.Contains(t.Name))))
                {
                    try
                    {
                        Scripts.Add((Script)Activator.CreateInstance(type));
                        Print("script " + type.Name + " loaded");
                    }
                    catch (TargetInvocationException e)
                    {
                        Print("error in " + type.Name + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                    }
                }
            }
        }

        /// <summary>
        /// One frame of 10 ms: entities move, waits that are over go on, scripts tick, then
        /// PerFrameDrawing draws the frame's screen.
        /// </summary>
        void Frame()
        {
            // Every frame here is exactly 10 ms and moves entities by 0.01 s, whereas the game's
            // frames vary in length with its frame rate.
            Time += 10;
            foreach (Entity entity in Entities.ToArray()) entity.Move(0.01f);
            // After movement, peds in a vehicle are pinned to the vehicle's own position and
            // attached objects to their ped's position plus the offset, with the bone ignored, so
            // a passenger sits at the vehicle's centre rather than in a seat.
            foreach (Ped ped in Entities.OfType<Ped>().Where(p => p.CurrentVehicle != null)) ped.Position = ped.CurrentVehicle.Position;
            foreach (Object obj in Entities.OfType<Object>().Where(o => o.AttachedTo != null)) obj.Position = obj.AttachedTo.Position + obj.AttachedOffset;
            foreach (string channel in texts.Keys.ToArray())
            {
                if (texts[channel].Item2 <= Time) texts.Remove(channel);
            }
            foreach (Script script in Scripts)
            {
                if (script.Busy)
                {
                    if (script.WakeAt <= Time) script.Resume();
                }
                else if (Time - script.LastTick >= script.Interval) script.RaiseTick();
            }
            var graphics = new Graphics();
            foreach (Script script in Scripts.Where(s => !s.Busy)) script.RaisePerFrameDrawing(graphics);
            LastFrame = graphics.Drawn;
        }

        /// <summary>
        /// Runs the game for ms of game time, no faster than real time.
        /// </summary>
        void Run(int ms)
        {
            var clock = Stopwatch.StartNew();
            for (int frame = 1; frame <= ms / 10; frame++)
            {
                Frame();
                long ahead = frame * 10 - clock.ElapsedMilliseconds;
                if (ahead > 0) Thread.Sleep((int)ahead);
            }
        }

        void KeyDown(Keys key)
        {
            Held.Add(key);
            foreach (Script script in Scripts.Where(s => !s.Busy)) script.RaiseKeyDown(key);
        }

        void KeyUp(Keys key)
        {
            Held.Remove(key);
            foreach (Script script in Scripts.Where(s => !s.Busy)) script.RaiseKeyUp(key);
        }

        Entity Find(string number)
        {
            int n = int.Parse(number, CultureInfo.InvariantCulture);
            Entity entity = Entities.FirstOrDefault(e => e.Number == n);
            if (entity == null) throw new ArgumentException("no entity " + n);
            return entity;
        }

        static float F(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        static Model ParseModel(string name)
        {
            long hash;
            return long.TryParse(name, out hash) ? new Model(unchecked((int)hash)) : new Model(name);
        }

        /// <summary>
        /// Carries out one console line; false for quit. See README for the commands.
        /// </summary>
        public bool Command(string line)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            try
            {
                switch (w[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        Run(int.Parse(w[1], CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        KeyDown(ParseKey(w[1]));
                        KeyUp(ParseKey(w[1]));
                        break;
                    case "down":
                        KeyDown(ParseKey(w[1]));
                        break;
                    case "up":
                        KeyUp(ParseKey(w[1]));
                        break;
                    case "ped":
                        new Ped(ParseModel(w[1]), new Vector3(F(w[2]), F(w[3]), F(w[4])), false);
                        break;
                    case "vehicle":
                        new Vehicle(ParseModel(w[1]), new Vector3(F(w[2]), F(w[3]), F(w[4])), false);
                        break;
                    case "object":
                        new Object(ParseModel(w[1]), new Vector3(F(w[2]), F(w[3]), F(w[4])), false);
                        break;
                    case "move":
                        Find(w[1]).Velocity = new Vector3(F(w[2]), F(w[3]), F(w[4]));
                        break;
                    case "goto":
                        Player.Character.LeaveVehicle();
                        Player.Character.Position = new Vector3(F(w[1]), F(w[2]), F(w[3]));
                        Player.Character.Velocity = new Vector3();
                        break;
                    case "enter":
                        ((Ped)(w.Length > 2 ? Find(w[2]) : Player.Character)).WarpIntoVehicle((Vehicle)Find(w[1]), VehicleSeat.Driver);
                        break;
                    case "leave":
                        Player.Character.LeaveVehicle();
                        break;
                    case "weapon":
                        ((Ped)(w.Length > 2 ? Find(w[1]) : Player.Character)).Weapons.Select((Weapon)Enum.Parse(typeof(Weapon), w[w.Length - 1], true));
                        break;
                    case "kill":
                        ((Ped)Find(w[1])).Die();
                        break;
                    case "button":
                        if (w[2] == "on") Buttons.Add(int.Parse(w[1], CultureInfo.InvariantCulture));
                        else Buttons.Remove(int.Parse(w[1], CultureInfo.InvariantCulture));
                        break;
                    case "fade":
                        Fading = w[1] == "on";
                        break;
                    case "world":
                        PrintWorld();
                        break;
                    default:
                        foreach (Script script in Scripts.Where(s => !s.Busy)) script.RaiseConsoleCommand();
                        break;
                }
            }
            catch (Exception e)
            {
                Print("bad command \"" + line + "\": " + e.Message);
            }
            return true;
        }

        static Keys ParseKey(string name)
        {
            return (Keys)Enum.Parse(typeof(Keys), name, true);
        }

        void PrintWorld()
        {
            Print("world");
            foreach (Entity entity in Entities) output.WriteLine("  " + entity.Describe() + (entity == Player.Character ? " (player)" : ""));
            foreach (Light light in Lights) output.WriteLine("  light " + light);
            foreach (var text in texts.Values) output.WriteLine("  text \"" + text.Item1 + "\" until " + text.Item2);
            foreach (string drawn in LastFrame) output.WriteLine("  drawn " + drawn);
        }

        public void Dispose()
        {
            Stopping = true;
            foreach (Script script in Scripts) script.Stop();
        }
    }

    static class Program
    {
        /// <summary>
        /// Started in a game folder: loads the scripts, then reads console lines until quit.
        /// </summary>
        static int Main()
        {
            using (var host = new ScriptHost(Directory.GetCurrentDirectory(), Console.Out))
            {
                host.Load();
                string line;
                while ((line = Console.ReadLine()) != null && host.Command(line))
                {
                }
            }
            return 0;
        }
    }
}
