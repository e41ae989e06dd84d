/*
 * Runs a kill-count mission. Right Control starts it with three hunters or cancels it, which
 * removes every hunter and locks the levels again. Each tick cancels the mission if the player is
 * dead. Otherwise it counts hunters that are gone or dead, spawns reinforcements once for each
 * newly dead hunter and shows kills against hunters spawned. The key handler and the tick share
 * the hunter list, the started flag and the level table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using System.Windows.Forms;

namespace Simple_Mission
{
    public class MissionManager : Script
    {
        List<HunterPedestrian> Hunters;
        bool MissionStarted;
        Dictionary<int, bool> LevelsUnlocked; //use this to spawn particularly strong enemies.

        public MissionManager()
        {
            Hunters = new List<HunterPedestrian>();
            MissionStarted = false;
            LevelsUnlocked = new Dictionary<int, bool>();
            InitializeLevels();

            KeyDown += KeyDownHandler;
            Tick += GameTick;
            Interval = 1000;
        }

        void InitializeLevels()
        {
            LevelsUnlocked.Clear();
            // Adds keys 5, 10, 15 and 20, each locked; a level unlocks the first time the kill
            // total equals its key.
            for (int i = 5; i <= 20; i += 5)
                LevelsUnlocked.Add(i, false);
        }
        
        void KeyDownHandler(object sender, GTA.KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Keys.RControlKey:
                    ToggleMissionStatus();
                    break;
            }
        }

        void ToggleMissionStatus()
        {
            if (!MissionStarted)
                StartMission();
            else
                CancelMission();
        }

        public void StartMission()
        {
            MissionStarted = true;
            SpawnHunters(3, "SULTANRS"); //start off easy.
            GTAWrapper.PrintRawText("~b~[~r~renvaRa~b~]~g~ Mission Started.", 2000);
        }

        void CancelMission()
        {
            MissionStarted = false;
            foreach (HunterPedestrian h in Hunters)
                h.Remove();
            Hunters.Clear();
            InitializeLevels();
        }

        void GameTick(object sender, EventArgs e)
        {
            // This check runs even when no mission is started, so CancelMission also runs on every
            // tick while the player is dead.
            if(Player.Character.isDead)
            {
                CancelMission();
                return;
            }
            if (MissionStarted)
            {
                // Includes hunters that were already handled, so its length is the running kill
                // total.
                HunterPedestrian[] killedHunters = Hunters.Where(h => !h.Exists || h.IsDead).ToArray();
                // These are hunters that died since the last tick; the flag set below keeps them
                // out of this list on later ticks.
                HunterPedestrian[] unactedHunters = Hunters.Where(h => h.Exists && h.IsDead && !h.ActionTakenOnDeath).ToArray();

                for(int i = 0; i < unactedHunters.Length; i++)
                {
                    unactedHunters[i].Remove();
                    // Each death passes its own running total, so two kills taking it from 4 to 6
                    // pass 5 and then 6.
                    ActOnHunterDeath(killedHunters.Length - unactedHunters.Length + i + 1);
                    unactedHunters[i].ActionTakenOnDeath = true;
                }

                PrintStats(killedHunters.Length);
            }
        }

        /// <summary>
        /// Reaching 5, 10, 15 or 20 kills for the first time spawns that level's group once; any
        /// other total, or a level already unlocked, spawns two Sanchez hunters.
        /// </summary>
        void ActOnHunterDeath(int totalKilled)
        {
            if(LevelsUnlocked.ContainsKey(totalKilled) && !LevelsUnlocked[totalKilled])
            {
                switch(totalKilled)
                {
                    case 5: //on level 5 spawn 2 SULTAN RSs
                        SpawnHunters(2, "SULTANRS");
                        break;
                    case 10: //on level 10 spawn 2 Infernuses
                        SpawnHunters(2, "INFERNUS");
                        break;
                    case 15: //on level 15 spawn 3 Patriots
                        SpawnHunters(3, "PATRIOT");
                        break;
                    case 20: //on level 20 spawn 1 Annihilator
                        SpawnHunters(1, "ANNIHILATOR");
                        break;
                }
                LevelsUnlocked[totalKilled] = true;
            }
            else
            {
                SpawnHunters(2, "SANCHEZ");
            }
        }

        void SpawnHunters(int number, string vehicleModel)
        {
            for (int i = 0; i < number; i++)
            {
                HunterPedestrian Hunter = new HunterPedestrian(Model.BasicCopModel, new Model(vehicleModel));
                // Each hunter uses the cop model and spawns near the player, within the 10f radius
                // given to Around.
                Hunter.Spawn(Player.Character.Position.Around(10f));
                Hunter.Attack(Player.Character);
                Hunters.Add(Hunter);
            }
        }

        void PrintStats(int huntersKilled)
        {
            // The second number counts every hunter spawned in this mission, dead ones included,
            // because the list is cleared only on cancel.
            Game.DisplayText(String.Format("Killed: {0} / {1}", huntersKilled, Hunters.Count));
        }

    }
}
