using System;
using System.IO;
using UnityEngine;
using Xunit;

// A save written into a slot through the save screen and loaded back from the main menu after a new start.
public class SaveLoadTests : IDisposable
{
    public void Dispose()
    {
        string saves = EOA4Application.instance.m_SaveloadSystem.m_RootSavePath;
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }

    // The save screen's prefab holds its slot buttons in the wrap list; the test builds them as the prefab would.
    static void SlotButtons(EOA4Application app)
    {
        GameObject prefab = (GameObject)Resources.Load(Utility.LanguageTypeToFolderString(app.m_NowLanguageType) + "/GUI/UISaveLoad");
        Component ui = prefab.GetComponent(typeof(EOA4Application).Assembly.GetType("UISaveLoad"));
        UIWrapContentEX list = (UIWrapContentEX)ui.GetType().GetField("WCEXButtonList").GetValue(ui);
        if (list.transform.childCount > 0) return;
        SaveLoadButtonInfo[] buttons = new SaveLoadButtonInfo[4];
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject slot = new GameObject("Slot" + i);
            slot.transform.SetParent(list.transform, false);
            SaveLoadButtonInfo info = buttons[i] = slot.AddComponent<SaveLoadButtonInfo>();
            info.FileButton = slot.AddComponent<UIButton>();
            info.FileNumber = new GameObject("FileNumber").AddComponent<UILabel>();
            info.FileName = new GameObject("FileName").AddComponent<UILabel>();
            info.FileNumber.transform.SetParent(slot.transform, false);
            info.FileName.transform.SetParent(slot.transform, false);
        }
        ui.GetType().GetField("ButtonsList").SetValue(ui, buttons);
    }

    static EOA4Application Start(bool keepData = false)
    {
        EOA4Application app = GameRun.Start(keepData);
        SlotButtons(app);
        Art.Hold();
        return app;
    }

    [Fact]
    public void ASaveInASlotIsLoadedBackFromTheMainMenu()
    {
        EOA4Application app = Start();
        GameRun.NewParty();
        app.m_GameDataSystem.currentState = "BigMapState";
        app.FinishTheGame = true;
        app.PushSaveState();
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        GameRun.Click("Slot0");
        GameRun.Click("ButtonSave");
        Assert.True(File.Exists(app.m_SaveloadSystem.GetSaveFileName(0)));
        GameRun.Click("ButtonClose");

        app = Start(true);
        Assert.True(app.FinishTheGame);
        Assert.Empty(app.m_GameDataSystem.roleList);
        GameRun.Click("UIMain/buttonLoadGame");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        GameRun.Click("ButtonSave");
        Assert.Equal(new[] { 1, 2, 3 }, app.m_GameDataSystem.roleList.Keys);
        Assert.Equal(1, app.m_GameDataSystem.leaderID);
        Assert.Equal(1, app.m_GameDataSystem.nowNodeID);
        Assert.Equal(1, app.m_QuestSystem.GetCurrntMainStoryQuestGUID());
        GameRun.Until(() => GameRun.State() == "BigMapState");
    }

    [Fact]
    public void ACorruptSlotShowsNoSaveAndLoadsNothing()
    {
        EOA4Application app = Start();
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
