/*
 * Orders two Marker objects ascending by ᜉ(), then by mxk() when those tie; any argument that is
 * not a Marker makes the cast throw.
 */
using System.Collections;

internal class MarkerComparer : IComparer
{
	public int Compare(object x, object y)
	{
		Marker obj = (Marker)x;
		Marker obj2 = (Marker)y;
		if (obj.ᜉ() > obj2.ᜉ())
		{
			return 1;
		}
		if (obj.ᜉ() == obj2.ᜉ())
		{
			if (obj.mxk() < obj2.mxk())
			{
				return -1;
			}
			if (obj.mxk() > obj2.mxk())
			{
				return 1;
			}
			return 0;
		}
		return -1;
	}
}
