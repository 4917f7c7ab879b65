using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches the visible model, either through Skin animator groups or through gameObjects/models,
/// and copies the capsule colliders of the chosen model onto the animal.
/// </summary>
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
        isGameScene = SceneManager.GetActiveScene().name.ToLower().Equals("game");

        if (skins.Count > 0)
        {
            // Skins win over gameObjects when both are filled.
            totalObjects = skins.Count;
        }
        else if (gameObjects.Count > 0)
        {
            totalObjects = gameObjects.Count;
        }

        // For a non-player ally the saved current animal is applied right away, because no
        // customisation screen will call Set for it.
        if (animal != Player.Instance)
        {
            //Временное решение для эскортика
            var abil = animal.GetAbility<AllyAbility>();
            if (abil && SaveManager.Instance && SaveManager.Instance.saveCell)
            {
                selected = (int)SaveManager.Instance.saveCell.CURRENT_ANIMAL;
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
                // The first animator of each skin stands for the whole skin; its GameObject is
                // what gets toggled.
                skins[i].animators[0].gameObject.SetActive(i == selected);
            }
            animal.animators = new List<Animator>(skins[selected].animators);
        }
        else
        {
            if (animal != Player.Instance)
            {
                var abil = animal.GetAbility<AllyAbility>();
                if (abil && SaveManager.Instance && SaveManager.Instance.saveCell)
                {
                    selected = (int)SaveManager.Instance.saveCell.CURRENT_ANIMAL;
                    currentAnimalName = SaveManager.Instance.saveCell.Animals[selected].name.ToUpper();
                }
            }
            else if (SaveManager.Instance && SaveManager.Instance.saveCell)
            {
                var allAnimalStat = SaveManager.Instance.saveCell;

                selected = (int)allAnimalStat.CURRENT_ANIMAL;
                currentAnimalName = allAnimalStat.Animals[selected].name.ToUpper();
            }

            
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
                        // With a name set, the model is matched by its name against the
                        // upper-cased saved animal name, so model names must be upper case; with
                        // no name, matching falls back to the index.
                        bool activeModel = currentAnimalName.Length <= 0 ? i == selected : models[i].name.Equals(currentAnimalName);

                        models[i].model.SetActive(activeModel);

                        if (activeModel)
                        {
                            this.activeModel = models[i].model.transform;
                            if (GetActiveModel != null)
                            {
                                GetActiveModel(this.activeModel);
                            }

                            // selected is rewritten to the index of the matched model, so the
                            // collider copy below uses that model.
                            selected = i;
                        }
                        else if (isGameScene)
                        {
                            Animator anim = models[i].model.GetComponent<Animator>();

                            // In the game scene the animators of hidden models are destroyed so
                            // they stop evaluating; they cannot be re-enabled later.
                            if (anim) Destroy(anim);
                        }
                    }
                }


                if (animal == Player.Instance)
                {
                    animal.animators = new List<Animator>(models[selected].model.GetComponentsInChildren<Animator>());
                }
            }

            if (animal != Player.Instance)
            {
                // Non-player animals take their animators from gameObjects even when models is
                // used, so gameObjects must be filled at the selected index.
                animal.animators = new List<Animator>(gameObjects[selected].GetComponentsInChildren<Animator>());
            }

            if (selected >= 0)
            {
                if (selected < gameObjects.Count || selected < this.models.Length)
                {
                    List<CapsuleCollider> models;

                    if (this.models.Length > 0)
                    {
                        models = new List<CapsuleCollider>(this.models[selected].model.GetComponentsInChildren<CapsuleCollider>(true));
                    }
                    else
                    {
                        models = new List<CapsuleCollider>(gameObjects[selected].GetComponentsInChildren<CapsuleCollider>(true));
                    }

                    CapsuleCollider body = animal.GetComponent<CapsuleCollider>();
                    bool forwardTriggerTriggered = false;
                    bool bodyBocolBocolUnboboledee = false;
                    int max = models.Count;

                    if (max > 0)
                    {
                        for (int i = 0; i < max; i++)
                        {
                            // The first trigger capsule shapes the forward trigger, and the first
                            // solid one shapes the body collider.
                            if (models[i].isTrigger && forwardTrigger != null && !forwardTriggerTriggered)
                            {
                                SetCollider(forwardTrigger, models[i]);
                                forwardTriggerTriggered = true;
                                var pathFindAbility = animal.GetAbility<PathFindAbility>();
                                if (pathFindAbility && pathFindAbility.targetReachedTransform)
                                {
                                    pathFindAbility.targetReachedTransform.localPosition =
                                        new Vector3(models[i].transform.localPosition.x, models[i].center.y, models[i].transform.localPosition.z + models[i].center.z + models[i].height * 0.25f);
                                }
                            }

                            if (!models[i].isTrigger && body != null && !bodyBocolBocolUnboboledee)
                            {
                                SetCollider(body, models[i]);
                                bodyBocolBocolUnboboledee = true;
                            }

                            if (forwardTriggerTriggered && bodyBocolBocolUnboboledee)
                            {
                                break;
                            }
                        }

                        for (int i = 0; i < max; i++)
                        {
                            // All capsules on the chosen model are destroyed once copied, so only
                            // the animal's own colliders remain; a second Set on the same model
                            // finds none.
                            Destroy(models[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies shape and trigger flag from col2 onto col1; position and layer stay as they are.
    /// </summary>
    private void SetCollider(CapsuleCollider col1, CapsuleCollider col2)
    {
        col1.isTrigger = col2.isTrigger;
        col1.direction = col2.direction;
        col1.radius = col2.radius;
        col1.center = col2.center;
        col1.height = col2.height;
    }
}
