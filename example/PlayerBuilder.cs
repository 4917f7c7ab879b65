using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's animal as its prefab is set up: a model per animal with its skins, the trigger in
/// front and every ability on its own child. In the game scene the ability buttons and stat bars
/// sit on the HUD; in the menu there is no HUD.
/// </summary>
public static class PlayerBuilder
{
    /// <summary>
    /// With a null hud, as in the menu, no buttons or bars are made; the abilities and their icons
    /// still are.
    /// </summary>
    public static Player Build(Assets assets, Transform hud)
    {
        GameObject go = Kit.Obj("Player", null, typeof(Rigidbody), typeof(CapsuleCollider));
        go.tag = "Player";
        // Collisions cannot tip or spin the body.
        go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        CapsuleCollider body = go.GetComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 0.6f, 0f);
        body.radius = 0.6f;
        body.height = 1.6f;
        // Direction 2 lays the capsule along Z: 1.6 long front to back, radius 0.6, centred at y =
        // 0.6 so its underside touches y = 0.
        body.direction = 2;
        Player player = go.AddComponent<Player>();
        player.side = Animal.Side.Ally;

        List<GameObject> models = new List<GameObject>();
        foreach (string animal in Assets.Animals)
        {
            // The name keeps the first letter and lowers the rest, so "WOLF" becomes "WolfModel";
            // an empty animal name would throw.
            GameObject model = Kit.Obj(animal.Substring(0, 1) + animal.Substring(1).ToLower() + "Model", go, typeof(Animator), typeof(SkinnedMeshRenderer));
            // Just ahead of the capsule's front end at z = 0.8.
            Kit.Obj("#mouth", model).At(0f, 0.5f, 0.9f);
            models.Add(model);
        }
        // GameScene finds these two children by name for its camera.
        Kit.Obj("CameraTarget", go);
        Kit.Obj("CameraStart", go).At(0f, 1.2f, 0f);
        // One front trigger shared by fly, attack, eat, drink, grab, recruit, make-child and feed.
        PlayerTriggerCollider trigger = Kit.Trigger(go, 1.2f, 0.8f);

        KindAbility kind = Kit.Ab<KindAbility>(go);
        kind.Kinds = assets.kinds;
        CustomizeModelAbility model3d = Kit.Ab<CustomizeModelAbility>(go);
        // The model and skin arrays follow Assets.Animals by index; assets.skinMaterials needs at
        // least as many entries.
        model3d.models = new CustomizeModelAbility.Model[models.Count];
        CustomizeMaterialAbility skin = Kit.Ab<CustomizeMaterialAbility>(go);
        skin.skinsWithRoot = new CustomizeMaterialAbility.SkinWithRoot[models.Count];
        for (int i = 0; i < models.Count; i++)
        {
            model3d.models[i] = new CustomizeModelAbility.Model { name = Assets.Animals[i], model = models[i] };
            model3d.gameObjects.Add(models[i]);
            skin.skinsWithRoot[i] = new CustomizeMaterialAbility.SkinWithRoot { name = Assets.Animals[i], RootForFind = models[i].transform, materials = assets.skinMaterials[i] };
        }
        AgeAbility age = Kit.Ab<AgeAbility>(go);
        // A copy, so the ability's list can change without touching assets.ages.
        age.ages = new List<Age>(assets.ages);
        // A cub, as the save starts; the shop's mannequins copy it (-1 would give each a random age).
        age.selected = 0;

        // The shop's upgrade rows raise health, endurance and satiety by 10 a level.
        Stat(Kit.Ab<Health>(go, "Health"), 100f, 10f, 1f, hud, "HealthBar");
        // Endurance refills at 5, satiety and water drain at 0.5; venom gets no bar and water no
        // level bonus.
        Stat(Kit.Ab<Endurance>(go, "Endurance"), 100f, 10f, 5f, hud, "EnduranceBar");
        Stat(Kit.Ab<Satiety>(go, "Satiety"), 100f, 10f, -0.5f, hud, "SatietyBar");
        Stat(Kit.Ab<Venom>(go, "Venom"), 50f, 0f, 0f, hud, null);
        Stat(Kit.Ab<WaterStat>(go, "Water"), 100f, 0f, -0.5f, hud, "WaterBar");

