using System.IO;
using UnityEngine;
using Xunit;

// The start: the application initializes its systems and states, goes through the logo and the table load
// and shows the main menu; from then on the P key saves a screenshot to the album, and a finished game's
// staff roll plays from the menu.
public class StartTests
{
    [Fact]
    public void TheStartShowsTheMainMenu()
    {
        EOA4Application app = GameRun.Start();
        Assert.True(app.m_InitializeOK);
        Assert.True(GameDataDB.IsDBFLoadFinish);
        Assert.NotNull(GameObject.Find("UIMain/buttonNewGame"));
    }

    [Fact]
    public void ThePKeySavesAScreenshotToTheAlbumFolder()
    {
        GameRun.Start();
        string album = Path.Combine(Application.persistentDataPath, "ScreenShot");
        int before = Directory.GetFiles(album, "*.png").Length;
        Input.SetKey(KeyCode.P, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.P, false);
        GameRun.Wait(0.5f);
        string[] shots = Directory.GetFiles(album, "*.png");
        Assert.Equal(before + 1, shots.Length);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shots[0])[..4]);
    }

    // A screenshot named as the album's file list names it loads back, with the caption saved for it, and its
    // deletion leaves no file behind.
    [Fact]
    public void AnAlbumScreenshotFromTheFileListLoadsWithItsCaptionAndIsDeleted()
    {
        EOA4Application app = GameRun.Start();
        Input.SetKey(KeyCode.P, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.P, false);
        GameRun.Wait(0.5f);
        string name = Assert.Single(app.m_SaveloadSystem.GetAlbumScreenShotFileList());
        Texture2D texture = new Texture2D(2, 2);
        app.m_SaveloadSystem.LoadAlbumScreenShot(name, texture);
        Assert.Equal(Screen.width, texture.width);
        app.m_SaveloadSystem.SaveAlbumScreenShotText(name, "At the harbour");
        Assert.Equal("At the harbour", app.m_SaveloadSystem.LoadAlbumScreenShotText(name));
        app.m_SaveloadSystem.DelAlbumScreenShot(name);
        Assert.Empty(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "ScreenShot")));
    }

    [Fact]
    public void AFinishedGamesStaffRollShowsTheCreditsUntilEscape()
    {
        EOA4Application app = GameRun.Start();
        Assert.Null(GameObject.Find("UIMain/buttonStaff"));
        app.FinishTheGame = true;
        app.m_SaveloadSystem.SaveSystemData();
        GameRun.Start(keepData: true);
        GameRun.Click("UIMain/buttonStaff");
        Assert.Equal("StaffState", GameRun.State());
        GameRun.Wait(24f);
        Assert.Equal("Design and Programming\nThe Program team\n\n", GameObject.Find("UIStaff").GetComponentsInChildren<StaffData>()[^1].NameList.text.Replace("\r", ""));
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        GameRun.Until(() => GameRun.State() == "GameMenuState");
    }
}
