using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The party's pet (its screen, its summons in battle), the leader change on the big map and the game-over screen's ways out.
public class PetTests
{
    static GameDataSystem Data() { return EOA4Application.instance.m_GameDataSystem; }

    // A new party, with what the pet screen's prefab holds: its army buttons, skill icons, attribute rows and labels.
    static EOA4Application PetScreen()
    {
        EOA4Application app = ArmyTests.NewParty();
        UIArmyInfoPet ui = Art.Prefab("GUI/UIArmyInfoPet").GetComponent<UIArmyInfoPet>();
        Art.Slots(ui, 3, "ArmyButton");
        Art.Slots(ui, 4, "SpriteSkills");
        Art.Slots(ui, 16, "Attributes");
        Art.Slots(ui, 17, "stringLabels");
        Art.Meshes("m_EmberFox");
        return app;
    }

    // A story gives the party a pet; the army screen's pet button shows it, and it takes an army of its tree once unlocked.
    [Fact]
    public void ThePetScreenShowsThePetAndChangesItsArmyToAnUnlockedOne()
    {
        EOA4Application app = PetScreen();
        app.PushState("ArmyInfoState");
        Assert.Null(GameObject.Find("UIArmyInfo/ButtonSelectPet"));
        app.PopState();
        EventCommand.SetPetData(3, 21, 21);
        app.m_GameDataSystem.AddToPetArmys(22);
        app.PushState("ArmyInfoState");
        GameRun.Click("UIArmyInfo/ButtonSelectPet");
        Assert.Equal("PetInfoState", GameRun.State());
        Assert.Equal("Ember Fox", GameObject.Find("UIArmyInfoPet/LabelRoleName").GetComponent<UILabel>().text);
        Assert.Equal("Lv 1", GameObject.Find("UIArmyInfoPet/LabelLevel").GetComponent<UILabel>().text);
        Assert.Equal("Familiar", GameObject.Find("UIArmyInfoPet/Attributes0/Current").GetComponent<UILabel>().text);
        GameRun.Click("UIArmyInfoPet/ArmyButton2/Button");
        GameRun.Click("UIArmyInfoPet/ButtonChangeArmy");
        Assert.Equal(21, app.m_GameDataSystem.pet.armyGUID);
        GameRun.Click("UIArmyInfoPet/ArmyButton1/Button");
        GameRun.Click("UIArmyInfoPet/ButtonChangeArmy");
        Assert.Equal(22, app.m_GameDataSystem.pet.armyGUID);
        Assert.True(GameObject.Find("UIArmyInfoPet/ArmyButton1/Current").activeSelf);
        GameRun.Click("UIArmyInfoPet/ButtonBack");
        Assert.Equal("ArmyInfoState", GameRun.State());
    }

    // Tab on the big map: the next member leads and the map's avatar is the new leader's model.
    [Fact]
    public void TabOnTheBigMapMakesTheNextMemberLeaderAndTheAvatarFollows()
    {
        GameRun.Start();
        Art.Hold();
        Art.Meshes("Body_Cleric", "Parts_Staff");
        GameRun.NewGameToBigMap();
        BigMapControl map = GameObject.Find("MapControl").GetComponent<BigMapControl>();
        Assert.NotNull(GameObject.Find("Body_Swordsman"));
        Assert.Equal(1, Data().leaderID);
        Tab();
        Assert.Equal(2, Data().leaderID);
        Assert.Null(GameObject.Find("Body_Swordsman"));
        Assert.Equal(map.moveObject.transform.position, GameObject.Find("Body_Cleric").transform.position);
    }

    static void Tab()
    {
        Input.SetKey(KeyCode.Tab, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Tab, false);
        PlayerLoop.Frame();
        GameRun.Until(() => GameRun.State() == "BigMapState");
    }

    // A member who left the party is passed over, and after the last member the first leads again.
    [Fact]
    public void TheLeaderChangePassesOverAMemberWhoLeftAndComesRoundToTheFirst()
    {
        GameRun.Start();
        Art.Hold();
        Art.Meshes("Body_Artificer", "Parts_Wrench");
        GameRun.NewGameToBigMap(() => EventCommand.LeaveParty(2));
        Tab();
        Assert.Equal(3, Data().leaderID);
        Tab();
        Assert.Equal(1, Data().leaderID);
        Assert.NotNull(GameObject.Find("Body_Swordsman"));
    }

