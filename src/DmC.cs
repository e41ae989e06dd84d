/*
 * Adds a hotkey move for the player character. With a Glock, Desert Eagle or Uzi equipped, the
 * hotkey attaches that weapon's model, pushes the player up and plays "rainstorm" from the "DmC"
 * animation set. While that animation plays, each tick pulls the character down and switches to
 * "land" on contact with a vehicle, an object or the ground. At most once per shootspeed
 * milliseconds it also fires bullets downward near nearby peds, plus one random shot. The key
 * handler and the tick share the attached prop and the shot timer, and the constructor reads,
 * defaults and saves both settings.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

public class DmC : Script
{
    /// <summary>
    /// Minimum milliseconds between volleys, compared in rainstorm against the time elapsed since
    /// timerShootAgain.
    /// </summary>
    int shootspeed;
    Keys rainstormkey;
    /// <summary>
    /// Holds both "rainstorm" and "land", whose animations the constructor requests by the same
    /// "DmC" name.
    /// </summary>
    AnimationSet animSet;
    /// <summary>
    /// Time of the last volley; set at construction, so the first volley can fire once shootspeed
    /// ms have passed after the move starts.
    /// </summary>
    DateTime timerShootAgain;
    /// <summary>
    /// Weapon prop created by keyDown and removed once land plays; null until the first hotkey
    /// press.
    /// </summary>
    GTA.Object attachobject;

    public DmC()
    {
        base.PerFrameDrawing += new GraphicsEventHandler(GraphicsEventHandler);
        base.KeyDown += new GTA.KeyEventHandler(keyDown);
        // Both Tick handlers run every Interval, so the playback rates are reapplied on every
        // tick.
        base.Tick += (sender, e) => speedupanims();
        base.KeyUp += new GTA.KeyEventHandler(keyUp);
        base.Tick += new EventHandler(general_tick);
        base.ConsoleCommand += new ConsoleEventHandler(console_CMD);
        animSet = new AnimationSet("DmC");
        timerShootAgain = Microsoft.VisualBasic.DateAndTime.Now;
        attachobject = null;

        // With a 10 ms interval, the rainstorm checks can run up to about 100 times a second.
        base.Interval = 10;

        // A binary compare against "" detects a missing or blank entry, and only then is 150
        // stored.
        if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Settings.GetValueString("shoot speed", "shoot speed, the lower the number, the faster shoot speed (default is 150)", ""), "", false) == 0)
        {
            base.Settings.SetValue("shoot speed", "shoot speed, the lower the number, the faster shoot speed (default is 150)", 150);
        }
        // Read after the empty check, so an empty or missing entry yields the 150 written back; a
        // non-numeric value makes ToInteger throw.
        shootspeed = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(base.Settings.GetValueString("shoot speed", "shoot speed, the lower the number, the faster shoot speed (default is 150)", Microsoft.VisualBasic.CompilerServices.Conversions.ToString(150)));

        // Read before the empty check, so a missing entry still yields MButton through the default
        // argument; the check below only persists that default.
        rainstormkey = base.Settings.GetValueKey("hotkey", "rainstorm's hotkey (default is middle mouse 'MButton')", Keys.MButton);
        if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Settings.GetValueString("hotkey", "rainstorm's hotkey (default is middle mouse 'MButton')", ""), "", false) == 0)
        {
            base.Settings.SetValue("hotkey", "rainstorm's hotkey (default is middle mouse 'MButton')", Keys.MButton);
        }

        // Writes any defaults stored above back to the settings file.
        base.Settings.Save();
        // Loads the DmC animations so the Play calls in keyDown and rainstorm can find them.
        Function.Call("REQUEST_ANIMS", "DmC");
    }

    private void general_tick(object sender, EventArgs e)
    {
        rainstorm();
    }

    private void speedupanims()
    {
        // Affects only the player: rainstorm plays at 2.5 times and land at 2 times normal speed.
        Function.Call("SET_CHAR_ANIM_SPEED", Player.Character, "DmC", "rainstorm", 2.5);
        Function.Call("SET_CHAR_ANIM_SPEED", Player.Character, "DmC", "land", 2.0);
    }

    private void rainstorm()
    {
        // All the logic below runs only while rainstorm plays.
        if (Player.Character.Animation.isPlaying(animSet, "rainstorm"))
        {
            // Distance down to the ground point beneath the character; standing at Z=10 over
            // ground at Z=6 gives 4.
            double heightAboveGround = Player.Character.Position.DistanceTo(Player.Character.Position.ToGround());
            // heightAboveGround is a double from a float distance, so it almost never equals exactly
            // 4 and this branch runs nearly every tick.
            if (heightAboveGround != 4)
            {
                Player.Character.Velocity = GTA.Vector3.WorldDown * 4f;
                Player.Character.Velocity = GTA.Vector3.WorldUp * -1f;
            }

            // Any vehicle within 2.5 units starts the land animation.
            Vehicle[] vehs = World.GetVehicles(Player.Character.Position, 2.5f);
            for (int i = 0; i < vehs.Length; i++)
            {
                GTA.Vehicle veh = vehs[i];                
                if (Exists(veh)) Player.Character.Animation.Play(animSet, "land", 8f, AnimationFlags.Unknown01);
            }

            // Scans every object in the world each tick and plays land on any object the character
            // touches.
            GTA.Object[] objs = World.GetAllObjects();
            for (int i = 0; i < objs.Length; i++)
            {
                GTA.Object obj = objs[i];                
                if (Player.Character.isTouching(obj)) Player.Character.Animation.Play(animSet, "land", 8f, AnimationFlags.Unknown01);
            }

            // Once land is playing, the prop from keyDown is released, detached and deleted.
            if (Player.Character.Animation.isPlaying(animSet, "land"))
            {
                if (attachobject.Exists())
                {
                    attachobject.NoLongerNeeded();                    
                    attachobject.Detach();
                    attachobject.Delete();
                }
            }

            // Below 1 unit of height, land is forced; if land was already playing, a break effect
            // is shown on the player at scale 1.5.
            if (heightAboveGround < 1)
            {
                if (Player.Character.Animation.isPlaying(animSet, "land"))
                {
                    Function.Call("TRIGGER_PTFX_ON_PED_BONE", "break_ceramic", Player.Character, 0, 0, 0, 0, 0, 0, 0, 1.5);
                }
                Player.Character.Animation.Play(animSet, "land", 8f, AnimationFlags.Unknown01);
            }

            TimeSpan ts = Microsoft.VisualBasic.DateAndTime.Now.Subtract(timerShootAgain);

            // With shootspeed 150, a tick 160 ms after the last volley fires and resets the timer,
            // while one at 140 ms does nothing.
            if (ts.TotalMilliseconds > shootspeed)
            {
                timerShootAgain = Microsoft.VisualBasic.DateAndTime.Now;

                // Each ped within 6 units other than the player gets two shots per volley.
                Ped[] peds = World.GetPeds(Player.Character.Position, 6f);
                // One Random for the whole volley; new ones made in the same tick would share a
                // time-based seed and give every ped the same offset.
                var rand = new System.Random();
                for (int i = 0; i < peds.Length; i++)
                {
                    GTA.Ped ped = peds[i];
                    if (Exists(ped) & ped != Player.Character)
                    {
                        // WorldDown * -2 points 2 units up, so the shot starts above the ped and
                        // ends 98 units below it, with its Z shifted by Next(-10, 15), which is
                        // -10 to 14.
                        var R_handvec_a = ped.Position + GTA.Vector3.WorldDown * -2;
                        var R_handvec_b = R_handvec_a + GTA.Vector3.WorldDown * 100;
                        R_handvec_b.Z = R_handvec_b.Z + rand.Next(-10, 15);

                        // The second shot starts 1 unit below the player and ends at a point from
                        // Around(200) near the spot 100 units under that start.
                        var L_handvec_a = Player.Character.Position + GTA.Vector3.WorldDown * 1;
                        var L_handvec_b = L_handvec_a + GTA.Vector3.WorldDown * 100;
                        L_handvec_b = L_handvec_b.Around(200);

                        // Each pair of shots is paired with two muzzle-flash effects on the
                        // player.
                        Function.Call("TRIGGER_PTFX_ON_PED_BONE", "muz_pistol_large", Player.Character, 0, 0, 0, 0, 0, 0, 1219, 2.0);
                        Function.Call("TRIGGER_PTFX_ON_PED_BONE", "muz_pistol_large", Player.Character, 0, 0, 0, 0, 0, 0, 1232, 2.0);
                        Function.Call("FIRE_SINGLE_BULLET", L_handvec_a.X, L_handvec_a.Y, L_handvec_a.Z, L_handvec_b.X, L_handvec_b.Y, L_handvec_b.Z, 35);
                        Function.Call("FIRE_SINGLE_BULLET", R_handvec_a.X, R_handvec_a.Y, R_handvec_a.Z, R_handvec_b.X, R_handvec_b.Y, R_handvec_b.Z, 35);
                    }
                }

                // This shot fires on every volley, even with no peds nearby; its end uses
                // Around(60) and a Z shift of -20 to 29.
                var L_handvec_a2 = Player.Character.Position + GTA.Vector3.WorldDown * 1;
                var L_handvec_b2 = L_handvec_a2 + GTA.Vector3.WorldDown * 100;
                L_handvec_b2 = L_handvec_b2.Around(60);
                var rand2 = new System.Random();
                L_handvec_b2.Z = L_handvec_b2.Z + rand2.Next(-20, 30);

                Function.Call("TRIGGER_PTFX_ON_PED_BONE", "muz_pistol_large", Player.Character, 0, 0, 0, 0, 0, 0, 1219, 2.0);
                Function.Call("TRIGGER_PTFX_ON_PED_BONE", "muz_pistol_large", Player.Character, 0, 0, 0, 0, 0, 0, 1232, 2.0);
                Function.Call("FIRE_SINGLE_BULLET", L_handvec_a2.X, L_handvec_a2.Y, L_handvec_a2.Z, L_handvec_b2.X, L_handvec_b2.Y, L_handvec_b2.Z, 35);
            }

            if (Player.Character.isDead)
            {
                Player.Character.Task.ClearAll();
                Player.Character.Animation.Play(animSet, "", 8f, AnimationFlags.None);
            }
        }
    }

    public void keyDown(object sender, GTA.KeyEventArgs e)
    {
        // Only these three weapons enable the move; the non-short-circuit | evaluates all three
        // comparisons.
        if (Player.Character.Weapons.Current == Weapon.Handgun_Glock | Player.Character.Weapons.Current == Weapon.Handgun_DesertEagle | Player.Character.Weapons.Current == Weapon.SMG_Uzi)
        {
            // Tests whether the hotkey is held rather than e.Key, so any key-down event while the
            // hotkey is held triggers the move.
            if (isKeyPressed(rainstormkey))
            {
                // A prop still attached from an earlier press is removed before the new one.
                if (Exists(attachobject))
                {
                    attachobject.Detach();
                    attachobject.Delete();
                }
                if (Player.Character.Weapons.Current == Weapon.Handgun_DesertEagle)
                {
                    // The Desert Eagle prop spawns at the player's position and the other two one
                    // Direction step ahead; all three attach with the same offset and rotation.
                    attachobject = World.CreateObject("w_eagle", Player.Character.Position);                    
                    // NoLongerNeeded is called, yet the reference is kept so rainstorm and a later
                    // press can delete the prop.
                    attachobject.NoLongerNeeded();
                    Function.Call("ATTACH_OBJECT_TO_PED", attachobject, Player.Character, 1219, 0.2, 0, 0, 90.0, 0, 0.0, 0);
                }
                else if (Player.Character.Weapons.Current == Weapon.Handgun_Glock)
                {
                    attachobject = World.CreateObject("w_glock", Player.Character.Position + Player.Character.Direction);
                    attachobject.NoLongerNeeded();
                    Function.Call("ATTACH_OBJECT_TO_PED", attachobject, Player.Character, 1219, 0.2, 0, 0, 90.0, 0, 0.0, 0);
                }
                else if (Player.Character.Weapons.Current == Weapon.SMG_Uzi)
                {
                    attachobject = World.CreateObject("w_uzi", Player.Character.Position + Player.Character.Direction);
                    attachobject.NoLongerNeeded();
                    Function.Call("ATTACH_OBJECT_TO_PED", attachobject, Player.Character, 1219, 0.2, 0, 0, 90.0, 0, 0.0, 0);
                }

                // Clears current tasks before launching; the upward force is skipped while
                // ragdolled or getting up, but the animation still plays.
                Player.Character.Task.ClearAll();
                if (!Player.Character.isRagdoll & !Player.Character.isGettingUp) Player.Character.ApplyForce(GTA.Vector3.WorldUp * 10f);
                Player.Character.Animation.Play(animSet, "rainstorm", 8f, AnimationFlags.Unknown01);
                // Pauses this script for 1200 ms after launching the move.
                Wait(1200);
            }
        }
    }

    public void keyUp(object sender, GTA.KeyEventArgs e)
    {
        if (e.Key == Keys.I) Player.Model = "ig_french_tom";
    }

    private void console_CMD(object sender, ConsoleEventArgs e)
    {
    }

    private void GraphicsEventHandler(object sender, GraphicsEventArgs e)
    {
    }

    /// <summary>
    /// Shows sMsg as on-screen text, passing time straight to the native print call.
    /// </summary>
    private void msg(string sMsg, int time)
    {
        Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", "STRING", sMsg, time, 1);
    }
}
