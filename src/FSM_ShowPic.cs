/*
 * Plays one picture tween group in a temporary UIShowPic panel. begin creates and initializes the
 * panel, shows it and starts the tween for groupID with OnFinish as its callback. When the tween
 * ends, OnFinish pops this state, and end then hides and deletes the panel.
 */
using UnityEngine;
using GameFramework;


public class FSM_ShowPic : FSM_State
{

    // Gui
    private UIShowPic uiShowPic;

    /// <summary>
    /// Set by whoever pushes this state, before begin runs, to choose which tween group plays.
    /// </summary>
    public int groupID = 0;

    public FSM_ShowPic(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("FSM_ShowPic begin");
        
        // GUI       
        uiShowPic = gameApplication.guiManager.AddGUI<UIShowPic>(typeof(UIShowPic).Name);
        gameApplication.guiManager.Initialize();
        uiShowPic.Show();
        uiShowPic.PlayTween(groupID, OnFinish);
    }

    public override void end()
    {
        base.end();
        Debug.Log("FSM_ShowPic end");
        
        uiShowPic.Hide();
        gameApplication.guiManager.DeleteGUI(typeof(UIShowPic).Name);
        uiShowPic = null;
    }

    void OnFinish()
    {
        gameApplication.PopState();
    }
}
