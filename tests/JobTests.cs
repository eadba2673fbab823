/*
 * Drives the game's scenes end to end and checks what the player would see. Start resets the
 * engine, registers the scenes, seeds the saved level and disk colour, and loads a scene. Do then
 * feeds text commands, while other steps call Engine.Frame, Collide or Trigger directly. Lookups
 * go by object name in the live scene, so a name like "Disk(Clone)" means an instantiated copy.
 * All state lives in statics, so every test begins with Start, and a test that checks a second
 * scene calls Start again rather than carrying objects over.
 */
using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, through the example's scenes and commands, then the rules they rest on.</summary>
public class JobTests
{
    /// <summary>
    /// Seeds the preferences after the engine reset and before the scene loads, so the scene's
    /// startup code reads them. A null argument leaves that key alone; a fresh Menu then shows
    /// level 1 and "Blue", as LevelSelect_NewSaveAndMusicBox checks.
    /// </summary>
    static void Start(string scene, int? level = null, string diskColor = null)
    {
        Engine.Reset();
        Scenes.Register();
        if (level.HasValue) PlayerPrefs.SetInt("CurrentLevel", level.Value);
        if (diskColor != null) PlayerPrefs.SetString("DiskColor", diskColor);
        Engine.LoadScene(scene);
    }

    static void Do(params string[] lines)
    {
        // Commands run in the given order, and game time passes only on "wait" lines. That is why
        // every "press" here is followed by a wait before the result is checked.
        foreach (var line in lines) Commands.Execute(line);
    }

    /// <summary>
    /// Returns null when no object of that name exists, which the disk-lifetime and boss-star
    /// checks rely on. Get&lt;T&gt; and the helpers below would throw instead.
    /// </summary>
    static GameObject Obj(string name) => Engine.Find(name);
    static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();
    static Vector3 Pos(string name) => Obj(name).transform.position;
    static bool Active(string name) => Obj(name).activeInHierarchy;
    /// <summary>
    /// Counts entries rather than testing for presence, so an unchanged count proves a repeated
    /// jump or hit was refused.
    /// </summary>
    static int Count(string name, string trigger) => Get<Animator>(name).triggers.Count(t => t == trigger);

    /// <summary>
    /// Reads the named member through Scenes.Field and casts its value. A wrong T fails with an
    /// InvalidCastException, not a silent default.
    /// </summary>
    static T Field<T>(object target, string name) => (T)Scenes.Field(target, name).GetValue(target);

    /// <summary>A disk as the player's throw makes it, in front of the spawn, after its first frame.</summary>
    static GameObject NewDisk()
    {
        // Copies the player's disk prefab at (0,1,1) with no rotation. The frame that follows lets
        // the copy's startup run before a caller collides it or sets its velocity.
        var disk = UnityEngine.Object.Instantiate(Field<Transform>(Get<PlayerController>("Player"), "disk"), new Vector3(0, 1, 1), Quaternion.identity);
        Engine.Frame();
        return disk.gameObject;
    }

