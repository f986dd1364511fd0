/*
 * Lists past rounds as clickable rows and reports the picked round to subscribers of RestoreRound.
 * SetRoundRecord clears the grid and starts DelayRefresh. DelayRefresh sizes the scroll view's
 * clip height for up to MaxRow rows, adds one row per round numbered from newest to oldest, and
 * marks the current round. A click raises RestoreRound with a zero-based index and moves the
 * highlight.
 */
using System.Collections;
using UnityEngine;

public class UIRoundHistory : NGUIChildGUI {
  /// <summary>
  /// String table ids for the row format, the tip and the title.
  /// </summary>
  private const int RoundNo = 2013;
  private const int TipID = 2014;
  private const int TitleID = 2015;

  /// <summary>
  /// Number of rows shown before the list scrolls.
  /// </summary>
  private const int MaxRow = 12;
  private const string GUI_SMARTOBJECT_NAME = "UIRoundHistory";

  private UIRoundHistory()
    : base(GUI_SMARTOBJECT_NAME) {
  }

  public delegate void TriggerRoundID(int round);

  public event TriggerRoundID RestoreRound;

  public UISprite RoundRecordSprite;
  public UIScrollView RoundRecordScrollView;
  public UIGrid Content;
  public Transform Item;
  public UIButton btnClose;
  public UILabel Tip;
  public UILabel Title;

  public override void Initialize() {
    base.Initialize();
    Tip.text = GameDataDB.GetString(TipID);
    Title.text = GameDataDB.GetString(TitleID);
  }

  public static string GetUIName() {
    return GUI_SMARTOBJECT_NAME;
  }

  public void SetRoundRecord(int count, int roundID) {
    foreach (Transform child in Content.transform) {
      // Object.Destroy takes effect at the end of the frame. The children are therefore also
      // detached from the grid now, and DelayRefresh waits a frame before adding new rows.
      Object.Destroy(child.gameObject);
      Content.RemoveChild(child);
    }
    StartCoroutine(DelayRefresh(count, roundID));
  }

  private IEnumerator DelayRefresh(int count, int roundID) {
    //only one frame can't refresh.
    yield return null;

    Content.sorting = UIGrid.Sorting.Vertical;

    string format = GameDataDB.GetString(RoundNo);
    int ScrollViewHeight = 0;

    // With fewer than MaxRow rounds the clip fits them plus 10 units; for example, 3 rows of
    // height 40 give 130. From 12 rows up it stays at 12 rows, which is 480 for that height.
    if (MaxRow > count) {
      ScrollViewHeight = (int)Content.cellHeight * count + 10;
    } else {
      ScrollViewHeight = (int)Content.cellHeight * MaxRow;
    }

    UIPanel clipPanel = RoundRecordScrollView.GetComponent<UIPanel>();
    Vector4 rect = clipPanel.baseClipRegion;
    // Only the clip region's height (w) changes.
    rect.w = ScrollViewHeight;
    clipPanel.baseClipRegion = rect;

    for (int i = 0; i < count; i++) {
      GameObject item = NGUITools.AddChild(Content.gameObject, Item.gameObject);
      item.SetActive(true);
      item.transform.localPosition = new Vector3(0, -i * Mathf.Abs(Content.cellHeight), 0);
      Content.AddChild(item.transform);
      // Row i is numbered count - i, so with 5 rounds the top row is 5 and the bottom row is 1.
      // This name is what onClick parses.
      item.name = (count - i).ToString();
      UILabel label = item.GetComponentInChildren<UILabel>();
      label.text = string.Format(format, (count - i).ToString());
      EventDelegate.Add(item.GetComponentInChildren<UIButton>().onClick, onClick);
      // The row whose number equals roundID starts highlighted.
      if (roundID == (count - i)) {
        SetSelectedItem(item.transform, true);
      } else {
        SetSelectedItem(item.transform, false);
      }
    }
    //only one frame can't refresh.
    yield return null;
    RoundRecordScrollView.UpdatePosition();
  }

  private void onClick() {
    if (RestoreRound != null) {
      // The clicked button's object name is parsed as the round number, and the event receives it
      // minus one, so row "5" raises 4. Without subscribers nothing happens, not even the
      // highlight change.
      RestoreRound(int.Parse(UIButton.current.name) - 1);

      for (int i = 0; i < Content.transform.childCount; i++) {
        Transform t = Content.transform.GetChild(i);

        // The highlight moves to the row whose name matches the clicked button's name.
        if (UIButton.current.name == t.name) {
          SetSelectedItem(t, true);
        }
        else {
          SetSelectedItem(t, false);
        }
      }
    }
  }

  private void SetSelectedItem(Transform t, bool selected) {
    for (int i = 0; i < t.childCount; i++) {
      Transform obj = t.GetChild(i);
      // Only a child named "Selected" is changed; its sprite is enabled for the selected row.
      if (obj.name == "Selected") {
        obj.GetComponent<UISprite>().enabled = selected;
      }
    }
  }
}
