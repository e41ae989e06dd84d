/*
 * Wraps one enemy ped and its vehicle. Spawn creates both at one position, seats the ped as
 * driver, arms it and marks it on the map. Attack sets it fighting a target, and Remove kills it
 * if it is still present and hands both back to the game. Exists, IsDead and Remove all read the
 * ped, so Spawn must run before any of them.
 */
using GTA;

namespace Simple_Mission
{
    class HunterPedestrian
    {

        Ped HunterPed;
        Vehicle HunterVehicle;
        Model HunterPedModel, HunterVehicleModel;
        Blip HunterPedBlip;

        public bool Exists
        {
            get
            {
                return HunterPed.Exists();
            }
        }
        public bool IsDead
        {
            get
            {
                return !HunterPed.isAlive;
            }
        }
        /// <summary>
        /// The caller sets this once it has counted this hunter's death, so each death is acted on
        /// only once.
        /// </summary>
        public bool ActionTakenOnDeath { get; set; }
        


        public HunterPedestrian() : this(Model.BasicCopModel, new Model("SANCHEZ"))
        {
        }

        public HunterPedestrian(Model hunter, Model vehicle)
        {
            HunterPedModel = hunter;
            HunterVehicleModel = vehicle;
            ActionTakenOnDeath = false;
        }

        public void Spawn(Vector3 position)
        {
            HunterPed = World.CreatePed(HunterPedModel, position, RelationshipGroup.Criminal);
            HunterVehicle = World.CreateVehicle(HunterVehicleModel, position);
            HunterPed.Health = 1000;
            HunterPed.MaxHealth = 1000;
            HunterPed.Weapons.DesertEagle.Ammo = 99999;
            HunterPed.Accuracy = 100;
            HunterPed.WarpIntoVehicle(HunterVehicle, VehicleSeat.Driver);
            HunterPedBlip = HunterPed.AttachBlip();
        }

        public void Attack(Ped ped)
        {
            HunterPed.Task.FightAgainst(ped);
        }

        public void Remove()
        {
            if (Exists)
            {
                HunterPed.Die();
                // The blip is deleted only for a ped that still exists; a ped that is already gone
                // keeps its blip.
                HunterPedBlip.Delete();
            }
            HunterPed.NoLongerNeeded();
            HunterVehicle.NoLongerNeeded();
        }

        /// <summary>
        /// Compares only horizontal positions and ignores height.
        /// </summary>
        public float DistanceRelativeTo(Vector3 position)
        {
            return HunterPed.Position.DistanceTo2D(position);
        }
    }
}