        Kit.Ab<ChangeMoveTypeAbility>(go);
        Kit.Ab<PathFindAbility>(go);
        MoveAbility move = Kit.Ab<MoveAbility>(go, "Move");
        move.moveSpeed = 4f;
        move.rotateSpeed = 120f;
        move.maxMoveBackSpeed = 2f;
        move.rotateToGround = true;
        FlyAbility fly = Kit.Ab<FlyAbility>(go, "Fly");
        fly.moveSpeed = 6f;
        fly.rotateSpeed = 90f;
        fly.trigger = trigger;
        WallMoveAbility wall = Kit.Ab<WallMoveAbility>(go, "WallMove");
        wall.moveSpeed = 3f;
        wall.rotateSpeed = 90f;
        wall.raycastMask = LayerMask.GetMask("Default", "Ground");
        FlightSpeedAbility flightSpeed = Kit.Ab<FlightSpeedAbility>(go, "FlightSpeed");
        // The assignment sets the current value and passes the same number to Kit.Levels, keeping
        // the two equal.
        flightSpeed.perLevelStats = Kit.Levels(flightSpeed.currentSpeed = 6f, 0.5f);
        FlightVectorAbility flightVector = Kit.Ab<FlightVectorAbility>(go, "FlightVector");
        flightVector.perLevelStats = Kit.Levels(flightVector.currentVector = 90f, 10f);
        FlightDistanceAbility flightDistance = Kit.Ab<FlightDistanceAbility>(go, "FlightDistance");
        flightDistance.perLevelStats = Kit.Levels(flightDistance.currentDistance = 6f, 1f);
        FatigueAbility fatigue = Kit.Ab<FatigueAbility>(go, "Fatigue");
        // The step is negative, so each level lowers fatigue.
        fatigue.perLevelStats = Kit.Levels(fatigue.currentFatigue = 30f, -2f);
        WaterSurfAbility surf = Kit.Ab<WaterSurfAbility>(go, "WaterSurf");
        surf.layerMask = LayerMask.GetMask("Water");

        // A cool-down of 0 adds no cool-down overlay to the button.
        JumpAbility jump = Active(Kit.Ab<JumpAbility>(go, "Jump"), hud, "Jump", 0f);
        LongJumpAbility longJump = Active(Kit.Ab<LongJumpAbility>(go, "LongJump"), hud, "LongJump", 3f);
        AttackAbility attack = Active(Kit.Ab<AttackAbility>(go, "Attack"), hud, "Attack", 0f);
        attack.trigger = trigger;
        attack.perLevelDamage = Kit.Levels(10f, 3f);
        HuntAbility hunt = Active(Kit.Ab<HuntAbility>(go, "Hunt"), hud, "Hunt", 5f);
        hunt.enemyMask = LayerMask.GetMask("Default");
        hunt.ignoredTags = new List<string>();
        hunt.perLevelMultiplier = Kit.Levels(4f, 1f);
        Active(Kit.Ab<HowlAbility>(go, "Howl"), hud, "Howl", 20f);
        SuperAttackAbility super = Active(Kit.Ab<SuperAttackAbility>(go, "SuperAttack"), hud, "SuperAttack", 5f);
        // Break gets no button.
        BreakAbility smash = Kit.Ab<BreakAbility>(go, "Break");
        Kit.Ab<HealthBarAbility>(go).transform.localPosition = new Vector3(0f, 1.8f, 0f);

        EatAbility eat = Active(Kit.Ab<EatAbility>(go, "Eat"), hud, "Eat", 0f);
        eat.trigger = trigger;
        eat.actionSounds = new[] { Assets.Clip("Chew", 1f) };
        DrinkAbility drink = Active(Kit.Ab<DrinkAbility>(go, "Drink"), hud, "Drink", 0f);
        drink.trigger = trigger;
        drink.raycastLayerMask = LayerMask.GetMask("Water");
        drink.raycastDistance = 1.5f;
        // Placed by the mouth at (0, 0.5, 0.9).
        drink.transform.localPosition = new Vector3(0f, 0.4f, 0.9f);
        GrabAbility grab = Active(Kit.Ab<GrabAbility>(go, "Grab"), hud, "Grab", 0f);
        grab.triggerCollider = trigger;
        grab.releaseRaycastMask = LayerMask.GetMask("Default", "Ground");
        grab.grabSprite = Assets.Icon("Grab");
        grab.releaseSprite = Assets.Icon("Release");
        // Without a HUD there is no button, hence the null check.
        grab.buttonImage = grab.button != null ? grab.button.GetComponent<Image>() : null;
        grab.abilitiesToDeactivate = new List<Ability> { attack, hunt };

