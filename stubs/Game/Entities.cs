// Stand-in for the game and its script host: the peds, vehicles and objects of the world, and
// what the scripts call on them. State is kept on the entity and shown by the console's `world`.
using System.Collections.Generic;
using System.Linq;

namespace GTA
{
    /// <summary>
    /// A ped, vehicle or object. Each gets the next number of the world; it lives until deleted.
    /// </summary>
    public abstract class Entity
    {
        internal readonly ScriptHost Host;
        internal readonly int Number;
        internal Model model;
        internal bool Deleted;
        /// <summary>
        /// Made by a script, or marked by SET_CHAR_AS_MISSION_CHAR; NoLongerNeeded releases it.
        /// </summary>
        internal bool Mission;
        internal Blip Blip;
        internal string Proofs;

        internal Entity(Model model, Vector3 position, bool mission)
        {
            Host = ScriptHost.Current;
            Number = Host.NextNumber++;
            this.model = model;
            Position = position;
            Mission = mission;
            Host.Entities.Add(this);
            if (Number > 0) Host.Print(this + " " + model + " made at " + position);
        }

        public Model Model { get { return model; } }
        public Vector3 Position { get; internal set; }
        public Vector3 Velocity { get; set; }

        /// <summary>
        /// Here an entity exists until Delete is called on it, while the game can also remove
        /// entities on its own, which never happens in this stub.
        /// </summary>
        public bool Exists()
        {
            return !Deleted;
        }

        public void Delete()
        {
            if (Deleted) return;
            Deleted = true;
            Host.Entities.Remove(this);
            Host.Print(this + " deleted");
        }

        public void NoLongerNeeded()
        {
            Mission = false;
        }

        public Blip AttachBlip()
        {
            return Blip = new Blip(this);
        }

        public void MakeProofTo(bool bullets, bool fire, bool explosions, bool collisions, bool melee)
        {
            var names = new List<string>();
            if (bullets) names.Add("bullets");
            if (fire) names.Add("fire");
            if (explosions) names.Add("explosions");
            if (collisions) names.Add("collisions");
            if (melee) names.Add("melee");
            Proofs = string.Join(" ", names);
        }

        /// <summary>
        /// One frame: the position follows the velocity; above the ground the entity falls at
        /// 9.8 m/s2 and stops falling on it.
        /// </summary>
        internal virtual void Move(float seconds)
        {
            Vector3 velocity = Velocity;
            if (Position.Z > 0f || velocity.Z > 0f) velocity.Z -= 9.8f * seconds;
            Vector3 position = Position + velocity * seconds;
            if (position.Z <= 0f)
            {
                position.Z = 0f;
                if (velocity.Z < 0f) velocity.Z = 0f;
            }
            Position = position;
            Velocity = velocity;
        }

        internal virtual string Describe()
        {
            return this + " " + model + " at " + Position + " velocity " + Velocity
                + (Blip != null ? " blip" : "") + (Proofs != null ? " proof to: " + Proofs : "") + (Mission ? " mission" : "");
        }
    }

    public sealed class Ped : Entity
    {
        int health = 200;
        int ragdollUntil;
        internal string TaskText;
        internal RelationshipGroup? Group;

        internal Ped(Model model, Vector3 position, bool mission) : base(model, position, mission)
        {
            Weapons = new WeaponCollection();
            Task = new TaskCollection(this);
            Animation = new AnimationCollection();
            MaxHealth = 200;
        }

        public int Health
        {
            get { return health; }
            set
            {
                bool wasAlive = health > 0;
                health = value;
                if (wasAlive && health <= 0) Host.Print(this + " dies");
            }
        }

