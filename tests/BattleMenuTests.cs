/*
 * Plays the battle's menus the way a player would, by clicking named UI objects through GameRun
 * and tapping keys, and after each step checks the state name that GameRun.State reports. Each
 * test starts from StageFixture.Battle, which returns the StageSystem. The tests read that
 * system's UI components, such as uiMap and uiUnitInfo, to compare the text shown with the units'
 * own data. The save test writes slot 0, restarts with GameRun.Start(true), loads the slot from
 * the main menu and checks that round, HP, tiles and the AI's hit flag come back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The battle's menus: the stage map and the round history (F3/F4 or the HUD), a unit's info and the system
// option's save, loaded back from the main menu into the stage at the saved round, and its ways out of the battle.
public class BattleMenuTests
{
    /// <summary>
    /// Holds the key down for one player-loop frame, then releases it and runs one more frame. The
    /// press is seen once and the key is up again before the next step, so two calls in a row give
    /// two separate presses.
    /// </summary>
    static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        PlayerLoop.Frame();
        Input.SetKey(key, false);
        PlayerLoop.Frame();
    }

    [Fact]
    public void TheStageMapAndTheRoundHistoryOpenAndCloseBackToTheBattle()
    {
        StageFixture.Battle();
        GameRun.Click("UIHUD/StageInfo");
        Assert.Equal("StageMapState", GameRun.State());
        UIStageMap map = EOA4Application.instance.m_StageSystem.uiMap;
        // The map counts the party's three members and the single bandit.
        Assert.Equal("3", map.PlayerCount.text);
        Assert.Equal("1", map.EnemyCount.text);
        // Only checks that the first victory line is filled in, not what it says.
        Assert.NotEqual("", map.VictoryInfoTexts[0].text);
        GameRun.Click("UIStageMap/ButtonClose");
        Assert.Equal("MoveState", GameRun.State());
        // F3 opens the same map without the HUD. Closing it returns to MoveState, which is where
        // F4 is tried from.
        Key(KeyCode.F3);
        Assert.Equal("StageMapState", GameRun.State());
        GameRun.Click("UIStageMap/ButtonClose");
        Key(KeyCode.F4);
        Assert.Equal("RoundHistoryState", GameRun.State());
        GameRun.Click("UIRoundHistory/btnClose");
        Assert.Equal("MoveState", GameRun.State());
    }

    // A second battle in the same run, after a retry from the game-over screen, opens the stage map anew.
    [Fact]
    public void TheStageMapOpensAgainInASecondBattleAfterARetry()
    {
        StageFixture.Battle();
        Key(KeyCode.F3);
        GameRun.Click("UIStageMap/ButtonClose");
        // After the defeat, the game-over screen's restart button leads back to the role list, and
        // StartBattle begins the second battle from there.
        StageFixture.Lose();
        GameRun.Click("UIGameOver/buttonRestart");
        GameRun.Until(() => GameRun.State() == "RoleListState");
        StageFixture.StartBattle();
        Key(KeyCode.F3);
        Assert.Equal("StageMapState", GameRun.State());
        // The map is read again from the stage system after the retry, and it must show the same
        // counts as in the first battle.
        UIStageMap map = EOA4Application.instance.m_StageSystem.uiMap;
        Assert.Equal("3", map.PlayerCount.text);
        Assert.Equal("1", map.EnemyCount.text);
        GameRun.Click("UIStageMap/ButtonClose");
        Assert.Equal("MoveState", GameRun.State());
    }

    [Fact]
    public void AUnitsInfoShowsItsNameHPAndStatsAndCloses()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB bandit = stage.getUnit(11);
        // Taking 5 HP off makes current HP differ from max, so the label check means something;
        // with a max of 20 the label must read "15/20".
        bandit.AddHP(-5, false, false);
        GameRun.Click(bandit.occupiedTile.name);
        Assert.Equal("UnitInfoState", GameRun.State());
        UIUnitInfo info = stage.uiUnitInfo;
        Assert.NotEmpty(info.LabelAdvanceRoleName.text);
        // The expected name goes from the unit's role ID through the role table to a string-table
        // ID, then to the text.
        Assert.Equal(GameDataDB.GetString(GameDataDB.RoleDB.GetData(bandit.GetRoleID()).RoleName), info.LabelAdvanceRoleName.text);
        Assert.Equal(bandit.HP() + "/" + bandit.MaxHP(), info.LabelProgressBarAdvanceHP.text);
        Assert.Equal(bandit.ability.MP + "/" + bandit.ability.MaxMP, info.LabelProgressBarAdvanceMP.text);
        // ATK is shown rounded, so a value of 12.4 must read "12".
        Assert.Equal(Mathf.Round(bandit.ability.ATK).ToString(), info.LabelAdvanceATKValue.text);
        GameRun.Click("UIUnitInfo/ButtonClose");
        Assert.Equal("MoveState", GameRun.State());
    }

    [Fact]
    public void TheRoundHistoryTakesTheBattleBackToAnEarlierRound()
    {
        StageSystem stage = StageFixture.Battle();
        UnitTB rowan = stage.getControlledUnit();
        GameRun.Click("Tile_1_0");
        GameRun.Wait(1);
        // The callback commands no unit. Play runs until round 2 has begun and the standby button
        // is back, with 60 as its limit.
        StageFixture.Play(unit => false, () => stage.roundID == 2 && GameObject.Find("btnStandby") != null, 60);
        Assert.Equal("Tile_1_0", rowan.occupiedTile.name);
        Key(KeyCode.F4);
        // The short wait gives the history list time to fill before its entry for round 1 is
        // clicked.
        GameRun.Wait(0.2f);
        GameRun.Click("UIRoundHistory/Content/1");
        StageFixture.Play(unit => false, "MoveState");
        Assert.Equal(1, stage.roundID);
        // Unit 1 stands on Tile_0_0 again, which shows that going back to round 1 undid Rowan's
        // move to Tile_1_0.
        Assert.Equal("Tile_0_0", stage.getUnit(1).occupiedTile.name);
    }

    [Fact]
    public void ABattleSavedFromTheOptionMenuLoadsBackIntoTheStageAtItsRound()
    {
        StageSystem stage = StageFixture.Battle();
        // Hurt before its first turn, the bandit's hit trigger fires in round 1 and is saved with it.
        stage.getUnit(11).AddHP(-1, false, false);
        StageFixture.Play(u => false, () => stage.roundID == 2 && GameObject.Find("btnStandby") != null, 60);
        UnitTB unit = stage.getControlledUnit();
        int role = unit.GetRoleID();
        // The target is the first tile in the grid's list that is empty and within the unit's
        // reach.
        string from = unit.occupiedTile.name, to = stage.gridManager.allTiles.First(t => t.unit == null && unit.canMoveable(t)).name;
        // Escape after a move takes the move back; with no move to take back it opens the option menu.
        GameRun.Click(to);
        GameRun.Wait(1);
        Key(KeyCode.Escape);
        Assert.Equal(from, unit.occupiedTile.name);
        Assert.Equal("MoveState", GameRun.State());
        GameRun.Click(to);
        GameRun.Wait(1);
        // The second move is kept by standing by, so it must still show after the load.
        GameRun.Click("btnStandby");
        stage.getUnit(11).AddHP(-7, false, false);
        // The bandit's HP and tile are recorded after the extra damage and compared once the save
        // is loaded.
        int banditHP = stage.getUnit(11).HP();
        string banditTile = stage.getUnit(11).occupiedTile.name;
        Art.SaveSlots();
        Key(KeyCode.Escape);
        Assert.Equal("SysOptionState", GameRun.State());
        GameRun.Click("buttonSysSave");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        GameRun.Click("Slot0");
        GameRun.Click("ButtonSave");
        // Saving must leave a file at slot 0's save path.
        Assert.True(File.Exists(EOA4Application.instance.m_SaveloadSystem.GetSaveFileName(0)));

        GameRun.Start(true);
        StageFixture.Prepare();
        Art.SaveSlots();
        GameRun.Click("UIMain/buttonLoadGame");
        GameRun.Until(() => GameRun.State() == "SaveLoadState");
        GameRun.Wait(0.2f);
        // The load screen is confirmed with the same ButtonSave, and no slot is clicked first.
        GameRun.Click("ButtonSave");
        // The stage is read again from the application rather than reused from the first battle.
        stage = EOA4Application.instance.m_StageSystem;
        StageFixture.Play(u => false, "MoveState", 60);
        Assert.Equal(2, stage.roundID);
        Assert.Equal(banditHP, stage.getUnit(11).HP());
        Assert.True(stage.getUnit(11).GetAIInfo().TriggerFromHit);
        Assert.Equal(banditTile, stage.getUnit(11).occupiedTile.name);
        Assert.Equal(to, stage.getUnit(role).occupiedTile.name);
    }

    [Fact]
    public void TheOptionMenuLeavesTheBattleForTheBigMapAndTheBigMapForTheMainMenu()
    {
        StageFixture.Battle();
        Key(KeyCode.Escape);
        GameRun.Click("buttonSysGotoBigMap");
        // Each way out asks for confirmation through the OK/Cancel box before the state changes.
        GameRun.Click("UIOKCancelBox/ButtonOK");
        GameRun.Until(() => GameRun.State() == "BigMapState");
        GameRun.Wait(0.5f);
        GameRun.Click("UIBigMapMenu/buttonOptions");
        Assert.Equal("SysOptionState", GameRun.State());
        GameRun.Click("buttonSysBackToMenu");
        GameRun.Click("UIOKCancelBox/ButtonOK");
        GameRun.Until(() => GameRun.State() == "GameMenuState");
    }

    // The unit's command menu: a second skill clicked while the first one's target is chosen is highlighted, and
    // the first is darkened.
    [Fact]
    public void ASecondSkillClickedMovesTheHighlightToIt()
    {
        StageFixture.Battle();
        StageFixture.Turn(1);
        // The skill buttons are the active clones of the pattern button in the unit's command
        // menu.
        GameObject[] skills = Object.FindObjectsOfType<UIButton>().Select(b => b.gameObject)
            .Where(b => b.name == "buttonPattern(Clone)" && b.activeInHierarchy).ToArray();
        // The first skill puts the battle into target selection, which is where the second click
        // is tested.
        UICamera.Click(skills[0]);
        PlayerLoop.Frame();
        Assert.Equal("SelectTargetState", GameRun.State());
        UICamera.Click(skills[1]);
        PlayerLoop.Frame();
        Assert.True(skills[1].transform.Find("Highligh").gameObject.activeSelf);
        Assert.False(skills[1].transform.Find("BlackMask").gameObject.activeSelf);
        Assert.False(skills[0].transform.Find("Highligh").gameObject.activeSelf);
        Assert.True(skills[0].transform.Find("BlackMask").gameObject.activeSelf);
    }

    // The unit in command is let go while the round history is up: closing it goes back to choosing a unit.
    [Fact]
    public void ClosingTheRoundHistoryAfterTheUnitInCommandWasLetGoGoesBackToChoosingAUnit()
    {
        StageSystem stage = StageFixture.Battle();
        StageFixture.Turn(1);
        Key(KeyCode.F4);
        Assert.Equal("RoundHistoryState", GameRun.State());
        // The unit is let go directly on the stage system while the history screen is still open.
        stage.setControlledUnit(null);
        GameRun.Click("UIRoundHistory/btnClose");
        Assert.Equal("PhaseState", GameRun.State());
    }
}
