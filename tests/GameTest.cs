using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the program: a new persistentDataPath, a clean engine, the game's
/// static state as a new process has it, and the example's registrations.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        NewProcess();
    }

    /// <summary>What a restart of the program gives: engine and game statics anew, saved files kept.</summary>
    protected void NewProcess()
    {
        Engine.Reset();
        if (initial == null)
            initial = typeof(MainMenu).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.BaseType != null && t.BaseType.IsConstructedGenericType ? new[] { t, t.BaseType } : new[] { t }).Distinct()
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var field in initial)
        {
            object value = field.Value;
            if (value is IList list && value.GetType().IsGenericType) value = Activator.CreateInstance(value.GetType(), list);
            else if (value is Array array) value = array.Clone();
            field.Key.SetValue(null, value);
        }
        Host.Register();
        Engine.Log += log.Add;
    }

    static Dictionary<FieldInfo, object> initial;

    /// <summary>Loads a scene and runs its first frames.</summary>
    protected void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Step(0.1f);
    }

    protected static string Text(string path) { return Host.Show(path, null); }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
