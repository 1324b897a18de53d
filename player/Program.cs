// The start: does the Unity player's part of launching the app on the engine stand-in.
// Reads the APP_ settings, creates the first scene with the app's persistent entry object
// (AppNavigation) and runs frames for some seconds, printing scene loads and unloads;
// Debug.Log lines and analytics events are printed by the stand-ins themselves.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Host.Reset();
        Host.LoadSettings();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Scene] loaded " + scene.name + " (" + mode + ")");
        SceneManager.sceneUnloaded += scene => Console.WriteLine("[Scene] unloaded " + scene.name);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            seconds = 0f;
        };

        new GameObject("AppNavigation").AddComponent<AppNavigation>();
        const float frame = 1f / 30f;
        for (float passed = 0f; passed < seconds; passed += frame)
        {
            Host.Step(frame);
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(frame));
        }
        return 0;
    }
}
