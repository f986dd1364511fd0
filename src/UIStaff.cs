/*
 * Each AddStaffData call spawns one credit entry from StaffPrefab under this GUI, sets its title
 * and names, matches its TweenTransform duration to lifeTime, and destroys it after lifeTime
 * seconds.
 */
using UnityEngine;

public class UIStaff : NGUIChildGUI {
  private const string GUI_SMARTOBJECT_NAME = "UIStaff";

  public StaffData StaffPrefab;
  public float lifeTime;
  public UIWidget Up;

  private UIStaff() : base(GUI_SMARTOBJECT_NAME) { }

  public void AddStaffData(string title, string nameList) {
    GameObject go = NGUITools.AddChild(base.gameObject, StaffPrefab.gameObject);
    go.SetActive(true);
    StaffData temp = go.GetComponent<StaffData>();
    temp.Title.text = title;
    temp.NameList.text = nameList;
    TweenTransform tween = temp.GetComponent<TweenTransform>();
    tween.duration = lifeTime;
    Destroy(go, lifeTime);
  }
}
