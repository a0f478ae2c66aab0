using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using PuzzleGame.Game.UI;
using Scenes;
using Shared.Engine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the start program does (same scenes and prefabs, same frame loop) and injects
/// input. Every boot starts the process-wide state afresh: the game's statics as at start-up and
/// the engine reset, on a fresh persistent data folder unless one is given (a restart).
/// </summary>
public static class GameHarness
{
    private static bool registered;

    public static string Boot(string persistent = null)
    {
        EngineLoop.PersistentDataPath = persistent ?? Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineLoop.PersistentDataPath);
        EngineLoop.Reset();
        ResetGameStatics();
        if (!registered)
        {
            SceneRegistry.RegisterAll();
            registered = true;
        }
        SceneManager.LoadScene(SceneRegistry.First);
        Assert.True(EngineLoop.RunUntil(() => Top is MainMenuViewController && Top.viewObject.activeInHierarchy, 30f), "the main menu did not open\n" + string.Join("\n", EngineLoop.Log.TakeLast(15)));
        return EngineLoop.PersistentDataPath;
    }

    /// <summary>
    /// A new process would start with every static of the game (and of the kit stand-ins beside
    /// the engine, which resets itself) at its initial value: fields are cleared and the static
    /// initializers run again, twice, so that one reading another's field sees it set.
    /// </summary>
    private static void ResetGameStatics()
    {
        List<Type> types = typeof(GameManager).Assembly.GetTypes()
            .Concat(typeof(UICamera).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")))
            .Where(t => !t.ContainsGenericParameters).ToList();
        foreach (FieldInfo field in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
        {
            if (!field.IsLiteral && !field.IsInitOnly)
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        for (int pass = 0; pass < 2; pass++)
        {
            foreach (Type type in types.Where(t => t.TypeInitializer != null))
            {
                DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)rerun.CreateDelegate(typeof(Action)))();
            }
        }
    }

    public static ViewControllerBase Top
    {
        get { return NavigationController.TopViewController; }
    }

    public static T View<T>() where T : Component
    {
        return Top.viewObject.GetComponent<T>();
    }

    public static void Run(float seconds)
    {
        EngineLoop.Run(seconds);
    }

    public static void Until(Func<bool> done, float seconds = 30f, string what = "the expected state")
    {
        Assert.True(EngineLoop.RunUntil(done, seconds), "timed out waiting for " + what + "\n" + string.Join("\n", EngineLoop.Log.TakeLast(15)));
    }

    /// <summary>Taps a GameObject and lets a few frames pass.</summary>
    public static void Tap(GameObject target)
    {
        Assert.True(target != null && target.activeInHierarchy, "nothing to tap: " + target);
        UICamera.InjectClick(target);
        EngineLoop.Run(0.2f);
    }

    public static void Back()
    {
        Input.InjectKeyDown(KeyCode.Escape);
        EngineLoop.Run(0.2f);
    }

    public static IEnumerable<string> Labels(GameObject view)
    {
        return view.GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text)).Select(l => l.text);
    }

    public static bool Logged(string fragment)
    {
        return EngineLoop.Log.Any(line => line.Contains(fragment));
    }
}
