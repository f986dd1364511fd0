// Stand-in for NGUI's TypewriterEffect: reveals its label's text charsPerSecond characters a second on
// the player loop (unscaled time), then runs onFinished once, with TypewriterEffect.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    UILabel mLabel;
    string mFullText;
    float mShown;
    bool mReset = true;
    bool mFinished;

    public void ResetToBeginning() { mReset = true; }

    void Update()
    {
        if (mReset)
        {
            mReset = false;
            mFinished = false;
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel.text;
            mShown = 0f;
        }
        if (mFinished) return;
        mShown += charsPerSecond * Time.unscaledDeltaTime;
        int n = Mathf.Min(mFullText.Length, (int)mShown);
        mLabel.text = mFullText.Substring(0, n);
        if (n < mFullText.Length) return;
        mFinished = true;
        TypewriterEffect previous = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = previous;
    }
}
