// Test helper: starts the example's scene on the stand-in engine, as a new run of the app on a data folder.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every member works on the shared static Host and on GameObject.Find, so the assembly runs its
/// tests one at a time.
/// </summary>
public static class Play
{
    public static string RatesUrl { get { return "file://" + System.AppContext.BaseDirectory + "rates/"; } }

    public static string NewData()
    {
        // A random folder under the temp path, so each run starts with no saved data.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A data folder whose saved data file holds these "key=value" lines.
    public static string Saved(params string[] lines)
    {
        string data = NewData();
        File.WriteAllLines(Path.Combine(data, "PlayerPrefs.txt"), lines);
        return data;
    }

    // A new run of the app on the data folder (a new one when none is given); rates: null for the inspector's.
    public static string Start(string data = null, string rates = null, SystemLanguage language = SystemLanguage.Japanese)
    {
        Host.Reset();
        Host.DataFolder = data ?? NewData();
        Host.Language = language;
        // A fixed seed gives the same random draws on every run.
        Host.Rng = new System.Random(7);
        // Lets Application.LoadLevel rebuild the scene.
        Host.SceneLoader = ExampleScene.Build;
        ExampleScene.RatesUrl = rates;
        ExampleScene.Build("Game");
        return Host.DataFolder;
    }

    public static void Wait(float seconds)
    {
        // 30 frames a second, rounded: 1.5 s is 45 frames, 0.1 s is 3, and less than 1/60 s is
        // none.
        for (int i = 0; i < (int)System.Math.Round(seconds * 30); i++) Host.Frame(1f / 30f);
    }

    public static void Send(string target, string method, params string[] args)
    {
        // With arguments, the whole array goes as one parameter.
        if (args.Length > 0) GameObject.Find(target).SendMessage(method, args);
        else GameObject.Find(target).SendMessage(method);
        Host.Flush();
    }

    public static GameMng Game { get { return GameObject.Find("GameMng").GetComponent<GameMng>(); } }
    public static PPMng PP { get { return GameObject.Find("GameMng").GetComponent<PPMng>(); } }

    public static bool Active(string name) { return GameObject.Find(name) != null; }

    public static string Playing(string name)
    {
        // The first clip name playing on the object's sources, or null when none plays; the object
        // must exist.
        return GameObject.Find(name).GetComponents<AudioSource>().Select(a => a.Playing).FirstOrDefault(p => p != null);
    }
}
