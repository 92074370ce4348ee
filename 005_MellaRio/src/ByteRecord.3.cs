/*
 * Builds a two-byte record whose first byte holds the given value.
 */
using MellaRio.Core.Spreadsheet.Shapes;

internal class ByteRecord : RecordBase
{
	internal ByteRecord(byte value)
	{
		ᜁ(4129);
		ᜂ(2);
		ere = new byte[2];
		ere[0] = value;
	}
}
