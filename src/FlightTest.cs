/*
 * Plays engine WAV files from the scripts folder through a SoundPlayer, alongside an in-game
 * vehicle sound, while the player is in a vehicle of either of two model hashes. OnTick runs every
 * 10 ms and picks the startup, full, idle or low sound from throttle input and speed.
 * PlayEngineSound and PlayStartupSound reload the player only when currentSound changes. Leaving
 * the vehicle, or switching to another model, stops both sounds. During a front-end fade,
 * CheckGamePaused stops playback and afterwards restarts the current file as a loop.
 */
using GTA;
using GTA.Native;

using System;
using System.Media;


public class FlightTest : Script
{
	/// <summary>
	/// Handle from GET_SOUND_ID, reused for every play and stop of the in-game vehicle sound.
	/// </summary>
	int soundID;
	SoundPlayer externalSound;
	Vehicle lastVehicle;
	bool isPlaying;
	/// <summary>
	/// Name of the file now loaded in externalSound, or empty when nothing is playing, so a file is
	/// only reloaded when the requested name differs.
	/// </summary>
	string currentSound;
	private bool engineStarted;
	private int engineStartupDuration;

	public FlightTest()
	{
		KeyDown += new KeyEventHandler(keyDown);
		KeyUp += new KeyEventHandler(keyUp);
		
		lastVehicle = null;
		isPlaying = false;
		currentSound = "";
		
		engineStarted = false;
		engineStartupDuration = 1100; // milliseconds
		
		Interval = 10;
		Tick += OnTick;
		
		soundID = Function.Call<int>("GET_SOUND_ID");
		externalSound = new SoundPlayer();
		
		externalSound.SoundLocation = @".\scripts\flightTest\engineIdle.wav";
		externalSound.Load();
	}
	
	private bool gamePaused = false;
	private bool wDown = false;

	private void OnTick(object sender, EventArgs e)
	{
		Ped player = Player.Character;
		if (player == null || !player.Exists()) return;


		CheckGamePaused();

		// While a fade lasts the tick does nothing else, so sounds stay stopped and the engine
		// state is left as it was.
		if (gamePaused) return;


		if (player.isInVehicle())
		{
			Vehicle veh = player.CurrentVehicle;
			if (veh != null && veh.Exists())
			{
				if ((veh.Model.Hash == 184814686) || (veh.Model.Hash == -326285654))
				{
					if (isPlaying == false)
					{
						Function.Call("PLAY_SOUND_FROM_VEHICLE", soundID, "VEHICLES_HELICOPTER_COPTER_PHASE", Player.Character.CurrentVehicle);
						isPlaying = true;
					}
					// Startup plays only when the vehicle is nearly still. PlayStartupSound sets
					// engineStarted, so the next tick reaches the looping sounds. Entering a
					// vehicle already moving at 0.5 or faster skips startup.
					if (!engineStarted && veh.Speed < 0.5)
					{
						PlayStartupSound();
					}
					else
					{
						if (Function.Call<bool>("IS_BUTTON_PRESSED", 0, 7) || wDown)
							PlayEngineSound("engine.wav");
						else
						{
							// With no throttle, a speed of 0.8 gives idle and 1.0 or more gives
							// low.
							if (veh.Speed < 1.0)
								PlayEngineSound("engineIdle.wav");
							else
							{
								PlayEngineSound("engineLow.wav");
							}
						}
						lastVehicle = veh;
						engineStarted = true;
					}
				}
				else
				{
					StopEngineSound();
					lastVehicle = null;
					
					engineStarted = false;
				}
			}
		}
		else
		{
			StopEngineSound();
			lastVehicle = null;
			
			engineStarted = false;
		}
	}

    private void PlayStartupSound()
    {
        if (currentSound != "engineStartup.wav")
        {
            externalSound.Stop();
            externalSound.SoundLocation = @".\scripts\flightTest\engineStartup.wav";
            externalSound.Load();
            externalSound.Play();
            currentSound = "engineStartup.wav";
            
            engineStarted = true;
            // Suspends this script for 1100 ms so the startup clip plays before the next tick can
            // swap in a loop.
            Wait(engineStartupDuration);
        }
    }
    
    private void PlayEngineSound(string soundFile)
    {
        if (currentSound != soundFile)
        {
            externalSound.Stop();
            externalSound.SoundLocation = @".\scripts\flightTest\" + soundFile;
            externalSound.Load();
            externalSound.PlayLooping();
            currentSound = soundFile;
        }
    }
    
    private void StopEngineSound()
    {
        if (currentSound != "")
        {
            externalSound.Stop();
            currentSound = "";
        }
        if (isPlaying)
        {
            Function.Call("STOP_SOUND", soundID);
            isPlaying = false;
        }
    }

	void CheckGamePaused()
	{
		bool isFading = Function.Call<bool>("IS_FRONTEND_FADING");

		if (isFading && !gamePaused)
		{
			// game paused
			externalSound.Stop();
			gamePaused = true;
		}
		else if (!isFading && gamePaused)
		{
			gamePaused = false;
			if (currentSound != "")
			{
				externalSound.SoundLocation = @".\scripts\flightTest\" + currentSound;
				externalSound.Load();
				externalSound.PlayLooping();
			}
		}
	}

    public void keyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == System.Windows.Forms.Keys.W)
            wDown = true;
        else
        {
            // Any key other than W also clears wDown.
            wDown = false;
        }
    }

    public void keyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == System.Windows.Forms.Keys.W)
            wDown = false;
    }

    /// <summary>
    /// Prints smsg on screen at once, passing duracao straight to the native as its duration.
    /// </summary>
    private void msg(string smsg, int duracao)
	{
		Function.Call(
				"PRINT_STRING_WITH_LITERAL_STRING_NOW",
				"STRING", smsg, duracao, 1
					 );
	}
}
