// The start: does the Unity player's part and no more. It runs the player loop and reads typed commands from
// standard input, one a line; after each it prints the screen: the active labels and buttons by their path.
//   click PATH     sends a click to the named object
//   key NAME       holds a key down for one frame (then lets it go)
//   wait SECONDS   runs frames for that long
//   screen         prints the screen again
// End of input quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    static int Main()
    {
        // The first scene's root object: the application with the components it looks up on itself.
        GameObject root = new GameObject("EOA4Application");
        root.AddComponent<EOA4_DebugSetting>();
        root.AddComponent<EOA4Application>();
        PlayerLoop.Frame();
        PrintScreen();
        string line;
        while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            switch (parts[0])
            {
                case "click":
                    GameObject target = Find(arg);
                    if (target == null) { Console.WriteLine("no active object " + arg); continue; }
                    UICamera.Click(target);
                    PlayerLoop.Frame();
                    break;
                case "key":
                    if (!Enum.TryParse(arg, true, out KeyCode key)) { Console.WriteLine("no key " + arg); continue; }
                    Input.SetKey(key, true);
                    PlayerLoop.Frame();
                    Input.SetKey(key, false);
                    PlayerLoop.Frame();
                    break;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { Console.WriteLine("not a number of seconds: " + arg); continue; }
                    for (int i = 0; i < Math.Ceiling(seconds / PlayerLoop.FrameTime - 1e-4) && !PlayerLoop.quitRequested; i++) PlayerLoop.Frame();
                    break;
                case "screen":
                    break;
                default:
                    Console.WriteLine("unknown command " + parts[0] + " (click PATH, key NAME, wait SECONDS, screen)");
                    continue;
            }
            PrintScreen();
        }
        return 0;
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    // An active object by its full path, else by GameObject.Find's rules.
    static GameObject Find(string path)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (PathOf(t) == path) return t.gameObject;
        return GameObject.Find(path);
    }

    static void PrintScreen()
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "--- screen at {0:0.00}s ---", Time.time));
        List<string> rows = new List<string>();
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (label.enabled) rows.Add(PathOf(label.transform) + "  \"" + label.text + "\"");
        foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>())
            if (button.enabled) rows.Add(PathOf(button.transform) + "  [button]");
        foreach (string row in rows.OrderBy(r => r, StringComparer.Ordinal)) Console.WriteLine(row);
    }
}