    /// <summary>
    /// The bound is inclusive. For example, expected 5 with actual 5.12 passes at tolerance 0.15
    /// but fails at the default 0.05.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.05f) =>
        Assert.True(Math.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");

    // ---- one test a job ----

    [Fact]
    public void Job01_LoadingBarFillsOverSixSecondsThenMenuLoads()
    {
        Start("Loading");
        // The bar fills linearly over six seconds, so three seconds gives 0.5.
        Do("wait 3");
        Near(0.5f, Get<Image>("Bar").fillAmount, 0.01f);
        // At 5.9 s the scene has not changed yet; the extra 0.2 s crosses six seconds and the Menu
        // loads.
        Do("wait 2.9");
        Assert.Equal("Loading", Engine.ActiveScene);
        Do("wait 0.2");
        Assert.Equal("Menu", Engine.ActiveScene);
    }

    [Fact]
    public void Job02_LevelSelectShowsSavedProgress()
    {
        Start("Menu", 5, "Red");
        // With saved level 5, the first 8 portals are visible. Portals 1 to 5 have child 1 shown
        // and their collider on. Only portals 1 to 4 show child 0. Portal9 (i = 8) stays hidden.
        for (int i = 0; i < 17; i++)
        {
            var portal = Obj("Portal" + (i + 1)).transform;
            Assert.Equal(i < 8, portal.gameObject.activeSelf);
            Assert.Equal(i < 5, portal.GetChild(1).gameObject.activeSelf);
            Assert.Equal(i < 5, portal.GetComponent<Collider>().enabled);
            Assert.Equal(i < 4, portal.GetChild(0).gameObject.activeSelf);
        }
        Assert.True(Active("Diamond1"));
        Assert.False(Active("Diamond2"));
        Assert.False(Active("TutorialOutdoors"));
        Assert.False(Active("MusicBox"));
        // The shared disk material follows the saved DiskColor.
        Assert.Equal(Color.red, Scenes.DiskMaterial.color);
    }

    [Fact]
    public void Job03_WalkAndAim()
    {
        Start("1");
        Do("axis Horizontal 1", "wait 1");
        // One second at full axis moves about 5 units along +x and turns the player to yaw 90.
        Near(5, Pos("Player").x, 0.15f);
        Near(90, Obj("Player").transform.eulerAngles.y, 3);
        Assert.True(Get<Animator>("Skin").GetBool("Walk"));
        Assert.InRange(Pos("CamRotHorizontal").x, 2, 5);

        // A right-stick axis of -1 turns the player to 270 within 0.05 s and shows the joystick
        // aim line.
        Do("axis Horizontal 0", "axis HorizontalRight -1", "wait 0.05");
        Near(270, Obj("Player").transform.eulerAngles.y, 0.5f);
        Assert.True(Active("JoystickCamLine"));

        // With the default 1920 x 1080 screen, the mouse at (1700, 300) lies right of centre.
        // After 1.5 s the player must face AimPivot.
        Do("axis HorizontalRight 0", "mouse 1700 300", "wait 1.5");
        var aim = Pos("AimPivot") - Pos("Player");
        // Atan2(x, z) measures yaw from +z toward +x. An aim of (1,0,0) gives 90 degrees, matching
        // how eulerAngles.y is compared.
        Near(MathF.Atan2(aim.x, aim.z) * 180 / MathF.PI, Obj("Player").transform.eulerAngles.y, 1);
        Assert.True(Pos("Cursor").x > Pos("Camera").x);
    }

    [Fact]
    public void Job04_JumpOnlyFromGroundWithDelayAndJumperPads()
    {
        Start("1");
        // The first 0.1 s lets the player settle on the ground before the jump.
        Do("wait 0.1", "press Jump", "wait 0.05");
        Assert.Equal(1, Count("Skin", "Jump"));
        Assert.True(Get<Rigidbody>("Player").velocity.y > 4);
        // A second press 0.05 s after the jump is refused, so the trigger count stays at 1.
        Do("press Jump", "wait 0.05");
        Assert.Equal(1, Count("Skin", "Jump"));
        Do("wait 0.6", "press Jump", "wait 0.05");
        Assert.Equal(2, Count("Skin", "Jump"));
        // Raised 3 units and still airborne after 0.7 s, the player cannot jump. The floor line
        // and shadow show while in the air.
        Do("move Player 0 3 0", "wait 0.7", "press Jump", "wait 0.05");
        Assert.Equal(2, Count("Skin", "Jump"));
        Assert.True(Active("FloorLine") && Active("FloorShadow(Clone)"));

        // A jumper pad sets the player's velocity to exactly (0,12,0) and gives the chicken about
        // 6 upward.
        Do("enter Player Jumper", "enter Chicken Jumper");
        Assert.Equal(new Vector3(0, 12, 0), Get<Rigidbody>("Player").velocity);
        Near(6, Get<Rigidbody>("Chicken").velocity.y);
    }

    [Fact]
    public void Job05_TakeTheDiskAndThrowIt()
    {
        Start("1");
        // Taking the disk hides the repository's copy and disables its collider. After 3.05 s both
        // come back.
        Do("wait 0.1", "enter Player DiskRepo");
        Assert.True(Active("HandDisk"));
        Assert.False(Active("RepoDisk"));
        Assert.False(Get<Collider>("DiskRepo").enabled);
        Do("wait 3.05");
        Assert.True(Active("RepoDisk"));
        Assert.True(Get<Collider>("DiskRepo").enabled);

        Do("press Fire1", "wait 0.05");
        Assert.False(Active("HandDisk"));
        // The throw leaves at 5.5 along +z, the way the player faces at spawn.
        Assert.Equal(new Vector3(0, 0, 5.5f), Get<Rigidbody>("Disk(Clone)").velocity);
        // Each wind-zone stay adds a small x push: about 0.14 to the disk and 0.18 to the player.
        Do("stay Disk(Clone) WindZone", "stay Player WindZone");
        Near(0.14f, Get<Rigidbody>("Disk(Clone)").velocity.x, 0.001f);
        Near(0.18f, Get<Rigidbody>("Player").velocity.x, 0.001f);
        // Counting the 0.05 s after the throw, the disk still exists at 6.75 s and is gone by 7.15
        // s.
        Do("wait 6.7");
        Assert.NotNull(Obj("Disk(Clone)"));
        Do("wait 0.4");
        Assert.Null(Obj("Disk(Clone)"));
    }

    [Fact]
    public void Job06_PortalsSendObjectsToTheirPair()
    {
        Start("1");
        var disk = NewDisk();
        Do("wait 0.05");
        disk.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 30);
        // Trigger returns true here, and the disk must land exactly on PortalB with its velocity
        // rewritten to (15,20,0). PortalB then closes.
        Assert.True(Engine.Trigger(disk, Obj("PortalA"), "OnTriggerEnter"));
        Assert.Equal(Pos("PortalB"), disk.transform.position);
        Assert.Equal(new Vector3(15, 20, 0), disk.GetComponent<Rigidbody>().velocity);
        Assert.True(Get<Portal>("PortalB").isClosed);

        // The chicken entering the closed PortalB is not moved and stays at its start (6,0,0).
        // After 1.05 s the portal has reopened and sends it to PortalA.
        Do("enter Chicken PortalB");
        Assert.Equal(new Vector3(6, 0, 0), Pos("Chicken"));
        Do("wait 1.05", "enter Chicken PortalB");
        Assert.Equal(Pos("PortalA"), Pos("Chicken"));
        Do("wait 1.05", "enter Player PortalA");
        Assert.Equal(Pos("PortalB"), Pos("Player"));
        // A player sent through a portal is flagged ThrowedByPortal.
        Assert.True(Get<PlayerController>("Player").ThrowedByPortal);

        Do("wait 1.05", "enter Car PortalA");
        Assert.Equal(Pos("PortalB"), Pos("Car"));
        // The car also takes on PortalB's facing, not only its position.
        Assert.Equal(Obj("PortalB").transform.forward, Obj("Car").transform.forward);
        Do("wait 1.05");
        Assert.False(Get<Portal>("PortalB").isClosed);
    }

