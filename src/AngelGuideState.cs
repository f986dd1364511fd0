/*
 * Runs the angel guide screen as a game state: begin creates five guide UIs, wires their buttons
 * and opens the role list. NowType records which page is showing, and each click handler sets it
 * together with the matching UI visibility. Both close paths read it to go back one level or pop
 * the state. SelectedID is set when a card in the main list is clicked and is then read by the
 * info, voice and story handlers. suspend and resume unhook and rehook every handler, and
 * isStoryState carries the story-launch flag across that pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class AngelGuideState : EOA4ScenesState
{
    /// <summary>
    /// Page identifiers stored in NowType; the close handlers group Role/Monster as top level,
    /// CardInfo1/CardInfo2/CardStory as children of Role and MonsterInfo as the child of Monster.
    /// </summary>
    public enum GuideType
    {
        None = 0,
        Role = 1,
        Monster = 2,
        CardInfo1 = 3,
        CardInfo2 = 4,
        CardStory = 5,
        MonsterInfo = 6,
    }

    private delegate void doTouchControl(GameObject go);

    private AngelGuideSystem AngelGuideSystem;
    private UIMainGuide MainGuide;
    private UIGuideCardInfo GuideCardInfo;
    private UIGuideMonsterInfo GuideMonsterInfo;
    private UIGuideStory GuideStory;
    private UIGuideButton GuideButton;
    /// <summary>
    /// Picture ID of the last opened card; it stays 0 until a card in the main list is clicked.
    /// </summary>
    private int SelectedID = 0;
    /// <summary>
    /// Set when a story script is launched, so suspend and resume know to swap the card panel for
    /// the story background.
    /// </summary>
    private bool isStoryState = false;
    private GuideType NowType = GuideType.None;
    /// <summary>
    /// Only checked in OnGotoCardInfoByMain: while it is non-null, card clicks in the main list are
    /// ignored.
    /// </summary>
    private doTouchControl m_OnTouchControl = null;
	private Vector2 m_startPos = Vector2.zero;
    private Vector2 m_direction = Vector2.zero;

    public AngelGuideState(string name, string sceneName, GameApplication gameApplication):base(name, sceneName, gameApplication)
    {
        // Caches the application's guide system, which supplies the data for the second card info
        // page.
        AngelGuideSystem = EOA4Application.instance.m_AngelGuideSystem;
    }

    public override void begin()
    {
        Debug.Log("AngelGuideState BEGIN");
        base.begin();

        //生成UI介面
        MainGuide = gameApplication.guiManager.AddGUI<UIMainGuide>(typeof(UIMainGuide).Name);
        // All five UIs must be added before guiManager.Initialize and connect, because connect
        // reads button fields and MainGuide.CardList from them.
        GuideCardInfo = gameApplication.guiManager.AddGUI<UIGuideCardInfo>(typeof(UIGuideCardInfo).Name);
        GuideButton = gameApplication.guiManager.AddGUI<UIGuideButton>(typeof(UIGuideButton).Name);
        GuideMonsterInfo = gameApplication.guiManager.AddGUI<UIGuideMonsterInfo>(typeof(UIGuideMonsterInfo).Name);
        GuideStory = gameApplication.guiManager.AddGUI<UIGuideStory>(typeof(UIGuideStory).Name);  
        gameApplication.guiManager.Initialize();

        connect();

        // The screen always opens on the role list, with the story flag cleared.
        NowType = GuideType.Role;
        isStoryState = false;
        MainGuide.ChangePage(NowType);
        MainGuide.Show();
        GuideButton.Show();
        GuideButton.ShowMainRoleGuide();
        // Runs on the application object, since the state has no MonoBehaviour of its own to host
        // a coroutine.
        EOA4Application.instance.StartCoroutine(ResetScrollViewPos());
    }

    private IEnumerator ResetScrollViewPos()
    {
        // Waits 0.1 seconds of scaled time, so the reset runs after begin has returned rather than
        // in the same frame the list was built.
        yield return new WaitForSeconds(0.1f);
        MainGuide.svCardList.ResetPosition();
    }

    public override void end()
    {
        Debug.Log("AngelGuideState End");
        // Each UI is removed by the same type-name key it was added under in begin.
        gameApplication.guiManager.DeleteGUI(typeof(UIMainGuide).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideCardInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideButton).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideMonsterInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideStory).Name);

        // Clearing the references makes any later use of these UIs fail at once instead of
        // touching deleted objects.
        MainGuide = null;
        GuideCardInfo = null;
        GuideMonsterInfo = null;
        GuideStory = null;
        GuideButton = null;
    }

    public override void update()
    {
        base.update();
    }

    public override void suspend()
    {
        // Removing the handlers first keeps clicks on the guide UIs from firing while another
        // state is on top.
        disconnect();
        if (isStoryState)
        {
            // When a story was started, this shows the story background and hides the card panel
            // and the story list while the state is paused.
            GuideButton.SpriteStoryBG.gameObject.SetActive(isStoryState);
            GuideButton.PanelCardInfo.gameObject.SetActive(false);
            GuideStory.gameObject.SetActive(false);
        }
    }

    public override void resume()
    {
        // connect adds to the same multicast events, so it must stay paired with the disconnect in
        // suspend; otherwise every click would run twice after a resume.
        connect();
        if (isStoryState)
        {
            // Clears the flag and reverses the suspend layout, bringing back the card panel and
            // story list.
            isStoryState = false;
            GuideButton.SpriteStoryBG.gameObject.SetActive(isStoryState);
            GuideButton.PanelCardInfo.gameObject.SetActive(true);
            GuideStory.gameObject.SetActive(true);
        }
    }

    private void connect()
    {
        // Each subscription here needs a matching removal in disconnect.
        GuideButton.onCloseButtonClick += new BaseGUI.CloseButtonClick(OnClickRightCancel);
        // Every card in the main list shares one handler, which tells cards apart by the userData
        // on their UIGuideCard.
        foreach (UIGuideCard cardItem in MainGuide.CardList)
        {
            UIEventListener.Get(cardItem.gameObject).onClick += OnGotoCardInfoByMain;
        }
        UIEventListener.Get(GuideButton.ButtonClose.gameObject).onClick += OnCloseClick;
        UIEventListener.Get(GuideButton.ButtonInfo1.gameObject).onClick += OnGotoCardInfo1Click;
        UIEventListener.Get(GuideButton.ButtonInfo2.gameObject).onClick += OnGotoCardInfo2Click;
        UIEventListener.Get(GuideButton.ButtonVoice.gameObject).onClick += OnPlayVoiceClick;
        UIEventListener.Get(GuideButton.ButtonStory.gameObject).onClick += OnGotoRoleStoryClick;
        UIEventListener.Get(GuideButton.ButtonRole.gameObject).onClick += OnGotoMainRoleClick;
        UIEventListener.Get(GuideButton.ButtonMonster.gameObject).onClick += OnGotoMainMonsterClick;
        // The three story buttons share one handler and differ only by the script ID in their
        // userData.
        UIEventListener.Get(GuideStory.ButtonStory1.gameObject).onClick += OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory2.gameObject).onClick += OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory3.gameObject).onClick += OnGotoStoryClick;
    }

    private void disconnect()
    {
        // A new delegate built from the same target and method compares equal, so this removes the
        // one added in connect.
        GuideButton.onCloseButtonClick -= new BaseGUI.CloseButtonClick(OnClickRightCancel);
        foreach (UIGuideCard cardItem in MainGuide.CardList)
        {
            UIEventListener.Get(cardItem.gameObject).onClick -= OnGotoCardInfoByMain;
        }
        UIEventListener.Get(GuideButton.ButtonClose.gameObject).onClick -= OnCloseClick;
        UIEventListener.Get(GuideButton.ButtonInfo1.gameObject).onClick -= OnGotoCardInfo1Click;
        UIEventListener.Get(GuideButton.ButtonInfo2.gameObject).onClick -= OnGotoCardInfo2Click;
        UIEventListener.Get(GuideButton.ButtonVoice.gameObject).onClick -= OnPlayVoiceClick;
        UIEventListener.Get(GuideButton.ButtonStory.gameObject).onClick -= OnGotoRoleStoryClick;
        UIEventListener.Get(GuideButton.ButtonRole.gameObject).onClick -= OnGotoMainRoleClick;
        UIEventListener.Get(GuideButton.ButtonMonster.gameObject).onClick -= OnGotoMainMonsterClick;
        UIEventListener.Get(GuideStory.ButtonStory1.gameObject).onClick -= OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory2.gameObject).onClick -= OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory3.gameObject).onClick -= OnGotoStoryClick;
    }

    private void OnCloseClick(GameObject go)
    {
        Debug.Log("OnClickRightCancel");
        // Top-level pages pop the state, card pages return to the role list and the monster info
        // page returns to the monster list; None does nothing. MainGuide is shown without
        // ChangePage, so it keeps the page it had when the card was opened.
        switch (NowType)
        {
            case GuideType.Role:
            case GuideType.Monster:
                gameApplication.PopState();
                break;
            case GuideType.CardInfo1:
            case GuideType.CardInfo2:
            case GuideType.CardStory:
                GuideCardInfo.Hide();
                GuideStory.Hide();
                MainGuide.Show();
                NowType = GuideType.Role;
                GuideButton.ShowMainRoleGuide();
                break;
            case GuideType.MonsterInfo:
                GuideMonsterInfo.Hide();
                MainGuide.Show();
                NowType = GuideType.Monster;
                GuideButton.ShowMainMonsterGuide();
                break;
        }
    }

    private void OnGotoMainRoleClick(GameObject go)
    {
        NowType = GuideType.Role;
        GuideButton.ShowMainRoleGuide();
        MainGuide.ChangePage(NowType);
        MainGuide.Show();
    }

    private void OnGotoMainMonsterClick(GameObject go)
    {
        NowType = GuideType.Monster;
        GuideButton.ShowMainMonsterGuide();
        MainGuide.ChangePage(NowType);
        MainGuide.Show();
    }

    private void OnGotoCardInfoByMain(GameObject go)
    {
        // Card clicks are ignored while the touch-control delegate is set.
        if (m_OnTouchControl != null)
            return;
        // The card's userData holds its picture ID, and the cast throws if it is not a boxed int.
        // Locked pictures are rejected before any page changes.
        SelectedID = (int)go.GetComponent<UIGuideCard>().userData;
        if (!MainGuide.IsOpenPicture(SelectedID)) return;
        AngelPictureDBF data = GameDataDB.AngelPictureDB.GetData(SelectedID);
        // The current list decides the target: Role opens card info page 1 and Monster opens
        // monster info. On any other NowType neither branch runs, but the main list is still
        // hidden.
        if (NowType == GuideType.Role)
        {
            GuideCardInfo.SetCardInfo1(data);
            GuideCardInfo.OpenCardInfo1();
            GuideButton.ShowCardInfo1Mode();
            GuideCardInfo.Show();
            NowType = GuideType.CardInfo1;
            gameApplication.StartCoroutine(GuideCardInfo.svStoryContentResetLoc());
        }
        else if (NowType == GuideType.Monster)
        {
            GuideMonsterInfo.SetMonsterInfo(data);
            GuideMonsterInfo.Show();
            GuideButton.ShowMonsterInfoMode();
            NowType = GuideType.MonsterInfo;
        }
        MainGuide.Hide();
    }

    private void OnGotoCardInfo1Click(GameObject go)
    {
        NowType = GuideType.CardInfo1;
        // Reloads the data for SelectedID, because this page can be reached again from page 2 or
        // from the story page.
        AngelPictureDBF data = GameDataDB.AngelPictureDB.GetData(SelectedID);
        GuideCardInfo.SetCardInfo1(data);
        GuideCardInfo.OpenCardInfo1();
        GuideCardInfo.Show();
        GuideStory.Hide();
        GuideButton.ShowCardInfo1Mode();
        gameApplication.StartCoroutine(GuideCardInfo.svStoryContentResetLoc());
    }

    private void OnGotoCardInfo2Click(GameObject go)
    {
        NowType = GuideType.CardInfo2;
        // Page 2 takes its data from the guide system, not from the picture table.
        GuideData data = AngelGuideSystem.GetGuideData(SelectedID);
        GuideCardInfo.SetCardInfo2(data);
        GuideCardInfo.OpenCardInfo2();
        GuideCardInfo.Show();
        GuideStory.Hide();
        GuideButton.ShowCardInfo2Mode();
    }

    private void OnPlayVoiceClick(GameObject go)
    {
        // Looks up the voice data through a chain: picture row to RoleID, role row to BattleOs,
        // then the voice row.
        AngelPictureDBF cardData = GameDataDB.AngelPictureDB.GetData(SelectedID);
        RoleDBF roleData = GameDataDB.RoleDB.GetData(cardData.RoleID);
        BattleOSDBF voiceData = GameDataDB.BattleOSDB.GetData(roleData.BattleOs);
        // Does nothing while another speech clip is still playing.
        if(!MusicControlSystem.IsSpeechPlaying())
        {
            AudioClip _clip = null;
            List<AudioClip> lstAudioClip = new List<AudioClip>();
            
            // Collects up to two candidate clips, the Fight and SuperSkill lines, and skips any
            // that fail to load.
            _clip = ResourceManager.Instance.GetOS(voiceData.Fight, true);
            if (_clip!=null)
                lstAudioClip.Add(_clip);
            
            _clip = ResourceManager.Instance.GetOS(voiceData.SuperSkill, true);            
            if (_clip!=null)
                lstAudioClip.Add(_clip);
            
            if (lstAudioClip.Count > 0)
            {
                // Random.Range with int arguments excludes the maximum, so two clips give index 0
                // or 1 and one clip always gives 0.
                int nRandom = Random.Range(0,lstAudioClip.Count);
                _clip = ResourceManager.Instance.GetOS(lstAudioClip[nRandom].name, true);
                
                MusicControlSystem.PlaySpeech(_clip);
            }
        }
    }

    private void OnGotoRoleStoryClick(GameObject go)
    {
        // Swaps card info for the story list of the selected picture.
        NowType = GuideType.CardStory;
        GuideButton.ShowStoryMode();
        GuideStory.SetStoryData(SelectedID);
        GuideStory.Show();
        GuideCardInfo.Hide();
    }

    private void OnGotoStoryClick(GameObject go)
    {
        UIButton btn = go.GetComponent<UIButton>();
        int scriptTableID = (int)btn.userData;
        // A script ID of 0 or less means the button has no story, so nothing is launched.
        if (scriptTableID > 0)
        {
            // The flag is set before the story UI opens, so a suspend triggered by it already sees
            // the flag.
            isStoryState = true;
            EventCommand.StoryUI(scriptTableID, true);
        }
    }

    void OnClickRightCancel()
    {
        Debug.Log("OnClickRightCancel");
        // Uses the same page transitions as OnCloseClick, but is invoked through the GUI's
        // close-button event.
        switch (NowType)
        {
            case GuideType.Role:
            case GuideType.Monster:
                gameApplication.PopState();
                break;
            case GuideType.CardInfo1:
            case GuideType.CardInfo2:
            case GuideType.CardStory:
                GuideCardInfo.Hide();
                GuideStory.Hide();
                MainGuide.Show();
                NowType = GuideType.Role;
                GuideButton.ShowMainRoleGuide();
                break;
            case GuideType.MonsterInfo:
                GuideMonsterInfo.Hide();
                MainGuide.Show();
                NowType = GuideType.Monster;
                GuideButton.ShowMainMonsterGuide();
                break;
        }
    }
}
