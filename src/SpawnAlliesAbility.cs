/*
 * Each timer refresh fills the spawner's progress while the pack is below its maximum; a full bar
 * resets and spawns a batch of allies near the animal. AbilityStart must run first: it finds the
 * pack, attack and health abilities and hands the spawner this animal.
 */
using UnityEngine;

/// <summary>
/// Brings pack allies to the animal over time, up to SizeOfPackAbility.MaxAllies, each with the
/// attack and health its AllyAttack and AllyHealth abilities give.
/// </summary>
[Prefix("Союзники стаи", "Spawn allies", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(SizeOfPackAbility))]
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5f, refreshTime = 1f)]
public class SpawnAlliesAbility : PassiveAbility
{
    // Seconds for the spawner's progress to fill.
    public float spawnTime = 10f;

    // Made on this object when not set.
    public AlliesSpawner spawner;

    private SizeOfPackAbility sizeOfPack;

    private AllyAttackAbility allyAttack;

    private AllyHealthAbility allyHealth;

    public override void AbilityStart()
    {
        base.AbilityStart();
        sizeOfPack = GetAbility<SizeOfPackAbility>();
        allyAttack = GetAbility<AllyAttackAbility>();
        allyHealth = GetAbility<AllyHealthAbility>();
        if (spawner == null)
        {
            spawner = gameObject.AddComponent<AlliesSpawner>();
        }
        spawner.parentAnimal = animal;
    }

    public override void Act()
    {
        base.Act();
        // Without the pack ability, or with the pack full, progress stops growing.
        if (sizeOfPack == null || sizeOfPack.spawned >= sizeOfPack.MaxAllies)
        {
            return;
        }
        // With refreshTime 1 and spawnTime 10, each Act adds 0.1, so the tenth one fills the bar.
        spawner.currentProgress += refreshTime / spawnTime;
        if (spawner.currentProgress < 1f)
        {
            return;
        }
        // Any excess over 1 is dropped, not carried into the next round.
        spawner.currentProgress = 0f;
        // The maximum is checked on every pass, so a batch of 3 with one place left spawns 1.
        for (int i = 0; i < spawner.spawnCount && sizeOfPack.spawned < sizeOfPack.MaxAllies; i++)
        {
            Spawn();
        }
    }

    private void Spawn()
    {
        // The ally appears 4 to 6 units away on the ground plane, facing as the animal does.
        Animal ally = Instantiate(GamePrefabs.Prefabs.allies.RandomItem(), animal.animalTransform.position.RandomizeXZ(4, 6), animal.animalTransform.rotation);
        AttackAbility attack = ally.GetAbility<AttackAbility>();
        // A zero baseAttack leaves the prefab's damage; base 20, bonus 5 and level 2 give 30.
        if (attack != null && allyAttack != null && allyAttack.baseAttack > 0f)
        {
            attack.damage = allyAttack.baseAttack + allyAttack.perLevelBonus * allyAttack.level;
        }
        Health health = ally.GetAbility<Health>();
        if (health != null && allyHealth != null && allyHealth.baseHealth > 0f)
        {
            // SetMax also fills the ally's health to the new maximum.
            health.SetMax(allyHealth.baseHealth + allyHealth.perLevelBonus * allyHealth.level);
        }
        ally.GetAbility<AllyAbility>().SetAlly(animal);
        // Each ally counts toward MaxAllies here, whatever happens to it later.
        sizeOfPack.spawned++;
    }
}
