/*
 * Drives a save/load screen for numbered slots plus one auto-save file, in the Save or Load mode
 * set through SetState before the state begins. begin builds the UISaveLoad GUI, hooks the
 * scrolling list so each recycled row is drawn by RefreshPerFile, and binds the click handlers for
 * the current mode. Slot clicks select first and confirm second: the first tap moves
 * m_SelectRealIndex and its highlight, and a second tap on the same slot saves or loads. Each row
 * button stores its list position and slot in userData. The m_Update fields remember one row to
 * redraw after a save.
 */
using UnityEngine;
using System.Text;
using GameFramework;
using UnityDebugger;
using System.IO;

public class SaveLoadState : EOA4ScenesState
{
    /// <summary>
    /// -1 marks the auto-save file in m_SelectRealIndex; -2 in the fields below means no slot, and
    /// RefreshPerFile2 ignores any negative index.
    /// </summary>
    private const int m_DefineAutoWrapIndex = -1;
    private UISaveLoad m_UISaveLoad;
    /// <summary>
    /// Save or Load mode. It decides which handlers UISaveLoadAddCallBack binds and
    /// UISaveLoadRemoveCallBack unbinds, so it must be set before begin and left unchanged until
    /// end; otherwise the removal would target handlers that were never added.
    /// </summary>
    private SLState m_State;
    /// <summary>
    /// True while the auto-save entry is selected. UpdateUI and UpdateSystemChoose then show the
    /// auto file's details, and a second tap on the Continue button loads it.
    /// </summary>
    private bool m_AutoChoosed;

    /// <summary>
    /// Row remembered by SaveUpdateInfo so that UpdateUI can redraw it through RefreshPerFile2;
    /// FinishUpdateInfo sets the indices back to -2 after a slot save.
    /// </summary>
    private GameObject m_UpdateGO;
    private int m_SelectRealIndex = (-2);
    private int m_UpdateWrapIndex = (-2);
    private int m_UpdateRealIndex = (-2);
    public SaveLoadState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    /// <summary>
    /// Path of the slot in m_SelectRealIndex, computed on every access so it follows selection
    /// changes.
    /// </summary>
    private string getFileName { get { return gameApplication.m_SaveloadSystem.GetSaveFileName(m_SelectRealIndex); } }
    private string getAutoName { get { return gameApplication.m_SaveloadSystem.GetAutoSaveFileName(); } }

    public override void begin()
    {
        Debugger.Log("SaveLoadState begin");
        base.begin();
        m_UISaveLoad = gameApplication.guiManager.AddGUI<UISaveLoad>(typeof(UISaveLoad).Name, 0, true);
        gameApplication.guiManager.Initialize();
        // Each time the wrapped list fills or recycles a row, it calls RefreshPerFile with that
        // row's object and indices.
        m_UISaveLoad.WCEXButtonList.onInitializeItem = new UIWrapContent.OnInitializeItem(this.RefreshPerFile);
        m_AutoChoosed = false;

        UISaveLoadAddCallBack();
        m_UISaveLoad.ShowNow();

        // The list opens on the slot from GetSaveNewSlot. If that slot already has a file,
        // UpdateSystemChoose selects it and scrolls it to the top; otherwise UpdateUI(true) draws
        // with the current selection and resets the list position.
        int FirstChoosedRealIndex = gameApplication.m_SaveloadSystem.GetSaveNewSlot();
        string filename = gameApplication.m_SaveloadSystem.GetSaveFileName(FirstChoosedRealIndex);
        if (File.Exists(filename))
        {
            UpdateSystemChoose(FirstChoosedRealIndex);
        }
        else
        {
            UpdateUI(true);
        }
    }

    public override void end()
    {
        // Handlers are detached before the GUI is deleted, while the button objects they hang on
        // still exist.
        UISaveLoadRemoveCallBack();

        gameApplication.guiManager.DeleteGUI(typeof(UISaveLoad).Name);

        Debugger.Log("SaveLoadState End");
    }

    /// <summary>
    /// While another state is pushed on top, such as the OK/Cancel box from OnClickButtonSave, this
    /// screen's handlers are detached so its buttons ignore clicks; resume binds them again.
    /// </summary>
    public override void suspend()
    {
        base.suspend();
        UISaveLoadRemoveCallBack();
    }

