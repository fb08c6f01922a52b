using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The one shared helper: each test starts in a fresh world, as a new start of the game would.
public abstract class TestWorld : IDisposable
{
    protected readonly string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rdr-tests-" + Guid.NewGuid().ToString("N"));

    protected TestWorld()
    {
        Host.Reset(DataPath);
        // the scripts' static state, as a new process has it
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer == null) continue;
            // ConstructorInfo.Invoke does not run a static constructor again on .NET; a call from IL does
            var cctor = new DynamicMethod("cctor", null, null, type, true);
            var il = cctor.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            cctor.Invoke(null, null);
        }
    }

    public void Dispose()
    {
        Host.Reset(DataPath);
        if (System.IO.Directory.Exists(DataPath)) System.IO.Directory.Delete(DataPath, true);
    }

    public static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent) go.transform.SetParent(parent);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    protected static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    protected static void Load(string scene, Action build)
    {
        Host.RegisterScene(scene, build);
        SceneManager.LoadScene(scene);
    }
}
