/*
 * Tests the army screens of a new game by clicking objects found by path and checking labels, the
 * first member's job and the party's money. NewParty starts the game and the party, then uses Art
 * to fill the unit info and army tree prefabs and the character models with the slots, children
 * and meshes the tests need. All of this runs before any state is pushed. OpenArmyTree adds story
 * armies and money, opens ArmyInfoState and clicks through to ArmyTransferState, which is where
 * each job test starts.
 */
using UnityEngine;
using Xunit;

public class ArmyTests
{
    // A new game's party (NewGameScript), then the screens the big map's army button opens.
    internal static EOA4Application NewParty()
    {
        EOA4Application app = GameRun.Start();
        GameRun.NewParty();
        // The prefabs hold their stat pentagon's corners, skill slots and army tree slots.
        UIUnitInfo unitInfo = ResourceManager.Instance.GetGUI("UIUnitInfo").GetComponent<UIUnitInfo>();
        // Each slot is a child named after its field plus an index, so this gives PentagonPoints0
        // to PentagonPoints4, and the next line gives skillIcon0 to skillIcon7.
        Art.Slots(unitInfo, 5, "PentagonPoints");
        Art.Slots(unitInfo, 8, "skillIcon", "skillAttrIcon");
        foreach (UISprite icon in unitInfo.skillIcon) icon.gameObject.AddComponent<UIEventTrigger>();
        // A bonus label gets its Label(value) child, a UILabel because of the name's start, only
        // while it has no children, so running the set-up again does not add a second one.
        foreach (UILabel label in new[] { unitInfo.atk_B, unitInfo.hit_B, unitInfo.heal_B, unitInfo.ave_B })
            if (label.transform.childCount == 0) Art.Kids(label, "Label(value)");
        UIArmyTree tree = ResourceManager.Instance.GetGUI("UIArmyTree").GetComponent<UIArmyTree>();
        Art.Slots(tree, 3, "PageButtons", "PageLabels", "PageCheckMarks");
        foreach (UIButton page in tree.PageButtons) page.gameObject.AddComponent<UIToggle>();
        // Eleven army slots named ArmyButtons0 to ArmyButtons10, which is how the tests below can
        // click UIArmyTree/ArmyButtons1 and ArmyButtons3.
        Art.Slots(tree, 11, "ArmyButtons", "SpriteUseMarks", "SpriteArmyIcon", "LabelSpriteArmyNames", "SpriteLock", "SpriteJobRanks", "SpriteCanChanges", "SpriteCanLearns", "SpriteNoUse");
        foreach (UIButton army in tree.ArmyButtons) army.gameObject.AddComponent<UISprite>();
        // The bodies, heads and parts of the party's models hold a skinned mesh.
        System.Collections.Generic.List<string> models = new System.Collections.Generic.List<string> { "default_b", "changearmy_b", "changearmy_f" };
        GameDataDB.ArmyDB.ResetByOrder();
        // The loop relies on GetDataByOrder giving null after the last row, counting from the
        // first row that ResetByOrder sets.
        for (ArmyDBF army = GameDataDB.ArmyDB.GetDataByOrder(); army != null; army = GameDataDB.ArmyDB.GetDataByOrder())
            models.AddRange(new[] { army.Body, army.Parts1 });
        for (int role = 1; role <= 3; role++)
        {
            RoleImageDBF image = app.m_GameDataSystem.GetRole(role).getRoleImage();
            models.AddRange(new[] { image.DieBody, image.Face, image.Hair });
        }
        // Empty model names are dropped before Art.Meshes loads each name as a Character prefab.
        Art.Meshes(models.FindAll(model => model != "").ToArray());
        return app;
    }

    [Fact]
    public void ArmyInfoShowsTheSelectedMember()
    {
        NewParty().PushState("ArmyInfoState");
        // The expected texts are the new game's data: Member1 is Mira, a level 1 Cleric, and the
        // party starts with no money.
        GameRun.Click("UIMemberList/Grid/Member1");
        Assert.Equal("Mira", Label("UIUnitInfo/LabelAdvanceRoleName"));
        Assert.Equal("Cleric", Label("UIUnitInfo/LabelAdvanceArmy"));
        Assert.Equal("Lv 1", Label("UIUnitInfo/LabelAdvanceLv"));
        Assert.Equal("12", Label("UIUnitInfo/LabelAdvanceATKValue"));
        Assert.Equal("Recruit Squad", Label("UIArmyInfo/LabelRankName"));
        Assert.Equal("0", Label("UIArmyInfo/LabelMoney"));
    }

