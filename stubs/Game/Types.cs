// Stand-in for the game and its script host: the game's value types, named as the scripts call
// them. Only the members that the scripts use are here.
using System;
using System.Drawing;
using System.Globalization;

namespace GTA
{
    /// <summary>
    /// A point or direction in metres. The ground is the plane z = 0.
    /// </summary>
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 WorldUp { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 WorldDown { get { return new Vector3(0f, 0f, -1f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public float DistanceTo(Vector3 position)
        {
            return (this - position).Length();
        }

        public float DistanceTo2D(Vector3 position)
        {
            return new Vector3(X - position.X, Y - position.Y, 0f).Length();
        }

        /// <summary>
        /// A point at the given distance from this one, in a random direction on the same height.
        /// </summary>
        public Vector3 Around(float distance)
        {
            double angle = ScriptHost.Random.NextDouble() * 2 * Math.PI;
            return new Vector3(X + (float)Math.Cos(angle) * distance, Y + (float)Math.Sin(angle) * distance, Z);
        }

        public Vector3 ToGround()
        {
            return new Vector3(X, Y, 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", X, Y, Z);
        }
    }

    /// <summary>
    /// A model made from its name or its hash. The hash of a name is the Jenkins one-at-a-time
    /// hash of the lower-case name.
    /// </summary>
    public struct Model
    {
        internal readonly string Name;
        readonly int hash;

        public Model(string name)
        {
            Name = name;
            uint h = 0;
            foreach (char c in name.ToLowerInvariant())
            {
                h += c;
                h += h << 10;
                h ^= h >> 6;
            }
            h += h << 3;
            h ^= h >> 11;
            h += h << 15;
            hash = unchecked((int)h);
        }

        public Model(int hash)
        {
            Name = null;
            this.hash = hash;
        }

        public int Hash { get { return hash; } }

        public static Model BasicCopModel { get { return new Model("M_Y_COP"); } }

        public static implicit operator Model(string name)
        {
            return new Model(name);
        }

        public override string ToString()
        {
            return Name ?? hash.ToString(CultureInfo.InvariantCulture);
        }
    }

    public enum Weapon
    {
        Unarmed,
        Melee_BaseballBat, Melee_PoolCue, Melee_Knife,
        Handgun_Glock, Handgun_DesertEagle,
        Shotgun_Basic, Shotgun_Baretta,
        SMG_Uzi, SMG_MP5,
        Rifle_AK47, Rifle_M4,
        SniperRifle_Basic, SniperRifle_M40A1,
        Heavy_RocketLauncher, Heavy_FlameThrower,
        Thrown_Grenade, Thrown_Molotov,
        Misc_Armor,
        Episodic_1, Episodic_2, Episodic_3, Episodic_4, Episodic_8, Episodic_9, Episodic_13, Episodic_15, Episodic_24
    }

    public enum Bone { Head }

    public enum RelationshipGroup { Criminal }

    public enum VehicleSeat { Driver }

    [Flags]
    public enum AnimationFlags { None = 0, Unknown01 = 1 }

    public sealed class AnimationSet
    {
        internal readonly string Name;

        public AnimationSet(string name)
        {
            Name = name;
        }
    }

    public sealed class Blip
    {
        readonly Entity owner;

        internal Blip(Entity owner)
        {
            this.owner = owner;
        }

        public void Delete()
        {
            if (owner.Blip == this) owner.Blip = null;
        }
    }

    /// <summary>
    /// A light in the world. Switching it on or off is printed; while on, `world` shows it.
    /// </summary>
    public sealed class Light
    {
        internal readonly Color Color;
        internal readonly float Range, Intensity;
        bool enabled;

        public Light(Color color, float range, float intensity)
        {
            Color = color;
            Range = range;
            Intensity = intensity;
        }

        public Vector3 Position { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value == enabled) return;
                enabled = value;
                ScriptHost host = ScriptHost.Current;
                if (enabled) host.Lights.Add(this);
                else host.Lights.Remove(this);
                host.Print("light " + (enabled ? "on " : "off ") + this);
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "at {0} colour ({1}, {2}, {3}) alpha {4} range {5} intensity {6}",
                Position, Color.R, Color.G, Color.B, Color.A, Range, Intensity);
        }
    }
}
