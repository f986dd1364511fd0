/*
 * Runs one turn-based grid battle from setup to reward. Start loads the stage row, grid, GUI and
 * the victory, loss and bonus condition tables, and hooks static tile and unit events; ready then
 * applies role data and raises a deferred round-1 event. startRound and changeToNextPhase move the
 * round counter and the current faction forward through the game-state stack. Unit deaths,
 * completed actions and new rounds rerun checkStageStatus, which tests each condition through a
 * delegate table indexed by purpose type. backupRound snapshots each round into BackupData for
 * restoreRound and Save, DoStageClear pays rank-scaled rewards, and Initialize must run once
 * before Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StageSystem : ISerializeGameFileStream
{
	public delegate void TileEvent(Tile tile);
	public delegate void TileMouseButtonEvent(Tile tile, int button);
	public delegate void stageClear(int questGUID, int stageGUID);
	public delegate void battleStart();
	public delegate void battleEnd(Faction.FACTION factionID);
	public delegate void newRound(int turnID);
	public delegate void newPhase(int factionID);
	public delegate void NPCSpawn(int turnID, List<UnitTB> NPCs);
	/// <summary>
	/// Signature of each entry in checkCondition: returns whether one stage condition row is
	/// currently met.
	/// </summary>
	public delegate bool CheckConditionPurpose(StageConditionDBF dbf);
	/// <summary>
	/// Length of userDefalutValue; checkPurpose9 compares this many condition values, and each
	/// round snapshot copies this many counters.
	/// </summary>
	public const int UserDefaultCount = 3;
	/// <summary>
	/// True from Start until Stop. checkStageStatus and the death bookkeeping in onUnitDestroyed do
	/// nothing while it is false, and restoreRound clears it while it destroys and rebuilds units.
	/// </summary>
	private bool isPlaying = false;
	/// <summary>
	/// When set, OnNewPhase and OnNewRound skip raising their events, and CheckLoadStage returns
	/// it, which stops the auto-save in OnNPCSpawn.
	/// </summary>
	public bool skipOnNewPhaseAndNewRound = false;
	public int stageGUID = 0;
	public int questGUID = 0;
	private StageDBF stageDBF;
	public bool StartEventDone = false;
	public bool EndEventDone = false;
	/// <summary>
	/// Set by checkStageStatus once a win, a loss or the round limit is reached; Start and Stop
	/// reset it.
	/// </summary>
	public bool StageClear = false;
	// start selecting roles
	public Dictionary<int, RoleData> roleList;
	/// <summary>
	/// RoleAbility per role GUID: eAlloy roles from the input list plus player units already on the
	/// grid (added in InitializeSelectRoles); ready reads level and army from it.
	/// </summary>
	public Dictionary<int, RoleAbility> tempRoleList;
	public bool EndOfGame = false;
	/// <summary>
	/// Role GUIDs picked for this stage. Created in Initialize, so Start's Clear needs Initialize
	/// first; getSelectedRolesInRoleList maps them to experience rewards, and each round snapshot
	/// saves and restores them.
	/// </summary>
	public List<int> chooseGUID = null;
	public HashSet<int> ignoreGUID = null;
	/// <summary>
	/// Role IDs of player units already standing on the grid; the role-selection hover handlers
	/// leave their tiles alone.
	/// </summary>
	public HashSet<int> forceChooseGUID = null;	
	/// <summary>
	/// Number of tiles open for placement, counted in InitializeSelectRoles.
	/// </summary>
	public int maxChooseCount = 0;

	// conditions
	public Dictionary<int, bool> victoryConditionList;
	public Dictionary<int, bool> loseConditionList;
	public Dictionary<int, bool> bonusConditionList;
	/// <summary>
	/// Indexed by the integer value of StagePurposeType; initCheckCondition fills nine slots and
	/// checkStageCondition calls the slot named by a row's purpose type.
	/// </summary>
	private CheckConditionPurpose[] checkCondition = new CheckConditionPurpose[(int)StagePurposeType.MAX];
	// end of conditions

	// actions
	public GridManager gridManager;
	/// <summary>
	/// Incremented by startRound and restored by restoreRound; condition checks compare it,
	/// onActionCompleted trims History to it, and a value above 99 makes checkStageStatus fail the
	/// stage.
	/// </summary>
	public int roundID = 0;
	/// <summary>
	/// Every unit registered through addUnit; the same unit is also kept in its faction's
	/// allUnitList.
	/// </summary>
	public List<UnitTB> allUnits = new List<UnitTB>();
	/// <summary>
	/// Position in the list equals factionID; getFaction appends factions on demand to keep that
	/// true.
	/// </summary>
	public List<Faction> allFactions = new List<Faction>();
	/// <summary>
	/// -1 means no phase is running; changeToNextPhase steps it up by one per phase.
	/// </summary>
	private int currentFactionID = -1;

	/// <summary>
	/// Previous controlled unit, saved only when setControlledUnit(null) drops control.
	/// </summary>
	private UnitTB lastControlledUnit = null;
	private UnitTB controlledUnit = null;
	private Tile selectedTile = null;
	/// <summary>
	/// First unit picked in a placement swap; null when no swap is pending.
	/// </summary>
	private UnitTB switchUnit = null;
	public event TileEvent OnMouseEnter = null;
	public event TileEvent OnMouseExit = null;
	public event TileEvent OnMouseOver = null;
	public event TileMouseButtonEvent OnMouseDown = null;
	public event TileMouseButtonEvent OnMouseUp = null;
	private StageInfo stageInfo = null;
	public GameObject eventInfo = null;
	public event stageClear onStageClear = null;
	public event battleStart onBattleStart = null;
	public event battleEnd onBattleEnd = null;

	public event newRound onNewRound = null;
	public event newPhase onNewPhase = null;
	public event NPCSpawn onNPCSpawn = null;
	public UnitTB FightAttacker = null;
	public UnitTB FightDefender = null;
	public UISelectRoles uiSelectRoles = null;
	public UICommand uiCommand = null;
	public UIUnitInfo uiUnitInfo = null;
	public UIVS uiVS = null;
	public UIHUD uiHUD = null;
	public UIDamage uiDamage = null;
	public UIStageMap uiMap = null;
	public UISkillTip uiSkillTip = null;
	public UITileInfo uiTileInfo = null;
	public UILootDrop uiLootDrop = null;
	public UIAILoading uiAILoading = null;
	public UIStageClear uiStageClear = null;
	public UIReward uiReward = null;
	
	// system
	private AngelGuideSystem angelPictureSystem = null;
	private GameDataSystem gameDataSystem = null;
	/// <summary>
	/// NONE while the battle is undecided; checkStageStatus sets SUCCESS or FAIL.
	/// </summary>
	public STAGE_STATUS stageStatus = STAGE_STATUS.NONE;
	private StageBonusData stageBonus = null;
	/// <summary>
	/// Holds CurrentRound, the latest snapshot, and History, the per-round snapshots used by
	/// restoreRound; Start reuses LoadData here when a save was loaded.
	/// </summary>
	private StageRuntimeData BackupData = null;
	/// <summary>
	/// Set by Load from a save stream and handed to BackupData by the next Start.
	/// </summary>
	private StageRuntimeData LoadData = null;

	/// <summary>
	/// Last player-faction unit selected; CheckMouseCursor uses it to decide whether a tile shows
	/// Attack.
	/// </summary>
	private UnitTB lastPlayerUnit = null;
	/// <summary>
	/// Counters raised by stage events; checkPurpose9 compares them with condition values,
	/// RestoreSpecialCase reads index 0, and round snapshots carry all of them.
	/// </summary>
	public int[] userDefalutValue = new int[UserDefaultCount]{0,0,0};
	/// <summary>
	/// Money picked up during the battle; runStageBonus adds it on top of the prize.
	/// </summary>
	public int AddOnMoney = 0;
	public List<int> AddOnAngelGuide = new List<int>();
	/// <summary>
	/// Counted by runPurgeEvent and added to gameDataSystem only on quest stages in DoStageClear.
	/// </summary>
	private int PurgeCount = 0;
	public bool TileEffect = false;
	private CursorType mouseCursor = CursorType.Normal;

	public bool isEndBattle()
	{
		// True once checkStageStatus has recorded success or failure.
		return stageStatus != STAGE_STATUS.NONE;
	}

	public StageRuntimeData getBackupData()
	{
		return BackupData;
	}

	public StageRuntimeData getLoadData()
	{
		return LoadData;
	}

	public void Initialize()
	{
		// Sets static back-references so grid, tiles, units, spawns and loot reach this instance,
		// and registers the condition checks. It should run only once, because initCheckCondition
		// appends with +=.
		roundID = 0;
		chooseGUID = new List<int>();
		GridManager.stageSystem = this;
		Tile.stageSystem = this;
		UnitTB.stageSystem = this;
		SpawnInfo.stageSystem = this;
		LootDrop.stageSystem = this;
		SkillSystem.GetTile = GetTile;
		initCheckCondition();
		angelPictureSystem = EOA4Application.instance.m_AngelGuideSystem;
		gameDataSystem = EOA4Application.instance.m_GameDataSystem;
		stageBonus = new StageBonusData ();
		EndOfGame = false;
	}
	
	public void setFactionID(int id)
	{
		currentFactionID = id;
	}

	public void Start(EOA4Application application, int StageGUID, int QuestGUID, Dictionary<int, RoleData> inRoleList)
	{
		// Resets per-stage state; calling Start a second time without Stop would subscribe every
		// handler below twice.
		SkillSystem.ClearCollider();
		ignoreGUID = new HashSet<int>();
		stageStatus = STAGE_STATUS.NONE;
		stageGUID = StageGUID;

		gameDataSystem.stageID = stageGUID;
		stageDBF = GameDataDB.StageDB.GetData(stageGUID);

		questGUID = QuestGUID;
		StartEventDone = EndEventDone = StageClear = false;
		chooseGUID.Clear();

		// Needs a StageInfo in the loaded scene; FindObjectOfType returns null when there is none.
		stageInfo = GameObject.FindObjectOfType<StageInfo>();
		stageInfo.Openning = GameObject.Find("OpenningInfo");

		// If the scene has no grid, a prefab named from the stage row plus "_GridManager" is
		// loaded and placed under StageInfo at its position; if that load returns null,
		// gridManager stays null.
		if(null == stageInfo.gridManager)
		{
			GameObject obj = ResourceManager.Instance.GetFightObject(stageDBF.StageInfo + "_GridManager");
			if(null != obj)
			{
				obj.name = "GridManager";
				obj.transform.parent = stageInfo.transform;
				obj.transform.position = stageInfo.transform.position;
				stageInfo.gridManager = obj.GetComponent<GridManager>();
			}
		}

		gridManager = stageInfo.gridManager;
		// GUI is created before the unit events are hooked, since onUnitDestroyed and
		// onActionCompleted call uiHUD and uiDamage.
		LoadGUI();
		// Each subscription here has a matching removal in Stop.
		Tile.onMouseUp += TileMouseUp;
		Tile.onMouseDown += TileMouseDown;
		Tile.onMouseEnter += TileMouseEnter;
		Tile.onMouseExit += TileMouseExit;
		Tile.onMouseOver += TileMouseOver;
		currentFactionID = -1;
		roundID = 0;
		eventInfo = GameObject.Find("EventInfo");

		UnitTB.onUnitCreatedE += onUnitCreated;
		UnitTB.onUnitDestroyedE += onUnitDestroyed;
		UnitTB.onActionCompletedE += onActionCompleted;

		for(int i=0;i<userDefalutValue.Length;i++)
		{
			userDefalutValue[i] = 0;
		}
		// A new dictionary, so adding to or clearing the caller's map later does not change this
		// stage's lookup.
		roleList = new Dictionary<int, RoleData>(inRoleList);

		tempRoleList = new Dictionary<int, RoleAbility>();
		// Only eAlloy roles get a RoleAbility now; other preplaced player roles are added in
		// InitializeSelectRoles.
		foreach(RoleData rd in roleList.Values)
		{
			if(rd.Type == UnitType.eAlloy)
			{
				RoleAbility ra = gameDataSystem.CreateRoleAbility(rd.roleGUID, rd.armyGUID, rd.Lv);
				ra.Role.Type = rd.Type;
				tempRoleList.Add(ra.Role.roleGUID, ra);
			}
		}

		victoryConditionList = new Dictionary<int, bool>();
		// Zero entries and repeats are skipped, e.g. WinCondition {12, 0, 12} gives one entry 12 →
		// false.
		foreach(int conditionID in stageDBF.WinCondition)
		{
			if(conditionID != 0 && !victoryConditionList.ContainsKey(conditionID))
			{
				victoryConditionList.Add(conditionID, false);
			}
		}

		loseConditionList = new Dictionary<int, bool>();
		foreach(int conditionID in stageDBF.LoseCondition)
		{
			if(conditionID != 0 && !loseConditionList.ContainsKey(conditionID))
			{
				loseConditionList.Add(conditionID, false);
			}
		}

		bonusConditionList = new Dictionary<int, bool>();
		foreach(int conditionID in stageDBF.BounsCondition)
		{
			if(conditionID != 0 && !bonusConditionList.ContainsKey(conditionID))
			{
				bonusConditionList.Add(conditionID, false);
			}
		}
		EndOfGame = false;

		isPlaying = true;
		AddOnAngelGuide.Clear();
		AddOnMoney = 0;
		lastPlayerUnit = null;
		PurgeCount = 0;
		TileEffect = false;

		//初始化關卡戰鬥獎勵
		uiLootDrop.SetMoney (AddOnMoney);
		uiLootDrop.SetCard (AddOnAngelGuide.Count);

		// A pending load becomes the backup, so its History and CurrentRound are there for
		// restoreRound; LoadData is cleared so the next Start begins fresh.
		if (LoadData == null) 
		{
			BackupData = new StageRuntimeData ();
		} 
		else 
		{
			BackupData = LoadData;
			LoadData = null;
		}

		application.PushState("EnterStageState");
	}

	/// <summary>
	/// Counts placement tiles and registers every player unit already on the grid: its role goes
	/// into forceChooseGUID, its tile is marked Hostile, and a default RoleAbility is built if
	/// tempRoleList lacks it.
	/// </summary>
	public void InitializeSelectRoles() 
	{
		maxChooseCount = 0;
		forceChooseGUID = new HashSet<int>();

		foreach(Tile t in gridManager.allTiles) 
		{
			if(t.openForPlacement) 
			{
				maxChooseCount ++;
			}
			if(t.unit != null && t.unit.isPlayerFaction()) 
			{
				int rid = t.unit.GetRoleID(); 
				forceChooseGUID.Add(rid);
				t.SetState(_TileState.Hostile);
				if(!tempRoleList.ContainsKey(rid))
				{
					RoleAbility ra = gameDataSystem.CreateRoleAbility(rid);
					tempRoleList.Add(rid, ra);
				}
			}
		}
	}
	
	public void Stop()
	{
		// Undoes Start in reverse; UnloadGUI writes the command panel position into the normal
		// settings before SaveSettings persists them.
		UnitTB.onActionCompletedE -= onActionCompleted;
		UnitTB.onUnitDestroyedE -= onUnitDestroyed;
		UnitTB.onUnitCreatedE -= onUnitCreated;
		Tile.onMouseUp -= TileMouseUp;
		Tile.onMouseDown -= TileMouseDown;
		Tile.onMouseEnter -= TileMouseEnter;
		Tile.onMouseExit -= TileMouseExit;
		Tile.onMouseOver -= TileMouseOver;
		UnloadGUI();
		EOA4Application.instance.SaveSettings(false);
		allUnits.Clear();
		allFactions.Clear();
		StartEventDone = EndEventDone = StageClear = false;
		isPlaying = false;
		BackupData = null;
		gameDataSystem.RoundID = 0;
	}

	public void ready()
	{
		// Applies level and army from tempRoleList to every UnitInfo whose m_GUID matches, before
		// stageInfo.Initialize runs.
		UnitInfo[] units = stageInfo.GetComponentsInChildren<UnitInfo>();
		foreach(UnitInfo info in units) 
		{
			if(tempRoleList.ContainsKey(info.m_GUID))
			{
				info.setLevel(tempRoleList[info.m_GUID].Role.Lv);
				info.setArmy(tempRoleList[info.m_GUID].Role.armyGUID);
			}
		}
		stageInfo.Initialize();
		InitializeSelectRoles();
		gridManager.InitializeindicatorHostile();
		// fake round 1
		StartCoroutine(FakeRound1());
	}

	IEnumerator FakeRound1()
	{
		// Waits one frame, so listeners that subscribe after ready returns still receive the
		// event.
		yield return null;
		if( onNewRound != null )
		{
			onNewRound(1);
		}
	}

	private void onUnitCreated(UnitTB unit) 
	{
		if(null != uiDamage) 
		{
			uiDamage.addUnit(unit);
		}
	}

	/// <summary>
	/// Removes the unit from the damage overlay and HUD, then, only while playing and only for
	/// units with EnabledDeadCount, drops loot, counts the death and rechecks the stage. Purged
	/// units and pets never raise deadCount.
	/// </summary>
	private void onUnitDestroyed(UnitTB unit) 
	{
		if(null != uiDamage) 
		{
			uiDamage.removeUnit(unit);
		}

		uiHUD.SetSpriteMasksComplete(unit);

		// restoreRound clears isPlaying while destroying units, so those deaths drop no loot and
		// count nothing.
		if(!isPlaying) 
		{
			// when changing state to end stage, it should not reach here.
			return;
		}
		if(!unit.EnabledDeadCount) 
		{
			return;
		}
		LootDrop loot = unit.GetComponent<LootDrop>();
		if(null != loot) 
		{
			loot.DropItem(unit);
		}

		Faction faction = getFaction(unit.factionID);
		
		if(!unit.IsPurge() && !unit.IsPet()) 
		{
			faction.deadCount++;
		}
		
		checkStageStatus();

	}

	private void onActionCompleted(UnitTB unit) 
	{
		// Drops snapshots newer than the current round, e.g. roundID 3 and History count 5 removes
		// indexes 4 and 3, leaving three entries; this discards later rounds after a restore to an
		// earlier one.
		while(BackupData.History.Count > roundID) 
		{
			BackupData.History.RemoveAt(BackupData.History.Count - 1);
		}
		checkStageStatus();
		uiHUD.SetSpriteMasksComplete(unit);
		uiHUD.ClearSelectMark();
	}
	
	/// <summary>
	/// Adds each stage panel by type name; UIStory is added only when absent, and UnloadGUI does
	/// not delete it, so it persists across stages.
	/// </summary>
	private void LoadGUI()
	{
		GameFramework.GUIManager guiManager = EOA4Application.instance.guiManager;
		uiSelectRoles = guiManager.AddGUI<UISelectRoles>(typeof(UISelectRoles).Name);
		uiCommand = guiManager.AddGUI<UICommand>(typeof(UICommand).Name);
		uiVS = guiManager.AddGUI<UIVS>(typeof(UIVS).Name);
		uiHUD = guiManager.AddGUI<UIHUD>(typeof(UIHUD).Name);
		uiDamage = guiManager.AddGUI<UIDamage>(typeof(UIDamage).Name);
		uiMap = guiManager.AddGUI<UIStageMap>(typeof(UIStageMap).Name);
		uiSkillTip = guiManager.AddGUI<UISkillTip>(typeof(UISkillTip).Name);
		uiTileInfo = guiManager.AddGUI<UITileInfo>(typeof(UITileInfo).Name);
		uiLootDrop = guiManager.AddGUI<UILootDrop>(typeof(UILootDrop).Name);
		uiAILoading = guiManager.AddGUI<UIAILoading>(typeof(UIAILoading).Name);
		uiStageClear = guiManager.AddGUI<UIStageClear>(typeof(UIStageClear).Name);
		uiReward = guiManager.AddGUI<UIReward>(typeof(UIReward).Name);

		if(null == guiManager.GetGUI(typeof(UIStory).Name))
		{
			UIStory uiStory = guiManager.AddGUI<UIStory>(typeof(UIStory).Name);
		}

		guiManager.Initialize();
		// Offsets the command panel by the position UnloadGUI stored at the end of the last stage.
		uiCommand.transform.position += new Vector3(EOA4Application.instance.m_NormalSettingSystem.GetNormalSetting().m_UICommandPosition.x, EOA4Application.instance.m_NormalSettingSystem.GetNormalSetting().m_UICommandPosition.y);
	}
	
	private void UnloadGUI()
	{
		// Stores the command panel position before the panel is deleted.
		EOA4Application.instance.m_NormalSettingSystem.GetNormalSetting().m_UICommandPosition.x = uiCommand.transform.position.x;
		EOA4Application.instance.m_NormalSettingSystem.GetNormalSetting().m_UICommandPosition.y = uiCommand.transform.position.y;
		GameFramework.GUIManager guiManager = EOA4Application.instance.guiManager;
		guiManager.DeleteGUI(typeof(UIDamage).Name);
		guiManager.DeleteGUI(typeof(UIHUD).Name);
		guiManager.DeleteGUI(typeof(UIVS).Name);
		guiManager.DeleteGUI(typeof(UIUnitInfo).Name);
		guiManager.DeleteGUI(typeof(UICommand).Name);
		guiManager.DeleteGUI(typeof(UISelectRoles).Name);
		guiManager.DeleteGUI(typeof(UIRoleList).Name);
		guiManager.DeleteGUI(typeof(UIStageMap).Name);
		guiManager.DeleteGUI(typeof(UISkillTip).Name);
		guiManager.DeleteGUI(typeof(UITileInfo).Name);
		guiManager.DeleteGUI(typeof(UILootDrop).Name);
		guiManager.DeleteGUI(typeof(UIAILoading).Name);
		guiManager.DeleteGUI(typeof(UIStageClear).Name);
		guiManager.DeleteGUI(typeof(UIReward).Name);
		uiSelectRoles = null;
		uiCommand = null;
		uiVS = null;
		uiHUD = null;
		uiDamage = null;
		uiMap = null;
		uiSkillTip = null;
		uiTileInfo = null;
		uiLootDrop = null;
		uiAILoading = null;
		uiStageClear = null;
		uiReward = null;
	}
	
	public void OnBattleStart()
	{
		// Dead counts restart at zero when the battle begins, so only deaths from here on count
		// toward conditions.
		foreach(Faction faction in allFactions)
		{
			faction.deadCount = 0;
		}

		AudioClip clip = ResourceManager.Instance.GetMusic(stageDBF.EnvironmentBGM);
		MusicControlSystem.PlayEnvironmentSound(clip, 1.0f,true);
		Debug.Log("OnBattleStart");
		if( onBattleStart != null ) 
		{
			onBattleStart();
		}
	}
	
	public void OnBattleEnd(Faction.FACTION vicFactionID) 
	{
		MusicControlSystem.FadeStopEnvironmentSound();
		MusicControlSystem.Fade_StopBackgroundMusic(1.0f);
		Debug.Log("OnBattleEnd " + vicFactionID);
		if( onBattleEnd != null ) 
		{
			onBattleEnd(vicFactionID);
		}
	}
	
	/// <summary>
	/// Raises onNewPhase unless skipped, then picks player or other-phase music; in any non-player
	/// phase the command panel is hidden.
	/// </summary>
	public void OnNewPhase() 
	{
		Debug.Log("OnNewPhase " + currentFactionID);
		if(skipOnNewPhaseAndNewRound == false && onNewPhase != null) 
		{
			onNewPhase(currentFactionID);
		}

		AudioClip clip;
		if (isPlayerPhase())
		{
			clip = ResourceManager.Instance.GetMusic(stageDBF.PlayerPhaseBGM);
		}
		else
		{
			clip = ResourceManager.Instance.GetMusic(stageDBF.OthersPhaseBGM);
			// hide uicommand
			uiCommand.Hide();
		}
		MusicControlSystem.PlayBackgroundMusic(clip, true);
	}

	public void OnEndPhase() 
	{
		// Drops control first, then moves each living unit of the ending faction back to its
		// pre-fight state; a copy is iterated so changes to allUnitList during the loop cannot
		// break enumeration.
		setControlledUnit(null);
		Faction faction = getCurrentFaction();
		if(null != faction) 
		{
			UnitTB[] list = faction.allUnitList.ToArray();
			foreach(UnitTB unit in list) 
			{
				if(unit.IsDestroyed()) 
				{
					continue;
				}
				unit.changeToPreFightState();
			}
		}
	}
	
	/// <summary>
	/// Raises onNewRound unless skipped, refreshes the HUD, runs the stage's round event, then
	/// rechecks conditions so round-count conditions see the new roundID.
	/// </summary>
	public void OnNewRound() 
	{
		Debug.Log("OnNewRound " +  roundID);
		if(skipOnNewPhaseAndNewRound == false && onNewRound != null) 
		{
			onNewRound(roundID);
		}

		uiHUD.SetRoundNumber(roundID);
		uiHUD.ClearSpriteMasks();
		uiHUD.SetSpriteMasksAll();

		runRoundEvent();
		checkStageStatus();

	}

	/// <summary>
	/// An empty name returns false without reaching the event system; the name must not be null,
	/// since Length is read first.
	/// </summary>
	public bool runEvent(string EventName, System.Object obj, bool now)
	{
		if( EventName.Length > 0 )
		{
			return EOA4Application.instance.m_EventSystem.AddScript(EventName, obj, now);
		}

		return false;
	}

	public bool runEvent(string EventName)
	{
		if( EventName.Length > 0 )
		{
			return EOA4Application.instance.m_EventSystem.AddScript(EventName);
		}

		return false;
	}

	public bool runStartEvent()
	{
		return runEvent(stageDBF.StartEvent);
	}

	public bool runEndEvent()
	{
		return runEvent(stageDBF.EndEvent);
	}

	/// <summary>
	/// This class is not a MonoBehaviour, so coroutines run on the application instance.
	/// </summary>
	public Coroutine StartCoroutine(IEnumerator enumerator)
	{
		return EOA4Application.instance.StartCoroutine(enumerator);
	}

	public void ResetAllFactionsAction() 
	{
		// Clears flags on a copy of allUnits, then sets currentFactionID to -1 so the next
		// changeToNextPhase starts at faction 0, with every faction marked not done.
		UnitTB[] units = allUnits.ToArray();
		foreach(UnitTB unit in units) 
		{
			unit.ClearAllFlag();
		}
		currentFactionID = -1;
		foreach(Faction faction in allFactions) 
		{
			faction.factionDone = false;
		}
	}

	public void TileMouseEnter(Tile tile)
	{
		if(OnMouseEnter != null) 
		{
			OnMouseEnter(tile);
		}
	}

	public void TileMouseExit(Tile tile)
	{
		if(OnMouseExit != null) 
		{
			OnMouseExit(tile);
		}
	}

	public void TileMouseOver(Tile tile)
	{
		if(OnMouseOver != null) 
		{
			OnMouseOver(tile);
		}
	}

	public void TileMouseUp(Tile tile, int button)
	{
		if(OnMouseUp != null) 
		{
			OnMouseUp(tile, button);
		}
	}

	public void TileMouseDown(Tile tile, int button)
	{
		if(OnMouseDown != null) 
		{
			OnMouseDown(tile, button);
		}
	}

	public void pushMoveState()
	{
		EOA4Application.instance.PushState("MoveState");
	}

	/// <summary>
	/// A null tile drops control and remembers the old unit; an empty tile only deselects and keeps
	/// the controlled unit. Any unit tile is selected and framed by the camera, but control changes
	/// only when the unit belongs to the current faction.
	/// </summary>
	public void setControlledUnit(Tile tile) 
	{
		if(null == tile) 
		{
			gridManager.deSelectTile();
			lastControlledUnit = controlledUnit;
			controlledUnit = null;
			return;
		}
		if(null == tile.unit) 
		{
			gridManager.deSelectTile();
			return;
		}

		// select unit
		selectTile(tile);
		if(null != tile.unit) 
		{
			CameraControl.instance.AutoMoveCam(tile.transform.position);
			setLastPlayerUnit(tile.unit);
		}
		if(tile.unit.factionID != getCurrentFaction().factionID) 
		{
			// should not control
			return;
		}
		if(null != controlledUnit && controlledUnit.factionID != currentFactionID) 
		{
			// dead unit should not be controlled
			return;
		}
		controlledUnit = tile.unit;
	}

	public UnitTB getLastControlledUnit() 
	{
		return lastControlledUnit;
	}
	
	public UnitTB getControlledUnit() 
	{
		return controlledUnit;
	}
	
	/// <summary>
	/// Indexes the faction list by the PLAYER value; i must be within that faction's unit list.
	/// </summary>
	public UnitTB getPlayerUnit(int i) 
	{
		Faction player = allFactions[(int)Faction.FACTION.PLAYER];
		return player.allUnitList[i];
	}
	
	/// <summary>
	/// Negative IDs return null; any other ID grows the list first, e.g. with 2 factions, asking
	/// for 4 adds factions 2, 3 and 4 with matching IDs and returns the last.
	/// </summary>
	public Faction getFaction(int factionID) 
	{
		if(factionID < 0) 
		{
			return null;
		}
		while(factionID >= allFactions.Count) 
		{
			allFactions.Add(new Faction());
			allFactions[allFactions.Count - 1].factionID = allFactions.Count - 1;
		}
		if(allFactions.Count > factionID) 
		{
			return allFactions[factionID];
		} 
		else 
		{
			return null;
		}
	}
	
	public Faction getCurrentFaction() 
	{
		return getFaction(currentFactionID);
	}

	/// <summary>
	/// With no active faction (currentFactionID -1) the phase counts as done.
	/// </summary>
	public bool isCurrentPhaseDone() 
	{
		Faction faction = getCurrentFaction();
		if(faction != null) 
		{
			return faction.factionDone;
		}
		return true;
	}
	
	/// <summary>
	/// When a phase is active, pops game states until RoundState is on top, ends the phase, then
	/// moves to the next faction and pushes PhaseState. Returns false, leaving currentFactionID
	/// unchanged, once the next ID reaches MOVETARGET.
	/// </summary>
	public bool changeToNextPhase() 
	{
		Faction faction = getCurrentFaction();
		if(faction != null) 
		{
			for(GameFramework.GameState state = EOA4Application.instance.GetCurrentGameState(); state != null; state = EOA4Application.instance.GetCurrentGameState()) 
			{
				if(state.name != "RoundState") 
				{
					EOA4Application.instance.PopState();
				} 
				else 
				{
					break;
				}
			}
		}

		OnEndPhase();
		
		int factionID = currentFactionID + 1;
		if(factionID >= (int)Faction.FACTION.MOVETARGET) 
		{
			return false;
		}
		currentFactionID = factionID;
		getCurrentFaction().reset();
		stageInfo.AISys.SetFaction( getCurrentFaction() );

		EOA4Application.instance.PushState("PhaseState");
		return true;
	}
	
	public void changeToEndRound() 
	{
		EOA4Application.instance.PushStateAndPopLastState("EndRoundState");
	}

	public void pushSystemOptionState()
	{
		SystemOptionState sos = EOA4Application.instance.GetGameStateByName("SysOptionState") as SystemOptionState;
		// The option to return to the big map is hidden on combo stages.
		sos.ShowGotoBigMap = !isComboStage();
		EOA4Application.instance.PushState("SysOptionState");
	}
	
	public void pushStageMapState() 
	{
		HideBackGroundUI();
		EOA4Application.instance.PushState("StageMapState");
	}

	public void pushRoundHistoryState() 
	{
		HideBackGroundUI();
		EOA4Application.instance.PushState("RoundHistoryState");
	}

	public void pushShowPicState(int groupID)
	{
		FSM_ShowPic fsm = EOA4Application.instance.GetGameStateByName("ShowPicState") as FSM_ShowPic;
		fsm.groupID = groupID;
		EOA4Application.instance.PushState("ShowPicState");
	}

	/// <summary>
	/// Advances the round and resets all factions; the message box appears only at the step where
	/// roundID becomes exactly 90.
	/// </summary>
	public void startRound()
	{
		roundID++;
		ResetAllFactionsAction();

		if (roundID == 90)
		{
			EOA4Application.instance.PushOkBox(2016);
		}
	}

	/// <summary>
	/// Writes a fresh snapshot into CurrentRound and adds it to History only if no entry has the
	/// same RoundID, so History keeps the first snapshot of each round while later ones in that
	/// round only replace CurrentRound.
	/// </summary>
	public void backupRound() 
	{
		if(BackupData == null) 
		{
			BackupData = new StageRuntimeData();
		}
		BackupData.CurrentRound = new RoundData();
		serializeStageRuntimeData(BackupData.CurrentRound, true);

		// has id not in hisotry
		bool has = false;
		foreach(RoundData data in BackupData.History) 
		{
			if(data.RoundID == BackupData.CurrentRound.RoundID) 
			{
				has = true;
				break;
			}
		}

		if(!has) 
		{
			BackupData.History.Add(BackupData.CurrentRound);
		}
	}

	/// <summary>
	/// Round -1 restores CurrentRound; any other value is a History index, not a RoundID. All units
	/// are destroyed and rebuilt from the snapshot with isPlaying off, then play resumes at faction
	/// 0 and unused assets are unloaded.
	/// </summary>
	public void restoreRound(int Round) 
	{
		bool playing = isPlaying;
		isPlaying = false;
		RoundData restoreData = null;
		if(Round == -1) 
		{
			restoreData = BackupData.CurrentRound;
		} 
		else 
		{
			restoreData = BackupData.History[Round];
		}
		// destroy all units
		UnitTB[] units = allUnits.ToArray();
		foreach(UnitTB unit in units) 
		{
			unit.SetHP(0);
			unit.DestroySelf(true, false, false);
		}
		allUnits.Clear();
		allFactions.Clear();
		
		serializeStageRuntimeData(restoreData, false);
		isPlaying = playing;
		currentFactionID = 0;
		gameDataSystem.RoundID = roundID;

		RestoreSpecialCase();

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// For one stage GUID, sets a named scene object's step from userDefalutValue[0], since that
	/// value is not rebuilt with the units.
	/// </summary>
	private void RestoreSpecialCase()
	{
		if(stageGUID == 505)
		{
			GameObject bossObj = GameObject.Find("S_023_scene/BOSS new");
			if(bossObj)
			{
				BossStatus bossStatus = bossObj.GetComponent<BossStatus>();
				int step = userDefalutValue[0];
				bossStatus.SetStep(step);
			}
		}
	}

	/// <summary>
	/// Rewards are always computed; quest completion and the purge count apply only when questGUID
	/// is nonzero.
	/// </summary>
	public void DoStageClear()
	{
		runStageBonus();
		if (questGUID != 0)
		{
			//如果不是連續戰鬥的才算
			DoFinishQuestID();

			gameDataSystem.PurgeCount += PurgeCount;
		}

		if(onStageClear != null) 
		{
			onStageClear(questGUID, stageGUID);
		}
	}

	/// <summary>
	/// Records the quest only for a quest stage whose row has ComboStage 0.
	/// </summary>
	public void DoFinishQuestID () 
	{
		if (questGUID != 0 && stageDBF.ComboStage == 0)
		{
			EOA4Application.instance.m_QuestSystem.m_finishQuestID = questGUID;
		}
	}

	/// <summary>
	/// Selects and draws the walk range of the controlled unit from its stored last position when
	/// there is one, otherwise from its occupied tile.
	/// </summary>
	public void drawMoveScope() 
	{
		UnitTB unit = getControlledUnit();
		if(null != unit) 
		{
			UnitPosition lastPosition = unit.getLastPosition();
			if(lastPosition != null) 
			{
				selectTile(lastPosition.tile);
				gridManager.resetWalkableList(lastPosition.tile, unit);
			} 
			else 
			{
				selectTile(unit.occupiedTile);
				gridManager.resetWalkableList(unit.occupiedTile, unit);
			}
		}
	}

	public void endPhase() 
	{
		Faction faction = getCurrentFaction();
		faction.allDone();
	}

	public bool EnableFogOfWar() 
	{
		return false;
	}

	public void DisplayMessage(Vector3 position, string message, Color color) 
	{
		uiDamage.addMessage(position, message, color);
	}

	public void DisplayMiss(Vector3 position) 
	{
		uiDamage.addMiss(position);
	}

	public void DisplayBuff(Vector3 position, string message) 
	{
		uiDamage.addBuff(message, position);
	}

	public void DisplayDeBuff(Vector3 position, string message) 
	{
		uiDamage.addDeBuff(message, position);
	}

	public void DisplayDamageOverlay(Vector3 position, string str, Color color, bool Critical) 
	{
		uiDamage.addDamage(str, position, color, Critical);
	}

	public void DisplayDamageOverlay(Vector3 position, string str) 
	{
		uiDamage.addDamage(str, position, Color.red, false);
	}

	public List<UnitTB> GetHostileInRangeFromTile(Tile srcTile, UnitTB srcUnit) 
	{
		return GetHostileInRangeFromTile(srcTile, srcUnit, false);
	}

	public List<UnitTB> GetVisibleHostileInRangeFromTile(Tile srcTile, UnitTB srcUnit) 
	{
		return GetHostileInRangeFromTile(srcTile, srcUnit, true);
	}

	/// <summary>
	/// Uses a fixed range of 0 to 5 tiles, not the unit's sight. Units of the same faction and
	/// non-enemies are skipped, and line of sight is tested only when visibleOnly is set.
	/// </summary>
	public List<UnitTB> GetHostileInRangeFromTile(Tile srcTile, UnitTB srcUnit, bool visibleOnly) 
	{
		int range = 0;
		int sight = 5;

		List<Tile> listInRange = GridManager.GetTilesWithinRange(srcTile, range, sight);
		List<UnitTB> units = new List<UnitTB>();
		
		for(int i=0; i<listInRange.Count; i++) 
		{
			if(listInRange[i].unit != null && listInRange[i].unit.factionID != srcUnit.factionID) 
			{
				if(!srcUnit.isEnemy(listInRange[i].unit))
				{
					continue;
				}
				if(visibleOnly) 
				{
					if(GridManager.IsInLOS(srcTile, listInRange[i])) 
					{
						units.Add(listInRange[i].unit);
					}
				} 
				else 
				{
					units.Add(listInRange[i].unit);
				}
			}
		}
		
		return units;
	}

	public bool isPlayerPhase() 
	{
		return currentFactionID == (int)Faction.FACTION.PLAYER;
	}

	public bool isEnemyPhase() 
	{
		return currentFactionID == (int)Faction.FACTION.ENEMY;
	}

	/// <summary>
	/// Adds a hostile once per source unit that sees it within that unit's sight, so one hostile
	/// can appear several times.
	/// </summary>
	public List<UnitTB> GetAllHostileWithinFactionSight(int factionID) 
	{
		List<UnitTB> source = GetAllUnitsOfFaction(factionID);
		List<UnitTB> hostiles = GetAllHostile(factionID);
		List<UnitTB> result = new List<UnitTB>();
		for(int i=0; i<source.Count; i++) 
		{
			UnitTB srcUnit = source[i];
			for(int j=0; j<hostiles.Count; j++) 
			{
				UnitTB hostileUnit = hostiles[j];
				if(GridManager.IsInLOS(srcUnit.occupiedTile, hostileUnit.occupiedTile) && GridManager.Distance(srcUnit.occupiedTile, hostileUnit.occupiedTile) <= srcUnit.sight) 
				{
					result.Add(hostileUnit);
				}
			}
		}
		return result;
	}

	public List<UnitTB> GetAllHostile(int factionID) 
	{
		List<UnitTB> list = new List<UnitTB>();
		foreach(UnitTB unit in allUnits) 
		{
			if(unit.factionID != factionID) 
			{
				list.Add(unit);
			}
		}
		return list;
	}

	public List<UnitTB> GetAllUnitsOfFaction(int factionID)
	{
		List<UnitTB> list = new List<UnitTB>();
		foreach(UnitTB unit in allUnits) 
		{
			if(unit.factionID == factionID) 
			{
				list.Add(unit);
			}
		}
		return list;
	}

	public void showVS(UnitTB leftSide, UnitTB rightSide) 
	{
		if(null != uiVS) 
		{
			uiVS.setUnits(leftSide, rightSide);
			uiVS.Show();
		}
	}

	public void SetVSHitIcon(SkillState state)
	{
		if(uiVS != null)
			uiVS.SetHitSkillIcon(state);
	}

	public void SetVSHitValue(float value)
	{
		if(uiVS != null)
			uiVS.SetHitSkillValue(value);
	}

	public void SetVSHitBackIcon(SkillState state)
	{
		if(uiVS != null)
		{
			uiVS.ShowCounterInfo();
			uiVS.SetHitBackSkillIcon(state);
		}
	}
	
	public void SetVSHitBackValue(float value)
	{
		if(uiVS != null)
			uiVS.SetHitBackSkillValue(value);
	}

	public void hideUnitInfo(UIUnitInfo.UITYPE type) 
	{
		// Hides the unit panel only when its current type matches the requested one.
		if(type == uiUnitInfo.getType) 
		{
			uiUnitInfo.Hide();
		}
	}
	
	public void hideVS()
	{
		uiVS.Hide();
	}
	
	public void hideRightUnitInfo()
	{
		uiVS.HideRight();
	}
	
	public void hideLeftUnitInfo()
	{
		uiVS.HideLeft();
	}

	public void HideHitInfo()
	{
		uiVS.HideHitInfo();
	}

	public bool CheckLeftUnitInfo()
	{
		if(uiVS.uiBase_L.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}
	
	public bool canControl(UnitTB unit) 
	{
		if(null == unit) 
		{
			return false;
		}
		// Null returns false; otherwise true when the unit's faction is the current phase's
		// faction.
		return getCurrentFaction().factionID == unit.factionID;
	}
	
	public void clearWalkableList() 
	{
		gridManager.clearWalkableList();
	}

	public void clearHostileList() 
	{
		gridManager.clearHostileList();
	}

	/// <summary>
	/// Two-click swap during placement. The first click on a switchable player unit stores it; the
	/// second click moves it to the clicked tile and, if that tile holds a unit, sends that unit to
	/// the first tile. Placement tiles set the facing angle, e.g. A on T1 then B on T2 leaves B on
	/// T1 and A on T2.
	/// </summary>
	public void setPlacementUnit(Tile tile) 
	{
		if(null == tile) 
		{
			return;
		}
		if(null != tile.unit) 
		{
			if(!tile.unit.isPlayerFaction()) 
			{
				return;
			}
			if(!tile.unit.canSwitch())
			{
				return;
			}
		}
		if(null == switchUnit) 
		{
			if(null != tile.unit) 
			{
				switchUnit = tile.unit;
				// clear all placeable tile
				gridManager.resetPlacementUnit();
				selectTile(tile);
			}
		} 
		else 
		{
			gridManager.deSelectTile();
			Tile lastTile = switchUnit.occupiedTile;
			// The first unit leaves its tile before the other unit moves in, so both never occupy
			// T1 at once.
			switchUnit.SetOccupiedTile(null);
			if(null != tile.unit) 
			{
				if(lastTile.openForPlacement) 
				{
					tile.unit.transform.eulerAngles = new Vector3(0f, lastTile.angleForPlacement, 0f);
				}
				tile.unit.SetOccupiedTile(lastTile);
			}
			if(tile.openForPlacement) 
			{
				switchUnit.transform.eulerAngles = new Vector3(0f, tile.angleForPlacement, 0f);
			}
			switchUnit.SetOccupiedTile(tile);
			switchUnit = null;
			gridManager.resetPlacementUnit();
		}
	}

	/// <summary>
	/// Returns the first placeable tile without a unit, or null; createChooseUnit expects one to
	/// exist.
	/// </summary>
	private Tile getplacement() 
	{
		foreach(Tile tile in gridManager.allPlaceableTiles) 
		{
			if(null == tile.unit) 
			{
				return tile;
			}
		}
		return null;
	}
	
	public void createChooseUnit(RoleAbility roleAB, bool switchPlacement) 
	{
		Tile tile = getplacement();
		UnitTB unit = createUnit(roleAB, tile.name, Quaternion.identity);
		unit.switchPlacemnet = switchPlacement;
	}
	
	/// <summary>
	/// Builds a named GameObject under the UnitsLoader, lets UnitInfo restore the unit's components
	/// from the RoleAbility and tile name, then initializes the UnitTB.
	/// </summary>
	private UnitTB createUnit(RoleAbility roleAB, string tileName, Quaternion rotation) 
	{
		GameObject gameobject = new GameObject(roleAB.getName());
		UnitInfo info = gameobject.AddComponent<UnitInfo>();
		UnitsLoader loader = stageInfo.GetComponentInChildren<UnitsLoader>();
		gameobject.transform.parent = loader.transform;
		gameobject.transform.rotation = rotation;

		info.RestoreGameObjectByRoleAbility(roleAB, tileName);
			
		UnitTB unit = gameobject.GetComponent<UnitTB>();
		unit.Initialize();

		return unit;
	}

	/// <summary>
	/// Looks up the army through the role row; returns null when RoleID has no row.
	/// </summary>
	public UnitTB CreateUnit(int RoleID, UnitType type, string tile)
	{
		RoleDBF dbf = GameDataDB.RoleDB.GetData(RoleID);
		if(dbf != null)
		{
			ArmyDBF armydbf = GameDataDB.ArmyDB.GetData(dbf.ArmyID);
			return CreateUnit(dbf.GUID, armydbf.GUID, dbf.Level, type, tile);
		}

		return null;
	}

	public UnitTB CreateUnit(int RoleGUID, int ArmyGUID, int Level, UnitType type, string tile)
	{
		RoleData rd = new RoleData(RoleGUID, ArmyGUID, type);
		rd.Lv = Level;
		RoleAbility ra = new RoleAbility(rd);
		return createUnit(ra, tile, Quaternion.identity);
	}

	/// <summary>
	/// Rebuilds a unit from a snapshot. Roles in roleList keep their live data; others are built
	/// from the saved GUIDs and level.
	/// </summary>
	private UnitTB CreateUnit(UnitData unitData)
	{
		RoleData rd;
		if(roleList.ContainsKey(unitData.RoleGUID))
		{
			rd = roleList[unitData.RoleGUID];
		}
		else
		{
			rd = new RoleData(unitData.RoleGUID, unitData.ArmyGUID, unitData.Type);
			rd.Lv = unitData.Level;
		}

		Tile lastTile = gridManager.GetTile(unitData.CurrentTile);
		RoleAbility ra = new RoleAbility(rd);

		Quaternion curRotation = unitData.CurrentRotation.Q;
		Vector3 euler = curRotation.eulerAngles;
		// Snaps the facing to the nearest 90 degrees, e.g. 134° gives floor(1.489 + 0.5) × 90 =
		// 90°, and 136° gives 180°.
		euler.y = Mathf.Floor(curRotation.eulerAngles.y / 90f + 0.5f) * 90f;
		curRotation.eulerAngles = euler;

		UnitTB unit = createUnit(ra, unitData.CurrentTile, curRotation);
		// If the unit landed on a different tile than saved, both saved tile names are replaced so
		// the last position below uses the real tile.
		if (lastTile != unit.occupiedTile && null != unit.occupiedTile)
		{
			unitData.CurrentTile = unit.occupiedTile.name;
			unitData.LastTile = unit.occupiedTile.name;
		}


		lastTile = gridManager.GetTile(unitData.LastTile);
		if(null != lastTile) 
		{
			unit.keepLastPosition(lastTile, unitData.LastRotation.Q);
		}
		// HP and MP are set by adding the difference, e.g. saved HP 40 with fresh HP 100 calls
		// AddHP(-60).
		unit.ability.AddHP(unitData.HP - unit.ability.HP);
		unit.ability.AddMP(unitData.MP - unit.ability.MP);
		unit.attackRemain = unitData.AttackRemain;
		if(unitData.ActionCompleted) 
		{
			unit.ActionCompleted();
		}

		unit.canStopControl = unitData.canStopControl;
		

		UnitInfo info = unit.GetComponent<UnitInfo>();
		info.SetData(unitData);

		SkillSystem skillSys = unit.getSkillSystem();
		skillSys.Start();
		if(null != skillSys) 
		{
			skillSys.SetData(unitData);
		}

		BuffSystem bufSys = unit.getBuffSystem();
		if(null != bufSys) 
		{
			bufSys.SetData(unitData);
		}

		if(unitData.ai != null) 
		{
			AIInfo ai = unit.GetAIInfo();
			if(null == ai) 
			{
				ai = unit.gameObject.AddComponent<AIInfo>();
			}
			ai.SetData(unitData);
		}
		if(unitData.spawnInfo != null) 
		{
			SpawnInfo spawn = unit.GetSpawnInfo();
			if(null == spawn) 
			{
				spawn = unit.gameObject.AddComponent<SpawnInfo>();
			}
			spawn.SetData(unitData);
		}
		if(unitData.lootDrop != null) 
		{
			LootDrop loot = unit.GetLootDrop();
			if(null == loot) 
			{
				loot = unit.gameObject.AddComponent<LootDrop>();
			}
			loot.SetData(unitData);
		}

		// Units saved dead get the dead layer, stop counting toward deaths, and finish dying a
		// frame later.
		if(unit.IsDestroyed())
		{
			LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitDie(),true);

			unit.EnabledDeadCount = false;
			StartCoroutine(DelayToDie(unit));
		}
		return unit;
	}

	IEnumerator DelayToDie(UnitTB unit)
	{
		// After one frame, calls AddHP with the unit's current HP and sets the dead layer again.
		yield return null;
		unit.AddHP(unit.HP(), false, false);
		LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitDie(), true);
	}

	public UnitTB getUnit(int roleGUID) 
	{
		// Returns the first unit with that role ID, or null.
		foreach(UnitTB unit in allUnits) 
		{
			if(unit.GetRoleID() == roleGUID) 
			{
				return unit;
			}
		}
		return null;
	}
	
	public void clearTilesInAbilityRange() 
	{
		gridManager.clearTilesInAbilityRange();
	}
	
	public void OnSelectTargetHoverEnter(Tile tile) 
	{
		gridManager.OnSelectTargetHoverEnter(tile);
	}
	
	public void OnSelectTargetHoverExit() 
	{
		gridManager.OnSelectTargetHoverExit();
	}
	
	public void OnSelectTargetHover(Tile tile) 
	{
		gridManager.OnSelectTargetHover(tile);
	}
	
	public void OnMoveStateHoverEnter(Tile tile) 
	{
		gridManager.OnMoveStateHoverEnter(tile);
	}
	
	public void OnMoveStateHoverExit() 
	{
		gridManager.OnMoveStateHoverExit();
	}

	public void OnSelectRolesHoverEnter(Tile tile) 
	{
		// Tiles of forced roles get no selection highlight.
		if(!tile.isNoUnit())
		{
			int roleID = tile.unit.GetRoleID();
			if(forceChooseGUID.Contains(roleID))
			{
				return;
			}
		}
		gridManager.OnSelectRolesHoverEnter(tile);
	}
	
	public void OnSelectRolesHoverExit(Tile tile) 
	{
		if(!tile.isNoUnit())
		{
			int roleID = tile.unit.GetRoleID();
			if(forceChooseGUID.Contains(roleID))
			{
				return;
			}
		}
		gridManager.OnSelectRolesHoverExit();
	}
	
	public void OnSelectRolesHoverOver(Tile tile) 
	{
		gridManager.OnSelectRolesHoverOver(tile);
	}
	
	public void checkStageStatus()
	{
		// Recomputes every condition map. Missing condition rows keep their old value. Victory is
		// checked before loss, so both met gives SUCCESS; no outcome and roundID above 99 gives
		// FAIL; otherwise the status returns to NONE.
		if(!isPlaying)
		{
			return;
		}

		// Keys are copied first because writing through the indexer while enumerating the
		// dictionary invalidates the enumerator.
		List<int> keys = new List<int>(victoryConditionList.Keys);
		foreach(int key in keys)
		{
			StageConditionDBF dbf = GameDataDB.StageConditionDB.GetData(key);
			if(dbf != null)
			{
				victoryConditionList[key] = checkStageCondition(dbf);
			}
		}

		keys.Clear();
		keys.AddRange(loseConditionList.Keys);
		foreach(int key in keys)
		{
			StageConditionDBF dbf = GameDataDB.StageConditionDB.GetData(key);
			if(dbf != null)
			{
				loseConditionList[key] = checkStageCondition(dbf);
			}
		}

		keys.Clear();
		keys.AddRange(bonusConditionList.Keys);
		foreach(int key in keys)
		{
			StageConditionDBF dbf = GameDataDB.StageConditionDB.GetData(key);
			if(dbf != null)
			{
				bonusConditionList[key] = checkStageCondition(dbf);
			}
		}

		foreach(bool victory in victoryConditionList.Values)
		{
			if(victory)
			{
				StageClear = true;
				stageStatus = STAGE_STATUS.SUCCESS;
				return;
			}
		}

		foreach(bool lose in loseConditionList.Values)
		{
			if(lose)
			{
				StageClear = true;
				stageStatus = STAGE_STATUS.FAIL;
				return;
			}
		}

		if(roundID > 99)
		{
			StageClear = true;
			stageStatus = STAGE_STATUS.FAIL;
			return;
		}
		
		stageStatus = STAGE_STATUS.NONE;
	}

	private void initCheckCondition()
	{
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_1] += checkPurpose1;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_2] += checkPurpose2;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_3] += checkPurpose3;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_4] += checkPurpose4;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_5] += checkPurpose5;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_6] += checkPurpose6;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_7] += checkPurpose7;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_8] += checkPurpose8;
		checkCondition[(int)StagePurposeType.PURPOSE_TYPE_USER_DEFINE] += checkPurpose9;
	}

	public bool checkStageCondition(StageConditionDBF dbf)
	{
		bool condition = true;
		int purpose = (int)dbf.ConditionPurposeType;
		// The purpose value must index a slot filled by initCheckCondition.
		condition = checkCondition[purpose](dbf);

		return condition;
	}

	/// <summary>
	/// ANY starts false and ORs, ALL starts true and ANDs over three faction IDs. Negative IDs are
	/// skipped, but 0 is a real faction here: values {2, -1, -1} with ALL are true only when
	/// faction 2 is all dead.
	/// </summary>
	private bool checkPurpose1(StageConditionDBF dbf) //消滅目標
	{
		bool condition = true;

		if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
		{
			condition = false;
		}

		for (int i = 0; i < 3; i++)
		{
			int faction = dbf.ConditionValue[i];
			Faction f = getFaction(faction);
			if (f == null)
			{
				continue;
			}

			if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
			{
				//計算同勢力
				condition |= f.isAllDie();
			}
			else
			{
				condition &= f.isAllDie();
			}
		}

		return condition;
	}

	/// <summary>
	/// Counts living units whose role row CampID equals each of the three values; a value is met
	/// when that count is 0. With ALL, a slot whose camp has no living units also counts as met.
	/// </summary>
	private bool checkPurpose2(StageConditionDBF dbf) //消滅陣營
	{
		bool condition = true;

		if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
		{
			condition = false;
		}

		for (int i = 0; i < 3; i++)
		{
			int faction = dbf.ConditionValue[i];
			//從全局unit計算是否存活，跳過正在死亡的unit
			int count = 0;
			foreach(UnitTB unit in allUnits)
			{
				RoleDBF roleDBF = GameDataDB.RoleDB.GetData(unit.GetRoleID());
				if(unit.IsDestroyed())
				{
					continue;
				}
				if(roleDBF.CampID == faction)
				{
					count++;
				}
			}

			if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
			{
				condition |= count == 0;
			}
			else
			{
				condition &= count == 0;
			}
		}

		return condition;
	}

	/// <summary>
	/// Nonpositive role IDs are skipped. A role not found in allUnits counts as dead, and only the
	/// first unit with that role is tested.
	/// </summary>
	private bool checkPurpose3(StageConditionDBF dbf) //目標死亡
	{
		bool condition = true;

		if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
		{
			condition = false;
		}

		for (int i = 0; i < 3; i++)
		{
			bool targetDie = true;
			int targetRoleID = dbf.ConditionValue[i];
			
			if(0 >= targetRoleID)
			{
				continue;
			}

			foreach(UnitTB unit in allUnits)
			{
				int roleGUID = unit.GetRoleID();
				if (roleGUID == targetRoleID)
				{
					targetDie = unit.IsDestroyed();
					break;
				}
			}

			if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
			{
				condition |= targetDie;
			}
			else
			{
				condition &= targetDie;
			}
		}

		return condition;
	}

	/// <summary>
	/// Value 0 is the faction, values 1 and 2 are role IDs, and -1 marks an unused slot. If either
	/// role ID is 0, any unit of that faction on a destination tile passes at once. Both -1 returns
	/// false; e.g. ALL with {1, 7, -1} needs role 7 on a destination tile.
	/// </summary>
	private bool checkPurpose4(StageConditionDBF dbf) //進入格子
	{
		int factionID = dbf.ConditionValue[0];
		int tileRoleID1 = dbf.ConditionValue[1];
		int tileRoleID2 = dbf.ConditionValue[2];
		bool condition1 = false;
		bool condition2 = false;
		foreach (Tile tile in gridManager.DestinationList)
		{
			if (tile.unit != null)
			{
				UnitTB unit = tile.unit;
				if (unit.factionID == factionID)
				{
					if (tileRoleID1 == 0 || tileRoleID2 == 0)
					{
						//符合陣營條就通過了
						return true;
					}

					if (tileRoleID1 == unit.GetRoleID())
					{
						condition1 = true;
					}

					if (tileRoleID2 == unit.GetRoleID())
					{
						condition2 = true;
					}
				}
			}
		}

		if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
		{
			if (tileRoleID1 != -1 && tileRoleID2 != -1)
				return condition1 || condition2;
			else if (tileRoleID1 == -1 && tileRoleID2 != -1)
				return condition2;
			else if (tileRoleID1 != -1 && tileRoleID2 == -1)
				return condition1;
		}
		else
		{
			if (tileRoleID1 != -1 && tileRoleID2 != -1)
				return condition1 && condition2;
			else if (tileRoleID1 == -1 && tileRoleID2 != -1)
				return condition2;
			else if (tileRoleID1 != -1 && tileRoleID2 == -1)
				return condition1;
		}

		return false;
	}

	/// <summary>
	/// Met when the faction's counted deaths reach the value, e.g. deadCount 5 with value 5 is
	/// true.
	/// </summary>
	private bool checkPurpose5(StageConditionDBF dbf) //指定陣營死亡達一定數量
	{
		int factionID = dbf.ConditionValue[0];
		Faction f = getFaction(factionID);
		int count = dbf.ConditionValue[1];
		if (f == null)
		{
			return false;
		}

		return f.deadCount >= count;
	}

	private bool checkPurpose6(StageConditionDBF dbf) //回合數小於
	{
		// Includes the equal round: value 10 holds through round 10.
		return roundID <= dbf.ConditionValue[0];
	}

	private bool checkPurpose7(StageConditionDBF dbf) //回合數大於
	{
		// Strictly later: value 10 becomes true from round 11.
		return roundID > dbf.ConditionValue[0];
	}

	/// <summary>
	/// Met while counted deaths are at most the value; a negative faction ID returns false.
	/// </summary>
	private bool checkPurpose8(StageConditionDBF dbf) //指定陣營死亡小於
	{
		int factionID = dbf.ConditionValue[0];
		Faction f = getFaction(factionID);
		int count = dbf.ConditionValue[1];
		if (f == null)
		{
			return false;
		}
		
		return f.deadCount <= count;
	}

	/// <summary>
	/// Compares each counter with the value at the same index; ConditionValue needs at least
	/// UserDefaultCount entries. ALL with values {2, 0, 0} and counters {2, 0, 0} is true.
	/// </summary>
	private bool checkPurpose9(StageConditionDBF dbf) //關卡自定義
	{
		bool condition = true;

		if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
		{
			condition = false;
		}

		for (int i = 0; i < userDefalutValue.Length; i++)
		{
			if (dbf.ConditionType == StageConditionType.CONDITION_TYPE_ANY_TARGET)
			{
				//計算同勢力
				condition |= userDefalutValue[i] >= dbf.ConditionValue[i];
			}
			else
			{
				condition &= userDefalutValue[i] >= dbf.ConditionValue[i];
			}
		}
		
		return condition;
	}

	public void selectTile(Tile tile)
	{
		gridManager.selectTile(tile);
	}

	public void disableStageInfo()
	{
		// Hides the stage objects and shows the event objects; enableStageInfo reverses this and
		// marks the stage initialized.
		if(null != stageInfo) 
		{
			stageInfo.gameObject.SetActive(false);
			if(stageInfo.Openning)
			{
				stageInfo.Openning.SetActive(false);
			}
		}
		if(null != eventInfo) 
		{
			eventInfo.SetActive(true);
		}
	}
	
	public void enableStageInfo()
	{
		if(null != stageInfo) 
		{
			stageInfo.initialized = true;
			stageInfo.gameObject.SetActive(true);
			if(stageInfo.Openning)
			{
				stageInfo.Openning.SetActive(true);
			}
		}
		if(null != eventInfo) 
		{
			eventInfo.SetActive(false);
		}
	}
	
	public void disableCamera()
	{
		stageInfo.cameraControl.gameObject.SetActive(false);
	}
	
	public void enableCamera()
	{
		stageInfo.cameraControl.gameObject.SetActive(true);
	}

	/// <summary>
	/// Keeps the order of chooseGUID and skips GUIDs missing from roleList.
	/// </summary>
	private RoleData[] getSelectedRolesInRoleList()
	{
		List<RoleData> roles = new List<RoleData>();
		foreach(int guid in chooseGUID)
		{
			RoleData rd;
			if(roleList.TryGetValue(guid, out rd))
			{
				roles.Add(rd);
			}
		}
		return roles.ToArray();
	}

	/// <summary>
	/// Writes a fresh snapshot only while playing; otherwise nothing is written, and Load then sees
	/// the end of the stream.
	/// </summary>
	public void Save(GameFileStream gameFilestream, string version)
	{
		if(isPlaying)
		{
			backupRound();
			gameFilestream.WriteObjData(BackupData);
		}
	}

	/// <summary>
	/// An exhausted stream or an object that is not StageRuntimeData leaves LoadData null.
	/// </summary>
	public void Load(GameFileStream gameFilestream, string version)
	{
		if(!gameFilestream.IsEnd())
		{
			object obj;
			gameFilestream.ReadObjData(out obj);
			LoadData = obj as StageRuntimeData;
		}
		else
		{
			LoadData = null;
		}
	}

	/// <summary>
	/// Takes the highest evaluate value among met win conditions, adds one per met bonus condition,
	/// and clamps to 0–4, e.g. evaluate 3 plus two bonuses is 5, clamped to 4.
	/// </summary>
	private int getRank()
	{
		int rank = 0;
		for(int i=0; i<stageDBF.WinCondition.Length; i++)
		{
			bool bCondition = false;
			if (victoryConditionList.TryGetValue(stageDBF.WinCondition[i], out bCondition))
			{
				if(bCondition && rank < stageDBF.WinCondition_Evaluate[i])
				{
					rank = stageDBF.WinCondition_Evaluate[i];
				}
			}
		}

		for(int i=0; i<stageDBF.BounsCondition.Length; i++)
		{
			bool bCondition = false;
			if (bonusConditionList.TryGetValue(stageDBF.BounsCondition[i], out bCondition))
			{
				if(bCondition)
				{
					rank++;
				}
			}
		}
		return Mathf.Clamp(rank, 0, 4);
	}

	public void runStageBonus()
	{
		Debug.LogWarning("runStageBonus");
		// Reward multiplier indexed by rank 0–4.
		float[] Rate = new float[]{1.0f,1.1f,1.3f,1.5f,2.0f};

		stageBonus.clear();
		RoleData[] RolesInRoleList = getSelectedRolesInRoleList();

		if(stageDBF != null)
		{
			stageBonus.Rank = getRank();

			//calc money bonus
			int MoneyBonus = Mathf.CeilToInt(stageDBF.PrizeMoney * Rate[stageBonus.Rank]);
			stageBonus.Money = MoneyBonus + AddOnMoney;
			gameDataSystem.AddMoney(stageBonus.Money);

			//Set the feat value
			stageBonus.IsGotoRankLevelUp = gameDataSystem.AddFeat(stageDBF.PrizeFeat);
			stageBonus.Feat = stageDBF.PrizeFeat;

			//calc role get
			List<int> AngelGuides = new List<int>();

			//Add Sacred 
			if(stageBonus.Rank >= 4)
			{
				if(gameDataSystem.AddNewRole(stageDBF.PrizeSRole))
				{
					stageBonus.RoleGUID = stageDBF.PrizeSRole;
				}

				if(gameDataSystem.AddToPetArmys(stageDBF.PrizeSArmy))
				{
					stageBonus.ArmyGUID = stageDBF.PrizeSArmy;
				}

				if(angelPictureSystem.AddNewPictureBit(stageDBF.PrizeSAngelPicture, stageDBF.GUID))
				{
					AngelGuides.Add(stageDBF.PrizeSAngelPicture);
				}
			}

			if(AddOnAngelGuide.Count > 0)
			{
				foreach(int newAngelGuide in AddOnAngelGuide)
				{
					if (angelPictureSystem.AddNewPictureBit(newAngelGuide, stageDBF.GUID))
					{
						AngelGuides.Add(newAngelGuide);
					}
				}	
			}

			stageBonus.AngelPictureGUID = AngelGuides.ToArray();

			List<StageBonusData.RoleState> states = new List<StageBonusData.RoleState>();
			//calc all team level
			foreach(RoleData rd in RolesInRoleList)
			{
				// Scales experience by the level gap, e.g. stage level 10, role Lv 8, PrizeEXP 100
				// at rank 0: (2 × 0.25 + 1) × 100 × 1.0 = 150. A role six levels above gives a
				// negative value that the clamp lifts to 0.
				int BaseExp = Mathf.CeilToInt((((stageDBF.Level - rd.Lv) * 0.25f) + 1.0f) * stageDBF.PrizeEXP * Rate[stageBonus.Rank]);
				BaseExp = Mathf.Clamp(BaseExp, 0, 1000);

				StageBonusData.RoleState state = new StageBonusData.RoleState();
				state.RoleGUID = rd.roleGUID;
				state.ArmyGUID = rd.armyGUID;
				state.BeforeLV = rd.Lv;
				state.BeforeExp = rd.exp;
				state.PrizeExp = BaseExp;
				rd.AddExp(BaseExp);
				state.AfterLV = rd.Lv;
				state.AfterExp = rd.exp;
				states.Add(state);
			}
			stageBonus.Roles = states.ToArray();
		}
	}

	public StageBonusData getStageBonus()
	{
		return stageBonus;
	}

	/// <summary>
	/// Destroys every living unit of faction index 2 and skips those already destroyed.
	/// </summary>
	public void KillAll()
	{
		Faction faction = getFaction(2);
		UnitTB[] units = faction.allUnitList.ToArray();
		foreach(UnitTB unit in units)
		{
			if(unit.IsDestroyed())
			{
				continue;
			}
			unit.SetHP(0);
			unit.DestroySelf(false, true, true);
		}
	}

	public void setAttackDistance(List<Tile> distance)
	{
		gridManager.clearTilesInAbilityRange();
		gridManager.setTilesInAbilityRange(distance);
	}

	/// <summary>
	/// Colors the area by skill type; types not listed stay Default. Summon and Alchemy use the
	/// tiles as given; for other types, a tile holding a unit is replaced by all tiles that unit
	/// occupies.
	/// </summary>
	public void setAttackRange(List<Tile> range, _SkillType type)
	{
		gridManager.clearAOETileGroup();
	
		bool showing = true;
		_TileState state = _TileState.Default;
		switch(type)
		{
		case _SkillType.Damage:
		case _SkillType.Destroy:
		case _SkillType.Unlock:
		case _SkillType.Purge:
		case _SkillType.Rob:
		case _SkillType.Debuff:
			state = _TileState.Hostile;
			break;
		case _SkillType.Heal:
		case _SkillType.RegainMP:
		case _SkillType.Buff:
			state = _TileState.GoodEffect;
			break;
		case _SkillType.Summon:
		case _SkillType.Alchemy:
			state = _TileState.TileEffect;
			showing = false;
			break;
		case _SkillType.Move:
			state = _TileState.Walkable;
			break;
		}

		List<Tile> tilelist = new List<Tile>();
		if(showing)
		{
			foreach(Tile t in range)
			{
				if(t.unit)
				{
					foreach(Tile ut in t.unit.occupiedTiles)
					{
						if(!tilelist.Contains(ut))
						{
							tilelist.Add(ut);
						}
					}
				}
				else
				{
					tilelist.Add(t);
				}
			}
		}
		else
		{
			tilelist.AddRange(range);
		}

		foreach(Tile t in tilelist)
		{
			t.SetState(state);
		}
		gridManager.setAOETileGroup(tilelist, state);
	}

	public void showFullUnitInfo(UnitTB unit)
	{
		HideBackGroundUI();

		UnitInfoState uis = EOA4Application.instance.gameStateService.getState(typeof(UnitInfoState).Name) as UnitInfoState;
		uis.SetUnit(unit);
		uis.SetUIType(UIUnitInfo.UITYPE.FULL);
		EOA4Application.instance.PushState(typeof(UnitInfoState).Name);
	}

	public void showLeftUnitInfo(UnitTB unit)
	{
		uiVS.setLeftUnits(unit);
		uiVS.Show();
	}

	public void showRightUnitInfo(UnitTB unit)
	{
		uiVS.setRightUnits(unit);
		uiVS.Show();
	}

	public void showTileInfo(Tile tile)
	{
		// Shows info only for walkable tiles with tileEffectGUID greater than 1.
		if(!tile.walkable)
		{
			return;
		}

		if(1 < tile.tileEffectGUID)
		{
			uiTileInfo.SetTileInfo(tile);
			uiTileInfo.Show();
		}
	}

	public void hideTileInfo()
	{
		uiTileInfo.Hide();
	}

	public void showAILoading()
	{
		uiAILoading.Show();
	}

	public void hideAILoading()
	{
		uiAILoading.Hide();
	}
	
	public void OnPhaseHoverEnter(Tile tile)
	{
		if(isPlayerPhase())
		{
			gridManager.showIndicatorCursor(tile);
		}
	}
	
	public void OnPhaseHoverExit(Tile tile)
	{
		if(isPlayerPhase())
		{
			gridManager.hideIndicatorCursor();
		}
	}

	/// <summary>
	/// Queues the stage's death event with the unit's role ID, not run at once; an unset event does
	/// nothing.
	/// </summary>
	public void runDeadEvent(UnitTB unitTB)
	{
		if(string.IsNullOrEmpty(stageInfo.DeadEvent))
			return;
		runEvent(stageInfo.DeadEvent,unitTB.GetRoleID(),false);
	}

	public void runPurgeEvent(UnitTB unitTB)
	{
		if(string.IsNullOrEmpty(stageInfo.PurgeEvent))
			return;
		runEvent(stageInfo.PurgeEvent,unitTB.GetRoleID(),false);
		// Counts a purge only when the stage has a purge event.
		PurgeCount++;
	}

	public void runRoundEvent()
	{
		if(string.IsNullOrEmpty(stageInfo.RoundEvent))
			return;
		// The round event runs at once, with the round number.
		runEvent(stageInfo.RoundEvent,roundID,true);
	}

	public AISystem getAISystem()
	{
		return null != stageInfo ? stageInfo.AISys : null;
	}

	/// <summary>
	/// getFaction creates the unit's faction if needed; the HUD reloads player data for player
	/// units that are not eAlloy.
	/// </summary>
	public void addUnit(UnitTB unitTB)
	{
		allUnits.Add(unitTB);
		Faction faction = getFaction(unitTB.factionID);
		faction.allUnitList.Add(unitTB);

		if(unitTB.isPlayerFaction() && unitTB.ability.Role.Type != UnitType.eAlloy)
		{
			uiHUD.GetPlayerDataAll();
		}
	}

	public void removeUnit(UnitTB unitTB)
	{
		allUnits.Remove(unitTB);
		Faction faction = getFaction(unitTB.factionID);
		faction.allUnitList.Remove(unitTB);
	}

	/// <summary>
	/// One routine both stores and restores, so fields and their order must match in each branch.
	/// Store appends to the RoundData lists, so it expects a fresh RoundData as backupRound gives.
	/// </summary>
	private void serializeStageRuntimeData(RoundData currentRound, bool isStore)
	{
		if(isStore)
		{
			currentRound.RoundID = roundID;
			currentRound.QuestGUID = questGUID;
			currentRound.StageGUID = stageGUID;
			currentRound.AddOnMoney = AddOnMoney;
			currentRound.AddOnAngelGuide.AddRange(AddOnAngelGuide);
			currentRound.PurgeCount = PurgeCount;
			currentRound.TileEffect = TileEffect;

			for(int i=0; i<userDefalutValue.Length; i++)
			{
				currentRound.UserDefalutValue[i] = userDefalutValue[i];
			}
			currentRound.chooseGUID.Clear();
			currentRound.chooseGUID.AddRange(chooseGUID);

			// Storing dead counts for IDs 0–4 also creates any of those factions that do not exist
			// yet.
			for(int i=0; i<5; i++)
			{
				Faction d = getFaction(i);
				if(d != null)
				{
					currentRound.FactionDieCount.Add(d.deadCount);
				}
			}

		}
		else
		{
			roundID = currentRound.RoundID;
			questGUID = currentRound.QuestGUID;
			stageGUID = currentRound.StageGUID;

			// update gamedatasystem
			gameDataSystem.stageID = currentRound.StageGUID;
			PurgeCount = currentRound.PurgeCount;
			TileEffect = currentRound.TileEffect;
			
			for(int i=0; i<userDefalutValue.Length; i++)
			{
				userDefalutValue[i] = currentRound.UserDefalutValue[i];
			}

			chooseGUID.Clear();
			chooseGUID.AddRange(currentRound.chooseGUID);

			AddOnMoney = currentRound.AddOnMoney;
			AddOnAngelGuide.Clear();

			if(null != currentRound.AddOnAngelGuide)
				AddOnAngelGuide.AddRange(currentRound.AddOnAngelGuide);

			uiLootDrop.SetMoney (AddOnMoney);
			uiLootDrop.SetCard (AddOnAngelGuide.Count);

			if(null != currentRound.FactionDieCount)
			{
				for(int i=0; i<currentRound.FactionDieCount.Count; i++)
				{
					Faction d = getFaction(i);
					if(d != null)
					{
						d.deadCount = currentRound.FactionDieCount[i];
					}
					else
					{
						currentRound.FactionDieCount.Add( 0 );
					}
				}
			}
		}

		serializeTiles(currentRound, isStore);
		serializeUnits(currentRound, isStore);
	}

	/// <summary>
	/// Restore matches tiles by position in allTiles, so tile order must be the same as when
	/// stored.
	/// </summary>
	private void serializeTiles(RoundData currentRound, bool isStore)
	{
		if(isStore)
		{
			for(int i=0; i<gridManager.allTiles.Count; i++) 
			{
				currentRound.AddTile(gridManager.allTiles[i]);
			}
		}
		else
		{
			TileData[] datas = currentRound.AllTiles.ToArray();
			for(int i=0; i<datas.Length; i++) 
			{
				gridManager.allTiles[i].tileEffectGUID = datas[i].TileEffectGUID;
			}
		}
	}

	private void serializeUnits(RoundData currentRound, bool isStore)
	{
		if(isStore)
		{
			for(int i=0; i<allUnits.Count; i++) 
			{
				currentRound.AddUnit(allUnits[i]);
			}
		}
		else
		{
			UnitData[] datas = currentRound.AllUnits.ToArray();
			for(int i=0; i<datas.Length; i++) 
			{
				UnitTB unit = CreateUnit(datas[i]);
			}
		}
	}

	public bool CheckLoadStage()
	{
		return skipOnNewPhaseAndNewRound;
	}

	public Camera GetMainCamera()
	{
		return stageInfo.cameraControl.mainCam;
	}

	/// <summary>
	/// Returns the named tile if empty; otherwise searches breadth first from its neighbours,
	/// expanding only through occupied walkable tiles, and returns the first empty walkable one.
	/// Null when the name is unknown or no such tile is reached.
	/// </summary>
	public Tile GetEmptyTile(string tileName)
	{
		Tile mainlyTile = null;
		foreach(Tile tile in gridManager.allTiles)
		{
			if(tile.name == tileName)
			{
				mainlyTile = tile;
				break;
			}
		}

		if(null != mainlyTile)
		{
			if(mainlyTile.isNoUnit())
			{
				return mainlyTile;
			}
			else
			{
				List<Tile> checkList = new List<Tile>();
				HashSet<Tile> checkedList = new HashSet<Tile>();

				checkList.AddRange(mainlyTile.neighbours);

				while(checkList.Count > 0)
				{
					Tile tile = checkList[0];
					if(tile.walkable)
					{
						if(tile.isNoUnit())
						{
							return tile;
						}
						else
						{
							checkedList.Add(tile);
							foreach(Tile neighbour in tile.neighbours)
							{
								if(!checkedList.Contains(neighbour))
								{
									checkList.Add(neighbour);
								}
							}
						}
					}
					checkList.Remove(tile);
				}

				return null;
			}
		}
		return null;
	}

	public UnitTB getLastPlayerUnit()
	{
		return lastPlayerUnit;
	}
	
	public void setLastPlayerUnit(UnitTB unit)
	{
		if(null != unit && unit.isPlayerFaction())
		{
			lastPlayerUnit = unit;
		}
	}

	public bool IsGotoRankLevelUp()
	{
		return stageBonus.IsGotoRankLevelUp;
	}

	/// <summary>
	/// A guide with no stored data is added once per battle. A known guide is added when its
	/// GuideBits lack this stage; the return tells whether it was added.
	/// </summary>
	public bool AddAngelGuide(int angelGuide)
	{
		GuideData guideData = angelPictureSystem.GetGuideData(angelGuide);
		if(guideData == null)
		{
			if(!AddOnAngelGuide.Contains(angelGuide))
			{
				AddOnAngelGuide.Add(angelGuide);

				//圖卡掉落
				uiLootDrop.SetCard(AddOnAngelGuide.Count);
				uiLootDrop.OnceCard(1);
				


				return true;
			}
			
			return false;
		}

		bool isNewStage = !guideData.GuideBits.Contains(stageGUID);
		
		if(isNewStage)
		{
			AddOnAngelGuide.Add(angelGuide);

			//圖卡掉落
			uiLootDrop.SetCard(AddOnAngelGuide.Count);
			uiLootDrop.OnceCard(1);
		}
		
		
		return isNewStage;
	}

	/// <summary>
	/// Returns false with no change when the total held in v is above int.MaxValue. Negative
	/// amounts may lower AddOnMoney, never below 0, e.g. 50 and -80 gives 0.
	/// </summary>
	public bool AddMoney(int money)
	{
		long v = gameDataSystem.GetMoney() + money;
		if(v > int.MaxValue)
		{
			return false;
		}
		AddOnMoney += money;
		if(AddOnMoney < 0) AddOnMoney = 0;

		uiLootDrop.SetMoney (AddOnMoney);
		uiLootDrop.OnceMoney(money);
		return true;
	}

	public void HideBackGroundUI()
	{
		if(uiVS.gameObject.activeSelf)
		{
			uiVS.Hide();
		}
		if(uiHUD.gameObject.activeSelf)
		{
			uiHUD.Hide();
		}
	}

	public void ShowBackGroundUI()
	{
		if(!uiVS.gameObject.activeSelf)
		{
			uiVS.Show();
		}
		if(!uiHUD.gameObject.activeSelf)
		{
			uiHUD.Show();
		}
	}

	public void SetMouseCursor(CursorType type)
	{
		mouseCursor = type;
	}

	public CursorType GetMouseCursor()
	{
		return mouseCursor;
	}

	/// <summary>
	/// Checks in order: purge, unlock, not fightable, then Attack only for an enemy of the last
	/// player unit; everything else stays Normal. A null tile or empty tile returns None.
	/// </summary>
	public CursorType CheckMouseCursor(Tile tile) // tile 滑鼠下到的目標
	{
		CursorType type = CursorType.Normal;

		if(tile == null || tile.unit == null)
		{
			Debug.LogError("CheckMouseCursor error");
			return CursorType.None;
		}
		
		if(tile.unit.ability.CanbePurge())
		{
			type = CursorType.CanPurge;
		}
		else if(tile.unit.ability.CanUnlock())
		{
			type = CursorType.CanUnlock;
		}
		else if(tile.unit.ability.UnFightable())
		{
			type = CursorType.Unattack;
		}
		else if(null != getLastPlayerUnit() && getLastPlayerUnit().isEnemy(tile.unit))	
		{
			type = CursorType.Attack;
		}

		Debug.Log(string.Format("MouseCursorType == {0}",type));
		return type;
	}

	/// <summary>
	/// Needs a controlled unit with a current skill. Self-area skills test the hit target, others
	/// the select target; skill types not listed, such as Move, stay Normal.
	/// </summary>
	public CursorType CheckMouseCursor_ST(Tile tile) // tile 滑鼠下到的目標 (skilltarget state )
	{
		CursorType type = CursorType.Normal;

		// 選技能的時候的檢查這個TILE 你能對他做什麼
		
		SkillSystem ss = getControlledUnit().GetComponent<SkillSystem>();
		SkillDBF dbf = ss.CurrentSkill.dbf;
		SkillState skill = ss.CurrentSkill;


		if(tile == null || tile.unit == null)
		{
			Debug.LogError("CheckMouseCursor error");
			return CursorType.None;
		}

		switch(dbf.skillType)
		{
		case _SkillType.Heal:
		case _SkillType.RegainMP:
		case _SkillType.Summon:
		case _SkillType.Alchemy:
		case _SkillType.Buff:
			if(dbf.targetArea == _TargetArea.Self)
			{
				if(skill.isValidHitTarget(tile,getControlledUnit()))
				{
					type = CursorType.CanBuff;
				}
				else
				{
					type = CursorType.CanNotBuff;
				}
			}
			else
			{
				if(skill.isValidSelectTarget(tile,getControlledUnit()))
				{
					type = CursorType.CanBuff;
				}
				else
				{
					type = CursorType.CanNotBuff;
				}
			}
			break;
		case _SkillType.Damage:
		case _SkillType.Rob:
		case _SkillType.Debuff:
			if(dbf.targetArea == _TargetArea.Self)
			{
				if(skill.isValidHitTarget(tile,getControlledUnit()))
				{
					type = CursorType.Attack;
				}
				else
				{
					type = CursorType.Unattack;
				}
			}
			else
			{
				if(skill.isValidSelectTarget(tile,getControlledUnit()))
				{
					type = CursorType.Attack;
				}
				else
				{
					type = CursorType.Unattack;
				}
			}
			break;
		case _SkillType.Unlock:
			if(tile.unit.ability.CanUnlock())
			{
				type = CursorType.CanUnlock;
			}
			else
			{
				type = CursorType.CanNotUnlock;
			}
			break;
		case _SkillType.Purge:
			if(tile.unit.ability.CanbePurge())
			{
				type = CursorType.CanPurge;
			}
			else
			{
				type = CursorType.CanNotPurge;
			}
			break;
			
		}

		Debug.Log(string.Format("MouseCursorType == {0}",type));
		return type;
	}

	public void pushNPCSpawn()
	{
		EOA4Application.instance.PushState("NPCSpawnState");
	}

	/// <summary>
	/// Notifies listeners, snapshots the round, then auto-saves only when not loading and the
	/// battle is still undecided.
	/// </summary>
	public void OnNPCSpawn(List<UnitTB> NPCs)
	{
		if (onNPCSpawn != null)
		{
			onNPCSpawn(roundID, NPCs);
		}
		backupRound();
		gameDataSystem.RoundID = roundID;
		
		//auto save
		if(!CheckLoadStage() && stageStatus == STAGE_STATUS.NONE)
		{
			string filename = EOA4Application.instance.m_SaveloadSystem.GetAutoSaveFileName();
			EOA4Application.instance.m_SaveloadSystem.Save(filename);
			Debug.Log("~* AutoSave *~");
		}
	}

	private Tile GetTile(Vector3 Position)
	{
		if(null == gridManager)
		{
			return null;
		}
		return gridManager.GetTile(Position);
	}

	public void ShowAILadoing()
	{
		uiAILoading.Show();
	}

	public void HideAILadoing()
	{
		uiAILoading.Hide();
	}

	/// <summary>
	/// Rewinds the table's cursor, then returns true for one fixed stage GUID or when any stage row
	/// names this stage as its ComboStage.
	/// </summary>
	public bool isComboStage()
	{
		GameDataDB.StageDB.ResetByOrder();

		if (stageGUID == 101)
		{
			return true;
		}

		for(int j=0;j<GameDataDB.StageDB.GetDataSize();j++)
		{
			StageDBF stage = GameDataDB.StageDB.GetDataByOrder();
			if(stage.ComboStage == stageGUID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets every tile's effect to 0; does nothing without a grid.
	/// </summary>
	public void clearTileEffect()
	{
		if(null != gridManager)
		{
			for(int i=0; i<gridManager.allTiles.Count; i++) 
			{
				gridManager.allTiles[i].tileEffectGUID = 0;
			}
		}
	}
}
