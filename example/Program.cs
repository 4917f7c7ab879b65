using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The host: starts the sheet server, points the balance sheets and the save folder at this
/// machine, registers the two scenes, loads "menu" and then runs typed lines, one frame of
/// 1/30 s after each: click NAME, press NAME, release NAME, axis NAME VALUE, slide NAME VALUE,
/// wait SECONDS, look NAME, quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// One simulated frame, about 0.033 s.
    /// </summary>
    private const float Frame = 1f / 30f;

    public static int Main(string[] args)
    {
        string sheets = FindSheets();
        string save = args.Length > 0 ? args[0] : "save";
        // Creates the folder if absent and keeps an existing one.
        Directory.CreateDirectory(save);
        using (SheetServer server = new SheetServer(sheets))
        {
            // Ctrl+C ends the process without leaving the using block, so the server is disposed
            // here too.
            Console.CancelKeyPress += (sender, e) => server.Dispose();
            CloudSheetReader.AddressFormat = server.AddressFormat;
            Application.persistentDataPath = Path.GetFullPath(save);
            // Set before the menu loads, since both scenes read it; unset means 1, and a
            // non-number throws before any scene exists.
            MenuScene.LevelMax = int.Parse(Environment.GetEnvironmentVariable("GAME_LEVELS") ?? "1");
            Engine.RegisterScene("menu", MenuScene.Build);
            Engine.RegisterScene("game", GameScene.Build);
            SceneManager.LoadScene("menu");
            // One frame after loading, before the first line is read.
            Step(1);
            string line;
            // Stops on a quit request, at end of input or when Run returns false; blank lines and
            // comments still cost a frame.
            while (!Application.quitRequested && (line = Console.ReadLine()) != null && Run(line.Trim()))
            {
                Step(1);
            }
            // Prefs are saved on every exit from the loop; Ctrl+C skips this.
            PlayerPrefs.Save();
            Console.WriteLine("Saved; bye.");
        }
        return 0;
    }

    /// <summary>
    /// Does one typed line; false on quit.
    /// </summary>
    public static bool Run(string line)
    {
        // At most two parts: the command and the rest of the line.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Lines starting with # are ignored and not echoed.
        if (words.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        Console.WriteLine("> " + line);
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(rest);
                    break;
                case "axis":
                    string[] axis = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // InvariantCulture makes "0.5" parse the same on every locale; a missing value
                    // throws and is reported below.
                    CrossPlatformInputManager.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    // Main steps one more frame after Run, hence the - 1: wait 1 gives 30 frames,
                    // 29 here; any wait under one frame still steps once.
                    Step(Mathf.Max(1, Mathf.RoundToInt(float.Parse(rest, CultureInfo.InvariantCulture) / Frame)) - 1);
                    break;
                case "look":
                    Look(rest);
                    break;
                case "press":
                    // An unknown name gives null, and the resulting exception is reported below.
                    Find(rest).GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
                    break;
                case "release":
                    Find(rest).GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
                    break;
                case "slide":
                    // The last space splits name from value, so names may contain spaces; without
                    // a space Substring throws.
                    int space = rest.LastIndexOf(' ');
                    Find(rest.Substring(0, space)).GetComponent<Slider>().value = float.Parse(rest.Substring(space + 1), CultureInfo.InvariantCulture);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("Commands: click NAME, press NAME, release NAME, axis NAME VALUE, slide NAME VALUE, wait SECONDS, look NAME, quit");
                    break;
            }
        }
        catch (Exception e)
        {
            // Any failure is printed and the loop goes on.
            Console.WriteLine("Host: " + line + " failed: " + e);
        }
        return true;
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(Frame);
        }
    }

    private static void Click(string name)
    {
        GameObject target = Find(name);
        Button button = null;
        // Climbs from the object through its parents, so naming a label or icon inside a button
        // clicks that button.
        for (Transform t = target != null ? target.transform : null; t != null && button == null; t = t.parent)
        {
            button = t.GetComponent<Button>();
        }
        if (button == null)
        {
            Console.WriteLine("No button " + name);
        }
        else if (!button.interactable || !button.enabled || !button.gameObject.activeInHierarchy)
        {
            Console.WriteLine(button.name + " cannot be clicked now (hidden or not interactable)");
        }
        else
        {
            button.Press();
        }
    }

    private static void Look(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            Console.WriteLine("No object " + name);
            return;
        }
        Vector3 p = go.transform.position;
        // activeSelf without activeInHierarchy means a parent is inactive.
        string text = go.name + (go.activeInHierarchy ? " active" : go.activeSelf ? " hidden by its parent" : " inactive")
            + string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z);
        // The object's own Text wins; otherwise the first child one, inactive included.
        Text label = go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>(true);
        if (label != null)
        {
            text += " text \"" + label.text + "\"";
        }
        Slider slider = go.GetComponent<Slider>();
        Stat stat = go.GetComponent<Stat>();
        Animal animal = go.GetComponent<Animal>();
        // A prefab that never woke has gathered no abilities.
        Health health = animal != null && !(animal is Mannequin) && animal.abilities.Count > 0 ? animal.GetAbility<Health>() : null;
        // A slider takes precedence over a stat.
        if (slider != null)
        {
            text += " value " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        }
        else if (stat != null || health != null)
        {
            Stat shown = stat != null ? stat : health;
            text += string.Format(CultureInfo.InvariantCulture, " {0} {1:0.0}/{2:0.0}", shown.GetType().Name, shown.Value, shown.maxValue);
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            text += image.type == Image.Type.Filled ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : " width " + image.rectTransform.sizeDelta.x.ToString("0.0", CultureInfo.InvariantCulture);
            text += " alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture);
        }
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        if (scroll != null)
        {
            text += string.Format(CultureInfo.InvariantCulture, " scroll ({0:0.00}, {1:0.00})", scroll.horizontalNormalizedPosition, scroll.verticalNormalizedPosition);
        }
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            text += " not interactable";
        }
        Console.WriteLine(text);
    }

    /// <summary>
    /// The object of that name, or "parent/child" path, or failing those the one showing that
    /// text; live objects first.
    /// </summary>
    public static GameObject Find(string name)
    {
        // FindObjectsOfType returns only active objects; inactive ones are reached through the
        // children of Kit.Roots. The first match wins.
        List<Transform> all = new List<Transform>(UnityEngine.Object.FindObjectsOfType<Transform>());
        foreach (GameObject root in Kit.Roots)
        {
            all.AddRange(root.GetComponentsInChildren<Transform>(true));
        }
        // Only the first slash splits; the rest goes to Transform.Find, which reads further
        // slashes as a path.
        int slash = name.IndexOf('/');
        foreach (Transform t in all)
        {
            if (slash < 0 ? t.name == name : t.name == name.Substring(0, slash) && t.Find(name.Substring(slash + 1)) != null)
            {
                return slash < 0 ? t.gameObject : t.Find(name.Substring(slash + 1)).gameObject;
            }
        }
        foreach (Transform t in all)
        {
            Text label = t.GetComponent<Text>();
            if (label != null && label.text == name)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The repository's stubs/sheets, looked for upwards from the working folder, the program and
    /// the caller's source file (builds with an artifacts path live outside the repository).
    /// </summary>
    public static string FindSheets([CallerFilePath] string source = "")
    {
        // CallerFilePath is filled in at compile time with the caller's source file.
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(source) })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string sheets = Path.Combine(dir.FullName, "stubs", "sheets");
                if (Directory.Exists(sheets))
                {
                    return sheets;
                }
            }
        }
        // When no folder is found, this relative path is returned unchecked.
        return Path.Combine("stubs", "sheets");
    }
}
