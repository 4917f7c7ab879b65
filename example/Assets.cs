using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's assets as the editor saved them: the game settings, one kind per animal of the
/// shop sheet (in its order), the ages, skin materials, sprites and clips.
/// </summary>
public class Assets
{
    public static readonly string[] Animals = { "WOLF", "BEAR", "MAMMOTH" };

    public static readonly string[] Skins = { "Grey", "Black", "White" };

    public readonly GameManagerSettings settings = ScriptableObject.CreateInstance<GameManagerSettings>();

    public readonly Kind[] kinds = new Kind[Animals.Length];

    public readonly List<Age> ages = new List<Age>();

    // Per animal, one material per skin.
    public readonly Material[][] skinMaterials = new Material[Animals.Length][];

    public readonly Material elderMaterial = new Material { name = "Elder" };

    /// <summary>
    /// One set for the run, as the engine keeps an asset: what the menu sets on the kinds is there
    /// in the game scene. Null until the first scene loads, and again for a new start.
    /// </summary>
    public static Assets Loaded;

    public static Assets Load()
    {
        return Loaded ?? (Loaded = new Assets());
    }

    public Assets()
    {
        settings.cloudId = "balance";
        // The project's AngryAnimal variant (health bars over the animals, no missions) when asked for.
        settings.isAngryAnimal = System.Environment.GetEnvironmentVariable("GAME_ANGRY") == "1";
        settings.inMenuMusic = Clip("MenuTheme", 60f);
        settings.inGameMusic = Clip("GameTheme", 90f);
        settings.licensesText = "Music: made-up tracks, free to use.";

        string[][] abilities =
        {
            new[] { "ATTACK", "HUNT", "HOWL", "SIZEOFPACK", "SPAWNALLIES", "ALLYATTACK", "ALLYHEALTH", "FLIGHTSPEED", "FLIGHTDISTANCE", "GROUP" },
            new[] { "ATTACK", "HUNT", "SUPERATTACK", "BREAK", "FLIGHTSPEED", "FLIGHTDISTANCE", "GROUP" },
            new[] { "ATTACK", "HOWL", "SUPERATTACK", "BREAK", "FLIGHTSPEED", "FLIGHTDISTANCE", "GROUP" }
        };
        for (int i = 0; i < Animals.Length; i++)
        {
            skinMaterials[i] = new Material[Skins.Length];
            for (int j = 0; j < Skins.Length; j++)
            {
                skinMaterials[i][j] = new Material { name = Animals[i] + " " + Skins[j], color = new Color(1f - j * 0.4f, 1f - j * 0.4f, 1f - j * 0.4f) };
            }
            Kind kind = ScriptableObject.CreateInstance<Kind>();
            kind.name = kind.KindName = Animals[i];
            kind.isHunter = i < 2;
            // Hunters carry off the bodies of all but predators.
            kind.GrabType = kind.isHunter ? GrabTargets.NOT_AGRESSIVE : GrabTargets.ALL;
            Kit.Set(kind, "abilitiesTypesToActivate", new List<string>(abilities[i]));
            Kit.Set(kind, "abilitiesTypesToDeactivate", new List<string>());
            Kit.Set(kind, "skinMaterials", skinMaterials[i]);
            kinds[i] = kind;
        }

        ages.Add(NewAge("Cub", 0.6f, 0.6f, "HuntAbility", "SuperAttackAbility", "MakeChildAbility"));
        ages.Add(NewAge("Young", 0.8f, 0.8f, "MakeChildAbility", "ChildAbility"));
        ages.Add(NewAge("Adult", 1f, 1f, "ChildAbility"));
        ages.Add(NewAge("Elder", 1.1f, 1.2f, "ChildAbility"));
        ages[3].UniqueMaterial = elderMaterial;
    }

    public static Sprite Icon(string name)
    {
        return new Sprite { name = name };
    }

    public static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    private static Age NewAge(string name, float scale, float multiplier, params string[] deactivate)
    {
        Age age = ScriptableObject.CreateInstance<Age>();
        age.name = name;
        age.Scale = scale;
        age.StatsMultiplier = multiplier;
        age.AbilitiesTypesToDeactivate = new List<string>(deactivate);
        return age;
    }
}
