internal enum DLabelsDelete
{
	/// <summary>
	/// Whether a chart's data labels are deleted: none, some or all.
	/// </summary>
	None,
	Some,
	All
}
