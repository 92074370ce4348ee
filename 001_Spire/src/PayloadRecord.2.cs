/*
 * Keeps a record body as raw bytes: Read takes Header.Length bytes, Write emits them unchanged,
 * and ComputeSize reports their length plus 8.
 */
using System.IO;

internal class PayloadRecord : FixedRecordBase
{
	byte[] payload;

	internal PayloadRecord()
	{
	}

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	protected override void Read(BinaryReader reader)
	{
		payload = reader.ReadBytes(Header.Length);
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(payload);
	}

	internal override int ComputeSize()
	{
		return payload.Length + 8;
	}
}
