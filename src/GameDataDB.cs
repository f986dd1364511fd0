/*
 * Holds every game data table as a static T_GameDB and fills them from line-based record files,
 * either synchronously from disk (LoadDBF) or through WWW coroutines (LoadDBF_WWW). Initialize
 * must set the two folder paths, and SetConverter the record converter, before any load. Each load
 * runs two passes: the localization folder first, which clears all tables, then the base folder,
 * whose rows are added to the same tables without clearing. Every file goes through ConvertData,
 * which turns each non-empty line into one record. The web loader also marks each successful table
 * in DBFLoadProgressList, and IsDBFLoadFinish turns true only after both passes return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameDataDB
{	

	/// <summary>
	/// Record converter used by ConvertData for every line; it is set only through SetConverter, so
	/// SetConverter must be called before any table can be parsed.
	/// </summary>
	static IConverter	m_Converter;
	static string		m_DBF_Path;
	static string		m_DBF_LocalizationPath;
	
	/// <summary>
	/// DatabaseFile
	/// </summary>
	public static T_GameDB<StringTableDBF>	StringTableDB = new T_GameDB<StringTableDBF>();
	public static T_GameDB<RoleDBF>			RoleDB = new T_GameDB<RoleDBF>();
	public static T_GameDB<ArmyDBF>			ArmyDB = new T_GameDB<ArmyDBF>();
	public static T_GameDB<ArmyAbilityDBF>	ArmyAbilityDB = new T_GameDB<ArmyAbilityDBF>();
	public static T_GameDB<ArmyTypeDBF> 	ArmyTypeDB = new T_GameDB<ArmyTypeDBF>();
	public static T_GameDB<StageDBF> 		StageDB = new T_GameDB<StageDBF>();
	public static T_GameDB<StageConditionDBF> 	StageConditionDB = new T_GameDB<StageConditionDBF>();
	public static T_GameDB<ZoneDBF>				ZoneDB = new T_GameDB<ZoneDBF>();
	public static T_GameDB<QuestDBF>			QuestDB = new T_GameDB<QuestDBF>();
	public static T_GameDB<StoryDefine.StoryDBF>			StoryDB = new T_GameDB<StoryDefine.StoryDBF>();
	public static T_GameDB<SkillDBF>			SkillDB = new T_GameDB<SkillDBF>();
	public static T_GameDB<TroopDBF>			TroopDB = new T_GameDB<TroopDBF>();
	public static T_GameDB<TextureManagerDBF>			TextureManagerDB = new T_GameDB<TextureManagerDBF>();
	public static T_GameDB<TileDBF>				TileDB = new T_GameDB<TileDBF>();
	public static T_GameDB<AngelPictureDBF> 	AngelPictureDB = new T_GameDB<AngelPictureDBF>();
	public static T_GameDB<RoleImageDBF> 		RoleImageDB = new T_GameDB<RoleImageDBF>();
	public static T_GameDB<ArmyTreeDBF>			ArmyTreeDB = new T_GameDB<ArmyTreeDBF>();
	public static T_GameDB<MovieSubtitleDBF>	MovieSubtitleDB = new T_GameDB<MovieSubtitleDBF>();
	public static T_GameDB<MovieDBF>			MovieDB = new T_GameDB<MovieDBF>();
	public static T_GameDB<BattleAIDBF>			BattleAIDB = new T_GameDB<BattleAIDBF>();
	public static T_GameDB<BattleConditionDBF>  BattleConditionDB = new T_GameDB<BattleConditionDBF>();
	public static T_GameDB<HelpDBF>             HelpDB = new T_GameDB<HelpDBF>();
	public static T_GameDB<BattleOSDBF>			BattleOSDB = new T_GameDB<BattleOSDBF>();
	/// <summary>
	/// Maps each table's ToString() to whether its web load succeeded; only LoadFromWWW sets
	/// entries true, and only for keys already added here, so the file loader leaves every entry
	/// false.
	/// </summary>
	public static Dictionary<string, bool>		DBFLoadProgressList = new Dictionary<string, bool>();
	/// <summary>
	/// Set false when LoadDBF or LoadDBF_WWW starts and true after both passes, even if some tables
	/// failed to load.
	/// </summary>
	public static bool							IsDBFLoadFinish = false;
	


	/// <summary>
	/// Registers every table as not yet loaded. Dictionary.Add throws on a key already present, so
	/// calling this twice without clearing, or two tables whose ToString() match, raises an
	/// exception; ResetDBFLoadProgressList clears the list first.
	/// </summary>
	public static void CollectDBFLoadProgressList()
	{
		DBFLoadProgressList.Add(StringTableDB.ToString(), false);
		DBFLoadProgressList.Add(RoleDB.ToString(), false);
		DBFLoadProgressList.Add(ArmyDB.ToString(), false);
		DBFLoadProgressList.Add(ArmyAbilityDB.ToString(), false);
		DBFLoadProgressList.Add(ArmyTypeDB.ToString(), false);
		DBFLoadProgressList.Add(StageDB.ToString(), false);
		DBFLoadProgressList.Add(StageConditionDB.ToString(), false);
		DBFLoadProgressList.Add(ZoneDB.ToString(), false);
		DBFLoadProgressList.Add(QuestDB.ToString(), false);
		DBFLoadProgressList.Add(StoryDB.ToString(), false);
		DBFLoadProgressList.Add(SkillDB.ToString(), false);
		DBFLoadProgressList.Add(TroopDB.ToString(), false);
		DBFLoadProgressList.Add(TextureManagerDB.ToString(), false);
		DBFLoadProgressList.Add(TileDB.ToString(), false);
		DBFLoadProgressList.Add(AngelPictureDB.ToString(), false);
		DBFLoadProgressList.Add(RoleImageDB.ToString(), false);
		DBFLoadProgressList.Add(ArmyTreeDB.ToString(), false);
		DBFLoadProgressList.Add(MovieSubtitleDB.ToString(), false);
		DBFLoadProgressList.Add(MovieDB.ToString(), false);
		DBFLoadProgressList.Add(BattleAIDB.ToString(), false);
		DBFLoadProgressList.Add(BattleConditionDB.ToString(), false);
		DBFLoadProgressList.Add(HelpDB.ToString(), false);
		DBFLoadProgressList.Add(BattleOSDB.ToString(), false);

	}
	public static void ResetDBFLoadProgressList()
	{
		DBFLoadProgressList.Clear();
		CollectDBFLoadProgressList();
	}


	/// <summary>
	/// Looks up a text row by GUID and returns its Data, or an empty string when no such row is
	/// loaded.
	/// </summary>
	public static string GetString(int GUID)
	{
		StringTableDBF StringTable = StringTableDB.GetData(GUID);
		if (StringTable != null)
		{
			return StringTable.Data;
		}
		return string.Empty;
	}
	/// <summary>
	/// Resolves the role's RoleName text ID through GetString; a missing role gives the literal "no
	/// role!!", while a role whose text row is missing gives an empty string.
	/// </summary>
	public static string GetRoleName(int roleGUID)
	{
		RoleDBF Role = RoleDB.GetData(roleGUID);
		if (Role == null)
		{
			return "no role!!";
		}
		return GetString(Role.RoleName);
	}

	/// <summary>
	/// Empties every table; the progress list and IsDBFLoadFinish are left as they are.
	/// </summary>
	public static void ReleaseDBF()
	{
		StringTableDB.Clear();
		RoleDB.Clear();
		ArmyDB.Clear();
		ArmyAbilityDB.Clear();
		ArmyTypeDB.Clear();
		StageDB.Clear();
		StageConditionDB.Clear();
		ZoneDB.Clear();
		QuestDB.Clear();
		StoryDB.Clear();
		SkillDB.Clear();
		TroopDB.Clear();
		TextureManagerDB.Clear();
		TileDB.Clear();
		AngelPictureDB.Clear();
		RoleImageDB.Clear();
		ArmyTreeDB.Clear();
		MovieSubtitleDB.Clear();
		MovieDB.Clear();
		BattleAIDB.Clear();
		BattleConditionDB.Clear();
		HelpDB.Clear();
		BattleOSDB.Clear();
	}

	/// <summary>
	/// Coroutine form of LoadDBF: it waits for the whole localization pass, which clears all
	/// tables, and then for the base pass, which adds to them.
	/// </summary>
	public static IEnumerator LoadDBF_WWW(MonoBehaviour mono)
	{
		IsDBFLoadFinish = false;
		yield return mono.StartCoroutine(InternalLoadDBF_WWW(m_DBF_LocalizationPath, true));
		yield return mono.StartCoroutine(InternalLoadDBF_WWW(m_DBF_Path, false));
		IsDBFLoadFinish = true;
	}
	public static IEnumerator InternalLoadDBF_WWW(string path, bool releaseOldDBF)
	{
		// Tables are fetched one after another, each loader started on EOA4Application.instance,
		// so that instance must exist while this runs.
		string DBF_Path = path;
		Debug.Log("GameDB Load DBF Path:" + DBF_Path);

		if (releaseOldDBF)
		{
			ReleaseDBF();
		}
		// File names are lowercased before joining, so "StringTable.dbfs" is requested as
		// "stringtable.dbfs", and the folder must offer lowercase names wherever names are matched
		// case-sensitively.
		string dataPath = Path.Combine(DBF_Path, "StringTable.dbfs".ToLower());
		// ClearData is true only in the localization pass; the base pass passes false so its rows
		// join the localized ones. StringTable2, 3, 4 and 6 always pass false and append to the
		// first string table, and bSkipSecurity false makes every file go through C_FileCodec
		// decoding.
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StringTableDBF>(StringTableDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "StringTable2.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StringTableDBF>(StringTableDB, dataPath, false, false));
		dataPath = Path.Combine(DBF_Path, "StringTable3.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StringTableDBF>(StringTableDB, dataPath, false, false));
		dataPath = Path.Combine(DBF_Path, "StringTable4.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StringTableDBF>(StringTableDB, dataPath, false, false));
		dataPath = Path.Combine(DBF_Path, "StringTable6.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StringTableDBF>(StringTableDB, dataPath, false, false));
		dataPath = Path.Combine(DBF_Path, "Role.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<RoleDBF>(RoleDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "Army.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<ArmyDBF>(ArmyDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "armyability.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<ArmyAbilityDBF>(ArmyAbilityDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "armytype.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<ArmyTypeDBF>(ArmyTypeDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "armytree.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<ArmyTreeDBF>(ArmyTreeDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "Stage.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StageDBF>(StageDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "StageCondition.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StageConditionDBF>(StageConditionDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "Zone.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<ZoneDBF>(ZoneDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "quest.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<QuestDBF>(QuestDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "story.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<StoryDefine.StoryDBF>(StoryDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "Skill.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<SkillDBF>(SkillDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "troop.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<TroopDBF>(TroopDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "texturemanager.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<TextureManagerDBF>(TextureManagerDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "tile.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<TileDBF>(TileDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "angelpicture.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<AngelPictureDBF>(AngelPictureDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "roleimage.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<RoleImageDBF>(RoleImageDB, dataPath, true && releaseOldDBF, false));
		// After the role image table loads, one default-constructed RoleImageDBF is added, once in
		// each pass.
		RoleImageDB.AddData(new RoleImageDBF());
		dataPath = Path.Combine(DBF_Path, "battleai.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<BattleAIDBF>(BattleAIDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "battlecondition.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<BattleConditionDBF>(BattleConditionDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "help.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<HelpDBF>(HelpDB, dataPath, true && releaseOldDBF, false));
		dataPath = Path.Combine(DBF_Path, "battleos.dbfs".ToLower());
		yield return EOA4Application.instance.StartCoroutine(LoadFromWWW<BattleOSDBF>(BattleOSDB, dataPath, true && releaseOldDBF, false));
	}
	/// <summary>
	/// 讀取DBF並且ReleaseOldDBF
	/// </summary>
	public static void LoadDBF()
	{
		IsDBFLoadFinish = false;
		string LocalizationPath = m_DBF_LocalizationPath;
		string OriWorkPath = m_DBF_Path;
		if (LocalizationPath.Contains("file://"))
		{
			int Start = LocalizationPath.IndexOf("file://");
			LocalizationPath = LocalizationPath.Remove(0, Start + 1 + 7);
		}
		else if (LocalizationPath.Contains("file:///"))
		{
			int Start = LocalizationPath.IndexOf("file:///");
			LocalizationPath = LocalizationPath.Remove(0, Start + 1 + 8);
		}
		if (OriWorkPath.Contains("file://"))
		{
			int Start = OriWorkPath.IndexOf("file://");
			OriWorkPath = OriWorkPath.Remove(0, Start + 1 + 7);
		}
		else if (OriWorkPath.Contains("file:///"))
		{
			int Start = OriWorkPath.IndexOf("file:///");
			OriWorkPath = OriWorkPath.Remove(0, Start + 1 + 8);
		}
		// Localization first with releaseOldDBF true, so every table is cleared before it; the
		// base folder is then loaded on top without clearing.
		InternalLoadDBF(LocalizationPath, true);
		InternalLoadDBF(OriWorkPath, false);
		IsDBFLoadFinish = true;
	}
	/// <summary>
	/// 讀取DBF
	/// </summary>
	public static void InternalLoadDBF(string path, bool releaseOldDBF)
	{
		string DBF_Path = path;
		Debug.Log("GameDB Load DBF Path:" + DBF_Path);

		if (releaseOldDBF)
		{
			ReleaseDBF();
		}

		// Names are given without the trailing s; the three-argument LoadFromFile first tries the
		// encoded name + "s" (StringTable.dbfs) and only then the plain .dbf text file.
		string dataPath = Path.Combine(DBF_Path, "StringTable.dbf");

		LoadFromFile<StringTableDBF>(StringTableDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "StringTable2.dbf");
		LoadFromFile<StringTableDBF>(StringTableDB, dataPath, false, false);
		dataPath = Path.Combine(DBF_Path, "StringTable3.dbf");
		LoadFromFile<StringTableDBF>(StringTableDB, dataPath, false, false);
		dataPath = Path.Combine(DBF_Path, "StringTable4.dbf");
		LoadFromFile<StringTableDBF>(StringTableDB, dataPath, false, false);
		dataPath = Path.Combine(DBF_Path, "StringTable6.dbf");
		LoadFromFile<StringTableDBF>(StringTableDB, dataPath, false, false);


		dataPath = Path.Combine(DBF_Path, "Role.dbf");
		LoadFromFile<RoleDBF>(RoleDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "Army.dbf");
		LoadFromFile<ArmyDBF>(ArmyDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "armyability.dbf");
		LoadFromFile<ArmyAbilityDBF>(ArmyAbilityDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "armytype.dbf");
		LoadFromFile<ArmyTypeDBF>(ArmyTypeDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "armytree.dbf");
		LoadFromFile<ArmyTreeDBF>(ArmyTreeDB, dataPath, true && releaseOldDBF, false);

		dataPath = Path.Combine(DBF_Path, "Stage.dbf");
		LoadFromFile<StageDBF>(StageDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "StageCondition.dbf");
		LoadFromFile<StageConditionDBF>(StageConditionDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "Zone.dbf");
		LoadFromFile<ZoneDBF>(ZoneDB, dataPath, true && releaseOldDBF, false);

		dataPath = Path.Combine(DBF_Path, "quest.dbf");
		LoadFromFile<QuestDBF>(QuestDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "story.dbf");
		LoadFromFile<StoryDefine.StoryDBF>(StoryDB, dataPath, true && releaseOldDBF, false);

		dataPath = Path.Combine(DBF_Path, "Skill.dbf");
		LoadFromFile<SkillDBF>(SkillDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "troop.dbf");
		LoadFromFile<TroopDBF>(TroopDB, dataPath, true && releaseOldDBF, false);
		
		dataPath = Path.Combine(DBF_Path, "texturemanager.dbf");
		LoadFromFile<TextureManagerDBF>(TextureManagerDB, dataPath, true && releaseOldDBF, false);

		dataPath = Path.Combine(DBF_Path, "tile.dbf");
		LoadFromFile<TileDBF>(TileDB, dataPath, true && releaseOldDBF, false);

		dataPath = Path.Combine(DBF_Path, "angelpicture.dbf");
		LoadFromFile<AngelPictureDBF>(AngelPictureDB, dataPath, true && releaseOldDBF, false);

		dataPath = Path.Combine(DBF_Path, "roleimage.dbf");
		LoadFromFile<RoleImageDBF>(RoleImageDB, dataPath, true && releaseOldDBF, false);
		RoleImageDB.AddData(new RoleImageDBF());

		dataPath = Path.Combine(DBF_Path, "battleai.dbf");
		LoadFromFile<BattleAIDBF>(BattleAIDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "battlecondition.dbf");
		LoadFromFile<BattleConditionDBF>(BattleConditionDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "help.dbf");
		LoadFromFile<HelpDBF>(HelpDB, dataPath, true && releaseOldDBF, false);
		dataPath = Path.Combine(DBF_Path, "battleos.dbf");
		LoadFromFile<BattleOSDBF>(BattleOSDB, dataPath, true && releaseOldDBF, false);
		// Runs at the end of each pass, so it sees the localized rows alone after the first pass
		// and the merged tables after the second.
		ProcessDBF();
	}

	/// <summary>
	/// Walks ArmyDB in its stored order and groups army GUIDs by their NeedArmy value, skipping
	/// armies whose NeedArmy is 0. Each GUID goes in front of the list already held for that key,
	/// so armies 10 then 11 that both need army 5 give 5 → [11, 10].
	/// </summary>
	public static void ProcessDBF()
	{
		Dictionary<int, List<int>> NeedArmyList = new Dictionary<int, List<int>>();

		// ResetByOrder must come before GetDataByOrder, which hands out rows one at a time; the
		// loop ends when it returns null.
		ArmyDB.ResetByOrder();
		ArmyDBF tempArmyDBF = ArmyDB.GetDataByOrder();
		while (tempArmyDBF != null)
		{
			if (tempArmyDBF.NeedArmy != 0)
			{
				List<int> tempList = new List<int>();
				tempList.Add(tempArmyDBF.GUID);
				if (NeedArmyList.ContainsKey(tempArmyDBF.NeedArmy))
				{
					tempList.AddRange(NeedArmyList[tempArmyDBF.NeedArmy]);
					NeedArmyList.Remove(tempArmyDBF.NeedArmy);
				}
				NeedArmyList.Add(tempArmyDBF.NeedArmy, tempList);
			}
			tempArmyDBF = ArmyDB.GetDataByOrder();
		}

	}


	/// <summary>
	/// Appends "_GBK" to the asset names of the listed role images, story backgrounds and texture
	/// entries, so those records point at their _GBK variants. IDs that are not loaded are skipped,
	/// and each call appends again, so running it twice gives names ending in "_GBK_GBK".
	/// </summary>
	private static void ModifyForGBK()
	{
		int[] RoleImageDBFs = new int[] { 2, 5, 6, 7, 9, 11, 12, 13, 17, 18, 19, 157, 162, 845, 2001, 2003, 2013, 3002, 3005, 3006, 3007, 3009, 3011, 3012, 3018, 3019, 3020, 3022, 3025, 3026, 3027, 3029, 3031, 3032, 3038, 3039, 3040, 3042, 3045, 3046, 3047, 3049, 3051, 3052, 3058, 3059, 3060, 3062, 3065, 3066, 3067, 3069, 3071, 3072, 3078, 3079, 3080, 3082, 3085, 3086, 3087, 3089, 3091, 3092, 3098, 3099, 3100, 3102, 3105, 3106, 3107, 3109, 3111, 3112, 3118, 3119, 3120, 3122, 3125, 3126, 3127, 3129, 3131, 3132, 3138, 3139, 3140, 3201, 3203, 3204, 3205, 3207, 3208, 3209, 3216 };
		foreach (int id in RoleImageDBFs)
		{
			RoleImageDBF data = RoleImageDB.GetData(id);
			if (data != null)
			{
				data.AtlasBust = data.AtlasBust + "_GBK";
				data.SpriteBust= data.SpriteBust+"_GBK";
			}
		}

		string[] StoryBackGrounds = new string[] { "Atlas_cg004", "Atlas_cg011", "Atlas_cg012", "Atlas_cg014", "Atlas_cg017", "Atlas_cg020" };
		StoryDB.ResetByOrder();
		// Reads exactly GetDataSize rows in order after ResetByOrder; a background equal to a
		// listed name, such as "Atlas_cg004", becomes "Atlas_cg004_GBK".
		for (int i = 0;i < StoryDB.GetDataSize();i++)
		{
			StoryDefine.StoryDBF data = StoryDB.GetDataByOrder();
			foreach (string s in StoryBackGrounds)
			{
				if (data.BackGround == s)
				{
					data.BackGround = data.BackGround + "_GBK";
				}
			}

			// Stories with GUID 101 to 199 get BackGround2 suffixed whatever its value.
			if (data.GUID>=101 && data.GUID<200)
			{
				data.BackGround2 = data.BackGround2 + "_GBK";
			}
		}

		int[] TextureManagerDBFs = new int[] { 2311, 2312, 2313, 2321, 2322,    2323,2324,2325,2331,2332,2333,2334,2335,2336,2341,2342,2343,    2351,2352,2353,2354,2355,2356,2361,2362,2363,2364 };
		foreach (int id in TextureManagerDBFs)
		{
			TextureManagerDBF data = TextureManagerDB.GetData(id);
			if (data != null)
			{
				data.AtlasName = data.AtlasName + "_GBK";
				data.TextureName = data.TextureName + "_GBK";
			}
		}
	}

	/// <summary>
	/// Returns the text unchanged when it is null or empty, when no application instance exists
	/// yet, or when the current language is TraditionalChinese; every other language gets the simplified form
	/// from ChineseConvertor.TCtoSC.
	/// </summary>
	public static string TransStringByLanguageType(string OrgString)
	{
		if (OrgString == null || OrgString.Length == 0 || EOA4Application.instance == null)
		{
			return OrgString;
		}
		if (EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese)
		{
			return OrgString;
		}
		else
		{
			return ChineseConvertor.TCtoSC(OrgString); 
		}
	}

	public static void SetConverter(IConverter converter)
	{
		m_Converter = converter;
	}
	/// <summary>
	/// Initialize GameDataDB and should call before loadDBF
	/// </summary>
	/// <param name="DBF_Path">DBF路徑</param>
	/// <param name="LocalizationPath">語系包含LD的路徑</param>
	public static void Initialize(string DBF_Path, string LocalizationPath)
	{
		// Both folders go through ResourceLocPath.GetDBFFolderPath, and the results are what both
		// loaders later combine with table file names.
		m_DBF_Path = MakePath(DBF_Path);
		m_DBF_LocalizationPath = MakePath(LocalizationPath);
		UnityEngine.Debug.Log("m_DBF_Path = " + m_DBF_Path);
		UnityEngine.Debug.Log("m_DBF_LocalizationPath = " + m_DBF_LocalizationPath);
	}
	static string MakePath(string Source)
	{
		string workPath = ResourceLocPath.GetDBFFolderPath(Source);
		return workPath;
	}


	/// <summary>
	/// With usingWWW the load is only started as a coroutine, and this method returns before any
	/// row arrives; the encoded "s" name is requested unless bSkipSecurity is set. Without usingWWW
	/// the call resolves to the three-argument overload, which reads the file at once.
	/// </summary>
	public static void LoadFromFile<T>(T_GameDB<T> GameDB, string DataPath, bool ClearData, bool usingWWW, bool bSkipSecurity = false)
	{
		string workPath = DataPath;
		if (usingWWW)
		{
			if (!bSkipSecurity)
			{
				workPath += "s";
			}
			EOA4Application.instance.StartCoroutine(LoadFromWWW<T>(GameDB, workPath, ClearData, bSkipSecurity));
		}
		else
		{
			LoadFromFile<T>(GameDB, workPath, ClearData);
		}
	}
	private static IEnumerator LoadFromWWW<T>(T_GameDB<T> GameDB, string dataPath, bool ClearData, bool bSkipSecurity)
	{
		if (string.IsNullOrEmpty(dataPath))
		{
			yield break;
		}

		// Clearing happens before the request, so a failed request leaves a table that was asked
		// to clear empty.
		if (ClearData)
		{
			GameDB.Clear();
		}
		WWW www = new WWW(dataPath);
		string tableName = typeof(T).Name;
		string Msg = "Load DBF[" + tableName + "] From [" + www.url + "] ";
		UnityEngine.Debug.Log(Msg + " Loading");

		// Polls the request once per frame until it finishes.
		while (!www.isDone)
		{
			yield return null;
		}

		// On success the bytes are decoded with C_FileCodec, or the raw text is used when
		// bSkipSecurity is set, and the rows are added. On error it only logs, so the progress
		// flag stays false.
		if (www.error == null)
		{
			List<T> datas = null;
			if (!bSkipSecurity)
			{
				string strData = C_FileCodec.DecodeBytes(www.bytes);
				datas = ConvertData<T>(strData);
			}
			else
			{
				datas = ConvertData<T>(www.text);
			}

			GameDB.AddDataFromList(datas);
			if (GameDataDB.DBFLoadProgressList.ContainsKey(GameDB.ToString()) == true)
			{
				GameDataDB.DBFLoadProgressList[GameDB.ToString()] = true;
			}
			UnityEngine.Debug.Log(Msg + "OK _" + datas.Count);
		}
		else
		{
			Debug.Log(Msg + "Error:" + www.error);
			yield return null;
		}
	}

	/// <summary>
	/// Returns true after loading either the encoded file DataPath + "s", which is preferred when
	/// present, or the plain text file, and false when neither exists. The table is cleared before
	/// the existence checks, so a missing file with ClearData leaves it empty; a missing folder is
	/// created.
	/// </summary>
	private static  bool LoadFromFile<T>(T_GameDB<T> GameDB, string DataPath, bool ClearData)
	{
		if (ClearData)
		{
			GameDB.Clear();
		}
		string tableName = typeof(T).Name;
		string Msg = "Load DBF[" + tableName + "] From [" + DataPath + "] ";
		UnityEngine.Debug.Log(Msg + " Loading");
		string DirName = Path.GetDirectoryName(DataPath);
		if (!Directory.Exists(DirName))
		{
			Debug.Log("not found:" + DirName);
			Directory.CreateDirectory(DirName);
		}
		if (File.Exists(DataPath + "s"))
		{
			string sContents = C_FileCodec.DecodeFile2(DataPath + "s");
			List<T> datas = ConvertData<T>(sContents);
			GameDB.AddDataFromList(datas);
			UnityEngine.Debug.Log(Msg + "OK _" + datas.Count);
			return true;
		}
		if (!File.Exists(DataPath))
		{
			return false;
		}
		StreamReader files = new StreamReader(DataPath);
		if (files != null)
		{
			string contents = files.ReadToEnd();
			files.Close();
			List<T> datas = ConvertData<T>(contents);
			GameDB.AddDataFromList(datas);

			UnityEngine.Debug.Log(Msg + "OK");
			return true;
		}
		UnityEngine.Debug.LogError(Msg + " 無法載入");

		return false;
	}


	/// <summary>
	/// Splits on '\r' and '\n' as separate characters, so "a\r\nb" gives "a", "" and "b"; the empty
	/// piece is skipped and two records result.
	/// </summary>
	private static List<T> ConvertData<T>(string txt)
		{
			List<T> Records = new List<T>();
			string split = "\r\n";
			string[] records = txt.Split(split.ToCharArray());
			foreach (string record in records)
			{
				if (record == string.Empty)
				{
					continue;
				}

				// Each line is deserialized by m_Converter; records implementing I_BaseDBF then also
				// get ParseJson with the same line and converter.
				T NewRecord = m_Converter.deserializeObject<T>(record);
				if (NewRecord is I_BaseDBF)
				{
					I_BaseDBF TempNewRecord = NewRecord as I_BaseDBF;
					TempNewRecord.ParseJson(record, m_Converter, TempNewRecord);
				}
				Records.Add(NewRecord);
			}
			return Records;
		}
	
}
