/*
 * Orders GridCell objects by their ᜂ field and then by ᜁ, both ascending, with a null first
 * argument sorting before anything.
 */
using System.Collections;
using System.Collections.Generic;

internal class RowColumnComparer : System.Collections.IComparer
{
	int System.Collections.IComparer.Compare(object A_0, object A_1)
	{
		// Because A_0 is tested first, two null arguments still return -1 rather than 0.
		if (A_0 == null)
		{
			return -1;
		}
		if (A_1 == null)
		{
			return 1;
		}
		if (object.ReferenceEquals(A_0, A_1))
		{
			return 0;
		}
		var a = (GridCell)A_0;
		var b = (GridCell)A_1;

		if (a.ᜂ < b.ᜂ) return -1;
		if (a.ᜂ != b.ᜂ) return 1;
		if (a.ᜁ > b.ᜁ) return 1;
		if (a.ᜁ < b.ᜁ) return -1;

		return 0;
	}
}
