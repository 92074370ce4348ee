/// <summary>
/// Provides one shared host, created by the static constructor, that acts as both paragraph host
/// and resource holder. Each explicit interface method forwards to the matching public member.
/// </summary>
internal class DefaultResourceHost : IParagraphHost, IResourceHolder
{
	private ResourceSlot[] slots;

	private ResourceRegistry registry;

	private ParagraphCollection2 paragraphs;

	internal static DefaultResourceHost Instance;

	private DefaultResourceHost()
	{
		// Five slots are created up front, so GetSlot accepts indexes 0 through 4, and any other
		// index throws IndexOutOfRangeException.
		slots = new ResourceSlot[5];
		for (int i = 0; i < slots.Length; i = i + 1)
		{
			slots[i] = new ResourceSlot();
		}
		registry = new ResourceRegistry();
	}

	public ParagraphCollection2 Source
	{
		get
		{
			// No member of this class assigns the private paragraphs field, so Source always
			// returns null.
			return paragraphs;
		}
	}

	ParagraphCollection2 IParagraphHost.GetParagraphs()
	{
		return Source;
	}

	public ResourceRegistry Registry
	{
		get
		{
			return registry;
		}
	}

	ResourceRegistry IResourceHolder.GetRegistry()
	{
		return Registry;
	}

	public ColorPalette Metadata
	{
		get
		{
			return null;
		}
	}

	ColorPalette IResourceHolder.GetPalette()
	{
		return Metadata;
	}

	public ResourceSlot GetSlot(short index)
	{
		return slots[index];
	}

	public DefaultSettings GetDefaults()
	{
		return DefaultSettings.Default;
	}

	public void Reset()
	{
	}

	void IResourceHolder.Reset()
	{
		Reset();
	}

	static DefaultResourceHost()
	{
		Instance = new DefaultResourceHost();
	}
}
