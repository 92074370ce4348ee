/// <summary>
/// Licence kinds, from None at 0 through Oem at 5.
/// </summary>
internal enum LicenceTypes
{
	None,
	Trial,
	Developer,
	Site,
	Enterprise,
	Oem
}
