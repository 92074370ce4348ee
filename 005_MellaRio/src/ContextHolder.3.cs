// ReSharper disable InconsistentNaming

internal partial class ContextHolder
{
	internal CellAlignment Book;

	internal GradientFill Parser;

	/// <summary>
	/// bool.Parse ignores case, so both colour records are constructed with false.
	/// </summary>
	internal ColorRecord Pending = new ColorRecord(bool.Parse("FALSE"));

	internal ColorRecord Deferred = new ColorRecord(bool.Parse("FALSE"));
}
