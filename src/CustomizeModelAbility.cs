/*
 * Switches which model of an animal is visible and rewires the animal's animator list and
 * colliders to match. With skins, the object of each skin's first animator is toggled. Otherwise
 * gameObjects, or the named models when any exist, are toggled by the saved current animal for the
 * player and for allies. After choosing, Set copies the first trigger capsule of the model onto
 * forwardTrigger and its first solid capsule onto the animal's capsule, then destroys the model's
 * capsules. GetActiveModel subscribers receive the newly active transform. AbilityAwake sets
 * totalObjects and calls Set at once for a non-player animal that has an AllyAbility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Prefix("Смена модели", "Работает с GameObject или Animator", PrefixAttribute.PrefixType.Show)]
public class CustomizeModelAbility : CustomizeAbillity
{
    public List<Skin> skins = new List<Skin>();

    public Model[] models;

    public CapsuleCollider forwardTrigger;

    public List<GameObject> gameObjects = new List<GameObject>();

    public Action<Transform> GetActiveModel;

    public string currentAnimalName = string.Empty;

    [HideInInspector]
    public Transform activeModel;

    [Serializable]
    public class Skin
    {
        public List<Animator> animators;
    }
    [Serializable]
    public class Model
    {
        public string name;
        public GameObject model;
    }

    private bool isGameScene;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        // Compared after lower-casing, so a scene named "Game" also counts. The flag decides
        // whether animators of hidden models are destroyed.
        isGameScene = SceneManager.GetActiveScene().name.ToLower().Equals("game");

        // skins takes priority over gameObjects for the count. If both are empty, totalObjects is
        // not set here.
        if (skins.Count > 0)
        {
            totalObjects = skins.Count;
        }
        else if (gameObjects.Count > 0)
        {
            totalObjects = gameObjects.Count;
        }

        if (animal != Player.Instance)
        {
            //Временное решение для эскортика
            var allyAbility = animal.GetAbility<AllyAbility>();
            if (allyAbility && SaveManager.Instance && SaveManager.Instance.saveCell)
            {
                selected = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
                // Allies take the player's saved current animal. The upper-cased name is what Set
                // later matches against model names.
                currentAnimalName = SaveManager.Instance.saveCell.Animals[selected].name.ToUpper();
                Set();
            }
        }
    }

    protected override void Set()
    {
        if (skins.Count > 0)
        {
            for (int i = 0; i < skins.Count; i++)
            {
                // Each skin needs at least one animator, and selected must be below skins.Count.
                // The chosen skin's whole animator list becomes the animal's animators.
                skins[i].animators[0].gameObject.SetActive(i == selected);
            }
            animal.animators = new List<Animator>(skins[selected].animators);
        }
        else
        {
            if (animal != Player.Instance)
            {
                var allyAbility = animal.GetAbility<AllyAbility>();
                if (allyAbility && SaveManager.Instance && SaveManager.Instance.saveCell)
                {
                    selected = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
                    currentAnimalName = SaveManager.Instance.saveCell.Animals[selected].name.ToUpper();
                }
            }
            else if (SaveManager.Instance && SaveManager.Instance.saveCell)
            {
                var saveCell = SaveManager.Instance.saveCell;

                selected = saveCell.CURRENT_ANIMAL;
                currentAnimalName = saveCell.Animals[selected].name.ToUpper();
            }

            
            // With no named models, gameObjects is indexed directly by selected. activeModel is
            // only updated when that index exists in the list.
            if (models.Length == 0)
            {
                for (int i = 0; i < gameObjects.Count; i++)
                {
                    gameObjects[i].SetActive(i == selected);
                    if (i == selected)
                    {
                        activeModel = gameObjects[i].transform;
                        if (GetActiveModel != null)
                        {
                            GetActiveModel(activeModel);
                        }
                    }
                }
                if (animal == Player.Instance)
                {
                    animal.animators = new List<Animator>(activeModel.GetComponentsInChildren<Animator>());
                }
            }
            else
            {
                for (int i = 0; i < models.Length; i++)
                {
                    if (models[i].model)
                    {
                        // An empty name means no save name was read, so the index decides.
                        // Otherwise the name must equal the upper-cased save name exactly: a model
                        // named "WOLF" matches save name "wolf", but one named "Wolf" does not.
                        bool matches = currentAnimalName.Length <= 0 ? i == selected : models[i].name.Equals(currentAnimalName);

                        models[i].model.SetActive(matches);

                        if (matches)
                        {
                            this.activeModel = models[i].model.transform;
                            if (GetActiveModel != null)
                            {
                                GetActiveModel(this.activeModel);
                            }

                            // selected is rewritten to the matching model's index, so the lookups
                            // into models below use the model found by name.
                            selected = i;
                        }
                        else if (isGameScene)
                        {
                            // In the game scene, animators of hidden models are destroyed rather
                            // than just deactivated with their object.
                            Animator anim = models[i].model.GetComponent<Animator>();

                            if (anim) Destroy(anim);
                        }
                    }
                }


                if (animal == Player.Instance)
                {
                    animal.animators = new List<Animator>(models[selected].model.GetComponentsInChildren<Animator>());
                }
            }

            // For non-player animals the animator list comes from gameObjects in both model
            // branches, so gameObjects needs an entry at selected.
            if (animal != Player.Instance)
            {
                animal.animators = new List<Animator>(gameObjects[selected].GetComponentsInChildren<Animator>());
            }

            if (selected >= 0)
            {
                // Either list being long enough passes this check. The branch below then indexes
                // whichever list is in use.
                if (selected < gameObjects.Count || selected < this.models.Length)
                {
                    List<CapsuleCollider> capsules;

                    if (this.models.Length > 0)
                    {
                        capsules = new List<CapsuleCollider>(this.models[selected].model.GetComponentsInChildren<CapsuleCollider>(true));
                    }
                    else
                    {
                        capsules = new List<CapsuleCollider>(gameObjects[selected].GetComponentsInChildren<CapsuleCollider>(true));
                    }

                    CapsuleCollider body = animal.GetComponent<CapsuleCollider>();
                    bool forwardTriggerSet = false;
                    bool bodySet = false;
                    int capsuleCount = capsules.Count;

                    if (capsuleCount > 0)
                    {
                        for (int i = 0; i < capsuleCount; i++)
                        {
                            // Only the first trigger capsule and the first solid capsule are
                            // copied. The loop stops once both targets are filled, and a null
                            // forwardTrigger or a missing body capsule skips that copy.
                            if (capsules[i].isTrigger && forwardTrigger != null && !forwardTriggerSet)
                            {
                                SetCollider(forwardTrigger, capsules[i]);
                                forwardTriggerSet = true;
                                var pathFindAbility = animal.GetAbility<PathFindAbility>();
                                if (pathFindAbility && pathFindAbility.targetReachedTransform)
                                {
                                    // Places the path-finding reach point at the trigger's local x
                                    // and its centre height. Its z is a quarter of the height
                                    // ahead of its centre: local z 0.5, centre z 0.2 and height 2
                                    // give z 1.2.
                                    pathFindAbility.targetReachedTransform.localPosition =
                                        new Vector3(capsules[i].transform.localPosition.x, capsules[i].center.y, capsules[i].transform.localPosition.z + capsules[i].center.z + capsules[i].height * 0.25f);
                                }
                            }

                            if (!capsules[i].isTrigger && body != null && !bodySet)
                            {
                                SetCollider(body, capsules[i]);
                                bodySet = true;
                            }

                            if (forwardTriggerSet && bodySet)
                            {
                                break;
                            }
                        }

                        // Every capsule found under the model is destroyed, copied or not, even
                        // when the copy step was skipped.
                        for (int i = 0; i < capsuleCount; i++)
                        {
                            Destroy(capsules[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies shape and trigger flag from source onto target; position and layer stay as they are.
    /// </summary>
    private void SetCollider(CapsuleCollider target, CapsuleCollider source)
    {
        target.isTrigger = source.isTrigger;
        target.direction = source.direction;
        target.radius = source.radius;
        target.center = source.center;
        target.height = source.height;
    }
}
