/*
 * Drives one role's row on the post-stage evaluation panel. SetGameObject binds the panel's child
 * widgets, SetBeforeData fills them with the role's pre-reward level, experience and icons from
 * the game databases, and BeginEffect then animates the experience label, the bar and the reward
 * label upward by the prize amount. The three saved experience fields are the only state passed
 * from SetBeforeData to BeginEffect, so the calls must come in that order. The row is hidden while
 * it is being filled, and it stays hidden when no role data is given.
 */
using UnityEngine;

public class UIEvaluationRoleInfo
{
	public UIPanel			m_main			= null;		// 父容器
	public UISprite			m_rolePic		= null;		// 會員大頭照
	public UISprite			m_roleOccupation= null;		// 會員兵種
	public UILabel			m_roleName		= null;		// 會員名稱
	public UILabel			m_roleLv		= null;		// 會員等級
	public UILabel			m_plusExp		= null;		// 會員獎勵經驗值
	public UISprite			m_levelUp		= null;		// 會員升級文字符號
	public UISlider			m_expBar		= null;		// EXP 進度條
	public UILabel			m_exp			= null;		// exp 儲存變數
	/// <summary>
	/// Zero means no role is bound. SetBeforeData resets it to zero first and sets it last, after
	/// the row is filled.
	/// </summary>
	private	int				m_GUID			= 0;		// 該會員的Role GUID

	/// <summary>
	/// Written by SetBeforeData and read by BeginEffect. The bar and label animate from the before
	/// value to before plus prize.
	/// </summary>
	private float			m_saveBeforeExp = 0;		// 紀錄會員 增加前的經驗值
	private float			m_saveAfterExp	= 0;		// 紀錄會員 轉換為累積總和後的經驗值
	private float			m_savePlusExp	= 0;		// 紀錄會員 原始的 獎勵經驗值

	public UIEvaluationRoleInfo()
	{

    }

	public int GUID
	{
		get
		{
			return m_GUID;
		}
		set
		{	
			// Negative values are clamped to zero, so zero also stands for an unset GUID.
			m_GUID = value > 0 ? value : 0;
		}
	}

    /// <summary>
    /// 初始化 父容器 以及 相關參數
    /// </summary>
    /// <param name="main"></param>
    public void SetGameObject(UIPanel main)
    {
		// With a null panel nothing is bound, and any earlier widget references stay as they were.
		if(main == null)
		{
			return;
		}
		m_main								= main;
		// The panel must have children with exactly these names, since a name without a path is
		// looked up only among direct children. GetComponent is then called on the result without
		// a check.
		Transform FindTransform				= m_main.transform.FindChild("Sprite(RolePic)");								// 尋找 會員大頭照 父容器
		m_rolePic							= FindTransform.GetComponent<UISprite>();										// 設定 會員大頭照 父容器

		FindTransform						= m_main.transform.FindChild("Sprite(Roleoccupation)");							// 尋找 會員兵種 父容器
		m_roleOccupation					= FindTransform.GetComponent<UISprite>();										// 設定 會員兵種父容器

		FindTransform						= m_main.transform.FindChild("Label(RoleName)");								// 尋找 會員名稱 父容器
		m_roleName							= FindTransform.GetComponent<UILabel>();										// 設定 會員名稱 父容器

		FindTransform						= m_main.transform.FindChild("Label(LV)");										// 尋找 會員等級
		m_roleLv							= FindTransform.GetComponent<UILabel>();										// 設定 會員等級父容器

		FindTransform						= m_main.transform.FindChild("Label(PlusEXP)");									// 尋找 會員增加多少經驗值
		m_plusExp							= FindTransform.GetComponent<UILabel>();										// 設定 會員獎勵經驗值的顯示

		FindTransform						= m_main.transform.FindChild("Sprite(LevelUp)");								// 尋找 會員升級文字提示
		m_levelUp							= FindTransform.GetComponent<UISprite>();										// 設定 會員升級文字提示

		FindTransform						= m_main.transform.FindChild("Progress Bar(EXP)");								// 尋找 會員EXP 進度條
		m_expBar							= FindTransform.GetComponent<UISlider>();										// 設定 會員EXP 進度條

		// The EXP number label is looked up under the progress bar, not under the panel.
		FindTransform						= m_expBar.transform.FindChild("Label(EXP)");									// 尋找 會員EXP 數值
		m_exp								= FindTransform.GetComponent<UILabel>();										// 設定 會員EXP 數值 text

		m_GUID								= 0;																			// Role GUID
    }

