/// <summary>
/// Writes the base record and then, only when a payload is set, a fixed 32-bit value, a 16-bit byte
/// count and the payload bytes.
/// </summary>
internal class BinaryDataRecord : RecordBase
{
	private byte[] payload;

	internal BinaryDataRecord()
	{
		SetCode(144);
	}

	internal byte[] GetPayload()
	{
		return payload;
	}

	internal void SetPayload(byte[] value)
	{
		payload = value;
	}

	internal override void WriteTo(RecordWriter writer)
	{
		base.WriteTo(writer);
		if (payload != null)
		{
			writer.WriteInt32(512);
			writer.WriteInt16((short)payload.Length);
			writer.Write(payload);
		}
	}
}
