/// <summary>
/// Serializable start and end row and column plus a slot, each starting at -1.
/// </summary>
[System.Serializable]
internal class UnsetIndices
{
	public int StartRow = -1;

	public int StartColumn = -1;

	public int EndRow = -1;

	public int EndColumn = -1;

	public int Slot = -1;
}