    public void SetBeforeData(StageBonusData.RoleState data)
    {
        // Hiding first means a null input leaves the row invisible instead of showing the previous
        // role's data.
        m_main.gameObject.SetActive(false);

        m_GUID = 0;
        m_saveBeforeExp = 0;
        m_saveAfterExp = 0;
        m_savePlusExp = 0;

        if (data == null)
        {
            return;
        }


        // Neither lookup is checked for null, so the role's RoleGUID, ArmyGUID and RoleImage must
        // all exist in their tables.
        RoleDBF roleDBF = GameDataDB.RoleDB.GetData(data.RoleGUID);                                        // 取得 會員 資料
        ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(data.ArmyGUID);                                        // 取得 會員數據 裡面參數

        RoleImageDBF imgData = GameDataDB.RoleImageDB.GetData(roleDBF.RoleImage);                          // 取得圖片資料
        string name = GameDataDB.GetString(roleDBF.RoleName);                                              // 取得會員名稱

        Utility.ChangeAtlasSprite(m_rolePic, imgData.AtlasHead, imgData.SpriteHead2);                                    // 更換會員大頭照圖片
        Utility.ChangeAtlasSprite(m_roleOccupation, armyDBF.ArmyIconID);                                   // 更換會員兵種圖片
        m_roleName.text = name;                                                                     // 設定 會員名稱

        m_roleLv.text = data.BeforeLV.ToString();                                                   // 設定 會員等級
        // Bar fill is the before value over the role maximum; for example, 250 over a maximum of
        // 1000 gives 0.25. The float cast keeps the division fractional.
        m_expBar.value = (float)data.BeforeExp / GameDefine.MAX_ROLE_EXP;                           // 設定 會員EXP 進度條 百分比
        m_exp.text = data.BeforeExp.ToString() + "/" + GameDefine.MAX_ROLE_EXP.ToString();          // 設定 會員EXP 數值 text

        m_saveBeforeExp = data.BeforeExp;                                                           // 儲存會員增加前的經驗值
        m_saveAfterExp = data.AfterExp;                                                             // 儲存會員增加後的經驗值

        // A positive prize gets a plus sign, so 30 becomes "+30". Zero or negative prizes are
        // shown as they are. The label stays hidden until BeginEffect.
        m_plusExp.text = data.PrizeExp > 0 ? "+" + data.PrizeExp.ToString() : data.PrizeExp.ToString();  // 設定會員增加的經驗值
        m_plusExp.gameObject.SetActive(false);                                                                // 關掉 NGUI 增加經驗值顯示
        m_savePlusExp = data.PrizeExp;                                                                        // 設定會員獎勵前 的值

        m_levelUp.gameObject.SetActive(false);                                                     // 關掉 NGUI 升級文字符號顯示
        // GUID is set only after every widget has been filled.
        m_GUID = data.RoleGUID;                                                                    // 設定會員的GUID
        m_main.gameObject.SetActive(true);                                                         // 開啟

    }

    public void BeginEffect()
    {
        iTween.EaseType easetype = iTween.EaseType.linear;

        // Only a positive prize starts an animation. Otherwise the row keeps its before values and
        // the reward label stays hidden.
        if( m_savePlusExp > 0 )
        {
            // Animation components are added at run time to the EXP label, the bar and the reward
            // label. Their start and end values come from the fields saved by SetBeforeData.
            RunNumberForEXP m_textNumber = m_exp.gameObject.AddComponent<RunNumberForEXP>();                        // 增加NGUI 播放動畫組件
            m_textNumber.useLabel = true;                                                                           // 更改label text播放
            m_textNumber.fromValue = m_saveBeforeExp;                                                               // 初始值
            m_textNumber.toValue = m_saveBeforeExp + m_savePlusExp;                                                 // 結束值
            m_textNumber.easetype = easetype;
            // The three pieces mirror the "value/max" text written in SetBeforeData, so the
            // animated label keeps the same layout.
            m_textNumber.updateStrings = new string[3];
            m_textNumber.updateStrings[0] = "newValue";
            m_textNumber.updateStrings[1] = "/";
            m_textNumber.updateStrings[2] = GameDefine.MAX_ROLE_EXP.ToString();

            RunNumberForEXP m_sliderNumber = m_expBar.gameObject.AddComponent<RunNumberForEXP>();
            m_sliderNumber.useProgressBar = true;
            m_sliderNumber.fromValue = m_saveBeforeExp;                                                             // 初始值
            m_sliderNumber.toValue = m_saveBeforeExp + m_savePlusExp;                                               // 結束值
            m_sliderNumber.easetype = easetype;

            // The reward label counts up from zero to the prize with a leading plus sign, matching
            // the text set in SetBeforeData.
            RunNumber m_RunNumber = m_plusExp.gameObject.AddComponent<RunNumber>();                             // 增加NGUI 播放動畫組件
            m_RunNumber.fromValue = 0;                                                                          // 初始值
            m_RunNumber.toValue = m_savePlusExp;                                                                // 結束值
            m_RunNumber.easetype = easetype;
            m_RunNumber.updateStrings = new string[2];
            m_RunNumber.updateStrings[0] = "+";
            m_RunNumber.updateStrings[1] = "newValue";
            // Inside this branch the prize is always positive, so this shows the reward label as
            // its count starts.
            m_plusExp.gameObject.SetActive(m_savePlusExp > 0);
        }
    }
}
