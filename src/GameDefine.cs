/*
 * Collects game-wide values in one class: limits, state names, curse material names, colours,
 * sound and effect names, settings keys, screen defaults and demo bounds. Most members are const,
 * so their values are copied into referencing code at compile time. GAME_UPDATE_VERSION and the
 * Color fields are static fields that are not readonly, so any code can reassign them at runtime
 * and every later reader sees the change.
 */
using System;
using HSGameEngine;
using UnityEngine;

public class GameDefine
{
	public const string GAME_VERSION = "1.00";
	public static float GAME_UPDATE_VERSION =  1.0f;


	public const int MAX_ROLE_LEVEL = 99;
	public const int MAX_ROLE_EXP = 100;
	public const int MAX_ROUND_NUMBER = 99;
	public const int MAX_ROUND_MESSAGE = 2016;
	public const int MAX_SAVEFILE = 120;
	
	public const int MAX_TEACH_FLAG = 32;	
	
	public const int MAX_CHAPTER = 10;
	public const int MAX_CHAPTERPART  =20;
	
	/// <summary>
	/// Matches the three ArmyTreeID fields on RoleDBF.
	/// </summary>
	public const int MAX_ARMYTREE_TYPE = 3;
	public const int MAX_ARMYTREE_COUNT = 11;
	
	public const int MAX_ARMY_COUNT = 100;		//預設兵種的數量
	public const int MAX_TROOP_LEVEL = 9;		//部隊的等級評測數量
	
	public const int SUMMONSKILL_ID = 3;	
	
	/// <summary>
	/// Each state name is a fixed string, and because these are const, a changed value only takes
	/// effect in code recompiled against it. Ordinal string comparison matches character for
	/// character, so values such as RankLeavelUp must be used exactly as written.
	/// </summary>
	public const string LOADING_STATE = "LoadingState";
	public const string LOADING_DBF_STATE = "LoadingDBFState";
	public const string GAMEMENU_STATE = "GameMenuState";
	public const string LOGO_STATE = "LogoState";	
	public const string STORY_STATE = "StoryState";	
	public const string MOVIE_STATE = "MovieState";	
	public const string STAGE_STATE = "StageState";	
	public const string BIGMAP_STATE = "BigMapState";
	public const string NEWGAME_STATE = "NewGameState";	
	public const string ENTER_STAGE_STATE = "EnterStageState";
	public const string START_EVENT_STATE = "StartEventState";
	public const string SELECT_ROLES_STATE = "SelectRolesState";
	public const string ROLESLIST_STATE = "RoleListState";
	public const string START_BATTLE_STATE = "StartBattleState";
	public const string START_ROUND_STATE = "StartRoundState";
	public const string ROUND_STATE = "RoundState";
	public const string PHASE_STATE = "PhaseState";
	public const string TILE_STATE= "TileState";	
	public const string END_ROUND_STATE = "EndRoundState";
	public const string LEAVE_STAGE_STATE = "LeaveStageState";
	public const string END_EVENT_STATE = "EndEventState";
	public const string ENDING_STATE = "EndingState";
	public const string DISPLAY_LAST_UNIT_STATE = "DisplayLastUnitState";
	public const string NPC_SPAWN_STATE = "NPCSpawnState";
	public const string RANK_LEVEL_UP = "RankLeavelUp";
	public const string STAGE_CLEAR_STATE = "StageClearState";
	public const string STAGE_FAIL_STATE = "StageFailState";	
	public const string MOVE_STATE = "MoveState";	
	public const string SELECT_TARGET_STATE = "SelectTargetState";
	public const string PAUSE_STATE = "PauseState";	
	public const string FIGHT_STATE = "FightState";
	public const string OPENNING_STATE = "OpenningState";
	public const string STAGE_MAP_STATE = "StageMapState";
	public const string SHOW_PIC_STATE = "ShowPicState";
	public const string LOAD_STAGE_STATE = "LoadStageState";
	public const string ROUND_HISTORY_STATE = "RoundHistoryState";
	public const string SYS_OPTION_STATE = "SysOptionState";
    public const string FULL_SCREEN_FADE_STATE = "FullScreenFadeState";
    public const string PLAY_MOTION_STATE = "PlayMotionState";
    public const string CHANGE_LEADER_STATE = "ChangeLeaderState";
    public const string STAFF_STATE = "StaffState";
    public const string LANGUAGE_STATE = "LanguageState";
    public const string SYS_SETTING_STATE = "SysSettingState";
    public const string ACTTOOL_STATE = "ActToolState";
    public const string UNITTEST_CUTSCENE_STATE = "UnitTestCutsceneState";
    public const string SAVE_LOAD_STATE = "SaveLoadState";
    public const string OK_CANCEL_BOX_STATE = "OKCancelBoxState";
    public const string CHANGE_JOB_STATE = "ChangeJobState";
    public const string UNIT_INFO_STATE = "UnitInfoState";
    public const string ARMY_INFO_STATE = "ArmyInfoState";
    public const string GUIDE_STATE = "GuideState";
    public const string ARMY_TREE_STATE = "ArmyTreeState";
    public const string ARMY_TRANSFER_STATE = "ArmyTransferState";    
    public const string HELP_STATE = "HelpState";
    public const string PET_INFO_STATE = "PetInfoState";
    /// <summary>
    /// These three use the same text for name and value, with a QFSM_ prefix, unlike the ...State
    /// names above.
    /// </summary>
    public const string QFSM_FinishQuestDrama = "QFSM_FinishQuestDrama";
    public const string QFSM_ChangeChapter = "QFSM_ChangeChapter";
    public const string QFSM_ShowNewZone = "QFSM_ShowNewZone";
    public const string INAPPBILLING_CHECK_STATE = "InAppBillingCheckState";

