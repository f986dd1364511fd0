/*
 * Shows the army trees of one selected role as pages of army slots. SetSelectRole stores the role,
 * then GetArmyList loads one tree per page into armyTreeList and caches the player's army set in
 * myArmys. The page, label and unlock methods all read these two, so GetArmyList must run after
 * each role change and before them. Selecting a page (SetPageMark, SetPageBySelectRole or
 * SetSelectArmyTree) redraws the slots through SetArmyTreeIcon, which ends with SetBtnStateMark.
 * Slot index i of a tree's Armys array matches index i of every per-slot list, such as
 * ArmyButtons, SpriteLock and SpriteCanLearns.
 */
using UnityEngine;
using System.Collections.Generic;

// 兵種樹的UI
public class UIArmyTree : NGUIChildGUI {

	private const string GUI_SMARTOBJECT_NAME = "UIArmyTree";

	/// <summary>
	/// 頁數勾選
	/// </summary>
	public List<UIButton> PageButtons;

    /// <summary>
    /// 頁數Label
    /// </summary>
    public List<UILabel> PageLabels;

	/// <summary>
	/// 頁數勾選圖
	/// </summary>
	public List<UISprite> PageCheckMarks;

	/// <summary>
	/// 可以切換的Btn
	/// </summary>
	public List<UIButton> ArmyButtons;

    /// <summary>
    /// 當前使用的職業標記
    /// </summary>
    public List<UISprite> SpriteUseMarks;

	/// <summary>
	/// 職業頭像
	/// </summary>
	public List<UISprite> SpriteArmyIcon;

	/// <summary>
	/// 兵種名稱文字
	/// </summary>
	public List<UILabel> LabelSpriteArmyNames;

    /// <summary>
    /// 兵種鎖
    /// </summary>
    public List<UISprite> SpriteLock;

    /// <summary>
    /// 兵種階級
    /// </summary>
    public List<UISprite> SpriteJobRanks;

    /// <summary>
    /// 可轉職
    /// </summary>
    public List<UISprite> SpriteCanChanges;

    /// <summary>
    /// 可進階
    /// </summary>
    public List<UISprite> SpriteCanLearns;

    /// <summary>
    /// 禁止使用標記
    /// </summary>
    public List<UISprite> SpriteNoUse;

    /// <summary>
    /// 職業圖標背景左Sprites
    /// </summary>
    public UISprite[] SpriteLeftBG;
    /// <summary>
    /// 職業圖標背景右Sprites
    /// </summary>
    public UISprite[] SpriteRightBG;

	#region Private 變數
	//角色職業樹
	private RoleIcon selectRole;
	/// <summary>
	/// Current page index. Only SetPageMark writes it; RefreshPageMark, GetArmyIDByBtnIndex and
	/// GetSelectPage read it.
	/// </summary>
	private int selectPage;
	
	//當前角色職業樹可以選擇的職業
	private List<int> displayArmys = new List<int>();
	
	//顏色定義
	private Color lockColor = new Color(0.0f/255.0f, 0.0f, 0.0f/255.0f, 1.0f);
	/// <summary>
	/// Tints for unlocked slots: hover and pressed are darker warm tones and normal is white, which
	/// leaves the sprite unchanged. Locked slots get lockColor (opaque black) for all three states.
	/// </summary>
	private Color hoverColor = new Color(225f/255f, 200f/255f, 150f/255f, 1.0f);
	private Color pressedColor = new Color(183f/255f, 163f/255f, 123f/255f, 1.0f);
	private Color normalColor = new Color(255f/255f, 255f/255f, 255f/255f, 1.0f);

    /// <summary>
    /// One tree per page, in page order, rebuilt by GetArmyList. Every page lookup indexes it
    /// directly, so it must hold MAX_ARMYTREE_TYPE entries before any page method runs.
    /// </summary>
    private List<ArmyTreeDBF> armyTreeList = new List<ArmyTreeDBF>();
    /// <summary>
    /// Armies in the player's game data. IDs outside this set are drawn locked and get
    /// Error_NotUnlock in CheckUnlockRules.
    /// </summary>
    private HashSet<int> myArmys = new HashSet<int>();
	#endregion