    public override void resume()
    {
        base.resume();
        UISaveLoadAddCallBack();
    }

    public override void update()
    {
        base.update();
    }

    public void SetState(SLState value)
    {
        m_State = value;
    }

    /// <summary>
    /// Writes the game to the selected slot and redraws the screen, including the row remembered by
    /// SaveUpdateInfo. It then clears that row so later UpdateUI calls skip it. It runs directly
    /// for an empty slot, or from the box's OK button when a file is being overwritten.
    /// </summary>
    private void SaveFile()
    {
        Debugger.Log("SaveFile [" + getFileName + "]");
        gameApplication.m_SaveloadSystem.Save(getFileName);
        UpdateUI(false);

        FinishUpdateInfo();
    }

    /// <summary>
    /// Same as SaveFile but for the auto-save path; it leaves the remembered row as it is.
    /// </summary>
    private void SaveAutoFile()
    {
        string AutoName = getAutoName;
        Debugger.Log("SaveFile [" + AutoName + "]");
        gameApplication.m_SaveloadSystem.Save(AutoName);
        UpdateUI(false);
    }

    private void OnClickButtonClose(GameObject go)
    {
        gameApplication.PopState();
    }

    /// <summary>
    /// Leaves only when the base class's isPlaying flag is set; otherwise this close event is
    /// ignored.
    /// </summary>
    private void OnClickRightClose()
    {
        if (isPlaying)
            gameApplication.PopState();
    }

    private void OnClickButtonUpArrow(GameObject go)
    {
    }

    private void OnClickButtonDownArrow(GameObject go)
    {
    }

    /// <summary>
    /// A selection of -1 targets the auto-save file, and any other value targets the slot path. A
    /// missing file is written at once. An existing one is overwritten only after confirmation
    /// through OKCancelBoxState, which is configured and then pushed, suspending this state.
    /// </summary>
    private void OnClickButtonSave(GameObject go)
    {
        OKCancelBoxState boxState = gameApplication.gameStateService.getState(typeof(OKCancelBoxState).Name) as OKCancelBoxState;
        string filename = string.Empty;
        bool isAutoSave = (m_SelectRealIndex == m_DefineAutoWrapIndex);
        if (isAutoSave)
        {
            filename = getAutoName;
        }
        else
        {
            filename = getFileName;
        }
        if (!File.Exists(filename))
        {
            if (isAutoSave)
            {
                SaveAutoFile();
            }
            else
            {
                SaveFile();
            }
        }
        else
        {
            boxState.SetBoxType(BoxStyle.OK_Cancel);
            boxState.SetDisplayMsg(GameDataDB.GetString(6252));
            boxState.SetButtonOK(GameDataDB.GetString(6057));
            boxState.SetButtonCancel(GameDataDB.GetString(6060));
            // The box state is looked up, not created, so OK handlers from earlier uses could
            // still be attached; clearing first leaves only this save's handler.
            boxState.ClearCallBack();
            if (isAutoSave)
            {
                boxState.ClickButtonOK += new OKCancelBoxState.OKCancelCallBack(SaveAutoFile);
            }
            else
            {
                boxState.ClickButtonOK += new OKCancelBoxState.OKCancelCallBack(SaveFile);
            }

            gameApplication.PushState(typeof(OKCancelBoxState).Name);
        }
    }

    /// <summary>
    /// Slot selections (0 and up) and the auto-save (-1) map to a path. Any other value leaves the
    /// name empty, for which File.Exists returns false, so nothing loads. Once a load starts, the
    /// handlers are removed so further clicks cannot start another.
    /// </summary>
    private void OnClickButtonLoad(GameObject go)
    {
        string filename = string.Empty;
        if (m_SelectRealIndex >= 0)
        {
            filename = getFileName;
        }
        else if (m_SelectRealIndex == m_DefineAutoWrapIndex)
        {
            filename = getAutoName;
        }

        if (File.Exists(filename))
        {
            gameApplication.m_SaveloadSystem.Load(filename);

            UISaveLoadRemoveCallBack();
        }
    }

