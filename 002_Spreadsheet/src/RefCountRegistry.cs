/*
 * Shares one CountedText per distinct string and counts how often it is acquired. Release
 * decrements the count and drops the entry once it reaches zero, so a later acquire creates a new
 * object.
 */
using System.Collections;

internal class RefCountRegistry
{
	public CountedText Acquire(string name)
	{
		CountedText font;
		// A missing key yields null, which marks a first acquisition.
		object existing = this.entries[name];
		if (existing != null)
		{
			font = (CountedText)existing;
			font.Occurrences++;
		}
		else
		{
			font = new CountedText(name);
			this.entries[name] = font;
		}
		return font;
	}

	public void Release(CountedText font)
	{
		int remaining = font.Occurrences = font.Occurrences - 1;
		if (remaining != 0)
		{
			return;
		}
		this.entries.Remove(font.Text);
	}


	public CountedText AddText(string text) { return Acquire(text); }

	public void ReleaseText(CountedText text) { Release(text); }

	// Fields
	private Hashtable entries = new Hashtable();
}
