using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Shared.Engine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start program: does the engine's part headless. It registers the scenes, loads the first,
/// runs frames in real time until Application.Quit() or --seconds N of game time, and stands in for
/// the display: each time the top screen or its texts change, it prints the screen's name and the
/// texts of its visible labels (and its pictures' sizes).
/// Usage: Host [--seconds N] [--persistent DIR] [--log]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = -1f;
        bool log = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--persistent": EngineLoop.PersistentDataPath = Path.GetFullPath(args[++i]); break;
                case "--log": log = true; break;
                default: Console.Error.WriteLine("usage: Host [--seconds N] [--persistent DIR] [--log]"); return 2;
            }
        }
        Directory.CreateDirectory(EngineLoop.PersistentDataPath);
        EngineLoop.Reset();
        Scenes.SceneRegistry.RegisterAll();
        SceneManager.LoadScene(Scenes.SceneRegistry.First);

        Stopwatch clock = Stopwatch.StartNew();
        string shown = null, seen = null;
        int logged = 0, steady = 0;
        while (!EngineLoop.QuitRequested && (seconds < 0f || EngineLoop.Frame * EngineLoop.FrameTime < seconds))
        {
            EngineLoop.Step();
            if (log)
            {
                for (logged = Math.Min(logged, EngineLoop.Log.Count); logged < EngineLoop.Log.Count; logged++)
                {
                    Console.WriteLine("log: " + EngineLoop.Log[logged]);
                }
            }
            // A screen is printed once it has stood unchanged for a few frames (pictures load over
            // frames).
            string screen = Display();
            steady = screen == seen ? steady + 1 : 0;
            seen = screen;
            if (steady == 3 && screen != shown && screen != null)
            {
                Console.Write(screen);
                shown = screen;
            }
            int ahead = (int)(EngineLoop.Frame * EngineLoop.FrameTime * 1000f - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        Console.WriteLine(EngineLoop.QuitRequested ? "quit" : "time is up");
        return 0;
    }

    /// <summary>
    /// The top screen of the navigation stack (its root when the stack is empty): name, then one
    /// line per visible label text and picture.
    /// </summary>
    private static string Display()
    {
        ViewControllerBase top = NavigationController.TopViewController;
        if (top == null)
        {
            top = typeof(NavigationController).GetField("rootViewController", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) as ViewControllerBase;
        }
        GameObject view = top != null ? top.viewObject : null;
        if (view == null || !view.activeInHierarchy)
        {
            return null;
        }
        StringBuilder text = new StringBuilder("== " + view.name + "\n");
        foreach (UIWidget widget in view.GetComponentsInChildren<UIWidget>())
        {
            UILabel label = widget as UILabel;
            UITexture picture = widget as UITexture;
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                text.Append("   " + label.text + "\n");
            }
            else if (picture != null && picture.mainTexture != null)
            {
                text.Append("   [" + widget.transform.parent.name + " picture " + picture.mainTexture.width + "x" + picture.mainTexture.height + "]\n");
            }
        }
        return text.ToString();
    }
}
