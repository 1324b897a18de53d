// The host's part in the tests: fresh folders and engine state for each test, objects built the way
// a scene holds them, scene-set fields filled, and frames run.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : IDisposable
{
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.PersistentDataPath = Path.Combine(Root, "data");
        Host.TemporaryCachePath = Path.Combine(Root, "cache");
        Host.StreamingAssetsPath = Path.Combine(Root, "streaming");
        Host.GalleryPath = Path.Combine(Root, "gallery");
        Host.Reset();
    }

    public virtual void Dispose()
    {
        Host.Reset();
        try
        {
            Directory.Delete(Root, true);
        }
        catch (IOException)
        {
        }
    }

    /// <summary>A UI object, inactive until the test activates it (or its root), so that scene-set fields are in before Awake.</summary>
    protected static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
            gameObject.SetActive(true);
        }
        return gameObject;
    }

    /// <summary>An active UI object holding a T.</summary>
    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
        return gameObject.AddComponent<T>();
    }

    /// <summary>Sets a field as the scene would, whatever its visibility.</summary>
    protected static void Set(object target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)Field(target.GetType(), field).GetValue(target);
    }

    private static FieldInfo Field(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(name);
    }

    /// <summary>Runs frames until the condition holds (network replies arrive on later frames); false after the timeout.</summary>
    protected static bool StepUntil(Func<bool> condition, float timeoutSeconds = 10f)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            Host.Step();
            Thread.Sleep(2);
        }
        return true;
    }
}