    [Fact]
    public void Job07_EnteringAnOpenPortalLoadsItsLevel()
    {
        // With saved level 2, Portal2 is open. Entering it disables the pause menu and centres the
        // player on the portal. After 2 s the player has shrunk to about 0.654.
        Start("Menu", 2);
        Do("enter Player Portal2", "wait 2");
        Assert.False(Get<PauseMenu>("Canvas").enabled);
        Assert.Equal(Pos("Portal2"), Pos("Player"));
        Near(1 - 0.6f / MathF.Sqrt(3), Obj("Player").transform.localScale.x);
        // The loading screen shows about 4 s after entry. Its bar reaches half after 2 more
        // seconds, and level "2" loads about 2 s after that.
        Do("wait 2.05");
        Assert.True(Active("LoadingScreen"));
        Do("wait 2");
        Near(0.5f, Get<Image>("Bar").fillAmount, 0.02f);
        Do("wait 2.05");
        Assert.Equal("2", Engine.ActiveScene);

        Start("Menu", 2);
        // Portal3 is locked at level 2, so nothing happens and the pause menu stays enabled.
        Do("enter Player Portal3");
        Assert.True(Get<PauseMenu>("Canvas").enabled);
    }

    [Fact]
    public void Job08_09_LevelAndMapStepsFinishOnDiskHits()
    {
        Start("1");
        Do("wait 0.05");
        Assert.True(Active("Activator1_1") && Active("Activator1_2") && Active("Gate1"));
        Assert.False(Active("Activator2_1") || Active("Bridge1"));
        // One activation particle is expected for each of the two live activators of step 1.
        Assert.Equal(2, Engine.Objects.Count(g => g.name == "ActivationParticle(Clone)"));
        Assert.Equal("StepIdleBottom", Get<Animator>("MapStep1").state);
        Assert.Equal("StepIdle", Get<Animator>("MapStep2").state);

        var disk = NewDisk();
        // One hit only removes its own activator. The bridge needs both step-1 activators.
        Engine.Collide(disk, Obj("Activator1_1"));
        Assert.False(Active("Bridge1") || Active("Activator1_1"));
        Assert.Equal("StepIdleBottom", Get<Animator>("MapStep1").state);

        Engine.Collide(disk, Obj("Activator1_2"));
        Assert.True(Active("Bridge1") && Active("Activator2_1") && Active("Gate2"));
        Assert.False(Active("Gate1") || Active("DiamondFragment") || Active("YellowChickenSpawner"));
        Assert.Equal("StepGoBottomToMiddle", Get<Animator>("MapStep1").state);
        Assert.Equal("StepIdle", Get<Animator>("MapStep2").state);

        var log = new StringWriter();
        var stdout = Console.Out;
        // Debug.Log writes to Console, so swapping Console.Out captures the completion message.
        // The finally block restores stdout even if Collide throws.
        Console.SetOut(log);
        try { Engine.Collide(disk, Obj("Activator2_1")); }
        finally { Console.SetOut(stdout); }
        Assert.True(Active("DiamondFragment") && Active("YellowChickenSpawner"));
        Assert.False(Active("Gate2"));
        Assert.Equal("StepLevel0", Get<Animator>("MapStep2").state);
        // Finishing the last step shows the diamond fragment, starts the yellow chicken spawner
        // and logs the completion message.
        Assert.Contains("Map Completed!!!", log.ToString());

        Do("wait 1.2");
        // The spawner has produced three chickens within 1.2 s.
        Assert.Equal(3, Engine.Objects.Count(g => g.name == "YellowChicken(Clone)"));
    }