        public int MaxHealth { get; set; }
        public int Armor { get; set; }
        public int Accuracy { get; set; }
        public bool BlockGestures { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool BlockWeaponSwitching { get; set; }
        public bool PreventRagdoll { get; set; }

        public bool isDead { get { return health <= 0; } }
        public bool isAlive { get { return !isDead; } }

        public WeaponCollection Weapons { get; private set; }
        public TaskCollection Task { get; private set; }
        public AnimationCollection Animation { get; private set; }

        public Vehicle CurrentVehicle { get; internal set; }

        public bool isInVehicle()
        {
            return CurrentVehicle != null;
        }

        /// <summary>
        /// Peds of the stand-in always face north (+y).
        /// </summary>
        public Vector3 Direction { get { return new Vector3(0f, 1f, 0f); } }

        public bool isRagdoll { get { return Host.Time < ragdollUntil; } }

        /// <summary>
        /// The stand-in's peds are on their feet again as soon as a ragdoll ends.
        /// </summary>
        public bool isGettingUp { get { return false; } }

        public bool isTouching(Object obj)
        {
            // In this stub, touching means being within 1 m of the object's position, and an
            // object attached to this ped never counts; the game tests actual contact between the
            // two bodies.
            return obj.Exists() && obj.AttachedTo != this && Position.DistanceTo(obj.Position) <= 1f;
        }

        public void ApplyForce(Vector3 force)
        {
            Velocity += force;
        }

        /// <summary>
        /// Relative to the ped's heading, which is always north, so the force acts as given.
        /// </summary>
        public void ApplyForceRelative(Vector3 force, Vector3 offset)
        {
            Velocity += force;
        }

        /// <summary>
        /// The second argument is ignored, and in this stub the ragdoll only marks a span of time:
        /// the ped does not fall or move differently while it lasts, as it would in the game.
        /// </summary>
        public void ForceRagdoll(int duration, bool unknown)
        {
            if (!PreventRagdoll) ragdollUntil = Host.Time + duration;
        }

        /// <summary>
        /// Every bone gives the same point, 0.7 m above the ped's position, in this stub; the game
        /// gives the bone's own place on the body.
        /// </summary>
        public Vector3 GetBonePosition(Bone bone)
        {
            return Position + new Vector3(0f, 0f, 0.7f);
        }

        /// <summary>
        /// The seat argument is ignored in this stub, and the ped is put at the vehicle's position
        /// with no check of who else is in it; the game seats the ped in the seat it is given.
        /// </summary>
        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            CurrentVehicle = vehicle;
            Position = vehicle.Position;
        }

        internal void LeaveVehicle()
        {
            if (CurrentVehicle == null) return;
            Position = CurrentVehicle.Position + new Vector3(-2f, 0f, 0f);
            CurrentVehicle = null;
        }

        public void Die()
        {
            Health = 0;
        }

        internal override void Move(float seconds)
        {
            if (CurrentVehicle != null && CurrentVehicle.Deleted) CurrentVehicle = null;
            if (CurrentVehicle == null) base.Move(seconds);
            Animation.Run(seconds);
        }

        internal override string Describe()
        {
            return base.Describe() + " health " + health + " armour " + Armor + (isDead ? " dead" : "")
                + (isRagdoll ? " ragdoll" : "") + (Group != null ? " group " + Group : "") + Weapons.Describe()
                + (CurrentVehicle != null ? " driving " + CurrentVehicle : "") + (TaskText != null ? " task: " + TaskText : "")
                + Animation.Describe();
        }

        public override string ToString()
        {
            return "ped " + Number;
        }
    }

    public sealed class Vehicle : Entity
    {
        internal int Health = 1000;
        internal float Dirt = 5f;

        internal Vehicle(Model model, Vector3 position, bool mission) : base(model, position, mission)
        {
            CanBeDamaged = true;
            CanBeVisiblyDamaged = true;
        }

        public float Speed { get { return Velocity.Length(); } }
        public bool CanBeDamaged { get; set; }
        public bool CanBeVisiblyDamaged { get; set; }

        public void Repair()
        {
            Health = 1000;
        }

        public void Wash()
        {
            Dirt = 0f;
        }

        internal override string Describe()
        {
            return base.Describe() + " health " + Health + " dirt " + Dirt
                + (CanBeDamaged ? "" : " undamageable") + (CanBeVisiblyDamaged ? "" : " not visibly damageable");
        }

        public override string ToString()
        {
            return "vehicle " + Number;
        }
    }

    public sealed class Object : Entity
    {
        internal Ped AttachedTo;
        internal int AttachedBone;
        internal Vector3 AttachedOffset;

        internal Object(Model model, Vector3 position, bool mission) : base(model, position, mission)
        {
        }

        public void Detach()
        {
            AttachedTo = null;
        }

        internal override void Move(float seconds)
        {
            if (AttachedTo != null && AttachedTo.Deleted) AttachedTo = null;
            if (AttachedTo == null) base.Move(seconds);
        }

        internal override string Describe()
        {
            return base.Describe() + (AttachedTo != null ? " attached to " + AttachedTo + " bone " + AttachedBone : "");
        }

        public override string ToString()
        {
            return "object " + Number;
        }
    }

    public sealed class Player
    {
        internal Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; private set; }