    /// <summary>
    /// userData packs list position and slot as position * 10000 + slot (see RefreshPerFile2): for
    /// 30017, the division gives row 3 and the remainder gives slot 17. The row is remembered first
    /// so the following redraw updates it. Tapping the already selected slot saves; tapping another
    /// slot only selects it and moves the highlight.
    /// </summary>
    private void OnClickButtonFileSave(GameObject go)
    {
        UIButton btn = go.GetComponentInChildren<UIButton>();
        int iIndex = (int)btn.userData;
        int transformWrapIndex = (iIndex / 10000);
        int transformRealIndex = (iIndex % 10000);
        SaveUpdateInfo(go, transformWrapIndex, transformRealIndex);
        
        if (m_SelectRealIndex == transformRealIndex)
        {
            OnClickButtonSave(btn.gameObject);
        }
        else
        {
            m_SelectRealIndex = transformRealIndex;
            UpdateUI(false);
            CheckOutBtnEffect(m_SelectRealIndex);
        }
    }

    /// <summary>
    /// The Continue button has no slot, so all three indices become -2; other buttons have their
    /// userData split as in OnClickButtonFileSave. Choosing here clears m_AutoChoosed, so the
    /// details show the slot file and the auto entry needs two taps again. A second tap on the
    /// selected slot loads it.
    /// </summary>
    private void OnClickButtonFileLoad(GameObject go)
    {
        Debugger.LogWarning("OnClickButtonFileLoad!!");
        bool isContinue = (go== m_UISaveLoad.ButtonContinue.gameObject);
        UIButton btn = go.GetComponentInChildren<UIButton>();
        int iIndex = (isContinue) ? (-2) : (int)btn.userData;
        int transformWrapIndex = (isContinue) ? (-2) : (iIndex / 10000);
        int transformRealIndex = (isContinue) ? (-2) : (iIndex % 10000);
        m_AutoChoosed = false;

        if (m_SelectRealIndex == transformRealIndex)
        {
            OnClickButtonLoad(btn.gameObject);
        }
        else
        {
            m_SelectRealIndex = transformRealIndex;
            UpdateUI(false);
            CheckOutBtnEffect(m_SelectRealIndex);
        }
    }

    /// <summary>
    /// The first tap selects the auto-save (-1) and shows its details. The next tap, while
    /// m_AutoChoosed is still true, loads it.
    /// </summary>
    private void OnClickButtonAutoLoad(GameObject go)
    {
        Debugger.LogWarning("OnClickButtonAutoLoad!!");
        UIButton btn = go.GetComponentInChildren<UIButton>();

        if (!m_AutoChoosed)
        {
            m_AutoChoosed = true;
            m_SelectRealIndex = m_DefineAutoWrapIndex;
            UpdateUI(false);
            CheckOutBtnEffect(m_SelectRealIndex);
        }
        else
        {
            OnClickButtonLoad(btn.gameObject);
        }
    }

    /// <summary>
    /// Full redraw: titles and cleared details, then the auto entry info, then the details of the
    /// auto file or selected slot, then the row remembered by SaveUpdateInfo (skipped while its
    /// indices are -2). With bResetBtnsList, the list also returns to its start position.
    /// </summary>
    private void UpdateUI(bool bResetBtnsList)
    {
        DefaultUpdateUI();
        m_UISaveLoad.UpdateAutoInfo(m_State == SLState.Load);
        // File Data
        string tmpFileName = (m_AutoChoosed) ? getAutoName : getFileName;
        UpdateFileInfo(tmpFileName);
        RefreshPerFile2(m_UpdateGO, m_UpdateWrapIndex, m_UpdateRealIndex);
        if (bResetBtnsList)
            m_UISaveLoad.WCEXButtonList.ResetChildPosition();
    }

    /// <summary>
    /// Like UpdateUI but without the remembered row: it selects iChooseRealIndex, draws its details
    /// and scrolls that slot to the top of the list.
    /// </summary>
    private void UpdateSystemChoose(int iChooseRealIndex)
    {
        m_SelectRealIndex = iChooseRealIndex;
        DefaultUpdateUI();
        m_UISaveLoad.UpdateAutoInfo(m_State == SLState.Load);
        // File Data
        string tmpFileName = (m_AutoChoosed) ? getAutoName : getFileName;
        UpdateFileInfo(tmpFileName);
        m_UISaveLoad.WCEXButtonList.ResetItemToTop(iChooseRealIndex);
        // set item top then effect
        m_UISaveLoad.WCEXButtonList.onResetItemToTopFinished = new UIWrapContentEX.OnResetItemToTopFinished(CheckOutBtnEffect);
    }

