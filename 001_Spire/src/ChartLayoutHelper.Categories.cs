// Pieces of ChartLayoutHelper moved out of ChartLayoutHelper.19.cs (BuildNestedList) and ChartLayoutHelper.16.cs
// (ConvertToInt32), whose other steps do not build yet: the category layouts call these two alone.
using System;
using System.Collections;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Converts each item's value to an int, in the same order as the input list; an empty input
    /// gives an empty list. Every item must be a ChartDataPoint2 or the cast throws.
    /// </summary>
    internal static ArrayList BuildNestedList(IList lists, Boolean reverse)
    {
        ArrayList one = new ArrayList();
        for (int i = 0; i < lists.Count; i++)
        {
            int cValue = ConvertToInt32(((ChartDataPoint2)lists[i]).GetValue(), reverse);
            one.Add(cValue);
        }
        return one;
    }

	[ToggleAttribute(true)]
	internal static int ConvertToInt32(object value, bool date1904)
	{
		int invalid = -10000;
		if (value == null)
		{
			return invalid;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
		case TypeCode.Int32:
		case TypeCode.Double:
			return Convert.ToInt32(value);
		case TypeCode.DateTime:
		{
			DateTime date = Convert.ToDateTime(value);
			return ChartLabelLayout3.ConvertDateToSerial(date, date1904);
		}
		case TypeCode.String:
		{
			string text = value.ToString();
			if (text == "")
			{
				return invalid;
			}
			int result;
			try
			{
				result = int.Parse(text);
			}
			catch (Exception exception)
			{
				ErrorLogger.aepy(exception);
				result = invalid;
			}
			return result;
		}
		default:
		{
			int result;
			try
			{
				result = Convert.ToInt16(value);
			}
			catch (Exception exception)
			{
				ErrorLogger.aepy(exception);
				result = invalid;
			}
			return result;
		}
		}
	}
}
