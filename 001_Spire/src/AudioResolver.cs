/// <summary>
/// Resolves audio entries by key and caches them: the first request for a key appends key.ᜁ().ᜁ()
/// to host.ᜆ() and stores the returned entry, and later requests return that same entry.
/// GetAudioByIndex parses a number and maps it to a key through Source's table.
/// </summary>
internal class AudioResolver
{
	private IPresentationHost host;

	private sprᤨ source;

	internal sprᤨ Source
	{
		get
		{
			return source;
		}
		set
		{
			source = value;
		}
	}

	private readonly System.Collections.Generic.Dictionary<AudioKey, AudioEntry> cache = new System.Collections.Generic.Dictionary<AudioKey, AudioEntry>();

	public AudioResolver(IPresentationHost owner)
	{
		host = owner;
		Source = owner.vwz.vze;
	}

	internal Spire.Presentation.IAudio GetAudioByIndex(string value)
	{
		int index;
		// Text that does not parse as an int, including an empty string, returns null and leaves
		// the cache untouched.
		if (!int.TryParse(value, out index))
		{
			return null;
		}
		sprᩯ table = Source.ᜂ().ᜅ();
		AudioKey key = table.ᜀ(index);
		return GetAudio(key);
	}

	internal Spire.Presentation.IAudio GetAudio(AudioKey key)
	{
		if (!cache.ContainsKey(key))
		{
			AudioEntry entry = (AudioEntry)host.ᜆ().Append(key.ᜁ().ᜁ());
			cache.Add(key, entry);
			return entry;
		}
		return cache[key];
	}
}