    /// <summary>
    /// Titles depend on m_State; a value other than Save or Load leaves them unchanged. Ending with
    /// ClearFileInfo means that when UpdateFileInfo returns early, the detail panel stays blank
    /// rather than showing the previous file.
    /// </summary>
    private void DefaultUpdateUI()
    {
        switch (m_State)
        {
            case SLState.Save:
                m_UISaveLoad.LabelTitle.text = GameDataDB.GetString(6255);
                m_UISaveLoad.LabelInfoTitle.text = GameDataDB.GetString(6256);
                m_UISaveLoad.LabelButtonSave.text = GameDataDB.GetString(6257);
                break;
            case SLState.Load:
                m_UISaveLoad.LabelTitle.text = GameDataDB.GetString(6258);
                m_UISaveLoad.LabelInfoTitle.text = GameDataDB.GetString(6259);
                m_UISaveLoad.LabelButtonSave.text = GameDataDB.GetString(6260);
                break;
        }
        m_UISaveLoad.LabelListTitle.text = GameDataDB.GetString(6261);
        m_UISaveLoad.LabelSaveTimeTitle.text = GameDataDB.GetString(6262);
        m_UISaveLoad.LabelLocationTitle.text = GameDataDB.GetString(6263);
        m_UISaveLoad.LabelPlayTimeTitle.text = GameDataDB.GetString(6264);
        ClearFileInfo();
    }

    private void ClearFileInfo()
    {
        Utility.ChangeAtlasSprite(m_UISaveLoad.SpriteFilePic, string.Empty, string.Empty);
        m_UISaveLoad.LabelChapter.text = string.Empty;
        m_UISaveLoad.LabelQuestName.text = string.Empty;
        m_UISaveLoad.LabelSaveTimeValue.text = string.Empty;
        m_UISaveLoad.LabelLocationValue.text = string.Empty;
        m_UISaveLoad.LabelPlayTimeValue.text = string.Empty;
    }

    /// <summary>
    /// RefreshSaveLoadBtn runs before the early returns, so the action button matches the file even
    /// when no details are shown. Each database lookup that returns null simply leaves its label
    /// blank.
    /// </summary>
    private void UpdateFileInfo(string fileName)
    {
        RefreshSaveLoadBtn(fileName);
        if (string.IsNullOrEmpty(fileName))
            return;
        if (!File.Exists(fileName))
            return;

        SaveHeader header = gameApplication.m_SaveloadSystem.LoadHeader(fileName);

        if (header == null)
        {
            Debugger.LogError("Save [" + fileName + "] Header error");
            return;
        }

        QuestDBF questDBF = GameDataDB.QuestDB.GetData(header.m_QuestGUID);
        if (questDBF != null)
        {
            StringTableDBF stringTableDBF = GameDataDB.StringTableDB.GetData(questDBF.QuestNameID);
            if (stringTableDBF != null)
                m_UISaveLoad.LabelQuestName.text = stringTableDBF.Data;
        }
        if (questDBF != null)
        {
            TextureManagerDBF stageSelectDBF = GameDataDB.TextureManagerDB.GetData(questDBF.SchedulePicture);
            if (stageSelectDBF != null)
                Utility.ChangeAtlasSprite(m_UISaveLoad.SpriteFilePic, stageSelectDBF.AtlasName, stageSelectDBF.TextureName);
        }
        // m_Chapter is read as 1-based (chapter 1 uses element 0), and m_ChapterPart as 0-based.
        m_UISaveLoad.LabelChapter.text = m_UISaveLoad.strChapter[header.m_Chapter-1] + m_UISaveLoad.strChapterPart[header.m_ChapterPart];
        // Year, month and day are joined with slashes, without zero padding.
        m_UISaveLoad.LabelSaveTimeValue.text = header.m_SaveTime.m_Year.ToString() + "/" + header.m_SaveTime.m_Month.ToString() + "/" + header.m_SaveTime.m_Day.ToString();
        // A positive m_RoundID shows the stage name followed by the round number between two table
        // strings; otherwise the location is the zone name.
        if (header.m_RoundID > 0)
        {
            string strStageName = string.Empty;
            string strRound = string.Empty;
            StageDBF stageDBF = GameDataDB.StageDB.GetData(header.m_StageID);
            if (stageDBF != null)
            {
                strStageName = GameDataDB.StringTableDB.GetData(stageDBF.StageName).Data;
            }
            strRound = string.Format("{0}{1}{2}", GameDataDB.GetString(6265), header.m_RoundID, GameDataDB.GetString(6266));
            m_UISaveLoad.LabelLocationValue.text = string.Format("{0} {1}", strStageName, strRound);
        }
        else
        {
            ZoneDBF zoneDBF = GameDataDB.ZoneDB.GetData(header.m_ZoneGUID);
            if (zoneDBF != null)
            {
                StringTableDBF stringTableDBF = GameDataDB.StringTableDB.GetData(zoneDBF.ZoneName);
                if (stringTableDBF != null)
                    m_UISaveLoad.LabelLocationValue.text = stringTableDBF.Data;
            }
        }
        // Play time in seconds is split into hours, minutes and seconds without padding: 3725
        // gives 1, 2 and 5, shown as 1:2:5.
        int iHour = (int)header.m_PlayTimes / 3600;
        int iMin = (int)(header.m_PlayTimes % 3600) / 60;
        int iSec = (int)(header.m_PlayTimes % 3600) % 60;
        m_UISaveLoad.LabelPlayTimeValue.text = iHour.ToString() + ":" + iMin.ToString() + ":" + iSec.ToString();  
    }

