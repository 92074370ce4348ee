using System.Collections;

internal class RefCountRegistry
{
	public CountedText Acquire(string name)
	{
		CountedText font;
		// An existing entry has its occurrences raised; otherwise a new entry is stored under this
		// text.
		object obj1 = this.amb[name];
		if (obj1 != null)
		{
			font = (CountedText)obj1;
			font.Occurrences++;
		}
		else
		{
			font = new CountedText(name);
			this.amb[name] = font;
		}
		return font;
	}

	public void Release(CountedText font)
	{
		// The entry is dropped from the registry only when its occurrences fall to exactly zero.
		int num2 = font.Occurrences = font.Occurrences - 1;
		if (num2 != 0)
		{
			return;
		}
		this.amb.Remove(font.Text);
	}


	public CountedText AddText(string text) { return Acquire(text); }

	public void ReleaseText(CountedText text) { Release(text); }

	// Fields
	private Hashtable amb = new Hashtable();
}
