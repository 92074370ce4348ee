internal partial class RankComparer : System.Collections.IComparer
{
	int System.Collections.IComparer.Compare(object A_0, object A_1)
	{
		// Ascending row order; null or non-GridCell arguments throw.
		return ((GridCell)A_0).GetRowIndex() - ((GridCell)A_1).GetRowIndex();
	}
}