    /// <summary>
    /// The button starts hidden. Save mode always shows it; Load mode shows it only when the file
    /// exists, so an empty name or an empty slot keeps it hidden.
    /// </summary>
    private void RefreshSaveLoadBtn(string name)
    {
        m_UISaveLoad.ButtonSave.gameObject.SetActive(false);
        switch (m_State)
        {
            case SLState.Save:
                break;
            case SLState.Load:
                if (!File.Exists(name))
                    return;
                break;
        }

        m_UISaveLoad.ButtonSave.gameObject.SetActive(true);
    }

    /// <summary>
    /// Maps the wrapped list's index onto 0..119. Negative values use their magnitude, so -5 gives
    /// 5. Non-negative values are counted back from 120: 0 stays 0, 5 gives 115 and 121 gives 119.
    /// </summary>
    private int getRealIndex(int ri)
    {
        int real;
        if (ri < 0)
        {
            real = Mathf.Abs(ri);
            real = real % 120;
        }
        else
        {
            real = ri % 120;
            real = (120 - real);
            real = real % 120;
        }
        return real;
    }

    /// <summary>
    /// Callback for the wrapped list. The row position is made non-negative and the index is mapped
    /// by getRealIndex before drawing, so RefreshPerFile2's negative checks never reject these
    /// calls.
    /// </summary>
    private void RefreshPerFile(GameObject btnGO, int wrapIndex, int realIndex)
    {
        wrapIndex = Mathf.Abs(wrapIndex);
        realIndex = getRealIndex(realIndex);
        RefreshPerFile2(btnGO, wrapIndex, realIndex);
    }

