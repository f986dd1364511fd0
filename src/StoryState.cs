/*
 * Plays a story on the UIStory GUI from iStartGUID, with an optional fade in and out, and reuses
 * the GUI if it already exists. update watches for the story's end and for Escape, Enter and
 * Space, and hands the exit to popStoryState. readyToPopState makes sure only one exit runs. When
 * the state ends, a PlayStoryUIEvent that started it is flagged through exePlay.
 */
using UnityEngine;
using System.Collections;
using GameFramework;

public class StoryState : EOA4ScenesState
{
    private UIStory uiStory;
    public int iStartGUID;

    public PlayStoryUIEvent usingEvent;

    public bool needFadeIn;
    public bool needFadeOut;

    private bool readyToPopState;
    private bool storyStarted;

    public StoryState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    /// <summary>
    /// 當state被加入執行而改變至狀態時，立即執行此函式。
    /// </summary>
    public override void begin()
    {
        Debug.Log("StoryState BEGIN");
        base.begin();

        
        uiStory = gameApplication.guiManager.GetGUI(typeof(UIStory).Name) as UIStory;
        if(null == uiStory)
        {
            uiStory = gameApplication.guiManager.AddGUI<UIStory>(typeof(UIStory).Name, 0, true);
            gameApplication.guiManager.Initialize();
        }
        else
        {
            uiStory.Hide();
        }
        
       
        uiStory.AutoPlay = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory;
        AddCallback();

        // With a fade-in, the story begins in fadeInBegin after the fade. storyStarted stays false
        // until then, so update cannot treat the unstarted story as finished.
        if(needFadeIn)
        {
            gameApplication.StartCoroutine(fadeInBegin());

            storyStarted = false;
        }
        else
        {
            storyStarted = true;          

            uiStory.BeginStory(iStartGUID);
            uiStory.StartCoroutine(uiStory.AutoLoadNextStory());
        }

        readyToPopState = false;
    }

    /// <summary>
    /// 當此state要改變至其他狀態時，立即執行此函式。
    /// </summary>
    public override void end()
    {
        RemoveCallback();

        uiStory.CloseStory();
        // Sets exePlay on the event that started this story, then drops the reference.
        if(usingEvent != null)
        {
            usingEvent.exePlay = true;
            usingEvent = null;
        }

        Debug.Log("StoryState End");
    }

    /// <summary>
    /// 當state被暫停，轉為背景執行時，立即執行此函式。此函式之使用時機為，當push新的state於此state之上，新的state運轉而此state會被呼叫suspend()。
    /// </summary>
    public override void suspend()
    {
        RemoveCallback();
    }

    /// <summary>
    /// 當state由暫停的情況改為繼續執行時，立即執行此函式。
    /// </summary>
    public override void resume()
    {
        AddCallback();
    }

    private void AddCallback()
    {
        UIEventListener.Get(uiStory.background.gameObject).onClick += OnUIBaseMouseClick;
    }

    private void RemoveCallback()
    {
        UIEventListener.Get(uiStory.background.gameObject).onClick -= OnUIBaseMouseClick;
    }

    public override void update()
    {
        base.update();

        if(!readyToPopState)
        {
            // A natural end needs no next GUID, a finished last entry and a started story. Escape
            // works even during the fade-in, but not while uiStory reports a cooldown;
            // ResetInputAxes then clears the key state.
            if(uiStory.getNextGUID == 0 && uiStory.getFinishEnd && storyStarted)
            {
                readyToPopState = true;
                gameApplication.StartCoroutine(popStoryState());
            }
            else if (Input.GetKeyUp(KeyCode.Escape) && !uiStory.isCooldown)
            {
                readyToPopState = true;
                gameApplication.StartCoroutine(popStoryState());
                Input.ResetInputAxes();
            }
            if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                MoveNext();
            }
            // Space toggles auto play only when the story data allows it, and stores the choice in
            // the normal settings so later stories start with it. Turning it on after auto loading
            // has finished advances at once.
            if (Input.GetKeyUp(KeyCode.Space) && uiStory.isDBFAutoPlay())
            {
                gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory = !gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory;
                uiStory.AutoPlay = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory;
                if(uiStory.AutoPlay && uiStory.isAutoLoadNextStoryFinish())
                {
                    MoveNext();
                }
            }
        } 
    }
    /// <summary>
    /// The first press finishes the typewriter text; the next one loads the following entry.
    /// </summary>
    private void MoveNext()
    {
        if(uiStory.isFinishTypeWriteEffect())
        {
            uiStory.ManualLoadNextStory();
        }
        else//speed up
        {
            uiStory.speedUpTypeWriteEffect();
        }
    }
    public void OnUIBaseMouseClick(GameObject go)
    {
        MoveNext();
    }
    

    /// <summary>
    /// With a fade-out, the method starts a fade, waits 1.5 s, starts the reverse fade, leaves the
    /// story state and waits one more second. Without a fade-out, it leaves at once.
    /// </summary>
    private IEnumerator popStoryState()
    {
        if(needFadeOut)
        {
            gameApplication.StartToFade(null, 0, 1.0f, 1, null);
            yield return new WaitForSeconds(1.5f);

            gameApplication.StartToFade(null, 1.0f, 0, 1, null);

            gameApplication.LeaveStoryState();
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            gameApplication.LeaveStoryState();
        }
    }

    private IEnumerator fadeInBegin()
    {
        gameApplication.StartToFade(null, 0, 1.0f, 1, null);
        yield return new WaitForSeconds(1.5f);
        gameApplication.StartToFade(null, 1.0f, 0, 1, null);
        // If Escape was pressed during the fade, the story is never started.
        if (readyToPopState)
            yield break;

        uiStory.BeginStory(iStartGUID);
        uiStory.StartCoroutine(uiStory.AutoLoadNextStory());

        storyStarted = true;

        yield return new WaitForSeconds(1.0f);
    }
}
