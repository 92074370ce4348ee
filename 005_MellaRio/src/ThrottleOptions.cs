/*
 * Holds an enabled flag, six long limits and a long window range. The values come either as
 * numbers or as string expressions evaluated against a shared values dictionary and references
 * list.
 */
using System.Collections;

internal class ThrottleOptions
{
	public bool Enabled;
	public long FirstLimit;
	public long SecondLimit;
	public long ThirdLimit;
	public long FourthLimit;
	public long FifthLimit;
	public long SixthLimit;
	public LongRange Window;

	/// <summary>
	/// Stores the numbers as given; this constructor itself checks no ordering among the limits or
	/// window ends.
	/// </summary>
	public ThrottleOptions(bool enabled, long firstLimit, long secondLimit, long thirdLimit, long fourthLimit, long fifthLimit, long sixthLimit, long windowStart, long windowEnd)
	{
		Enabled = enabled;
		FirstLimit = firstLimit;
		SecondLimit = secondLimit;
		ThirdLimit = thirdLimit;
		FourthLimit = fourthLimit;
		FifthLimit = fifthLimit;
		SixthLimit = sixthLimit;
		Window = new LongRange(windowStart, windowEnd);
	}

	/// <summary>
	/// Each limit string is evaluated by PlotLayout.EvaluateLong with the same values and
	/// references. The window strings go to the matching LongRange constructor.
	/// </summary>
	public ThrottleOptions(bool enabled, string firstLimit, string secondLimit, string thirdLimit, string fourthLimit, string fifthLimit, string sixthLimit, string windowStart, string windowEnd, IDictionary values, ArrayList references)
	{
		Enabled = enabled;
		FirstLimit = PlotLayout.EvaluateLong(firstLimit, values, references);
		SecondLimit = PlotLayout.EvaluateLong(secondLimit, values, references);
		ThirdLimit = PlotLayout.EvaluateLong(thirdLimit, values, references);
		FourthLimit = PlotLayout.EvaluateLong(fourthLimit, values, references);
		FifthLimit = PlotLayout.EvaluateLong(fifthLimit, values, references);
		SixthLimit = PlotLayout.EvaluateLong(sixthLimit, values, references);
		Window = new LongRange(windowStart, windowEnd, values, references);
	}
}
