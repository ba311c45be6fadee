using UnityEngine;

/// <summary>
/// Attaching this script to a label will make it behave like a typewritter, appending its characters one by one.
/// </summary>

[RequireComponent(typeof(UILabel))]
public class IconTypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;
	public AudioClip m_ttySFX = null;

	UILabel mLabel;
	string mText;
	int mOffset;
	float mNextChar = 0f;
	bool m_useSetText = false;
	
	public string text {
		get { return mText; }
		// Setting the text before the first OnEnable stops the label's own text from replacing it.
		set {
			m_useSetText = true;
			mText = value;
		}
	}
	
	void OnEnable ()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			mLabel.supportEncoding = true;
			mLabel.symbolStyle = NGUIText.SymbolStyle.None;
			if (m_useSetText == false) {
				mText = mLabel.processedText;
			}
		}
		
		// Each enable clears the label and restarts from the first character.
		mLabel.text = "";
		mOffset = 1;
		mNextChar = 0f;
	}

	void Update ()
	{						
		if (mLabel == null) return;
		// mOffset is the count of characters shown, starting at 1.
		if (mOffset <= mText.Length && mNextChar <= RealTime.time)
		{
			charsPerSecond = Mathf.Max(1, charsPerSecond);
			float delay = 1f / charsPerSecond;
			char c = mText[mOffset - 1];
			// Waits four times longer after a sentence end or newline, e.g. at 40 chars per
			// second, 25 ms becomes 100 ms.
			if (c == '.' || c == '\n' || c == '!' || c == '?')
			{
				delay *= 4f;
			}			

			mNextChar = Time.realtimeSinceStartup + delay;
			// Skips colour tags so they appear whole. A "[" not followed by "-" skips 8
			// characters, as in "[FF0000]", and "[-]" skips 3. Tags at the very first character
			// are skipped too, together with the character after them.
			bool first = mOffset == 1 && mText.StartsWith("[");
			if (first) mOffset = 0;
			while (mOffset < mText.Length && mText.Substring(mOffset, 1) == "[")
			{
				if (mOffset < mText.Length - 1 && mText.Substring(mOffset, 2) != "[-"){
					mOffset += 8;
				} else {
					mOffset += 3;
				}
				if (first && (mOffset >= mText.Length || mText[mOffset] != '['))
				{
					first = false;
					mOffset++;
				}
			}
			if (audio != null && m_ttySFX != null) {
				audio.pitch = Time.timeScale;
				audio.PlayOneShot( m_ttySFX );
			}
			// Clamps the offset, since a tag skip can run past the end.
			mOffset = Mathf.Min(mOffset, mText.Length);
			mLabel.text = mText.Substring(0, mOffset);
			mOffset++;			
		}
	}
}
