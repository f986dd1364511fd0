/*
 * Shows a credits screen. begin opens the UIStaff GUI and runs PushStaffList on it; that coroutine
 * collects the text, hands it over after a delay and leaves once the scroll time is over.
 * Meanwhile, update lets the player leave early.
 */
using UnityEngine;
using System.Collections;
using GameFramework;
using System.Text;

public class StaffState : EOA4ScenesState
{
    private UIStaff uiStaff;
    private bool SkipFirstFrame;
    public StaffState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        Debug.Log("StaffState BEGIN");
        base.begin();
        uiStaff = gameApplication.guiManager.AddGUI<UIStaff>(typeof(UIStaff).Name, 0, true);
        gameApplication.guiManager.Initialize();
        uiStaff.Show();
        uiStaff.StartCoroutine(PushStaffList());
        SkipFirstFrame = true;
    }

    public override void end()
    {
        Debug.Log("StaffState End");
        gameApplication.guiManager.DeleteGUI(typeof(UIStaff).Name);
    }

    /// <summary>
    /// Reads string IDs in pairs starting at 5101, title then names (5101 and 5102, then 5103 and
    /// 5104). A title of "not define!!" or an empty title ends the list. After 23 seconds the text
    /// is passed on with a lifeTime of 160, and the state pops after that many seconds.
    /// </summary>
    IEnumerator PushStaffList()
    {
        float duration = 160;
        int startID = 5101;
        int index = 0;
        StringBuilder builder = new StringBuilder();
        while (true)
        {
            string Title = GameDataDB.GetString(startID + index++);
            string NameList = GameDataDB.GetString(startID + index++);
            if (Title == "not define!!")
                break;
            if (Title == string.Empty)
                break;
            builder.AppendLine(Title);
            builder.AppendLine(NameList);
            builder.AppendLine(string.Empty);
        }
        yield return new WaitForSeconds(23);
        uiStaff.lifeTime = duration;
        uiStaff.AddStaffData(string.Empty,builder.ToString());
        yield return new WaitForSeconds(duration);
        PopState();
    }

    public override void update()
    {
        base.update();
        // The first update after begin is skipped, so input from the frame that opened the screen
        // does not close it at once.
        if (SkipFirstFrame)
        {
            SkipFirstFrame = false;
            return;
        }
        if (isPlaying)
        {
            if (Input.GetKeyUp(KeyCode.Escape) ||
                Input.touchCount > 0)
            {
                PopState();
            }
        }
    }
}
