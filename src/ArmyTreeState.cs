/*
 * The army tree of the member selected in the member list: the page buttons switch between its
 * three trees, an army button opens ChangeJobState for that army (to change to it when unlocked, or
 * to learn it), and the close button pops the state.
 */
using UnityEngine;
using GameFramework;

public class ArmyTreeState : EOA4ScenesState
{
    private UIArmyTree uiArmyTree;
    /// <summary>
    /// The member whose tree is shown. It is read at begin from the member list's selected button
    /// and handed to ChangeJobState.
    /// </summary>
    private RoleIcon selectRole;

    public ArmyTreeState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        uiArmyTree = gameApplication.guiManager.AddGUI<UIArmyTree>(UIArmyTree.GetUIName(), 0, true);
        UIMemberList memberList = gameApplication.guiManager.GetGUI(UIMemberList.GetUIName()) as UIMemberList;
        gameApplication.guiManager.Initialize();

        selectRole = memberList.GetRoleIcon(memberList.SelectBtnIndex);
        uiArmyTree.SetSelectRole(selectRole);
        uiArmyTree.GetArmyList();
        uiArmyTree.SetPageBySelectRole();

        connect();
        uiArmyTree.Show();
    }

    public override void end()
    {
        // Handlers come off before the GUI is deleted and the field cleared, since disconnect
        // reaches the buttons through uiArmyTree.
        disconnect();
        uiArmyTree.Hide();
        gameApplication.guiManager.DeleteGUI(UIArmyTree.GetUIName());
        uiArmyTree = null;
    }

    public override void suspend()
    {
        // While another state such as ChangeJobState is on top, the tree stays built but takes no
        // clicks; resume hooks them back up.
        disconnect();
    }

    public override void resume()
    {
        connect();
        // Redraws the icons of the page it was on, so anything changed while suspended shows.
        uiArmyTree.SetArmyTreeIcon(uiArmyTree.GetSelectPage());
        uiArmyTree.Show();
    }

    private void connect()
    {
        // Every handler added here is removed in disconnect. Calling connect twice without a
        // disconnect in between would add each handler twice.
        UIEventListener.Get(uiArmyTree.ButtonClose.gameObject).onClick += OnClickClose;
        uiArmyTree.onCloseButtonClick += OnRightClose;
        foreach (UIButton button in uiArmyTree.PageButtons)
            UIEventListener.Get(button.gameObject).onClick += OnClickPage;
        foreach (UIButton button in uiArmyTree.ArmyButtons)
            UIEventListener.Get(button.gameObject).onClick += OnClickArmy;
    }

    private void disconnect()
    {
        UIEventListener.Get(uiArmyTree.ButtonClose.gameObject).onClick -= OnClickClose;
        uiArmyTree.onCloseButtonClick -= OnRightClose;
        foreach (UIButton button in uiArmyTree.PageButtons)
            UIEventListener.Get(button.gameObject).onClick -= OnClickPage;
        foreach (UIButton button in uiArmyTree.ArmyButtons)
            UIEventListener.Get(button.gameObject).onClick -= OnClickArmy;
    }

    private void OnClickPage(GameObject go)
    {
        // The page button's userData holds the page index.
        uiArmyTree.SetPageMark((int)go.GetComponent<UIButton>().userData);
    }

    private void OnClickArmy(GameObject go)
    {
        // An army button's userData holds its button index, which the tree maps to an army ID.
        int armyID = uiArmyTree.GetArmyIDByBtnIndex((int)go.GetComponent<UIButton>().userData);
        ChangeJobState state = gameApplication.GetGameStateByName(typeof(ChangeJobState).Name) as ChangeJobState;
        state.SetOriginalRole(selectRole);
        state.SetChooseArmyID(armyID);
        // An unlocked army opens in ChangeJob style, any other in LearnJob.
        state.SetUIStyle(uiArmyTree.IsInUnlock(armyID) ? ChangeJobStyle.ChangeJob : ChangeJobStyle.LearnJob);
        gameApplication.PushState(typeof(ChangeJobState).Name);
    }

    private void OnClickClose(GameObject go)
    {
        PopState();
    }

    private void OnRightClose()
    {
        // The close event from the tree pops the state only while isPlaying is true.
        if (isPlaying)
            PopState();
    }
}
