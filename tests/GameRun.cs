using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Starts the game as the host does (the first scene's quality check, which plays the benchmark on a first run and
// then loads "Logo", whose root object is then built), with the plain tables loaded behind its own table load,
// and drives it frame by frame as the host's commands do. Each start first destroys what an earlier test left,
// and has a fresh persistent data folder (settings, saves) unless keepData keeps the last one, as a player's
// next start would.
static class GameRun
{
    public static EOA4Application Start(bool keepData = false)
    {
        if (!keepData)
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            UnityEngine.Object.Destroy(t.gameObject);
        PlayerLoop.Frame();
        // What a fresh process would start with: the load progress list is static and filled by each start.
        GameDataDB.DBFLoadProgressList.Clear();
        CheckQualitySetting check = new GameObject("CheckQualitySetting").AddComponent<CheckQualitySetting>();
        Until(() => check == null && Application.loadedLevelName == "Logo");
        GameObject root = new GameObject("EOA4Application");
        root.AddComponent<EOA4_DebugSetting>();
        EOA4Application app = root.AddComponent<EOA4Application>();
        // Behind the game's own (encoded) table load, the plain tables are loaded (shared/DESIGN.md, "Data").
        Until(() => State() == "LoadingDBFState" && GameDataDB.IsDBFLoadFinish);
        GameDataDB.SetConverter(new GameScriptPlugin.EOAJsonConverter());
        GameDataDB.Initialize("DBF", "en_us/DBF");
        GameDataDB.LoadDBF();
        Until(() => State() == "GameMenuState");
        return app;
    }

    // A new game's party and first quest as NewGameScript gives them, without its story.
    public static void NewParty()
    {
        EOA4Application.instance.m_GameDataSystem.NewGame();
        EOA4Application.instance.m_QuestSystem.NewGame();
        for (int role = 1; role <= 3; role++) EventCommand.AddToRoleAbilityList(role);
        EventCommand.SetLeader(1);
        EventCommand.SetBigMap(1);
        EventCommand.AcceptQuest(1);
    }

    // From the main menu, a new game with its story skipped (Escape) up to the big map.
    public static void NewGameToBigMap(Action beforeMap = null)
    {
        Click("UIMain/buttonNewGame");
        Until(() => State() == "StoryState");
        if (beforeMap != null) beforeMap();
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Until(() => State() == "BigMapState");
        Wait(0.5f);
    }

    public static string State()
    {
        GameFramework.GameState state = EOA4Application.instance == null ? null : EOA4Application.instance.GetCurrentGameState();
        return state == null ? null : state.name;
    }

    // Runs frames until the condition holds, for at most the given seconds of game time; fails if it never does.
    public static void Until(Func<bool> done, float seconds = 30f)
    {
        for (float t = 0; !done(); t += PlayerLoop.FrameTime)
        {
            if (t > seconds) throw new TimeoutException("still in " + State());
            PlayerLoop.Frame();
        }
    }

    public static void Wait(float seconds) { for (float t = 0; t < seconds; t += PlayerLoop.FrameTime) PlayerLoop.Frame(); }

    // Clicks the active object with that name (or path) and runs one frame.
    public static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null) throw new InvalidOperationException("no active " + name + " in " + State());
        UICamera.Click(target);
        PlayerLoop.Frame();
    }
}
