internal enum ErrMainType
{
	/// <summary>
	/// How an error bar's amount is computed, with None as 0.
	/// </summary>
	None,
	FixedValue,
	Percentage,
	StandardDeviation,
	StandardError,
	Custom
}
