// ListHelper: the category values of a date axis as spreadsheet date serials. Written from its callers: the bar and
// label layouts turn a chart's category entries (ChartDataPoint2, or plain values) into whole date serials, one a
// category (usd, vdo, ToCategoryList and ToCategoryValues are the names they give that step), and a single category
// value into its serial, to compare it with the axis' serials. A date counts from the 1900 or the 1904 base.
using System;
using System.Collections;
using System.Globalization;

internal static class ListHelper
{
    internal static ArrayList usd(IList categories, bool date1904)
    {
        ArrayList serials = new ArrayList();
        if (categories == null)
        {
            return serials;
        }
        for (int index = 0; index < categories.Count; index++)
        {
            object entry = categories[index];
            ChartDataPoint2 point = entry as ChartDataPoint2;
            serials.Add(usd(point != null ? point.GetValue() : entry, date1904));
        }
        return serials;
    }

    internal static int usd(object value, bool date1904)
    {
        if (value == null)
        {
            return 0;
        }
        if (value is DateTime)
        {
            return (int)MathUtil.avmp((DateTime)value, date1904);
        }
        if (value is string)
        {
            double number;
            if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return (int)number;
            }
            DateTime date;
            if (DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return (int)MathUtil.avmp(date, date1904);
            }
            return 0;
        }
        return (int)Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    internal static ArrayList vdo(IList categories, bool date1904) => usd(categories, date1904);
    internal static int vdo(object value, bool date1904) => usd(value, date1904);
    internal static ArrayList ToCategoryList(IList categories, bool date1904) => usd(categories, date1904);
    internal static ArrayList ToCategoryValues(IList categories, bool date1904) => usd(categories, date1904);
}
