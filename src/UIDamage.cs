/*
 * Shows floating combat text and a health and mana title bar for each registered unit. Both are
 * placed by projecting a world point through the active world camera and back through the UI
 * camera. Each text is cloned from a hidden prefab, and a coroutine keeps it on its world point
 * while its Animation plays and then destroys it. Title bars stay in TitleBars from addUnit to
 * removeUnit and are refreshed in LateUpdate, with size and visibility set by camera distance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One unit's bar; its HP and MP sliders and its standby icon are found by child name.
/// </summary>
public class TitleBar
{
    public GameObject Root;
    public UISlider HPBar;
    public UISlider MPBar;
    public UISprite Icon;
    Transform RootT;

    public TitleBar(GameObject obj)
    {
        if (null != obj)
        {
            Root = Object.Instantiate(obj) as GameObject;
            Root.SetActive(true);
            UISlider[] sbs = Root.gameObject.GetComponentsInChildren<UISlider>();
            foreach (UISlider lp in sbs)
            {
                if (lp.name == "ProgressBarHP")
                    HPBar = lp;
                else if (lp.name == "ProgressBarMP")
                    MPBar = lp;
            }
            UISprite[] sprs = Root.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite lp in sprs)
            {
                if (lp.name == "Sprite(Standby)")
                    Icon = lp;
            }
            // The standby icon stays hidden until the unit's action is completed.
            if (null != Icon)
                Icon.gameObject.SetActive(false);

            RootT = Root.transform;
        }
    }


    /// <summary>
    /// Each slider gets current over maximum, e.g. 30 of 120 HP gives 0.25.
    /// </summary>
    public void Update(int HP, int MaxHP, int MP, int MaxMP, Vector3 Position, bool ActionCompleted, bool isVisible, float Scale)
    {
        HPBar.value = (float)HP / (float)MaxHP;
        MPBar.value = (float)MP / (float)MaxMP;
        RootT.position = Position;
        if (null != Icon && Icon.gameObject.activeSelf != ActionCompleted)
            Icon.gameObject.SetActive(ActionCompleted);
        Visible = isVisible;
        Root.transform.localScale = new Vector3(Scale, Scale, Scale);
    }

    public bool Visible
    {
        get
        {
            return Root.activeSelf;
        }
        set
        {
            // SetActive is called only when the state actually changes.
            if (Root.activeSelf != value)
                Root.SetActive(value);
        }
    }
}


public class UIDamage : NGUIChildGUI
{

    const string GUI_SMARTOBJECT_NAME = "UIDamage";

    public GameObject damagePrefab;
    public GameObject stringPrefab;
    public GameObject buffPrefab;
    public GameObject debuffPrefab;
	public GameObject missPrefab;
    public GameObject[] TitleBarPrefabs = new GameObject[5];

    public Transform TitleBarRoot;


    public float liveTime = 1f;
    Camera uiCamera;
    Camera WorldCamera;
    bool ShowFlag = true;

    Dictionary<UnitTB, TitleBar> TitleBars = new Dictionary<UnitTB, TitleBar>();

    UIDamage() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    /// <summary>
    /// Hides the bar templates so that only the copies made in addUnit are seen.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < TitleBarPrefabs.Length; i++)
        {
            GameObject obj = TitleBarPrefabs[i];
            obj.SetActive(false);
        }

    }

    void Start()
    {
        damagePrefab.SetActive(false);
        stringPrefab.SetActive(false);
        buffPrefab.SetActive(false);
        debuffPrefab.SetActive(false);
        missPrefab.SetActive(false);
        uiCamera = transform.root.GetComponentInChildren<Camera>();        
    }


    /// <summary>
    /// Runs in LateUpdate so that bars follow this frame's unit movement; it does nothing with no
    /// active camera or with the bars switched off.
    /// </summary>
    void LateUpdate()
    {
        WorldCamera = CameraControl.GetActiveCamera();
        if (null == WorldCamera)
            return;
       

             Transform CameraTransform = WorldCamera.transform;

            if (false == TitleBarRoot.gameObject.activeSelf)
                return;

            foreach (UnitTB unit in TitleBars.Keys)
            {
                TitleBar tb = TitleBars[unit];
                                
                if (tb != null)
                {
                    float Scale = 1f;
                    Vector3 PawnPosition = unit.getPoint000().position;

                    float Dist = (CameraTransform.position - PawnPosition).magnitude;
                    // At distance 25 the scale is 0.8; at 10 it is 2 and clamps to 1; at 40 it is
                    // 0.5, which hides the bar because only values above 0.6 count as in range.
                    Scale = 20f / Dist;
                    bool isInRangeForAttack = Scale > 0.6f ? true : false;
                    Scale = Mathf.Clamp(Scale, 0.6f, 1f);

                    // A unit with no Renderer keeps its last bar state.
                    Renderer renderer = unit.GetComponentInChildren<Renderer>();
                    if (null != renderer)
                        tb.Update(unit.ability.HP, unit.ability.MaxHP, unit.ability.MP, unit.ability.MaxMP,
                            ConvertPosition(PawnPosition), unit.IsActionCompleted(), unit.isShowTitleBar()
                            && renderer.isVisible && isInRangeForAttack
                            , Scale);
                }
            }
        
    }



    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Null and already registered units are ignored; factionID must be a valid index into
    /// TitleBarPrefabs.
    /// </summary>
    public void addUnit(UnitTB unit)
    {
        if (null == unit)
            return;
        if (TitleBars.ContainsKey(unit))
            return;

        TitleBar tb = new TitleBar(TitleBarPrefabs[unit.factionID]);

        TitleBars.Add(unit, tb);

        tb.Visible = true;
        tb.Root.transform.parent = TitleBarRoot;
        tb.Root.transform.localPosition = Vector3.zero;
        tb.Root.transform.localScale = Vector3.one;
        tb.Root.transform.localRotation = Quaternion.identity;

    }

    public void removeUnit(UnitTB unit)
    {
        if (TitleBars.ContainsKey(unit))
        {
            Destroy(TitleBars[unit].Root);
        }

        TitleBars.Remove(unit);


    }

    /// <summary>
    /// World point to screen with the world camera, then into UI space, with z set to 0 so it lies
    /// on the UI plane.
    /// </summary>
    Vector3 ConvertPosition(Vector3 position)
    {
        Vector3 tmp1 = WorldCamera.WorldToScreenPoint(position);
        Vector3 tmp2 = uiCamera.ScreenToWorldPoint(tmp1);
        tmp2.z = 0;

        return tmp2;
    }

    GameObject addDamageData(string msg, float time, Vector3 position, GameObject prefab)
    {

        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = ConvertPosition(position);
        obj.SetActive(true);
        UILabel label = obj.GetComponentInChildren<UILabel>();
        if (null != label)
        {
            label.text = msg;
        }

        // The routine runs at once, so a copy without an Animation is destroyed at the end of this
        // frame.
        StartCoroutine(DamageOverlayRoutine(obj, position));
        return obj;
    }

    void addDamageData(string msg, float time, Vector3 position, GameObject prefab, Color color, string AnimName)
    {
        GameObject obj = addDamageData(msg, time, position, prefab);
        UILabel label = obj.GetComponentInChildren<UILabel>();
        if (null != label)
        {
            label.color = color;
        }
        if (!string.IsNullOrEmpty(AnimName))
        {
            Animation anim = obj.GetComponentInChildren<Animation>();
            if (null != anim)
            {
                anim.Play(AnimName);
            }
        }
    }

    /// <summary>
    /// Critical hits use their own jump clip.
    /// </summary>
    public void addDamage(string damage, Vector3 position, Color color, bool Critical)
    {
        string Anim = "NumberJump";
        if (Critical)
        {
            Anim = "NumberJump_Critical";
        }
        addDamageData(damage, liveTime, position, damagePrefab, color, Anim);
    }

    public void addBuff(string msg, Vector3 position)
    {
        addDamageData(msg, liveTime, position, buffPrefab);
    }

    public void addDeBuff(string msg, Vector3 position)
    {
        addDamageData(msg, liveTime, position, debuffPrefab);
    }

	public void addMiss(Vector3 position)
	{
		addDamageData(GameDataDB.GetString(1301), liveTime, position, missPrefab);
	}

    /// <summary>
    /// Re-projects the text every frame while its Animation plays, so it follows camera movement.
    /// </summary>
    IEnumerator DamageOverlayRoutine(GameObject obj, Vector3 pos)
    {
        // The random offset of up to 0.3 on each axis spreads several numbers on one unit apart.
        pos +=new Vector3 (Random.Range(-0.3f,0.3f),Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        Animation anim = obj.GetComponentInChildren<Animation>();
        if (anim)
        {
            while (anim.isPlaying)
            {
                obj.transform.position = ConvertPosition(pos);
                yield return null;
            }
        }
        Destroy(obj);
    }

    public void addMessage(Vector3 position, string message, Color color)
    {
        addDamageData(message, liveTime, position, stringPrefab, color, string.Empty);
    }

    public void disableUnitTitle()
    {
        TitleBarRoot.gameObject.SetActive(false);
    }

    public void enableUnitTitle()
    {

        // Bars appear only if the player has not toggled them off.
        TitleBarRoot.gameObject.SetActive(ShowFlag && true);
    }
    public void ToggleUnitTitle()
    {
        ShowFlag = !ShowFlag;
        if (ShowFlag)
        { enableUnitTitle(); }
        else
        { disableUnitTitle(); }
    }


}
