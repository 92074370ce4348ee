internal partial class Snapshot
{
	internal int Count;

	internal object Payload;

	/// <summary>
	/// Captures the cell's computed slot and its value when constructed.
	/// </summary>
	internal Snapshot(Cell5 cell)
	{
		Count = cell.ComputeSlot();
		Payload = cell.Value;
	}
}
