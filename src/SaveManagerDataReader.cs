/*
 * Builds the name-to-kind lookup, applies balance stats from the cloud sheet to the kinds, and,
 * for a save with no animals yet, creates default animal, skin, ability and stat data from the
 * sheets before saving. Names are matched upper-cased throughout. It runs once in Awake when a
 * save cell exists, and initializes the shop last so the shop sees the finished data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class SaveManagerDataReader : MonoBehaviour
{
    public Kind[] Kinds;
    public string AnimalsSheet = "AnimalsShop";
    public string SkinsSheet = "SkinsShop";
    public string AbilitiesSheet = "AbilitiesShop";
    public string StatsSheet = "StatsShop";
    private Dictionary<string, Kind> kindsDictionary = new Dictionary<string, Kind>();
    public ShopController shopController;

    private void Awake()
    {
        // Without a save manager and save cell nothing is read and the shop is not initialized.
        if (SaveManager.Instance && SaveManager.Instance.saveCell != null)
        {
            this.ReadData();
        }
    }

    private void ReadData()
    {
        int i;
        for (i = 0; i < this.Kinds.Length; i++)
        {
            // Keys are upper-cased names, so of two names that differ only in case the first wins.
            if (!this.kindsDictionary.ContainsKey(this.Kinds[i].KindName.ToUpper()))
            {
                this.kindsDictionary.Add(this.Kinds[i].KindName.ToUpper(), this.Kinds[i]);
            }
        }

        // Hands the lookup to the save manager as a separate dictionary.
        SaveManager.Instance.animalKindsDictionary = new Dictionary<string, Kind>(this.kindsDictionary);
        AnimalCloudData[] animals = null;
        // Without a sheet id no stats are read and animals stays null, so the default save below
        // is not built.
        if (GameManager.balanceSheetId != null)
        {
            animals = CloudSheetReader.ReadSheet<AnimalCloudData>(GameManager.balanceSheetId, this.AnimalsSheet);
            for (i = 0; i < animals.Length; i++)
            {
                Kind kind;
                // Rows that are null or name no known kind are skipped; a matching row overwrites
                // the kind's four stats.
                if (animals[i] != null && this.kindsDictionary.TryGetValue(animals[i].name.ToUpper(), out kind))
                {
                    kind.Health = animals[i].health;
                    kind.Speed = animals[i].speed;
                    kind.Endurance = animals[i].endurance;
                    kind.Attack = animals[i].attack;
                }
            }
        }

        // Default data is built only for an empty save, so an existing save keeps its stored
        // animal stats even when the sheet changes.
        if (SaveManager.Instance.saveCell.Animals.Count == 0 && animals != null)
        {
            SaveManager.Instance.saveCell.Animals = new List<AnimalKind>();
            for (i = 0; i < animals.Length; i++)
            {
                if (animals[i] != null)
                {
                    AnimalKind animalKind = new AnimalKind();
                    animalKind.animal = new AnimalTemplate();
                    animalKind.name = (animalKind.animal.name = animals[i].name);
                    animalKind.animal.health = animals[i].health;
                    animalKind.animal.speed = animals[i].speed;
                    animalKind.animal.endurance = animals[i].endurance;
                    animalKind.animal.attack = animals[i].attack;
                    animalKind.animal.price = animals[i].price;
                    // Animals with price 0 start as bought.
                    animalKind.animal.isBought = (animals[i].price == 0);
                    Kind kind;
                    if (this.kindsDictionary.TryGetValue(animals[i].name.ToUpper(), out kind))
                    {
                        // The hunter flag comes from the matching kind; with no match it keeps its
                        // default.
                        animalKind.isHunter = kind.isHunter;
                    }

                    SaveManager.Instance.saveCell.Animals.Add(animalKind);
                }
            }

            SkinCloudData[] array = CloudSheetReader.ReadSheet<SkinCloudData>(GameManager.balanceSheetId, this.SkinsSheet);
            // Stats sheet rows give the stat names every skin gets, and abilities sheet rows below
            // give the ability names a kind can enable; both are upper-cased.
            UpgradableCloudData[] allAbilities = CloudSheetReader.ReadSheet<UpgradableCloudData>(GameManager.balanceSheetId, this.StatsSheet);
            List<AbilityTemplate> abilitysList = new List<AbilityTemplate>();
            for (i = 0; i < allAbilities.Length; i++)
            {
                abilitysList.Add(new AbilityTemplate(allAbilities[i].name.ToUpper(), 0));
            }

            UpgradableCloudData[] array2 = CloudSheetReader.ReadSheet<UpgradableCloudData>(GameManager.balanceSheetId, this.AbilitiesSheet);
            List<AbilityTemplate> list = new List<AbilityTemplate>();
            for (i = 0; i < array2.Length; i++)
            {
                list.Add(new AbilityTemplate(array2[i].name.ToUpper(), 0));
            }

            for (i = 0; i < SaveManager.Instance.saveCell.Animals.Count; i++)
            {
                SaveManager.Instance.saveCell.Animals[i].skinsList = new List<SkinTemplate>();
                for (int j = 0; j < array.Length; j++)
                {
                    SkinTemplate skinTemplate = new SkinTemplate();
                    skinTemplate.skin = j;
                    // Only the first skin, index 0, starts with state 1; every other skin starts
                    // at 0.
                    skinTemplate.state = ((j != 0) ? 0 : 1);
                    skinTemplate.minValue = array[j].bonusStats;
                    skinTemplate.maxValue = array[j].maxStats;
                    skinTemplate.description = array[j].description;
                    skinTemplate.name = array[j].name;
                    SaveManager.Instance.saveCell.Animals[i].skinsList.Add(skinTemplate);
                }

                List<AbilityTemplate> list2 = new List<AbilityTemplate>();
                string key = SaveManager.Instance.saveCell.Animals[i].name.ToUpper();
                if (this.kindsDictionary.ContainsKey(key))
                {
                    // An ability is kept when the kind's list contains its upper-cased name
                    // exactly, so names in AbilitiesTypesToActivate must be upper-case to match;
                    // the order follows the abilities sheet.
                    List<string> list3 = new List<string>(this.kindsDictionary[key].AbilitiesTypesToActivate);
                    for (int k = 0; k < list.Count; k++)
                    {
                        if (list3.Contains(list[k].abilityName))
                        {
                            list2.Add(new AbilityTemplate(list[k].abilityName));
                        }
                    }
                }

                for (int l = 0; l < SaveManager.Instance.saveCell.Animals[i].skinsList.Count; l++)
                {
                    // Each skin gets fresh ability objects, so changing one skin's ability never
                    // alters another's.
                    SaveManager.Instance.saveCell.Animals[i].skinsList[l].abilitiesList = list2.ConvertAll(o => new AbilityTemplate(o.abilityName));
                    SaveManager.Instance.saveCell.Animals[i].skinsList[l].statsList = new List<AbilityTemplate>();
                    // Every stat starts at the skin's bonus value, e.g. a skin with bonusStats 5
                    // and stat rows Speed and Health gets SPEED 5 and HEALTH 5.
                    int value = SaveManager.Instance.saveCell.Animals[i].skinsList[l].minValue;
                    int count = abilitysList.Count;
                    for (int m = 0; m < count; m++)
                    {
                        AbilityTemplate item = new AbilityTemplate
                        {
                            abilityName = abilitysList[m].abilityName,
                            value = value
                        };
                        SaveManager.Instance.saveCell.Animals[i].skinsList[l].statsList.Add(item);
                    }
                }
            }

            // Persists the built data, so on later runs the save holds animals and this block is
            // skipped.
            SaveManager.Instance.SaveData();
        }

        // The shop is initialized after the data is in place, whether or not defaults were built.
        if (this.shopController != null)
        {
            this.shopController.Initialize();
        }
    }
}