        // The ability's child is "Group", but its button and icon are "Recruit".
        GetAllysAbility group = Active(Kit.Ab<GetAllysAbility>(go, "Group"), hud, "Recruit", 0f);
        group.triggerCollider = trigger;
        Active(Kit.Ab<MakeChildAbility>(go, "MakeChild"), hud, "MakeChild", 0f).trigger = trigger;
        Kit.Ab<ParentAbility>(go, "Parent");
        FeedChildAbility feed = Active(Kit.Ab<FeedChildAbility>(go, "FeedChild"), hud, "Feed", 0f);
        feed.trigger = trigger;
        feed.feedIcon = Assets.Icon("Feed");
        if (feed.button != null)
        {
            Kit.Call(feed.button, feed, nameof(FeedChildAbility.Fed));
        }

        SizeOfPackAbility pack = Kit.Ab<SizeOfPackAbility>(go, "SizeOfPack");
        pack.additionalAllies = 1;
        pack.perLevelBonus = 1;
        SpawnAlliesAbility spawn = Kit.Ab<SpawnAlliesAbility>(go, "SpawnAllies");
        spawn.spawnTime = 15f;
        AllyAttackAbility allyAttack = Kit.Ab<AllyAttackAbility>(go, "AllyAttack");
        allyAttack.baseAttack = 5f;
        allyAttack.perLevelBonus = 1f;
        AllyHealthAbility allyHealth = Kit.Ab<AllyHealthAbility>(go, "AllyHealth");
        allyHealth.baseHealth = 50f;
        allyHealth.perLevelBonus = 10f;

        // Set last, since these lists refer to abilities made above.
        fly.abilitiesToDeactivate = new List<Ability> { jump, longJump, eat, drink, surf };
        surf.abilitiesToDeactivate = new Ability[] { jump, longJump, attack, hunt };
        // Howl's result was not kept, so it is looked up again, inactive children included.
        kind.allKindsAbility = new Ability[] { hunt, go.GetComponentInChildren<HowlAbility>(true), super, smash, pack, spawn, allyAttack, allyHealth };

        if (hud != null)
        {
            ChangeMoveTypeAbility changer = go.GetComponentInChildren<ChangeMoveTypeAbility>(true);
            fly.flyButton = Kit.Btn("Fly", hud, changer, nameof(ChangeMoveTypeAbility.ChangeMoveType), fly).gameObject;
            // Land and Walk both switch back to ground movement.
            fly.landButton = Kit.Btn("Land", hud, changer, nameof(ChangeMoveTypeAbility.ChangeMoveType), move).gameObject;
            Kit.Btn("Climb", hud, changer, nameof(ChangeMoveTypeAbility.ChangeMoveType), wall);
            Kit.Btn("Walk", hud, changer, nameof(ChangeMoveTypeAbility.ChangeMoveType), move);
            wall.buttonFall = Kit.Btn("Fall", hud, wall, nameof(WallMoveAbility.FallOff)).gameObject;
            // Hidden until the animal is on a steep wall.
            wall.buttonFall.SetActive(false);
        }
        return player;
    }

    private static void Stat(Stat stat, float max, float perLevel, float regeneration, Transform hud, string bar)
    {
        // maxValue and baseStats start equal.
        stat.maxValue = stat.baseStats = max;
        stat.perLevelBonus = perLevel;
        stat.regeneration = regeneration;
        if (hud != null && bar != null)
        {
            StatBar statBar = Kit.Add<StatBar>(bar, hud);
            // Only the endurance bar is filled; the others are simple images, which the host's
            // look command reports by width instead of fill.
            statBar.bar = Kit.Img("Fill", statBar, bar == "EnduranceBar" ? Image.Type.Filled : Image.Type.Simple);
            statBar.fader = Kit.Img("Fader", statBar);
            stat.statBar = statBar;
        }
    }

    /// <summary>
    /// An ability the player fires from its HUD button; a cool-down greys the button after a use.
    /// </summary>
    private static T Active<T>(T ability, Transform hud, string buttonName, float coolDown) where T : ActiveAbility
    {
        // The icon is set even without a HUD; icon and button share one name.
        ability.buttonSprite = Assets.Icon(buttonName);
        if (hud != null)
        {
            ability.button = Kit.Btn(buttonName, hud);
            if (coolDown > 0f)
            {
                ButtonCoolDown cd = ability.button.gameObject.AddComponent<ButtonCoolDown>();
                cd.coolDown = coolDown;
                cd.coolDownImage = Kit.Img("CoolDown", ability.button, Image.Type.Filled);
                ability.buttonCoolDown = cd;
            }
        }
        return ability;
    }
}
