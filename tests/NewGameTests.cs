using System;
using UnityEngine;
using Xunit;

// A new game: the opening story, the first party and quest, then the big map with its menu.
public class NewGameTests
{
    static EOA4Application Begin()
    {
        EOA4Application app = GameRun.Start();
        Art.Hold();
        return app;
    }

    // The line the story screen shows: the speech box's text, unwrapped.
    static string Line()
    {
        foreach (string box in new[] { "UIStory/content1_S", "UIStory/content1_N" })
        {
            GameObject go = GameObject.Find(box);
            if (go != null && go.GetComponent<UILabel>().text != "") return go.GetComponent<UILabel>().text.Replace("\n", "");
        }
        return null;
    }

    static void Advance() { GameRun.Click("UIStory/background"); GameRun.Wait(0.5f); }

    [Fact]
    public void ANewGameGoesThroughTheStoryToTheBigMap()
    {
        EOA4Application app = Begin();
        GameRun.Click("UIMain/buttonNewGame");
        GameRun.Until(() => GameRun.State() == "StoryState");
        for (int i = 0; i < 10 && GameRun.State() == "StoryState"; i++) Advance();
        GameRun.Until(() => GameRun.State() == "BigMapState");
        Assert.Equal(new[] { 1, 2, 3 }, app.m_GameDataSystem.GetRolesInParty().Keys);
        Assert.Equal(1, app.m_GameDataSystem.leaderID);
        Assert.Equal(new[] { 1 }, app.m_QuestSystem.nowQuestList);
        // The quest opens zones 1 and 2 and the road between them; the party stands at zone 1.
        BigMapControl map = GameObject.Find("MapControl").GetComponent<BigMapControl>();
        Assert.True(map.FindNode(1).gameObject.activeSelf && map.FindNode(2).gameObject.activeSelf);
        Assert.True(map.allPaths[0].gameObject.activeSelf);
        Assert.Equal(1, map.GetNowNode().ZoneDBFGUID);
        // The menu works, also after a screen pushed over the map closes.
        GameRun.Click("UIBigMapMenu/buttonOptions");
        Assert.Equal("SysOptionState", GameRun.State());
        GameRun.Click("UISystemOption/ButtonClose");
        GameRun.Until(() => GameRun.State() == "BigMapState");
        GameRun.Wait(0.5f);
        GameRun.Click("UIBigMapMenu/buttonOptions");
        Assert.Equal("SysOptionState", GameRun.State());
    }

    [Fact]
    public void TheStoryShowsItsLinesByNextEventAndClicksSpeedUpThenAdvance()
    {
        Begin();
        GameRun.Click("UIMain/buttonNewGame");
        GameRun.Until(() => Line() != null);
        GameRun.Wait(0.5f);
        Assert.StartsWith(Line(), GameDataDB.GetString(11001));
        Assert.NotEqual(GameDataDB.GetString(11001), Line());
        foreach (int note in new[] { 11001, 11002, 11003 })
        {
            Advance();
            Assert.Equal(GameDataDB.GetString(note), Line());
            Assert.Equal("StoryState", GameRun.State());
            Advance();
        }
        GameRun.Until(() => GameRun.State() == "BigMapState");
    }

    [Fact]
    public void EscapeSkipsTheStory()
    {
        EOA4Application app = Begin();
        GameRun.Click("UIMain/buttonNewGame");
        GameRun.Until(() => Line() != null);
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        GameRun.Until(() => GameRun.State() == "BigMapState");
        Assert.Equal(1, app.m_GameDataSystem.leaderID);
    }

    // Dialogue steps, each (GUID, line, speech box, auto-play), each leading to the next; the last ends the story.
    static void Steps(params (int guid, int note, int box, int auto)[] steps)
    {
        for (int i = 0; i < steps.Length; i++)
            GameDataDB.StoryDB.AddData(new StoryDefine.StoryDBF { GUID = steps[i].guid, StoryNote = steps[i].note, NextEvent = i + 1 < steps.Length ? steps[i + 1].guid : 0,
                EventType = 1, DialogueBoxType = steps[i].box, TalkRole = 2, ShowBust = 1, BackGround = "0", BackGround2 = "0", LeftRole = 1, AutoPlay = steps[i].auto });
    }

