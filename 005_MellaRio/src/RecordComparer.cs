/*
 * Orders Series2 objects ascending by __naea92132c4cbeb263e6ac2bf(), breaking ties with agxc(),
 * through the non-generic IComparer interface.
 */
using System.Collections;

partial class RecordComparer : IComparer
{

	public int Compare(object A_0, object A_1)
	{
		Series2 first;
		Series2 second;
		
		// Arguments that are not Series2 throw InvalidCastException here.
		first = (Series2) A_0;
		second = (Series2) A_1;
		if (first.__naea92132c4cbeb263e6ac2bf() > second.__naea92132c4cbeb263e6ac2bf())
			return 1;
		if (first.__naea92132c4cbeb263e6ac2bf() < second.__naea92132c4cbeb263e6ac2bf())
			return -1;
		if (first.agxc() > second.agxc())
			return 1;
		if (first.agxc() < second.agxc())
			return -1;
		return 0;
	}
}
