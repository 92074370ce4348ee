/*
 * A RangeBase whose ResetRowColumn assigns column to iol and ioj and row to iok and ioi.
 */
using MellaRio.Core;

	internal class MovableRange : RangeBase, IMigrantRange
	{
		public MovableRange(ApplicationHost application, object parent) : base(application, parent)
		{
		}

		public void ResetRowColumn(int row, int column)
		{
			iol = column;
			ioj = iol;
			iok = row;
			ioi = iok;
		}
	}
