using UnityEngine;
using Xunit;

// The ending: clearing the last stage (its end script sets EndOfGame) plays the ending's scenes, the staff
// roll and the closing story, then the main menu; the finished game is saved.
public class EndingTests
{
    [Fact]
    public void ClearingTheLastStagePlaysTheEndingToTheMainMenuAndSavesTheFinishedGame()
    {
        StageSystem stage = StageFixture.Battle();
        EndingFixture.Prepare();
        stage.EndOfGame = true;
        stage.getUnit(11).AddHP(-1000, false, false);
        StageFixture.Play(unit => false, "StageClearState", 60);
        GameRun.Until(() => GameObject.Find("UIReward/ButtonClose") != null);
        GameRun.Click("UIReward/ButtonClose");
        GameRun.Until(() => GameRun.State() == "StaffState");
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        // The closing story fades in; the player clicks through its lines.
        string lines = "";
        GameRun.Until(() =>
        {
            GameObject story = GameObject.Find("UIStory/background");
            GameObject line = GameObject.Find("UIStory/content1_N");
            if (line != null) lines += line.GetComponent<UILabel>().text;
            if (story != null) UICamera.Click(story);
            return GameRun.State() == "GameMenuState";
        }, 60);
        Assert.Contains("harbor sleeps", lines);
        Assert.True(EOA4Application.instance.FinishTheGame);
        GameRun.Start(keepData: true);
        Assert.NotNull(GameObject.Find("UIMain/buttonStaff"));
    }
}
