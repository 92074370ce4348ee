/*
 * Orders FillStyle objects by ascending GetOpacity value through the non-generic IComparer
 * interface.
 */
using System.Collections;

internal class ItemOrderComparer2 : IComparer
	{
		public int Compare(object x, object y)
		{
			// An argument that is not a FillStyle makes this cast throw InvalidCastException.
			FillStyle fillStyle = (FillStyle) x;
			FillStyle fillStyle2 = (FillStyle) y;
			if (fillStyle.GetOpacity() > fillStyle2.GetOpacity())
			{
				return 1;
			}
			if (fillStyle.GetOpacity() < fillStyle2.GetOpacity())
			{
				return -1;
			}
			// Equal opacities tie, so the sort decides their order.
			return 0;
		}
	}