    static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text.Replace("\n", ""); }

    // A plain box, then a step that keeps it; a shout box, then a step that keeps it (each step typed out by a click).
    [Fact]
    public void AStepThatKeepsThePreviousSpeechBoxKeepsItsPictureAndLabel()
    {
        Begin();
        GameDataDB.TextureManagerDB.AddData(new TextureManagerDBF { GUID = 2007, AtlasName = "Atlas_Story01", TextureName = "Box_Normal" });
        GameDataDB.TextureManagerDB.AddData(new TextureManagerDBF { GUID = 2009, AtlasName = "Atlas_Story01", TextureName = "Box_Shout" });
        Steps((901, 11001, 1, 0), (902, 11002, 0, 0), (903, 11003, 3, 0), (904, 11002, 0, 0));
        EventCommand.StoryUI(901, false);
        GameRun.Until(() => Line() != null);
        Advance();
        Advance();
        Advance();
        Assert.Equal(GameDataDB.GetString(11002), Label("UIStory/content1_N"));
        Assert.Equal("Box_Normal", GameObject.Find("UIStory/stringBackground1_N").GetComponent<UISprite>().spriteName);
        Advance();
        Advance();
        Advance();
        Advance();
        Assert.Equal(GameDataDB.GetString(11002), Label("UIStory/content1_S"));
        Assert.Equal("Box_Shout", GameObject.Find("UIStory/stringBackground1_S").GetComponent<UISprite>().spriteName);
    }

    // An auto-play step clicked on before its wait is over, then a step without auto-play: no wait is left pending.
    [Fact]
    public void AnAutoPlayStepClickedOnBeforeItsWaitEndsLeavesNoWaitPending()
    {
        Begin();
        Steps((911, 11003, 1, 1), (912, 11002, 1, 0));
        EventCommand.StoryUI(911, false);
        GameRun.Until(() => Line() == GameDataDB.GetString(11003));
        GameRun.Wait(0.2f);
        Advance();
        Assert.StartsWith(Line(), GameDataDB.GetString(11002));
        GameRun.Wait(5f);
        Component story = GameObject.Find("UIStory").GetComponent(Type.GetType("UIStory, Game"));
        Assert.True((bool)story.GetType().GetMethod("isAutoLoadNextStoryFinish").Invoke(story, null));
    }

    // The opening story left with Escape while its first line types, then a help's story read to its end.
    [Fact]
    public void ALineLeftWhileItTypesLeavesNoCopyOfItsLabel()
    {
        Begin();
        GameRun.NewGameToBigMap(() => GameRun.Until(() => Line() != null));
        EventCommand.StartHelp2();
        GameRun.Until(() => Line() == GameDataDB.GetString(11102));
        GameRun.Wait(0.2f);
        Advance();
        GameRun.Until(() => GameRun.State() == "BigMapState");
        Assert.Equal(0, EOA4Application.instance.guiManager.GetGUI("UIStory").transform.Find("content1_N").childCount);
    }

    // The picture shown when a battle begins, played twice: each play calls its own finish handler alone.
    [Fact]
    public void EachPlayOfAPictureCallsOnlyItsOwnFinishHandler()
    {
        EOA4Application app = Begin();
        if (Art.Prefab("GUI/UIShowPic").GetComponent<UIPlayTween>() == null) Art.Prefab("GUI/UIShowPic").AddComponent<UIPlayTween>();
        UIShowPic pic = app.guiManager.AddGUI<UIShowPic>("UIShowPic");
        app.guiManager.Initialize();
        int first = 0, second = 0;
        pic.PlayTween(1, () => first++);
        pic.PlayTween(2, () => second++);
        Assert.Equal((1, 1), (first, second));
    }

    // A line of five box lines (40 characters each) in a box of three: once typed, the box shows its last three lines whole.
    [Fact]
    public void ALineLongerThanTheBoxShowsItsLastLinesWhole()
    {
        Begin();
        string text = new string('a', 40) + new string('b', 40) + new string('c', 40) + new string('d', 40) + new string('e', 10);
        GameDataDB.StringTableDB.AddData(new StringTableDBF { GUID = 99001, Data = text });
        Steps((921, 99001, 1, 0));
        EventCommand.StoryUI(921, false);
        GameRun.Until(() => Line() != null);
        Advance();
        Assert.Equal(text.Substring(80), Label("UIStory/content1_N"));
    }
}