    /// <summary>
    /// Curse material names; the fitting entry reuses the face value n000_f01.
    /// </summary>
    public const string CURSE_MATERIAL_BODY = "n000_b01";
    public const string CURSE_MATERIAL_FACE = "n000_f01";
    public const string CURSE_MATERIAL_HAIR = "n000_h01";
    public const string CURSE_MATERIAL_FITTING = "n000_f01";

    public const int STAGE_LOOP_ZONE_LEVEL_STRING_ID = 981;
	
	/// <summary>
	/// Color32(51,51,51,255) converts to Color by dividing each channel by 255, giving 0.2 grey at
	/// full alpha.
	/// </summary>
	public static Color AMBIENTLIGHT = new Color32(51,51,51,255);

    /// <summary>
    /// Heal, loot drop and miss all use the same pure green, and reassigning one of these fields
    /// does not affect the others.
    /// </summary>
    public static Color HurtColor = new Color(1.0f, 0, 0);
    public static Color HealColor = new Color(0, 1.0f, 0);
    public static Color MPColor = new Color(0, 0.11764706f, 1.0f);
    public static Color LootDropColor = new Color(0, 1.0f, 0);
    public static Color MissColor = new Color(0, 1.0f, 0);

    public const String ROLE_BLOBSHADOW = "BlobShadow";

    public const Int32 SCENEOBJ_FACTIONID = 4;          //材料屋遊戲物件的陣營ID


    /// <summary>
    /// The default is a float of 0.5, while MIN_VOLUME and MAX_VOLUME below are integers 0 and 100,
    /// so the two forms are on different scales.
    /// </summary>
    public const float DEFAULT_VOLUME = 0.5f;
    /// <summary>
    /// Default resolution is 1024 by 768, a 4:3 aspect ratio.
    /// </summary>
    public const Int32 DEFAULT_SCREEN_WIDTH = 1024;
    public const Int32 DEFAULT_SCREEN_HEIGHT = 768;

    public const Int32 MIN_VOLUME = 0;
    public const Int32 MAX_VOLUME = 100;


    public const String Cancel_Sound = "s_sys_cancel";

    public const String BGM_SuperSkill = "m_Battle_SuperSkill";
    public const String Miss_Sound = "a001_b_005";
    public const String Effect_AngelPicture = "Chest_GetCard";
    public const String Effect_Money = "Chest_GetMoney";
    public const String Effect_Spawn = "monster_arrival01";
    public const Int32 AntiGameAddictionMessageID = 2023;

    /// <summary>
    /// Settings keys come in groups: a section name (Video, Game, Sound, Settings) followed by the
    /// keys declared after it, such as Color and Fog after Video.
    /// </summary>
    public const String CONFIGS_Video = "Video";
    public const String CONFIGS_VideoColor = "Color";
    public const String CONFIGS_VideoFog = "Fog";

    public const String CONFIGS_Game = "Game";
    public const String CONFIGS_GameSupskill = "SupSkill";
    public const String CONFIGS_GameUICommandX = "UICommand_x";
    public const String CONFIGS_GameUICommandY = "UICommand_y";
    public const String CONFIGS_GameGridline = "GridLine";
    public const String CONFIGS_GameAPUIS = "AutoPlayUIStory";
    public const String CONFIGS_GameLanguage = "LastUseLanguage";
    public const String CONFIGS_GameNeverGameOver = "NeverGameOver";
    public const String CONFIGS_EndRoundAsk = "EndRoundAsk";


    public const String CONFIGS_Sound = "Sound";
    /// <summary>
    /// Five volume-rate keys, one each for music, effects, speech, environment and menu.
    /// </summary>
    public const String CONFIGS_SoundMusVR = "MusicVolumeRate";
    public const String CONFIGS_SoundEffVR = "EffectVolumeRate";
    public const String CONFIGS_SoundSVR = "SpeechVolumeRate";
    public const String CONFIGS_SoundEnvVR = "EnvironmentVolumeRate";
    public const String CONFIGS_SoundMenVR = "MenuVolumeRate";

    public const String CONFIGS_Settings = "Settings";
    public const String CONFIGS_SettingsVersion = "Version";


    public const String SCENES_TouchEffectName = "touch_01";

    /// <summary>
    /// DEMO_CHAPTER and DEMO_CHAPTERPART are meant to be read together: chapter 1, part 3.
    /// </summary>
    public const int DEMO_CHAPTER = 1; //demo截至地圖
    public const int DEMO_CHAPTERPART = 3; //demo截至地圖

}
