/*
 * Builds shop preview copies of the player. Each copy is rendered by its own camera into a
 * RenderTexture that is shown in the shop item's skin image. The first call clones the player into
 * a main mannequin and strips the Player component. Later calls reuse the item's existing
 * mannequin or clone the main one. Initialize then moves the copy to the "Shop" layer and sizes
 * the texture to the UI. It also removes physics and every ability except active customisation,
 * and runs the Animal setup. Update spins the copy and drives its walk animation on unscaled time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;

public class Mannequin : Animal {
    /// <summary>
    /// True only while the player copy is being built and stripped in CreateMannequin.
    /// </summary>
    public static bool creatingMannequin { get; private set; }
    [NonSerialized] protected static Mannequin mainMannequin;
    public CustomizeAbillity mainCustomize;

    private Vector3 vecUp = Vector3.up;

    /// <summary>
    /// Both fields hide inherited members of the same name, so they are set explicitly in
    /// CreateMannequin and Initialize.
    /// </summary>
    internal new RenderTexture texture;
    public new Camera camera;

    [SerializeField] [HideInInspector] private ShopItem shopItem;

    public static Mannequin CreateMannequin (ShopItem shopItem) {
        var isMain = mainMannequin == null;

        Mannequin mannequin;

        if (isMain) {
            creatingMannequin = true;

            mannequin = new GameObject("Mannequin", typeof(Mannequin)).GetComponent<Mannequin>();

            // Instantiating the Player copies its whole hierarchy. DestroyImmediate then removes
            // just the Player component, leaving the visuals under the mannequin.
            var basePlayer = Instantiate(Player.Instance, mannequin.transform);

            basePlayer.transform.Set(mannequin.transform, false, false);
            basePlayer.transform.localScale = Vector3.one;
            mannequin.transform.localScale = Vector3.one;
            basePlayer.mapMark = null;

            DestroyImmediate(basePlayer);

            shopItem.mannequin = mannequin;

            mainMannequin = shopItem.mannequin;

            creatingMannequin = false;
        }
        else {
            if (shopItem.mannequin != null) {
                mannequin = shopItem.mannequin;
            }
            else {
                mannequin = shopItem.mannequin = Instantiate(mainMannequin, shopItem.transform.position, Quaternion.identity);

                shopItem.mannequin = mannequin;
                mannequin.shopItem = shopItem;
            }
        }

        // A camera prefab is spawned only once per shop item. Its first child is where the
        // mannequin is placed.
        if (shopItem.mannequinTarget == null) {
            shopItem.camera = Instantiate(GamePrefabs.Prefabs.mannequinCamera, shopItem.transform).GetComponent<Camera>();
            shopItem.mannequinTarget = shopItem.camera.transform.GetChild(0);
            shopItem.camera.transform.localPosition = shopItem.camera.transform.localPosition.YZ();
        }
        
        shopItem.mannequin = mannequin;
        mannequin.shopItem = shopItem;
        mannequin.transform.Set(shopItem.mannequinTarget, false, true);
        mannequin.transform.localScale = mainMannequin.transform.localScale;
        mannequin.camera = shopItem.camera;
        mannequin.shopItem = shopItem;

        mannequin.Initialize();

        if (shopItem.skinImage == null || mannequin.texture == null) {
            // Logs the item's name joined with its parent and grandparent names, to identify which
            // shop entry lacks an image or texture.
            Debug.Log(shopItem.name + shopItem.transform.parent.name + shopItem.transform.parent.parent.name);
        }

        if (mannequin.texture && shopItem.skinImage) {
            shopItem.skinImage.texture = mannequin.texture;
        }

        mannequin.animalTransform = mannequin.transform;

        return mannequin;
    }

    /// <summary>
    /// Skips the Animal setup on creation. Initialize runs base.Awake only after physics and
    /// abilities are stripped.
    /// </summary>
    protected override void Awake () {
        animalTransform = transform;
    }

    public void Initialize()
    {
        foreach (var renderer in GetComponentsInChildren<Renderer>(true))
        {
            renderer.gameObject.layer = LayerMask.NameToLayer("Shop");
        }

        var canvas = transform.root.GetComponentInChildren<Canvas>();
        var scaler = canvas.GetComponent<CanvasScaler>();

        // Scales from reference UI units to screen pixels. A 2160-pixel-high canvas with a 1080
        // reference gives 2, so a 100×100 image gets a 200×200 texture.
        var coefficient = canvas.pixelRect.height / scaler.referenceResolution.y;





        var textureSize = new Vector2(128f, 128f);
        if (shopItem != null && shopItem.skinImage != null)
        {
            textureSize = shopItem.skinImage.rectTransform.rect.size * coefficient;
        }

        if (Application.isPlaying)
        {
            // The third argument is a 16-bit depth buffer.
            texture = new RenderTexture((int)textureSize.x, (int)textureSize.y, 16);
        }
        else
        {
            texture = new RenderTexture(128, 128, 16);
        }

        texture.filterMode = FilterMode.Point;

        camera.targetTexture = texture;

        var destroyedComponents = new List<UnityEngine.Object>();

        destroyedComponents.AddRange(GetComponentsInChildren<Rigidbody>(true));
        destroyedComponents.AddRange(GetComponentsInChildren<Collider>(true));

        var removedAbilities = new List<Ability>(GetComponentsInChildren<Ability>(true));

        // Active CustomizeAbillity components are kept and re-pointed to this mannequin. The index
        // steps back after RemoveAt so the next element is not skipped.
        for (int i = 0; i < removedAbilities.Count; i++)
        {
            if (removedAbilities[i] is CustomizeAbillity && removedAbilities[i].gameObject.activeSelf)
            {
                removedAbilities[i].animal = this;
                removedAbilities.RemoveAt(i);
                i--;
            }
        }

        destroyedComponents.AddRange(removedAbilities.ToArray());

        foreach (var destroyed in destroyedComponents) {
            DestroyImmediate(destroyed);
        }

        base.Awake();
        foreach (var animator in animators) {
            if (animator.isInitialized == false)
                continue;

            // UnscaledTime keeps the preview animating even when Time.timeScale is 0.
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            animator.SetFloat("moveForward", 1);
        }

        if (animalTransform == null) {
            animalTransform = transform;
        }

        animalTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// The dictionary holds only the first ability of each type. All AbilityAwake calls finish
    /// before any AbilityStart runs.
    /// </summary>
    protected override void InitializeAbilities () {
        collisionCheckers = new List<Ability>();
        abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
        foreach (var ability in abilities) {
            ability.animal = this;
        }

        abilitiesDictionary = new Dictionary<Type, Ability>();

        foreach (var ability in abilities) {
            if (abilitiesDictionary.ContainsKey(ability.GetType()) == false) {
                abilitiesDictionary.Add(ability.GetType(), ability);
            }
        }

        foreach (var ability in abilities) {
            ability.AbilityAwake();
        }

        foreach (var ability in abilities) {
            ability.AbilityStart();
        }
    }

    void OnEnable () {
        // Guards against running before animators exist.
        if (animators != null)
            Update();
    }


    protected override void Update () {
        if (shopItem == null || shopItem.freezeMannequin == false) {
            // Angle grows 30 degrees per second of unscaled time, so after 3 seconds the copy
            // faces 90°.
            animalTransform.eulerAngles = Vector3.up * 30f * Time.unscaledTime;
        }

        if (animators != null) {
            foreach (var animator in animators) {
                animator.SetFloat("moveForward", 0.3f);
            }
        }
    }

    /// <summary>
    /// Public entry to the protected Update, so other code can refresh the pose on demand.
    /// </summary>
    public void ForceUpdate () {
        Update();
    }

}
