// The start: does the Unity player's part and no more. The first scene holds the quality check, which plays the
// benchmark on a first run and then loads "Logo"; once "Logo" has loaded, its root object (the application) is
// built. It runs the player loop and reads typed commands from standard input, one a line; after each it prints
// the screen: the active labels and buttons by their path.
//   click PATH         sends a click to the named object
//   hover PATH         moves the pointer onto the object, leaving the one it was over
//   press PATH         presses the object and holds it until the next command, which releases it first
//   drag PATH DX DY    drags the object by that many pixels
//   key NAME           holds a key down for one frame (then lets it go)
//   wait SECONDS       runs frames for that long
//   screen             prints the screen again
// End of input quits. The one option, --plain-tables, loads the plain tables of the current language through
// GameDataDB.LoadDBF each time LoadingDBFState's own load has finished.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    static bool s_PlainTables, s_PlainTablesLoaded, s_RootBuilt;
    static GameObject s_Hovered, s_Pressed;

    static int Main(string[] args)
    {
        foreach (string option in args)
        {
            if (option == "--plain-tables") s_PlainTables = true;
            else { Console.Error.WriteLine("unknown option " + option + " (--plain-tables)"); return 2; }
        }
        new GameObject("CheckQualitySetting").AddComponent<CheckQualitySetting>();
        Frame();
        PrintScreen();
        string line;
        while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            if (s_Pressed != null) UICamera.Press(s_Pressed, false);
            s_Pressed = null;
            GameObject target = null;
            if (parts[0] == "click" || parts[0] == "hover" || parts[0] == "press")
            {
                target = Find(arg);
                if (target == null) { Console.WriteLine("no active object " + arg); continue; }
            }
            switch (parts[0])
            {
                case "click":
                    UICamera.Click(target);
                    Frame();
                    break;
                case "hover":
                    if (s_Hovered != null && s_Hovered != target) UICamera.Hover(s_Hovered, false);
                    s_Hovered = target;
                    UICamera.Hover(target, true);
                    Frame();
                    break;
                case "press":
                    s_Pressed = target;
                    UICamera.Press(target, true);
                    Frame();
                    break;
                case "drag":
                    string[] words = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < 3
                        || !float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        || !float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
                    { Console.WriteLine("drag PATH DX DY: " + arg); continue; }
                    string path = string.Join(" ", words[..^2]);
                    target = Find(path);
                    if (target == null) { Console.WriteLine("no active object " + path); continue; }
                    UICamera.Drag(target, new Vector2(dx, dy));
                    Frame();
                    break;
                case "key":
                    if (!Enum.TryParse(arg, true, out KeyCode key)) { Console.WriteLine("no key " + arg); continue; }
                    Input.SetKey(key, true);
                    Frame();
                    Input.SetKey(key, false);
                    Frame();
                    break;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { Console.WriteLine("not a number of seconds: " + arg); continue; }
                    for (int i = 0; i < Math.Ceiling(seconds / PlayerLoop.FrameTime - 1e-4) && !PlayerLoop.quitRequested; i++) Frame();
                    break;
                case "screen":
                    break;
                default:
                    Console.WriteLine("unknown command " + parts[0] + " (click PATH, hover PATH, press PATH, drag PATH DX DY, key NAME, wait SECONDS, screen)");
                    continue;
            }
            PrintScreen();
        }
        return 0;
    }

    // One frame of the player loop, then what the player does between frames: it builds the root object of
    // "Logo" once that scene has loaded, and with --plain-tables loads the plain tables behind each finished
    // load of LoadingDBFState (whose own load has set the folders of the current language).
    static void Frame()
    {
        PlayerLoop.Frame();
        if (!s_RootBuilt && Application.loadedLevelName == "Logo")
        {
            s_RootBuilt = true;
            GameObject root = new GameObject("EOA4Application");
            root.AddComponent<EOA4_DebugSetting>();
            root.AddComponent<EOA4Application>();
        }
        if (!s_PlainTables) return;
        GameFramework.GameState state = EOA4Application.instance == null ? null : EOA4Application.instance.GetCurrentGameState();
        bool finished = state != null && state.name == "LoadingDBFState" && GameDataDB.IsDBFLoadFinish;
        if (finished && !s_PlainTablesLoaded) GameDataDB.LoadDBF();
        s_PlainTablesLoaded = finished;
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
