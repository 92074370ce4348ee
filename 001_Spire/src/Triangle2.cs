/// <summary>
/// Extends Interval2 with three Point2D2 corners; the two doubles go to the base constructor, the
/// corners are stored as given, and no setter is offered for any of the five values.
/// </summary>
internal sealed class Triangle2 : Interval2
{
	private Point2D2 cornerA;

	private Point2D2 cornerB;

	private Point2D2 cornerC;

	[System.Runtime.CompilerServices.SpecialName]
	public Point2D2 CornerA()
	{
		return this.cornerA;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point2D2 CornerB()
	{
		return this.cornerB;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point2D2 CornerC()
	{
		return this.cornerC;
	}

	public Triangle2(double lower, double upper, Point2D2 cornerA, Point2D2 cornerB, Point2D2 cornerC) : base(lower, upper)
	{
		this.cornerA = cornerA;
		this.cornerB = cornerB;
		this.cornerC = cornerC;
	}
}
