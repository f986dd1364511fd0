using UnityEngine;
using WellFired;
using Xunit;

// Jobs of the game's effect scripts that run through the plug-in stand-ins on the player loop.
public class EffectTests
{
    [Fact]
    public void RunNumberCountsTheLabelUpAndThenRemovesItself()
    {
        GameObject go = new GameObject("Level");
        UILabel label = go.AddComponent<UILabel>();
        RunNumber run = go.AddComponent<RunNumber>();
        run.fromValue = 1; run.toValue = 9; run.speed = 8; run.updateStrings = new[] { "Lv ", "newValue" };
        GameRun.Wait(0.5f);
        Assert.StartsWith("Lv ", label.text);
        Assert.NotEqual("Lv 9", label.text);
        GameRun.Wait(1.5f);
        Assert.Equal("Lv 9", label.text);
        Assert.Null(go.GetComponent<RunNumber>());
        Object.Destroy(go);
    }

    [Fact]
    public void TypeEffectTypesTheTextOutAndThenRemovesItself()
    {
        GameObject go = new GameObject("Line");
        UILabel label = go.AddComponent<UILabel>();
        TypeEffect type = go.AddComponent<TypeEffect>();
        type.text = "Hello there";
        type.charsPerSecond = 10f;
        GameRun.Wait(0.5f);
        Assert.True(label.text.Length > 0 && label.text.Length < type.text.Length);
        Assert.StartsWith(label.text, type.text);
        GameRun.Wait(1f);
        Assert.Equal("Hello there", label.text);
        Assert.Null(go.GetComponent<TypeEffect>());
        Object.Destroy(go);
    }

    [Fact]
    public void CutsceneCameraSwitchShowsItsCameraOnlyWhileTheEventRuns()
    {
        Camera main = new GameObject("Main").AddComponent<Camera>();
        Camera ui = new GameObject("UI") { layer = LayerManager.GetLayerUI() }.AddComponent<Camera>();
        Camera shot = new GameObject("Shot").AddComponent<Camera>();
        shot.enabled = false;
        GameObject cutscene = new GameObject("Cutscene");
        USSequencer sequence = cutscene.AddComponent<USSequencer>();
        sequence.Duration = 3f;
        GameObject timeline = new GameObject("Switch");
        timeline.transform.parent = cutscene.transform;
        CameraSwitchEvent cut = timeline.AddComponent<CameraSwitchEvent>();
        cut.FireTime = 1f; cut.Duration = 1f; cut.targetCamera = shot;
        sequence.Play();
        GameRun.Wait(0.5f);
        Assert.True(main.enabled);
        Assert.False(shot.enabled);
        GameRun.Wait(1f);
        Assert.False(main.enabled);
        Assert.True(ui.enabled);
        Assert.True(shot.enabled);
        GameRun.Wait(1f);
        Assert.True(main.enabled);
        Assert.False(shot.enabled);
        foreach (Camera c in new[] { main, ui, shot }) Object.Destroy(c.gameObject);
        Object.Destroy(cutscene);
    }
}