    [Fact]
    public void Job10_TouchingTheDiamondFinishesTheLevel()
    {
        // Level 3 is the newest level here, so touching the diamond raises the saved level to 4
        // and stores "LEVEL_3". Progress_RisesOnlyOnTheNewestLevel shows the other case.
        Start("3", 3);
        Obj("DiamondFragment").SetActive(true);
        Do("hit Player DiamondFragment");
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("LEVEL_3", SteamUserStats.Stored);
        Assert.False(Get<AudioSource>("Camera").enabled);
        // The loading screen appears about 5 s after the touch, and the Menu loads about 4 s
        // later.
        Do("wait 5.05");
        Assert.True(Active("LoadingScreen"));
        Do("wait 4.05");
        Assert.Equal("Menu", Engine.ActiveScene);
    }

    [Fact]
    public void Job11_FallingBelowTheLevelComesBack()
    {
        Start("Menu", 2);
        // In the Menu a fallen player is left at y -7 for about 1.9 s. By 2.1 s it is back at
        // PlayerSpawn.
        Do("wait 0.05", "move Player 5 -7 5", "wait 1.9");
        Assert.Equal(-7, Pos("Player").y);
        Do("wait 0.2");
        Assert.Equal(Pos("PlayerSpawn"), Pos("Player"));

        Start("1");
        string loaded = null;
        // The handler is attached after Start, so the initial load is not recorded.
        Engine.SceneLoaded += name => loaded = name;
        Do("wait 0.05", "move Player 0 -7 0", "wait 2.5");
        // In a level, the screen fades to black and the same level reloads between 2.5 and 3.1 s
        // after the fall.
        Assert.True(Get<Image>("BackgroundBlack").color.a > 0.5f);
        Assert.Null(loaded);
        Do("wait 0.6");
        Assert.Equal("1", loaded);
    }

    [Fact]
    public void Job12_ADiskHitStopsAndKnocksThePlayer()
    {
        Start("1");
        Do("wait 0.05", "axis Horizontal 1");
        // Horizontal stays at 1 throughout. The hit replaces the velocity with (0,0,-10), and x
        // stays at 0 until between 0.9 and 1.2 s.
        Engine.Collide(NewDisk(), Obj("Player"));
        Assert.Equal(new Vector3(0, 0, -10), Get<Rigidbody>("Player").velocity);
        Assert.Equal(1, Count("Skin", "Hit"));
        Do("wait 0.9");
        Assert.Equal(0, Pos("Player").x);
        Do("wait 0.3");
        Assert.True(Pos("Player").x > 0.5f);
    }

