using System.Drawing;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// A cell range as a BIFF record stores it: first row, last row, first column, last column
	/// (16 bits each, in that order).
	/// </summary>
	internal struct TAddr
	{
		public int FirstRow;
		public int FirstCol;
		public int LastRow;
		public int LastCol;

		public TAddr(int firstRow, int firstCol, int lastRow, int lastCol)
		{
			FirstRow = firstRow;
			FirstCol = firstCol;
			LastRow = lastRow;
			LastCol = lastCol;
		}

		/// <summary>The range with columns on x and rows on y.</summary>
		public Rectangle GetRectangle()
		{
			return Rectangle.FromLTRB(FirstCol, FirstRow, LastCol, LastRow);
		}
	}
}
