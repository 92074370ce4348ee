/*
 * Orders RankedItem objects by the low 14 bits of jip().
 */
using System.Collections;

internal class KeyComparer : IComparer {
	int IComparer.Compare(object x, object y) {
		int a = ((RankedItem)x).jip();
		int b = ((RankedItem)y).jip();
		return (a & 0x3fff) - (b & 0x3fff);
	}
}
