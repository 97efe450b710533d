// The example: starts the game on the stand-in engine as the Android app would, then reads commands from standard
// input and prints the log as it goes. Options: --data DIR, --lang Japanese|English, --screen WIDTHxHEIGHT,
// --density F, --rates URL|none (where AdsManager reads its rates; none: the inspector's rates).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Main drives the example, and Run handles one command line, returning false only for quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// One simulated frame of 1/30 s; wait and key advance Host.Frame by this step.
    /// </summary>
    const float fFrame = 1f / 30f;

    public static void Main(string[] args)
    {
        // Options come in pairs. A last option with no value is ignored, and an unknown one ends
        // the program before the game starts. A bad value throws here, outside the command loop's
        // catch.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--data": Host.DataFolder = v; break;
                case "--lang": Host.Language = Enum.Parse<SystemLanguage>(v); break;
                // "--screen 720x1280" sets the width to 720 and the height to 1280.
                case "--screen": Host.ScreenWidth = int.Parse(v.Split('x')[0]); Host.ScreenHeight = int.Parse(v.Split('x')[1]); break;
                case "--density": Host.Density = float.Parse(v, CultureInfo.InvariantCulture); break;
                case "--rates": ExampleScene.RatesUrl = v == "none" ? null : v; break;
                default: Console.WriteLine("unknown option " + args[i]); return;
            }
        }
        Host.LogEcho = line => Console.WriteLine(line);
        Host.SceneLoader = ExampleScene.Build;
        ExampleScene.Build("Game");
        Console.WriteLine("commands: wait SECONDS | send OBJECT METHOD [ARG...] | key Escape|Home|Menu | load Game|Ads | show | quit");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line);
            // A failing command prints its message and the loop reads the next line; only quit or
            // the end of input stops it.
            try
            {
                if (!Run(w)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // Seconds become whole frames: "wait 1" runs 30 frames, "wait 0.5" runs 15, and
                // "wait 0.01" rounds 0.3 down to none.
                int frames = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / fFrame);
                for (int i = 0; i < frames; i++) Host.Frame(fFrame);
                break;
            case "send":
                // Find sees only active objects. The words after the method go as one string
                // array, the form BtnMng sends, so "send GameMng setItemUse 1" passes {"1"}. With
                // no extra words, the method is sent no argument.
                GameObject go = GameObject.Find(w[1]);
                if (go == null) Console.WriteLine("no active object " + w[1]);
                else if (w.Length > 3) go.SendMessage(w[2], w.Skip(3).ToArray());
                else go.SendMessage(w[2]);
                Host.Flush();
                break;
            case "key":
                // The key is held for exactly one frame, then released.
                Host.KeysHeld.Add(Enum.Parse<KeyCode>(w[1]));
                Host.Frame(fFrame);
                Host.KeysHeld.Clear();
                break;
            case "load":
                Application.LoadLevel(w[1]);
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command " + w[0]);
                break;
        }
        return true;
    }

    // The active objects as a tree with what they show and play ("(off)": its BoxCollider is off, it takes no tap),
    // the ads on screen and what OnGUI draws.
    public static string Show()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (GameObject go in Host.Roots) Show(sb, go.transform, 0);
        sb.AppendLine("ads on screen: " + string.Join("; ", AdStandIn.Shown));
        foreach (string gui in Host.Gui) sb.AppendLine("GUI " + gui.Replace("\n", "\n    "));
        return sb.ToString();
    }

    /// <summary>
    /// An inactive object is skipped together with all its children, and each level indents by two
    /// spaces. Only the first UISprite and the first UILabel are shown, and a sprite with an empty
    /// name is left out.
    /// </summary>
    static void Show(System.Text.StringBuilder sb, Transform t, int depth)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
        if (sprite != null && sprite.spriteName != string.Empty) sb.Append(" [" + sprite.spriteName + (sprite.enabled ? "" : " hidden") + "]");
        UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
        if (label != null) sb.Append(" \"" + label.text + "\"");
        if (go.GetComponents<BoxCollider>().Any(b => !b.enabled)) sb.Append(" (off)");
        foreach (AudioSource a in go.GetComponents<AudioSource>())
            if (a.Playing != null) sb.Append(" playing " + a.Playing + " at " + a.volume.ToString(CultureInfo.InvariantCulture));
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Show(sb, t.GetChild(i), depth + 1);
    }
}
