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
}
