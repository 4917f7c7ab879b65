using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bot prefabs of the game scene, made under a sleeping holder so that only their copies
/// live: a peaceful deer, an aggressive hyena, a neutral boar, the bear boss with its home, a car
/// and the wolf that joins the player's pack.
/// </summary>
public static class BotBuilder
{
    public static Bot Deer(GameObject holder)
    {
        Bot bot = NewBot("Deer", holder, Animal.Side.Peaceful, 60f, 3.5f);
        Peaceful(bot);
        Food(bot, 1f);
        return bot;
    }

    public static Bot Hyena(GameObject holder)
    {
        Bot bot = NewBot("Hyena", holder, Animal.Side.Enemie, 80f, 4f);
        Kit.Ab<ChangeMoveTypeAbility>(bot);
        WallMoveAbility wall = Kit.Ab<WallMoveAbility>(bot, "WallMove");
        wall.moveSpeed = 3f;
        wall.rotateSpeed = 90f;
        wall.raycastMask = LayerMask.GetMask("Default", "Ground");
        Peaceful(bot);
        Agressive(bot, 8f, 15f);
        Food(bot, 1f);
        return bot;
    }

    public static Bot Boar(GameObject holder)
    {
        Bot bot = NewBot("Boar", holder, Animal.Side.Neutral, 100f, 3f);
        Peaceful(bot);
        Agressive(bot, 10f, 20f);
        Kit.Ab<NeutralAbility>(bot);
        Food(bot, 1.5f);
        return bot;
    }

    public static Bot Bear(GameObject holder)
    {
        Bot bot = NewBot("Bear", holder, Animal.Side.Enemie, 300f, 3f);
        bot.useCloudData = true;
        Peaceful(bot);
        Agressive(bot, 25f, 12f);
        Kit.Ab<BossAbility>(bot).letGoRadius = 20f;
        Kit.Add<Home>("Home", bot).At(0f, 0f, -3f);
        bot.transform.localScale = Vector3.one * 1.5f;
        return bot;
    }

    public static Bot Car(GameObject holder)
    {
        Bot bot = NewBot("Car", holder, Animal.Side.Neutral, 100f, 8f);
        Kit.Ab<CarAbility>(bot);
        return bot;
    }

    /// <summary>
    /// A wolf that can join the pack: a stray until recruited, a grown ally when spawned, and the
    /// mould of the children a pair makes (the child ability is held off by the older ages).
    /// </summary>
    public static Bot Wolf(GameObject holder, Assets assets)
    {
        Bot bot = NewBot("Wolf", holder, Animal.Side.Ally, 80f, 4.5f);
        bot.useCloudData = true;
        AgeAbility age = Kit.Ab<AgeAbility>(bot);
        age.ages = new List<Age>(assets.ages);
        age.selected = 2;
        Peaceful(bot);
        AttackAbility attack = Attack(bot, 6f);
        AllyAbility ally = Kit.Ab<AllyAbility>(bot, "Ally");
        ally.triggerCollider = attack.trigger;
        ally.allyDefenseRadius = 10f;
        ally.allyDefenseMask = LayerMask.GetMask("Default");
        Kit.Ab<Satiety>(bot, "Satiety").regeneration = -0.5f;
        ChildAbility child = Kit.Ab<ChildAbility>(bot, "Child");
        child.gameObjectsToHide = new GameObject[0];
        return bot;
    }

    private static Bot NewBot(string name, GameObject holder, Animal.Side side, float health, float speed)
    {
        GameObject go = Kit.Obj(name, holder, typeof(Rigidbody), typeof(CapsuleCollider));
        go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        CapsuleCollider body = go.GetComponent<CapsuleCollider>();
        // Lying along its length, down to the ground.
        body.center = new Vector3(0f, 0.4f, 0f);
        body.radius = 0.4f;
        body.height = 1.4f;
        body.direction = 2;
        Kit.Obj(name + "Model", go, typeof(Animator), typeof(SkinnedMeshRenderer));
        Bot bot = go.AddComponent<Bot>();
        bot.side = side;
        Health stat = Kit.Ab<Health>(go, "Health");
        stat.maxValue = stat.baseStats = health;
        stat.bodyLifeTime = 60f;
        Kit.Ab<HealthBarAbility>(go).transform.localPosition = new Vector3(0f, 1.6f, 0f);
        Kit.Ab<PathFindAbility>(go);
        MoveAbility move = Kit.Ab<MoveAbility>(go, "Move");
        move.moveSpeed = speed;
        move.rotateSpeed = 120f;
        move.maxMoveBackSpeed = speed / 2f;
        return bot;
    }

    private static void Peaceful(Bot bot)
    {
        Kit.Ab<PeacefulAbility>(bot).standPossibility = 0.5f;
    }

    private static AttackAbility Attack(Bot bot, float damage)
    {
        AttackAbility attack = Kit.Ab<AttackAbility>(bot, "Attack");
        attack.damage = damage;
        attack.perLevelDamage = Kit.Levels(damage, 0f);
        attack.trigger = Kit.Trigger(bot, 1f, 0.8f);
        return attack;
    }

    private static void Agressive(Bot bot, float damage, float radius)
    {
        AgressiveAbility agressive = Kit.Ab<AgressiveAbility>(bot);
        agressive.triggerCollider = Attack(bot, damage).trigger;
        agressive.agressiveRadius = radius;
        agressive.letItGoRadius = radius * 2f;
    }

    private static void Food(Bot bot, float size)
    {
        Food food = bot.gameObject.AddComponent<Food>();
        food.size = size;
        food.amount = 10f;
    }
}
