/*
 * Attaches tooltip text to UI colliders: UITipGroup adds a UITipText to each collider in its list
 * and gives it the string number at the same index. On NGUI's OnTooltip the text is looked up and
 * shown, and on OnHover the tooltip is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITipGroup : MonoBehaviour {

    public List<Collider> colliderList;
    public List<int> stringList;

	// Use this for initialization
	void Start () {
        // stringList is read by the same index, so it needs at least as many entries as
        // colliderList.
        for (int i = 0; i < colliderList.Count; i++ )
        {
            GameObject itemObj = colliderList[i].gameObject;
            UITipText textComponent = itemObj.AddComponent<UITipText>();
            textComponent.tipTextNO = stringList[i];
        }
	}
}

public class UITipText : MonoBehaviour
{
    public int tipTextNO;
    public string tipText = string.Empty;

    void OnTooltip()
    {
        UITooltip.ShowText(GameDataDB.GetString(tipTextNO));
    }

    void OnHover()
    {
        UITooltip.ShowText(string.Empty);
    }
}
