/*
 * Drives the stage-clear results screen: Show fills victory and bonus condition rows, the rank
 * picture and eight role slots from the stage system, and ShowContent then reveals the panels in
 * timed steps. Initialize must run first, since the condition rows write through arrays it builds;
 * role slots are cloned from the roleInfo template on the first Show only. When the reveal ends,
 * Update waits until no slot's experience bar still carries a RunNumberForEXP component. SwitchUI
 * then waits ChangeTime seconds, hides the screen and opens the reward screen passed through
 * setUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ConfigData;

/// <summary>
/// Game GUI System Stage Clear.
/// </summary>
public class UIStageClear : NGUIChildGUI
{
	#region Events

	/// <summary>
	/// Screen opened by SwitchUI once the results are done; when it is null the results screen only
	/// hides.
	/// </summary>
	private UIReward m_UIReward = null;

	// "m_UIReward" Setter
	public UIReward setUI
	{
	   set{ m_UIReward = value;}
	}


	private const string GUI_SMARTOBJECT_NAME = "UIStageClear";

	private UIStageClear() : base(GUI_SMARTOBJECT_NAME)
	{
	}
	
	/// <summary>
	/// Unity Implement Update.
	/// </summary>
	private void Update()
	{
		// Each frame, for every slot, a bar value below the one saved last frame is taken as a
		// level-up: the level label is parsed and raised by one, the level-up marker is shown and
		// the sound played. The saved value is refreshed afterwards, so one drop counts once. For
		// example, a saved 0.9 and a current 0.1 add one level.
		for(int i = 0; i < m_saveExpChange.Length; ++i)
		{
			if (m_saveExpChange[i] > m_EvaluationList[i].m_expBar.value)
			{
				// float.Parse requires the label to hold a plain number; that number plus one is
				// written back as text.
				float level = float.Parse(m_EvaluationList[i].m_roleLv.text);
				m_EvaluationList[i].m_roleLv.text = (level+1).ToString();
				m_EvaluationList[i].m_levelUp.gameObject.SetActive(true);
				MusicControlSystem.PlaySound("s_sys_uplevel", 1);
			}
			
			if (m_saveExpChange[i] != m_EvaluationList[i].m_expBar.value)
				m_saveExpChange[i] = m_EvaluationList[i].m_expBar.value;
		}

		if(m_beginCountDown)
		{
			int temp;
			// Stops at the first slot whose bar still has a RunNumberForEXP component; temp only
			// reaches the array length when no slot has one, and then SwitchUI starts.
			for(temp = 0;temp < m_EvaluationList.Length; ++temp)
			{
				RunNumberForEXP run = m_EvaluationList[temp].m_expBar.GetComponent<RunNumberForEXP>();
				if(run != null)
					break;
			}
			
			if(temp >= m_EvaluationList.Length)
				StartCoroutine(SwitchUI());
		}
	}

	/// <summary>
	/// Initialize.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
	    
		battleResultTitle.text	= GameDataDB.GetString(5070);
		victoryInfoTitle.text	= GameDataDB.GetString(5071);
		bonusTitle.text			= GameDataDB.GetString(5072);
		evaluationTitle.text	= GameDataDB.GetString(5073);
		LabelTitle.text = GameDataDB.GetString(5075);

		// Parallel arrays: slot i of victoryInfos or bonusInfos gets its label from the child
		// Label(Info) and its sprite from the child Sprite(Victory), names that both kinds of slot
		// share.
		victoryInfoTexts = new UILabel[victoryInfos.Length];
		victorySprites = new UISprite[victoryInfos.Length];
		bonusInfoTexts = new UILabel[bonusInfos.Length];
		bonusSprites = new UISprite[bonusInfos.Length];
		
		for(int i = 0; i < victoryInfos.Length; ++i)
		{
			Transform tran = victoryInfos[i].transform.FindChild("Label(Info)");
			victoryInfoTexts[i] = 	tran.GetComponent<UILabel>();

			tran = victoryInfos[i].transform.FindChild("Sprite(Victory)");
			victorySprites[i] = tran.GetComponent<UISprite>();

		}
		
		for(int i = 0; i < bonusInfos.Length; ++i)
		{
			Transform tran = bonusInfos[i].transform.FindChild("Label(Info)");
			bonusInfoTexts[i] = 	tran.GetComponent<UILabel>();

			tran = bonusInfos[i].transform.FindChild("Sprite(Victory)");
			bonusSprites[i] = tran.GetComponent<UISprite>();
		}
	}
	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 參戰將領資訊
	/// </summary>
	/// <returns>無</returns>
	private void GenerateUIEvaluationRoleInfo()
	{
		// Runs only while the slot list is null, so the eight clones are made once and reused on
		// later Shows; without roleInfo nothing is built.
		if(m_EvaluationList == null && roleInfo != null)
		{
			m_EvaluationList = new UIEvaluationRoleInfo[ roleInfoCount ];
			for(int i = 0; i < roleInfoCount; ++i)
				m_EvaluationList[ i ] = new UIEvaluationRoleInfo();
			int insertIndex = 0;
			foreach(UIEvaluationRoleInfo info in m_EvaluationList)
			{
				GameObject add = UnityEngine.Object.Instantiate(roleInfo.gameObject) as GameObject;
				add.transform.parent = roleInfo.transform.parent;
				UIPanel panel = add.GetComponent<UIPanel>();
				// Each clone shares the template's parent, rotation and scale and sits 80 units
				// below the one before: slot 0 at the template's y, slot 3 at that y minus 240.
				add.transform.localPosition = new Vector3(roleInfo.transform.localPosition.x, roleInfo.transform.localPosition.y - 80 * insertIndex, roleInfo.transform.localPosition.z);
				add.transform.rotation = roleInfo.transform.rotation;
				add.transform.localScale = roleInfo.transform.localScale;
				info.SetGameObject( panel );
				++insertIndex;
			}
			roleInfo.gameObject.SetActive(false);
			// One saved bar value per slot, starting at 0, for the comparison in Update.
			m_saveExpChange = new float[m_EvaluationList.Length];
			for(int i = 0; i < m_EvaluationList.Length; ++i)
				m_saveExpChange[i] = 0.0f;
		}
	}
	//////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Unity overwrite Show
	/// </summary>
	public override void Show()
	{
		// Order matters: the slots must exist before SetRoleInfo walks them, and all content is
		// filled before base.Show.
		GenerateUIEvaluationRoleInfo();
		SetVictoryInfo();
		setBonusInfo();
		SetEvaluationPic();
		SetRoleInfo();
	    base.Show();
	}

	/// <summary>
	/// Shows the content and starts the entrance effect.
	/// </summary>
	protected override void ShowContent()
	{
		base.ShowContent();
		StartCoroutine(SetEffect());
	}
	
	/// <summary>
	/// Sets the victory info.
	/// </summary>
	private void SetVictoryInfo()
	{
		// Slots are cleared and hidden first so a previous Show leaves nothing behind, then one
		// row per condition is filled in the dictionary's enumeration order, so the list must not
		// outnumber the slots. A met condition gets green text with its sprite shown, an unmet one
		// white text with no sprite.
		m_VictoryConditions = EOA4Application.instance.m_StageSystem.victoryConditionList;

		for(int i = 0; i < victoryInfos.Length; ++i)
		{
			victoryInfoTexts[i].text = string.Empty;
			victorySprites[i].gameObject.SetActive(false);
			victoryInfos[i].gameObject.SetActive(false);
		}

		int j = 0;
		foreach(int id in m_VictoryConditions.Keys)
		{
			StageConditionDBF data = GameDataDB.StageConditionDB.GetData (id);
			victoryInfoTexts[j].text = GameDataDB.GetString(data.DynNoteID);
			Color color;
			if(m_VictoryConditions[id] == true)
				color = Color.green;
			else
				color = Color.white;
            victoryInfoTexts[j].color = color;
			victoryInfoTexts[j].SetDirty();
			victorySprites[j].gameObject.SetActive(m_VictoryConditions[id]);
			victoryInfos[j].gameObject.SetActive(true);
			j++;
		}
	}
	
	/// <summary>
	/// Sets the bonus info.
	/// </summary>
	private void setBonusInfo()
	{
		// Same scheme as SetVictoryInfo, for the bonus conditions.
		m_BonusConditions = EOA4Application.instance.m_StageSystem.bonusConditionList;
		
		for(int i = 0; i < bonusInfos.Length; ++i)
		{
			bonusInfoTexts[i].text = string.Empty;
			bonusSprites[i].gameObject.SetActive(false);
			bonusInfos[i].gameObject.SetActive(false);
		}
		
		int j = 0;
		foreach(int id in m_BonusConditions.Keys)
		{
			StageConditionDBF data = GameDataDB.StageConditionDB.GetData (id);
			bonusInfoTexts[j].text = GameDataDB.GetString(data.DynNoteID);
			Color color;
			if(m_BonusConditions[id] == true)
				color = Color.green;
			else
				color = Color.white;
            bonusInfoTexts[j].color = color;
			bonusInfoTexts[j].SetDirty();
			bonusSprites[j].gameObject.SetActive(m_BonusConditions[id]);
			bonusInfos[j].gameObject.SetActive(true);
			j++;
		}
	}
	
	/// <summary>
	/// Sets the evaluation pic.
	/// </summary>
	private void SetEvaluationPic()
	{
		m_BonusInfo = EOA4Application.instance.m_StageSystem.getStageBonus();
		// Ranks 0 to 4 pick sprites 2101 to 2105 in step, so rank 2 shows 2103; any other rank
		// leaves the picture unchanged.
		switch(m_BonusInfo.Rank)
		{
		case 0:
			Utility.ChangeAtlasSprite(evaluationPic, 2101);
			break;
		case 1:
			Utility.ChangeAtlasSprite(evaluationPic, 2102);
			break;
		case 2:
			Utility.ChangeAtlasSprite(evaluationPic, 2103);
			break;
		case 3:
			Utility.ChangeAtlasSprite(evaluationPic, 2104);
			break;
		case 4:
			Utility.ChangeAtlasSprite(evaluationPic, 2105);
			break;
		}
	}

	/// <summary>
	/// Sets the role info.
	/// </summary>
	private void SetRoleInfo()
	{
		m_BonusInfo = EOA4Application.instance.m_StageSystem.getStageBonus();
		int index = 0;
		// Slot i gets Roles[i]; slots past the end of Roles, or every slot when Roles is null, get
		// null. With three roles, slots 3 to 7 receive null.
		foreach(UIEvaluationRoleInfo info in m_EvaluationList)
		{
			if (m_BonusInfo.Roles != null && index < m_BonusInfo.Roles.Length)
				info.SetBeforeData(m_BonusInfo.Roles[index]);
			else
				info.SetBeforeData(null);
			++index;
		}
	}

	#region Coroutines

	/// <summary>
	/// Switchs the UI.
	/// </summary>
	/// <returns>The UI.</returns>
	private IEnumerator SwitchUI()
	{
		yield return new WaitForSeconds(ChangeTime);
		Hide();
		if(m_UIReward != null)
			m_UIReward.OpenUIForStage();
	}
	
	/// <summary>
	/// Sets the effect.
	/// </summary>
	/// <returns>The effect.</returns>
	private IEnumerator SetEffect()
	{
		// Everything starts hidden with the countdown flag cleared, so Update cannot move on while
		// the reveal runs.
		foreach(UIPanel p in titlePanel)
			p.gameObject.SetActive(false);
		foreach(UIPanel p in infoPanel)
			p.gameObject.SetActive(false);
		foreach(UIEvaluationRoleInfo p in m_EvaluationList)
			p.m_main.gameObject.SetActive(false);
		evaluatePanel.gameObject.SetActive(false);

		m_beginCountDown = false;

		SmoothCutMove effect;
		foreach(UIPanel p in titlePanel)
		{
			effect = p.gameObject.AddComponent<SmoothCutMove>();
			effect.switchHexVer = false;
			effect.easetype = iTween.EaseType.easeOutExpo;
			effect.time = 1f;
			p.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(1f);

		// Info panels appear one every 0.2 seconds, then the evaluation panel followed by a 1
		// second pause; with two info panels this part takes 1.4 seconds.
		foreach(UIPanel p in infoPanel)
		{
			effect = p.gameObject.AddComponent<SmoothCutMove>();
			effect.switchHexVer = true;
			effect.easetype = iTween.EaseType.easeOutExpo;
			effect.time = 1f;
			p.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}

		effect = evaluatePanel.gameObject.AddComponent<SmoothCutMove>();
		effect.switchHexVer = false;
		effect.easetype = iTween.EaseType.easeOutExpo;
		effect.time = 1f;
		evaluatePanel.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);

		// Role slots appear one every 0.2 seconds, eight slots taking 1.6 seconds, but only slots
		// with a positive GUID become visible.
		foreach(UIEvaluationRoleInfo p in m_EvaluationList)
		{
			effect = p.m_main.gameObject.AddComponent<SmoothCutMove>();
			effect.switchHexVer = true;
			effect.easetype = iTween.EaseType.easeOutExpo;
			effect.time = 1f;
			p.m_main.gameObject.SetActive( p.GUID > 0 );
			yield return new WaitForSeconds(0.2f);
		}

		// Experience animations start only after every slot is placed, and setting the flag last
		// lets Update begin its check.
		foreach(UIEvaluationRoleInfo info in m_EvaluationList)
			info.BeginEffect();

		m_beginCountDown = true;
	}

	#endregion

	private const int roleInfoCount = 8;//準備UIEvaluationRoleInfo.cs中的事件資料數
	public UIPanel[] titlePanel;
	public UIPanel[] infoPanel;
	public UIPanel evaluatePanel;
	
	public UILabel battleResultTitle;
	public UILabel victoryInfoTitle;
	public UILabel bonusTitle;
	public UILabel evaluationTitle;
	
	public UISprite[] victoryInfos;
	public UISprite[] bonusInfos;
	
	public UISprite evaluationPic;
	public UIPanel roleInfo;
	public float ChangeTime = 3.0f;
	public UIButton nextBtn;
	
	private UILabel[] victoryInfoTexts;
	private UISprite[] victorySprites;
	
	private UILabel[] bonusInfoTexts;
	private UISprite[] bonusSprites;
	
	#endregion Events

	#region Variables

	/// <summary>
	/// Set at the end of SetEffect; while it is true, Update checks whether the experience
	/// animations are done.
	/// </summary>
	private bool m_beginCountDown;

	private UIEvaluationRoleInfo[] m_EvaluationList;
	//離開前會出現的經驗增加
	private float[] m_saveExpChange;

	private Dictionary<int, bool> m_VictoryConditions;
	private Dictionary<int, bool> m_LoseConditions;
	private Dictionary<int, bool> m_BonusConditions;
	private StageBonusData m_BonusInfo;

	#endregion Variables
}
