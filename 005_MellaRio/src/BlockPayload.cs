/// <summary>
/// Builds a payload from a BlockSource by calling it in sequence: a last index, then a kind, then
/// an offset array of lastIndex + 1 entries, then data fetched using the final offset minus one.
/// </summary>
internal class BlockPayload
{
	private readonly int[] offsets;

	private readonly byte[] data;

	private readonly int lastIndex;

	private readonly BlockSource source;

	private readonly short blockKind;

	internal byte[] Data
	{
		get
		{
			return data;
		}
	}

	internal BlockPayload(BlockSource blockSource)
	{
		source = blockSource;
		lastIndex = source.ᜄ();
		blockKind = source.ᜂ();
		offsets = source.ᜀ(blockKind, lastIndex + 1);
		data = source.ᜀ().ᜁ(offsets[lastIndex] - 1);
	}
}
