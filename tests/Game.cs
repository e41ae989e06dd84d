using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GTA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game stand-in started in a fresh game folder holding the built scripts, driven by
    /// console lines as a user would drive it.
    /// </summary>
    sealed class Game : IDisposable
    {
        /// <summary>
        /// A Guid in "N" format gives 32 hex digits, so each Game gets its own folder.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        ScriptHost host;

        public Game(params string[] scripts)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(Folder, "scripts", "flightTest"));
            File.Copy(Path.Combine(bin, "Scripts.net.dll"), Path.Combine(Folder, "scripts", "Scripts.net.dll"));
            foreach (string wav in Directory.GetFiles(Path.Combine(bin, "flightTest")))
                File.Copy(wav, Path.Combine(Folder, "scripts", "flightTest", Path.GetFileName(wav)));
            // Relative paths in the scripts now resolve inside this game folder.
            Directory.SetCurrentDirectory(Folder);
            Restart(scripts);
        }

        /// <summary>
        /// A new start of the game in the same folder.
        /// </summary>
        public void Restart(params string[] scripts)
        {
            // The old host is disposed before a new one loads the scripts against the same folder
            // and output.
            if (host != null) host.Dispose();
            host = new ScriptHost(Folder, output);
            host.Load(scripts);
        }

        public string Output { get { return output.ToString(); } }

        /// <summary>
        /// Runs console lines; returns what they printed.
        /// </summary>
        public string Do(params string[] lines)
        {
            // Marks where the output stood, so only text from these lines is returned.
            int start = output.GetStringBuilder().Length;
            foreach (string line in lines) host.Command(line);
            return output.ToString().Substring(start);
        }

        public string Ini(string script)
        {
            return File.ReadAllText(Path.Combine(Folder, "scripts", script + ".ini"));
        }

        public Script Script(string name)
        {
            // Single throws unless exactly one loaded script has the given class name.
            return host.Scripts.Single(s => s.GetType().Name == name);
        }

        public object Field(string script, string field)
        {
            Script s = Script(script);
            // Only non-public instance fields are searched. An unknown name gives null from
            // GetField, which then fails on GetValue.
            return s.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s);
        }

        public Entity Entity(int number)
        {
            return host.Entities.Single(e => e.Number == number);
        }

        public void Dispose()
        {
            host.Dispose();
            // Leaves the folder first so it is not the current directory while being deleted.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(Folder, true);
        }
    }
}
