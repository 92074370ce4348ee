/*
 * Bundles a DATADIR entry with its SectorChain and StreamIndex; all three are set once in the
 * constructor and only read afterwards.
 */
using System.Runtime.CompilerServices;
using Spire.CompoundFile.XLS.Native;

internal class DirectoryBinding
{
	private readonly SectorChain chain;

	private readonly StreamIndex index;

	private readonly DATADIR entry;

	[SpecialName]
	public SectorChain Chain()
	{
		return chain;
	}

	[SpecialName]
	public StreamIndex Index()
	{
		return index;
	}

	[SpecialName]
	public DATADIR Entry()
	{
		return entry;
	}

	/// <summary>
	/// Parameters come in the order entry, chain, index, which differs from the field order.
	/// </summary>
	public DirectoryBinding(DATADIR A_0, SectorChain A_1, StreamIndex A_2)
	{
		chain = A_1;
		index = A_2;
		entry = A_0;
	}
}
