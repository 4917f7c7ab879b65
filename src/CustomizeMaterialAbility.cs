/*
 * Swaps the material on every skinned or plain mesh renderer under a chosen root. The skin set
 * comes from the saved current animal, and the material within it from the inherited selected
 * index. AbilityAwake collects renderers from the first set's root, or from the whole animal when
 * that root is empty, and sets totalObjects to that set's material count. Set rebuilds the list
 * from the chosen set's root before assigning the shared material.
 */
using System;
using System.Linq;
using UnityEngine;

[Prefix("Замена скина", null, PrefixAttribute.PrefixType.Show)]
public class CustomizeMaterialAbility : CustomizeAbillity
{
    public int selectedAnimal;
    public SkinWithRoot[] skinsWithRoot;

    [HideInInspector]
    public Renderer[] renderers;

    [Serializable]
    public class SkinWithRoot
    {
        public string name;
        public Transform RootForFind;
        public Material[] materials;
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        if (skinsWithRoot.Length > 0)
        {
            if (skinsWithRoot[0].RootForFind)
            {
                // Only SkinnedMeshRenderer and MeshRenderer pass the filter, and inactive children
                // are included.
                renderers = skinsWithRoot[0].RootForFind.GetComponentsInChildren<Renderer>(true)
                    .Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();
            }
            else
            {
                renderers = animal.GetComponentsInChildren<Renderer>(true)
                        .Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();
            }
            // selected ranges over the first set's count but indexes the chosen set's array, so
            // every set needs at least that many materials.
            totalObjects = skinsWithRoot[0].materials.Length;
        }
    }

    protected override void Set()
    {
        if (renderers == null)
        {
            AbilityAwake();
        }

        // Falls back to set 0 when there is no save manager or save cell.
        selectedAnimal = !SaveManager.Instance || !SaveManager.Instance.saveCell ? 0 : SaveManager.Instance.saveCell.CURRENT_ANIMAL;
        renderers = skinsWithRoot[selectedAnimal].RootForFind.GetComponentsInChildren<Renderer>(true)
                        .Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();
        
        foreach (Renderer renderer in renderers)
        {
            if (renderer)
            renderer.sharedMaterial = skinsWithRoot[selectedAnimal].materials[selected];
        }
    }
}
