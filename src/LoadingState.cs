/*
 * Moves the game into the next state by loading its scenes behind a progress bar, with an
 * interstitial ad around the switch for players who have not purchased. A caller sets the target
 * with setNextSceneState before this state begins. begin then picks loadNextStage for local
 * resources or DownloadNextStage for runtime ones. Both load the Loading scene first, then each
 * named scene, the first replacing and the rest added, and finally call changeNextState. end
 * clears the target and stops music.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityDebugger;

public class LoadingState : EOA4ScenesState
{
    private UILoading uiLoading;
    private string nextStateName;
    /// <summary>
    /// Set by setNextSceneState and read only after the Loading scene finishes; if it is still
    /// null, the coroutines stop there and no state switch happens.
    /// </summary>
    private string[] nextSceneName;

    private AsyncOperation m_Async;

    public LoadingState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        if (!gameApplication.GetPurchasedState())
        {
            // The ad requested here is shown later in changeNextState, under the same purchase
            // check.
            AdInterstitial.ins.RequestInterstitial();
        }
        base.begin();

        uiLoading = gameApplication.guiManager.AddGUI<UILoading>(typeof(UILoading).Name);
        gameApplication.guiManager.Initialize();

        uiLoading.Show();

        // Any resource type other than Local or Runtime starts neither coroutine.
        if (gameApplication.m_ResourceType == ENUM_ResourceType.Local)
        {
            gameApplication.StartCoroutine(loadNextStage());
        }
        else if (gameApplication.m_ResourceType == ENUM_ResourceType.Runtime)
        {
            gameApplication.StartCoroutine(DownloadNextStage());
        }
        
    }

    public override void update()
    {
        base.update();
    }

    public override void end()
    {
        base.end();

        nextStateName = string.Empty;
        nextSceneName = null;
        
        GameMouseCursor.instance.current = CursorType.Normal;
        gameApplication.guiManager.DeleteGUI(typeof(UILoading).Name);
        uiLoading = null;

        MusicControlSystem.Fade_StopBackgroundMusic(1.0f);
        MusicControlSystem.StopEnvironmentSound();
        MusicControlSystem.StopAllLoopSound();
    }

    public void setNextSceneState(string nextStateName, string[] nextSceneName)
    {
        this.nextStateName = nextStateName;
        this.nextSceneName = nextSceneName;
    }

    public void setNextSceneState(string nextStateName, string nextSceneName)
    {
        this.nextStateName = nextStateName;
        this.nextSceneName = new string[1];
        this.nextSceneName[0] = nextSceneName;
    }

    private IEnumerator loadNextStage()
    {
        uiLoading.progressbar.value = 0.0f;

        yield return null;

        // Loading the Loading scene non-additively first replaces whatever scene was open before
        // the target scenes load.
        AsyncOperation ps = Application.LoadLevelAsync("Loading");

        while (!ps.isDone)
            yield return null;
        if (nextSceneName == null)
        { yield break; }

        bool AdditiveLevel = false;
        

        for (int i = 0; i < nextSceneName.Length; ++i)
        {
            // Null or empty entries are skipped without flipping AdditiveLevel, so the first real
            // name still loads as the replacing scene.
            if (nextSceneName[i] == null || nextSceneName[i] == string.Empty)
                continue;

            Application.backgroundLoadingPriority = ThreadPriority.Low;

            if (!AdditiveLevel)
            {
                m_Async = Application.LoadLevelAsync(nextSceneName[i]);
            }
            else
            {
                m_Async = Application.LoadLevelAdditiveAsync(nextSceneName[i]);
            }

            while (!m_Async.isDone)
            {
                // The bar shows the current scene's own progress, so it starts over from zero for
                // each scene.
                uiLoading.progressbar.value = m_Async.progress;
                yield return null;
            }

            AdditiveLevel = true;
        }

        changeNextState();
    }

    private IEnumerator DownloadNextStage()
    {
        uiLoading.progressbar.value = 0.0f;

        yield return new WaitForSeconds(0.5f);

        AsyncOperation ps = Application.LoadLevelAsync("Loading");
        while (!ps.isDone)
            yield return null;
        if (nextSceneName == null)
        { yield break; }

        bool AdditiveLevel = false;

        float allprogress = 0f;

        for (int i = 0; i < nextSceneName.Length; ++i)
        {
            if (nextSceneName[i] == null || nextSceneName[i] == string.Empty)
                continue;

            // Scenes that are already loadable are opened directly; others are looked up as a
            // lowercase .unity3d asset bundle in the Scene folder.
            if (Application.CanStreamedLevelBeLoaded(nextSceneName[i]))
            {
                if (!AdditiveLevel)
                {
                    m_Async = Application.LoadLevelAsync(nextSceneName[i]);
                }
                else
                {
                    m_Async = Application.LoadLevelAdditiveAsync(nextSceneName[i]);
                }

                while (!m_Async.isDone)
                {
                    // Each scene owns an equal slice of the bar, and allprogress counts finished
                    // scenes; with two scenes and the second at 0.6, the bar shows (1 + 0.6) / 2 =
                    // 0.8.
                    uiLoading.progressbar.value = (allprogress + m_Async.progress) / nextSceneName.Length;
                    yield return null;
                }

                uiLoading.progressbar.value = (allprogress + m_Async.progress) / nextSceneName.Length;

                AdditiveLevel = true;
            }
            else //need download
            {
                string FileName = nextSceneName[i].ToLower() + ".unity3d";
                string path = ResourceLocPath.GetAssetBundleCompleteFilePath("Scene", FileName);

                AssetBundle assetBundle = AssetBundle.CreateFromFile(path);

                if (assetBundle != null)
                {
                    if (!AdditiveLevel)
                    {
                        m_Async = Application.LoadLevelAsync(nextSceneName[i]);
                    }
                    else
                    {
                        m_Async = Application.LoadLevelAdditiveAsync(nextSceneName[i]);
                    }

                    //progress from 0.5 to 1
                    while (!m_Async.isDone)
                    {
                        // For bundle scenes the slice starts half full; with two scenes and the
                        // first at 0.4, the bar reads (0.2 + 0 + 0.5) / 2 = 0.35.
                        uiLoading.progressbar.value = (m_Async.progress * 0.5f + allprogress + 0.5f) / nextSceneName.Length;
                        yield return null;
                    }

                    uiLoading.progressbar.value = (m_Async.progress * 0.5f + allprogress + 0.5f) / nextSceneName.Length;

                    AdditiveLevel = true;
                }
                else
                {
                    // A missing bundle only logs a warning; that scene is not loaded, yet
                    // allprogress still advances.
                    Debug.LogWarning("assetBundle = null");
                }

                if (assetBundle != null)
                {
                    // Unload(false) releases the bundle's data while leaving the loaded scene's
                    // objects in place.
                    assetBundle.Unload(false);
                }
            }

            allprogress += 1.0f;
        }

        changeNextState();
    }

    void changeNextState()
    {
        if (!gameApplication.GetPurchasedState())
        {
            AdInterstitial.ins.ShowInterstitial();
        }
        gameApplication.SwitchState(nextStateName, false);
    }

    public IEnumerator ReassignShader()
    {
        ReassignShader(GameObject.FindObjectsOfType<Transform>());
        yield break;
    }

    private void ReassignShader(Transform[] transforms)
    {
        int count = 0;

        foreach (Transform t in transforms)
        {
            if (null == t.renderer) continue;

            Material[] materials = t.renderer.sharedMaterials;

            foreach (Material m in materials)
            {
                if (null == m) continue;
                if (null == m.shader) continue;

                // Each material's shader is replaced by the one Shader.Find returns for the same
                // name; a name that finds nothing is logged and left as it is.
                Shader shader = Shader.Find(m.shader.name);

                if (null != shader)
                {
                    m.shader = shader;

                    count++;
                }
                else
                {
                    Debugger.Log("Lost shader:" + m.shader.name);
                }
            }
        }

        Debugger.Log("ReassignShader:" + count);
    }
}
