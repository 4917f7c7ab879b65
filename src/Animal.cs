/*
 * Base for creatures. On Awake it caches its transform, animators, Rigidbody and
 * CharacterController, computes a size, and gathers every child Ability, giving each a
 * back-reference, optional cloud-sheet values and a type-keyed lookup. Outside the scene named
 * "game", only CustomizeAbillity abilities are woken and started and the rest have their objects
 * deactivated. In that scene all abilities run and only the first move ability is left enabled.
 * Each FixedUpdate applies gravity, each Update moves the map mark, and Unity collision and
 * trigger messages are relayed to collisionCheckers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameCore;

public class Animal : MonoBehaviour
{
    [Header("Использовать данные из облака (лист по имени + Abilities)")]
    public bool useCloudData = false;

    public Side side;
    public float size = 0;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    [SerializeField]
    internal List<Animator> animators;
    [HideInInspector]
    public Rigidbody rb;
    protected Dictionary<Type, Ability> abilitiesDictionary;
    Collider collider;
    [HideInInspector]
    public CharacterController cc;
    [HideInInspector]
    public Transform animalTransform;
    public Vector3 gravity;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<Ability> collisionCheckers;
    [HideInInspector]
    public List<Ability> abilities = new List<Ability>();
    public bool useGravity = true;
    public GameObject mapMark;
    protected Transform mapMarkTransform;

    protected virtual void Awake()
    {
        animalTransform = transform;
        animators = new List<Animator>(GetComponentsInChildren<Animator>());
        rb = GetComponentInChildren<Rigidbody>();
        cc = GetComponent<CharacterController>();
        CalculateSize();
        InitializeAbilities();
    }

    protected virtual void Start()
    {
        // needSetMove is true outside the game scene; there, only CustomizeAbillity abilities get
        // started, matching the ones InitializeAbilities woke.
        var needSetMove = !UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game");
        collider = GetComponent<Collider>();
        if (!needSetMove)
        {
            SetMoves();
        }
        foreach (var item in abilities)
        {
            if (!needSetMove || item as CustomizeAbillity)
            {
                item.AbilityStart();
            }
        }
        if (mapMark != null)
        {
            mapMarkTransform = mapMark.transform;
        }
    }

    private void SetMoves()
    {
        var moves = this.GetAbilities<BaseMoveAbility>();
        var changeMoveAbility = GetAbility<ChangeMoveTypeAbility>();
        // With a ChangeMoveTypeAbility, the first BaseMoveAbility becomes the current one, so at
        // least one must exist. Without it, every move ability after the first deactivates itself,
        // leaving the first in charge.
        if (changeMoveAbility != null)
        {
            changeMoveAbility.ChangeMoveType(moves[0]);
        }
        else
        {
            for (int i = 1; i < moves.Count; i++)
            {
                moves[i].AddDeactivator(moves[i]);
            }
        }
    }

    protected virtual void CalculateSize()
    {
        if (size == 0) // Если размер не указан - высчитываем его
        {
            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                // Sums each renderer's bounds diagonal, then multiplies by every animator's local
                // x scale: renderers of 2 and 3 with one animator at scale 0.5 give (2 + 3) × 0.5
                // = 2.5.
                size += renderer.bounds.size.magnitude;
            }
            animators.ForEach(animator => size *= animator.transform.localScale.x);
        }
    }

    protected virtual void InitializeAbilities()
    {
        collisionCheckers = new List<Ability>();
        abilities = new List<Ability>(GetComponentsInChildren<Ability>());
        var needSetMove = !UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game");
        foreach (var ability in abilities)
        {
            ability.animal = this;
        }
        // Cloud values are applied before the lookup is built and before AbilityAwake, so
        // abilities wake with them; any exception is logged and initialisation goes on.
        if (useCloudData)
        {
            try
            {
                LoadCloudData();
            }
            catch (Exception e)
            {
                Debug.Log("Данные из облака не подгружены! " + e);
            }
        }
        abilitiesDictionary = new Dictionary<Type, Ability>();
        foreach (var ability in abilities)
        {
            // Keyed by exact runtime type; when two abilities share a type, the first one found by
            // GetComponentsInChildren is the one kept.
            if (!abilitiesDictionary.ContainsKey(ability.GetType()))
            {
                abilitiesDictionary.Add(ability.GetType(), ability);
            }
        }
        foreach (var ability in abilities)
        {
            if (!needSetMove || ability as CustomizeAbillity)
            {
                ability.AbilityAwake();
            }
            else
            {
                ability.gameObject.SetActive(false);
            }
        }
    }

    #region Method Getters

    public T GetAbility<T>() where T : Ability
    {
        Ability result;
        // A miss on the exact type falls back to the first ability assignable to T, which is then
        // cached under T. A null result is not cached, so later misses scan again.
        if (abilitiesDictionary.TryGetValue(typeof(T), out result))
        {
            return result as T;
        }
        else
        {
            foreach (var ability in abilities)
            {
                try
                {
                    T abilityT = ability as T;
                    if (abilityT != null)
                    {
                        abilitiesDictionary.Add(typeof(T), abilityT);
                        return abilityT;
                    }
                }
                catch (Exception) { }
            }
            return null;
        }
    }

    public Ability GetAbility(Type abilityType)
    {
        Ability result;
        // Matches an ability whose own type declares abilityType as a nested type, not an ability
        // of that type; the match is cached under abilityType.
        if (abilitiesDictionary.ContainsKey(abilityType))
        {
            if (abilitiesDictionary.TryGetValue(abilityType, out result))
            {
                return result;
            }
        }
        foreach (var ability in abilities)
        {
            try
            {
                var types = new List<Type>(ability.GetType().GetNestedTypes());
                if (types.Contains(abilityType))
                {
                    abilitiesDictionary.Add(abilityType, ability);
                    return ability;
                }
            }
            catch (Exception) { }
        }
        return null;
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        // Builds a fresh list on each call, in abilities order and including subclasses of T; it
        // is empty when none match.
        List<T> result = new List<T>();
        foreach (var ability in abilities)
        {
            try
            {
                T abilityT = ability as T;
                if (abilityT != null)
                {
                    result.Add(abilityT);
                }
            }
            catch (Exception) { }
        }
        return result;
    }

    #endregion

    protected virtual void Update()
    {
        if (mapMark != null)
        {
            // mapMark may be assigned after Start has run (Bot sets it in its own Start after
            // base.Start), so the transform is fetched here when still missing.
            if(mapMarkTransform == null)
            {
                mapMarkTransform = mapMark.transform;
            }
            mapMarkTransform.position = animalTransform.position.XZ(mapMarkTransform.position);
            mapMarkTransform.eulerAngles = animalTransform.eulerAngles.Y();
        }
    }

    protected virtual void FixedUpdate()
    {
        if(cc != null)
        {
            if (useGravity)
            {
                // Accumulates fall velocity as Physics.gravity × step time per call, then moves by
                // velocity × step time. With -9.81 and a 0.02 s step, the velocity is -0.196 after
                // one call and the controller moves about 0.004 down. Touching ground resets it to
                // zero; while the controller is disabled it keeps growing.
                gravity = gravity + Physics.gravity * Time.deltaTime;
                if (cc.enabled)
                {
                    cc.Move(gravity * Time.deltaTime);
                }
                if (cc.isGrounded)
                    gravity = Vector3.zero;
            }
        }
        else if (rb != null)
        {
            // Without a CharacterController, useGravity toggles the Rigidbody's own gravity;
            // WaterSurfAbility clears it while floating.
            rb.useGravity = useGravity;
        }
    }

    protected virtual void LoadCloudData()
    {
        if (GameManager.balanceSheetId == null)
            return;
        // Sheet name is the object name without "(Clone)" plus "Abilities".
        var abilitiesData = CloudSheetReader.ReadSheet<CloudAbilitiesData>(GameManager.balanceSheetId, name.Replace("(Clone)", string.Empty) + "Abilities");
        if (abilitiesData != null)
        {
            foreach (var cloudAbilityData in abilitiesData)
            {
                // Rows are matched to abilities by GameObject name. A row with no matching ability
                // is ignored, and when names repeat only the first ability receives the row.
                var ability = abilities.Find(o => o.name.Equals(cloudAbilityData.name));
                if (ability != null)
                {
                    ability.ApplyCloudData(cloudAbilityData);
                }
            }
        }
        else
        {
            Debug.Log("Ошибка загрузки абилок из облака");
        }
    }

    protected virtual void OnDestroy()
    {
        Destroy(mapMark);
    }

    #region Methods to inform abilities about system events

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // The indexed loop with a null check skips destroyed or unset entries in collisionCheckers
        // instead of failing the whole relay.
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnControllerColliderHit(hit);
            }
        }
    }

    protected virtual void OnCollisionEnter(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionEnter(col);
            }
        }
    }

    protected virtual void OnCollisionStay(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionStay(col);
            }
        }
    }

    protected virtual void OnCollisionExit(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionExit(col);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerEnter(col);
            }
        }
    }

    protected virtual void OnTriggerStay(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerStay(col);
            }
        }
    }

    protected virtual void OnTriggerExit(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerExit(col);
            }
        }
    }

    #endregion

    [Serializable]
    public class CloudAbilitiesData
    {
        public string name;
        public float baseLevel;
        public float perLevelBonus;
        public float regeneration;
        public float perLevelRegenerationBonus;
    }

    public enum Side
    {
        Ally,
        Neutral,
        Peaceful,
        Enemie
    }
}
