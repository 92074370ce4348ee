/// <summary>
/// Extends RangeBase with three DoublePoint handles: the constructor passes minimum and maximum up
/// to the base and stores the handles, which the three getters return and nothing in the class
/// changes afterwards.
/// </summary>
internal sealed class SegmentRange : RangeBase
{
	private DoublePoint firstHandle;

	private DoublePoint secondHandle;

	private DoublePoint thirdHandle;

	[System.Runtime.CompilerServices.SpecialName]
	public DoublePoint FirstHandle()
	{
		return firstHandle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DoublePoint SecondHandle()
	{
		return secondHandle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DoublePoint ThirdHandle()
	{
		return thirdHandle;
	}

	public SegmentRange(double minimum, double maximum, DoublePoint firstHandle, DoublePoint secondHandle, DoublePoint thirdHandle)
		: base(minimum, maximum)
	{
		this.firstHandle = firstHandle;
		this.secondHandle = secondHandle;
		this.thirdHandle = thirdHandle;
	}
}
