using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The scenes, built as Unity would load them: every object the scripts look up and every serialized
// field they read. Objects made in a builder wake after it returns, so fields are set first. Art is
// blank placeholders.
public static partial class Scenes
{
    static GameHost host;

    public static void Register(GameHost gameHost)
    {
        host = gameHost;
        Host.RegisterScene("Boot", Boot);
        Host.RegisterScene("LoadingScreen", LoadingScreen);
        Host.RegisterScene("Menu2.0", Menu);
        Host.RegisterScene("Tutorial", Tutorial);
        for (int n = 1; n <= 30; n++)
        {
            int level = n;
            Host.RegisterScene("Level" + level, () => Level(level));
        }
        Host.RegisterScene("TapticSample", TapticSample);
    }

    // ---- small makers shared by the builders ----

    static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent = null, params Type[] components)
    {
        return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Ui(name, parent, typeof(T)).GetComponent<T>();
    }

    static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent = null) { return Add<TextMeshProUGUI>(name, parent); }
    static Image Img(string name, Transform parent = null) { return Add<Image>(name, parent); }
    static Animator Anim(string name, Transform parent = null) { return Add<Animator>(name, parent); }

    static Slider Sld(string name, Transform parent, float min, float max)
    {
        var s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    static Sprite Spr(string name) { return new Sprite(name); }
    static AudioClip Clip(string name) { return new AudioClip(name); }

    // A field of the object's class or its bases, private ones too, as Unity's serializer reaches them.
    public static System.Reflection.FieldInfo Field(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // Sets a serialized field, as Unity's serializer does when a scene loads.
    static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }
}