    // The artificer's summon of the pet's role calls it up with the army the pet screen gave it.
    [Fact]
    public void TheSummonedPetComesWithThePetsArmy()
    {
        StageSystem stage = StageFixture.Battle();
        GameDataDB.ArmyDB.AddData(new ArmyDBF { GUID = 22, ArmyAbility = 21, Body = "m_EmberFox" });
        EventCommand.SetPetData(3, 21, 22);
        StageFixture.Turn(3);
        UICamera.Click(UnityEngine.Object.FindObjectsOfType<UIButton>().First(b => b.gameObject.activeInHierarchy
            && b.GetComponentsInChildren<UISprite>().Any(s => s.spriteName == "Skill_CallFamiliar")).gameObject);
        PlayerLoop.Frame();
        GameRun.Click("Tile_1_2");
        GameRun.Wait(3);
        UnitTB fox = stage.getUnit(21);
        Assert.True(fox.IsPet());
        Assert.Equal(22, fox.ability.Role.armyGUID);
    }

    // The load screen opened from the game-over screen closes back to it; restart begins the stage again.
    [Fact]
    public void TheGameOverScreenOpensTheLoadScreenAndRestartsTheStage()
    {
        StageFixture.Battle();
        StageSystem stage = StageFixture.Lose();
        Assert.Null(GameObject.Find("UIGameOver/buttonContinue"));
        Art.SaveSlots();
        GameRun.Click("UIGameOver/buttonLoadSave");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        GameRun.Click("UISaveLoad/ButtonClose");
        GameRun.Until(() => GameRun.State() == "StageFailState");
        GameRun.Click("UIGameOver/buttonRestart");
        GameRun.Until(() => GameRun.State() == "RoleListState");
        Assert.Equal(STAGE_STATUS.NONE, stage.stageStatus);
    }

    // With "never game over" set, a lost main story stage may be passed over: its quest finishes and the party goes on.
    [Fact]
    public void ContinueAfterADefeatFinishesTheQuestWhenGameOverIsOff()
    {
        StageFixture.Battle();
        EOA4Application.instance.m_NormalSettingSystem.GetNormalSetting().m_bNeverGameOver = true;
        StageFixture.Lose();
        GameRun.Click("UIGameOver/buttonContinue");
        GameRun.Until(() => GameRun.State() == "BigMapState" && EOA4Application.instance.m_QuestSystem.IsFinishQuest(1), 60);
    }

    // A first member who is no player role (a guest) is passed over when the leader change comes round.
    [Fact]
    public void TheLeaderChangeComesRoundPastAFirstMemberWhoIsNoPlayerRole()
    {
        GameRun.Start();
        Art.Hold();
        Art.Meshes("Body_Artificer", "Parts_Wrench", "Body_Cleric", "Parts_Staff");
        GameRun.NewGameToBigMap();
        EventCommand.SetUnitType(1, UnitType.Normal);
        EventCommand.SetLeader(3);
        Tab();
        Assert.Equal(2, Data().leaderID);
    }

    // The pet screen shows the pet's own skill before its army's.
    [Fact]
    public void ThePetScreenShowsThePetsOwnSkill()
    {
        EOA4Application app = PetScreen();
        GameDataDB.RoleDB.GetData(21).RoleSkill = 7;
        EventCommand.SetPetData(3, 21, 21);
        app.PushState("ArmyInfoState");
        GameRun.Click("UIArmyInfo/ButtonSelectPet");
        Assert.Equal(new[] { "Skill_CallFamiliar", "Skill_Slash" }, Enumerable.Range(0, 4).Select(i => GameObject.Find("UIArmyInfoPet/SpriteSkills" + i + "/Icon"))
            .Where(icon => icon != null).Select(icon => icon.GetComponent<UISprite>().spriteName));
    }
}
