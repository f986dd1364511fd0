/*
 * Drives the main menu's settings, language, quit and purchase buttons and checks the settings
 * file they write. Ini reads that file with every space removed, so "Key=Value" matches however
 * the file spaces it. The volume and language facts start a second time with the data folder kept,
 * to check that the next start reads the saved value back.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The main menu's settings, language, quit and purchase.
public class SettingsTests
{

    /// <summary>
    /// For example "EffectVolumeRate = 25" becomes "EffectVolumeRate=25".
    /// </summary>
    static string Ini() { return File.ReadAllText(ResourceLocPath.GetSettingsFilePath()).Replace(" ", ""); }

    static void OpenSettings()
    {
        GameRun.Click("buttonOption");
        GameRun.Until(() => GameRun.State() == "SysSettingState");
        GameRun.Wait(0.5f);
        // Drags the sound slider 25 pixels to the left; after OK the tests expect a sound volume
        // of 0.25 and an effect rate of 25 in the file.
        UICamera.Drag(GameObject.Find("SliderSound"), new Vector2(-25f, 0f));
    }

    [Fact]
    public void AChangedVolumeIsAppliedSavedAndReadBackOnTheNextStart()
    {
        GameRun.Start();
        OpenSettings();
        GameRun.Click("ImageButtonOK");
        // Compared to three decimal places, since the slider's value comes from a drag.
        Assert.Equal(0.25f, NGUITools.soundVolume, 3);
        Assert.Contains("EffectVolumeRate=25", Ini());
        // Cancel after OK keeps the value OK already confirmed; it only leaves the screen.
        GameRun.Click("ImageButtonCancel");
        GameRun.Until(() => GameRun.State() == "GameMenuState");
        // The kept data folder lets the new start read the settings file this run wrote.
        Assert.Equal(25, GameRun.Start(true).m_SoundSettingSystem.GetSoundSetting().m_EffectVolumeRate);
    }

    [Fact]
    public void CancelDropsAnUnconfirmedChange()
    {
        EOA4Application app = GameRun.Start();
        // Read before the drag, so an unconfirmed change would show as a difference.
        int before = app.m_SoundSettingSystem.GetSoundSetting().m_EffectVolumeRate;
        OpenSettings();
        GameRun.Click("ImageButtonCancel");
        GameRun.Until(() => GameRun.State() == "GameMenuState");
        Assert.Equal(before, app.m_SoundSettingSystem.GetSoundSetting().m_EffectVolumeRate);
        Assert.Contains("EffectVolumeRate=" + before, Ini());
    }

    [Fact]
    public void AnotherLanguageIsAskedSwitchedReloadedAndSaved()
    {
        EOA4Application app = GameRun.Start();
        // Picks whichever of the two languages is not in use, so the switch always changes it.
        ENUM_LanguageType other = app.m_NowLanguageType == ENUM_LanguageType.Japanese ? ENUM_LanguageType.English : ENUM_LanguageType.Japanese;
        GameRun.Click("buttonLocalization");
        GameRun.Until(() => GameRun.State() == "LanguageState");
        GameRun.Click(other == ENUM_LanguageType.Japanese ? "buttonJapan" : "buttonEnglish");
        // The confirmation box is already open within the frame that Click runs.
        Assert.Equal("OKCancelBoxState", GameRun.State());
        Assert.Equal("Switch to this language? The game's texts will be reloaded.", GameObject.Find("LabelMessage").GetComponent<UILabel>().text);
        GameRun.Click("ButtonOK");
        // The texts are reloaded through the table load state before the menu returns.
        GameRun.Until(() => GameRun.State() == "LoadingDBFState");
        GameRun.Until(() => GameRun.State() == "GameMenuState");
        Assert.Equal(other, app.m_NowLanguageType);
        Assert.Contains("LastUseLanguage=" + (int)other, Ini());
        Assert.Equal(other, GameRun.Start(true).m_NowLanguageType);
    }

    [Fact]
    public void QuitFromTheMainMenuEndsThePlayer()
    {
        GameRun.Start();
        Assert.False(PlayerLoop.quitRequested);
        GameRun.Click("buttonQuitGame");
        Assert.True(PlayerLoop.quitRequested);
    }

    [Fact]
    public void APurchaseFromTheMainMenuFailsUnpaidAndTheBoxSaysSo()
    {
        EOA4Application app = GameRun.Start();
        GameRun.Click("buttonPurchase");
        GameRun.Until(() => GameRun.State() == "OKCancelBoxState");
        Assert.Equal("The purchase did not go through. Try again?", GameObject.Find("LabelMessage").GetComponent<UILabel>().text);
        GameRun.Click("ButtonCancel");
        GameRun.Until(() => GameRun.State() == "GameMenuState");
        Assert.False(app.GetPurchasedState());
        // The purchase button is still offered after the failed purchase.
        Assert.True(GameObject.Find("UIMain/buttonPurchase") != null);
    }
}
