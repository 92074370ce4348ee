using System;
internal class BatchSerializer : TaggedPayload
{
	internal BatchSerializer()
	{
	}

	internal void Serialize(CellInfo cellInfo)
	{
		base.typeCode = 649;
		// Two regions give 8 + 2 * 16 = 40 bytes; regions start at offset 4.
		int length = 8 + cellInfo.Regions.Count * 16;
		this.payload = new byte[length];
		Array.Copy(BitConverter.GetBytes(cellInfo.Id), 0, this.payload, 0, 4);
		PacketSerializer.WriteScreenRegions(cellInfo.Regions, this.payload, 4);
	}
}
