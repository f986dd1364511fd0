using Xunit;

// The start: the application initializes its systems and states, goes through the logo and the table load
// and shows the main menu.
public class StartTests
{
    [Fact]
    public void TheStartShowsTheMainMenu()
    {
        EOA4Application app = GameRun.Start();
        Assert.True(app.m_InitializeOK);
        Assert.True(GameDataDB.IsDBFLoadFinish);
        Assert.NotNull(UnityEngine.GameObject.Find("UIMain/buttonNewGame"));
    }
}
