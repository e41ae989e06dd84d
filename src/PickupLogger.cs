/*
 * Puts coloured lights on tracked pickup models near the player and turns them off when a pickup
 * seems taken, moves out of range or appears held by a ped. OnTick drives it. Each tick it
 * unlights glowing objects the player may have picked up and notes when the player's weapon last
 * changed, and when game time is a multiple of 120 it purges entries for vanished objects. Every
 * 150th tick it scans objects within 30 units to light or unlight them, and on other multiples of
 * 15 ticks it moves lights and drops those beyond 36 units. Only AttachGlow adds to objectGlowMap
 * and only DisableGlow removes from it, also clearing the object's timer and held flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GTA;

/// <summary>
/// All state lives in instance fields, and after construction it is touched only from the Tick
/// handler and the methods it calls.
/// </summary>
public class PickupLogger : Script
{
    /// <summary>
    /// Models the scan considers at all; any other object model is skipped before any glow or
    /// ownership check.
    /// </summary>
    private HashSet<uint> trackedPickupHashes;
    private Dictionary<uint, Color> objectHashToColorMap;
    private Light glowLight;
    private Dictionary<GTA.Object, Light> objectGlowMap;
    private Dictionary<string, Light> pedLightMap;
    /// <summary>
    /// Counts ticks, not milliseconds, and cycles from 0 up to OBJECT_CHECK_INTERVAL before being
    /// reset.
    /// </summary>
    private int objectCheckTimer = 0;

    /// <summary>
    /// Measured in ticks, so the real time between scans depends on the frame rate.
    /// </summary>
    private const int OBJECT_CHECK_INTERVAL = 150;

    /// <summary>
    /// Objects are gathered within 50 units, but only those within 30 are processed. Tracked
    /// objects between 30 and 50 are fetched and then skipped, and any light they already have is
    /// left to DisableDistantLights.
    /// </summary>
    private const float MAX_SCAN_DISTANCE = 50.0f;
    private const float MAX_PROCESS_DISTANCE = 30.0f;
    /// <summary>
    /// Used as a modulus of Game.GameTime, which is in milliseconds, so cleanup runs only on ticks
    /// whose game time lands exactly on a multiple of 120.
    /// </summary>
    private const int CLEANUP_INTERVAL = 120;
    /// <summary>
    /// Each of these model hashes is in trackedPickupHashes. Whether it also appears in the weapon,
    /// always-glow and colour tables decides how the scan treats it.
    /// </summary>
    private uint cashPileHash = 3769890529u;
    private uint vcPackagesHash = 3389671046u;
    private uint armorPickupHash = 2536352272u;
    private uint grenadePickupHash = 993473937u;
    private uint PipeBomb = 2087858952u;
    private uint molotovPickupHash = 2293515785u;
    private uint nightstickPickupHash = 2950875011u;
    private uint knifePickupHash = 1040104843u;
    private uint cleaverPickupHash = 1556357958u;
    private uint Pistol44 = 2521832870u;
    private uint Poolcue = 286107995u;
    private uint GrenadeLauncher = 3517957323u;
    private uint poolCuePickupHash = 1316253204u;
    private uint chainsawPickupHash = 2936156616u;
    private uint baseballBatPickupHash = 1758564455u;
    private uint glockPickupHash = 4098655133u;
    private uint desertEaglePickupHash = 1554952292u;
    private uint shotgunPickupHash = 1846597315u;
    private uint pumpShotgunPickupHash = 3719476653u;
    private uint AssaultShotgun = 3371811987u;
    private uint uziPickupHash = 2949832827u;
    private uint mp5PickupHash = 1708842493u;
    private uint GoldenSMG = 3803974261u;
    private uint ak47PickupHash = 467469635u;
    private uint m4PickupHash = 897930585u;
    private uint psg1PickupHash = 583488944u;
    private uint AdvancedSniper = 1889119415u;
    private uint m40a1PickupHash = 141961522u;
    private uint rpgPickupHash = 1443084780u;

    /// <summary>
    /// Maps a pickup model to the weapon type a holder's Weapons.CurrentType reports, so the player
    /// or a ped can be matched to a lying weapon. Every tracked model except cashPileHash and
    /// vcPackagesHash has an entry, so those two never pass a weapon-match check.
    /// </summary>
    private Dictionary<uint, GTA.Weapon> pickupHashToWeaponMap;
    /// <summary>
    /// Values are only ever set to true, and readers check both presence and value. Entries go away
    /// through DisableGlow or the cleanup pass once the object no longer exists.
    /// </summary>
    private Dictionary<GTA.Object, bool> previouslyHeldWeapons = new Dictionary<GTA.Object, bool>(); // Track if a weapon was held by player

    /// <summary>
    /// The scan's glow flag starts from membership here, and later checks can only clear it. Among
    /// tracked models, mp5PickupHash is absent, so it is never lit by the scan, and cashPileHash
    /// takes its own path.
    /// </summary>
    private HashSet<uint> alwaysGlowWeapons;

    // Keep track of weapons dropped by NPCs vs dropped by player
    private bool isPlayerSwitchingWeapons = false;
    private Weapon lastPlayerWeapon = Weapon.Unarmed;
    /// <summary>
    /// Game.GameTime in milliseconds at the last change of the player's CurrentType. The scan
    /// compares it against a 2000 ms window.
    /// </summary>
    private int lastWeaponSwitchTime = 0;
    private const int WEAPON_SWITCH_COOLDOWN = 1000; // 1 second cooldown after switching weapons

    // Cache for color lookups by model hash
    private Dictionary<uint, Color> objectColorMap;
    private bool isInitialized = false;

    // Track when each dropped object started its count down
    private Dictionary<GTA.Object, int> droppedWeaponTimers = new Dictionary<GTA.Object, int>();

    /// <summary>
    /// Lights sit 0.5 above the object's position, and every place that positions a light adds this
    /// same offset.
    /// </summary>
    private readonly Vector3 LIGHT_OFFSET = new Vector3(0f, 0f, 0.5f);

    // Helper lists to avoid allocations in cleanup methods
    private List<GTA.Object> timerKeysToRemove = new List<GTA.Object>();
    private List<GTA.Object> previouslyHeldKeysToRemove = new List<GTA.Object>();
    /// <summary>
    /// Cleared before each use, so their contents only mean something within a single cleanup pass.
    /// </summary>
    private List<GTA.Object> lightsToRemove = new List<GTA.Object>();

    /// <summary>
    /// The hash fields have initializers, which run before this body, so the tables below are
    /// filled with real hash values.
    /// </summary>
    public PickupLogger()
    {
        // Subscribing here means OnTick starts firing as soon as the script host runs the script.
        Tick += OnTick;
        objectGlowMap = new Dictionary<GTA.Object, Light>();
        pedLightMap = new Dictionary<string, Light>(); // Initialize ped light map
        glowLight = new Light(Color.White, 0f, 0f);
        droppedWeaponTimers = new Dictionary<GTA.Object, int>();
        previouslyHeldWeapons = new Dictionary<GTA.Object, bool>();

        // Initialize pickup hash to weapon mapping for precise detection
        pickupHashToWeaponMap = new Dictionary<uint, GTA.Weapon>
        {
            { glockPickupHash, GTA.Weapon.Handgun_Glock },
            { mp5PickupHash, GTA.Weapon.SMG_MP5 },
            { GoldenSMG, GTA.Weapon.Episodic_13 },
            
            { nightstickPickupHash, GTA.Weapon.Episodic_24 },
            { m4PickupHash, GTA.Weapon.Rifle_M4 },
            { cleaverPickupHash, GTA.Weapon.Episodic_3 },
            { Pistol44, GTA.Weapon.Episodic_9 },
            { Poolcue, GTA.Weapon.Episodic_4 },
            { GrenadeLauncher, GTA.Weapon.Episodic_1 },
            { knifePickupHash, GTA.Weapon.Melee_Knife },
            { poolCuePickupHash, GTA.Weapon.Melee_PoolCue },
            { chainsawPickupHash, GTA.Weapon.Heavy_FlameThrower },
            { baseballBatPickupHash, GTA.Weapon.Melee_BaseballBat },
            
            { desertEaglePickupHash, GTA.Weapon.Handgun_DesertEagle },
            { uziPickupHash, GTA.Weapon.SMG_Uzi },
            
            // Rifles
            { ak47PickupHash, GTA.Weapon.Rifle_AK47 },
            { psg1PickupHash, GTA.Weapon.SniperRifle_Basic },
            { AdvancedSniper, GTA.Weapon.Episodic_15 },
            
            // Shotguns
            { shotgunPickupHash, GTA.Weapon.Shotgun_Basic },
            { pumpShotgunPickupHash, GTA.Weapon.Shotgun_Baretta },
            { AssaultShotgun, GTA.Weapon.Episodic_2 },
            
            { m40a1PickupHash, GTA.Weapon.SniperRifle_M40A1 },
            { rpgPickupHash, GTA.Weapon.Heavy_RocketLauncher },
            
            // Explosives and thrown weapons
            { grenadePickupHash, GTA.Weapon.Thrown_Grenade },
            { PipeBomb, GTA.Weapon.Episodic_8 },
            { molotovPickupHash, GTA.Weapon.Thrown_Molotov },
            
            // Special items
            { armorPickupHash, GTA.Weapon.Misc_Armor }
        };

        // Initialize weapons that should glow regardless of NPC proximity
        alwaysGlowWeapons = new HashSet<uint>
        {
            // Melee weapons
            cleaverPickupHash, Pistol44, Poolcue, GrenadeLauncher, nightstickPickupHash, 
            knifePickupHash, poolCuePickupHash, chainsawPickupHash, baseballBatPickupHash,
            
            glockPickupHash, desertEaglePickupHash, uziPickupHash, m4PickupHash, ak47PickupHash, 
            psg1PickupHash, AdvancedSniper, shotgunPickupHash, pumpShotgunPickupHash, 
            AssaultShotgun, m40a1PickupHash, rpgPickupHash, grenadePickupHash, 
            PipeBomb, molotovPickupHash, armorPickupHash, vcPackagesHash, GoldenSMG
        };

        // First-choice colour per model. Three-argument FromArgb calls give full alpha, and
        // four-argument ones take alpha first. Models missing here fall back to the if-chain in
        // AttachGlow.
        objectColorMap = new Dictionary<uint, Color>
        {
            // Rifles - Orange
            { m4PickupHash, Color.FromArgb(252, 120, 25) },
            { ak47PickupHash, Color.FromArgb(252, 120, 25) },
            
            // Snipers - Purple
            { psg1PickupHash, Color.FromArgb(212, 114, 202) },
            { AdvancedSniper, Color.FromArgb(212, 114, 202) },
            
            // Shotguns - Greens
            { shotgunPickupHash, Color.FromArgb(83, 179, 66) },
            { pumpShotgunPickupHash, Color.FromArgb(255, 69, 168, 138) },
            { AssaultShotgun, Color.FromArgb(164, 199, 88) },
            
            // Explosives - Blue
            { grenadePickupHash, Color.FromArgb(255, 65, 160, 171) },
            { PipeBomb, Color.FromArgb(255, 65, 160, 171) },
            { molotovPickupHash, Color.FromArgb(255, 65, 160, 171) },
            
            // Pink
            { m40a1PickupHash, Color.FromArgb(255, 184, 29, 140) },
            { rpgPickupHash, Color.FromArgb(255, 184, 29, 140) },
            
            // Special items
            { armorPickupHash, Color.FromArgb(84, 255, 141) },
            { vcPackagesHash, Color.FromArgb(255, 215, 235, 167) },
            { cashPileHash, Color.FromArgb(255, 115, 255, 0) },
            
            // Weapons
            { uziPickupHash, Color.FromArgb(237, 227, 85) },
            { GoldenSMG, Color.FromArgb(242, 215, 39) },
            
            // Melee weapons
            { nightstickPickupHash, Color.FromArgb(255, 0, 255, 255) },
            { knifePickupHash, Color.FromArgb(255, 0, 255, 255) },
            { poolCuePickupHash, Color.FromArgb(255, 0, 255, 255) },
            { chainsawPickupHash, Color.FromArgb(255, 0, 255, 255) },
            { baseballBatPickupHash, Color.FromArgb(255, 0, 255, 255) },
            
            // Pistols
            { glockPickupHash, Color.FromArgb(209, 255, 84) },
            { desertEaglePickupHash, Color.FromArgb(209, 255, 84) }
        };
        // Contains every hash field. The scan skips any object whose model is not listed here.
        trackedPickupHashes = new HashSet<uint>
        {
            cashPileHash, vcPackagesHash, armorPickupHash, grenadePickupHash, PipeBomb,
            molotovPickupHash, nightstickPickupHash, knifePickupHash, cleaverPickupHash,
            Pistol44, Poolcue, GrenadeLauncher, poolCuePickupHash, chainsawPickupHash,
            baseballBatPickupHash, glockPickupHash, desertEaglePickupHash, shotgunPickupHash,
            pumpShotgunPickupHash, AssaultShotgun, uziPickupHash, mp5PickupHash,
            GoldenSMG, ak47PickupHash, m4PickupHash, psg1PickupHash, AdvancedSniper,
            m40a1PickupHash, rpgPickupHash
        };
    }

    /// <summary>
    /// Pickup detection runs first on each tick, so a light on an object the player just took is
    /// dropped before any repositioning or scanning uses it.
    /// </summary>
    private void OnTick(object sender, EventArgs e)
    {
        if (!isInitialized)
        {
            isInitialized = true;
        }

        // First detect player weapon pickups
        CheckForWeaponPickups();
        
        // Update weapon switch tracking
        var currentWeapon = Game.LocalPlayer.Character.Weapons.CurrentType;
        // Any change of the current weapon type, including to Unarmed, restarts the window
        // measured from lastWeaponSwitchTime.
        if (currentWeapon != lastPlayerWeapon)
        {
            isPlayerSwitchingWeapons = true;
            // The scan reads this time. A held object seen within 2000 ms of it stays unlit while
            // it rests.
            lastWeaponSwitchTime = Game.GameTime;
            lastPlayerWeapon = currentWeapon;
        }
        else if (isPlayerSwitchingWeapons && Game.GameTime - lastWeaponSwitchTime > WEAPON_SWITCH_COOLDOWN)
        {
            isPlayerSwitchingWeapons = false;
        }
        
        // Game time advances by frame length, so many ticks skip an exact multiple. Cleanup
        // therefore runs irregularly rather than every 120 ms.
        if (Game.GameTime % CLEANUP_INTERVAL == 0)
        {
            CleanupDictionaries();
        }
        
        objectCheckTimer++;
        // Because this is an if/else, the scan tick does no position update. Ticks 15, 30 and so
        // on up to 135 do one, nine per cycle.
        if (objectCheckTimer >= OBJECT_CHECK_INTERVAL)
        {
            // The timer resets even when the scan is skipped for a missing or dead player, so the
            // next attempt waits a full cycle.
            if (Game.LocalPlayer.Character != null && !Game.LocalPlayer.Character.isDead)
            {
                LogDroppedWeaponPickups();
            }
            objectCheckTimer = 0;
        }
        else if (objectCheckTimer % 15 == 0)
        {
            // More frequent updates for better responsiveness
            UpdateGlowPositions();
            DisableDistantLights();
        }
    }

    /// <summary>
    /// Drops lights whose objects no longer exist, then prunes the timer and held-flag dictionaries
    /// of vanished objects.
    /// </summary>
    private void CleanupDictionaries()
    {
        // Clean up pickups that no longer exist
        var keysToRemove = new List<GTA.Object>();
        
        // Keys are collected first and disabled afterwards. DisableGlow removes from
        // objectGlowMap, and changing a Dictionary during foreach throws.
        foreach (var pair in objectGlowMap)
        {
            if (pair.Key == null || !Game.Exists(pair.Key))
            {
                keysToRemove.Add(pair.Key);
            }
        }
        
        foreach (var key in keysToRemove)
        {
            DisableGlow(key);
        }
        
        // Clean up expired timers using helper lists
        if (Game.GameTime % 30 == 0)
        {
            // Clear helper lists
            timerKeysToRemove.Clear();
            previouslyHeldKeysToRemove.Clear();
            lightsToRemove.Clear();
            
            // This block is reached only when GameTime is a multiple of 120, which is also a
            // multiple of 30, so it runs on every cleanup pass.
            foreach (var key in droppedWeaponTimers.Keys)
            {
                if (!Game.Exists(key))
                    timerKeysToRemove.Add(key);
            }
            
            // Removal happens after enumeration for the same reason as above. These entries may
            // belong to objects that were never lit, which DisableGlow would not touch.
            foreach (var key in timerKeysToRemove)
                droppedWeaponTimers.Remove(key);
            
            // Clean up the previously held weapons dictionary
            foreach (var key in previouslyHeldWeapons.Keys)
            {
                if (!Game.Exists(key))
                    previouslyHeldKeysToRemove.Add(key);
            }
            
            foreach (var key in previouslyHeldKeysToRemove)
                previouslyHeldWeapons.Remove(key);
                
            // Clean up disabled lights to prevent memory leaks
            foreach (var pair in objectGlowMap)
            {
                if (pair.Key == null || !Game.Exists(pair.Key))
                    lightsToRemove.Add(pair.Key);
            }
            
            foreach (var key in lightsToRemove)
                DisableGlow(key);
        }
    }

    /// <summary>
    /// Only lights within 22.5 units follow their objects. For example, a light on an object 30
    /// units away stays where it was until the scan repositions it or it is disabled.
    /// </summary>
    private void UpdateGlowPositions()
    {
        var player = Game.LocalPlayer.Character;
        if (player == null || player.isDead)
            return;
            
        var playerPos = player.Position;
        float maxDistance = 22.5f;
        
        // Update positions of all active lights, without LINQ
        foreach (var pair in objectGlowMap)
        {
            if (pair.Key != null && Game.Exists(pair.Key))
            {
                var dist = playerPos.DistanceTo(pair.Key.Position);
                if (dist < maxDistance)
                {
                    // This sets a property of the Light value only, so the dictionary itself is
                    // unchanged and direct enumeration is fine.
                    pair.Value.Position = pair.Key.Position + LIGHT_OFFSET;
                }
            }
        }
    }
    
    /// <summary>
    /// Turns off lights on objects more than 36 units away. Such an object is lit again only after
    /// it comes back within 30 units and a scan accepts it.
    /// </summary>
    private void DisableDistantLights()
    {
        var player = Game.LocalPlayer.Character;
        if (player == null || player.isDead)
            return;
            
        var playerPos = player.Position;
        float maxDistance = 36f;
        
        // Create a copy of the dictionary to avoid modification during enumeration
        foreach (var pair in new Dictionary<GTA.Object, Light>(objectGlowMap))
        {
            // Entries whose objects no longer exist are skipped here and left to the cleanup pass
            // and the per-tick pickup check.
            if (pair.Key != null && Game.Exists(pair.Key))
            {
                if (playerPos.DistanceTo(pair.Key.Position) > maxDistance)
                {
                    DisableGlow(pair.Key);
                }
            }
        }
    }

    private void CheckForPickedUpWeapons()
    {
        var glowList = objectGlowMap.ToList();
        var objectsToRemove = new List<GTA.Object>();
        
        foreach (var pair in glowList)
        {
            var obj = pair.Key;
            if (obj == null || !Game.Exists(obj))
            {
                objectsToRemove.Add(obj);
                continue;
            }
            
            // Check if weapon is no longer in the world (picked up)
            if (obj.Position.Z < -100 || (obj.Position.X == 0 && obj.Position.Y == 0))
            {
                objectsToRemove.Add(obj);
                continue;
            }
            
            // Get the relevant weapon hash for this object
            var player = Game.LocalPlayer.Character;
            if (player != null && !player.isDead)
            {
                uint objHash = (uint)obj.Model.Hash;
                if (pickupHashToWeaponMap.ContainsKey(objHash))
                {
                    var expectedWeapon = pickupHashToWeaponMap[objHash];
                    
                    // Special case for weapon pickups - immediately hide when weapon matches
                    if (player.Weapons.CurrentType == expectedWeapon && player.Position.DistanceTo(obj.Position) < 2f)
                    {
                        objectsToRemove.Add(obj);
                        continue;
                    }
                }
            }
        }
        
        // Remove all lights for picked up weapons
        foreach (var obj in objectsToRemove)
        {
            DisableGlow(obj);
        }
    }

    /// <summary>
    /// Decides for each tracked object near the player whether it glows. Cash is always lit within
    /// range. Other models lose their glow when the player is near, when a ped seems to hold them,
    /// or when the player held them and they are resting within the switch window.
    /// </summary>
    private void LogDroppedWeaponPickups()
    {
        var playerCharacter = Game.LocalPlayer.Character;
        if (playerCharacter == null || playerCharacter.isDead)
            return;
            
        var playerPos = playerCharacter.Position;

        // The result is materialized once, so lights added or removed during the loop do not
        // change which objects are visited.
        var objects = World.GetAllObjects().Where(obj => obj.Position.DistanceTo(playerPos) < MAX_SCAN_DISTANCE).ToArray();
        
        foreach (var obj in objects)
        {
            uint modelHash = (uint)obj.Model.Hash;
            float distanceToPlayer = obj.Position.DistanceTo(playerPos);
            
            // Skip objects that are too far away to process
            if (distanceToPlayer > MAX_PROCESS_DISTANCE)
            {
                continue;
            }

            // Skip objects we don't care about
            if (!trackedPickupHashes.Contains(modelHash))
            {
                continue;
            }

            // Check if this weapon has been held by the player previously
            bool wasHeldByPlayer = previouslyHeldWeapons.ContainsKey(obj) && previouslyHeldWeapons[obj];
            
            // Check if this is a weapon that should always glow regardless of NPCs
            bool weaponShouldAlwaysGlow = alwaysGlowWeapons.Contains(modelHash);
            
            // Handle cash specially
            if (modelHash == cashPileHash)
            {
                // Cash ignores peds and the player's weapon. Only CheckForWeaponPickups, within 1
                // unit or by its position and speed limits, or DisableDistantLights turns its
                // light off.
                if (!objectGlowMap.ContainsKey(obj))
                {
                    AttachGlow(obj);
                }
                // AttachGlow may add nothing if the object stopped existing, hence the second
                // lookup.
                if (objectGlowMap.ContainsKey(obj) && objectGlowMap[obj] != null)
                {
                    objectGlowMap[obj].Position = obj.Position + LIGHT_OFFSET;
                }
            }
            else
            {
                // Check if player is holding or has just picked up this weapon
                if (playerCharacter != null && !playerCharacter.isDead && 
                    playerPos.DistanceTo(obj.Position) < 1.5f && 
                    pickupHashToWeaponMap.ContainsKey(modelHash))
                {
                    // If player is holding this weapon or has just dropped it, 
                    // remember this weapon so we don't immediately light it up
                    weaponShouldAlwaysGlow = false;
                    
                    // Mark as held by player
                    previouslyHeldWeapons[obj] = true;
                    
                    // If the weapon is not moving and we were showing it, turn off glow
                    if (obj.Velocity.Length() < 0.01f && objectGlowMap.ContainsKey(obj))
                    {
                        // Whether or not this runs, weaponShouldAlwaysGlow is now false, so the
                        // light-state step below disables any light that remains. Every mapped
                        // model within 1.5 units of the player ends this scan unlit.
                        DisableGlow(obj);
                    }
                }
                
                // Check whether a nearby ped is holding this weapon
                if (weaponShouldAlwaysGlow)
                {
                    // Quick at-hand check
                    var nearbyPeds = World.GetAllPeds().Where(ped => 
                        !ped.isDead && ped.Position.DistanceTo(obj.Position) < 2.0f).ToArray();
                    
                    // Peds come from a 2.0 filter, but only those within 1.2 can suppress the
                    // glow.
                    foreach (var ped in nearbyPeds)
                    {
                        float distance = ped.Position.DistanceTo(obj.Position);
                        
                        // If someone is close to this weapon
                        if (distance < 1.2f)
                        {
                            // If the ped is holding this weapon, don't glow it
                            if (pickupHashToWeaponMap.ContainsKey(modelHash) && 
                                ped.Weapons.CurrentType == pickupHashToWeaponMap[modelHash])
                            {
                                // The ped's current weapon type equals the one this pickup maps
                                // to, so the object is taken as the ped's own weapon.
                                weaponShouldAlwaysGlow = false;
                                break;
                            }
                            
                            Vector3 dirToWeapon = obj.Position - ped.Position;
                            // Only the X and Y components are used, giving the distance across the
                            // ground regardless of height.
                            float horizontalDist = (float)Math.Sqrt(dirToWeapon.X * dirToWeapon.X + dirToWeapon.Y * dirToWeapon.Y);
                            
                            // Check if the weapon is positioned near where a weapon would be held
                            if (dirToWeapon.Z > 0.2f && dirToWeapon.Z < 1.2f && horizontalDist < 0.7f)
                            {
                                // For example, an offset of (0.3, 0.4, 0.9) from the ped gives a
                                // horizontal distance of 0.5, inside 0.7, and a height inside
                                // 0.2–1.2, so the object counts as in hand.
                                weaponShouldAlwaysGlow = false;
                                break;
                            }
                        }
                    }
                    
                    // Glow final condition for always-glow weapons
                    if (weaponShouldAlwaysGlow)
                    {
                        float velocityLength = obj.Velocity.Length();
                        
                        // A weapon the player held, seen within 2 s of the player's last weapon
                        // change, goes on to the checks below, so one just dropped stays dark.
                        if (alwaysGlowWeapons.Contains(modelHash) && (!wasHeldByPlayer || Game.GameTime - lastWeaponSwitchTime >= 2000))
                        {
                            // Only models in alwaysGlowWeapons reach here, so this branch is taken
                            // unless the player held the object and the switch window is still
                            // open. Example: a switch at 10000 and game time 12000 gives 2000, so
                            // the object keeps its glow.
                            if (velocityLength > 0.1f)
                            {
                                if (!droppedWeaponTimers.ContainsKey(obj))
                                {
                                    // The start time is recorded only once per object and stays
                                    // until DisableGlow or the cleanup pass removes it.
                                    droppedWeaponTimers[obj] = Game.GameTime;
                                }
                            }
                        }
                        else if (velocityLength > 0.1f)
                        {
                            // Reached only for a held object inside the 2000 ms window. A moving
                            // one keeps its glow and gets a timer.
                            if (!droppedWeaponTimers.ContainsKey(obj))
                            {
                                droppedWeaponTimers[obj] = Game.GameTime;
                            }
                        }
                        else if (!droppedWeaponTimers.ContainsKey(obj) || 
                                (previouslyHeldWeapons.ContainsKey(obj) && 
                                previouslyHeldWeapons[obj] && 
                                Game.GameTime - lastWeaponSwitchTime < 2000))
                        {
                            // A resting held object inside the window always lands here, because
                            // its flag is true and the window is still open. Example: a switch at
                            // 10000 and game time 11500 leaves it dark.
                            weaponShouldAlwaysGlow = false;
                        }
                    }
                }

                // Manage light state
                if (weaponShouldAlwaysGlow && !objectGlowMap.ContainsKey(obj))
                {
                    // Glow flags that stay true attach a light once. Later scans only reposition
                    // it.
                    AttachGlow(obj);
                }
                else if (!weaponShouldAlwaysGlow && objectGlowMap.ContainsKey(obj))
                {
                    DisableGlow(obj);
                }
                // The light is moved to the object on each scan, including lights between 22.5 and
                // 30 units that UpdateGlowPositions leaves alone.
                if (weaponShouldAlwaysGlow && objectGlowMap.ContainsKey(obj) && objectGlowMap[obj] != null)
                {
                    objectGlowMap[obj].Position = obj.Position + LIGHT_OFFSET;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for an object that already has a light, so an existing light and its colour are
    /// never replaced.
    /// </summary>
    private void AttachGlow(GTA.Object obj)
    {
        if (obj != null && Game.Exists(obj) && !objectGlowMap.ContainsKey(obj))
        {
            uint modelHash = (uint)obj.Model.Hash;
            
            Vector3 lightPos = obj.Position + LIGHT_OFFSET;
            // The if-chain is used only for models missing from objectColorMap. Among models the
            // scan can light, those are cleaverPickupHash, Pistol44, Poolcue and GrenadeLauncher.
            Color selectedColor;
            
            // First priority: dictionary lookup by exact model hash
            if (objectColorMap.ContainsKey(modelHash))
            {
                selectedColor = objectColorMap[modelHash];
            }
            // Fallback color detection for any missing weapons
            else
            {
                // Rifles - Orange
                if (modelHash == m4PickupHash || modelHash == ak47PickupHash)
                    selectedColor = Color.FromArgb(255, 181, 99, 40);
                    
                // Snipers - purple
                else if (modelHash == psg1PickupHash || modelHash == AdvancedSniper)
                    selectedColor = Color.FromArgb(179, 111, 172);
                    
                // Shotgun - Dark yellow
                else if (modelHash == shotgunPickupHash)
                    selectedColor = Color.FromArgb(255, 154, 158, 84);
                    
                // Other shotguns
                else if (modelHash == pumpShotgunPickupHash || modelHash == AssaultShotgun)
                    selectedColor = Color.FromArgb(255, 69, 168, 138);
                
                // Explosives - Blue
                else if (modelHash == grenadePickupHash || modelHash == molotovPickupHash || 
                         modelHash == PipeBomb)
                    selectedColor = Color.FromArgb(255, 65, 160, 171);
                
                // Pink
                else if (modelHash == m40a1PickupHash || modelHash == rpgPickupHash || 
                         modelHash == GrenadeLauncher)
                    selectedColor = Color.FromArgb(255, 184, 29, 140);
                
                // Special items
                else if (modelHash == armorPickupHash)
                    selectedColor = Color.FromArgb(255, 98, 166, 162);
                else if (modelHash == vcPackagesHash)
                    selectedColor = Color.FromArgb(255, 215, 235, 167);
                else if (modelHash == cashPileHash)
                    selectedColor = Color.FromArgb(255, 115, 255, 0);
                
                // Firearms
                else if (modelHash == uziPickupHash || modelHash == mp5PickupHash || 
                         modelHash == GoldenSMG)
                    selectedColor = Color.FromArgb(230, 199, 0);
                
                // Melee
                else if (modelHash == nightstickPickupHash || modelHash == knifePickupHash || 
                         modelHash == poolCuePickupHash || modelHash == chainsawPickupHash || 
                         modelHash == baseballBatPickupHash || modelHash == Poolcue || 
                         modelHash == cleaverPickupHash)
                    selectedColor = Color.FromArgb(255, 0, 255, 255);
                else if (modelHash == Pistol44)
                    selectedColor = Color.FromArgb(255, 237, 240, 240);
                
                // Glock
                else if (modelHash == glockPickupHash || modelHash == desertEaglePickupHash)
                    selectedColor = Color.FromArgb(170, 201, 85);
                else
                    selectedColor = Color.FromArgb(170, 201, 85);
            }
            
            // Weapons have slightly larger glow radius than cash
            Light light;
            // Cash gets 1.4 as its second Light argument and everything else gets 1.5; the third
            // argument is 15 in both cases.
            if (modelHash == cashPileHash)
            {
                light = new Light(selectedColor, 1.4f, 15f); // Smaller cash light
            }
            else
            {
                light = new Light(selectedColor, 1.5f, 15);
            }
            
            light.Position = lightPos;
            light.Enabled = true;
            // The entry is stored only after the light is positioned and enabled. DisableGlow
            // relies on this entry to find and switch the light off.
            objectGlowMap[obj] = light;
        }
    }

    /// <summary>
    /// Does nothing for an object without a light. Timer and held-flag entries of unlit objects
    /// therefore persist until the cleanup pass.
    /// </summary>
    private void DisableGlow(GTA.Object obj)
    {
        if (objectGlowMap.ContainsKey(obj))
        {
            var light = objectGlowMap[obj];
            if (light != null)
            {
                // The light is only switched off. Removing the map entry drops this class's
                // reference to it.
                light.Enabled = false;
            }
            objectGlowMap.Remove(obj);
            // Clearing these means a relit object starts over, with no timer and no held-by-player
            // flag.
            droppedWeaponTimers.Remove(obj);
            previouslyHeldWeapons.Remove(obj);
        }
    }
    
    /// <summary>
    /// Runs every tick. It unlights glowing objects within 2 units of the player that look picked
    /// up or displaced.
    /// </summary>
    private void CheckForWeaponPickups()
    {
        // Fast check for player pickups
        var player = Game.LocalPlayer.Character;
        if (player == null || player.isDead)
            return;
            
        var playerPos = player.Position;
        var playerWeapon = player.Weapons.CurrentType;
        var objectsToRemove = new List<GTA.Object>();
        
        // Check only for objects that are close enough to potentially be picked up - without LINQ
        foreach (var pair in objectGlowMap)
        {
            var obj = pair.Key;
            if (obj == null || !Game.Exists(obj))
            {
                objectsToRemove.Add(obj);
                continue;
            }
            
            float distance = playerPos.DistanceTo(obj.Position);
            // Lit objects 2 or more units from the player are never touched here.
            if (distance < 2.0f)
            {
                // Check weapon hash match first (fastest check)
                uint objHash = (uint)obj.Model.Hash;
                // The player's current weapon already matches the pickup's weapon type, so the
                // pickup is treated as taken.
                if (pickupHashToWeaponMap.ContainsKey(objHash) && 
                    pickupHashToWeaponMap[objHash] == playerWeapon)
                {
                    objectsToRemove.Add(obj);
                    continue;
                }
                
                // If within 1 meter, don't need weapon match
                if (distance < 1.0f)
                {
                    // Within 1 unit the light goes off even without a weapon match. This includes
                    // cash and vcPackagesHash, which have no mapping; for example, cash 0.8 units
                    // away is unlit.
                    objectsToRemove.Add(obj);
                    continue;
                }
                
                // Simple position-based check
                if (obj.Position.Z < -10 || obj.Position.Z > 1000 || 
                    Math.Abs(obj.Position.X) > 5000 || Math.Abs(obj.Position.Y) > 5000)
                {
                    // These limits apply only to objects already within 2 units of the player.
                    objectsToRemove.Add(obj);
                    continue;
                }
                
                // Simple velocity check
                if (obj.Velocity.Length() > 10.0f)
                {
                    // An object moving faster than 10 units per second near the player is unlit,
                    // with no weapon check.
                    objectsToRemove.Add(obj);
                }
            }
        }
        
        // Quick cleanup of lights that player has picked up
        foreach (var obj in objectsToRemove)
        {
            // Disabling happens after enumeration, because DisableGlow removes from objectGlowMap.
            DisableGlow(obj);
        }
    }
}
