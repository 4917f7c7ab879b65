using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// What the editor's scene file gives the engine: objects with their components under a parent,
/// serialized values and the buttons' persistent calls. A scene's roots sleep while it is built
/// and come alive together in Wake, so every Awake sees the values the editor would have set.
/// </summary>
public static class Kit
{
    private static readonly List<GameObject> roots = new List<GameObject>();
    private static readonly List<GameObject> asleep = new List<GameObject>();

    /// <summary>
    /// The roots the current scene was built with, for finding objects by name.
    /// </summary>
    public static List<GameObject> Roots
    {
        get
        {
            roots.RemoveAll(o => o == null);
            return roots;
        }
    }

    /// <summary>
    /// A child of parent (a GameObject or a Component's object), or a sleeping root when parent is
    /// null, with the given components.
    /// </summary>
    public static GameObject Obj(string name, Object parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(TransformOf(parent), false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public static T Add<T>(string name, Object parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A root that stays asleep: the prefabs kept under it live only as their copies.
    /// </summary>
    public static GameObject Template(string name)
    {
        GameObject go = Obj(name, null);
        asleep.Add(go);
        return go;
    }

    /// <summary>
    /// Brings the roots made since Forget to life, in the order they were made.
    /// </summary>
    public static void Wake()
    {
        foreach (GameObject root in Roots.ToArray())
        {
            if (!asleep.Contains(root))
            {
                root.SetActive(true);
            }
        }
    }

    public static void Forget()
    {
        roots.Clear();
        asleep.Clear();
    }

    /// <summary>
    /// An ability on its own child of the animal, named after its type (the sheets find it so).
    /// </summary>
    public static T Ab<T>(Object animal, string cloudName = "") where T : Ability
    {
        T ability = Add<T>(typeof(T).Name, animal);
        ability.cloudName = cloudName;
        return ability;
    }

    /// <summary>
    /// A value per level 0..10, growing by step.
    /// </summary>
    public static float[] Levels(float first, float step)
    {
        float[] values = new float[11];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = first + step * i;
        }
        return values;
    }

    /// <summary>
    /// The trigger an animal senses with: what enters it is offered to the abilities.
    /// </summary>
    public static PlayerTriggerCollider Trigger(Object animal, float radius, float forward)
    {
        GameObject go = Obj("Trigger", animal);
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        sphere.center = new Vector3(0f, 0.5f, forward);
        PlayerTriggerCollider trigger = go.AddComponent<PlayerTriggerCollider>();
        trigger.collidedObjects = new List<GameObject>();
        return trigger;
    }

    public static T At<T>(this T component, float x, float y, float z) where T : Component
    {
        component.transform.localPosition = new Vector3(x, y, z);
        return component;
    }

    public static GameObject At(this GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Off(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static GameObject Layer(this GameObject go, string layer)
    {
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>
    /// Sets a serialized field the code keeps private, as the editor does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static GameObject Panel(string name, Object parent, bool active = true)
    {
        GameObject go = Obj(name, parent, typeof(RectTransform));
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, Object parent, string text = "")
    {
        Text label = Obj(name, parent, typeof(RectTransform)).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Img(string name, Object parent, Image.Type type = Image.Type.Simple)
    {
        Image image = Obj(name, parent, typeof(RectTransform)).AddComponent<Image>();
        image.type = type;
        return image;
    }

    public static Slider Slide(string name, Object parent)
    {
        return Obj(name, parent, typeof(RectTransform), typeof(Image)).AddComponent<Slider>();
    }

    /// <summary>
    /// A button with its image; with a target, its click calls that method (with the argument,
    /// if one is given) through a persistent call.
    /// </summary>
    public static Button Btn(string name, Object parent, Object target = null, string method = null, object argument = null)
    {
        Button button = Obj(name, parent, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        if (target != null)
        {
            Call(button, target, method, argument);
        }
        return button;
    }

    public static void Call(Button button, Object target, string method, object argument = null)
    {
        PersistentCall call = button.gameObject.AddComponent<PersistentCall>();
        call.target = target;
        call.method = method;
        call.objectArgument = argument as Object;
        call.argument = argument == null || argument is Object ? null : Convert.ToString(argument, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A button that opens one object and closes another, as editor-wired SetActive calls.
    /// </summary>
    public static Button Toggle(string name, Object parent, GameObject open, GameObject close)
    {
        Button button = Btn(name, parent);
        if (open != null)
        {
            Call(button, open, nameof(GameObject.SetActive), true);
        }
        if (close != null)
        {
            Call(button, close, nameof(GameObject.SetActive), false);
        }
        return button;
    }

    public static Transform TransformOf(Object o)
    {
        GameObject go = o as GameObject;
        return go != null ? go.transform : ((Component)o).transform;
    }
}
