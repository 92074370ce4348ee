using System.Collections;

internal class ItemOrderComparer2 : IComparer
	{
		/// <summary>
		/// Sorts by ascending opacity; non-FillStyle arguments make the cast throw.
		/// </summary>
		public int Compare(object A_0, object A_1)
		{
			FillStyle fillStyle = (FillStyle) A_0;
			FillStyle fillStyle2 = (FillStyle) A_1;
			if (fillStyle.GetOpacity() > fillStyle2.GetOpacity())
			{
				return 1;
			}
			if (fillStyle.GetOpacity() < fillStyle2.GetOpacity())
			{
				return -1;
			}
			// Equal opacities compare as ties, so their sorted order is unspecified.
			return 0;
		}
	}
