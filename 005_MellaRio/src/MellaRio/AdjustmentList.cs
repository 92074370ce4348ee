/*
 * Gives an untyped ArrayList typed accessors for Adjustment items by index.
 */
using System.Collections;

namespace MellaRio
{
	internal class AdjustmentList : ArrayList
	{
		public Adjustment GetAdjustment(int index)
		{
			// Returns null, not an exception, when the stored item isn't an Adjustment.
			return base[index] as Adjustment;
		}

		public void SetAdjustment(int index, Adjustment value)
		{
			base[index] = value;
		}
	}
}
