/*
 * Orders FormatEntry objects ascending by the integer XmlHelper.alqn derives from each one's aaiv;
 * other argument types fail the cast.
 */
using System.Collections;
internal partial class SortKeyComparer : IComparer {
	int IComparer.Compare(object left, object right) {
		FormatEntry first = (FormatEntry)left;
		FormatEntry second = (FormatEntry)right;
		int num = XmlHelper.alqn(first.aaiv);
		int num2 = XmlHelper.alqn(second.aaiv);
		if (num > num2) {
			return 1;
		}
		if (num2 <= num) {
			return 0;
		}
		return -1;
	}
}
