/// <summary>
/// Hashtable of he entries keyed by char. Register keys an entry by its own ᜁ() value and
/// overwrites any entry already under that key. Resolve falls back to DefaultEntry and throws
/// InvalidOperationException when neither exists.
/// </summary>
internal class CharEntryTable : System.Collections.Hashtable
{
	private he defaultEntry;

	public he this[char key]
	{
		get
		{
			return (he)base[key];
		}
		set
		{
			base[key] = value;
		}
	}

	public he DefaultEntry
	{
		get
		{
			return defaultEntry;
		}
		set
		{
			defaultEntry = value;
		}
	}

	public void Register(he entry)
	{
		base[entry.ᜁ()] = entry;
	}

	public he Resolve(char key)
	{
		he entry = this[key];
		if (entry == null)
		{
			entry = defaultEntry;
		}
		if (entry != null)
		{
			return entry;
		}
		throw new System.InvalidOperationException("");
	}
}
