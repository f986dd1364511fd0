/*
 * Builds the skill command menu for the acting unit. setUnit clones a hidden button template once
 * for each named skill, masks the skills that cannot be used, and places the buttons on the page
 * chosen by their count. A click is traced back to its SkillButton by transform and sent on as a
 * skill GUID through the click event. A press starts a timer that Update advances until the
 * UICamera tooltip delay fires showTip. bSelectSkill holds the selection state: selecting a skill
 * highlights one button and hides the standby button, and the idle/cancel button made in
 * Initialize undoes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICommand : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UICommand";
    const int defaultDelayShowTime = -1;

    public UIToggle MenuToggle;
    private UIPlayTween MenuPlayTween;

    /// <summary>
    /// One fixed layout of the menu; a page used for N buttons needs at least N nodes to parent
    /// them to.
    /// </summary>
    [System.Serializable]
    public class Page
    {
        public Transform root;
        public Transform[] nodes;
    }
    public Page[] pages;
    Page currentPage;

    [System.Serializable]
    public class SkillButton
    {
        public Transform root;
        public UIButton button;
        public UIEventTrigger eventTrigger;
        public UISprite icon;
        public UISprite element;
        public UISprite Highligh;
        public UISprite RedMask;
        public UISprite BlackMask;
        public int GUID;

        /// <summary>
        /// Instantiates the template and rebinds every reference to the copy's own children,
        /// matching sprites by the template sprites' names, so those names must be unique in the
        /// template.
        /// </summary>
        public SkillButton clone()
        {
            SkillButton rt = new SkillButton();
            GameObject obj = Object.Instantiate(root.gameObject) as GameObject;
            // Activated before the lookups because Initialize deactivates the template root, and
            // GetComponentsInChildren skips inactive objects by default.
            obj.SetActive(true);
            rt.root = obj.transform;
            rt.button = obj.GetComponentInChildren<UIButton>();
            rt.eventTrigger = obj.GetComponentInChildren<UIEventTrigger>();
            UISprite[] sps = obj.GetComponentsInChildren<UISprite>();
            foreach (UISprite lp in sps)
            {
                if (lp.name == icon.name)
                    rt.icon = lp;
                if (lp.name == element.name)
                    rt.element = lp;
                if (lp.name == Highligh.name)
                    rt.Highligh = lp;
                if (lp.name == RedMask.name)
                    rt.RedMask = lp;
                if (lp.name == BlackMask.name)
                    rt.BlackMask = lp;
            }
            rt.GUID = GUID;
            return rt;
        }
    }
    public SkillButton buttonPattern;

    /// <summary>
    /// Holds only the per-skill buttons; the standby and idle/cancel buttons are not in it, so
    /// getSkillButton never returns them.
    /// </summary>
    List<SkillButton> buttons = new List<SkillButton>();

    public delegate void SkillButtonEvent(int GUID);
    public event SkillButtonEvent click;
    public event SkillButtonEvent showTip;
    public event SkillButtonEvent hideTip;

    UICamera uiCamera;
    /// <summary>
    /// Seconds since a press began; -1 means no tooltip is pending.
    /// </summary>
    float delayShowTip;
    int skillTipGUID;

    UICommand() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    void Start()
    {
        uiCamera = FindObjectOfType <UICamera>();
        ResetDelayShowTip();

    }

    /// <summary>
    /// After OnPress sets the counter to 0, it grows by the frame time each frame and fires showTip
    /// once when it reaches tooltipDelay, e.g. a 0.5 s delay at 60 fps takes about 30 frames.
    /// </summary>
    void Update()
    {
        if (uiCamera != null)
        {
            if (delayShowTip > defaultDelayShowTime )
            {
                if (delayShowTip >= uiCamera.tooltipDelay)
                {
                    if (showTip != null)
                        showTip(skillTipGUID);
                    ResetDelayShowTip();
                }
                else
                {
                    delayShowTip += Time.deltaTime;
                }
            }
        }
        else if (camera != null)
        {
            // With no UICamera found at Start, the search continues each frame on this object's
            // camera, and the timer does not run until one is found.
            uiCamera = camera.GetComponent<UICamera>();
        }
    }

    void OnEnable()
    {
        ResetDelayShowTip();
    }

    void StartDelayShowTip()
    {
        delayShowTip = 0f;
    }

    void ResetDelayShowTip()
    {
        delayShowTip = defaultDelayShowTime;
    }


    /// <summary>
    /// Counts only the buttons left without the red mask.
    /// </summary>
    [HideInInspector]
    public int buttonCount = 0;

    public void setUnit(UnitTB unit)
    {
        if (unit.IsActionCompleted())
        {
            buttonCount = 0;
            clearButtons();
            return;
        }

        buttonCount = 0;
        clearButtons();
        buttons = new List<SkillButton>();
        bool HaveAttackRemain = unit.attackRemain > 0;

        for (int i = 0; i < unit.getSkillSystem().SkillCount(); i++)
        {
            SkillState ss = unit.getSkillSystem().GetSkillByIndex(i);
            // Skills with an empty name string get no button, so button indices need not match
            // skill indices.
            if (ss != null && !string.IsNullOrEmpty(GameDataDB.GetString(ss.dbf.SkillName)))
            {
                SkillButton x = buttonPattern.clone();
                (x.Highligh).gameObject.SetActive(false);
                (x.BlackMask).gameObject.SetActive(false);
                
                Utility.ChangeAtlasSprite(x.icon, ss.dbf.getAtlasName(), ss.dbf.SkillIcon);
                Utility.ChangeAtlasSprite(x.element, ss.dbf.getAtlasName(), ss.dbf.getElementSprite());
                x.GUID = ss.dbf.GUID;
                buttons.Add(x);

                EventDelegate.Add(x.button.onClick, onClick);
                EventDelegate.Add(x.eventTrigger.onPress, OnPress);
                EventDelegate.Add(x.eventTrigger.onRelease, OnRelease);

                // Masked red when no attacks remain or IsAvailable with the current MP returns
                // anything but 0.
                if (!HaveAttackRemain || ss.IsAvailable(unit.ability.MP) != 0)
                {
                    (x.RedMask).gameObject.SetActive(true);
                }
                else
                {
                    (x.RedMask).gameObject.SetActive(false);
                    buttonCount++;
                }


            }

        }
        foreach (Page page in pages)
        {
            page.root.gameObject.SetActive(false);
        }
        if (buttons.Count > 0)
        {
            // The page is picked by button count, e.g. three buttons use pages[2], so pages must
            // have an entry for every count a unit can reach.
            currentPage = pages[buttons.Count - 1];
            ArrangeButtons();
            // The page has zero scale while the toggle is on and full scale while it is off.
            currentPage.root.localScale = MenuToggle.value ? Vector3.zero : Vector3.one;
        }

    }
    /// <summary>
    /// Puts each button exactly on its node of currentPage, which must be set before this runs.
    /// </summary>
    public void ArrangeButtons()
    {
        currentPage.root.gameObject.SetActive(true);
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].root.parent = currentPage.nodes[i].transform;
            buttons[i].root.localPosition = Vector3.zero;
            buttons[i].root.localRotation = Quaternion.identity;
            buttons[i].root.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Highlights the chosen button, darkens the others and enters the selected state;
    /// CancelSelectButton reverses all of it.
    /// </summary>
    public void HighlightSelectButton(SkillButton sButton)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            (buttons[i].Highligh).gameObject.SetActive(sButton == buttons[i]);
            (buttons[i].BlackMask).gameObject.SetActive(sButton != buttons[i]);
        }
        bSelectSkill = true;
        SwitchIdleCancelSprite();
        (btnStandby.root).gameObject.SetActive(false);
    }
    public void CancelSelectButton()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            (buttons[i].BlackMask).gameObject.SetActive(false);
            (buttons[i].Highligh).gameObject.SetActive(false);
        }
        bSelectSkill = false;
        SwitchIdleCancelSprite();
        (btnStandby.root).gameObject.SetActive(true);
    }
    [HideInInspector]
    public bool bSelectSkill = false;
    [HideInInspector]
    public SkillButton btnIdleCancel;
    public const int IdleStringID = 2006;
    public const string IdleSpriteName1 = "RewindPic";
    public const string IdleSpriteName2 = "RewindPic";
    public const string IdleAtlasName = "Atlas_UIfighting02";
    public SkillButton btnStandby;
    public void SwitchIdleCancelSprite()
    {
        Utility.ChangeAtlasSprite(btnIdleCancel.icon, IdleAtlasName, (bSelectSkill) ? IdleSpriteName1 : IdleSpriteName2);
    }


    /// <summary>
    /// Hides the template, builds the idle/cancel button and wires the standby button; each further
    /// call would add another idle/cancel clone.
    /// </summary>
    public override void Initialize()
    {
        Debug.LogWarning("UICommand Initialize!!");
        base.Initialize();
        (buttonPattern.root).gameObject.SetActive(false);

        MenuToggle.value = false;
        MenuPlayTween = MenuToggle.GetComponent<UIPlayTween>();
        bSelectSkill = false;
        
        // Kept outside the buttons list, placed on the menu toggle's spot at 1.2 scale, with GUID
        // 0.
        btnIdleCancel = buttonPattern.clone();
        btnIdleCancel.GUID = 0;
        btnIdleCancel.root.name = "IdleCancel";
        (btnIdleCancel.BlackMask).gameObject.SetActive(false);
        (btnIdleCancel.RedMask).gameObject.SetActive(false);
        (btnIdleCancel.Highligh).gameObject.SetActive(false);
        Utility.ChangeAtlasSprite(btnIdleCancel.icon, IdleAtlasName, IdleSpriteName1);
        (btnIdleCancel.element).enabled = false;
        // Clicks go to IdleCancelEvent, not onClick, so this button never raises the click event.
        UIEventListener.Get(btnIdleCancel.button.gameObject).onClick += IdleCancelEvent;
        btnIdleCancel.root.parent = MenuToggle.transform.parent;
        btnIdleCancel.root.localPosition = MenuToggle.transform.localPosition;
        btnIdleCancel.root.localRotation = Quaternion.identity;
        btnIdleCancel.root.localScale = new Vector3(1.2f, 1.2f, 1);
        // onClick identifies the standby button by its root transform, since it is not in the
        // buttons list.
        EventDelegate.Add(btnStandby.button.onClick, onClick);


        ResetDelayShowTip();
    }

    void IdleCancelEvent(GameObject gb)
    {
        if (bSelectSkill == true)
        {
            CancelSelectButton();
        }
        else
        {

        }
    }

    public void onClick()
    {
        SkillButton btn = getSkillButton(UIButton.current.transform);
        if (btn == null && UIButton.current.transform == btnStandby.root)
        {
            btn = btnStandby;
        }
        if (btn != null)
        {
            if (btn != btnIdleCancel)
                HighlightSelectButton(btn);
            if (click != null)
                click(btn.GUID);
        }
    }

    /// <summary>
    /// Only records the skill and starts the timer; Update raises the tooltip later.
    /// </summary>
    public void OnPress()
    {
        SkillButton btn = getSkillButton(UIEventTrigger.current.transform);
        if (btn != null)
        {
            StartDelayShowTip();
            if (showTip != null)
                skillTipGUID = btn.GUID;
        }
    }

    public void OnRelease()
    {
        SkillButton btn = getSkillButton(UIEventTrigger.current.transform);
        if (btn != null)
        {
            ResetDelayShowTip();
            if (hideTip != null)
                hideTip(btn.GUID);
        }
    }

    /// <summary>
    /// The event sender must be the root of a cloned button; any other transform gives null.
    /// </summary>
    SkillButton getSkillButton(Transform trans)
    {
        foreach (SkillButton button in buttons)
        {
            if (button.root == trans )
            {
                return button;
            }
        }
        return null;
    }
    /// <summary>
    /// Handlers are unhooked before each clone is destroyed so that no delegate keeps a destroyed
    /// button.
    /// </summary>
    void clearButtons()
    {
        foreach (SkillButton button in buttons)
        {
            EventDelegate.Remove(button.button.onClick, onClick);
            EventDelegate.Remove(button.eventTrigger.onPress, OnPress);
            EventDelegate.Remove(button.eventTrigger.onRelease, OnRelease);
            Destroy(button.root.gameObject);
        }
        buttons.Clear();
    }

    /// <summary>
    /// With the toggle off, the page tween is set to its end and played backwards; with it on, the
    /// tween is turned forward if needed, set to its end and stopped. Needs the currentPage chosen
    /// by setUnit.
    /// </summary>
    public override void ShowAnimation(GameObject obj)
    {
        TweenScale tweenScale = currentPage.root.GetComponent<TweenScale>();
        if (!MenuToggle.value)
        {
            tweenScale.tweenFactor = 1f;
            tweenScale.PlayReverse();
        }
        else
        {
            if (tweenScale.amountPerDelta < 0)
                tweenScale.Toggle();
            tweenScale.tweenFactor = 1f;
            tweenScale.enabled = false;
        }
    }

    public override void Show()
    {
        base.Show();
    }
    public override void Hide()
    {
        base.Hide();
    }
}
