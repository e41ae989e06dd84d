// Stand-in for the game and its script host: the game's natives, reached through Function.Call.
// Each native that the scripts call does its part on the stand-in's world; any other name is
// printed as unknown and gives the default.
using System;
using System.Globalization;

namespace GTA.Native
{
    public sealed class Parameter
    {
        internal readonly object Value;

        Parameter(object value)
        {
            Value = value;
        }

        public Parameter(string value) : this((object)value) { }
        public Parameter(int value) : this((object)value) { }

        public static implicit operator Parameter(string value) { return new Parameter(value); }
        public static implicit operator Parameter(int value) { return new Parameter(value); }
        public static implicit operator Parameter(float value) { return new Parameter((object)value); }
        public static implicit operator Parameter(double value) { return new Parameter((object)value); }
        public static implicit operator Parameter(bool value) { return new Parameter((object)value); }
        public static implicit operator Parameter(Entity value) { return new Parameter((object)value); }
    }

    public static class Function
    {
        public static void Call(string name, params Parameter[] arguments)
        {
            Natives.Call(name, Array.ConvertAll(arguments, a => a.Value));
        }

        public static T Call<T>(string name, params Parameter[] arguments)
        {
            object result = Natives.Call(name, Array.ConvertAll(arguments, a => a.Value));
            return result == null ? default(T) : (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    static class Natives
    {
        static float F(object value)
        {
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        static int I(object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        static Vector3 V(object[] a, int first)
        {
            return new Vector3(F(a[first]), F(a[first + 1]), F(a[first + 2]));
        }

        internal static object Call(string name, object[] a)
        {
            ScriptHost host = ScriptHost.Current;
            switch (name)
            {
                case "GET_SOUND_ID":
                    return host.NextSoundId++;
                // No sound plays in this stub; only the start is printed.
                case "PLAY_SOUND_FROM_VEHICLE":
                    host.Print("sound " + a[0] + " " + a[1] + " started from " + a[2]);
                    return null;
                case "STOP_SOUND":
                    host.Print("sound " + a[0] + " stopped");
                    return null;
                // Only the button number in a[1] is read, so the pad in a[0] is ignored, and a
                // button counts as pressed while the console's button command has it on.
                case "IS_BUTTON_PRESSED":
                    return host.Buttons.Contains(I(a[1]));
                case "IS_FRONTEND_FADING":
                    return host.Fading;
                case "PRINT_STRING_WITH_LITERAL_STRING_NOW":
                    host.Show("print", (string)a[1], I(a[2]));
                    return null;
                case "REQUEST_ANIMS":
                    // Every animation set of the stand-in is loaded from the start.
                    return null;
                case "SET_CHAR_ANIM_SPEED":
                    var clip = ((Ped)a[0]).Animation.Find((string)a[1], (string)a[2]);
                    if (clip != null) clip.Speed = F(a[3]);
                    return null;
                case "ATTACH_OBJECT_TO_PED":
                    var attached = (Object)a[0];
                    attached.AttachedTo = (Ped)a[1];
                    attached.AttachedBone = I(a[2]);
                    attached.AttachedOffset = V(a, 3);
                    attached.Velocity = new Vector3();
                    return null;
                case "TRIGGER_PTFX_ON_PED_BONE":
                    host.Print("effect " + a[0] + " on " + a[1] + " bone " + a[8]);
                    return null;
                case "TRIGGER_PTFX":
                    host.Print("effect " + a[0] + " at " + V(a, 1));
                    return null;
                // The shot is only printed here, so nothing on its path takes damage as it would
                // in the game.
                case "FIRE_SINGLE_BULLET":
                    host.Print("bullet from " + V(a, 0) + " to " + V(a, 3) + " damage " + a[6]);
                    return null;
                case "FIRE_PED_WEAPON":
                    var shooter = (Ped)a[0];
                    WeaponSlot weapon = shooter.Weapons.Current;
                    if (weapon.AmmoInClip > 0) weapon.AmmoInClip--;
                    host.Print(shooter + " fires " + weapon.Type + " at " + V(a, 1));
                    return null;
                case "DAMAGE_CHAR":
                    ((Ped)a[0]).Health -= I(a[1]);
                    return null;
                case "SET_CHAR_AS_MISSION_CHAR":
                    ((Ped)a[0]).Mission = (bool)a[1];
                    return null;
                default:
                    host.Print("unknown native " + name);
                    return null;
            }
        }
    }
}
