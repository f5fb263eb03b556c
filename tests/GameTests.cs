/*
 * Drives the game scene through World's helpers and checks each mission's rules from the outside:
 * Mission(n) builds the scene for one mission, Do runs scripted commands (wait, press, move, send,
 * click, look, pointer) and returns the log text they produced, and Obj, Get, Active and Text read
 * back objects and UI. Each test starts its own mission, so the scene and saved prefs come fresh
 * from that call. The private helpers at the top combine these commands into aiming and firing,
 * clearing a wave and opening an inventory item.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using FPSWeapons;
using ThirdPersonCover;
using UltimateAIPack;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>Scene 1's jobs, through the game scene the host builds.</summary>
public class GameTests
{
    static GameController Game => GameController.Instance;
    static playercontroller Player => Game.playerController;
    /// <summary>
    /// Null while the CustomPopUp object is inactive; otherwise the title text is read through
    /// Engine.Get's field path on the UI controller.
    /// </summary>
    static string PopUp => Active("CustomPopUp") ? ((Text)Engine.Get(Game.uiController, "customPopup.titleText")).text : null;
    /// <summary>
    /// The weapon HUD icon's sprite name, used to tell which gun is in hand.
    /// </summary>
    static string Icon => Get<Image>("Icon").sprite.name;
    /// <summary>
    /// Counts only objects FindObjectsOfType returns, so pooled enemies that are inactive are not
    /// counted.
    /// </summary>
    static int Alive<T>() where T : Component => Object.FindObjectsOfType<T>().Length;

    /// <summary>Aims at the target and fires until it is gone, then reloads.</summary>
    static void Shoot(GameObject target)
    {
        // The aim point is 0.6 below the target's pivot.
        Vector3 p = target.transform.position;
        Do(FormattableString.Invariant($"look Player {p.x} {p.y - 0.6f} {p.z}"), "click UIController.OnFire1Button true");
        // Fire is held for at most 60 frames and stops early once the target is deactivated, which
        // is how a killed enemy leaves the scene.
        for (int frame = 0; frame < 60 && target.activeSelf; frame++)
            Engine.Frame();
        // Releasing fire before the reload press and release leaves a full clip for the next
        // target.
        Do("click UIController.OnFire1Button false", "click UIController.OnReloadButton true", "click UIController.OnReloadButton false");
    }

    /// <summary>
    /// Shoots at most five enemies, one at a time, picking a fresh one after each kill because the
    /// wave may spawn replacements.
    /// </summary>
    static void ClearWave()
    {
        // The pattern match both finds the next enemy and ends the loop when none is left.
        for (int i = 0; i < 5 && Object.FindObjectOfType<Enemy>() is Enemy enemy; i++)
            Shoot(enemy.gameObject);
    }

    /// <summary>Mission 3: the dive, the landing and the wave's pop-up.</summary>
    static void LandAndStartTheWave() => Do("wait 8", "press YesButton", "wait 0.5");

    /// <summary>
    /// Opens the inventory panel, presses the item's button and waits for the panel to close again.
    /// </summary>
    static void UseItem(string button) => Do("press InventoryButton", "wait 0.5", "press " + button, "wait 0.5");

    [Fact]
    public void MissionStart_RunsTheChosenHandler_NamesItsFirstMission_AndFollowsThePlayer()
    {
        // Mission 1's first pop-up comes after a delay, so none shows until the 1.6 second wait.
        Mission(1);
        Assert.Same(Get<MissionHandler>("Mission1"), Game.currentMissionHandler);
        Assert.False(Active("Mission2"));
        Assert.Null(PopUp);
        Do("wait 1.6");
        Assert.Equal("Pick Weapon", PopUp);
        Assert.True(Active("PickWeaponIcon"));
        Assert.Equal("00 / 00", Text("KillCountText"));
        // The minimap stays 30 units straight above the player.
        Assert.True(Obj("MiniMap").transform.position == Obj("Player").transform.position + new Vector3(0, 30, 0));
        // An enemy killed while no enemy mission runs skips no mission.
        PoolingManager.Instance.getPoolPrefab(PoolObjectType.Enemy, new Vector3(0, 1, 8), Quaternion.identity).SetActive(true);
        Do("send Enemy(Clone) OnHit 100", "wait 1.6");
        Assert.Equal("Pick Weapon", PopUp);
    }

    [Fact]
    public void PickMissions_PutThePickUpAtAMarker_AndPickItByWalkingOrTapping()
    {
        Mission(1);
        // An icon target whose float difference from the screen centre rounds.
        Do("move InventoryStart 0.3 -300 0", "wait 1.6", "press YesButton");
        // The pickup sits at the marker's place, half a unit above the ground.
        Assert.True(Obj("PickUp(Clone)").transform.position == new Vector3(0, 0.5f, 5));
        Assert.True(Active("SniperRifleModel"));
        Assert.False(Active("SniperRifleMarker"));
        // Walking onto the pickup picks it up; moving the player there is enough.
        Do("move Player 0 1 5");
        Assert.True(Active("SniperRifleItem"));
        Assert.Equal("SniperRifleIcon", Icon);
        Do("wait 1.6");
        Assert.Equal("PistolIcon", Icon);
        Assert.Equal("Health", PopUp);
        // Walking onto the pickup just after tapping it picks nothing more.
        Do("press YesButton", "look Player 4 0.5 5", "pointer 640 360", "click CustomInputHandler.GetInputMousePosition", "move Player 4 1 5");
        Assert.True(Active("HealthItem"));
        Assert.Equal("Health :+50", Get<InventoryItem>("HealthItem").itemDetail.titleText.text);
        Do("wait 1.6");
        Assert.Equal("Shield", PopUp);
    }

    [Fact]
    public void PickWeapon_ChoosesTheWeaponMarkerNearestThePlayer()
    {
        Mission(1);
        // With the player moved to x = -8, the marker nearest it at (-8, 0.5, 5) wins over the one
        // at (0, 0.5, 5).
        Do("wait 1.6", "move Player -8 1 3", "press YesButton");
        Assert.True(Obj("PickUp(Clone)").transform.position == new Vector3(-8, 0.5f, 5));
        Assert.True(Active("PistolModel"));
    }

    [Fact]
    public void Inventory_OpensAndCloses_SwitchesGuns_AndGivesAmmo()
    {
        Mission(1);
        Game.inventory.AddPickUpItem(InventoryType.Carbine, 1);
        Game.inventory.AddPickUpItem(InventoryType.Ammo, 20);
        // Panel places whose float difference rounds on the way back.
        Do("move InventoryStart 0.3 -300 0", "move InventoryEnd 600 0 0", "press InventoryButton", "wait 0.5");
        Assert.True(Active("InventoryPanel"));
        Assert.Equal("Ammo :+20", Get<InventoryItem>("AmmoItem").itemDetail.titleText.text);
        Do("press CarbineButton", "wait 0.5");
        Assert.False(Active("InventoryPanel"));
        Assert.Equal("CarbineIcon", Icon);
        UseItem("AmmoButton");
        // Ammo goes to the gun in hand: the carbine at index 1 climbs by the 20 given to 50, and
        // the pistol keeps its 30.
        Assert.Equal(50, Player.weapons[1].ammo);
        Assert.Equal(30, Player.weapons[0].ammo);
    }

    [Fact]
    public void HealthItem_HealsUpTo100_AndKeepsTheRest()
    {
        Mission(1);
        Game.inventory.AddPickUpItem(InventoryType.Health, 50);
        // Trace: 100 - 40 = 60, and 50 health heals only the missing 40, so the item keeps 10.
        Do("send Player OnHit 40");
        UseItem("HealthButton");
        Assert.Equal(100, Player.getHealth());
        Assert.Equal("Health :+10", Get<InventoryItem>("HealthItem").itemDetail.titleText.text);
        // 100 - 80 = 20, the last 10 heals to 30, and an empty item's entry is hidden.
        Do("send Player OnHit 80");
        UseItem("HealthButton");
        Assert.Equal(30, Player.getHealth());
        Assert.False(Active("HealthItem"));
    }

    [Fact]
    public void ShieldItem_StopsDamageWhileItsTimerRuns_AndMoreShieldExtendsIt()
    {
        Mission(1);
        Game.inventory.AddPickUpItem(InventoryType.Shield, 30);
        UseItem("ShieldButton");
        Assert.Equal(playercontroller.DamageType.MagicMode, Player.damageType);
        // The timer reads 29 rather than 30 because UseItem spends a second of waits after the
        // press.
        Assert.Equal("00 : 29", Text("ShieldTimeText"));
        Do("send Player OnHit 40");
        Assert.Equal(100, Player.getHealth());
        // A second shield adds its 30 seconds to the running timer: still shielded 40 seconds
        // later, back to normal 20 seconds after that.
        Game.inventory.AddPickUpItem(InventoryType.Shield, 30);
        UseItem("ShieldButton");
        Do("wait 40");
        Assert.Equal(playercontroller.DamageType.MagicMode, Player.damageType);
        Do("wait 20");
        Assert.Equal(playercontroller.DamageType.Normal, Player.damageType);
        Assert.False(Active("Shield"));
    }

    [Fact]
    public void EnemyWave_KeepsTheCapAlive_CountsKills_AndEndsAtTheTarget()
    {
        Mission(3);
        LandAndStartTheWave();
        // The wave keeps two enemies alive at once while its target is three kills.
        Assert.Equal(2, Alive<Enemy>());
        Assert.Equal("00 / 03", Text("KillCountText"));
        GameObject first = Object.FindObjectOfType<Enemy>().gameObject;
        Shoot(first);
        Assert.Equal("01 / 03", Text("KillCountText"));
        // A killed enemy goes back under the pooling manager rather than being destroyed.
        Assert.Same(PoolingManager.Instance.transform, first.transform.parent);
        Do("wait 0.2");
        // A replacement spawns within 0.2 seconds, restoring the two-enemy cap.
        Assert.Equal(2, Alive<Enemy>());
        ClearWave();
        Do("wait 1.6");
        Assert.True(Active("GameComplete"));
        Assert.Equal(3, Game.currentMissionHandler.getTotalEnemiesKilled());
    }

    [Fact]
    public void Helicopter_DropsItsCommandos_ThenLeaves_AndTheirDeathsEndTheMission()
    {
        Mission(2);
        // The twelve-second wait covers the helicopter's flight and the commandos' drop.
        Do("wait 1.6", "press YesButton", "wait 12");
        SpecialEnemy[] commandos = Object.FindObjectsOfType<SpecialEnemy>();
        Assert.Equal(2, commandos.Length);
        foreach (SpecialEnemy commando in commandos)
        {
            // Each commando must rest just above the ground, with its AI, navigation and health
            // turned on and the animator marked grounded.
            Assert.True(commando.transform.position.y < 0.5f && commando.transform.position.y > 0);
            Assert.True(commando.GetComponent<UltimateAI>().enabled && commando.GetComponent<NavMeshAgent>().enabled && commando.GetComponent<CharacterHealth>().enabled);
            Assert.Equal(true, commando.GetComponent<Animator>().parameters["IsGrounded"]);
        }
        Do("wait 6");
        Assert.False(Active("Helicopter(Clone)"));
        // The helicopter is deactivated at the end airbase, not destroyed.
        Assert.True(Obj("Helicopter(Clone)").transform.position == Obj("EndAirbase").transform.position);
        ClearWave();
        Do("wait 1.6");
        Assert.True(Active("GameComplete"));
    }

    [Fact]
    public void Helicopter_CommandosLandEvenWhenOneFrameStepsPastTheGroundProbe()
    {
        Mission(2);
        foreach (GameObject commando in PoolingManager.Instance.pools.Find(p => p.type == PoolObjectType.SpecialEnemy).objects)
            commando.GetComponent<SpecialEnemy>().metaData.fallingSpeed = 20;
        Do("wait 1.6", "press YesButton", "wait 12");
        Assert.All(Object.FindObjectsOfType<SpecialEnemy>(), commando => Assert.True(commando.GetComponent<UltimateAI>().enabled && commando.transform.position.y > -1));
    }

    [Fact]
    public void PlayerControls_Reload_Aim_Crouch_Jump_AndNextWeapon()
    {
        Mission(1);
        Do("click UIController.OnFire1Button true", "wait 0.5", "click UIController.OnFire1Button false");
        // The pistol's clip holds 10, so the rounds fired are what the clip lost in half a second.
        int fired = 10 - Player.weapons[0].clip;
        Assert.True(fired >= 3);
        Do("click UIController.OnReloadButton true", "click UIController.OnReloadButton false");
        Assert.Equal(10, Player.weapons[0].clip);
        // Reloading refills the clip from the reserve: 30 less the rounds fired.
        Assert.Equal(30 - fired, Player.weapons[0].ammo);
        Camera eye = Get<Camera>("MainCamera");
        Do("press AimButton");
        // Aiming narrows the field of view to 30; aiming again restores 60.
        Assert.Equal(30, eye.fieldOfView);
        Do("press AimButton", "press CrouchButton");
        Assert.Equal(60, eye.fieldOfView);
        // Crouching lowers the camera to -0.2 locally; standing returns it to 0.6.
        Assert.True(eye.transform.localPosition == new Vector3(0, -0.2f, 0));
        Do("press CrouchButton");
        Assert.True(eye.transform.localPosition == new Vector3(0, 0.6f, 0));
        Do("click UIController.OnJumpButton true", "wait 0.3", "click UIController.OnJumpButton false");
        Assert.True(Obj("Player").transform.position.y > 1.5f);
        Do("wait 0.5");
        // Half a second after the jump the player is back at its ground height of 1.
        Assert.Equal(1, Obj("Player").transform.position.y);
        Game.inventory.AddPickUpItem(InventoryType.Shotgun, 1);
        Do("press WeaponsButton");
        Assert.Equal("ShotgunIcon", Icon);
    }

    [Fact]
    public void Grenade_HurtsEveryEnemyWithinItsRadius_AfterItsFuse()
    {
        Mission(3);
        // Copies an enemy marker into the mission handler, giving the wave one more spawn point.
        Object.Instantiate(Obj("EnemyMarker2"), Game.currentMissionHandler.transform);
        LandAndStartTheWave();
        // After 1.5 seconds the fuse has not yet run out, so both enemies still live.
        Do("click UIController.OnGrenadeButton true", "wait 1.5");
        Assert.Equal(2, Alive<Enemy>());
        Do("wait 0.6");
        Assert.Equal("02 / 03", Text("KillCountText"));
        // With a fourth marker free, two kills in one frame still leave room for one enemy only.
        Do("wait 0.2");
        Assert.Equal(1, Alive<Enemy>());
    }

    [Fact]
    public void PlayerDamage_LowersHealth_AndAtZeroFailsTheMissionOnce()
    {
        Mission(1);
        Do("send Player OnHit 40");
        Assert.Equal(60, Player.getHealth());
        Assert.False(Active("GameFail"));
        // 60 - 70 drops health to zero; the extra hit after death must not fail the mission a
        // second time, which the single log match below checks.
        Do("send Player OnHit 70", "send Player OnHit 10");
        Assert.True(Active("GameFail"));
        Assert.Equal("You are dead", Text("MessageText"));
        Assert.Equal(0, Time.timeScale);
        Assert.Single(Regex.Matches(Log.ToString(), "Event Mission Failed"));
    }

    [Fact]
    public void Boundary_FailsTheMissionWithItsMessage()
    {
        Mission(1);
        // z = -20 lies past the boundary line.
        Do("move Player 0 1 -20");
        Assert.True(Active("GameFail"));
        Assert.Equal("Don't go out side the boundry line", Text("MessageText"));
    }

    [Fact]
    public void Pause_StopsTime_ShowsAndSavesTheSettings_AndLeaves()
    {
        Mission(1);
        SoundController.Instance.SetMusicVolume(0.4f);
        // The pause panel shows the volume set before it and the default sensitivity of 0.5, and
        // no pop-up runs while paused.
        Do("press PauseButton", "wait 3");
        Assert.Equal(0.4f, Get<Slider>("musicSlider").value);
        Assert.Equal(0.5f, Get<Slider>("sensitivitySlider").value);
        Assert.Null(PopUp);
        Get<Slider>("sensitivitySlider").value = 0.9f;
        Do("press ResumeButton", "wait 1.6");
        // Resuming saves the slider's sensitivity to PlayerPrefs.
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("Sensitivity"));
        Assert.Equal("Pick Weapon", PopUp);
        GameController before = Game;
        Do("press PauseButton", "press PauseReplayButton", "wait 0.1");
        // Replay builds a new GameController, and time runs again at scale 1.
        Assert.NotSame(before, Game);
        Assert.Equal(1, Time.timeScale);
        Do("press PauseButton", "press PauseHomeButton", "wait 0.1");
        // Home returns to the menu scene, where the weapons store exists.
        Assert.NotNull(Obj("WeaponsStore"));
    }

    [Fact]
    public void FailScreen_ReplaysOrGoesHome_WithItsEvent()
    {
        Mission(1);
        GameController before = Game;
        Do("send Player OnHit 100");
        // Do returns the log of its commands, which must hold the replay event.
        Assert.Contains("Replay: 0", Do("press FailReplayButton", "wait 0.1"));
        Assert.NotSame(before, Game);
        Assert.False(Active("GameFail"));
        Do("send Player OnHit 100");
        Assert.Contains("Home Button Click: 0", Do("press FailHomeButton", "wait 0.1"));
        Assert.NotNull(Obj("WeaponsStore"));
    }

    [Fact]
    public void CompleteScreen_PaysKillsTimesHealth_UnlocksTheNextMission_AndOffersAGun()
    {
        Mission(3);
        LandAndStartTheWave();
        Do("send Player OnHit 25.5");
        ClearWave();
        Do("wait 1.6");
        Assert.True(Active("GameComplete"));
        // The saved totals are what was there before plus the pay: 100 + 222 = 322 cash and 10 + 3
        // = 13 gold.
        Assert.Equal("222", Text("CashText"));
        Assert.Equal("3", Text("GoldText"));
        Assert.Equal(322, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal(13, PlayerPrefs.GetInt("TotalGold"));
        // Finishing mission 3 unlocks mission 4.
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockedMission"));
        Assert.Equal("MachineGun", Text("UnlockGunText"));
        Assert.Matches(@"^00:00:\d\d$", Text("MissionTimeText"));
        Do("press WatchVideoButton");
        // Watching the video unlocks the offered machine gun.
        Assert.Equal(1, PlayerPrefs.GetInt("MachineGun"));
        Do("press RestartButton", "wait 0.1");
        // Restart reloads the same mission number.
        Assert.Equal(3, Game.missionNo);
        Assert.False(Active("GameComplete"));
    }

    [Fact]
    public void CompleteScreen_ReplayingAnOlderMissionUnlocksNothing()
    {
        // Mission 4 is already unlocked before mission 3 is replayed.
        Mission(3, ("UnlockedMission", 4));
        LandAndStartTheWave();
        ClearWave();
        Do("wait 1.6");
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockedMission"));
        Do("press NextButton", "wait 0.1");
        Assert.NotNull(Obj("WeaponsStore"));
    }

    [Fact]
    public void SkyDive_ShowsTheHelicopterView_ThenLandsThePlayerAndStartsTheMissions()
    {
        Mission(3);
        // During the dive only the sky diver's HUD and camera run; the player and its HUD stay off
        // until landing.
        Assert.True(Active("SkyDiverHUD") && Active("SkyDiverCamera"));
        Assert.False(Active("Player") || Active("FPSHUD"));
        Do("wait 3");
        Assert.True(Obj("SkyDiver").transform.position.y < 40);
        Do("wait 4");
        Assert.True(Active("Player") && Active("FPSHUD"));
        Assert.False(Active("SkyDiverHUD") || Active("SkyDiverCamera"));
        // The player lands exactly on the landing place, and mission 3's first pop-up follows.
        Assert.True(Obj("Player").transform.position == Obj("LandingPlace").transform.position);
        Do("wait 1.6");
        Assert.Equal("Enemies", PopUp);
    }
}