    /// <summary>
    /// Draws one row, and does nothing if either index is negative, such as the -2 reset value. The
    /// slot number is shown 1-based, and userData packs row and slot as row * 10000 + slot; row 3
    /// and slot 17 give 30017.
    /// </summary>
    private void RefreshPerFile2(GameObject btnGO, int transformWrapIndex, int transformRealIndex)
    {
        Debugger.LogWarning("RefreshFileList2 transformWrapIndex:" + transformWrapIndex.ToString() + " transformRealIndex:" + transformRealIndex.ToString());
        if (transformWrapIndex < 0)
            return;
        if (transformRealIndex < 0)
            return;

        string filename = gameApplication.m_SaveloadSystem.GetSaveFileName(transformRealIndex);
        m_UISaveLoad.ButtonsList[transformWrapIndex].gameObject.SetActive(true);
        m_UISaveLoad.ButtonsList[transformWrapIndex].FileNumber.text = (transformRealIndex + 1).ToString();
        m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.userData = (transformWrapIndex * 10000 + transformRealIndex);
        // An empty slot gets a blank name and its own sprite set. In Load mode all four states use
        // one sprite, so an empty row looks the same whether hovered or pressed.
        if (!File.Exists(filename))
        {
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.normalSprite = GameDataDB.GetString(6267);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.hoverSprite = GameDataDB.GetString(6268);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.pressedSprite = GameDataDB.GetString(6269);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.disabledSprite = GameDataDB.GetString(6270);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileName.text = string.Empty;
            switch (m_State)
            {
                case SLState.Save:
                    break;
                case SLState.Load:
                    m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.normalSprite = GameDataDB.GetString(6270);
                    m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.hoverSprite = GameDataDB.GetString(6270);
                    m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.pressedSprite = GameDataDB.GetString(6270);
                    m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.disabledSprite = GameDataDB.GetString(6270);
                    break;
            }
        }
        else
        {
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.normalSprite = GameDataDB.GetString(6271);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.hoverSprite = GameDataDB.GetString(6272);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.pressedSprite = GameDataDB.GetString(6273);
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton.disabledSprite = GameDataDB.GetString(6274);
            SaveHeader header = gameApplication.m_SaveloadSystem.LoadHeader(filename);

            // An unreadable header stops here, so the row keeps its used-slot sprites without a
            // name and its highlight is not updated.
            if (header == null)
            {
                Debugger.LogError("Save " + (transformRealIndex + 1).ToString() + " Header error");
                return;
            }
            m_UISaveLoad.ButtonsList[transformWrapIndex].FileName.text = m_UISaveLoad.strChapter[header.m_Chapter-1] + m_UISaveLoad.strChapterPart[header.m_ChapterPart];                
        }
        // The wrapped list passes the row's object; redraws from UpdateUI may pass null, and then
        // the list entry's own button is used. The highlight is set without tweening to match the
        // current selection.
        UIButton effectButton = (btnGO == null) ? m_UISaveLoad.ButtonsList[transformWrapIndex].FileButton : btnGO.GetComponent<UIButton>();
        processBtnEffect(effectButton, m_SelectRealIndex, false);   
    }

    private void SaveUpdateInfo(GameObject go, int wrapIndex, int realIndex)
    {
        m_UpdateGO = go;
        m_UpdateWrapIndex = wrapIndex;
        m_UpdateRealIndex = realIndex;
    }

    private void FinishUpdateInfo()
    {
        m_UpdateGO = null;
        m_UpdateWrapIndex = (-2);
        m_UpdateRealIndex = (-2);
    }

    /// <summary>
    /// Public because UIWrapContentEX calls it once ResetItemToTop finishes. It moves every row's
    /// button into or out of the highlighted position for chooseIndex.
    /// </summary>
    public void CheckOutBtnEffect(int chooseIndex)
    {
        for (int idx = 0; idx < m_UISaveLoad.ButtonsList.Length; ++idx)
        {
            UIButton tmpBtn = m_UISaveLoad.ButtonsList[idx].FileButton;
            processBtnEffect(tmpBtn, chooseIndex, false);
        }
    }

    /// <summary>
    /// A button whose slot (the userData remainder) equals iChooseIndex is shifted by effectMove if
    /// it still sits at fBtnOrgX; any other button away from fBtnOrgX is shifted back. Only x is
    /// compared, and exactly, so repeated calls leave an already moved button alone. With bTween,
    /// the move eases over effectDuration instead of jumping.
    /// </summary>
    private void processBtnEffect(UIButton btn, int iChooseIndex, bool bTween)
    {
        if ((int)btn.userData % 10000 == iChooseIndex)
        {
            if (btn.transform.localPosition.x == m_UISaveLoad.fBtnOrgX)
            {
                Vector3 btnOrgPos = btn.transform.localPosition;
                Vector3 btnTargetPos = btnOrgPos + m_UISaveLoad.effectMove;
                if (bTween)
                    TweenPosition.Begin(btn.gameObject, m_UISaveLoad.effectDuration, btnTargetPos).method = UITweener.Method.EaseInOut;
                else
                    btn.transform.localPosition = btnTargetPos;
            }
        }
        else
        {
            if (btn.transform.localPosition.x != m_UISaveLoad.fBtnOrgX)
            {
                Vector3 btnOrgPos = btn.transform.localPosition;
                Vector3 btnTargetPos = btnOrgPos - m_UISaveLoad.effectMove;
                if (bTween)
                    TweenPosition.Begin(btn.gameObject, m_UISaveLoad.effectDuration, btnTargetPos).method = UITweener.Method.EaseInOut;
                else
                    btn.transform.localPosition = btnTargetPos;
            }
        }
    }

