/// <summary>
/// Abstract base that stores two doubles passed to its constructor and exposes them only through
/// the read-only Lower and Upper accessors.
/// </summary>
internal abstract class Interval2
{
	private double lower;

	private double upper;

	[System.Runtime.CompilerServices.SpecialName]
	public double Lower()
	{
		return this.lower;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Upper()
	{
		return this.upper;
	}

	internal Interval2(double lower, double upper)
	{
		this.lower = lower;
		this.upper = upper;
	}
}
