internal partial class AxisScaleOptions
{
	/// <summary>
	/// Null in any of these fields means ApplyTo leaves the matching scale property unchanged.
	/// </summary>
	public bool? IsReversed;

	public bool? IsLogScale;

	public double? MaxValue;

	public double? MinValue;

	public double? LogBase;

	/// <summary>
	/// Copies only the options that hold a value onto the given scale, leaving its other settings
	/// as they are.
	/// </summary>
	public void ApplyTo(AxisScale4 A_0)
	{
		if (IsLogScale.HasValue)
		{
			A_0.IsLogScale = IsLogScale.Value;
		}
		if (IsReversed.HasValue)
		{
			A_0.IsReversed = IsReversed.Value;
		}
		if (MaxValue.HasValue)
		{
			A_0.MaxValue = MaxValue.Value;
		}
		if (MinValue.HasValue)
		{
			A_0.MinValue = MinValue.Value;
		}
		if (LogBase.HasValue)
		{
			A_0.LogBase = LogBase.Value;
		}
	}
}
