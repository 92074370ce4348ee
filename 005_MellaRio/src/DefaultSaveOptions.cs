/// <summary>
/// Save options whose format kind is fixed to Value30; the internal constructor also copies the
/// shared settings from another options object.
/// </summary>
internal class DefaultSaveOptions : SaveOptions
{
	public DefaultSaveOptions()
	{
		formatKind = OpcodeKind2.Value30;
	}

	internal DefaultSaveOptions(SaveOptions source)
	{
		formatKind = OpcodeKind2.Value30;
		CopySettingsFrom(source);
	}
}
