internal class BoundingBox
{
	internal int StartRow;

	internal int StartColumn;

	internal int EndRow;

	internal int EndColumn;

	internal void CopyFrom(BoundingBox A_0)
	{
		StartRow = A_0.StartRow;
		StartColumn = A_0.StartColumn;
		EndRow = A_0.EndRow;
		EndColumn = A_0.EndColumn;
	}
}
