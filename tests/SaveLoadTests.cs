/*
 * Runs a save through the save screen and loads it back from the main menu after a second start
 * that keeps the persistent data folder. It also opens a corrupt slot and an empty one and checks
 * that neither loads a party. Dispose deletes the save folder of whichever application instance is
 * current, so slot files do not pass to the next fact.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// A save written into a slot through the save screen and loaded back from the main menu after a new start.
public class SaveLoadTests : IDisposable
{
    public void Dispose()
    {
        // xUnit disposes each test's instance after its fact, and the path is read from the last
        // start's application.
        string saves = EOA4Application.instance.m_SaveloadSystem.m_RootSavePath;
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }

    static EOA4Application Start(bool keepData = false)
    {
        // With keepData true, the earlier start's persistent folder is used again, so the slot
        // written before is found.
        EOA4Application app = GameRun.Start(keepData);
        Art.SaveSlots();
        Art.Hold();
        return app;
    }

    // The save keeps the time played, which goes on from there after the load.
    [Fact]
    public void ASaveInASlotIsLoadedBackFromTheMainMenu()
    {
        EOA4Application app = Start();
        GameRun.NewParty();
        // Two seconds of game time, which the load screen later shows as "0:0:2".
        GameRun.Wait(2f);
        app.m_GameDataSystem.currentState = "BigMapState";
        // This flag is checked right after the next start, before any slot is loaded, so it is
        // kept apart from the slot.
        app.FinishTheGame = true;
        app.PushSaveState();
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        GameRun.Click("Slot0");
        GameRun.Click("ButtonSave");
        Assert.True(File.Exists(app.m_SaveloadSystem.GetSaveFileName(0)));
        GameRun.Click("ButtonClose");

        // The earlier run's objects are destroyed by this start; app now refers to the new
        // instance.
        app = Start(true);
        Assert.True(app.FinishTheGame);
        Assert.Empty(app.m_GameDataSystem.roleList);
        GameRun.Click("UIMain/buttonLoadGame");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        Assert.Equal("0:0:2", GameObject.Find("LabelPlayTimeValue").GetComponent<UILabel>().text);
        float played = app.m_SaveloadSystem.LoadHeader(app.m_SaveloadSystem.GetSaveFileName(0)).m_PlayTimes;
        // On the load screen the same ButtonSave button loads the chosen slot.
        GameRun.Click("ButtonSave");
        // After the load, the play time goes on from the header's value, and the few frames since
        // add under half a second.
        Assert.InRange(app.m_GameDataSystem.PlayTimes, played, played + 0.5f);
        Assert.Equal(new[] { 1, 2, 3 }, app.m_GameDataSystem.roleList.Keys);
        Assert.Equal(1, app.m_GameDataSystem.leaderID);
        Assert.Equal(1, app.m_GameDataSystem.nowNodeID);
        Assert.Equal(1, app.m_QuestSystem.GetCurrentMainStoryQuestGUID());
        GameRun.Until(() => GameRun.State() == "BigMapState");
    }

    [Fact]
    public void ACorruptSlotShowsNoSaveAndLoadsNothing()
    {
        EOA4Application app = Start();
        // Slot 0's file now holds text that is no save.
        File.WriteAllText(app.m_SaveloadSystem.GetSaveFileName(0), "not a save");
        GameRun.Click("UIMain/buttonLoadGame");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        Assert.Equal("", GameObject.Find("Slot0/FileName").GetComponent<UILabel>().text);
        Assert.NotEqual(0f, GameObject.Find("Slot0").transform.localPosition.x); // still chosen as the newest slot
        GameRun.Click("ButtonSave");
        Assert.Equal("SaveLoadState", GameRun.State());
        Assert.Empty(app.m_GameDataSystem.roleList);
    }

    [Fact]
    public void AnEmptySlotOffersNoLoad()
    {
        EOA4Application app = Start();
        GameRun.Click("UIMain/buttonLoadGame");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        GameRun.Click("Slot1");
        Assert.Null(GameObject.Find("ButtonSave"));
        GameRun.Click("Slot1");
        Assert.Equal("SaveLoadState", GameRun.State());
        Assert.Empty(app.m_GameDataSystem.roleList);
    }
}
