/// <summary>
/// Groups constant sheet limits, and its private constructor keeps the class from being
/// instantiated.
/// </summary>
internal class SheetLimits
{
	internal const int MaxRowIndex = 1048575;

	internal const int MaxOutlineLevel = 1023;

	internal const int MaxUnsignedShort = 65535;

	internal const int MaxByte = 255;

	internal const string LastColumnName = "XFD";

	private SheetLimits()
	{
	}
}
