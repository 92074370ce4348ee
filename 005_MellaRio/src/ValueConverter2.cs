/*
 * Converts a boxed double, int or DateTime to a double and returns null for any other value,
 * including null.
 */
using System;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Tables;
using LanvoDex.Widget;
using LanvoDex.Exporting.XPS.Schema;
internal partial class ValueConverter2
{
	internal static object ConvertToDouble(object value, bool flag)
	{
		if (value is double)
		{
			return (double)value;
		}
		if (value is int)
		{
			return (double)(int)value;
		}
		// Dates are converted by DateConverter.avgo, which also receives the flag.
		if (value is System.DateTime)
		{
			return DateConverter.avgo((System.DateTime)value, flag);
		}
		return null;
	}
}