    /// <summary>
    /// The story armies are unlocked first, then the money is added; if the role button does not
    /// lead to ArmyTransferState, the test stops at the assert.
    /// </summary>
    static EOA4Application OpenArmyTree(int money, params int[] storyArmies)
    {
        EOA4Application app = NewParty();
        foreach (int army in storyArmies) EventCommand.AddToMyArmys(army);
        app.m_GameDataSystem.AddMoney(money);
        app.PushState("ArmyInfoState");
        GameRun.Click("UIArmyInfo/ButtonSelectRole");
        Assert.Equal("ArmyTransferState", GameRun.State());
        return app;
    }

    [Fact]
    public void AMemberChangesToAJobItsTreeAllowsForItsPrice()
    {
        // 150 money with army 4 unlocked: the change to Knight takes the money from 150 to 50, so
        // the price is 100, and role 1's armyGUID goes from 1 to 4.
        EOA4Application app = OpenArmyTree(150, 4);
        GameRun.Click("UIArmyTree/ArmyButtons1");
        Assert.Equal("Knight", Label("UIChangeJob/LabelArmyName"));
        GameRun.Click("UIChangeJob/ButtonChangeJob");
        GameRun.Click("UIOKCancelBox/ButtonOK");
        Assert.Equal(4, app.m_GameDataSystem.GetRole(1).armyGUID);
        Assert.Equal(50, app.m_GameDataSystem.GetMoney());
        GameRun.Until(() => GameRun.State() == "PlayMotionState");
        // The acts: the old look dies away, the colour form, then the new job's look finishes.
        System.Collections.Generic.List<motionData> acts = ((PlayMotionState)app.GetGameStateByName("PlayMotionState")).data;
        Assert.Equal(new[] { "changearmy", "changearmy", "changearmy_finish" }, acts.ConvertAll(act => act.actName));
        // The first two acts are checked by their actor's first child and the third by the actor's
        // own name.
        Assert.Equal(new[] { app.m_GameDataSystem.GetRole(1).getRoleImage().DieBody, "changearmy_b", "Body_Knight" },
            new[] { acts[0].sourceActor.transform.GetChild(0).name, acts[1].sourceActor.transform.GetChild(0).name, acts[2].sourceActor.name });
        // After the motions the game returns to the tree, whose labels show the new job and the
        // reduced money.
        GameRun.Until(() => GameRun.State() == "ArmyTransferState");
        Assert.Equal("Knight", Label("UIUnitInfo/LabelAdvanceArmy"));
        Assert.Equal("50", Label("UIArmyInfo/LabelMoney"));
    }

    [Fact]
    public void AJobIsRefusedWithoutItsPrice()
    {
        // 50 is below the 100 the change costs, so the box offers only OK and nothing changes:
        // armyGUID stays 1 and money stays 50.
        EOA4Application app = OpenArmyTree(50, 4);
        GameRun.Click("UIArmyTree/ArmyButtons1");
        GameRun.Click("UIChangeJob/ButtonChangeJob");
        Assert.Contains("Not enough money.", Label("UIOKCancelBox/LabelMessage"));
        // GameObject.Find finds only active objects, so this holds whether the cancel button is
        // absent or hidden.
        Assert.Null(GameObject.Find("UIOKCancelBox/ButtonCancel"));
        GameRun.Click("UIOKCancelBox/ButtonOK");
        Assert.Equal(1, app.m_GameDataSystem.GetRole(1).armyGUID);
        Assert.Equal(50, app.m_GameDataSystem.GetMoney());
    }

    [Fact]
    public void AJobIsClosedUntilTheJobBeforeItInTheTree()
    {
        // With armies 4 and 5 unlocked and money to spare, only the tree's order keeps Paladin,
        // the fourth slot, closed, so its change button must not be found.
        OpenArmyTree(1000, 4, 5);
        GameRun.Click("UIArmyTree/ArmyButtons3");
        Assert.Equal("Paladin", Label("UIChangeJob/LabelArmyName"));
        Assert.Null(GameObject.Find("UIChangeJob/ButtonChangeJob"));
    }

    /// <summary>
    /// A path that finds nothing gives a NullReferenceException here rather than a failed assert.
    /// </summary>
    static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
}