    /// <summary>
    /// Close, right-close and arrow handlers are bound in both modes. The action button, the
    /// Continue button and every row button get save or load handlers depending on m_State. begin
    /// and resume call this; end, suspend and OnClickButtonLoad call the mirror method below.
    /// </summary>
    private void UISaveLoadAddCallBack()
    {
        UIEventListener.Get(m_UISaveLoad.ButtonClose.gameObject).onClick += OnClickButtonClose;
        m_UISaveLoad.onCloseButtonClick += this.OnClickRightClose;
        UIEventListener.Get(m_UISaveLoad.ButtonUpArrow.gameObject).onClick += OnClickButtonUpArrow;
        UIEventListener.Get(m_UISaveLoad.ButtonDownArrow.gameObject).onClick += OnClickButtonDownArrow;
        switch (m_State)
        {
            case SLState.Save:
                UIEventListener.Get(m_UISaveLoad.ButtonSave.gameObject).onClick += OnClickButtonSave;
                UIEventListener.Get(m_UISaveLoad.ButtonContinue.gameObject).onClick += OnClickButtonFileSave;
                for (int idx = 0; idx < m_UISaveLoad.ButtonsList.Length; idx++)
                {
                    UIEventListener.Get(m_UISaveLoad.ButtonsList[idx].FileButton.gameObject).onClick += OnClickButtonFileSave;
                }
                break;
            case SLState.Load:
                UIEventListener.Get(m_UISaveLoad.ButtonSave.gameObject).onClick += OnClickButtonLoad;
                UIEventListener.Get(m_UISaveLoad.ButtonContinue.gameObject).onClick += OnClickButtonAutoLoad;
                for (int idx = 0; idx < m_UISaveLoad.ButtonsList.Length; idx++)
                {
                    UIEventListener.Get(m_UISaveLoad.ButtonsList[idx].FileButton.gameObject).onClick += OnClickButtonFileLoad;
                }
                break;
        }
    }

    /// <summary>
    /// Must see the same m_State as the matching add, since it unbinds only that mode's handlers.
    /// </summary>
    private void UISaveLoadRemoveCallBack()
    {
        UIEventListener.Get(m_UISaveLoad.ButtonClose.gameObject).onClick -= OnClickButtonClose;
        m_UISaveLoad.onCloseButtonClick -= this.OnClickRightClose;
        UIEventListener.Get(m_UISaveLoad.ButtonUpArrow.gameObject).onClick -= OnClickButtonUpArrow;
        UIEventListener.Get(m_UISaveLoad.ButtonDownArrow.gameObject).onClick -= OnClickButtonDownArrow;
        switch (m_State)
        {
            case SLState.Save:
                UIEventListener.Get(m_UISaveLoad.ButtonSave.gameObject).onClick -= OnClickButtonSave;
                UIEventListener.Get(m_UISaveLoad.ButtonContinue.gameObject).onClick -= OnClickButtonFileSave;
                for (int idx = 0; idx < m_UISaveLoad.ButtonsList.Length; idx++)
                {
                    UIEventListener.Get(m_UISaveLoad.ButtonsList[idx].FileButton.gameObject).onClick -= OnClickButtonFileSave;
                }
                break;
            case SLState.Load:
                UIEventListener.Get(m_UISaveLoad.ButtonSave.gameObject).onClick -= OnClickButtonLoad;
                UIEventListener.Get(m_UISaveLoad.ButtonContinue.gameObject).onClick -= OnClickButtonAutoLoad;
                for (int idx = 0; idx < m_UISaveLoad.ButtonsList.Length; idx++)
                {
                    UIEventListener.Get(m_UISaveLoad.ButtonsList[idx].FileButton.gameObject).onClick -= OnClickButtonFileLoad;
                }
                break;
        }
    }
    
}
