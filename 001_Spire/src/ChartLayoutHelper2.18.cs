internal partial struct ChartLayoutHelper2
{
	/// <summary>
	/// Static fields, so every instance shares one value; each starts at zero.
	/// </summary>
	public static int FirstTotal;
	public static int ExtraGap;
}
