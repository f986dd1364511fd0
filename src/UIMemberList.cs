/*
 * The party member list of the army screens: GetMemberData takes the party (pets left out), the
 * buttons show one page of oneMemberPage members (head, name, army type, leader mark), and
 * SelectBtnIndex is the selected member's place in the whole list. A button's userData is its place
 * on the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages the party's members onto a fixed set of buttons. Initialize must run first: it clones
/// CloneButton oneMemberPage times under Grid and builds the per-button widget arrays.
/// GetMemberData then fills m_ResultList, and RefreshMemberList and SetArmyTypeIcon draw page
/// pageIndex from it. The buttons report their page position, and SetSelectButton turns that into
/// the index in the whole list, kept in SelectBtnIndex.
/// </summary>
public class UIMemberList : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIMemberList";

    public UIScrollView ScrollView;
    public UIGrid Grid;
    public UIButton CloneButton;

    public int oneMemberPage = 8;
    public int pageIndex = 0;
    public int SelectBtnIndex = 0;
    public UIButton[] ButtonMembers;

    private UISprite[] SpriteHeads;
    private UILabel[] LabelNames;
    private UISprite[] SpriteArmyIcons;
    private UISprite[] SpriteLeaders;
    private UISprite[] SpriteSelects;

    private List<RoleIcon> m_ResultList = new List<RoleIcon>();

    private UIMemberList() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public static string GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }

    public override void Initialize()
    {
        base.Initialize();

        // Every later loop indexes these arrays up to oneMemberPage, so oneMemberPage must not
        // change after Initialize.
        ButtonMembers = new UIButton[oneMemberPage];
        SpriteHeads = new UISprite[oneMemberPage];
        LabelNames = new UILabel[oneMemberPage];
        SpriteArmyIcons = new UISprite[oneMemberPage];
        SpriteLeaders = new UISprite[oneMemberPage];
        SpriteSelects = new UISprite[oneMemberPage];

        for (int i = 0; i < oneMemberPage; i++)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, CloneButton.gameObject);
            go.name = "Member" + i;
            Grid.AddChild(go.transform);

            ButtonMembers[i] = go.GetComponent<UIButton>();
            // SetSelectButton expects this page position, not the member's index in the whole
            // list.
            ButtonMembers[i].userData = i;
            // AddWidget makes new empty child objects holding these components; it does not look
            // up existing children by name.
            SpriteHeads[i] = AddWidget<UISprite>(go, "SpriteHead");
            LabelNames[i] = AddWidget<UILabel>(go, "LabelName");
            SpriteArmyIcons[i] = AddWidget<UISprite>(go, "SpriteArmyIcon");
            SpriteLeaders[i] = AddWidget<UISprite>(go, "SpriteLeader");
            SpriteSelects[i] = AddWidget<UISprite>(go, "SpriteSelect");
        }
        // The template is hidden after cloning, so only the oneMemberPage clones show.
        CloneButton.gameObject.SetActive(false);
    }

    private T AddWidget<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        // Copying the button's layer keeps the new widget on the same layer as its button.
        go.layer = parent.layer;
        return go.AddComponent<T>();
    }

    public void GetMemberData(Dictionary<int, RoleData> roles)
    {
        m_ResultList.Clear();
        foreach (RoleData role in roles.Values)
        {
            if (role.Type == UnitType.Pet)
                continue;

            RoleIcon icon = new RoleIcon();
            icon.roledata = role;
            RoleImageDBF image = role.getRoleImage();
            if (image != null)
            {
                icon.AtlasHeadName = image.AtlasHead;
                icon.SpriteHeadName = image.SpriteHead2;
            }
            m_ResultList.Add(icon);
        }

        // Keeps the selection inside a list that may have shrunk. With 5 members and
        // SelectBtnIndex 6, it becomes 0. An empty list also leaves it at 0.
        if (SelectBtnIndex >= m_ResultList.Count)
            SelectBtnIndex = 0;
    }

    public List<RoleIcon> GetResultList()
    {
        return m_ResultList;
    }

    public RoleIcon GetRoleIcon(int index)
    {
        // There is no range check, so an index outside m_ResultList throws.
        return m_ResultList[index];
    }

    public void RefreshMemberList()
    {
        int leaderID = EOA4Application.instance.m_GameDataSystem.leaderID;
        for (int i = 0; i < oneMemberPage; i++)
        {
            // The button's index in the whole list. On page 1 with 8 per page, button 3 shows
            // member 11.
            int index = pageIndex * oneMemberPage + i;
            bool has = index < m_ResultList.Count;
            ButtonMembers[i].gameObject.SetActive(has);
            if (!has)
                continue;

            RoleIcon icon = m_ResultList[index];
            LabelNames[i].text = GameDataDB.GetRoleName(icon.roledata.roleGUID);
            Utility.ChangeAtlasSprite(SpriteHeads[i], icon.AtlasHeadName, icon.SpriteHeadName);
            SpriteLeaders[i].gameObject.SetActive(icon.roledata.roleGUID == leaderID);
        }
        SetSelectMark();
    }

    public IEnumerator ResetScrollViewPosition()
    {
        // It yields one frame before resetting, so it must be started as a coroutine.
        yield return null;
        ScrollView.ResetPosition();
    }

    public void SetArmyTypeIcon()
    {
        for (int i = 0; i < oneMemberPage; i++)
        {
            int index = pageIndex * oneMemberPage + i;
            // Later buttons are past the end too, so the loop stops. Their icons are left as they
            // were.
            if (index >= m_ResultList.Count)
                break;

            ArmyTypeDBF armyType = m_ResultList[index].roledata.getArmyType();
            if (armyType != null)
                SetJobPicSmallByIconID(armyType.SmallIcon, SpriteArmyIcons[i]);
        }
    }

    public void SetJobPicSmallByIconID(int iconID, UISprite sprite)
    {
        Utility.ChangeAtlasSprite(sprite, iconID);
    }

    public void SetSelectMark()
    {
        // No mark shows when the selected member is on another page.
        for (int i = 0; i < oneMemberPage; i++)
            SpriteSelects[i].gameObject.SetActive(pageIndex * oneMemberPage + i == SelectBtnIndex);
    }

    public bool SetSelectButton(int val)
    {
        int index = pageIndex * oneMemberPage + val;
        // With pageIndex 1, 8 per page and 10 members, val 2 gives index 10 and returns false. The
        // selection stays unchanged.
        if (val < 0 || index >= m_ResultList.Count)
            return false;

        SelectBtnIndex = index;
        SetSelectMark();
        return true;
    }
}
