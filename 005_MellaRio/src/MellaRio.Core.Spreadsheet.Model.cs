/*
 * Converts a cell value to a stored number: dates become serial dates, ints and doubles become
 * doubles, and anything else becomes null.
 */
using System;

internal partial class ValueConverter
{
	internal static object ConvertValue(object value, bool use1904)
	{
		if (value is DateTime)
		{
			return CellReferenceParser2.ToSerialDate((DateTime)value, use1904);
		}
		if (value is int)
		{
			return (double)(int)value;
		}
		if (value is double)
		{
			return (double)value;
		}
		return null;
	}
}
