/*
 * Builds a scrollable list of help entries. CreateToggles clones CloneToggle into Grid once per
 * help GUID, stores the GUID in the button's userData and attaches the caller's click handler.
 * SetToggleData fills each clone's name and portrait through the help, story, role and role-image
 * tables. Show updates the scroll view position one frame after the window appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 遊戲內 幫助 視窗
public class UIHelp : NGUIChildGUI
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UIHelp";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UIScrollView ScrollView;
    public UIScrollBar ScrollBar;
    public UIGrid       Grid;
    public GameObject CloneToggle;

    public List<UIButton> ButtonList;

    #region SmartObject
    private UIHelp()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion

    private UILabel getNameLabel(GameObject m_main)
    {
        // Children are found by name, so the clone must contain Label(Name) and Sprite(Picture).
        Transform lb_t = m_main.transform.FindChild("Label(Name)");
        return lb_t.GetComponent<UILabel>();
    }

    private UISprite getIcon(GameObject m_main)
    {
        Transform st_s = m_main.transform.FindChild("Sprite(Picture)");
        return st_s.GetComponent<UISprite>();
    }

    public void CreateToggles(List<int> GUIDs, UIEventListener.VoidDelegate onClick)
    {
        ButtonList.Clear();

        for (int i = 0; i < GUIDs.Count; i++)
        {
            GameObject temp = NGUITools.AddChild(Grid.gameObject, CloneToggle);
            Grid.AddChild(temp.transform);

            UIButton button = temp.GetComponent<UIButton>();
            // Click handlers read the help GUID back from userData; ButtonList keeps the buttons
            // in GUID order.
            button.userData = GUIDs[i];
            button.gameObject.SetActive(true);
            UIEventListener.Get(button.gameObject).onClick += onClick;

            ButtonList.Add(button);

            SetToggleData(temp, GUIDs[i]);
        }

        // Recomputes scroll bounds after all clones are added.
        ScrollView.InvalidateBounds();
        
    }
    
    private void SetToggleData(GameObject go, int GUID)
    {
        UILabel Name = getNameLabel(go);
        UISprite Sprite = getIcon(go);

        HelpDBF help_dbf = GameDataDB.HelpDB.GetData(GUID);

        // An unknown GUID leaves the clone's default label and icon.
        if (help_dbf == null)
        {
            return;
        }

        Name.text = GameDataDB.GetString(help_dbf.HelpNameID);

        StoryDefine.StoryDBF story_dbf = GameDataDB.StoryDB.GetData(help_dbf.StoryID);

        RoleDBF role_dbf = new RoleDBF();
        // TalkRole 2, 3 and 4 pick the story's left, middle and right role; any other value keeps
        // the blank RoleDBF created above.
        switch (story_dbf.TalkRole)
        {
            case 2:
                role_dbf = GameDataDB.RoleDB.GetData(story_dbf.LeftRole);
                break;
            case 3:
                role_dbf = GameDataDB.RoleDB.GetData(story_dbf.MiddleRole);
                break;
            case 4:
                role_dbf = GameDataDB.RoleDB.GetData(story_dbf.RightRole);
                break;
        }
        RoleImageDBF RIDBF = GameDataDB.RoleImageDB.GetData(role_dbf.RoleImage);

        Utility.ChangeAtlasSprite(Sprite, RIDBF.AtlasHead, RIDBF.SpriteHead2);
    }

    public override void Show()
    {
        base.Show();

        StartCoroutine(DelayRefreshScrollView());
    }

    IEnumerator DelayRefreshScrollView()
    {
        // Waits one frame after Show before updating the scroll position.
        yield return null;

        ScrollView.UpdatePosition();
    }
    #endregion
}
