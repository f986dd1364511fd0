/*
 * Coroutine script for the ending. It switches to and plays each scene of Scenes in turn, then
 * plays the staff movie and waits for the staff and movie states to end before showing two story
 * screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndingEvent : EventObject
{
    public SceneArray Scenes;

    public override IEnumerator Script()
    {       
        for (int i = 0; i < Scenes.scenes.Length; ++i)
        {
			
			// A continue inside the switch skips to the next scene. Index 2 plays only if role 12
			// is in the role list, and index 5 only if both roles 9 and 10 are.
			switch (i)
			{
				case 2:
					if (!EventCommand.IsInRoleList(12)) continue;
					break;
				case 5:
					if (!EventCommand.IsInRoleList(9))continue;
					if (!EventCommand.IsInRoleList(10)) continue;
					break;
			}
			
            yield return StartCoroutine(Scenes.SwitchScene(i, this));
            yield return StartCoroutine( Scenes.Play() );
        }

        EOA4Application.instance.PlayMovie("staff");
        EOA4Application.instance.PushState("StaffState");
      


        // Waits while StaffState is current, then while MovieState is, so the story screens appear
        // only once neither is the current state.
        while (EOA4Application.instance.GetCurrentGameState().name == "StaffState")
        {
            yield return null;
        }

        while (EOA4Application.instance.GetCurrentGameState().name == "MovieState")
        {
            yield return null;
        }

        yield return StartCoroutine(EventCommand.WaitForStoryUI(9601, true));
        // The final screen fades out but not in.
        yield return StartCoroutine(EventCommand.WaitForStoryUI(9602, false, true));
       
        yield return null;
    }
}
