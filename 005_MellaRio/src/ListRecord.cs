/*
 * Serializes a ListData as a Kind 649 record: four bytes of bbch, followed by bbcg's bounds
 * written from offset 4.
 */
using System;

internal class ListRecord : SerializableRecord
{
	internal ListRecord()
	{
	}

	internal void WriteList(ListData list)
	{
		this.Kind = 649;
		// Eight header bytes plus 16 per entry, so three entries give 56 bytes.
		int count = 8 + list.bbcg.Count * 16;
		this.Payload = new byte[count];
		Array.Copy(BitConverter.GetBytes(list.bbch), 0, this.Payload, 0, 4);
		BinarySerializer.WriteBoundsList(list.bbcg, this.Payload, 4);
	}
}
