/*
 * Reads a byte block whose length comes from bxg().krg(), writes it back unchanged, and reports
 * its size as the payload length plus eight.
 */
using System.IO;

internal partial class BinaryPayload : RecordBase2 {
	internal BinaryPayload()
	{
	}

	internal byte[] Payload
	{
		get
		{
			return mel;
		}
		set
		{
			mel = value;
		}
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		mel = reader.ReadBytes(bxg().krg());
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write(mel);
	}

	internal override int __nef2d127de37b942baad06145()
	{
		return mel.Length + 8;
	}
}
