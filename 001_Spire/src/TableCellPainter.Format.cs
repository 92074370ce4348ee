// The value formatting of TableCellPainter (a value in its number or date format, the red colour of a negative
// value), moved out of TableCellPainter.cs so that it builds while the cell measuring and drawing there wait for
// other renderer classes.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct TableCellPainter
{
    internal static int CellPadding = 3;

    internal static string FormatValue(object value, string format, bool linkedToSource)
    {
        if (value == null)
            return "";
        if (format == null)
            return value.ToString();

        string result = "";
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        try
        {
            if (ContainsDateToken(format))
            {
                if (typeCode == TypeCode.Int32)
                {
                    DateTime date = SerialToDate((int)value);
                    return DateFormatter.agds((object)date, format, linkedToSource);
                }
                if (typeCode == TypeCode.Double)
                {
                    DateTime date = SerialToDate((double)value);
                    return DateFormatter.agds((object)date, format, linkedToSource);
                }
            }
            result = DateFormatter.agds(value, format, false);
        }
        catch (Exception ex)
        {
            ErrorLogger.aepy(ex);
            result = value.ToString();
        }
        return result;
    }

    internal static Color ParseColorValue(object value, string format, Color defaultColor)
    {
        if (format == null)
            return defaultColor;
        if (format == "")
            return defaultColor;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
            return defaultColor;
        if (format.ToLower().IndexOf(TextLineFormatCollection.b("", 11)) <= 0)
            return defaultColor;
        if (Convert.ToDouble(value) < 0d)
            return Color.Red;
        return defaultColor;
    }

    internal static bool IsNumericText(object value, string format)
    {
        if (format == null)
            return false;
        if (format == "")
            return false;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
            return false;
        if (format.ToLower().IndexOf(TextLineFormatCollection.b("", 15)) <= 0)
            return false;
        return Convert.ToDouble(value) < 0d;
    }

    private static bool ContainsDateToken(string format)
    {
        string[] dateTokens = new string[]
        {
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15),
            TextLineFormatCollection.b("", 15)
        };
        for (int index = 0; index < dateTokens.Length; index++)
        {
            if (format.IndexOf(dateTokens[index]) != -1)
                return true;
            if (format.ToUpper().IndexOf(dateTokens[index]) != -1)
                return true;
        }
        return false;
    }

    private static DateTime SerialToDate(double serial)
    {
        DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0)
            return baseDate;
        if (serial > 2958465.99)
            return new DateTime(9999, 12, 31, 23, 59, 59);
        if (serial < 60)
            serial++;
        return baseDate + TimeSpan.FromDays(serial);
    }


    // The names the other copies of this helper (TextLayoutHelper.cs, TextLayoutHelper.2.cs) and the label files
    // (TextFormatter) give these steps. The cell padding is also their FormatVersion, Padding, LabelPadding, LabelMargin.
    internal static int FormatVersion => CellPadding;
    internal static int Padding => CellPadding;
    internal static int LabelPadding => CellPadding;
    internal static int LabelMargin => CellPadding;
    internal static string cud(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static string Format(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static string FormatText(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static string FormatNumber(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static Color cud(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color ResolveColor(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color ParseColorOrDefault(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color FormatColor(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color GetFormatColor(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color ApplyNumberColor(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static bool UsesRedFormat(object value, string format) => IsNumericText(value, format);
    // TextFormatter2's names for the same two steps (a value's text, a value's colour), told apart by the last argument.
    internal static string ApplyFormat(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static Color ApplyFormat(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color Format(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static string Resolve(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static Color Resolve(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static string bavo(object value, string format, bool linkedToSource) => FormatValue(value, format, linkedToSource);
    internal static Color bavo(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
    internal static Color GetValueColor(object value, string format, Color defaultColor) => ParseColorValue(value, format, defaultColor);
}
