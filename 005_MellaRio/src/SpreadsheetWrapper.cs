/// <summary>
/// Adds no behavior; passes host and state to the BorderWriter constructor.
/// </summary>
internal class SpreadsheetWrapper : BorderWriter
{
	internal SpreadsheetWrapper(AppHost host, object state) : base(host, state)
	{
	}
}
