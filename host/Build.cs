// Builder helpers for the host's scenes and prefabs: what Unity's scene loader does when it
// creates objects and writes their serialized fields (no art, only what the code reads).
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Creates GameObjects and components and sets serialized fields (private ones too) by name.
/// </summary>
public static class Build
{
    /// <summary>A plain GameObject under parent (or at the scene root), with an optional tag.</summary>
    public static GameObject Go(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        Place(go, parent, tag);
        return go;
    }

    /// <summary>A UI GameObject (RectTransform) of the given size under parent.</summary>
    public static GameObject UI(string name, Transform parent = null, float width = 100f, float height = 100f, string tag = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        Place(go, parent, tag);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    private static void Place(GameObject go, Transform parent, string tag)
    {
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
    }

    /// <summary>A component of type T on go, with fields set from name/value pairs.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        return Set(go.AddComponent<T>(), fields);
    }

    /// <summary>
    /// Sets fields by name (searching base classes, private ones too), in name/value pairs.
    /// An array value given for a List field is copied into a new list.
    /// </summary>
    public static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            string name = (string)fields[i];
            FieldInfo field = FindField(target.GetType(), name)
                ?? throw new MissingFieldException(target.GetType().Name, name);
            field.SetValue(target, Convert(fields[i + 1], field.FieldType));
        }
        return target;
    }

    private static FieldInfo FindField(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            var f = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        return null;
    }

    private static object Convert(object value, Type type)
    {
        if (value is Array array && !type.IsArray && typeof(IList).IsAssignableFrom(type))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in array)
            {
                list.Add(item);
            }
            return list;
        }
        return value;
    }

    /// <summary>Reads a field by name (private ones too), for the host's `show`.</summary>
    public static object Get(object target, string name)
    {
        return FindField(target.GetType(), name)?.GetValue(target);
    }

    /// <summary>A Text child named name.</summary>
    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>An Image child named name.</summary>
    public static Image Image(string name, Transform parent)
    {
        return UI(name, parent).AddComponent<Image>();
    }

    /// <summary>A Button child named name (with an Image), its onClick wired to onClick.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, string tag = null)
    {
        var go = UI(name, parent, 100f, 100f, tag);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    /// <summary>A PPButton (Button plus caption) child named name, wired to onClick.</summary>
    public static PPButton PPButton(string name, Transform parent, UnityAction onClick = null)
    {
        var b = Button(name, parent, onClick);
        var caption = Add<ButtonText>(Text(name + "Text", b.transform).gameObject);
        Set(caption, "buttonText", caption.GetComponent<Text>(),
            "interactableColor", Color.white, "notInteractableColor", Color.gray);
        return Add<PPButton>(b.gameObject, "button", b, "buttonCaption", caption, "icons", new ButtonIcon[0]);
    }

    /// <summary>A blank placeholder sprite (no art).</summary>
    public static Sprite Sprite(string name)
    {
        var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>A Button child whose click calls call(argument): a persistent call with a static int argument, as the inspector sets it.</summary>
    public static Button Button(string name, Transform parent, UnityAction<int> call, int argument)
    {
        var b = Button(name, parent);
        var arg = Add<IntArgumentCall>(b.gameObject, "argument", argument);
        arg.call.AddListener(call);
        b.onClick.AddListener(arg.Invoke);
        return b;
    }

    /// <summary>A Toggle child named name.</summary>
    public static Toggle Toggle(string name, Transform parent)
    {
        return UI(name, parent).AddComponent<Toggle>();
    }
}

/// <summary>
/// Host part of a button's persistent call with a static int argument (Unity keeps the argument in
/// the scene file); it lives in the button's hierarchy, so a prefab's clone calls its own copy.
/// </summary>
public class IntArgumentCall : MonoBehaviour
{
    public UnityEvent<int> call = new UnityEvent<int>();
    public int argument;

    /// <summary>Calls the listener with the stored argument.</summary>
    public void Invoke()
    {
        call.Invoke(argument);
    }
}
