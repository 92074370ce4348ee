internal partial class AxisLayoutEngine
{
	/// <summary>
	/// Static fields are shared process-wide; plain ++ from several threads can lose counts.
	/// </summary>
	public static int TotalCount;

	public static int CompletedCount;

	public static int FailedCount;

	public static int SkippedCount;
}
