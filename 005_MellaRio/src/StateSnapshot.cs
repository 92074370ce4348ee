/// <summary>
/// Holds a count and an active flag, and CopyFrom overwrites both with another snapshot's values.
/// </summary>
internal class StateSnapshot
{
	internal int Count;
	internal bool IsActive;

	internal void CopyFrom(StateSnapshot source)
	{
		Count = source.Count;
		IsActive = source.IsActive;
	}
}
