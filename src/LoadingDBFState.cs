/*
 * Shows a progress bar while the game database for the current language loads, then starts the
 * first game state. begin runs two coroutines side by side. One sets the JSON converter,
 * initialises and loads the DBF files, then processes them; the other polls IsDBFLoadFinish each
 * frame and calls changeFirstState once it is set. update feeds the bar from the per-file loaded
 * flags, and end resets those flags, stops sounds and notifies the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityDebugger;

public class LoadingDBFState : EOA4ScenesState
{
    private UILoading uiLoading;

    public LoadingDBFState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        base.begin();
        
        Debugger.Log("LoadingDBFState begin");

        uiLoading = gameApplication.guiManager.AddGUI<UILoading>(typeof(UILoading).Name);
        gameApplication.guiManager.Initialize();
        uiLoading.Show();

        gameApplication.StartCoroutine(LoadGameDataDB());
        gameApplication.StartCoroutine(ChangeStateToGameMenu());
    }

    public override void update()
    {
        base.update();
        uiLoading.progressbar.value = GetDBFLoadingProgress();
    }

    public override void end()
    {
        base.end();

        Debugger.Log("LoadingDBFState end");

        GameDataDB.ResetDBFLoadProgressList();

        GameMouseCursor.instance.current = CursorType.Normal;

        gameApplication.guiManager.DeleteGUI(typeof(UILoading).Name);
        uiLoading = null;

        MusicControlSystem.Fade_StopBackgroundMusic(1.0f);
        MusicControlSystem.StopEnvironmentSound();
        MusicControlSystem.StopAllLoopSound();

        gameApplication.AfterLoadingDBFState();
    }

	private IEnumerator LoadGameDataDB()
	{  
		GameDataDB.SetConverter(new GameScriptPlugin.EOAJsonConverter());
		
		// The folder comes from the current language, so the language must be set before this
		// state begins.
		GameDataDB.Initialize("DBF", Utility.LanguageTypeToFolderString(gameApplication.m_NowLanguageType) + "/DBF");
		yield return gameApplication.StartCoroutine(GameDataDB.LoadDBF_WWW(gameApplication));
		GameDataDB.ProcessDBF();
	}

    private float GetDBFLoadingProgress()
    {
        if (GameDataDB.DBFLoadProgressList.Count == 0)
        {
            return 0.0f;
        }

        int loaded = 0;

        foreach (bool isLoaded in GameDataDB.DBFLoadProgressList.Values)
        {
            if (isLoaded)
            {
                loaded += 1;
            }
        }

        // Progress is the share of files flagged as loaded; for example, 3 of 4 gives 0.75, and an
        // empty list reads as 0.
        float progress = (float)loaded / (float)GameDataDB.DBFLoadProgressList.Count;

        return progress > 1.0f ? 1.0f : progress;
    }

    private IEnumerator ChangeStateToGameMenu()
    {
        while (!GameDataDB.IsDBFLoadFinish)
        {
            yield return null;
        }

        gameApplication.changeFirstState();
    }

}