        public Model Model
        {
            get { return Character.model; }
            set
            {
                Character.model = value;
                Character.Host.Print(Character + " model changed to " + value);
            }
        }
    }

    /// <summary>
    /// What a ped carries and holds. Selecting a weapon gives it to the ped.
    /// </summary>
    public sealed class WeaponCollection
    {
        readonly Dictionary<Weapon, WeaponSlot> slots = new Dictionary<Weapon, WeaponSlot>();

        public Weapon CurrentType { get; private set; }
        public WeaponSlot Current { get { return this[CurrentType]; } }
        public WeaponSlot DesertEagle { get { return this[Weapon.Handgun_DesertEagle]; } }

        public void Select(Weapon weapon)
        {
            CurrentType = weapon;
            this[weapon].Carried = true;
        }

        internal WeaponSlot this[Weapon weapon]
        {
            get
            {
                WeaponSlot slot;
                if (!slots.TryGetValue(weapon, out slot)) slots[weapon] = slot = new WeaponSlot(weapon);
                return slot;
            }
        }

        internal string Describe()
        {
            return " holds " + Current + string.Concat(slots.Values.Where(s => s.Carried && s.Type != CurrentType).Select(s => ", carries " + s));
        }
    }

    public sealed class WeaponSlot
    {
        internal readonly Weapon Type;
        internal bool Carried;
        int ammo;

        internal WeaponSlot(Weapon type)
        {
            Type = type;
        }

        public int Ammo
        {
            get { return ammo; }
            set
            {
                ammo = value;
                Carried = true;
            }
        }

        public int AmmoInClip { get; set; }

        public static bool operator ==(WeaponSlot slot, Weapon weapon) { return slot.Type == weapon; }
        public static bool operator !=(WeaponSlot slot, Weapon weapon) { return slot.Type != weapon; }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return (int)Type; }

        public override string ToString()
        {
            return Type + (Type == Weapon.Unarmed ? "" : " (ammo " + ammo + ", clip " + AmmoInClip + ")");
        }
    }

    /// <summary>
    /// The ped's task is kept and shown; the stand-in does not carry it out, but for the vehicle
    /// warps and exits, which happen at once.
    /// </summary>
    public sealed class TaskCollection
    {
        readonly Ped ped;

        internal TaskCollection(Ped ped)
        {
            this.ped = ped;
        }

        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            ped.WarpIntoVehicle(vehicle, seat);
        }

        public void LeaveVehicle(Vehicle vehicle, bool closeDoor)
        {
            if (ped.CurrentVehicle == vehicle) ped.LeaveVehicle();
        }

        public void DriveTo(Vector3 position, float speed, bool obeyTrafficLaws, bool allowToDriveRoads)
        {
            ped.TaskText = "drive to " + position + " at " + speed;
        }

        public void FightAgainst(Ped target)
        {
            ped.TaskText = "fight against " + target;
        }

        public void ClearAll()
        {
            ped.TaskText = null;
            ped.Animation.Playing.Clear();
        }

        /// <summary>
        /// This does the same as ClearAll here; in the game the immediate form also breaks off what
        /// the ped is doing at once.
        /// </summary>
        public void ClearAllImmediately()
        {
            ClearAll();
        }
    }

    /// <summary>
    /// Animations a ped plays: several at once, each 20 s long at speed 1.
    /// </summary>
    public sealed class AnimationCollection
    {
        internal sealed class Clip
        {
            internal string Set, Name;
            internal float Share, Speed = 1f;
        }

        internal readonly List<Clip> Playing = new List<Clip>();

        internal Clip Find(string set, string name)
        {
            return Playing.Find(p => p.Set == set && p.Name == name);
        }

        public bool isPlaying(AnimationSet set, string name)
        {
            return Find(set.Name, name) != null;
        }

        /// <summary>
        /// Blend and flags are ignored in this stub: the clip starts from its beginning at once,
        /// and playing a clip that is already running restarts it.
        /// </summary>
        public void Play(AnimationSet set, string name, float blend, AnimationFlags flags)
        {
            Playing.Remove(Find(set.Name, name));
            Playing.Add(new Clip { Set = set.Name, Name = name });
        }

        /// <summary>
        /// The share of the animation's length that has run, 0 to 1.
        /// </summary>
        public float GetCurrentAnimationTime(AnimationSet set, string name)
        {
            Clip playing = Find(set.Name, name);
            return playing == null ? 0f : playing.Share;
        }

        internal void Run(float seconds)
        {
            foreach (Clip playing in Playing) playing.Share += seconds * playing.Speed / 20f;
            Playing.RemoveAll(p => p.Share >= 1f);
        }

        internal string Describe()
        {
            return string.Concat(Playing.Select(p => string.Format(System.Globalization.CultureInfo.InvariantCulture,
                ", plays {0}/{1} at {2:0.00} speed {3}", p.Set, p.Name, p.Share, p.Speed)));
        }
    }
}
