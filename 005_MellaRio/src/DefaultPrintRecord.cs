/*
 * Builds a type-128 record with a 48-byte payload that holds four copies of the same looked-up
 * string, written from byte 16.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class DefaultPrintRecord : TaggedPayload
{
	internal DefaultPrintRecord()
	{
		typeCode = 128;
		payload = new byte[48];
		// Bytes 0 to 15 stay zero.
		int offset = 16;
		PacketSerializer.WriteString(payload, ref offset, RecordTableEnumerator.GetString(null, 9));
		PacketSerializer.WriteString(payload, ref offset, RecordTableEnumerator.GetString(null, 9));
		PacketSerializer.WriteString(payload, ref offset, RecordTableEnumerator.GetString(null, 9));
		PacketSerializer.WriteString(payload, ref offset, RecordTableEnumerator.GetString(null, 9));
	}
}
