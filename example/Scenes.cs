// The engine's part: the game's scenes, built in code as the engine's loader builds them from its
// scene files (objects, components, serialized fields set by reflection). Placeholder objects
// stand in for art; the assets (clips, materials, mixers, profiles) are plain stand-in objects.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Register hands each scene builder to Engine.RegisterScene under a name; a builder makes objects
/// with Obj, attaches components with Add and sets their private fields through Field, as a scene
/// file would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Physics layers for level geometry; masks are built as 1 &lt;&lt; layer, so GroundLayer gives
    /// 256 and AimLayer 512.
    /// </summary>
    public const int GroundLayer = 8, AimLayer = 9;
    /// <summary>
    /// The same material object goes to the disk's renderer, to MainMenu as diskColor and to every
    /// colour picker, so a colour set on it through one holder is seen by the others.
    /// </summary>
    public static Material DiskMaterial;
    static AudioMixer musicMixer, effectsMixer;

    /// <summary>Registers every scene with the engine; the assets are made anew, as at a new start.</summary>
    public static void Register()
    {
        // The assets are rebuilt on each call, so scenes built afterwards get the new material and
        // mixers.
        DiskMaterial = new Material { name = "DiskMaterial", color = Color.cyan };
        musicMixer = new AudioMixer { name = "Music" };
        // Each mixer starts with its volume parameter at 0, so reading musicVol or effectsVol
        // succeeds before the pause menu sets it.
        musicMixer.SetFloat("musicVol", 0);
        effectsMixer = new AudioMixer { name = "Effects" };
        effectsMixer.SetFloat("effectsVol", 0);
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Menu", Menu);
        // Scenes 1 to 16 share the Level builder and are built alike; 17 is the boss scene. These
        // names match the mapName Menu gives each portal.
        for (int i = 1; i <= 16; i++) Engine.RegisterScene(i.ToString(), Level);
        Engine.RegisterScene("17", Boss);
    }

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", int layer = 0, bool active = true)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) g.transform.SetParent(parent);
        g.transform.position = new Vector3(x, y, z);
        // An object is deactivated only after its tag, parent and position are set; Add still puts
        // components on it afterwards.
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>Adds a component and sets its fields from name and value pairs.</summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new() => Set(g.AddComponent<T>(), fields);

    /// <summary>
    /// Fields come as name and value pairs: "jumpForce", 6f, "runSpeed", 5f sets two fields.
    /// FieldInfo.SetValue does not convert numbers, so a float field must be given a float such as
    /// 0f and a LayerMask field a cast LayerMask; an odd count throws IndexOutOfRangeException.
    /// </summary>
    static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) Field(target, (string)fields[i]).SetValue(target, fields[i + 1]);
        return target;
    }

    /// <summary>A serialized field of the object, private ones and those of its base types too.</summary>
    public static FieldInfo Field(object target, string name)
    {
        // GetField on a type does not return private fields declared on its base types, so each
        // class in the chain is asked in turn; the most derived declaration of a name wins.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        // Names are case-sensitive; an unknown name throws here and the scene builder stops.
        throw new System.ArgumentException($"{target.GetType().Name} has no field {name}");
    }

    /// <summary>
    /// The collider is a box sized in local units, so Ground, 400 by 1 by 400 at y -0.5, has its
    /// top face at y 0.
    /// </summary>
    static Collider Box(GameObject g, float sx = 1, float sy = 1, float sz = 1, bool trigger = false) =>
        Add<Collider>(g, "size", new Vector3(sx, sy, sz), "isTrigger", trigger);

    static AudioClip Clip(string name) => new AudioClip { name = name };
    static ParticleSystem Particles(string name, Transform parent = null) => Add<ParticleSystem>(Obj(name, parent));
    /// <summary>
    /// Callers keep either Prefab's result (shadow, chickens, activation particle) or the object
    /// they built (the disk).
    /// </summary>
    static T Prefab<T>(T obj) where T : Object => Engine.Prefab(obj);

    /// <summary>
    /// Makes count children named name1 to nameN, the i-th at x0 + dx * i from i = 1: Diamond with
    /// x0 -10 and dx 4 lands at x -6, -2, 2 and 6.
    /// </summary>
    static Transform[] Children(Transform parent, string name, int count, float x0, float dx, float z, bool active = true) =>
        Enumerable.Range(1, count).Select(i => Obj(name + i, parent, x0 + dx * i, 0, z, active: active).transform).ToArray();

    // ---- scenes ----

    static void Loading()
    {
        var screen = Obj("LoadingScreen");
        Add<Image>(Obj("Background", screen.transform));
        // Image's default fillAmount is 1, so the bar is set to start empty.
        Add<Image>(Obj("Bar", screen.transform), "fillAmount", 0f);
        // The loading screen script is given its own object as the loading screen.
        Add<MenuScreen>(screen, "loadingScreen", screen.transform);
    }

    /// <summary>The player, the camera rig, the fades, the pause canvas, a disk repo and the cursor.</summary>
    static GameObject Rig(float spawnZ, bool firstSpawn, bool followEnabled)
    {
        // The wall spans y 0 to 4 at z 12; the aim plane is a thin sheet at y 20, the only object
        // on AimLayer.
        Box(Obj("Ground", null, 0, -0.5f, 0, layer: GroundLayer), 400, 1, 400);
        Box(Obj("Wall", null, 0, 2, 12, layer: GroundLayer), 6, 4, 1);
        Box(Obj("AimPlane", null, 0, 20, 0, layer: AimLayer), 400, 0.1f, 400);

        var player = Obj("Player", null, 0, 0, spawnZ, "Player");
        Add<Animator>(Obj("Skin", player.transform, 0, 0, spawnZ));
        var diskPivot = Obj("DiskPivot", player.transform, 0, 1, spawnZ + 1);
        // The hand disk and the joystick line start hidden.
        var handDisk = Obj("HandDisk", player.transform, 0, 1, spawnZ + 0.5f, active: false);
        var floorLine = Add<LineRenderer>(Obj("FloorLine", player.transform, 0, 0, spawnZ));
        var joystickLine = Obj("JoystickCamLine", player.transform, 0, 0, spawnZ, active: false);
        Add<Rigidbody>(player);
        Add<CapsuleCollider>(player, "center", new Vector3(0, 1, 0), "size", new Vector3(1, 2, 1));
        Add<AudioSource>(player);

        // The disk is built in the scene and also passed to Prefab; PlayerController's disk field
        // gets the scene object, not Prefab's result.
        var disk = Obj("Disk", tag: "Disk");
        Add<Disk>(disk, "hitClip", Clip("diskHit"));
        Add<Rigidbody>(disk);
        Add<AudioSource>(disk);
        Box(disk, 0.5f, 0.1f, 0.5f);
        Add<MeshRenderer>(disk, "material", DiskMaterial);
        Prefab(disk);
        var shadow = Prefab(Obj("FloorShadow"));

        // Names must match PlayerController's fields exactly, including case as in JumpParticle.
        // Ground and floor shadow masks are both 256, the aim mask 512. Only Menu, with firstSpawn
        // true, gets a first-spawn point two units behind the spawn; other scenes set null.
        Add<PlayerController>(player,
            "targetRotPivot", Obj("AimPivot").transform,
            "raycastPlaneLayer", (LayerMask)(1 << AimLayer), "groundLayer", (LayerMask)(1 << GroundLayer), "floorShadowLayer", (LayerMask)(1 << GroundLayer),
            "disk", disk.transform, "diskPivot", diskPivot.transform,
            "runParticle", Particles("RunParticle", player.transform), "JumpParticle", Particles("JumpParticle", player.transform),
            "handDisk", handDisk.transform, "floorLine", floorLine, "floorShadow", shadow.transform, "joystickCamLine", joystickLine.transform,
            "playerSpawn", Obj("PlayerSpawn", null, 0, 0, spawnZ).transform,
            "playerSpawnFirst", firstSpawn ? Obj("PlayerSpawnFirst", null, 0, 0, spawnZ - 2).transform : null,
            "jumpForce", 6f, "runSpeed", 5f, "fallSpeed", 1f,
            "throwSound", Clip("throw"), "fallSound", Clip("fall"), "hitGroundSound", Clip("hitGround"), "jumpSound", Clip("jump"),
            "winSound", Clip("win"), "takeDiskSound", Clip("takeDisk"), "footStepsSound", Clip("footSteps"), "bossStarSound", Clip("bossStar"));

        var rig = Obj("CamRotHorizontal", null, 0, 0, spawnZ);
        // Tagged MainCamera so Camera.main finds it; it sits 6 up and 8 behind the spawn inside
        // the horizontal rotation rig.
        var camera = Obj("Camera", rig.transform, 0, 6, spawnZ - 8, "MainCamera");
        Add<Camera>(camera);
        Add<AudioSource>(camera);
        // FollowPlayer is turned off for the boss scene, which adds BossFightCamera to the camera
        // instead.
        Add<FollowPlayer>(rig).enabled = followEnabled;

        // Two fade layers, black and white, each with an OpenChickenMask holding its own Image.
        foreach (var name in new[] { "BackgroundBlack", "BackgroundWhite" })
        {
            var background = Obj(name);
            Add<OpenChickenMask>(background, "sr", Add<Image>(background));
        }

        var canvas = Obj("Canvas");
        // This loading screen starts hidden; PauseMenu receives it, and Menu finds it by name for
        // its portals.
        var loading = Obj("LoadingScreen", canvas.transform, active: false);
        Obj("Background", loading.transform);
        Obj("Title", loading.transform);
        Add<Image>(Obj("Bar", loading.transform), "fillAmount", 0f);
        Add<PauseMenu>(canvas,
            "pauseScreen", Obj("PauseScreen", canvas.transform, active: false).transform,
            "pauseAsource", Add<AudioSource>(canvas), "clip", Clip("click"), "loadingScreen", loading.transform,
            "musicSlider", Add<Slider>(Obj("MusicSlider", canvas.transform)), "effectsSlider", Add<Slider>(Obj("EffectsSlider", canvas.transform)),
            "mixerMusic", musicMixer, "mixerEffects", effectsMixer);

        // The disk repo is a unit trigger box at x 3 with a display disk as child.
        var repo = Obj("DiskRepo", null, 3, 0, spawnZ);
        Box(repo, 1, 1, 1, true);
        Add<DiskRepo>(repo, "disk", Obj("RepoDisk", repo.transform, 3, 0.5f, spawnZ).transform);
        // Cursor has no components here; Menu adds CustomPointer to it and Level hands its
        // transform to MousePointer, both finding it by name.
        Obj("Cursor");
        return canvas;
    }

    static void Menu()
    {
        // inMenu is set on the rig's FollowPlayer after Rig has added it.
        var canvas = Rig(0, true, true);
        Engine.Find("CamRotHorizontal").GetComponent<FollowPlayer>().inMenu = true;
        var loading = Engine.Find("LoadingScreen").transform;

        // Seventeen portals, Portal1 to Portal17, stand at z 20 and x = i * 3 - 24, from -24 to
        // 24; each has hidden Finished and Open children and names the scene of its number.
        var portals = new Transform[17];
        for (int i = 0; i < 17; i++)
        {
            var portal = Obj("Portal" + (i + 1), null, i * 3 - 24, 0, 20);
            Obj("Finished", portal.transform, active: false);
            Obj("Open", portal.transform, active: false);
            Box(portal, 1, 2, 1, true);
            Add<AudioSource>(portal);
            Add<LevelPortal>(portal, "mapName", (i + 1).ToString(), "audio", Clip("portal"), "loadingScreen", loading);
            portals[i] = portal.transform;
        }
        var musicBox = Obj("MusicBox", null, -6, 0, 4);
        Box(musicBox);
        Add<ActivateParty>(musicBox, "music", Clip("party"),
            "confeti", new[] { Particles("Confetti1", musicBox.transform), Particles("Confetti2", musicBox.transform) });
        var credits = Obj("Credits", canvas.transform, active: false);
        Add<Image>(credits);
        // MainMenu receives the portals in order, four hidden diamonds at z 26 and the shared disk
        // material.
        Add<MainMenu>(Obj("MainMenu"),
            "portalList", portals, "diamondList", Children(null, "Diamond", 4, -10, 4, 26, false),
            "musicBox", musicBox.transform, "tutorialOutdoors", Obj("TutorialOutdoors", active: false).transform,
            "diskColor", DiskMaterial, "endGameMusic", Clip("endGame"), "creditImg", credits.transform);

        // Three colour pickers at z -4; the one named Blue sets cyan. All share DiskMaterial and
        // differ in target colour and name.
        foreach (var (name, color, x) in new[] { ("Yellow", Color.yellow, -4f), ("Blue", Color.cyan, -2f), ("Red", Color.red, 2f) })
        {
            var picker = Obj(name, null, x, 0, -4);
            Box(picker, 1, 1, 1, true);
            Add<AudioSource>(picker);
            Add<YellowDisk>(picker, "material", DiskMaterial, "targetColor", color, "targetColorName", name, "collectSound", Clip("collect"));
        }

        // One post-process volume; each music zone holds a reference to it and its own profile.
        var volume = Add<PostProcessVolume>(Obj("PostProcess"), "profile", new PostProcessProfile { name = "Day" });
        var zones = Obj("MusicZones");
        Add<AudioSource>(zones);
        // Day zone at x -12, night zone at x 12, both 6 by 4 by 6 triggers under MusicZones, which
        // holds the audio source.
        foreach (var (name, x) in new[] { ("ZoneDay", -12f), ("ZoneNight", 12f) })
        {
            var zone = Obj(name, zones.transform, x, 0, 8);
            Box(zone, 6, 4, 6, true);
            Add<MenuAudioTrigger>(zone, "myClip", Clip(name + "Music"), "ppP", new PostProcessProfile { name = name + "Profile" }, "ppV", volume);
        }

        var spawner = Obj("ChickenSpawner");
        // Chicken templates come from Prefab; idle spawn points stand at x 9, 12 and 15 and the
        // runner spawn at x 16, all at z -8.
        Add<ChickenSpawnerMainMenu>(spawner,
            "idleChicken", Chicken("IdleChicken").transform, "runnerChicken", Chicken("RunnerChicken").transform,
            "idleSpawners", Children(spawner.transform, "IdleSpawn", 3, 6, 3, -8), "runnerSpawn", Obj("RunnerSpawn", spawner.transform, 16, 0, -8).transform);
        Add<CustomPointer>(Engine.Find("Cursor"));
        Add<CameraFacing>(Obj("Sign", null, 0, 1, 6));
    }

    static GameObject Chicken(string name)
    {
        // A chicken template: tagged Chicken, with a box collider and a rigidbody; the caller
        // keeps what Prefab returns.
        var chicken = Obj(name, tag: "Chicken");
        Box(chicken);
        Add<Rigidbody>(chicken);
        return Prefab(chicken);
    }

    /// <summary>Two steps: two activators, then one; the diamond is shown by the last step.</summary>
    static void Level()
    {
        Rig(0, false, true);
        // The yellow chicken spawner starts hidden and is listed as ObjectActivation's final-stage
        // spawner.
        var spawner = Obj("YellowChickenSpawner", null, 8, 0, 8, active: false);
        Add<YellowChickenSpawner>(spawner, "spawnedChickens", new List<Transform>(), "chickensCountSameTime", 3,
            "yellowChickenPrefab", Chicken("YellowChicken").transform);

        var steps = Obj("Steps");
        // Step 1 has two activators and shows Bridge1; step 2 has one and shows DiamondFragment,
        // matching objsCount 2 and 1 below.
        var step1 = Step(steps.transform, 1, 2, "Bridge1");
        var step2 = Step(steps.transform, 2, 1, "DiamondFragment");
        // DiamondFragment is made as a plain object inside step 2, so it is found by name and
        // given its box and script afterwards.
        var diamond = Engine.Find("DiamondFragment");
        Box(diamond);
        Add<DiamondFragment>(diamond);
        Add<ObjectActivation>(steps, "activationList", new List<Transform> { step1, step2 },
            "activationParticle", Prefab(Add<ParticleSystem>(Obj("ActivationParticle"))),
            "finalStageChickenSpawner", new List<Transform> { spawner.transform });

        // Two animated map steps; the Map gives one object count and one activation animation per
        // step, in step order.
        var mapSteps = Obj("MapSteps");
        Add<Animator>(Obj("MapStep1", mapSteps.transform, -3, 0, 10));
        Add<Animator>(Obj("MapStep2", mapSteps.transform, 3, 0, 10));
        Add<GameManager>(Obj("GameManager"), "levelCompletedParticles", Particles("LevelCompletedParticles").transform,
            "currentMap", new Map
            {
                mainObject = mapSteps.transform, objsCount = new List<int> { 2, 1 },
                sectedActivation = new[] { Map.activateAnim.StepGoBottomToMiddle, Map.activateAnim.StepLevel0 },
            });

        // The portals form a pair, each naming the other as outPortal; PortalB stands 1 up and is
        // turned -60, 90, 0.
        var portalA = Obj("PortalA", null, -8, 0, 4);
        var portalB = Obj("PortalB", null, 8, 1, 4);
        portalB.transform.eulerAngles = new Vector3(-60, 90, 0);
        foreach (var (portal, other) in new[] { (portalA, portalB), (portalB, portalA) })
        {
            Box(portal, 1, 2, 1, true);
            Add<AudioSource>(portal);
            Add<Portal>(portal, "outPortal", other.transform, "flashParticle", Particles("Flash", portal.transform), "portalSound", Clip("portal"));
        }

        var jumper = Obj("Jumper", null, -4, 0, -4);
        Box(jumper, 1, 0.2f, 1, true);
        Add<MeshRenderer>(jumper);
        Add<AudioSource>(jumper);
        Add<Jumper>(jumper, "jumpForcePlayer", 12, "jumpForceChicken", 300, "mat1", new Material { name = "JumperOff" },
            "mat2", new Material { name = "JumperOn" }, "jumpSound", Clip("jumper"));

        // The wind zone has no script, only its tag, a 90 degree turn about y and a 4-unit trigger
        // box.
        var wind = Obj("WindZone", null, 4, 0, -4, "WindZone");
        wind.transform.eulerAngles = new Vector3(0, 90, 0);
        Box(wind, 4, 4, 4, true);
        var chicken = Obj("Chicken", null, 6, 0, 0, "Chicken");
        Box(chicken);
        Add<Rigidbody>(chicken);
        var car = Obj("Car", null, -8, 0, -8);
        Box(car, 2, 1, 3);
        Add<Rigidbody>(car);
        Add<MousePointer>(Obj("MousePointer"), "pointer", Engine.Find("Cursor").transform);
    }

    /// <summary>A step: child 0 holds the activators under their holders, child 1 what the step shows, child 2 what it hides.</summary>
    static Transform Step(Transform parent, int number, int activators, string shows)
    {
        // Children are added in call order, so Activators, Shows and Hides become children 0, 1
        // and 2.
        var step = Obj("Step" + number, parent);
        var holders = Obj("Activators", step.transform);
        for (int i = 1; i <= activators; i++)
        {
            // Each activator sits one unit above its own holder: for step 2, activator 1 the
            // holder is at (2, 0, 8) and the activator at (2, 1, 8).
            var activator = Obj($"Activator{number}_{i}", Obj($"Holder{number}_{i}", holders.transform, i * 2, 0, number * 4).transform, i * 2, 1, number * 4);
            Box(activator);
            Add<Activator>(activator);
        }
        // The shown object goes at z number * 4 + 2 and the gate just before it at number * 4 + 1,
        // so step 1 puts Gate1 at z 5 and Bridge1 at z 6.
        Obj(shows, Obj("Shows", step.transform).transform, 0, 1, number * 4 + 2);
        Obj("Gate" + number, Obj("Hides", step.transform).transform, 0, 1, number * 4 + 1);
        return step.transform;
    }

    static void Boss()
    {
        // The player spawns at z -10 with FollowPlayer off; the camera gets an Animator and
        // BossFightCamera instead.
        Rig(-10, false, false);
        var camera = Engine.Find("Camera");
        Add<Animator>(camera);
        Add<BossFightCamera>(camera);

        var maps = Obj("Maps");
        // Five maps 30 units apart along x, of which only Map0 starts active, and five player
        // spawns from z -10 to -14.
        var mapList = Enumerable.Range(0, 5).Select(i => Obj("Map" + i, maps.transform, i * 30, 0, 0, active: i == 0).transform).ToArray();
        var spawns = Enumerable.Range(0, 5).Select(i => Obj("BossSpawn" + i, null, 0, 0, -10 - i).transform).ToArray();
        var parent = Obj("BossParent", null, -1.45f, 1, 10);
        // The boss is tagged Chicken and sits at its parent's point; its capsule, audio source and
        // the player found by name are passed to Boss.
        var boss = Obj("BOSS", parent.transform, -1.45f, 1, 10, "Chicken");
        Add<Animator>(boss);
        Add<Rigidbody>(boss);
        var capsule = Add<CapsuleCollider>(boss, "center", new Vector3(0, 1, 0), "size", new Vector3(3, 4, 3));
        Add<Boss>(boss, "aSource", Add<AudioSource>(boss), "selfMat", new Material { name = "BossMaterial" },
            "playerSpawns", spawns, "maps", mapList, "player", Engine.Find("Player").transform, "capsule", capsule,
            "impatcSound", Clip("impact"), "windstormSound", Clip("windstorm"), "bossHitSound", Clip("bossHit"), "faceHitSound", Clip("faceHit"));
        // The beak is a box 1.5 units in front of the boss body, toward the player, with its own
        // audio source.
        var beak = Obj("Beak", boss.transform, -1.45f, 2, 8.5f);
        Box(beak);
        Add<AudioSource>(beak);
        Add<BossBico>(beak, "faceHitSound", Clip("faceHit"));
        // A plain solid box far back at z -130, with no script.
        Box(Obj("BossStar", null, 0, 1, -130));
    }
}
