/*
 * Builds the game scene from code in one pass. Build takes the shared asset set and services,
 * fills the prefab slots, and places the camera, HUD, world, bot areas, missions and interface,
 * then calls services.Reader and finally Kit.Wake. Every object made with no parent starts
 * inactive and is registered as a root, so its Awake waits for Wake, when all fields are already
 * wired. Wolf, bot, den and mark prefabs hang under services.holder, while the stray, the prey
 * deer, the point containers and the world pieces are roots of their own.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene "game": the services, the map, the camera following the player's animal, the HUD
/// with the ability buttons, the world (ground, lake, wall, rock, food, a lookout), bot areas and
/// their prefabs, the missions, records, tutorial, ads and the in-game shop.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        // Clears the root lists first, so Wake at the end activates only the roots built for this
        // scene.
        Kit.Forget();
        // This is the same Assets instance the menu used, because Load keeps it in Assets.Loaded,
        // so whatever the menu set on the kinds carries over.
        Assets assets = Assets.Load();
        Services services = Services.Build(assets);
        GamePrefabs prefabs = services.prefabs;
        GameObject holder = services.holder;
        prefabs.childGrowUpParticles = Kit.Obj("GrowUpParticles", holder, typeof(ParticleSystem));
        prefabs.mapMark = Mark("MapMark", holder);
        // The health bar prefab is a canvas under the holder, with a filled bar image inside a
        // frame panel.
        Canvas bar = Kit.Obj("HealthBarCanvas", holder, typeof(RectTransform)).AddComponent<Canvas>();
        Kit.Img("Bar", Kit.Panel("Frame", bar), Image.Type.Filled);
        prefabs.canvasHealthBar = bar;
        // One wolf prefab serves both as the only ally kind and, in Bots, as one of the forest
        // prefabs.
        Bot wolf = BotBuilder.Wolf(holder, assets);
        prefabs.allies = new Animal[] { wolf };
        // A stray of the player's side standing in front of it, to recruit (and a mother to be).
        Bot stray = BotBuilder.Wolf(Kit.Obj("Strays", null), assets).At(0f, 0f, 1.5f);
        // GetComponentInChildren needs includeInactive here because the Strays root stays inactive
        // until Wake; without true it would return null. A stand possibility of 0 replaces the 0.5
        // that BotBuilder sets.
        stray.GetComponentInChildren<PeacefulAbility>(true).standPossibility = 0f;
        GameObject den = Kit.Obj("Den", holder);
        // Every kind shares this one den as its home prefab, and its spawn target sits 1 m in
        // front of it.
        den.AddComponent<Home>().spawnObjectsTarget = Kit.Obj("SpawnTarget", den).At(0f, 0f, 1f).transform;
        foreach (Kind kind in assets.kinds)
        {
            kind.homePrefab = den;
        }

        Kit.Obj("MapController", null).AddComponent<MapController>().cameraHeight = 100f;
        MapLegendController legend = Kit.Obj("MapLegendController", null).AddComponent<MapLegendController>();
        legend.markPrefabs = new[] { Mark("ChildMark", holder), Mark("PetMark", holder), Mark("BossMark", holder), Mark("PointMark", holder) };

        Camera camera = Kit.Obj("Main Camera", null, typeof(Camera), typeof(AudioListener)).GetComponent<Camera>();
        // The MainCamera tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        Transform hud = Kit.Panel("HUD", services.canvas).transform;
        Player player = PlayerBuilder.Build(assets, hud);
        SmoothFollow follow = camera.gameObject.AddComponent<SmoothFollow>();
        // Transform.Find returns null when the player has no child of that name, so the follow
        // depends on PlayerBuilder making children named CameraTarget and CameraStart.
        follow.target = player.transform.Find("CameraTarget");
        follow.wallClipStartPos = player.transform.Find("CameraStart");
        follow.positionDamping = 5f;
        follow.rotationDamping = 5f;
        follow.useWallClip = true;
        follow.wallClipMask = LayerMask.GetMask("Default");
        // These are empty rather than null, as editor-serialized fields would be, so code that
        // walks them sees no entries.
        follow.transparentRenderers = new Renderer[0];
        follow.materials = new List<Material>();
        // Opens the shop through a SetActive(true) persistent call; nothing is closed.
        Kit.Toggle("ShopButton", hud, services.shop.gameObject, null);
        AdditionalControls controls = Kit.Add<AdditionalControls>("Controls", hud);
        // Only Forward sets forward; Back keeps the default false.
        Kit.Obj("Forward", controls, typeof(RectTransform), typeof(Image)).AddComponent<ControlsButton>().forward = true;
        Kit.Obj("Back", controls, typeof(RectTransform), typeof(Image)).AddComponent<ControlsButton>();

        World();
        Bots(prefabs, holder, wolf);
        // With LevelMax 1 and four ages, Max(1, 3) + 2 gives 5 missions, with indices 0 to 4.
        Interface(services, Missions(Mathf.Max(MenuScene.LevelMax, assets.ages.Count - 1) + 2));
        Kit.Obj("RecordsCounter", null).AddComponent<RecordsCounter>();
        Kit.Obj("AdsControl", null).AddComponent<AdsControl>();
        services.Reader();
        // Wake must stay last. It activates every root made since Forget (except templates) in
        // creation order, so each Awake finds its fields already set.
        Kit.Wake();
    }

    private static void World()
    {
        // The ground spans y -1 to 0, so its top face is the height 0 where bots and meals are
        // placed.
        Solid("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f)).Layer("Ground");
        // The lake is a Water-layer trigger 1 m deep, lying inside the ground below its surface,
        // so animals enter it instead of colliding with it.
        Solid("Lake", new Vector3(0f, -0.5f, 25f), new Vector3(12f, 1f, 12f)).Layer("Water").GetComponent<BoxCollider>().isTrigger = true;
        // With a centre at y 3 and a height of 6, the wall stands on the ground from 0 to 6; the
        // rock rests from 0 to 1.5 the same way.
        Solid("Wall", new Vector3(-10f, 3f, 10f), new Vector3(1f, 6f, 10f));
        GameObject rock = Solid("Rock", new Vector3(4f, 0.75f, 10f), new Vector3(1.5f, 1.5f, 1.5f));
        rock.AddComponent<Breakeable>().strength = 20f;
        rock.AddComponent<Destroyable>();
        Meal("Berries", 0f, 5f);
        Meal("Meat", -2f, 4f);
        Meal("Apple", 6f, -6f);
        GameObject lookout = Kit.Obj("Lookout", null).At(0f, 0f, -12f);
        lookout.AddComponent<PointOfInterest>();
        // The sphere is fetched here rather than added, so it has to be on the lookout once
        // PointOfInterest is added; it becomes a 3 m trigger around the lookout.
        SphereCollider sight = lookout.GetComponent<SphereCollider>();
        sight.isTrigger = true;
        sight.radius = 3f;
    }

    private static void Bots(GamePrefabs prefabs, GameObject holder, Bot wolf)
    {
        // Sixteen forest points lie 22.5° apart, and their distance cycles by i % 4 through 20,
        // 33.3, 46.7 and 60 m.
        Transform forest = Points("BotPoints", 16, 20f, 60f, Vector3.zero);
        // A single point with near and far both 0 lands exactly on the centre (45, 0, 45).
        Transform bossPoints = Points("BossPoints", 1, 0f, 0f, new Vector3(45f, 0f, 45f));
        // Four car points sit 50 m out at 0°, 90°, 180° and 270°: (50,0,0), (0,0,50), (-50,0,0)
        // and (0,0,-50).
        Transform carPoints = Points("CarPoints", 4, 50f, 50f, Vector3.zero);
        prefabs.carPoints = carPoints.Childs();
        BotManager bots = Kit.Obj("BotManager", null).AddComponent<BotManager>();
        // Three ally points lie 3 m from the origin, 120° apart.
        bots.allysPointsContainer = Points("AllyPoints", 3, 3f, 3f, Vector3.zero);
        Bot deer = BotBuilder.Deer(holder);
        // A deer grazing near the start (it stands until hurt), for the player to hunt or bite.
        Bot prey = BotBuilder.Deer(null);
        // The prey is built with no parent, so unlike the deer prefab it is its own root and comes
        // alive at Wake. As with the stray, includeInactive is needed to reach its ability before
        // then.
        prey.GetComponentInChildren<PeacefulAbility>(true).standPossibility = 0f;
        prey.transform.position = new Vector3(3f, 0f, 3f);
        // Forest lists the deer prefab twice, next to the hyena, the boar and the shared wolf. The
        // den and road areas keep at most one bot each and do not destroy it on distance.
        bots.botAreas = new List<BotManager.BotArea>
        {
            new BotManager.BotArea { name = "Forest", pointsContainer = forest, minBotSpawnDistance = 15f, maxBotSpawnDistance = 90f, maxActiveBots = 8, botsPrefabs = new[] { deer, deer, BotBuilder.Hyena(holder), BotBuilder.Boar(holder), wolf } },
            new BotManager.BotArea { name = "Den", pointsContainer = bossPoints, destroyBotsOnDistance = false, minBotSpawnDistance = 0f, maxActiveBots = 1, botsPrefabs = new[] { BotBuilder.Bear(holder) } },
            new BotManager.BotArea { name = "Road", pointsContainer = carPoints, destroyBotsOnDistance = false, minBotSpawnDistance = 0f, maxActiveBots = 1, botsPrefabs = new[] { BotBuilder.Car(holder) } }
        };
    }

    /// <summary>
    /// A mission at each index the menu can store: the levels 1..LevelMax, or the age; mission 1
    /// leads on to the next, the last one makes up its tasks, the others are won.
    /// </summary>
    private static MissionManager Missions(int count)
    {
        GameObject manager = Kit.Obj("MissionManager", null);
        TaskType[][] tasks =
        {
            new[] { TaskType.Eat, TaskType.Scout },
            new[] { TaskType.KillPeacefulAnimal, TaskType.EatMeat },
            new[] { TaskType.FindFemale, TaskType.Destroy, TaskType.KillPredator, TaskType.GrowUp },
            new[] { TaskType.KillBoss, TaskType.EatMeat }
        };
        for (int i = 0; i < count; i++)
        {
            // Each mission is its own child object of the manager, and all of them exist before
            // MissionManager is added at the end.
            Mission mission = Kit.Add<Mission>("Mission" + i, manager);
            mission.tasks = new List<Task>();
            // For count 5, mission 4 generates, mission 1 launches the next, and missions 0, 2 and
            // 3 can win. With count 2, mission 1 is also the last, so it generates and does not
            // launch the next.
            mission.generate = i == count - 1;
            mission.launchNext = i == 1 && !mission.generate;
            mission.canWin = !mission.generate && !mission.launchNext;
            if (!mission.generate)
            {
                // Fixed tasks cycle through the four lists by i % 4, each task with a count of 1;
                // a generating mission gets none.
                foreach (TaskType type in tasks[i % tasks.Length])
                {
                    mission.tasks.Add(new Task(type, 1));
                }
            }
            // Rewards grow by 100 per index, so mission 0 pays 100 and mission 4 pays 500.
            mission.winReward = 100 * (i + 1);
            mission.availableTasksToGenerate = new[] { TaskType.Eat, TaskType.EatMeat, TaskType.EatPlant, TaskType.KillPeacefulAnimal, TaskType.KillPredator, TaskType.Scout, TaskType.Destroy };
        }
        return manager.AddComponent<MissionManager>();
    }

    private static void Interface(Services services, MissionManager missions)
    {
        Transform canvas = services.canvas;
        UIController ui = Kit.Obj("UIController", null).AddComponent<UIController>();
        // The progress and tutorial panels start hidden, while the records panel starts shown.
        ui.progressPanel = Kit.Panel("Progress", canvas, false);
        ui.progressIcon = Kit.Img("ProgressIcon", ui.progressPanel);
        ui.progressBar = Kit.Img("ProgressBar", ui.progressPanel, Image.Type.Filled);
        RecordsPanel records = Kit.Panel("Records", canvas).AddComponent<RecordsPanel>();
        records.distanceText = Kit.Label("Distance", records);
        records.killedText = Kit.Label("Killed", records);
        records.spawnedText = Kit.Label("Allies", records);
        records.rewardText = Kit.Label("Reward", records);
        ui.recordsPanel = records;

        Tutorial tutorial = Kit.Panel("Tutorial", canvas, false).AddComponent<Tutorial>();
        tutorial.panels = new[] { Kit.Label("TutorialMove", tutorial, "Move with the stick").gameObject, Kit.Label("TutorialEat", tutorial, "Eat to grow").gameObject, Kit.Label("TutorialShop", tutorial, "Upgrade in the shop").gameObject };
        tutorial.typesWhiteList = new List<string>();
        // The Next button calls Tutorial.NextPanel by name through a PersistentCall, and nameof
        // keeps that name checked at compile time.
        Kit.Btn("Next", tutorial, tutorial, nameof(Tutorial.NextPanel));
        Kit.Toggle("Help", canvas, tutorial.gameObject, null);
        services.game.tutorial = tutorial;

        GameObject win = Kit.Panel("WinPanel", canvas, false);
        services.game.winPanel = win;
        services.game.levelReward = Kit.Label("LevelReward", win);
        // NextMission carries two persistent calls, MissionManager.NextMission and
        // GameManager.ExitWin, and each one adds its own listener.
        Kit.Call(Kit.Btn("NextMission", win, missions, nameof(MissionManager.NextMission)), services.game, nameof(GameManager.ExitWin));
        // Restart and Reset sit on the canvas itself, outside the win panel.
        Kit.Btn("RestartMission", canvas, missions, nameof(MissionManager.Restart));
        Kit.Btn("ResetMission", canvas, missions, nameof(MissionManager.Reset));
    }

    private static GameObject Solid(string name, Vector3 position, Vector3 size)
    {
        // Each solid is its own root, so the position set here is also its local position.
        BoxCollider box = Kit.Add<BoxCollider>(name, null);
        box.transform.position = position;
        box.size = size;
        return box.gameObject;
    }

    private static void Meal(string name, float x, float z)
    {
        SphereCollider sphere = Kit.Add<SphereCollider>(name, null);
        sphere.radius = 0.3f;
        // The height of 0.3 equals the radius, so each meal rests on the ground's top face at 0.
        sphere.transform.position = new Vector3(x, 0.3f, z);
        Food food = sphere.gameObject.AddComponent<Food>();
        food.size = 0.3f;
        food.amount = 5f;
    }

    /// <summary>
    /// Places count children around centre, moving from near to far by t = (i % 4) / 3, so the
    /// distance repeats every four points. A count of 0 gives an empty container and never divides.
    /// </summary>
    private static Transform Points(string name, int count, float near, float far, Vector3 center)
    {
        Transform container = Kit.Obj(name, null).transform;
        for (int i = 0; i < count; i++)
        {
            float angle = i * Mathf.PI * 2f / count;
            float distance = Mathf.Lerp(near, far, (i % 4) / 3f);
            Kit.Obj("Point" + i, container).transform.position = center + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
        }
        return container;
    }

    private static GameObject Mark(string name, GameObject holder)
    {
        // A mark prefab is an object under the holder with a MeshRenderer child named Mark.
        GameObject mark = Kit.Obj(name, holder);
        Kit.Obj("Mark", mark, typeof(MeshRenderer));
        return mark;
    }
}
