/// <summary>
/// Holds one Bus and one SegmentList, both created by the constructor and returned by the two
/// getters; nothing here replaces them afterwards.
/// </summary>
internal sealed class BusContext
{
	private Bus bus;

	private SegmentList terminal;

	[System.Runtime.CompilerServices.SpecialName]
	public Bus PrimaryBus()
	{
		return bus;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SegmentList PrimaryTerminal()
	{
		return terminal;
	}

	internal BusContext()
	{
		bus = new Bus();
		terminal = new SegmentList();
	}
}
