/*
 * Holds the current narrative icon, text and subtext and raises OnNarrativeChanged whenever
 * SetContents replaces them.
 */
using System;

public class Narrative
{
	public event Action OnNarrativeChanged;

	public NarrativeIcon Icon
	{
		get { return mNarrativeIcon; }
	}

	public string Text
	{
		get { return mText; }
	}

	public string Subtext
    {
		get { return mSubtext; }
    } 

	/// <summary>
	/// All three values are replaced together, so leaving out subtext clears any earlier subtext.
	/// </summary>
	public void SetContents(NarrativeIcon icon, string text, string subtext = "")
	{
		mNarrativeIcon = icon;
		mText = text;
		mSubtext = subtext;

		FireNarrativeChangedEvent();
	}

	private void FireNarrativeChangedEvent()
	{
		OnNarrativeChanged?.Invoke();
	}

	private NarrativeIcon mNarrativeIcon;
	private string mText;
	private string mSubtext;
}
