/*
 * Plays one picture group from PicArray through a child UIPlayTween and calls back when it is
 * done. Initialize first points every child sprite with a name at the Atlas_Word01 atlas, reloads
 * each child texture by its name, and then runs the base setup. PlayTween shows only the picture
 * for the requested group and plays the tween.
 */
using System.Collections;
using UnityEngine;

public class UIShowPic : NGUIChildGUI {
  private const string GUI_SMARTOBJECT_NAME = "UIShowPic";
  public UISprite[] PicArray;
  private UISprite currentPlayPic;

  public float Duration = 3.0f;

  private UIShowPic() : base(GUI_SMARTOBJECT_NAME) {
  }

  public override void Initialize() {
    foreach (UISprite sprite in PicArray) {
      if (null == sprite) {
        continue;
      }
      UISprite[] sprites = sprite.gameObject.GetComponentsInChildren<UISprite>();
      foreach (UISprite child in sprites) {
        if (child.spriteName == null) {
          continue;
        }
        Utility.ChangeAtlasSprite(child, "Atlas_Word01", child.spriteName);
      }
      UITexture[] textures = sprite.gameObject.GetComponentsInChildren<UITexture>();
      foreach (UITexture texture in textures) {
        if (null == texture.mainTexture) {
          continue;
        }
        Utility.ChangeTexture(texture, texture.mainTexture.name, string.Empty);
      }
    }
    base.Initialize();
  }

  public void PlayTween(int groupID, EventDelegate.Callback onFinish) {
    UIPlayTween tween = GetComponentInChildren<UIPlayTween>();
    bool delayFinish = false;

    // Without a UIPlayTween child nothing is shown and onFinish is never called.
    if (null != tween) {
      // Earlier callbacks are cleared, so only this call's onFinish fires when the tween ends.
      tween.onFinished.Clear();
      EventDelegate.Add(tween.onFinished, onFinish);
      tween.tweenGroup = groupID;
      for (int i = 0; i < PicArray.Length; i++) {
        // groupID is one-based: group 1 shows PicArray[0] and hides every other non-null entry.
        if (groupID == i + 1) {
          if (null != PicArray[i]) {
            PicArray[i].gameObject.SetActive(true);
          } else {
            delayFinish = true;
          }
        } else {
          if (null != PicArray[i]) {
            PicArray[i].gameObject.SetActive(false);
          }
        }
      }
      // If the requested slot is null, the tween is not played and onFinish is still called, 0.1
      // seconds later.
      if (delayFinish) {
        StartCoroutine(DelayFinish(onFinish));
      } else {
        tween.Play(true);
      }
    }
  }
  
  private IEnumerator DelayFinish(EventDelegate.Callback onFinish) {
    yield return new WaitForSeconds(0.1f);
    if (onFinish != null) {
      onFinish();
    }
  }
}
