/// <summary>
/// Holds an entry type and an Active flag stored in kop. The type defaults to (EntryType)6 or is
/// given; when a source is passed, kpa copies from it, and without an explicit type the source's
/// koz() value is used.
/// </summary>
internal class ScopedSetting : ItemLocation
{
	public ScopedSetting()
	{
		koo = (EntryType)6;
	}

	public ScopedSetting(EntryType type)
	{
		koo = type;
	}

	internal ScopedSetting(EntryType type, ItemLocation source)
	{
		koo = type;
		kpa(source);
	}

	internal ScopedSetting(ItemLocation source)
	{
		koo = source.koz();
		kpa(source);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Active()
	{
		return kop;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Active(bool value)
	{
		kop = value;
	}
}
