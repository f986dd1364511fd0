/*
 * Runs the game's effect components on objects the test builds, moves time on with GameRun.Wait,
 * and checks their state part way through and afterwards. RunNumber and TypeEffect write into a
 * UILabel on their own object and are gone from it once done. The cutscene tests build a
 * USSequencer with one timed event as a child object. They play it either directly or through the
 * event system's script queue.
 */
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
        // The update strings are joined, with "newValue" standing for the running number. At 0.5 s
        // the number has not reached 9, and by 2 s the label reads "Lv 9".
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
        // The 11 characters are still partly typed at 0.5 s and all shown by 1.5 s.
        type.charsPerSecond = 10f;
        GameRun.Wait(0.5f);
        Assert.True(label.text.Length > 0 && label.text.Length < type.text.Length);
        // Whatever is shown so far must be a prefix of the full text.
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
        // The UI camera sits on the UI layer, and it stays on while the switch turns the main
        // camera off.
        Camera ui = new GameObject("UI") { layer = LayerManager.GetLayerUI() }.AddComponent<Camera>();
        Camera shot = new GameObject("Shot").AddComponent<Camera>();
        shot.enabled = false;
        GameObject cutscene = new GameObject("Cutscene");
        USSequencer sequence = cutscene.AddComponent<USSequencer>();
        sequence.Duration = 3f;
        GameObject timeline = new GameObject("Switch");
        timeline.transform.parent = cutscene.transform;
        CameraSwitchEvent cut = timeline.AddComponent<CameraSwitchEvent>();
        // The event covers 1 s to 2 s of a 3 s sequence. The checks at 0.5 s, 1.5 s and 2.5 s fall
        // before, during and after it.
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

    // A scene's event scripts: one plays the cutscene, the other counts its runs.
    class PlaysCutscene : EventObject
    {
        public bool ended;
        /// <summary>
        /// ended is set only after the cutscene coroutine has finished.
        /// </summary>
        public override System.Collections.IEnumerator Script() { yield return StartCoroutine(EventCommand.PlayCutscene("Cutscene")); ended = true; }
    }

    class CountsRuns : EventObject
    {
        public int runs;
        /// <summary>
        /// The run is counted as the script starts, before its half-second wait.
        /// </summary>
        public override System.Collections.IEnumerator Script() { runs++; yield return new WaitForSeconds(0.5f); }
    }

    [Fact]
    public void AQueuedScriptPlaysACutsceneWhoseScriptEventPausesItToTheEnd()
    {
        GameRun.Start();
        PlaysCutscene outer = new GameObject("Outer").AddComponent<PlaysCutscene>();
        CountsRuns inner = new GameObject("Inner").AddComponent<CountsRuns>();
        // Both scripts are marked to run when asked, so AddScript and the cutscene's script event
        // can start them by object name.
        outer.runWhenAsked = inner.runWhenAsked = true;
        USSequencer sequence = new GameObject("Cutscene").AddComponent<USSequencer>();
        sequence.Duration = 2f;
        GameObject timeline = new GameObject("Script");
        timeline.transform.parent = sequence.transform;
        RunScriptEvent run = timeline.AddComponent<RunScriptEvent>();
        // The event fires at 0.5 s and pauses the sequence while Inner runs.
        run.FireTime = 0.5f; run.scriptName = "Inner"; run.pauseSEQ = true;
        Assert.True(EOA4Application.instance.m_EventSystem.AddScript("Outer"));
        GameRun.Wait(1f);
        Assert.Equal(1, inner.runs);
        // The sequence is still short of 1 s after a second of play, so it was held while Inner
        // ran.
        Assert.True(sequence.RunningTime < 1f);
        GameRun.Until(() => outer.ended, 5f);
        Assert.Equal(1, inner.runs);
        // The sequence played on to its full 2 s before Outer's script went on, and Inner ran only
        // once.
        Assert.Equal(2f, sequence.RunningTime);
        // Once the cutscene is over, Inner can be queued again by name and runs a second time.
        Assert.True(EOA4Application.instance.m_EventSystem.AddScript("Inner"));
        GameRun.Wait(0.1f);
        Assert.Equal(2, inner.runs);
    }
}
