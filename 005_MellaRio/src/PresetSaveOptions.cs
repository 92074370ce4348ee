/// <summary>
/// Save options fixed to format kind Value14; every constructor sets Value14, whatever kind is
/// passed.
/// </summary>
internal class PresetSaveOptions : SaveOptions
{
	public PresetSaveOptions()
	{
		formatKind = OpcodeKind2.Value14;
	}

	public PresetSaveOptions(OpcodeKind2 kind)
	{
		formatKind = OpcodeKind2.Value14;
	}

	internal PresetSaveOptions(SaveOptions source)
	{
		formatKind = OpcodeKind2.Value14;
		CopySettingsFrom(source);
	}
}
