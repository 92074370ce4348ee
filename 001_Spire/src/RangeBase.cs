/// <summary>
/// Base for ranges: stores the minimum and maximum given to the constructor and returns them
/// unchanged, with no check that minimum is at most maximum.
/// </summary>
internal abstract class RangeBase
{
	private double minimum;

	private double maximum;

	[System.Runtime.CompilerServices.SpecialName]
	public double Minimum()
	{
		return minimum;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Maximum()
	{
		return maximum;
	}

	internal RangeBase(double minimum, double maximum)
	{
		this.minimum = minimum;
		this.maximum = maximum;
	}
}
