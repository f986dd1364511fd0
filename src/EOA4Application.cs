/*
 * Boots the game and then acts as its central hub: it owns the gameplay subsystems and routes
 * state changes, dialogs, fades, screenshots and reading and writing of the settings file.
 * initialize starts InitializeNormalGame. That coroutine loads the file list, sets resource paths,
 * builds the subsystems, registers the game states by name and creates the fade, background and
 * tooltip GUIs. It then asks for a deferred switch to LogoState and sets m_InitializeOK. Update
 * only drives quality, input and the resize countdown once that flag is set. Scene changes release
 * all cached resources and pass through LoadingState, and settings live in a SharpConfig file with
 * Settings, Video, Game and Sound sections.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using GameFramework;
using System.Threading;
using System;
using SharpConfig;
using UnityDebugger;

public class EOA4Application : GameApplication
{
    /// <summary>
    /// Casts the base class's shared instance with "as", so this yields null whenever that instance
    /// is not an EOA4Application.
    /// </summary>
    public static new EOA4Application instance
    {
        get
        {
            return GameApplication._instance as EOA4Application;
        }
    }
	
	#region GameDataSystem
	
	//遊戲資料系統
	public GameDataSystem m_GameDataSystem
	{
		// This and the other subsystem properties below are assigned only in InitGameSystem, so
		// they stay null until InitializeNormalGame reaches that step; anything that can run
		// earlier, such as OnLevelWasLoaded, has to null-check them.
		get;
		private set;
	}
	
	#endregion

	#region StageSystem
	
	//關卡執行系統
	public StageSystem m_StageSystem
	{
		get;
		private set;
	}
	
	#endregion

    #region Event System

    //事件執行系統
    public EOA4EventSystem m_EventSystem
    {
        get;
        private set;
    }

    #endregion

    #region Quest System

    //任務系統
    public QuestSystem m_QuestSystem
    {
        get;
        private set;
    }

    #endregion
    
    #region NormalSetting System
    //設定系統
    public NormalSettingSystem m_NormalSettingSystem
    {
        get;
        private set;
    }
    #endregion
    
    #region SoundSetting System
    //音效設定系統
    public SoundSettingSystem m_SoundSettingSystem
    {
        get;
        private set;
    }
    #endregion
    
    #region ControlSetting System
    //操作設定系統
    public ControlSettingSystem m_ControlSettingSystem
    {
        get;
        private set;
    }
    #endregion
    
    #region SaveLoad System
    public SaveloadSystem m_SaveloadSystem
    { get; private set; }
    #endregion
    
    #region QualitySetting System
    /// <summary>
    /// Holds the shared QualitySettingSystem.Instance rather than a new object, and InitGameSystem
    /// calls no Initialize on it.
    /// </summary>
    public QualitySettingSystem m_QualitySettingSystem { get; private set; }
    #endregion
    
    #region MusicControl System
    public MusicControlSystem m_MusicControlSystem { get; private set; }
    #endregion
    
    #region AngelGuideSystem
    public AngelGuideSystem m_AngelGuideSystem { get; private set; }

    #endregion

    #region MovieSystem

    /// <summary>
    /// InitGameSystem creates this without calling any Initialize method on it.
    /// </summary>
    public MovieSystem m_MovieSystem { get; private set; }

    #endregion

    #region HelpSystem
    public HelpSystem m_HelpSystem { get; private set; }

    #endregion

    /// <summary>
    /// 遊戲機型是否為64bit
    /// </summary>
    [HideInInspector]
    public bool m_Is64BitOS = true;
	
	#region 圖片資源管理
	//資源種類
	[HideInInspector]
	public ENUM_ResourceType m_ResourceType = ENUM_ResourceType.Runtime;
	
	#endregion

    #region Game
    //關於觀看事件動畫
    [HideInInspector]
	public bool GamePause = false;
    public int m_ChapID = 100;//主要章節
    #endregion

    #region 遊戲過關檢查

    //遊戲過關檢查
    public bool FinishTheGame = false;

    #endregion

    /// <summary>
    /// Changed within this class only by SetLanguage; InitResourceSystem and AntiGameAddiction read
    /// it.
    /// </summary>
    public ENUM_LanguageType m_NowLanguageType;

    //db4是否要記錄Log
    public bool m_DBFLog = false;

    //是否開啟DBF密碼
    public bool m_Password = false;

    #region 圖片快取

    /// <summary>
    /// 截圖的緩衝 byte[] 該block最多被佔用1個frame,之後會被setnull
    /// </summary>
    private byte[] m_CaptureImageData = null;

    /// <summary>
    /// 截圖使用的temp,再LoadStage會setnull
    /// </summary>
    private Texture2D m_CaptureTexture = null;

    /// <summary>
    /// 是否要縮小成vga
    /// </summary>
    private bool m_CaptureScale = false;

    #endregion

    #region 截圖大小改變更新的時間緩衝
    //截圖大小改變更新的時間緩衝
    private float m_UpdateResizeTime = 0f;
    #endregion

    /// <summary>
    /// Set only as the last step of InitializeNormalGame; until then Update runs the base loop but
    /// skips quality, input and resize handling.
    /// </summary>
    [HideInInspector]
	public bool m_InitializeOK = false;
	
	#region DebugSetting
	[HideInInspector]
	public EOA4_DebugSetting m_DebugSetting;
	#endregion

    #region GM工具

    private UIGMTool uiGMTool = null;

    #endregion

    #region UI效果管理

    /// <summary>
    /// Created in InitializeNormalGame; StartToFade, ShowBG and HideBG dereference these, so none
    /// of them may be called before that step.
    /// </summary>
    private UIFade uiFade = null;
    private UIBackGround uiBG = null;
    private UINewToolTip uiNewToolTip = null;

    #endregion

    #region 商業用途
    
    [HideInInspector]
    public string m_RetailInfo;
    /// <summary>
    /// initialize parses this with DateTime.Parse when m_DebugSetting exists; an empty value skips
    /// the expiry check.
    /// </summary>
    [HideInInspector]
    public string m_ExpireDate;
    
    #endregion

    /// <summary>
    /// Refreshes per-scene quality after each scene load; the null check covers loads that happen
    /// before InitGameSystem has assigned the quality system.
    /// </summary>
    void OnLevelWasLoaded(int level)
	{
        if (m_QualitySettingSystem != null)
        {
            m_QualitySettingSystem.UpdateSceneQuality();
        }
	}

    [HideInInspector]
    public string[] m_PreLoadAtlasName = new string[0];

    /// <summary>
    /// When true, Update blocks the main thread for 100 ms on every frame. LoadSettings resets it
    /// to false and then takes the Game/Delay key if present, and SetDelay can change it at
    /// runtime.
    /// </summary>
    private bool m_EnableDelay = false;
	
	public void SetDelay(bool enable)
	{
        m_EnableDelay = enable;
	}
	
	/// <summary>
	/// When true, InitResourceSystem skips ResourceManager.LoadDependence.
	/// </summary>
	[HideInInspector]
	public bool m_UsingResource = false;
	
	//-----------------------------------------------------------------------------------------
    public override void Update()
    {
        // The sleep comes before the pause check, so a paused game is still slowed.
        if (m_EnableDelay)
        {
            Thread.Sleep(100);
        }
		
		// Returning before base.Update means a paused game skips the framework's own update as
		// well as the work below.
		if(GamePause)
		{
			return;
		}

        base.Update();
		
		// Guards the subsystems that only exist once initialization has finished.
		if(m_InitializeOK)
        {
            //更新畫質
            if (m_QualitySettingSystem != null)
            {
                m_QualitySettingSystem.Update();
            }

            //輸入更新
            GameInput.Update();

            UpdateInput();

            //截圖大小改變的時間緩衝倒數
            if (m_UpdateResizeTime > 0f)
            {
                // Counts down the two seconds that ReSize sets and clamps at zero; at 60 fps that
                // is about 120 frames.
                m_UpdateResizeTime -= Time.deltaTime;

                if (m_UpdateResizeTime <= 0f)
                {
                    m_UpdateResizeTime = 0f;
                }
            }
		}
    }

    /// <summary>
    /// Polled from Update each frame after initialization; pressing P starts the save system's
    /// album screenshot coroutine.
    /// </summary>
    public void UpdateInput()
    {
        //截螢幕
        if (GameInput.GetKeyDown(KeyCode.P))
        {
            base.StartCoroutine(m_SaveloadSystem.SaveAlbumScreenShot());
        }
    }

    /// <summary>
    /// Size of the current m_CaptureTexture; BeginScreenShot compares these with the screen to
    /// decide whether to rebuild the texture.
    /// </summary>
    private int lastWidth = 0,lastHeight = 0;

    //-----------------------------------------------------------------------------------------
    protected override void initialize()
    {
        // Chooses a quality level first, before any subsystem exists.
        QualitySettingSystem.AutoChooseQualityLevel();

        UnityEngine.Debug.Log("EOA4 initialize()");

        //讀外部
        GameObject adVGO = new GameObject("AdBanner");
        // Creates the two ad objects as plain GameObjects; they are not marked DontDestroyOnLoad
        // here, unlike the OpenIAB manager below.
        adVGO.AddComponent<AdBanner>();
        adVGO = new GameObject("AdInterstitial");
        adVGO.AddComponent<AdInterstitial>();

        // The manager is optional; if it is found, it is kept alive across scene loads.
        adVGO = GameObject.Find("OpenIABEventManager");//讀外部
        if (adVGO != null)
        {
            DontDestroyOnLoad(adVGO);
        }

        // systemMemorySize is in megabytes, and the division rounds to whole gigabytes. For
        // example, 3900 / 1024 = 3.81 rounds to 4 and passes, while 3500 / 1024 = 3.42 rounds to 3
        // and fails. Both the memory test and the "64bit" text in the OS name must hold for the
        // flag to be true.
        int OSmemorySize = SystemInfo.systemMemorySize;
        string OSname = SystemInfo.operatingSystem;
        if (Mathf.RoundToInt((float)OSmemorySize / 1024f) >= 4 && OSname.Contains("64bit") )
        {
            Debug.Log("主記憶體大於等於4G，64位元OS");
            m_Is64BitOS = true;
        }
        else
        {
            Debug.Log("主記憶體小於4G或非64位元OS");
            m_Is64BitOS = false;
        }
        
        // Allows auto-rotation but only between the two landscape orientations.
        Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;

        //取得debugsetting
        InitDebugSetting();

        //商業版限時用途
        if (m_DebugSetting != null)
        {
            // Runs only when a debug setting component exists and m_ExpireDate is non-empty. A
            // parsed date equal to DateTime.MinValue disables the check, and any date earlier than
            // now quits the application.
            DateTime cur = DateTime.Now;

            if (!string.IsNullOrEmpty(m_ExpireDate))
            {
                DateTime Expire = DateTime.Parse(m_ExpireDate);

                if (Expire.CompareTo(DateTime.MinValue) != 0)
                {
                    if (Expire.CompareTo(cur) < 0)
                    {
                        Application.Quit();
                    }
                }
            }
        }

        // Both coroutines start at the same time; AntiGameAddiction first waits three hours, so it
        // does not race with initialization.
        StartCoroutine(InitializeNormalGame());
        StartCoroutine(AntiGameAddiction());
    }
	
	//讀取DebugSetting
	void InitDebugSetting()
	{
		// Looks for the component on this same GameObject. When it is missing, an error is logged
		// and m_DebugSetting stays null, which also turns off the expiry check and makes
		// changeFirstState do nothing.
		m_DebugSetting = GetComponent<EOA4_DebugSetting>();
		
		if(m_DebugSetting == null)
		{
			Debugger.LogError("Non Get EOA4_DebugSetting");
		}
	}
	
	//正常初始化流程
	IEnumerator InitializeNormalGame()
	{
        //讀取檔案清單剩下的部分
        FilesListChecker flChecker = gameObject.AddComponent<FilesListChecker>();
        // Waits for the file list to finish loading before anything depends on the files it lists.
        yield return flChecker.StartCoroutine(flChecker.LoadFile());


        Debug.Log( "Step 1" );
		//先收集要讀取的DBF
		GameDataDB.CollectDBFLoadProgressList();

        // Resource paths are set after the DBF list is collected and before any system loads
        // assets.
        Debug.Log("Step 2");
        //其次初始化資源系統初始化路徑
        InitResourceSystem();

        // The yield gives one frame between resource setup and system creation.
        Debug.Log("Step 3");
        //讀取DBF資料
        yield return null;
		
		//有DBF資料後 初始化遊戲系統中依賴DBF的部分
		InitGameSystem();

        Debug.Log("Step 4");
        // Game states are registered after the systems exist, because each state receives this
        // application object.
        yield return null;
		
		//有DBF資料後 初始化遊戲狀態System
		InitGameState();

        Debug.Log("Step 5");
        // Registers console commands once the states and systems they may use are in place.
        ClientCommand.RegCommand();

        Debug.Log("Step 6");

        //建立gui
        uiGMTool = guiManager.AddGUI<UIGMTool>(typeof(UIGMTool).Name, 0, true);

        // These GUIs are registered before guiManager.Initialize so they are set up along with it.
        uiFade = guiManager.AddGUI<UIFade>(typeof(UIFade).Name, 0, true);
        uiBG = guiManager.AddGUI<UIBackGround>(typeof(UIBackGround).Name, 0, true);

        //NewToolTip
        uiNewToolTip = guiManager.AddGUI<UINewToolTip>("UINewToolTip", 0, true);

        //初始化guimanager
        guiManager.Initialize();
        //初始化完成 前往LogoState做其他事
        Debug.Log("Step 7");
        
        //初始化結束
        SwitchState(typeof(LogoState).Name, false);

        Debug.Log("Step 8");

        Debug.Log("Step 9");
        
        // The LogoState switch above is deferred through a coroutine, so this flag is set before
        // that switch actually happens.
        m_InitializeOK = true;
	}

    /// <summary>
    /// Registers every state under a string name; the names used later with GetGameStateByName,
    /// PushState and SwitchState ("LoadingState", "StageState", "GuideState" and so on) must match
    /// these exactly. The second argument of scene states is the scene that changeStateByLoading
    /// loads, for example "Main" for GameMenuState.
    /// </summary>
    void InitGameState()
    {
        //讀取畫面
        AddGameState(new LoadingState(typeof(LoadingState).Name, "Loading", this));

        // Its scene name is empty; SwitchToLoadingDBF enters it with SwitchState rather than
        // through a scene load.
        AddGameState(new LoadingDBFState(typeof(LoadingDBFState).Name, string.Empty, this));

        //設定狀態
        AddGameState(new GameMenuState(typeof(GameMenuState).Name, "Main", this));
        //遊戲狀態
        AddGameState(new NewGameState(typeof(NewGameState).Name, string.Empty, this));
        //Logo畫面
        AddGameState(new LogoState(typeof(LogoState).Name, string.Empty, this));
        //關卡畫面
        AddGameState(new StageState(typeof(StageState).Name, string.Empty, this));
        //大地圖畫面
        AddGameState(new BigMapState(typeof(BigMapState).Name, "BigMap", this));
        //劇情畫面
        AddGameState(new StoryState(typeof(StoryState).Name, string.Empty, this));
        //Movie畫面
        AddGameState(new MovieState(typeof(MovieState).Name, string.Empty, this));
        //系統選項畫面
        AddGameState(new SystemOptionState("SysOptionState", string.Empty, this));
        //系統設定畫面
        AddGameState(new SystemSettingState("SysSettingState", string.Empty, this));
        //讀取存檔
        AddGameState(new SaveLoadState(typeof(SaveLoadState).Name, string.Empty, this));
        //幫助畫面 同時為電路板畫面
        AddGameState(new HelpState(typeof(HelpState).Name, string.Empty, this));
        //選擇Box
        AddGameState(new OKCancelBoxState(typeof(OKCancelBoxState).Name, string.Empty, this));
        //兵種部隊資訊
        AddGameState(new ArmyInfoState(typeof(ArmyInfoState).Name, string.Empty, this));
        //傭兵資訊
        AddGameState(new UnitInfoState(typeof(UnitInfoState).Name, string.Empty, this));
        //天使引導對話 向導
        AddGameState(new AngelGuideState("GuideState", string.Empty, this));
        //傭兵職業轉職
        AddGameState(new ChangeJobState(typeof(ChangeJobState).Name, string.Empty, this));
        //傭兵(兵種)系譜
        AddGameState(new ArmyTreeState(typeof(ArmyTreeState).Name, string.Empty, this));
        //傭兵(兵種)系譜轉換位置
        AddGameState(new ArmyTransferState(typeof(ArmyTransferState).Name, string.Empty, this));
        //使魔資訊
        AddGameState(new PetInfoState(typeof(PetInfoState).Name, string.Empty, this));

        //FSM state
        AddGameState(new FSM_EndEvent("EndEventState", this));
        // Registered under the exact spelling given here, and any lookup has to use that same
        // string.
        AddGameState(new FSM_RankLevelUp("RankLeavelUp", this));
        AddGameState(new FSM_EndRound("EndRoundState", this));
        AddGameState(new FSM_Phase("PhaseState", this));
        AddGameState(new FSM_Tile("TileState", this));
        AddGameState(new FSM_EnterStage("EnterStageState", this));
        AddGameState(new FSM_LeaveStage("LeaveStageState", this));
        // Unlike the FSM states around it, this one carries a scene name, "EndingScene".
        AddGameState(new EndingState(typeof(EndingState).Name, "EndingScene", this));
        AddGameState(new FSM_DisplayLastUnit("DisplayLastUnitState", this));
        AddGameState(new FSM_NPCSpawn("NPCSpawnState", this));
        AddGameState(new FSM_StageClear("StageClearState", this));
        AddGameState(new FSM_RoleList("RoleListState", this));
        AddGameState(new FSM_SelectRoles("SelectRolesState", this));
        AddGameState(new FSM_StartBattle("StartBattleState", this));
        AddGameState(new FSM_StartEvent("StartEventState", this));
        AddGameState(new FSM_StartRound("StartRoundState", this));
        AddGameState(new FSM_Round("RoundState", this));
        AddGameState(new FSM_Move("MoveState", this));
        AddGameState(new FSM_SelectTarget("SelectTargetState", this));
        AddGameState(new FSM_StageFail("StageFailState", this));
        AddGameState(new FSM_Fight("FightState", this));
        AddGameState(new FSM_Openning("OpenningState", this));
        AddGameState(new FSM_OpenMap("StageMapState", this));
        AddGameState(new FSM_ShowPic("ShowPicState", this));
        AddGameState(new FSM_LoadStage("LoadStageState", this));
        AddGameState(new FSM_RoundHistory("RoundHistoryState", this));

        //Quest FSM
        AddGameState(new QFSM_ChangeChapter("QFSM_ChangeChapter", this));
        // Quest-driven states use their class names as their registered names.
        AddGameState(new QFSM_FinishQuestDrama("QFSM_FinishQuestDrama", this));
        AddGameState(new QFSM_ShowNewZone("QFSM_ShowNewZone", this));

        // Tool and test states are registered in every build; changeFirstState reaches
        // ActToolState when the debug setting selects ACTTOOL.
        AddGameState(new ActToolState(typeof(ActToolState).Name, "UnitTestActTool", this));
        AddGameState(new UnitTestCutsceneState(typeof(UnitTestCutsceneState).Name, string.Empty, this));
        AddGameState(new FullScreenFadeState(typeof(FullScreenFadeState).Name, string.Empty, this));
        AddGameState(new PlayMotionState(typeof(PlayMotionState).Name, string.Empty, this));
        AddGameState(new ChangeLeaderState(typeof(ChangeLeaderState).Name, string.Empty, this));
        // Registered under plain strings rather than typeof names, so renaming these classes does
        // not change the lookup keys.
        AddGameState(new StaffState("StaffState", string.Empty, this));
        //語系選擇設定的state    
        AddGameState(new LanguageState(typeof(LanguageState).Name, string.Empty, this));

        //付費
        AddGameState(new InAppBillingCheckState("InAppBillingCheckState", string.Empty, this));
	}
	
	//初始化路徑
	void InitResourceSystem()
	{
		#region 設定資源讀取路徑
		
		// Sets the priority load paths, first with the language folder and then with an empty
		// string, before LoadDependence, which runs only when resources are not loaded through
		// m_UsingResource.
		ResourceManager.Instance.SetAllPriorityLoadPath(Utility.LanguageTypeToFolderString(m_NowLanguageType));

        ResourceManager.Instance.SetAllPriorityLoadPath(string.Empty);
		
		if(!m_UsingResource)
		{
			ResourceManager.Instance.LoadDependence();
		}
		
		#endregion
	}
    //清除資源
    public void ClearResourceSystem()
    {
        // Releases every resource category the manager caches. Both ChangeStateByLoading and
        // ChangeStageStateByLoading call this before each loading transition to free memory.
        ResourceManager.Instance.ReleaseAtlas();
        ResourceManager.Instance.ReleaseGUI();
        ResourceManager.Instance.ReleaseMusic();
        ResourceManager.Instance.ReleaseOS();
        ResourceManager.Instance.ReleaseSound();
        ResourceManager.Instance.ReleasePlayer();
        ResourceManager.Instance.ReleaseEffect();
        ResourceManager.Instance.ReleaseFight();
        ResourceManager.Instance.ReleaseMaterial();
        ResourceManager.Instance.ReleaseTexture();
    }

    //初始化遊戲系統
    void InitGameSystem()
    {
        // The construction order matters: LoadSettings below reads the quality, normal and sound
        // setting objects, so those systems must already exist.
        UnityEngine.Debug.Log("Step 3_1");

        // Input is initialized first so that the systems created after it can rely on GameInput.
        GameInput.Initialize();

        //初始化資料
        m_GameDataSystem = new GameDataSystem();
        m_GameDataSystem.Initialize();

        //初始化天使引導系統
        m_AngelGuideSystem = new AngelGuideSystem();
        m_AngelGuideSystem.Initialize();

        //初始化關卡系統
        m_StageSystem = new StageSystem();
        m_StageSystem.Initialize();

        //初始化事件系統
        m_EventSystem = new EOA4EventSystem();
        m_EventSystem.Initialize();

        //初始化任務系統
        m_QuestSystem = new QuestSystem();
        // The quest system is the only one given the application object at initialization.
        m_QuestSystem.Initialize(this);

        //初始化提示系統
        m_HelpSystem = new HelpSystem();
        m_HelpSystem.Initialize();

        //初始化存取系統
        m_SaveloadSystem = new SaveloadSystem();
        m_SaveloadSystem.Initialize();

        //初始化背景音樂系統
        m_MusicControlSystem = new MusicControlSystem();
        m_MusicControlSystem.Initialize();

        //初始化畫質系統
        m_QualitySettingSystem = QualitySettingSystem.Instance;

        //初始化影片系統
        m_MovieSystem = new MovieSystem();

        //初始化遊戲設定的教學關卡是否執行 系統
        m_NormalSettingSystem = new NormalSettingSystem();
        // Created before LoadSettings because that method writes into its NormalSetting object.
        m_NormalSettingSystem.Initialize();

        //初始化音效設定的系統與資料
        m_SoundSettingSystem = new SoundSettingSystem();
        m_SoundSettingSystem.Initialize();
        
        //初始化操作設定的系統與資料
        m_ControlSettingSystem = new ControlSettingSystem();
        // The call that follows, LoadSettings(true), resets the quality set and fills all three
        // setting objects from the file. UpdateGameQuality then applies the result, and
        // SaveSettings(false) writes the merged values back so that missing keys are persisted.
        m_ControlSettingSystem.Initialize();
        
        //最後 讀取Settings
        LoadSettings(true);

        //設畫質
        m_QualitySettingSystem.UpdateGameQuality();
        
		//初始化音效數值
        NGUITools.soundVolume = SoundSettingSystem.Instance.GetEffectVolume();
        
        
		//存設定
		SaveSettings(false);

        // Applies the saved language last. SetLanguage does nothing if it matches
        // m_NowLanguageType, which may already hold the inspector value.
        SetLanguage(m_NormalSettingSystem.GetNormalSetting().m_LastUseLanguage);

        UnityEngine.Debug.Log("Step 3_10");
    }
	
	//-----------------------------------------------------------------------------------------
	public void changeStateByLoading(string stateName)
	{
		// Expects the named state to be a SceneState and uses its registered scene name as the
		// scene to load.
		GameFramework.SceneState state = GetGameStateByName(stateName) as GameFramework.SceneState;
		string scene = state.getSceneName();
		
		ChangeStateByLoading(stateName, scene);
	}
    
    /// <summary>
    /// Resources are released before the StageDB lookup, so an unknown StageGUID returns after the
    /// release with no state change.
    /// </summary>
    public void ChangeStageStateByLoading(int StageGUID , int QuestGUID)
    {
        //清之前所有的Resource，為了減少記憶體，再Rebuild一次系統
        ClearResourceSystem();

        LoadingState loadingState = GetGameStateByName("LoadingState") as LoadingState;
        StageDBF StageData = GameDataDB.StageDB.GetData(StageGUID);

        if (StageData == null)
            return;

        // The next scene is the stage's map plus its StageInfo; for example, a stage whose MapName
        // is "A" and StageInfo is "B" passes { "A", "B" } to LoadingState.
        loadingState.setNextSceneState("StageState",new string[] { StageData.MapName, StageData.StageInfo });

        // The stage and quest GUIDs are stored on StageState before the switch so that it can read
        // them when it is entered.
        StageState stageState = (GetGameStateByName("StageState") as StageState);
        if (stageState != null)
        {
            stageState.stageGUID = StageGUID;
            stageState.questGUID = QuestGUID;
        }

        StartCoroutine(SwitchToLoading());
    }

    /// <summary>
    /// The general route for any scene change: release the caches, tell LoadingState what comes
    /// next, then fade into it.
    /// </summary>
    public void ChangeStateByLoading(string stateName, string sceneName)
	{
		//清之前所有的Resource，為了減少記憶體，再Rebuild一次系統
		ClearResourceSystem();
		
		LoadingState loadingState = GetGameStateByName("LoadingState") as LoadingState;
		
		loadingState.setNextSceneState(stateName,sceneName);
		
		StartCoroutine(SwitchToLoading());
	}
	
	/// <summary>
	/// Queues two fades: the overlay is held at full opacity (1 to 1) for 0.2 s, then fades from 1
	/// to 0 over 0.5 s. The state switch waits one frame after that, and is itself deferred through
	/// SwitchState(..., false).
	/// </summary>
	IEnumerator SwitchToLoading()
	{
        StartToFade(null, 1f, 1f, 0.2f, null);
        StartToFade(null, 1f, 0f, 0.5f, null);

        yield return null;

        SwitchState("LoadingState", false);
    }
    
    /// <summary>
    /// Uses the same fade pair as SwitchToLoading but enters LoadingDBFState without releasing
    /// resources; it is public so callers can run it as a coroutine.
    /// </summary>
    public IEnumerator SwitchToLoadingDBF()
    {
        StartToFade(null, 1f, 1f, 0.2f, null);
        StartToFade(null, 1f, 0f, 0.5f, null);

        yield return null;
        
        SwitchState("LoadingDBFState",false);
    }
	//-----------------------------------------------------------------------------------------
	public void PushOkBox(int MessageID)
	{
		// Resolves the message ID through GameDataDB before showing it.
		string Message = GameDataDB.GetString(MessageID);
		PushOkBox(Message);
	}
	public void PushOkBox(string Message)
	{
		// The OK/Cancel state is a single shared instance. Each Push method reconfigures it and
		// then pushes it on top of the current state; string 6057 supplies the OK label.
		OKCancelBoxState okcancel_state = gameStateService.getState(typeof(OKCancelBoxState).Name) as OKCancelBoxState;
		okcancel_state.SetBoxType(BoxStyle.OK);
		okcancel_state.SetDisplayMsg(Message);
		okcancel_state.SetButtonOK(GameDataDB.GetString(6057));
		PushState(typeof(OKCancelBoxState).Name);
	}
	public void PushOkBoxWithEvent(string Message, OKCancelBoxState.OKCancelCallBack OKEvent)
	{
		OKCancelBoxState okcancel_state = gameStateService.getState(typeof(OKCancelBoxState).Name) as OKCancelBoxState;
		okcancel_state.SetBoxType(BoxStyle.OK);
		okcancel_state.SetDisplayMsg(Message);
		okcancel_state.SetButtonOK(GameDataDB.GetString(6057));
		// Clears handlers left by an earlier box so that only this OKEvent fires.
		okcancel_state.ClearCallBack();
		okcancel_state.ClickButtonOK += OKEvent;
		PushState(typeof(OKCancelBoxState).Name);
	}

    /// <summary>
    /// Uses string 6057 for OK and 6060 for Cancel; both handlers are added after the previous ones
    /// are cleared.
    /// </summary>
    public void PushOkCancelBox(int MessageID, OKCancelBoxState.OKCancelCallBack OKEvent, OKCancelBoxState.OKCancelCallBack CancelEvent)
	{
		OKCancelBoxState okcancel_state = gameStateService.getState(typeof(OKCancelBoxState).Name) as OKCancelBoxState;
		string Message = GameDataDB.GetString(MessageID);
		okcancel_state.SetBoxType(BoxStyle.OK_Cancel);
		okcancel_state.SetDisplayMsg(Message);
		okcancel_state.SetButtonOK(GameDataDB.GetString(6057));
		okcancel_state.SetButtonCancel(GameDataDB.GetString(6060));
		okcancel_state.ClearCallBack();
		okcancel_state.ClickButtonOK += OKEvent;
		okcancel_state.ClickButtonCancel += CancelEvent;
		PushState(typeof(OKCancelBoxState).Name);
    }
    /// <summary>
    /// The integer passed in is stored on the box with SetIntPara, and the _Int callbacks are used
    /// instead of the plain ones.
    /// </summary>
    public void PushOkCancelBox_Int(int MessageID, OKCancelBoxState.OKCancelCallBack_Int OKEvent, OKCancelBoxState.OKCancelCallBack_Int CancelEvent, int value)
    {
        OKCancelBoxState okcancel_state = gameStateService.getState(typeof(OKCancelBoxState).Name) as OKCancelBoxState;
        string Message = GameDataDB.GetString(MessageID);
        okcancel_state.SetBoxType(BoxStyle.OK_Cancel);
        okcancel_state.SetDisplayMsg(Message);
        okcancel_state.SetButtonOK(GameDataDB.GetString(6057));
        okcancel_state.SetButtonCancel(GameDataDB.GetString(6060));
        okcancel_state.ClearCallBack();
        okcancel_state.SetIntPara(value);
        okcancel_state.ClickButtonOK_Int += OKEvent;
        okcancel_state.ClickButtonCancel_Int += CancelEvent;
        PushState(typeof(OKCancelBoxState).Name);
    }
	/// <summary>
	/// Same as the other OK/Cancel overload, but both button labels come from the given string IDs.
	/// </summary>
	public void PushOkCancelBox(int MessageID, OKCancelBoxState.OKCancelCallBack OKEvent, OKCancelBoxState.OKCancelCallBack CancelEvent , int OKstringID , int CancelstringID)
	{
		OKCancelBoxState okcancel_state = gameStateService.getState(typeof(OKCancelBoxState).Name) as OKCancelBoxState;
		string Message = GameDataDB.GetString(MessageID);
		okcancel_state.SetBoxType(BoxStyle.OK_Cancel);
		okcancel_state.SetDisplayMsg(Message);
		okcancel_state.SetButtonOK(GameDataDB.GetString(OKstringID));
		okcancel_state.SetButtonCancel(GameDataDB.GetString(CancelstringID));
		okcancel_state.ClearCallBack();
		okcancel_state.ClickButtonOK += OKEvent;
		okcancel_state.ClickButtonCancel += CancelEvent;
		PushState(typeof(OKCancelBoxState).Name);
    }
    //有劇情要播放
    public void PushStoryState(int GUID, PlayStoryUIEvent usingEvent, bool fadeEffectIn, bool fadeEffectOut)
    {
        // Configures the shared StoryState and pushes it; nothing happens if that state is not
        // registered.
        StoryState storyState = gameStateService.getState(typeof(StoryState).Name) as StoryState;
        if (storyState != null)
        {
            storyState.iStartGUID = GUID;
            storyState.usingEvent = usingEvent;
            storyState.needFadeIn = fadeEffectIn;
            storyState.needFadeOut = fadeEffectOut;

            PushState(typeof(StoryState).Name);
        }
    }
    //有劇情要播放
    public void PushStoryState(int GUID, PlayStoryUIEvent usingEvent, bool fadeEffect)
    {
        // Uses one flag for both fading in and fading out.
        StoryState storyState = gameStateService.getState(typeof(StoryState).Name) as StoryState;
        if (storyState != null)
        {
            storyState.iStartGUID = GUID;
            storyState.usingEvent = usingEvent;
            storyState.needFadeIn = fadeEffect;
            storyState.needFadeOut = fadeEffect;

            PushState(typeof(StoryState).Name);
        }
    }

    //離開劇情
    public void LeaveStoryState()
    {
        // Pops whatever state is on top; it does not check that this is StoryState.
        PopState();
    }

    //統一的leave方法
    public void LeaveState(int value)
    {
        PopState();
    }

    //是否目前為StoryState
    public bool isStoryState()
    {
        // Compares the top state's registered name with the StoryState class name.
        GameState state = gameStateService.getCurrentState();

        return state.name == typeof(StoryState).Name;
    }

    //-----------------------------------------------------------------------------------------
    //換狀態
    public void SwitchState(string stateName, bool now)
    {
        // With now set, the change happens immediately through the state service; otherwise it
        // goes through the base class's ChangeState coroutine.
        if (now)
        {
            gameStateService.changeState(stateName);
        }
        else
        {
            StartCoroutine(ChangeState(stateName));
        }
    }
    //延時離開
    public void DelayPopState(float time)
    {
        // The same duration is used for the fade out, the wait and the fade back in, so the whole
        // pop takes about twice that time plus the final fade.
        StartCoroutine(DoDelayPopState(time));
    }
    //延時離開
    IEnumerator DoDelayPopState(float time)
    {
        // Darkens the camera before popping so that the state change happens behind a full fade.
        CameraControlSystem.FadeTo(1f, time);

        yield return new WaitForSeconds(time);

        PopState();

        CameraControlSystem.FadeTo(0f, time);
    }
    //-----------------------------------------------------------------------------------------
    //跳離遊戲
    public void Quit()
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }
	//-----------------------------------------------------------------------------------------
	//開始新遊戲
	public void StartNewGame()
	{
        //新遊戲系統
        m_GameDataSystem.NewGame();
        
        //初始化QuestSystem
        m_QuestSystem.NewGame();
        
		//添加開始遊戲的劇情
		m_EventSystem.AddScript("NewGameScript");
	}

	//-----------------------------------------------------------------------------------------
	public void PushLoadState()
	{
		// Sets the save/load screen to Load mode and pushes it; if the state is not registered,
		// nothing happens.
		SaveLoadState state = GetGameStateByName(typeof(SaveLoadState).Name) as SaveLoadState;

		if (state != null)
		{
			state.SetState(SLState.Load);			
			PushState(typeof(SaveLoadState).Name);
		}
	}
	
	public void PushSaveState()
	{
		SaveLoadState state = GetGameStateByName(typeof(SaveLoadState).Name) as SaveLoadState;
		
		if(state != null)
		{
			state.SetState(SLState.Save);			
			PushState(typeof(SaveLoadState).Name);
		}
	}
	//-----------------------------------------------------------------------------------------
	public void StartNewGameByLoad()
	{
        // Resumes according to the state name stored in the loaded data; any name other than the
        // two handled here leaves the game where it is.
        string currentStateName = m_GameDataSystem.currentState;

        if (currentStateName == "StageState")
        {
            StageRuntimeData StageRuntimedata = m_StageSystem.getLoadData();

            if (StageRuntimedata != null)
            {
                ChangeStageStateByLoading(StageRuntimedata.CurrentRound.StageGUID, StageRuntimedata.CurrentRound.QuestGUID);
            }
        }
        else if (currentStateName == "BigMapState")
        {
            BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType.BigMap);
        }
    }

    //經由付費檢查前往大地圖或主選單
    public void BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType iType)
    {
        // Passes the target through the billing check state rather than switching directly; the
        // hard cast throws if that state is missing.
        InAppBillingCheckState checkState = (InAppBillingCheckState)GetGameStateByName("InAppBillingCheckState");
        checkState.ConnectBy = iType;
        PushState("InAppBillingCheckState");
    }

    //--------------------------------------------------------------------
    //全螢幕圖片fade
    public void PushFullScreenFadeState(Texture2D pic, float duration)
    {
        // The picture and duration are set on the shared state before it is pushed.
        FullScreenFadeState fadestate = GetGameStateByName("FullScreenFadeState") as FullScreenFadeState;
        fadestate.backgroundPic = pic;
        fadestate.duration = duration;
        PushState("FullScreenFadeState");
    }

    //開始螢幕淡入淡出
    public IEnumerator StartToFade(float from, float to, float duration, UIFade.onFinish finishEvent)
    {
        //等screenshot結束
        yield return new WaitForEndOfFrame();
        
        //讀Screen
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false, true);
        
        // Waiting for the end of the frame makes ReadPixels capture a fully rendered frame; the
        // whole screen is copied into a new RGBA32 texture and handed to the overload below.
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        
        screenshot.Apply();

        StartToFade(screenshot, from, to, duration, finishEvent);
    }

    //開始螢幕淡入淡出
    public void StartToFade(Texture2D pic, float from, float to, float duration, UIFade.onFinish finishEvent)
    {
        // Queues the fade on the UIFade GUI; a null picture is how SwitchToLoading asks for a fade
        // without a screenshot.
        uiFade.AddToFade(pic, from, to, duration, finishEvent);
    }

    //show背景黑
    public void ShowBG()
    {
        uiBG.Show();
    }
    
    //hide背景黑
    public void HideBG()
    {
        uiBG.Hide();
    }

    //====================================================================
    //截圖

    //開始截圖
    public IEnumerator BeginScreenShot(bool scale)
    {
        // Captures the frame into m_CaptureTexture, which is reused between calls, and clears any
        // cached PNG so that the next save encodes the new capture.
        m_CaptureScale = scale;
        
        yield return new WaitForEndOfFrame();

        try
        {
            int height = 0;

            // In Runtime resource mode, the height reported by GameInput is excluded from the
            // capture. For example, on a 1920×1080 screen with 80 taken, a 1920×1000 area is read
            // from the bottom-left corner.
            if (m_ResourceType == ENUM_ResourceType.Runtime)
            {
                height = GameInput.GetHeight();
            }

            // Rebuilds the texture only when the capture size changes; otherwise the existing one
            // is overwritten.
            if (lastWidth != Screen.width || lastHeight != (Screen.height - height))
            {
                if (m_CaptureTexture != null)
                {
                    Destroy(m_CaptureTexture);
                }
                m_CaptureTexture = null;
            }

            if (m_CaptureTexture == null)
            {
                lastWidth = Screen.width;
                lastHeight = Screen.height - height;
                m_CaptureTexture = new Texture2D(lastWidth, lastHeight, TextureFormat.RGB24, false, true);
            }

            m_CaptureTexture.ReadPixels(new Rect(0, 0, lastWidth, lastHeight), 0, 0);
            // The cached PNG is dropped because it no longer matches the pixels that were just
            // read.
            m_CaptureImageData = null;
        }
        catch (Exception e)
        {
            // Errors are logged but not rethrown, so callers continue and m_CaptureTexture may
            // keep its previous contents.
            Debug.LogError("截圖失敗!!");
            Debug.LogError(e.Message);
        }

        yield return null;
    }

    //重新產生截圖的PNG資料
    public IEnumerator ResizeScreenShot()
    {
        // Builds the PNG in advance so that a later SaveScreenShot(filename) can write the cached
        // bytes without encoding again.
        if (m_CaptureTexture != null)
        {
            m_CaptureTexture.Apply();

            // The copy uses the current screen width with the capture's height, so SetPixels32
            // relies on the pixel counts matching.
            Texture2D tex = new Texture2D(Screen.width, m_CaptureTexture.height, TextureFormat.RGB24, false, true);

            tex.SetPixels32(m_CaptureTexture.GetPixels32());
            tex.Apply();


            if (m_CaptureScale)
            {
                // Point-samples the copy down to 342×256 when BeginScreenShot was called with
                // scale set.
                TextureScale.Point(tex, 342, 256);
            }

            //再次清陣列 要回收byte[]
            m_CaptureImageData = null;
            // The temporary copy is destroyed right after encoding; only the PNG bytes are kept.
            m_CaptureImageData = tex.EncodeToPNG();


            Destroy(tex);
            tex = null;
            
        }

        yield return null;
    }


    /// <summary>
    /// Reuses the PNG from ResizeScreenShot when there is one; otherwise it encodes from
    /// m_CaptureTexture, which must then exist.
    /// </summary>
    public void SaveScreenShot(string filename)
    {
        if (m_CaptureImageData == null)
        {
            m_CaptureTexture.Apply();

            Texture2D tex = new Texture2D(Screen.width, m_CaptureTexture.height, TextureFormat.RGB24, false, true);

            tex.SetPixels32(m_CaptureTexture.GetPixels32());
            tex.Apply();


            if (m_CaptureScale)
            {
                TextureScale.Point(tex, 342, 256);
            }

            m_CaptureImageData = tex.EncodeToPNG();
            Destroy(tex);
            tex = null;
        }

        // Overwrites the file if it already exists.
        File.WriteAllBytes(filename, m_CaptureImageData);

    }

    /// <summary>
    /// Writes the capture at full size without scaling, then destroys the texture so that the next
    /// BeginScreenShot creates a new one.
    /// </summary>
    public void SaveScreenShot(string filename, string smallFilename)
    {
        if (m_CaptureTexture == null)
        {
            return;
        }

        m_CaptureTexture.Apply();
        m_CaptureImageData = m_CaptureTexture.EncodeToPNG();

        File.WriteAllBytes(filename, m_CaptureImageData);

        Destroy(m_CaptureTexture);
        m_CaptureTexture = null;
    }

    /// <summary>
    /// Releases both the cached bytes and the texture, then forces a garbage collection so that the
    /// large array is actually reclaimed.
    /// </summary>
    public void ClearScreenShot()
    {
        //再次清陣列 要回收byte[]
        m_CaptureImageData = null;

        if (m_CaptureTexture != null)
        {
            Destroy(m_CaptureTexture);
            m_CaptureTexture = null;
        }

        GC.Collect();
    }

    //發現解析度發生改變 刷新截圖
    public void ReSize()
    {
        // Dropping the texture makes the next capture use the new resolution; the timer starts the
        // two-second countdown in Update.
        if (m_CaptureTexture != null)
        {
            Destroy(m_CaptureTexture);
            m_CaptureTexture = null;
        }

        m_UpdateResizeTime = 2;
    }

    //讀取遊戲設定
    public void LoadSettings(bool updateRealQualitySetting)
    {
        // SharpConfig creates sections and settings when they are indexed, so keys missing from
        // the file read as default values.
        string destFile = ResourceLocPath.GetSettingsFilePath();

        Configuration cfg;

        // When there is no file, one is written from the current in-memory settings and then read
        // back.
        if (!File.Exists(destFile))
        {
            //不存在，建立新的設定檔
            SaveSettings(true);

            //讀取
            cfg = Configuration.LoadFromFile(destFile);
        }
        else
        {
            //讀取
            cfg = Configuration.LoadFromFile(destFile);

            //區段不足就補存一次
            if (cfg.SectionCount < 4)
            {
                // Fewer than four sections means a file from before one of Settings, Video, Game
                // or Sound existed; re-saving merges the current values into the file before
                // reading it again.
                SaveSettings(false);

                cfg = Configuration.LoadFromFile(destFile);
            }
        }

        // The Video section is looked up here, but the Fog check below indexes cfg["Video"] again.
        Section vidSection = cfg["Video"];

        QualitySetting qSet = m_QualitySettingSystem.GetQualitySet();

        if (updateRealQualitySetting)
        {
            // Resets the quality set to its defaults only on the initial load.
            qSet.Reset();
        }

        //檢查是否有新的選項 且使用預設值
        if (cfg["Video"].Contains("Fog"))
        {
            // Fog is read only when the key exists; otherwise qSet keeps the value it already has,
            // which after Reset is the default.
            qSet.m_EnableFog = cfg["Video"]["Fog"].BoolValue;
        }
        else
        {
            qSet.m_EnableFog = qSet.m_EnableFog;
        }

        //更新版本
        if (!cfg.Contains("Settings"))
        {
            // A file without a Settings section is stamped with the current version and saved at
            // once.
            cfg["Settings"]["Version"].FloatValue = GameDefine.GAME_UPDATE_VERSION;

            cfg.SaveToFile(destFile);
        }

        float Version = cfg["Settings"]["Version"].FloatValue;

        // A version stored in the file replaces the in-memory GameDefine value.
        if (Version != GameDefine.GAME_UPDATE_VERSION)
        {
            GameDefine.GAME_UPDATE_VERSION = Version;
        }

        NormalSetting nSetting = m_NormalSettingSystem.GetNormalSetting();

        // The remaining Game keys are read with no existence check, so absent keys produce default
        // values.
        nSetting.m_bSupSkillShow = cfg["Game"]["SupSkill"].BoolValue;

        nSetting.m_UICommandPosition.x = cfg["Game"]["UICommand_x"].FloatValue;
        nSetting.m_UICommandPosition.y = cfg["Game"]["UICommand_y"].FloatValue;

        nSetting.m_bGridLineSwitch = cfg["Game"]["GridLine"].BoolValue;

        nSetting.m_bAutoPlayUIStory = cfg["Game"]["AutoPlayUIStory"].BoolValue;
        
        if (cfg["Game"].Contains("LastUseLanguage"))
        {
            // The language is stored as the enum's integer value; when the key is missing, the
            // device's locale is used.
            nSetting.m_LastUseLanguage = (ENUM_LanguageType)cfg["Game"]["LastUseLanguage"].IntValue;
        }
        else
        {
            //如果沒有 就用裝置語系
            nSetting.m_LastUseLanguage = NormalSetting.GetDeviceLocalization();
        }
        nSetting.m_bNeverGameOver = cfg["Game"]["NeverGameOver"].BoolValue;
        nSetting.m_bEndRoundAsk = cfg["Game"]["EndRoundAsk"].BoolValue;
        //延遲值
        m_EnableDelay = false;
            
        // Delay stays off unless the file explicitly contains the key.
        if (cfg["Game"].Contains("Delay"))
        {
            m_EnableDelay = cfg["Game"]["Delay"].BoolValue;
        }

        //音效
        SoundSetting sSetting = m_SoundSettingSystem.GetSoundSetting();

        // Volume rates are stored as integers and copied straight into the sound setting object.
        sSetting.m_MusicVolumeRate = cfg["Sound"]["MusicVolumeRate"].IntValue;
        
        sSetting.m_EffectVolumeRate = cfg["Sound"]["EffectVolumeRate"].IntValue;
        
        sSetting.m_SpeechVolumeRate = cfg["Sound"]["SpeechVolumeRate"].IntValue;
        
        sSetting.m_EnvironmentVolumeRate = cfg["Sound"]["EnvironmentVolumeRate"].IntValue;
        
        sSetting.m_MenuVolumeRate = cfg["Sound"]["MenuVolumeRate"].IntValue;

        //--------------------------------------------------------------
        
        //檢查設定檔
        CheckSetting();

    }
    
    //存遊戲設定
    public void SaveSettings(bool isNewSettings)
    {
        // With isNewSettings false, an existing file is loaded and updated so that unrelated
        // entries survive; with true, the file is rebuilt from scratch.
        Configuration cfg;

        string destFile = ResourceLocPath.GetSettingsFilePath();

        if (!isNewSettings)
        {
            if (File.Exists(destFile))
            {
                cfg = Configuration.LoadFromFile(destFile);
            }
            else
            {
                cfg = new Configuration();
            }
        }
        else
        {
            cfg = new Configuration();
        }
        
        //版本更新
        cfg["Settings"]["Version"].FloatValue = GameDefine.GAME_UPDATE_VERSION;

        // Every value written below comes from the live setting objects, so those systems must
        // already exist.
        QualitySetting qSet = m_QualitySettingSystem.GetQualitySet();
        
        cfg["Video"]["Color"].BoolValue = qSet.m_EnableColor;
        
        cfg["Video"]["Fog"].BoolValue = qSet.m_EnableFog;
        
        //--------------------------------------------------------------

        NormalSetting nSetting = m_NormalSettingSystem.GetNormalSetting();

        cfg["Game"]["SupSkill"].BoolValue = nSetting.m_bSupSkillShow;
        
        cfg["Game"]["UICommand_x"].FloatValue = nSetting.m_UICommandPosition.x;
        cfg["Game"]["UICommand_y"].FloatValue = nSetting.m_UICommandPosition.y;
        
        cfg["Game"]["GridLine"].BoolValue = nSetting.m_bGridLineSwitch;
        
        cfg["Game"]["AutoPlayUIStory"].BoolValue = nSetting.m_bAutoPlayUIStory;
        
        // The enum is written as its integer value, matching how LoadSettings reads it back.
        cfg["Game"]["LastUseLanguage"].IntValue = (int)nSetting.m_LastUseLanguage;
        
        cfg["Game"]["NeverGameOver"].BoolValue = nSetting.m_bNeverGameOver;

        cfg["Game"]["EndRoundAsk"].BoolValue = nSetting.m_bEndRoundAsk;
        
        //--------------------------------------------------------------        
        
        SoundSetting sSetting = m_SoundSettingSystem.GetSoundSetting();
        
        cfg["Sound"]["MusicVolumeRate"].IntValue = sSetting.m_MusicVolumeRate;
        
        cfg["Sound"]["EffectVolumeRate"].IntValue = sSetting.m_EffectVolumeRate;
        
        cfg["Sound"]["SpeechVolumeRate"].IntValue = sSetting.m_SpeechVolumeRate;
        
        cfg["Sound"]["EnvironmentVolumeRate"].IntValue = sSetting.m_EnvironmentVolumeRate;
        
        cfg["Sound"]["MenuVolumeRate"].IntValue = sSetting.m_MenuVolumeRate;
        
        //--------------------------------------------------------------
        cfg.SaveToFile(destFile);
        
    }
    
    //檢查設定
    void CheckSetting()
    {
    }
	//====================================================================
	//Debug版新遊戲
	public void CreateTestGameData()
	{
		// Resets game and quest data as StartNewGame does, but queues no opening script, and then
		// adds the roles defined by a TestGameData component, if there is one.
		m_GameDataSystem.NewGame();
		
		//--------------------------------------------------------------
		
		//初始化QuestSystem
		m_QuestSystem.NewGame();
		//--------------------------------------------------------------

		TestGameData test = GetComponent<TestGameData>();
		
		if (null != test)
		{
			// roleID and armyID are read at the same index, so armyID needs at least as many
			// entries as roleID; every role uses the same Level.
			for(int index = 0; index < test.roleID.Length; ++index)
			{
				RoleData newRole = m_GameDataSystem.CreateRoleData(test.roleID[index], test.armyID[index], test.Level, true);
				
				m_GameDataSystem.AddToRoleList(newRole);
			}
		}
	}

    public void PlayMovie(string video)
	{
        // Forwards to the movie system, which is created in InitGameSystem.
        m_MovieSystem.PlayMovie(video);
	}

    //全域讀檔
    public void GlobalLoad(GameFileStream gameFileStream)
    {
        // Reads the single global flag; the order must match GlobalSave.
        FinishTheGame = gameFileStream.ReadBool();
    }


    //全域存檔
    public void GlobalSave(GameFileStream gameFileStream)
    {
        // Writes the same single bool that GlobalLoad reads, in the same position.
        gameFileStream.WriteBool(FinishTheGame);
    }

    //遊戲成癮防治
    IEnumerator AntiGameAddiction()
    {
        //單位為秒 現在設為3小時
        float awakeTime = 10800;

        // Every three hours, and only while the language is Simplified Chinese, checks once per
        // second until the big map is on top. It then shows the reminder box and waits frame by
        // frame until that box is no longer the current state, and only after that starts the next
        // three-hour wait.
        while (true)
        {
            yield return new WaitForSeconds(awakeTime);

            // The language is checked again inside the loop because it can change while waiting
            // for the big map.
            if (m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
            {
                bool PopMessage = false;

                while (true)
                {
                    GameState state = GetCurrentGameState();

                    if (state != null)
                    {
                        // The reminder appears only on the big map, so it never interrupts a
                        // battle or a story.
                        if (state.name == "BigMapState")
                        {
                            if (m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
                            {
                                PushOkBox(GameDefine.AntiGameAddictionMessageID);

                                yield return null;

                                // Waits one frame before each check so that the pushed box has
                                // become the current state before its name is compared.
                                while (true)
                                {
                                    yield return null;

                                    GameState okBoxState = GetCurrentGameState();

                                    if (okBoxState.name != "OKCancelBoxState")
                                    {
                                        break;
                                    }
                                }

                                PopMessage = true;
                            }
                            else
                            {
                                // If the language changed while waiting, the loop exits without
                                // showing a message.
                                PopMessage = true;
                            }
                        }
                    }

                    //retry delay
                    yield return new WaitForSeconds(1f);

                    // The one-second wait runs even after a message was shown, before the loop
                    // exits.
                    if (PopMessage)
                    {
                        break;
                    }
                }

                PopMessage = false;
            }

            yield return null;
           
        }
    }
    
    //設資源讀取語言
    public void SetLanguage(ENUM_LanguageType language)
    {
        // Returns early when the language is unchanged, so the load path is not reset needlessly.
        if (m_NowLanguageType == language)
        {
            return;
        }
		
        m_NowLanguageType = language;
        
        // Only priority slot 0 is replaced with the language folder.
        ResourceManager.Instance.SetAllPriorityLoadPath(0, Utility.LanguageTypeToFolderString(m_NowLanguageType));
    }

    public void changeFirstState()
    {
        if (null != m_DebugSetting)
        {

            // ACTTOOL opens the action tool; CUTSCENE and every other editor type open
            // GameMenuState. Without a debug setting, nothing happens.
            switch (m_DebugSetting.editor)
            {
                case EOA4_DebugSetting.EditorType.ACTTOOL:
                    {
                        changeStateByLoading("ActToolState");
                    }
                    break;
                case EOA4_DebugSetting.EditorType.CUTSCENE:
                    {
                        changeStateByLoading("GameMenuState");
                    }
                    break;
                default:
                    {
                        changeStateByLoading("GameMenuState");
                    }
                    break;
            }
        }
    }

    public void AfterLoadingDBFState()
    {
        // Runs after DBF loading: the guide system finishes the setup that needs DBF data, and
        // then the system-wide save data is loaded.
        m_AngelGuideSystem.InitializeAfterDBFLoaded();

        m_SaveloadSystem.LoadSystemData();
    }

    public bool GetPurchasedState() 
    {
        // Returns false when the product info file is missing. When the file exists, it compares
        // the file's first line with the MD5 of the device ID and returns true only if they match.
        bool isNotPurchased = true;

        string fi = ResourceLocPath.GetProductInftoFilePath();

        //如果沒有就是試玩版(2)
        //如果有且與系統的dui相同就是(1)
        //有但不相同,或沒讀到就是刪檔重測(0)
        if (!File.Exists(fi))
        {
            isNotPurchased = false;
        }
        else
        {
            string line = null;
            using (StreamReader sr = new StreamReader(fi))
            {
                line = sr.ReadLine();
            }

            string Deviceid = SystemInfo.deviceUniqueIdentifier;
            InAppBillingCheckState checkState = EOA4Application.instance.GetGameStateByName("InAppBillingCheckState") as InAppBillingCheckState; 
            // The hash comes from the billing state's Md5Sum, so the file has to hold a value made
            // the same way.
            Deviceid = checkState.Md5Sum(Deviceid);

            // Plain string comparison, so case and whitespace differences in the file's line count
            // as a mismatch.
            if (line != Deviceid)
            {
                isNotPurchased = false;
            }
        }

        return isNotPurchased;
    }
}
