using System.Linq;
using UnityEngine;
using Xunit;

// A stage battle: the party enters stage 1 of quest 1 as the big map sends it, picks its members,
// moves, attacks the enemy through the stage's states and wins or falls; the enemy acts on its turn.
public class BattleTests
{
    static Tile Tile(int row, int column) { return GameObject.Find("Tile_" + row + "_" + column).GetComponent<Tile>(); }

    [Fact]
    public void ThePartyWinsTheStageAndFinishesQuest1()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB rowan = stage.getControlledUnit();
        Assert.Equal(1, rowan.GetRoleID());
        GameRun.Click("Tile_1_1");
        GameRun.Wait(1);
        Assert.Equal("Tile_1_1", rowan.occupiedTile.name);
        UnitTB bandit = stage.getUnit(11);
        GameRun.Click("buttonPattern(Clone)");
        Assert.Equal("SelectTargetState", GameRun.State());
        GameRun.Click("Tile_2_1");
        GameRun.Wait(3);
        Assert.True(bandit.HP() < bandit.MaxHP());
        Assert.True(rowan.IsActionCompleted());
        // Rowan strikes each player turn, the others stand by, until the bandit falls; the AI's loading panel has
        // gone with the enemy's turn.
        StageFixture.Play(unit =>
        {
            Assert.False(stage.uiAILoading.gameObject.activeSelf);
            if (unit != rowan) return false;
            GameRun.Click("buttonPattern(Clone)");
            GameRun.Click(bandit.occupiedTile.name);
            return true;
        }, "StageClearState", 120);
        Assert.True(bandit.IsDestroyed());
        Assert.Equal(STAGE_STATUS.SUCCESS, stage.stageStatus);
        // The clear screen counts up the party's EXP, then the reward screen shows the money; closing it
        // leaves for the big map, where quest 1 (finished at this stage) gives its reward.
        GameRun.Until(() => GameObject.Find("UIReward/ButtonClose") != null);
        StageBonusData bonus = stage.getStageBonus();
        Assert.Equal(bonus.Money.ToString(), GameObject.Find("UIReward/LabelMoney").GetComponent<UILabel>().text);
        GameRun.Click("UIReward/ButtonClose");
        QuestSystem quests = EOA4Application.instance.m_QuestSystem;
        GameRun.Until(() => GameRun.State() == "BigMapState" && quests.IsFinishQuest(1));
        GameDataSystem data = EOA4Application.instance.m_GameDataSystem;
        Assert.True(bonus.Money >= 300);
        Assert.Equal(bonus.Money + 500, data.GetMoney());
        Assert.Equal(5 + 10, data.GetFeat());
        Assert.Equal(3, bonus.Roles.Length);
        foreach (StageBonusData.RoleState role in bonus.Roles)
        {
            RoleData member = data.GetRole(role.RoleGUID);
            Assert.True(role.PrizeExp >= 100);
            Assert.Equal(role.BeforeLV * 100 + role.BeforeExp + role.PrizeExp, member.Lv * 100 + member.exp);
        }
    }

    // Two members fall to damage; Rowan, left at 1 HP, stands by until the bandit comes and strikes him. The AI's
    // loading panel stands through the enemy's turn only.
    [Fact]
    public void ThePartyFallsAndTheGameOverScreenLeadsToTheMainMenu()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB cleric = stage.getUnit(2);
        Tile tile = cleric.occupiedTile;
        cleric.AddHP(-10, false, false);
        Assert.Equal(cleric.MaxHP() - 10, cleric.HP());
        cleric.AddHP(-cleric.HP(), false, false);
        Assert.True(cleric.IsDestroyed());
        Assert.Null(tile.unit);
        stage.getUnit(3).AddHP(-1000, false, false);
        Assert.False(stage.getFaction(0).isAllDie());
        stage.getUnit(1).SetHP(1);
        StageFixture.Play(unit => false, () => stage.isEnemyPhase() && GameRun.State() == "MoveState", 60);
        Assert.True(stage.uiAILoading.gameObject.activeSelf);
        StageFixture.Play(unit => false, "StageFailState", 60);
        Assert.False(stage.uiAILoading.gameObject.activeSelf);
        Assert.True(stage.getUnit(1).IsDestroyed());
        Assert.Equal(STAGE_STATUS.FAIL, stage.stageStatus);
        GameRun.Click("UIGameOver/buttonMainMenu");
        GameRun.Until(() => GameRun.State() == "GameMenuState");
    }

    // A unit walks as many tiles as its AP; an enemy in the way blocks the road, a friend does not.
    [Fact]
    public void AUnitMovesNoFartherThanItsAPAndNotThroughAnEnemy()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB rowan = stage.getControlledUnit();
        int ap = rowan.GetUnitMovementRange();
        stage.getUnit(11).SetOccupiedTile(Tile(1, 0));
        Assert.False(rowan.canMoveable(Tile(ap, 0)));
        stage.getUnit(11).SetOccupiedTile(Tile(5, 5));
        stage.getUnit(2).SetOccupiedTile(Tile(1, 0));
        Assert.False(rowan.canMoveable(Tile(ap, 1)));
        Assert.True(rowan.canMoveable(Tile(ap, 0)));
        GameRun.Click(Tile(ap, 0).name);
        GameRun.Wait(2);
        Assert.Same(Tile(ap, 0), rowan.occupiedTile);
    }

    // A stage whose scene places no member offers the whole party in its role list; the members picked start the battle.
    [Fact]
    public void AStageThatPlacesNoMemberOffersThePartyAndStartsWithThosePicked()
    {
        StageSystem stage = StageFixture.EnterStage(placeParty: false);
        UIRoleList list = Object.FindObjectOfType<UIRoleList>();
        Assert.Equal(new[] { 1, 2, 3 }, list.toggleList.Select(toggle => toggle.GUID));
        foreach (UIToggleObject toggle in list.toggleList.Where(toggle => toggle.GUID != 3))
        {
            UICamera.Click(toggle.m_main.gameObject);
            PlayerLoop.Frame();
        }
        StageFixture.StartBattle();
        Assert.NotNull(stage.getUnit(1));
        Assert.NotNull(stage.getUnit(2));
        Assert.Null(stage.getUnit(3));
    }

    // More pets than the HUD has member buttons: the HUD shows as many as it has buttons, and the last pet still
    // takes its turn.
    [Fact]
    public void MorePetsThanTheHUDsButtonsShowInItsButtonsAndTheLastStillActs()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB pet = null;
        for (int i = 0; i < 4; i++) pet = stage.CreateUnit(21, UnitType.Pet, "Tile_4_" + i);
        Assert.Equal(3, stage.uiHUD.PetBtns.Count(button => button.gameObject.activeSelf));
        GameRun.Click("Tile_4_3");
        Assert.Same(pet, stage.getControlledUnit());
        GameRun.Click("Tile_5_3");
        GameRun.Wait(1);
        Assert.Equal("Tile_5_3", pet.occupiedTile.name);
        GameRun.Click("btnStandby");
        Assert.True(pet.IsActionCompleted());
    }

    // The role list shown again lists each member once.
    [Fact]
    public void TheRoleListShownAgainListsEachMemberOnce()
    {
        StageFixture.EnterStage(placeParty: false);
        UIRoleList list = Object.FindObjectOfType<UIRoleList>();
        list.Show();
        PlayerLoop.Frame();
        Assert.Equal(new[] { 1, 2, 3 }, list.toggleList.Select(toggle => toggle.GUID));
        Assert.Equal(3, list.Grid.transform.childCount);
    }

    // The stage's scene with two placement tiles and Rowan standing elsewhere: he is chosen by force and both
    // placement tiles are still free to pick.
    class ForcedOffThePlacementTiles : MonoBehaviour
    {
        void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName != "Map_ForestRoad") return;
            GameObject.Find("Stage_ForestRoad/GridManager").GetComponent<GridManager>().placementTiles = new[] { "Tile_0_0", "Tile_0_1" };
            Transform loader = GameObject.Find("Stage_ForestRoad/UnitsLoader").transform;
            loader.Find("Role1").GetComponent<UnitInfo>().m_TitleName = "Tile_3_3";
            Object.DestroyImmediate(loader.Find("Role2").gameObject);
            Object.DestroyImmediate(loader.Find("Role3").gameObject);
        }
    }

    [Fact]
    public void AForcedMemberOffThePlacementTilesLeavesThemAllToPick()
    {
        StageSystem stage = StageFixture.EnterStage(true, typeof(ForcedOffThePlacementTiles));
        UIRoleList list = Object.FindObjectOfType<UIRoleList>();
        foreach (UIToggleObject toggle in list.toggleList.Where(toggle => toggle.GUID != 1))
        {
            UICamera.Click(toggle.m_main.gameObject);
            PlayerLoop.Frame();
        }
        Assert.Equal(new[] { 1, 2, 3 }, stage.chooseGUID.OrderBy(guid => guid));
        Assert.Equal("3/3", list.count.text);
        Assert.Equal("Tile_0_1", stage.getUnit(3).occupiedTile.name);
    }

    // The follow camera keeps the height the target had in the depth range once the target passes its limit.
    [Fact]
    public void TheFollowCameraKeepsItsHeightPastTheDepthLimit()
    {
        GameRun.Start();
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(0f, 2f, 0f);
        CameraFollowTarget follow = new GameObject("FollowCamera").AddComponent<CameraFollowTarget>();
        follow.target = target;
        PlayerLoop.Frame();
        target.position = new Vector3(0f, 5f, 30f);
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(0f, 2f, follow.zMaxLimit - follow.distance), follow.transform.position);
    }
}
