/*
 * An indexed series of ISeriesPoint entries that takes doubles one at a time through Add, which
 * returns an ISeriesPoint, or as params arrays through AddValues, InsertValues and SetValues.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal interface INumberSeries
{
	[SpecialName]
	ISeriesPoint get_Item(int index);

	int Count { get; }

	void AddValues(params double[] values);

	ISeriesPoint Add(double value);

	void InsertValues(params double[] values);

	void SetValues(params double[] values);
}
