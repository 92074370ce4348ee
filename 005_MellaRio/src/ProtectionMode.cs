/// <summary>
/// Document protection levels, with None as 0.
/// </summary>
internal enum ProtectionMode
{
	None,
	ReadOnly,
	Comments,
	Forms
}
