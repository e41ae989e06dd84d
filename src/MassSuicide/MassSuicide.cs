/*
 * Makes every living non-player ped within 500 units of the player play a scripted suicide
 * animation and die when a configured key is pressed. The key handler only collects peds into a
 * shared list. The 100 ms tick then drives each listed ped through its stages: leaving a vehicle,
 * starting the animation with a random handgun, then firing at its head, ragdolling, pushing and
 * damaging it before dropping it from the list. Settings get defaults written on first run and are
 * read once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;
using GTA.Native;

namespace MassSuicide
{
    public class MassSuicide : Script
    {
        private Keys pressKey;
        private Keys holdKey;
        /// <summary>
        /// When true, pressKey only acts while holdKey is held down.
        /// </summary>
        private bool useHoldKey;
        /// <summary>
        /// X component of the relative force applied to the ragdolled ped; the default is -5.
        /// </summary>
        private float forceValue;

        private AnimationSet animSet = new AnimationSet("asuicide");
        private string animName = "suicide";
        private string ptfxName = "blood_shotgun_entry";

        private Random random = new Random();
        /// <summary>
        /// KeyDown adds peds to this list and Tick removes them, so a ped stays listed across ticks
        /// until its sequence finishes or it is gone or dead.
        /// </summary>
        private List<Ped> suicideVictims = new List<Ped>();

        /// <summary>
        /// Values are cast to AnimationFlags. 1280 contains the 256 bit of UpperBodyOnly plus 1024.
        /// </summary>
        private enum cAnimationFlags
        {
            None = 0,
            DontComeBackToInitialPosition = 1,
            ReturnToInitialPosition = 8,
            Loop = 16,
            FreezePedAtLastAnimPosition = 32,
            ResetToStandingIdle = 64,
            UpperBodyOnly = 256,
            NoSound = 512,
            UpperBodyOnlyAndAbilityToWalk = 1280,
        }

        public MassSuicide()
        {
            // Defaults are written only when no settings file exists. The reads below repeat the
            // same defaults in case single keys are missing.
            if (!System.IO.File.Exists(Settings.Filename))
            {
                Settings.SetValue("suicide_press_key", "keys", Keys.M);
                Settings.SetValue("suicide_hold_key", "keys", Keys.RControlKey);
                Settings.SetValue("use_suicide_hold_key", "keys", true);
                Settings.SetValue("force_value", "other", -5f);
                Settings.Save();
            }

            pressKey = Settings.GetValueKey("suicide_press_key", "keys", Keys.M);
            holdKey = Settings.GetValueKey("suicide_hold_key", "keys", Keys.RControlKey);
            useHoldKey = Settings.GetValueBool("use_suicide_hold_key", "keys", true);
            forceValue = Settings.GetValueFloat("force_value", "other", -5f);

            KeyDown += MassSuicide_KeyDown;

            Interval = 100;
            Tick += MassSuicide_Tick;
        }

        private void MassSuicide_Tick(object sender, EventArgs e)
        {
            if (suicideVictims != null && suicideVictims.Count > 0)
            {
                // Loops over a copy because Remove is called inside the loop, and changing the
                // list while enumerating it would throw.
                foreach (Ped p in suicideVictims.ToArray())
                {
                    try
                    {
                        if (Game.Exists(p) && p.Health > 0)
                        {
                            // A ped in a vehicle is only told to leave it this tick and is retried
                            // on later ticks until it is on foot.
                            if (p.isInVehicle())
                            {
                                p.Task.LeaveVehicle(p.CurrentVehicle, true);
                                continue;
                            }

                            // Setup runs whenever the animation is not playing, so a ped whose
                            // animation was cut off is set up again on a later tick.
                            if (!p.Animation.isPlaying(animSet, animName))
                            {
                                Weapon w;
                                // Next(0, 2) returns 0 or 1, so each handgun is picked half the
                                // time.
                                if (random.Next(0, 2) == 1)
                                {
                                    w = Weapon.Handgun_Glock;
                                }
                                else
                                {
                                    w = Weapon.Handgun_DesertEagle;
                                }

                                SET_CHAR_AS_MISSION_CHAR(p, true);
                                p.BlockGestures = true;
                                p.BlockPermanentEvents = true;
                                p.BlockWeaponSwitching = true;
                                p.Task.ClearAllImmediately();
                                p.Weapons.Select(w);

                                // Gives the ped at least one round so the head shot below has
                                // ammunition.
                                if (p.Weapons.Current.AmmoInClip <= 0)
                                {
                                    p.Weapons.Current.AmmoInClip = 1;
                                }

                                p.Animation.Play(animSet, animName, 8.0f, (AnimationFlags)cAnimationFlags.UpperBodyOnlyAndAbilityToWalk);
                            }

                            if (p.Animation.isPlaying(animSet, animName))
                            {
                                // A just-started animation lands here too. Until its time reaches
                                // 0.6 the ped is skipped and checked again next tick.
                                if (p.Animation.GetCurrentAnimationTime(animSet, animName) < 0.6f)
                                {
                                    continue;
                                }

                                Vector3 pos = p.GetBonePosition(Bone.Head);
                                Function.Call("FIRE_PED_WEAPON", p, pos.X, pos.Y, pos.Z);
                                Function.Call("TRIGGER_PTFX", ptfxName, pos.X, pos.Y, pos.Z, 0f, 0f, 0f, 2f);

                                p.PreventRagdoll = false;
                                p.ForceRagdoll(2000, false);
                                // These waits pause the whole tick, so the remaining victims in
                                // this pass are delayed too.
                                this.Wait(20);
                                p.ApplyForceRelative(new Vector3(forceValue, 0.0f, -0.5f), new Vector3(0.0f, 2.0f, 0.0f));
                                this.Wait(20);
                                Function.Call("DAMAGE_CHAR", p, 200, 2);
                                // The mission flag is cleared only if the damage killed the ped,
                                // but the ped leaves the list either way.
                                if (p.Health <= 0) SET_CHAR_AS_MISSION_CHAR(p, false);
                                suicideVictims.Remove(p);
                            }
                        }
                        else
                        {
                            suicideVictims.Remove(p);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The ped stays listed after an error, so it is tried again on the next
                        // tick.
                        Game.DisplayText("Mass Suicide: Error: " + ex.ToString(), 3000);
                    }
                }
            }
        }

        private void MassSuicide_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // && binds tighter than ||, so this returns when the hold key is required but not
            // held, or when the key is not pressKey.
            if (useHoldKey && !isKeyPressed(holdKey) || e.Key != pressKey)
            {
                return;
            }

            Ped[] peds = World.GetPeds(Player.Character.Position, 500.0f);
            if (peds == null || peds.Length <= 0)
            {
                return;
            }

            foreach (Ped p in peds)
            {
                try
                {
                    // The Contains check keeps a ped from being listed twice, and peds already
                    // animating are skipped.
                    if (Game.Exists(p) && p.Health > 0 && p != Player.Character && !p.Animation.isPlaying(animSet, animName) && !suicideVictims.Contains(p))
                    {
                        suicideVictims.Add(p);
                    }
                }
                catch (Exception ex)
                {
                    Game.DisplayText("Mass Suicide: Error: " + ex.ToString(), 3000);
                }
            }
        }

        /// <summary>
        /// Passes the ped and flag straight to the native of the same name.
        /// </summary>
        private void SET_CHAR_AS_MISSION_CHAR(Ped ped, bool missionChar)
        {
            Function.Call("SET_CHAR_AS_MISSION_CHAR", ped, missionChar);
        }
    }
}
