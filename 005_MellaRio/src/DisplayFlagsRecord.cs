/// <summary>
/// Builds a fixed 16-byte body with the unit kind at byte 4, and byte 14 set to 3 when enabled or 1
/// when not.
/// </summary>
internal class DisplayFlagsRecord : RecordBase
{
	internal DisplayFlagsRecord()
	{
		SetCode(2135);
	}

	internal void Write(bool enabled, DisplayUnitKind unitKind)
	{
		SetLength(16);
		data = new byte[16];
		data[0] = 87;
		data[1] = 8;
		data[4] = (byte)unitKind;
		data[12] = 89;
		data[13] = 64;
		if (enabled)
		{
			data[14] = 3;
		}
		else
		{
			data[14] = 1;
		}
	}
}
