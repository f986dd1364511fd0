/*
 * Shows a help screen that lists the unlocked teaching entries and opens the story for the entry
 * the player clicks. begin adds the UIHelp GUI, wires its handlers, fills the list from the help
 * system's flags and shows it. suspend/resume and connect/disconnect remove and re-add the same
 * handlers, so they are not attached twice. Both close paths pop this state.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpState : EOA4ScenesState
{
    private UIHelp teach;

    public HelpState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        Debug.Log("HelpState begin");
        base.begin();
        teach = gameApplication.guiManager.AddGUI<UIHelp>(typeof(UIHelp).Name);
        gameApplication.guiManager.Initialize();
        connect();
        teach.LabelTitle.text = GameDataDB.GetString(5997);
        CreateTeachDataList();
        teach.ShowNow();
    }

    public override void end()
    {
        Debug.Log("HelpState End");
        teach.Hide();
        disconnect();
        gameApplication.guiManager.DeleteGUI(typeof(UIHelp).Name);
    }

    public override void suspend()
    {
        disconnect();
        teach.Hide();
    }

    public override void resume()
    {
        connect();
        teach.Show();
    }

    private void connect()
    {
        // Delegates compare equal by target and method, so the matching -= in disconnect removes
        // this handler even though it builds a new delegate object.
        teach.onCloseButtonClick += new GameFramework.BaseGUI.CloseButtonClick(OnClose);
        UIEventListener.Get(teach.ButtonClose.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickButtonClose);
        foreach (UIButton button in teach.ButtonList)
        {
            UIEventListener.Get(button.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick);
        }
    }

    private void disconnect()
    {
        teach.onCloseButtonClick -= new GameFramework.BaseGUI.CloseButtonClick(OnClose);
        UIEventListener.Get(teach.ButtonClose.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickButtonClose);
        foreach (UIButton button in teach.ButtonList)
        {
            UIEventListener.Get(button.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClick);
        }
    }

    public void OnClickButtonClose(GameObject go)
    {
        Debug.Log("OnClickButtonClose ");
        gameApplication.PopState();
    }

    private void OnClose()
    {
        // Routes the GUI's own close event into the close-button path; that path never reads its
        // GameObject argument, so null is passed.
        OnClickButtonClose(null);
    }

    private void OnClick(GameObject go)
    {
        Debug.Log("OnClick");
        UIButton button = go.GetComponent<UIButton>();
        // The button's userData holds the help id boxed as an object; the int cast throws if it
        // holds any other type.
        HelpDBF helpData = GameDataDB.HelpDB.GetData((int)button.userData);
        Debug.Log(helpData.StoryID);
        EventCommand.StoryUI(helpData.StoryID, false);
    }

    public void CreateTeachDataList()
    {
        // Flag bits 0 to 31 map to ids 1 to 32, so bits 0 and 2 set give the list [1, 3]; with no
        // flag set no toggles are created.
        List<int> a2Show = new List<int>();
        for (int i = 0; i < 32; i++)
        {
            if (gameApplication.m_HelpSystem.TeachFlags.Get(i))
            {
                a2Show.Add(i + 1);
            }
        }
        if (a2Show.Count != 0)
        {
            teach.CreateToggles(a2Show, new UIEventListener.VoidDelegate(OnClick));
        }
    }
}