	#region 建構子
	private UIArmyTree() : base(GUI_SMARTOBJECT_NAME)
	{
	}

    /// <summary>
    /// Element 0 takes the given value and every other element takes the opposite of element 0's
    /// new active state. So true shows element 0 and hides the rest, and false does the reverse.
    /// </summary>
    private bool setSpriteLeftActive
    {
        set
        {
            for (int i = 0; i < SpriteLeftBG.Length; i++)
            {
                if (i == 0)
                {
                    SpriteLeftBG[i].gameObject.SetActive(value);
                }
                else
                {
                    SpriteLeftBG[i].gameObject.SetActive(!SpriteLeftBG[0].gameObject.activeSelf);
                }
            }
        }
    }

    /// <summary>
    /// Same rule as setSpriteLeftActive, applied to the right-hand backgrounds.
    /// </summary>
    private bool setSpriteRightActive
    {
        set
        {
            for (int i = 0; i < SpriteRightBG.Length; i++)
            {
                if (i == 0)
                {
                    SpriteRightBG[i].gameObject.SetActive(value);
                }
                else
                {
                    SpriteRightBG[i].gameObject.SetActive(!SpriteRightBG[0].gameObject.activeSelf);
                }
            }
        }
    }
    #endregion

    #region Method
    public static string GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }

    /// <summary>
    /// Stores each button's list position in userData so a click handler can recover the page or
    /// slot index. GetArmyIDByBtnIndex takes that slot index.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < PageButtons.Count; i++)
        {
            PageButtons[i].userData = i;
        }

        for (int j = 0; j < ArmyButtons.Count; j++)
        {
            ArmyButtons[j].userData = j;
        }       
    }

	//取得對應角色的兵種法則
	public void SetSelectRole(RoleIcon role)
	{
		// Only keeps the reference. The trees and myArmys still belong to the previous role until
		// GetArmyList runs.
		selectRole = role;
	}

	public RoleIcon GetSelectRole()
	{
		return selectRole;
	}

    public void GetArmyList()
    {
        // Cleared first so that repeated calls replace the trees instead of appending to them,
        // which would shift every page index.
        armyTreeList.Clear();
        RoleData roledata = selectRole.roledata;
        for (int i = 0; i < GameDefine.MAX_ARMYTREE_TYPE; i++)
        {
            armyTreeList.Add(roledata.getArmyTree(i));
        }      
        myArmys = EOA4Application.instance.m_GameDataSystem.GetMyArmys();
    }

    /// <summary>
    /// 重新整理Page的顯示
    /// </summary>
    public void RefreshPageLabel()
    {
        // For each page, the first number counts the tree's armies the role has unlocked and the
        // second counts those in myArmys. The two are counted independently; for example, a tree
        // of 3 armies with 1 unlocked and 2 in myArmys shows "1/2".
        int curArmyCount;
        int maxArmyCount;
        string pageLabel = string.Empty;
        RoleData role = selectRole.roledata;
        for (int page = 0; page < GameDefine.MAX_ARMYTREE_TYPE; page++)
        {
            curArmyCount = 0;
            maxArmyCount = 0;
            foreach (int armyID in armyTreeList[page].Armys)
            {
                if (role.unLockArmy.Contains(armyID))
                {
                    Debug.Log("unLockArmy" + armyID);
                    curArmyCount ++;
                }
                if (myArmys.Contains(armyID))
                {
                    maxArmyCount++;
                }
            }

            pageLabel = string.Format("{0}/{1}", curArmyCount, maxArmyCount);
            // PageLabels needs at least MAX_ARMYTREE_TYPE entries, one per page.
            PageLabels[page].text = pageLabel;
        }
    }

	/// <summary>
	/// 重新整理TreeMark顯示
	/// </summary>
	public void RefreshPageMark()
	{
		Debug.Log("UIARMYTREE RefreshPageMark()");
		// Unchecks every page toggle, then re-checks the stored page and redraws its slots.
		ClearPageMark();
		
		SetPageMark(selectPage);
	}

	/// <summary>
	/// 所有TreeMark按鈕勾選清除 
	/// </summary>
	public void ClearPageMark()
	{
		// Loops MAX_ARMYTREE_TYPE times rather than PageButtons.Count, so each of the first
		// MAX_ARMYTREE_TYPE buttons must carry a UIToggle.
		for(int i=0;i<GameDefine.MAX_ARMYTREE_TYPE;i++)
		{	
			UIToggle checkpointMark = PageButtons[i].gameObject.GetComponent<UIToggle>();
			checkpointMark.value = false;
		}
	}

	/// <summary>
	/// set封印樹的頁數
	/// </summary>
	/// <param name="val">value.</param>
	public void SetPageMark(int val)
	{
		// The page is stored before the redraw because RefreshPageMark and GetArmyIDByBtnIndex
		// read selectPage later. val is not range-checked here, so an out-of-range page fails at
		// the PageButtons lookup.
		selectPage = val;
		
		Debug.Log("SetPage "+selectPage);
		UIToggle checkpointMark = PageButtons[selectPage].gameObject.GetComponent<UIToggle>();
		checkpointMark.value = true;
		
		//重新整理兵種樹
		SetArmyTreeIcon(selectPage);
	}

	// 重設封印樹的所有按鈕狀態
	void RefreshArmyTreeIcon()
	{
		// Puts every slot back to a blank locked look: transparent use mark, black tints, sprite
		// set through "-1", and the lock, the no-use mark and the name cleared. The button ends
		// inactive, and SetArmyTreeIcon reactivates only the slots that hold an army.
		for (int i = 0; i < ArmyButtons.Count; i++) 
		{
			ArmyButtons[i].gameObject.SetActive(true);
			SpriteUseMarks[i].alpha = 0.0f;
			ArmyButtons[i].hover = lockColor;
			ArmyButtons[i].pressed = lockColor;
			ArmyButtons[i].defaultColor = lockColor;
			Utility.ChangeAtlasSprite(ArmyButtons[i].GetComponent<UISprite>(), "-1", "-1");

			SpriteLock[i].gameObject.SetActive(false);
			LabelSpriteArmyNames[i].text = "";
			ArmyButtons[i].gameObject.SetActive(false);
			SpriteNoUse[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws one page. It clears displayArmys, resets every slot, then fills each slot holding a
	/// nonzero army ID with its sprite from the role's army atlas, its rank star and its name.
	/// Armies in myArmys go into displayArmys; if they are also unlocked they get the normal tints,
	/// and the role's current army also gets the use mark. CheckUnChooseArmy adds the no-use mark.
	/// Armies outside myArmys get the lock icon and keep the black tint. Finally SetBtnStateMark
	/// sets the change and learn marks for the same page.
	/// </summary>
	public void SetArmyTreeIcon(int treePage)
	{
        Debug.Log("SetArmyTreeIcon");
        int armyID;
        RoleImageDBF roleImage;
        string armySetStr = string.Empty;
        string noInArmysStr = string.Empty;
        List<int> noInArmysList = new List<int>();
        displayArmys.Clear();
        RefreshArmyTreeIcon();

		roleImage = GameDataDB.RoleImageDB.GetData(selectRole.roledata.getRole().RoleImage);
        // Without the role image row no atlas is known, so the method stops. All slots stay
        // hidden, and the change and learn marks from the previous page are left as they were.
        if (roleImage == null)
        {
            Debug.LogError(string.Format("armyID {0}:imageDBF null", selectRole.roledata.roleGUID));
            return;
        }
        // Both backgrounds start with element 0 shown; the switch below may change that.
        setSpriteLeftActive = true;
        setSpriteRightActive = true;
        // Reads MAX_ARMYTREE_COUNT entries, so each tree's Armys array must be at least that long.
        // ID 0 marks an empty slot.
        for (int index = 0; index < GameDefine.MAX_ARMYTREE_COUNT; index++)
        {
            armyID = armyTreeList[treePage].Armys[index];
            if (armyID == 0)
                continue;
            // Slots 1 and 2 pick the backgrounds. An unlocked army in slot 1 sets left true and
            // right false; an unlocked army in slot 2 sets left false and right true. Slot 2 is
            // handled after slot 1, so it wins when both are unlocked.
            switch (index)
            {
                case 1:
                    if (selectRole.roledata.unLockArmy.Contains(armyID))
                    {
                        setSpriteLeftActive = true;
                        setSpriteRightActive = false;
                    }
                    break;
                case 2:
                    if (selectRole.roledata.unLockArmy.Contains(armyID))
                    {
                        setSpriteLeftActive = false;
                        setSpriteRightActive = true;
                    }
                    break;
            }


            ArmyButtons[index].gameObject.SetActive(true);

            UISprite armyButtonSprite = ArmyButtons[index].GetComponent<UISprite>();
            Utility.ChangeAtlasSprite(armyButtonSprite, roleImage.AtlasArmy, armyID.ToString());
            // normalSprite gets the same name so the button keeps the army sprite when it returns
            // to its normal state.
            ArmyButtons[index].normalSprite = armyID.ToString();

            ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(armyID);
            // TroopLv picks the star sprite; for example, TroopLv 3 gives "RankStar_3".
            string key = string.Format("RankStar_{0}", armyDBF.TroopLv);
            Utility.ChangeAtlasSprite(SpriteJobRanks[index], "Atlas_CjangeJob01", key);

            int abilityID = GameDataDB.ArmyDB.GetData(armyID).ArmyAbility;
            // The display name comes from the army's ability row, not from the army row itself.
            string armyName = GameDataDB.GetString(GameDataDB.ArmyAbilityDB.GetData(abilityID).ArmyName);
            LabelSpriteArmyNames[index].text = armyName;

            if (myArmys.Contains(armyID))
            {
                displayArmys.Add(armyID);
                if (selectRole.roledata.unLockArmy.Contains(armyID))//已解鎖
                {
                    ArmyButtons[index].hover = hoverColor;
                    ArmyButtons[index].pressed = pressedColor;
                    ArmyButtons[index].defaultColor = normalColor;

                    // Only the army the role currently uses gets the opaque use mark; the reset
                    // left all the others at alpha 0.
                    if (armyID == selectRole.roledata.armyGUID)	//當前使用的職業
                    {
                        string armyStr = string.Format("armyID is {0} armyGUID is {1} buttonIndex is {2}", armyID, selectRole.roledata.armyGUID, ArmyButtons[index].userData);
                        Debug.Log(armyStr);
                        SpriteUseMarks[index].alpha = 1.0f;
                    }
                }

                // Checked for every owned army, unlocked or not, so a locked owned army can also
                // be greyed.
                if (GetSelectRole().roledata.CheckUnChooseArmy(armyID))   //是否是置灰狀態
                {
                    SpriteNoUse[index].gameObject.SetActive(true);
                }
            }
            else
            {
                // Armies outside myArmys show the lock and keep the black tint from the reset.
                if (!myArmys.Contains(armyID))
                {
                    SpriteLock[index].gameObject.SetActive(true);
                }
                else
                {
                    noInArmysList.Add(armyID);
                    continue;
                }
            }
        }

        SetBtnStateMark(selectRole.roledata, treePage);
        
        Debug.Log("displayArmys count " + displayArmys.Count);
        foreach (int noInArmyID in noInArmysList)
        {
            noInArmysStr += noInArmyID;
            noInArmysStr += "  ";
        }
        armySetStr = string.Format("{0} don't in myArmys", noInArmysStr);
        Debug.Log(armySetStr);
	}

	/// <summary>
	/// Searches every page and slot for the role's current armyGUID and calls SetPageMark for each
	/// match, and each match redraws the slots. If the ID sits on several pages, the last match
	/// stays selected. With no match, log stays empty, the page is left unchanged and an error is
	/// logged.
	/// </summary>
	public void SetPageBySelectRole()
	{
        string log = string.Empty;      
        for (int page = 0; page < GameDefine.MAX_ARMYTREE_TYPE; page++)
        {
            for (int index = 0; index < GameDefine.MAX_ARMYTREE_COUNT; index++)
            {
                if (armyTreeList[page].Armys[index] == selectRole.roledata.armyGUID)
                {
                    SetPageMark(page);
                    log = string.Format("treePage {0}+ armyGUID {1}+selectRole.roledata {2}", page, selectRole.roledata.armyGUID, selectRole.roledata.roleGUID);
                    Debug.Log(log);
                } 
            }
        }
        if (log.Length == 0)
        {
            Debug.LogError("角色的兵種樹內沒有當前使用的職業");
        }
	}

    public int SetSelectArmyTree(int iSelect)
    {
        if (iSelect < 0 || iSelect >= GameDefine.MAX_ARMYTREE_TYPE)
        {
            Debug.Log("SetPageBySelectRole()->超出兵種種類範圍 iSelect="+iSelect);
            // Out-of-range input leaves the page unchanged and returns 0, the same value used for
            // an empty slot.
            return 0;
        }
        SetPageMark(iSelect);
        // Scans from the end for the last unlocked army. With Armys {10, 11, 12, 0} and unlocked
        // {10, 11}, index 3 (0) and index 2 (12) fail, so 11 is returned. With nothing unlocked
        // the loop ends at -1 and Armys[0] is returned.
        int lastArmyIndex = armyTreeList[iSelect].Armys.Length - 1;
        for ( ; lastArmyIndex >= 0; lastArmyIndex--)
        { 
            if (selectRole.roledata.unLockArmy.Contains(armyTreeList[iSelect].Armys[lastArmyIndex]))
            {
                break;
            }
        }
        if (lastArmyIndex >= 0)
        {
            return armyTreeList[iSelect].Armys[lastArmyIndex];
        }
        else
        {
            return armyTreeList[iSelect].Armys[0];
        }
    }

    public int GetArmyIDByBtnIndex(int index)
    {
        // Maps a slot index (the userData set in Start) to the army on the selected page; an empty
        // slot yields 0.
        return armyTreeList[selectPage].Armys[index];
    }

	public int GetSelectPage()
	{
		return selectPage;
	}
	
	#region 檢查可否可解鎖兵種
    /// <summary>
    /// 檢查是否已解鎖
    /// </summary>
    /// <param name="armyID">兵種ID</param>
    /// <param name="messageString">提示string</param>
    /// <returns>是否解鎖</returns>
    public ENUM_UnlockResult CheckUnlockRules(int armyID, out string messageString)
	{
        // Builds a message with one line per requirement: troop level, money, parent army and
        // presence in myArmys. The result starts at Success, and a flag is OR-ed in for each
        // failure. Each failing line wraps the requested value in strings 6175 and 6176. The
        // closing switch compares the whole result, so only a result equal to Error_Troop,
        // Error_Money or Error_Army gets its own text. Any other failure gets string 6172, and
        // success gets 6169.
        string messageStr = string.Empty;
		ENUM_UnlockResult finalResult = ENUM_UnlockResult.Success;

        ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(armyID);
        
        //需求物品
        messageStr += string.Format("{0}\n", GameDataDB.GetString(6173));
        messageStr += GameDataDB.GetString(6174);

        //需求等級
        int myTroop = EOA4Application.instance.m_GameDataSystem.GetTroop();
        TroopDBF troopDBF = GameDataDB.TroopDB.GetData(armyDBF.TroopLv);
        string requestTroopString = GameDataDB.GetString(troopDBF.TroopNameID);
        // A troop level equal to TroopLv passes; only a lower one fails.
        if (myTroop < armyDBF.TroopLv)
        {
            messageStr += string.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), requestTroopString, GameDataDB.GetString(6176));
            finalResult |= ENUM_UnlockResult.Error_Troop;
		}
        else
        {
            messageStr += string.Format("{0}\n", requestTroopString);
        }

        //需求金錢
        messageStr += GameDataDB.GetString(6177);
        // Money equal to CostMoney passes; only less money fails.
        if (EOA4Application.instance.m_GameDataSystem.GetMoney() < armyDBF.CostMoney)
        {
            messageStr += string.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), armyDBF.CostMoney, GameDataDB.GetString(6176));
            finalResult |= ENUM_UnlockResult.Error_Money;
		}
        else
        {
            messageStr += string.Format("{0}\n", armyDBF.CostMoney);
        }

        //需求父職業
        ArmyDBF needArmyDBF = GameDataDB.ArmyDB.GetData(armyDBF.NeedArmy);
        // When a parent row exists, the role must have unlocked that parent, and a message line
        // names it. Without one, CheckFatherArmy decides from the tree, and that failure sets the
        // flag without adding a message line.
        if (needArmyDBF != null)
        {
            ArmyAbilityDBF needArmyAbility = needArmyDBF.GetArmyAbilityDBF();
            messageStr += GameDataDB.GetString(6180);
            if (!selectRole.roledata.unLockArmy.Contains(needArmyDBF.GUID))
            {
                messageStr += string.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), GameDataDB.GetString(needArmyAbility.ArmyName), GameDataDB.GetString(6176));
                finalResult |= ENUM_UnlockResult.Error_Army;
            }
            else
            {
                messageStr += string.Format("{0}\n", GameDataDB.GetString(needArmyAbility.ArmyName));
            }        
        }
        // 策劃工具.xlsx中無父職業資料，需要通過兵種樹計算
        else if(!selectRole.roledata.CheckFatherArmy(armyID))
        {
            finalResult |= ENUM_UnlockResult.Error_Army;    
        }

        //需求主線解鎖
        if (!myArmys.Contains(armyID))
        {
            messageStr += string.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), GameDataDB.GetString(6178), GameDataDB.GetString(6176));
            finalResult |= ENUM_UnlockResult.Error_NotUnlock;
        }

        if (finalResult != ENUM_UnlockResult.Success)
        {
            switch (finalResult)
            {
                case ENUM_UnlockResult.Error_Troop:
                    messageStr += GameDataDB.GetString(6170);
                    break;
                case ENUM_UnlockResult.Error_Money:
                    messageStr += GameDataDB.GetString(6171);
                    break;
                case ENUM_UnlockResult.Error_Army:
                    messageStr += string.Format("{0}{1}{2}", GameDataDB.GetString(6175), GameDataDB.GetString(6181), GameDataDB.GetString(6176));
                    break;
                default:
                    messageStr += GameDataDB.GetString(6172);
                    break;
            }
        }
        else
        {
            messageStr += GameDataDB.GetString(6169);
        }

        messageString = messageStr;
		return finalResult;
	}
	#endregion

	#region //檢查兵種解鎖狀態
    /// <summary>
    /// 檢查該兵種是否在角色的兵種法則中
    /// </summary>
    /// <param name="armyID"></param>
    /// <returns></returns>
	public bool IsInMyArmys(int armyID)
	{
        if (myArmys.Contains(armyID))
        {
            return true;
        }
		return false;
	}

    /// <summary>
    /// 檢查兵種是否已解鎖
    /// </summary>
    /// <param name="armyID"></param>
    /// <returns></returns>
	public bool IsInUnlock(int armyID)
	{
        // Checks the selected role's unlocked list, unlike IsInMyArmys, which checks the player's
        // army set.
        if (selectRole.roledata.unLockArmy.Contains(armyID))
        {
            return true;
        }
		return false;
	}
	#endregion

	//職業區域標題
	public void SetTitle()
	{
        string title = string.Empty;
        // The title is the role name followed by string 6179. GetTitleStr builds the same text
        // without touching the label.
        title += GameDataDB.GetString(selectRole.roledata.getRole().RoleName);
        title += GameDataDB.GetString(6179);
        LabelTitle.text = title;
	}

    public string GetTitleStr()
    {
        string title = string.Empty;
        title += GameDataDB.GetString(selectRole.roledata.getRole().RoleName);
        title += GameDataDB.GetString(6179);
        return title;
    }

    //清空可轉職標記
    public void ClearSpriteCanChanges()
    {
        for (int index = 0; index < SpriteCanChanges.Count; index++)
        {
            SpriteCanChanges[index].gameObject.SetActive(false);
        }
    }

    //清空可進階標記
    public void ClearSpriteCanLearns()
    {
        for (int index = 0; index < SpriteCanLearns.Count; index++)
        {
            SpriteCanLearns[index].gameObject.SetActive(false);
        }
    }

    //檢查顯示所有的當前可轉職，可進階的職業
    public void SetBtnStateMark(RoleData role, int page)
    {
        #region 步驟一：隱藏所有商店上方標記物
        // Cleared first so that marks from a previously drawn page do not stay on the slots of
        // this one.
        ClearSpriteCanChanges();

        ClearSpriteCanLearns();
        #endregion

        #region 步驟二（轉職）：查詢並開啟當前可轉職的標記物
        string result;
        ENUM_UnlockResult unlockResult;
        int armyID;
        // Loops over the full Armys length, so SpriteCanChanges and SpriteCanLearns need at least
        // that many entries. IDs of 0 or below are empty slots.
        for (int index = 0; index < armyTreeList[page].Armys.Length; index++)
        {
            armyID = armyTreeList[page].Armys[index];
            if (armyID <= 0)
                continue;
            if (role.unLockArmy.Contains(armyID))//檢查解鎖 有解鎖
            {
                //檢查轉職
                if (role.CheckChildArmy(armyID))
                {
                    SpriteCanChanges[index].gameObject.SetActive(true);
                    Debug.Log(string.Format("當前可用職業 {0}", armyID));
                }
            }
            else//未解鎖
            {
                // A locked army gets the can-learn mark when CheckSiblingArmy holds and
                // CheckUnlockRules returns Success or exactly Error_Money, so an army short only
                // on money still shows it. The message text is discarded here.
                if (role.CheckSiblingArmy(armyID))
                {
                    unlockResult = CheckUnlockRules(armyID, out result);
                    if (unlockResult == ENUM_UnlockResult.Success || unlockResult == ENUM_UnlockResult.Error_Money)
                    {
                        SpriteCanLearns[index].gameObject.SetActive(true);
                        Debug.Log(string.Format("當前可進階職業 {0}", armyID));
                    }
                }
                
            }
        }
        #endregion
    }

    //選取按鈕時顯示該頭像
    public void SetArmyIcon(int index)
    {
        // A valid index shows only that slot's icon. Otherwise the icons follow the can-change
        // marks, and the first loop hides the icons it visits. When no can-change mark is active,
        // the icons of slots with an active can-learn mark are turned on. SpriteArmyIcon must be
        // at least as long as both mark lists.
        if (index >= 0 && index < SpriteArmyIcon.Count)
        {
            for (int armyIndex = 0; armyIndex < SpriteArmyIcon.Count; armyIndex++)
            {
                SpriteArmyIcon[armyIndex].gameObject.SetActive(armyIndex == index);
            }
        }
        //若索引不在範圍內，則顯示可轉職的頭像，沒有則顯示可進階的頭像
        else
        {
            bool isShow = false;
            for (int armyIndex = 0; armyIndex < SpriteCanChanges.Count; armyIndex++)
            {
                if (SpriteCanChanges[armyIndex].gameObject.activeSelf)
                {
                    SpriteArmyIcon[armyIndex].gameObject.SetActive(true);
                    isShow = true;
                }
                else
                {
                    SpriteArmyIcon[armyIndex].gameObject.SetActive(false);
                }
            }

            if (!isShow)
            {
                for (int learnIndex = 0; learnIndex < SpriteCanLearns.Count; learnIndex++)
                {
                    if (SpriteCanLearns[learnIndex].gameObject.activeSelf)
                    {
                        SpriteArmyIcon[learnIndex].gameObject.SetActive(true);
                    }
                }
            } 
        }
    }
    #endregion
}
