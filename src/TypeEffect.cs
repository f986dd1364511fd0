/*
 * Reveals text on the attached NGUI label one character at a time, pausing four times longer after
 * sentence punctuation; an optional window drops leading characters once the shown string grows
 * past a limit.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a label will make it have a typewriter effect when you change its text.
/// </summary>

public class TypeEffect : MonoBehaviour
{
	/// <summary>
	/// Speed of the printing, in characters per second.
	/// </summary>

	public float charsPerSecond = 40f;

	public string text;
	public int checkCancelCount;
	public int cancelCount;

	UILabel mLabel;
	int mOffset = 0;
	float mNextChar = 0f;
	int cancelIndex = 0;

	bool mHasTextLeft { get { return cancelIndex + mOffset < text.Length; } }
	void FixedUpdate ()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();

            mLabel.supportEncoding = false;
            // Turning off encoding and symbols shows partial text as plain characters.
            mLabel.symbolStyle = NGUIText.SymbolStyle.None;
		}
		// Prints several characters in one tick if the timer has fallen behind, and stops when the
		// next one is not yet due.
		while (mHasTextLeft)
		{
			mNextChar -= Time.deltaTime;

			if (mNextChar <= 0f)
			{
				charsPerSecond = Mathf.Min(float.PositiveInfinity, charsPerSecond);
				float delay = 1f / charsPerSecond;
				char c = text[cancelIndex + mOffset];
				if (c == '.' || c == '\n' || c == '!' || c == '?')
					delay *= 4f;
				mNextChar += delay;

				string str = text.Substring(cancelIndex,++mOffset);
				// With checkCancelCount 10 and cancelCount 5, the string reaching 11 characters
				// moves the start forward 5, leaving 6 shown.
				if (checkCancelCount > 0 && str.Length > checkCancelCount)
				{
					cancelIndex += cancelCount;
					mOffset -= cancelCount;
					if (mHasTextLeft)
					{
						str = text.Substring(cancelIndex, mOffset);
					}
					else
					{
						// If the shift reached the end, the limit is cleared and the longer string
						// is kept.
						checkCancelCount = 0;
					}
				}
				
				mLabel.text = str;
			}
			else break;
		}
		// The component removes itself once the text is fully revealed.
		if (!mHasTextLeft) Destroy(this);
	}
}
