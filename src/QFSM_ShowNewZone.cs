/*
 * Shows the map zones opened since the last time: for each new pair of zones, the end zone and the
 * paths joining the pair appear on the world map one after another. The pairs are then cleared and
 * the state pops back to the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class QFSM_ShowNewZone : EOA4ScenesState
{
    private const float SHOW_TIME = 1f;

    public QFSM_ShowNewZone(string name, EOA4Application gameApplication)
        : base(name, string.Empty, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        gameApplication.StartCoroutine(ShowZones());
    }

    private IEnumerator ShowZones()
    {
        BigMapControl bigMapControl = GameObject.Find("MapControl").GetComponent<BigMapControl>();
        List<KeyValuePair<int, int>> pairs = gameApplication.m_GameDataSystem.newNodePair;

        foreach (KeyValuePair<int, int> pair in pairs)
        {
            Node node = bigMapControl.FindNode(pair.Value);
            if (node != null)
                node.gameObject.SetActive(true);

            foreach (MapPath path in bigMapControl.allPaths)
            {
                if ((path.begin.ZoneDBFGUID == pair.Key && path.end.ZoneDBFGUID == pair.Value) ||
                    (path.begin.ZoneDBFGUID == pair.Value && path.end.ZoneDBFGUID == pair.Key))
                    path.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(SHOW_TIME);
        }

        pairs.Clear();
        PopState();
    }
}
