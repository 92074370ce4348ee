/*
 * Save options whose format kind defaults to Value6, or is given by the caller or taken from a
 * source, with the Active flag also exposed as IsActive.
 */
using MellaRio;

internal class DefaultWriteOptions : SaveOptions
{
	public DefaultWriteOptions()
	{
		formatKind = OpcodeKind2.Value6;
	}

	public DefaultWriteOptions(OpcodeKind2 kind)
	{
		formatKind = kind;
	}

	internal DefaultWriteOptions(OpcodeKind2 kind, SaveOptions source)
	{
		formatKind = kind;
		CopySettingsFrom(source);
	}

	internal DefaultWriteOptions(SaveOptions source)
	{
		// Takes the source's kind here; the other copying constructors set the kind themselves.
		formatKind = source.GetFormatKind();
		CopySettingsFrom(source);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsActive()
	{
		return Active;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsActive(bool value)
	{
		Active = value;
	}
}
