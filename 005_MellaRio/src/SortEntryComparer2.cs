/*
 * Orders ChartSeries2 items by method_6 ascending, then by GetGroupIndex ascending; arguments of
 * any other type make the casts throw InvalidCastException.
 */
using System.Collections;

internal class SortEntryComparer2 : IComparer
{
 int IComparer.Compare(object x, object y)
 {
	ChartSeries2 obj = (ChartSeries2)x;
	ChartSeries2 obj2 = (ChartSeries2)y;
	if (obj.method_6() > obj2.method_6())
	{
	 return 1;
	}
	if (obj.method_6() == obj2.method_6())
	{
	 if (obj.GetGroupIndex() < obj2.GetGroupIndex())
	 {
	  return -1;
	 }
	 if (obj.GetGroupIndex() > obj2.GetGroupIndex())
	 {
	  return 1;
	 }
	 return 0;
	}
	return -1;
 }
}
