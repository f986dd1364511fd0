/*
 * One toggle of the role list: SetData takes the toggle's object and finds its widgets, the child
 * objects named after the fields (made when the toggle has none). GUID is the role it shows.
 */
using UnityEngine;

public class UIToggleObject
{
    public int GUID;
    public UIToggle m_main;
    public UILabel m_content;
    public UILabel m_lv;
    public UILabel m_fight;
    public UISprite m_picture;
    public UISprite m_armyPic;
    public UISprite m_checkmark;
    public GameObject m_Mask;

    public void SetData(UIToggle toggle)
    {
        m_main = toggle;
        m_content = GetWidget<UILabel>("m_content");
        m_lv = GetWidget<UILabel>("m_lv");
        m_fight = GetWidget<UILabel>("m_fight");
        m_picture = GetWidget<UISprite>("m_picture");
        m_armyPic = GetWidget<UISprite>("m_armyPic");
        m_checkmark = GetWidget<UISprite>("m_checkmark");
        m_Mask = GetChild("m_Mask").gameObject;
        m_Mask.SetActive(false);
    }

    private T GetWidget<T>(string name) where T : Component
    {
        GameObject go = GetChild(name).gameObject;
        T widget = go.GetComponent<T>();
        return widget != null ? widget : go.AddComponent<T>();
    }

    private Transform GetChild(string name)
    {
        Transform child = m_main.transform.FindChild(name);
        if (child == null)
        {
            child = new GameObject(name).transform;
            child.parent = m_main.transform;
        }
        return child;
    }
}
