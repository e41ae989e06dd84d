// Stand-in for the game and its script host: the base class of every script, its events and its
// settings file. Each script's handlers run on a thread of its own, one thread at a time, so that
// Wait holds only the calling script while the game and the other scripts go on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GTA
{
    /// <summary>
    /// Imitates the game's script base class: the host calls the internal Raise methods, and each
    /// one passes its handler through Run to the script's own background thread, then blocks in
    /// Resume until the handler ends or calls Wait, so the go and yielded semaphores hand control
    /// back and forth; Stop releases a thread that is waiting so it can exit once the host is
    /// stopping. DrawText only records each call as a text line in Drawn, and settings are loaded
    /// from and saved back to an INI file.
    /// </summary>
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public delegate void GraphicsEventHandler(object sender, GraphicsEventArgs e);
    public delegate void ConsoleEventHandler(object sender, ConsoleEventArgs e);

    public class KeyEventArgs : EventArgs
    {
        internal KeyEventArgs(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; private set; }
    }

    public class ConsoleEventArgs : EventArgs
    {
    }

    public class GraphicsEventArgs : EventArgs
    {
        internal GraphicsEventArgs(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }
    }

    /// <summary>
    /// The frame's screen: what is drawn on it is what `world` shows as the last frame.
    /// </summary>
    public sealed class Graphics
    {
        internal readonly List<string> Drawn = new List<string>();

        public void DrawText(string text, float x, float y, Color color)
        {
            Drawn.Add(string.Format(CultureInfo.InvariantCulture, "\"{0}\" at ({1:0.##}, {2:0.##}) colour ({3}, {4}, {5})",
                text, x, y, color.R, color.G, color.B));
        }
    }

    public abstract class Script
    {
        sealed class Stopped : Exception
        {
        }

        internal readonly ScriptHost Host;
        readonly SemaphoreSlim go = new SemaphoreSlim(0), yielded = new SemaphoreSlim(0);
        readonly List<Tuple<Keys, bool, bool, bool, Action>> bindings = new List<Tuple<Keys, bool, bool, bool, Action>>();
        Thread thread;
        Action pending;
        /// <summary>
        /// True from the start of a handler until it ends, waits included.
        /// </summary>
        internal bool Busy;
        internal int WakeAt, LastTick;

        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event GraphicsEventHandler PerFrameDrawing;
        public event ConsoleEventHandler ConsoleCommand;

        protected Script()
        {
            Host = ScriptHost.Current;
            LastTick = Host.Time;
            Settings = new SettingsFile(Path.Combine(Path.Combine(Host.Folder, "scripts"), GetType().Name + ".ini"));
        }

        /// <summary>
        /// Milliseconds of game time between two ticks; 0 ticks every frame.
        /// </summary>
        public int Interval { get; set; }

        public SettingsFile Settings { get; private set; }

        public Player Player { get { return Host.Player; } }

        protected static bool Exists(Entity entity)
        {
            return Game.Exists(entity);
        }

        public bool isKeyPressed(Keys key)
        {
            return Host.Held.Contains(key);
        }

        public void BindKey(Keys key, bool shift, bool ctrl, bool alt, Action action)
        {
            bindings.Add(Tuple.Create(key, shift, ctrl, alt, action));
        }

        /// <summary>
        /// Holds this script for ms of game time; the game and the other scripts go on.
        /// </summary>
        public void Wait(int ms)
        {
            WakeAt = Host.Time + ms;
            yielded.Release();
            go.Wait();
            if (Host.Stopping) throw new Stopped();
        }

        internal void RaiseTick()
        {
            LastTick = Host.Time;
            if (Tick != null) Run(() => Tick(this, EventArgs.Empty));
        }

        internal void RaiseKeyDown(Keys key)
        {
            if (KeyDown == null && bindings.Count == 0) return;
            Run(() =>
            {
                if (KeyDown != null) KeyDown(this, new KeyEventArgs(key));
                foreach (var binding in bindings.ToArray())
                {
                    if (binding.Item1 == key && (!binding.Item2 || isKeyPressed(Keys.ShiftKey))
                        && (!binding.Item3 || isKeyPressed(Keys.ControlKey)) && (!binding.Item4 || isKeyPressed(Keys.Menu)))
                        binding.Item5();
                }
            });
        }

        internal void RaiseKeyUp(Keys key)
        {
            if (KeyUp != null) Run(() => KeyUp(this, new KeyEventArgs(key)));
        }

        internal void RaiseConsoleCommand()
        {
            if (ConsoleCommand != null) Run(() => ConsoleCommand(this, new ConsoleEventArgs()));
        }

        internal void RaisePerFrameDrawing(Graphics graphics)
        {
            if (PerFrameDrawing != null) Run(() => PerFrameDrawing(this, new GraphicsEventArgs(graphics)));
        }

        /// <summary>
        /// Runs a handler on the script's thread until it ends or waits.
        /// </summary>
        void Run(Action handler)
        {
            if (thread == null)
            {
                thread = new Thread(Loop) { IsBackground = true, Name = GetType().Name };
                thread.Start();
            }
            pending = handler;
            Busy = true;
            Resume();
        }

        internal void Resume()
        {
            go.Release();
            yielded.Wait();
        }

        void Loop()
        {
            while (true)
            {
                go.Wait();
                if (Host.Stopping) return;
                try
                {
                    pending();
                }
                catch (Stopped)
                {
                    return;
                }
                catch (Exception e)
                {
                    Host.Print("error in " + GetType().Name + ": " + e.GetType().Name + ": " + e.Message);
                }
                if (Host.Stopping) return;
                Busy = false;
                yielded.Release();
            }
        }

        internal void Stop()
        {
            if (thread == null) return;
            go.Release();
            thread.Join(2000);
        }
    }

    /// <summary>
    /// scripts/ClassName.ini: categories are INI sections, values are text, names are matched
    /// without regard to case. An absent or unreadable entry gives the default.
    /// </summary>
    public sealed class SettingsFile
    {
        sealed class Entry
        {
            internal string Category, Name, Value;
        }

        readonly List<Entry> entries = new List<Entry>();

        internal SettingsFile(string filename)
        {
            Filename = filename;
            if (!File.Exists(filename)) return;
            string category = "";
            foreach (string raw in File.ReadAllLines(filename))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) category = line.Substring(1, line.Length - 2);
                else if (equals > 0) SetValue(line.Substring(0, equals).Trim(), category, line.Substring(equals + 1).Trim());
            }
        }

        public string Filename { get; private set; }

        Entry Find(string name, string category)
        {
            return entries.Find(e => string.Equals(e.Category, category, StringComparison.OrdinalIgnoreCase)
                && string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public string GetValueString(string name, string category, string defaultValue)
        {
            Entry entry = Find(name, category);
            return entry == null ? defaultValue : entry.Value;
        }

        public Keys GetValueKey(string name, Keys defaultValue)
        {
            return GetValueKey(name, "", defaultValue);
        }

        public Keys GetValueKey(string name, string category, Keys defaultValue)
        {
            Keys key;
            return Enum.TryParse(GetValueString(name, category, null), true, out key) ? key : defaultValue;
        }

        public bool GetValueBool(string name, string category, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetValueString(name, category, null), out value) ? value : defaultValue;
        }

        public float GetValueFloat(string name, string category, float defaultValue)
        {
            float value;
            return float.TryParse(GetValueString(name, category, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void SetValue<T>(string name, string category, T value)
        {
            Entry entry = Find(name, category);
            if (entry == null) entries.Add(entry = new Entry { Category = category, Name = name });
            entry.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Save()
        {
            var lines = new List<string>();
            foreach (var section in entries.GroupBy(e => e.Category, StringComparer.OrdinalIgnoreCase).OrderBy(g => g.Key != ""))
            {
                if (section.Key != "") lines.Add("[" + section.Key + "]");
                lines.AddRange(section.Select(e => e.Name + "=" + e.Value));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Filename));
            File.WriteAllLines(Filename, lines);
        }
    }
}
