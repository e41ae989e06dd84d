/*
 * Spawns two riders on vehicles near the player when a configurable hotkey is pressed, keeps them
 * chasing the player, and removes them on the next press. The constructor loads the skins,
 * vehicles and key from the script settings, writing defaults back first. ActivateBikers flips
 * bikersOn and creates or releases p1, v1, p2 and v2, and both tick handlers act only while
 * bikersOn is true.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

public class BikeRiders : Script
{
	/// <summary>
	/// Prints sMsg on screen through a native call; time is the display duration, and every call
	/// here passes 3000.
	/// </summary>
	private void msg(string sMsg, int time)
	{
		Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", new Parameter[]
		{
			"STRING",
			sMsg,
			time,
			1
		});
	}

	public BikeRiders()
	{
		this.KeyDown += new GTA.KeyEventHandler(this.ActivateBikers);
		this.Tick += new EventHandler(this.Rider1_Tick);
		this.Tick += new EventHandler(this.Rider2_Tick);
		this.bikersOn = false;
		this.p1 = null;
		this.v1 = null;
		this.p2 = null;
		this.v2 = null;
		this.Biker1 = this.ReadIniString("Biker1 Skin", "HotKeys", "ig_Roman");
		this.BikerVehicle1 = this.ReadIniString("Biker1 Vehicle", "HotKeys", "HELLFURY");
		this.Biker2 = this.ReadIniString("Biker2 Skin", "HotKeys", "ig_Mallorie");
		this.BikerVehicle2 = this.ReadIniString("Biker2 Vehicle", "HotKeys", "SANCHEZ");
		base.Interval = 10;
		if (Settings.GetValueKey("Bikers", "HotKeys", Keys.KeyCode | Keys.Modifiers) == (Keys.KeyCode | Keys.Modifiers))
		{
			Settings.SetValue("Bikers", "HotKeys", Keys.I);
		}
		Settings.Save();
		this.BikersKey = (int)Settings.GetValueKey("Bikers", "HotKeys", Keys.I);
	}

	/// <summary>
	/// Writes def when the stored value is blank, so the read that follows returns def and the next
	/// Save records it.
	/// </summary>
	private string ReadIniString(string opt, string cat, string def)
	{
		if (Operators.CompareString(Settings.GetValueString(opt, cat, ""), "", false) == 0)
		{
			Settings.SetValue(opt, cat, def);
		}
		return Settings.GetValueString(opt, cat, def);
	}

	private void ActivateBikers(object sender, GTA.KeyEventArgs e)
	{
		if ((Keys)this.BikersKey == e.Key)
		{
			this.bikersOn = !this.bikersOn;
			if (this.bikersOn)
			{
				this.p1 = World.CreatePed(this.Biker1, Player.Character.Position.Around(50f));
				this.v1 = World.CreateVehicle(this.BikerVehicle1, Player.Character.Position.Around(50f));
				// Each Wait(100) pauses this script for 100 ms between creating, seating and
				// tasking the riders.
				Wait(100);
				this.p2 = World.CreatePed(this.Biker2, Player.Character.Position.Around(50f));
				this.v2 = World.CreateVehicle(this.BikerVehicle2, Player.Character.Position.Around(50f));
				Wait(100);
				this.p1.Task.WarpIntoVehicle(this.v1, VehicleSeat.Driver);
				this.p2.Task.WarpIntoVehicle(this.v2, VehicleSeat.Driver);
				Wait(100);
				this.p1.AttachBlip();
				this.p2.AttachBlip();
				// Around(0f) gives the player's position at this moment, so the target goes stale
				// as the player moves, and the tick handlers reissue it.
				this.p1.Task.DriveTo(Player.Character.Position.Around(0f), 70f, false, true);
				this.p2.Task.DriveTo(Player.Character.Position.Around(0f), 70f, false, true);
				this.msg("Biker Exist", 3000);
				this.p1.MakeProofTo(true, true, true, true, true);
				this.v1.MakeProofTo(true, true, true, true, true);
				this.v1.CanBeDamaged = false;
				this.v1.CanBeVisiblyDamaged = false;
				this.p2.MakeProofTo(true, true, true, true, true);
				this.v2.MakeProofTo(true, true, true, true, true);
				this.v2.CanBeDamaged = false;
				this.v2.CanBeVisiblyDamaged = false;
			}
			else
			{
				// bikersOn is already false here, so the ticks stop using the riders; they are
				// released to the game, then deleted after a 4000 ms pause.
				this.msg("Biker Not Exist", 3000);
				this.p1.NoLongerNeeded();
				this.v1.NoLongerNeeded();
				this.p2.NoLongerNeeded();
				this.v2.NoLongerNeeded();
				Wait(4000);
				this.p1.Delete();
				this.v1.Delete();
				this.p2.Delete();
				this.v2.Delete();
			}
		}
	}

	/// <summary>
	/// On each tick while on, if p1 is more than 7 units away (say 10), it gets a fresh drive to
	/// the player, while at 5 its current task is kept. If it is off its vehicle, it is warped
	/// back, and proofing is reapplied every tick.
	/// </summary>
	private void Rider1_Tick(object sender, EventArgs e)
	{
		if (this.bikersOn)
		{
			if (this.p1.Position.DistanceTo(Player.Character.Position) > 7f)
			{
				this.p1.Task.DriveTo(Player.Character.Position.Around(0f), 70f, false, true);
			}
			if (!Exists(this.p1.CurrentVehicle))
			{
				this.p1.Task.WarpIntoVehicle(this.v1, VehicleSeat.Driver);
			}
			this.p1.MakeProofTo(true, true, true, true, true);
			this.v1.MakeProofTo(true, true, true, true, true);
			this.v1.CanBeDamaged = false;
			this.v1.CanBeVisiblyDamaged = false;
		}
	}

	/// <summary>
	/// Same steps as Rider1_Tick, applied to p2 and v2.
	/// </summary>
	private void Rider2_Tick(object sender, EventArgs e)
	{
		if (this.bikersOn)
		{
			if (this.p2.Position.DistanceTo(Player.Character.Position) > 7f)
			{
				this.p2.Task.DriveTo(Player.Character.Position.Around(0f), 70f, false, true);
			}
			if (!Exists(this.p2.CurrentVehicle))
			{
				this.p2.Task.WarpIntoVehicle(this.v2, VehicleSeat.Driver);
			}
			this.p2.MakeProofTo(true, true, true, true, true);
			this.v2.MakeProofTo(true, true, true, true, true);
			this.v2.CanBeDamaged = false;
			this.v2.CanBeVisiblyDamaged = false;
		}
	}

    bool bikersOn;

    Ped p1;

    Vehicle v1;

    Ped p2;

    Vehicle v2;

    int BikersKey;

    Model Biker1;

    Model BikerVehicle1;

    Model Biker2;

    Model BikerVehicle2;
}
