/*
 * A dash attack. While idle, a coroutine scans once per second for the nearest eligible bot within
 * reach and shows the button only when one is found. Act checks endurance and a clear line to that
 * bot, pays enduranceCost and starts HuntProcess. HuntProcess pulls the animal toward the target
 * each fixed step while draining endurance, then damages the target on arrival, raises the events
 * and hands edible targets to GrabAbility. Between dashes the ability keeps itself listed among
 * its own deactivators. While active, it blocks MoveAbility and receives collisions, and a
 * collision ends the dash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Prefix("Рывок", "Hunt attack")]
[UsesAnimation("specialAttack")]
[RequiredAbility(typeof(AttackAbility))]
public class HuntAbility : ActiveAbility
{
    public Action Attack;
    public Action<HuntAbility, Health> Attacked;
    public Action<Animal> Kill;

    Vector3 jumpVector;
    Endurance endurance;
    MoveAbility moveAbility;
    public float huntRadius = 2f;
    public float damage = 100f;
    public float damageMultiplier = 1f;
    public float enduranceCost = 25f;
    public float maximumEnemySize = 2;
    public LayerMask enemyMask;
    Vector3 vecUp = Vector3.up;
    GrabAbility grabAbility;

    //checking radius
    WaitForSeconds checkInterval = new WaitForSeconds(1);
    public float baseCooldown = 20;
    public float perLevelCoolDownBonus = -1;
    public float[] perLevelMultiplier;

    [HideInInspector] public Coroutine showEnemiesHealthCoroutine;
    Coroutine checkingHuntCoroutine;
    Coroutine jumpCoroutine;
    private float jumpedTime;
    YieldInstruction fixedUpdateWait = new WaitForFixedUpdate();
    YieldInstruction windUpPause = new WaitForSeconds(0.2f);
    private float flyToTargetTime;
    Transform animalTransform;

    public Bot nearBotTarget;
    public float perLevelDamageBonus;
    public List<string> ignoredTags;
    AttackAbility attackAbility;
    public ParticleSystem particleSystem;

    public override void AbilityAwake()
    {
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        // The ability starts blocked by itself. Act lifts this only when a dash actually launches.
        AddDeactivator(this);

        endurance = GetAbility<Endurance>();
        grabAbility = GetAbility<GrabAbility>();
        moveAbility = GetAbility<MoveAbility>();
        animalTransform = animal.transform;


        // The particle effect is looked up in the active model, and again every time
        // GetActiveModel fires.
        var avatarModifier = GetAbility<CustomizeModelAbility>();
        if (avatarModifier)
        {
            avatarModifier.GetActiveModel += FindParticle;
            if (avatarModifier.activeModel)
            {
                FindParticle(avatarModifier.activeModel);
            }
        }
    }

    private void FindParticle(Transform model)
    {
        // The true argument lets the search also find inactive particle objects.
        particleSystem = model.GetComponentInChildren<ParticleSystem>(true);
    }

    /// <summary>
    /// While the dash is active, movement is blocked and the animal routes collisions to
    /// AnimalOnCollisionEnter.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();
        if (moveAbility)
        {
            moveAbility.AddDeactivator(this);
        }
        animal.collisionCheckers.Add(this);
        jumpedTime = Time.time;


    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if (moveAbility)
        {
            moveAbility.RemoveDeactivator(this);
        }

        animal.collisionCheckers.Remove(this);
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        // Only in a scene named "game" (any case) is the button hidden and, if nothing blocks the
        // ability, the scan restarted. The old scan is stopped first so two never run.
        if (SceneManager.GetActiveScene().name.ToLower().Equals("game"))
        {
            SetButtonActive(false);
            if (deactivators.Count == 0)
            {
                if (checkingHuntCoroutine != null)
                {
                    StopCoroutine(checkingHuntCoroutine);
                }
                checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
            }
        }

    }
    public override void Act()
    {
        if (active)
        {
            HuntAct();
        }
        else
        {
            // Calling Act while already active restarts the dash without resetting
            // flyToTargetTime. A fresh launch starts the count at zero.
            flyToTargetTime = 0;

            if (endurance.Value >= enduranceCost && nearBotTarget != null)
            {
                RaycastHit hit;

                Vector3 dir = (nearBotTarget.transform.position - animalTransform.position).normalized;

                // The ray starts 0.05 units up from the animal and reaches (huntRadius + 1) * 2
                // units, which is 6 for radius 2. The first thing it hits must be the target bot
                // itself.
                if (Physics.Raycast(animalTransform.position + animalTransform.up * 0.05f, dir, out hit, (huntRadius + 1) * 2))
                {
                    if(hit.collider != null)
                    {
                        var hitBot = hit.collider.GetComponentInChildren<Bot>();
                        if (hitBot && hitBot.Equals(nearBotTarget))
                        {
                            endurance.Value -= enduranceCost;
                            animalTransform.LookAt(nearBotTarget.transform);
                            animal.animators.ForEach(delegate (Animator animator)
                            {
                                animator.SetTrigger("jump");
                                animator.SetFloat("moveForward", 0);
                            });
                            // The self-block is lifted before active is set, so the dash runs with
                            // the ability enabled.
                            RemoveDeactivator(this);
                            active = true;
                            HuntAct();
                        }
                    }  
                }
            }
        }
    }

    public override void AnimalOnCollisionEnter(Collision col)
    {
        if (active)
        {
            // The animal keeps facing forward and turns its up axis to the first contact normal.
            // The ability then blocks itself again.
            animalTransform.LookAt(animalTransform.forward + animalTransform.up + animalTransform.position, col.contacts[0].normal);
            AddDeactivator(this);
        }
    }

    /// <summary>
    /// Any running scan and any earlier dash are stopped before the new dash starts, so only one
    /// HuntProcess moves the animal.
    /// </summary>
    void HuntAct()
    {
        
        if (Attack != null)
        {
            Attack();
        }
        if (checkingHuntCoroutine != null)
        {
            StopCoroutine(checkingHuntCoroutine);
        }
        if (jumpCoroutine != null)
        {
            StopCoroutine(jumpCoroutine);
        }
        if(particleSystem != null)
        {
            StartCoroutine(StartParticle());
        }
        jumpCoroutine = StartCoroutine(HuntProcess());

    }

    IEnumerator HuntProcess()
    {
        bool isFirstFrame = true;

        while (true)
        {
            // dt is sampled before the yield, so the first step uses the current frame's delta and
            // not the 0.2 s wind-up.
            float dt = Time.deltaTime;
            if (isFirstFrame)
            {
                yield return windUpPause;
                isFirstFrame = false;
            }
            else
            {
                yield return fixedUpdateWait;
            }

            // Each step covers 10 * dt of the remaining distance. For example, with dt 0.02 it
            // closes 20% of the gap and drains 25 * 0.02 = 0.5 endurance.
            animalTransform.position = Vector3.Lerp(animalTransform.position, nearBotTarget.transform.position, 10 * dt);
            endurance.Value -= enduranceCost * dt;
            flyToTargetTime += dt;

            // The dash gives up after 3 s of accumulated dt or when endurance runs out.
            if (flyToTargetTime >= 3 || endurance.Value <= 0)
            {
                AddDeactivator(this);
                StartChecking();
                break;
            }

            // Arrival means a squared distance under 2, which is about 1.41 units.
            if ((animalTransform.position - nearBotTarget.transform.position).sqrMagnitude < 2)
            {
                active = false;
                Health health = nearBotTarget.GetAbility<Health>();
                if (health)
                {
                    // The damage is damage * damageMultiplier, for example 100 * 1 = 100, applied
                    // immediately and with events.
                    var killed = (health.ApplyDamage(this, "attacked by " + animal.name, damage * damageMultiplier, immediately: true, withEvents: true));

                    if (Attacked != null)
                    {
                        Attacked(this, health);
                    }

                    if (killed && Kill != null)
                    {
                        Kill(health.animal);
                    }

                    // An edible target is offered to GrabAbility and picked up straight away, and
                    // the hunt blocks itself until the next launch.
                    if (Food.Check(nearBotTarget.gameObject))
                    {
                        grabAbility.CheckItem(nearBotTarget.gameObject);
                        grabAbility.Act();
                        AddDeactivator(this);
                        StartChecking();
                        break;
                    }
                }
                // StartChecking stops this coroutine through jumpCoroutine, so it ends at its next
                // yield.
                StartChecking();
            }
        }
    }

    /// <summary>
    /// Resets the jump trigger, marks the dash inactive, restarts the scan and stops the dash
    /// coroutine.
    /// </summary>
    void StartChecking()
    {
        animal.animators.ForEach(delegate (Animator animator)
        {
            animator.ResetTrigger("jump");
        });
        active = false;

        if (checkingHuntCoroutine != null)
        {
            StopCoroutine(checkingHuntCoroutine);
        }
        checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
        if (jumpCoroutine != null)
        {
            StopCoroutine(jumpCoroutine);
        }
    }

    IEnumerator CheckRadiusCoroutine()
    {
        // -1 marks that no candidate has been found yet. Distances are compared squared.
        float distance = -1;
        while (true)
        {
            yield return checkInterval;
            nearBotTarget = null;
            Bot candidate = null;
            distance = -1;
            // Scans only while nothing is carried, no dash is running, endurance covers a launch
            // and nothing but the hunt itself holds it off (a cub's age does).
            if (grabAbility.foodInMouth == null 
                && !active
                && endurance.Value >= enduranceCost
                && deactivators.TrueForAll(o => o == this))
            {
                // A sphere of radius huntRadius is swept upward by huntRadius, against enemyMask
                // only.
                RaycastHit[] sphereCasts = Physics.SphereCastAll(animalTransform.position, huntRadius, vecUp, huntRadius, enemyMask);
                foreach (var hit in sphereCasts)
                {
                    candidate = hit.collider.GetComponent<Bot>();
                    Food food = candidate ? candidate.GetComponent<Food>() : null;
                    // A candidate must be an edible bot no larger than maximumEnemySize, alive,
                    // not neutral and not carrying an ignored tag. The nearest one wins.
                    if (candidate
                        && food
                        && food.size <= maximumEnemySize
                        && candidate.GetAbility<Health>().Value > 0
                        && candidate.side != Animal.Side.Neutral
                        && !ignoredTags.Contains(candidate.tag)
                        )
                    {
                        float radiusToThis = (animalTransform.position - candidate.transform.position).sqrMagnitude;
                        if (distance == -1 || distance > radiusToThis)
                        {
                            distance = radiusToThis;
                            nearBotTarget = candidate;
                        }
                    }
                }
            }
            // The button is visible and clickable only while a target exists.
            SetButtonActive(nearBotTarget != null);
        }
    }

    private void SetButtonActive(bool isActive)
    {
        if (button != null)
        {
            button.gameObject.SetActive(isActive);
            button.interactable = isActive;
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        if (playerAbility)
        {
            // For the player, the hunt radius is taken directly from perLevelMultiplier at the
            // current level.
            huntRadius = perLevelMultiplier[level];
        }
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Cloud data maps baseLevel to damage, perLevelBonus to perLevelDamageBonus, regeneration
        // to baseCooldown and perLevelRegenerationBonus to perLevelCoolDownBonus.
        damage = data.baseLevel;
        perLevelDamageBonus = data.perLevelBonus;
        baseCooldown = data.regeneration;
        perLevelCoolDownBonus = data.perLevelRegenerationBonus;
    }

    /// <summary>
    /// The particle object is enabled, plays for 2 seconds and is then stopped without being
    /// disabled.
    /// </summary>
    IEnumerator StartParticle()
    {
        particleSystem.gameObject.SetActive(true);
        particleSystem.Play(true);
        yield return new WaitForSeconds(2);
        particleSystem.Stop(true);
    }
}
