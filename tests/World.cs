using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world: the engine stand-in reset, the game's static singletons and
// events cleared, and fresh device and cloud folders.
public abstract class World : IDisposable
{
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected World()
    {
        Host.Reset();
        ClearGameStatics();
        Host.DataPath = Path.Combine(Root, "device");
        Host.Offline = false;
        CloudOnce.CloudHost.Folder = Path.Combine(Root, "cloud");
        CloudOnce.CloudHost.PlayerId = null;
    }

    public void Dispose()
    {
        Host.Reset();
        ClearGameStatics();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    static void ClearGameStatics()
    {
        foreach (Type type in typeof(BatServer).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            for (Type t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType && f.FieldType != typeof(string)) f.SetValue(null, null);
                t.TypeInitializer?.Invoke(null, null);
            }
    }

    // Builds a scene at once: objects made in build() wake (Awake, OnEnable) after it returns, so it
    // sets their fields first, as Unity's serializer does.
    protected static void Scene(Action build, string name = "Test")
    {
        Host.RegisterScene(name, build);
        Host.LoadNow(name);
    }

    protected static T Make<T>(string name = null, params Type[] more) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name, more.Concat(new[] { typeof(T) }).ToArray());
        return go.GetComponent<T>();
    }

    protected static void Set(object target, string field, object value) { Scenes.Field(target, field).SetValue(target, value); }
    protected static T Get<T>(object target, string field) { return (T)Scenes.Field(target, field).GetValue(target); }
}
