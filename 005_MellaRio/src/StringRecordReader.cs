/// <summary>
/// Sends string decoding to one of two decoders built over the same row collection, picking one on
/// each call from a check on that collection; ApplyMode pushes one flag into both decoders so they
/// stay in step.
/// </summary>
internal class StringRecordReader
{
	private PrimaryDecoder primaryDecoder;

	private SecondaryDecoder secondaryDecoder;

	private RowCollection rows;

	internal StringRecordReader(RowCollection rows)
	{
		this.rows = rows;
		primaryDecoder = new PrimaryDecoder(rows);
		secondaryDecoder = new SecondaryDecoder(rows);
	}

	internal void ApplyMode(bool mode)
	{
		primaryDecoder.qpz = mode;
		secondaryDecoder.ltb = mode;
	}

	internal string ReadString(int flag, byte[] data, int start, int length, bool option)
	{
		return ReadStringWithLength(flag, -1, data, start, length, option);
	}

	internal string ReadStringWithLength(int flag, int extraLength, byte[] data, int start, int length, bool option)
	{
		// This check runs on every call and is not fixed at construction.
		if (rows.srt().aenx())
		{
			return secondaryDecoder.ltf(flag, extraLength, data, start, length, option);
		}
		return primaryDecoder.qqd(flag, extraLength, data, start, length, option);
	}
}
