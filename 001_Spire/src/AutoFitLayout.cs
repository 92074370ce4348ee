internal partial struct AutoFitLayout
{
	/// <summary>
	/// Example: 10 becomes 4.
	/// </summary>
	internal static float ScaleByZeroPointFour(float value)
	{
		return value * 0.4f;
	}

	/// <summary>
	/// Example: 100 becomes 28.
	/// </summary>
	internal static float ScaleByZeroPointTwoEight(float value)
	{
		return value * 0.28f;
	}
}