    [Fact]
    public void Job13_CancelPausesWithSlidersSyncedAndResumes()
    {
        Start("1");
        // The mixer is set before pausing, and pausing copies its level into the slider.
        Do("send Canvas MusicMixer -20", "press Cancel", "wait 0.05");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Active("PauseScreen"));
        Assert.Equal(-20, Get<Slider>("MusicSlider").value);
        Do("press Cancel", "wait 0.05");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("PauseScreen"));
    }

    [Fact]
    public void Job14_BossFightStartsAfterTwelveSecondsAndMovesOnAtFifteen()
    {
        // At 11.9 s the boss ignores disks, and Collide reports false. By 12.1 s the fight music
        // plays.
        Start("17", 17);
        Do("wait 11.9");
        Assert.False(Engine.Collide(NewDisk(), Obj("BOSS")));
        Do("wait 0.2");
        Assert.True(Get<AudioSource>("Camera").isPlaying);
        // Five hits bring life to 15, the first stage change. The player moves to BossSpawn1 and
        // Map1 replaces Map0.
        for (int i = 0; i < 5; i++) Engine.Collide(NewDisk(), Obj("BOSS"));
        Assert.Equal(15, Get<Boss>("BOSS").life);
        Assert.Equal(Pos("BossSpawn1"), Pos("Player"));
        Assert.True(Active("Map1") && !Active("Map0"));
        Assert.False(Get<PlayerController>("Player").enabled);
        // During about 3 s the player controller is off while Maps slides to x -30. The second
        // attack follows about 1 s later.
        Do("wait 3.1");
        Assert.Equal(-30, Pos("Maps").x);
        Assert.True(Get<PlayerController>("Player").enabled);
        Do("wait 1.1");
        Assert.Contains("Attack2", Get<Animator>("BOSS").triggers);

        Do("send BOSS AnimationCamShake");
        Assert.Equal("CamShake", Get<Animator>("Camera").state);
    }

    [Fact]
    public void Job15_TheBossStarFinishesTheGameAndTheMenuShowsTheCreditsOnce()
    {
        Start("17", 17);
        // The boss star raises the saved level to 18, stores "Level_17", destroys the star and
        // disables the controller.
        Do("wait 0.05", "hit Player BossStar", "wait 0.05");
        Assert.Equal(18, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("Level_17", SteamUserStats.Stored);
        Assert.Null(Obj("BossStar"));
        Assert.False(Get<PlayerController>("Player").enabled);
        Do("wait 5");
        Assert.Equal(Color.white, Get<Image>("BackgroundWhite").color);
        // About 9 s after the star, the Menu loads with the credits, the music box and confetti.
        Do("wait 4.1");
        Assert.Equal("Menu", Engine.ActiveScene);
        Assert.True(Active("Credits") && Active("MusicBox"));
        Assert.Equal(15, Get<ParticleSystem>("Confetti1").emissionRate);
        // The credits hide after about 15 s, and reloading the Menu does not show them again.
        Do("wait 15.1");
        Assert.False(Active("Credits"));
        Engine.LoadScene("Menu");
        Assert.False(Active("Credits"));
    }

    [Fact]
    public void Job16_WalkingIntoAColourPicksTheDiskColour()
    {
        Start("Menu");
        // Walking into a colour both saves it and stores a "COLOR_" stat with that name.
        Do("enter Player Red");
        Assert.Equal("Red", PlayerPrefs.GetString("DiskColor"));
        Assert.Equal(Color.red, Scenes.DiskMaterial.color);
        Assert.Contains("COLOR_Red", SteamUserStats.Stored);
    }

    [Fact]
    public void Job17_TheMusicBoxPartyLastsTwentySecondsThenRestsFive()
    {
        Start("Menu", 18);
        // At saved level 18, hitting the music box starts confetti at 15 and plays the "party"
        // clip exactly once.
        Do("hit Player MusicBox");
        Assert.Equal(15, Get<ParticleSystem>("Confetti2").emissionRate);
        Assert.Equal("party", Get<AudioSource>("Camera").played.Single().name);
        Do("wait 20.1");
        Assert.Equal(0, Get<ParticleSystem>("Confetti2").emissionRate);
        // After the 20 s party, a hit during the 5 s rest is ignored. A hit after the rest
        // restarts it.
        Do("hit Player MusicBox");
        Assert.Equal(0, Get<ParticleSystem>("Confetti2").emissionRate);
        Do("wait 5", "hit Player MusicBox");
        Assert.Equal(15, Get<ParticleSystem>("Confetti2").emissionRate);
    }

    [Fact]
    public void Job18_AMusicZoneSwitchesTheMusicAndFadesToItsProfile()
    {
        Start("Menu");
        // Entering a zone swaps and plays its music. The volume's weight fades, reaching 0.3 to
        // 0.7 at 0.25 s and above 0.95 with the zone's profile by 1.25 s.
        Do("enter Player ZoneNight");
        Assert.Equal("ZoneNightMusic", Get<AudioSource>("MusicZones").clip.name);
        Assert.True(Get<AudioSource>("MusicZones").isPlaying);
        Do("wait 0.25");
        Assert.InRange(Get<PostProcessVolume>("PostProcess").weight, 0.3f, 0.7f);
        Do("wait 1");
        Assert.Equal("ZoneNightProfile", Get<PostProcessVolume>("PostProcess").profile.name);
        Assert.True(Get<PostProcessVolume>("PostProcess").weight > 0.95f);
    }

    [Fact]
    public void Job19_MenuChickensAppearNeverTwoAtOnePoint()
    {
        Start("Menu");
        // After 120 s, each spawn point holds at most one chicken, and at least one exists.
        Do("wait 120");
        var points = new[] { "IdleSpawn1", "IdleSpawn2", "IdleSpawn3", "RunnerSpawn" }.Select(n => Obj(n).transform.childCount).ToList();
        Assert.All(points, n => Assert.InRange(n, 0, 1));
        Assert.True(points.Sum() > 0);
    }

    [Fact]
    public void Job20_CarJumpFromRestAndCameraFollowPerFrameInsideTheCar()
    {
        Start("1");
        // A car jump from rest sets exactly (0,6,0) and counts as one jump.
        Do("wait 0.1", "send Player PlayerJumpCar");
        Assert.Equal(new Vector3(0, 6, 0), Get<Rigidbody>("Player").velocity);
        Assert.Equal(1, Count("Skin", "Jump"));

        Do("send Player insideCar 1", "move Player 10 0 0");
        // Inside the car, the camera pivot must move toward the player on every single frame, not
        // only after a delay.
        for (int i = 0; i < 5; i++)
        {
            float before = Pos("CamRotHorizontal").x;
            Engine.Frame();
            Assert.True(Pos("CamRotHorizontal").x > before);
        }
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void LevelSelect_NewSaveAndMusicBox()
    {
        Start("Menu");
        // A fresh save gives level 1 and Blue. Portals 1 to 4 are visible, only Portal1 accepts
        // entry, and the tutorial shows.
        Assert.True(Active("TutorialOutdoors"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("Blue", PlayerPrefs.GetString("DiskColor"));
        Assert.True(Active("Portal4") && !Active("Portal5"));
        Assert.True(Get<Collider>("Portal1").enabled && !Get<Collider>("Portal2").enabled);
        Assert.False(Active("Finished"));

        Start("Menu", 18);
        Assert.True(Active("MusicBox") && Active("Diamond4") && Active("Portal17"));
    }

    [Fact]
    public void Progress_RisesOnlyOnTheNewestLevel()
    {
        Start("2", 5);
        Obj("DiamondFragment").SetActive(true);
        Do("hit Player DiamondFragment");
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
        // Replaying level 2 with saved level 5 leaves progress at 5 and stores no stat.
        Assert.Empty(SteamUserStats.Stored);
    }

    [Fact]
    public void Throw_RefusedAgainstAWallAndWhilePaused_DiskDiesOnItsFourthHitOrAChicken()
    {
        Start("1");
        // Standing at z 11, the throw is refused against the wall. Next the pause blocks it, and
        // only after unpausing does a disk appear.
        Do("wait 0.05", "enter Player DiskRepo", "move Player 0 0 11", "press Fire1", "wait 0.05");
        Assert.Null(Obj("Disk(Clone)"));
        Do("move Player 0 0 0", "press Cancel", "wait 0.05", "press Fire1", "wait 0.05");
        Assert.Null(Obj("Disk(Clone)"));
        Do("press Cancel", "wait 0.05", "press Fire1", "wait 0.05");
        Assert.NotNull(Obj("Disk(Clone)"));

        // Three wall hits leave the disk alive, and the fourth destroys it.
        for (int i = 0; i < 3; i++) Do("hit Disk(Clone) Wall");
        Do("wait 0.05");
        Assert.NotNull(Obj("Disk(Clone)"));
        Do("hit Disk(Clone) Wall", "wait 0.05");
        Assert.Null(Obj("Disk(Clone)"));

        var disk = NewDisk();
        Engine.Collide(disk, Obj("Chicken"));
        Do("wait 0.05");
        // The destroyed disk's object converts to false after hitting a chicken.
        Assert.False(disk);
    }

    [Fact]
    public void Boss_StagesAtTenFiveAndZero_FallsRestartAtTheCheckpointOnlyWhenBeaten()
    {
        Start("17", 17);
        Do("wait 12.1");
        var boss = Get<Boss>("BOSS");
        // Stages fall at life 15, 10, 5 and 0. For example, life 5 is stage 3: the player moves to
        // BossSpawn3, Map3 shows, and Maps ends near x -90.
        for (int life = 15, stage = 1; life >= 0; life -= 5, stage++)
        {
            while (boss.life > life) Engine.Collide(NewDisk(), Obj("BOSS"));
            Assert.Equal(Pos("BossSpawn" + stage), Pos("Player"));
            Assert.True(Active("Map" + stage) && !Active("Map" + (stage - 1)));
            Do("wait 3.1");
            Near(-30 * stage, Pos("Maps").x);
        }
        Assert.True(Get<FollowPlayer>("CamRotHorizontal").enabled);
        Do("wait 1.1");
        Assert.Contains("Attack5", Get<Animator>("BOSS").triggers);
        Do("wait 6");
        // After the final stage the player's collider is on at about 7 s and off again 2 s later.
        Assert.True(Get<Collider>("Player").enabled);
        Do("wait 2");
        Assert.False(Get<Collider>("Player").enabled);

        // Falling after the boss is beaten returns the player to BossSpawn4, with BossParent back
        // near z 0.
        Do("move Player 0 -7 -14", "wait 2.1");
        Assert.True(Get<Collider>("Player").enabled);
        Assert.Equal(Pos("BossSpawn4"), Pos("Player"));
        Near(0, Pos("BossParent").z, 0.3f);

        Start("17", 17);
        string loaded = null;
        Engine.SceneLoaded += name => loaded = name;
        // Falling in a fight that is not yet beaten reloads scene "17" within 5.3 s.
        Do("wait 0.05", "move Player 0 -7 0", "wait 5.3");
        Assert.Equal("17", loaded);
    }

    [Fact]
    public void PauseMenu_ButtonsScreenToggleMixersReloadMenuAndQuit()
    {
        Start("1");
        Do("send Canvas PauseGame");
        Assert.Equal(0, Time.timeScale);
        Do("send Canvas UnPauseGame");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("PauseScreen"));

        Do("wait 0.05", "send Canvas ToggleScreen");
        Assert.Equal(1, PlayerPrefs.GetInt("toggle"));
        // 1344 x 756 is 70% of the 1920 x 1080 default. The "toggle" preference records the
        // windowed state, and toggling again restores full screen.
        Assert.Equal((1344, 756, false), (Screen.width, Screen.height, Screen.fullScreen));
        Do("send Canvas ToggleScreen");
        Assert.Equal(0, PlayerPrefs.GetInt("toggle"));
        Assert.True(Screen.fullScreen);

        Do("send Canvas EffectsMixer -5", "send Canvas PauseGame");
        // The mixer holds -5, and pausing copies it into the effects slider.
        Assert.True(Get<PauseMenu>("Canvas").mixerEffects.GetFloat("effectsVol", out var effects) && effects == -5);
        Assert.Equal(-5, Get<Slider>("EffectsSlider").value);

        string loaded = null;
        Engine.SceneLoaded += name => loaded = name;
        Do("send Canvas ReloadScene", "wait 0.05");
        // Reloading restores timeScale to 1 along with level "1".
        Assert.Equal(("1", 1f), (loaded, Time.timeScale));
        Do("send Canvas GoToMenu", "wait 4.1");
        Assert.Equal("Menu", loaded);
        // ExitGame sets Application.quitRequested through Application.Quit.
        Do("send Canvas ExitGame");
        Assert.True(Application.quitRequested);
    }
}
