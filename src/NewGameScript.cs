/*
 * The event script that a new game runs (EOA4Application.StartNewGame): the opening story, the first
 * party with its leader, the start zone and the first quest (whose zones the map opens with, so
 * they are no new routes to show), then on to the big map.
 */
using UnityEngine;
using System.Collections;

public class NewGameScript : EventObject
{
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.WaitForStoryUI(1, true));

        EventCommand.AddToRoleAbilityList(1);
        EventCommand.AddToRoleAbilityList(2);
        EventCommand.AddToRoleAbilityList(3);
        EventCommand.SetLeader(1);
        EventCommand.SetBigMap(1);
        EventCommand.AcceptQuest(1);
        EOA4Application.instance.m_GameDataSystem.newNodePair.Clear();

        EOA4Application.instance.BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType.BigMap);
    }
}
