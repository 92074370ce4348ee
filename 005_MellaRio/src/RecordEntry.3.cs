internal partial class RecordEntry : RecordBase2
{
	/// <summary>
	/// Forwards all four arguments to the base constructor unchanged.
	/// </summary>
	internal RecordEntry(AppHost host, object row, ExternNameRecord record, int column) : base(host, row, record, column)
	{
	}
}
