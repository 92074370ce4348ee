// TileFlipModeConverter: moved unchanged out of Spire.Presentation.insimpleclasses_2.cs (which stays out of the build),
// with the etf names its caller TileElement uses.
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TileFlipModeConverter
{
	private static readonly StringIndexMap enz;

	public static TileFlipMode ParseTileFlipMode(string value)
	{
		return (TileFlipMode)enz.GetIndex(value);
	}

	public static string FormatTileFlipMode(TileFlipMode value)
	{
		return enz.GetName((int)value);
	}

	// The names TileElement calls the two steps by.
	public static TileFlipMode etf(string value)
	{
		return ParseTileFlipMode(value);
	}

	public static string etf(TileFlipMode value)
	{
		return FormatTileFlipMode(value);
	}

	static TileFlipModeConverter()
	{
		enz = new StringIndexMap(new string[]
		{
			TextLineFormatCollection.b("", 12),
			TextLineFormatCollection.b("", 12),
			TextLineFormatCollection.b("", 12),
			TextLineFormatCollection.b("", 12)
		});
	}
}
