internal partial class RecordReader
{
	private readonly int[] offsets;

	private readonly byte[] payload;

	private readonly int count;

	private readonly BinarySource source;

	private readonly short offsetSize;

	internal RecordReader(BinarySource A_0)
	{
		source = A_0;
		count = source.ReadCount();
		offsetSize = source.ReadOffsetSize();
		// Reads count + 1 offsets, so offsets[count] marks the end of the last record.
		offsets = source.ReadOffsets(offsetSize, count + 1);
		// Payload length is that final offset minus one; for example, offsets[count] = 11 reads
		// ten bytes.
		payload = source.GetStream().ReadBytes(offsets[count] - 1);
	}

	internal byte[] get_Payload()
	{
		return payload;
	}
}
