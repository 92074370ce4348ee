/// <summary>
/// Stores the start and end row and column of a rectangle; CopyFrom overwrites all four fields from
/// another box.
/// </summary>
internal class BoundingBox
{
	internal int StartRow;

	internal int StartColumn;

	internal int EndRow;

	internal int EndColumn;

	internal void CopyFrom(BoundingBox other)
	{
		StartRow = other.StartRow;
		StartColumn = other.StartColumn;
		EndRow = other.EndRow;
		EndColumn = other.EndColumn;
	}
}
