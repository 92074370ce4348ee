/// <summary>
/// Serializes an AttributeRecord2 as Kind 513. The payload is 6 bytes plus two per quj character,
/// byte 0 packs qtz, qua, quc and qud as bits 1, 2, 4 and 8, and quj follows from offset 2.
/// </summary>
internal class OptionsRecord : SerializableRecord
{
	internal OptionsRecord(AttributeRecord2 record)
	{
		Kind = 513;
		int size = 6;
		if (record.quj() != null)
		{
			size += record.quj().Length * 2;
		}
		this.Payload = new byte[size];
		byte flags = 0;
		if (record.qtz())
		{
			flags |= 1;
		}
		if (record.quc())
		{
			flags |= 4;
		}
		if (record.qua())
		{
			flags |= 2;
		}
		if (record.qud())
		{
			flags |= 8;
		}
		this.Payload[0] = flags;
		int offset = 2;
		if (record.quj() != null)
		{
			BinarySerializer.WriteString(this.Payload, ref offset, record.quj());
		}
	}
}
