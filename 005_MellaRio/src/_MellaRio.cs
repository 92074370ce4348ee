using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

/// <summary>
/// Static conversion helpers that use points (72 per inch) as the common unit: lengths in other
/// units are turned into points first and then into the target unit.
/// </summary>
internal class UnitConverter
{
    /// <summary>
    /// Returned by DetectDpi when it cannot read a resolution from the graphics system.
    /// </summary>
    private static float defaultDpi = 96f;

    /// <summary>
    /// Zero means the resolution has not been detected yet; Dpi fills it in on first use.
    /// </summary>
    private static float cachedDpi = 0f;

    private static object dpiLock = new object();

    internal static int DpiAsInt()
    {
        return (int)Dpi();
    }

    /// <summary>
    /// Checks the cache twice, before and inside the lock, so threads skip the lock once a value is
    /// cached and only one thread runs DetectDpi.
    /// </summary>
    internal static float Dpi()
    {
        if (cachedDpi == 0f)
        {
            lock (dpiLock)
            {
                if (cachedDpi == 0f)
                {
                    cachedDpi = DetectDpi();
                }
            }
        }

        return cachedDpi;
    }

    /// <summary>
    /// Reads the horizontal resolution of a Graphics made from a 1x1 bitmap; any exception falls
    /// back to 96.
    /// </summary>
    private static float DetectDpi()
    {
        try
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    return graphics.DpiX;
                }
            }
        }
        catch
        {
            return defaultDpi;
        }
    }

    /// <summary>
    /// A value with no two-letter suffix, or one of two characters or fewer, counts as pixels; an
    /// unrecognised suffix leaves the number as points. For example, "96px" to "in" at dpi 96 gives
    /// 96*72/96 = 72 pt, then 72/72 = 1.
    /// </summary>
    internal static double ConvertLength(string value, string targetUnit, int dpi)
    {
        string unit = "px";
        if (value.Length > 2)
        {
            string suffix = value.Substring(value.Length - 2);
            char first = suffix[0];
            char second = suffix[1];
            // The last two characters are treated as a unit only when neither of them is a
            // digit.
            if ((first < '0' || first > '9') && (second < '0' || second > '9'))
            {
                unit = suffix;
                value = value.Substring(0, value.Length - 2);
            }
        }

        double result = TextUtil.ParseDouble(value);
        if ("px".Equals(unit))
        {
            result = result * 72.0 / (double)dpi;
        }
        else if (!"pt".Equals(unit))
        {
            if ("in".Equals(unit))
            {
                result *= 72.0;
            }
            else if ("mm".Equals(unit))
            {
                result = result / 10.0 / 2.54 * 72.0;
            }
            else if ("cm".Equals(unit))
            {
                result = result / 2.54 * 72.0;
            }
        }

        // A target of "pt" or any unrecognised unit returns the value in points unchanged.
        if ("px".Equals(targetUnit))
        {
            result = result * (double)dpi / 72.0;
        }
        else if ("in".Equals(targetUnit))
        {
            result /= 72.0;
        }
        else if ("mm".Equals(targetUnit))
        {
            result = result / 72.0 * 2.54 * 10.0;
        }
        else if ("cm".Equals(targetUnit))
        {
            result = result / 72.0 * 2.54;
        }

        return result;
    }

    /// <summary>
    /// Treats the input as thousandths of a centimetre, so 2540 becomes 2.54 cm, which is 72
    /// points.
    /// </summary>
    internal static double MilliunitsToPoints(int value)
    {
        return (double)value * 0.001 / 2.54 * 72.0;
    }

    /// <summary>
    /// The cast truncates toward zero, so 1 pt gives 35.27..., which becomes 35.
    /// </summary>
    internal static int PointsToMilliunits(double value)
    {
        return (int)(value / 72.0 * 2.54 * 1000.0);
    }

    /// <summary>
    /// Snaps a point value down to the nearest thousandth-of-a-centimetre step, for example 1 pt to
    /// 35 units, about 0.992 pt.
    /// </summary>
    internal static double RoundTripPoints(double value)
    {
        return MilliunitsToPoints(PointsToMilliunits(value));
    }

    /// <summary>
    /// Integer division drops the remainder: 100 pt gives 3527 milliunits, which gives 3.
    /// </summary>
    internal static int PointsToWholeUnits(double value)
    {
        return PointsToMilliunits(value) / 1000;
    }

    internal static double PixelsToDocUnits(int value)
    {
        return (double)value / UnitConversion.PixelsPerDocUnit;
    }

    /// <summary>
    /// Adding 0.5 before the cast rounds half up for non-negative values; negative values are
    /// truncated toward zero instead.
    /// </summary>
    internal static int DocUnitsToPixels(double value)
    {
        return (int)(value * UnitConversion.PixelsPerDocUnit + 0.5);
    }

    internal static double PixelsToPoints(double value, int dpi)
    {
        return value / (double)dpi * 72.0;
    }

    internal static double TwipsToInches(int value)
    {
        return (double)value / (double)UnitConversion.TwipsPerInch;
    }

    internal static int InchesToTwips(double value)
    {
        return (int)(value * (double)UnitConversion.TwipsPerInch + 0.5);
    }

    /// <summary>
    /// Same rounding as DocUnitsToPixels: 1.236 becomes 124.1, which becomes 124.
    /// </summary>
    internal static int DoubleToHundredths(double value)
    {
        return (int)(value * 100.0 + 0.5);
    }

    internal static double HundredthsToDouble(int value)
    {
        return (double)value / 100.0;
    }

    internal static int DoubleToHundredThousandths(double value)
    {
        return (int)(value * 1E+05 + 0.5);
    }

    internal static double HundredThousandthsToDouble(double value)
    {
        return value / 1E+05;
    }

    internal static int DoubleToThousandths(double value)
    {
        return (int)(value * 1000.0 + 0.5);
    }

    internal static double ThousandthsToDouble(double value)
    {
        return value / 1000.0;
    }
}

/// <summary>
/// Reads "c" child elements into chains of XmlNodeEntry and appends them to the workbook's
/// pendingFormulas.
/// </summary>
internal class GroupXmlLoader
{
    private ContextWrapper context;

    private Workbook2 workbook;

    public GroupXmlLoader(ContextWrapper contextWrapper)
    {
        context = contextWrapper;
        workbook = contextWrapper.workbook;
    }

    /// <summary>
    /// Each child element becomes an entry that starts with the index and shared flag carried over
    /// from earlier elements, so attributes on one element affect every later one. An "l" of "1"
    /// starts a new chain: the list collected so far is stored under key dictionary.Count, and a
    /// fresh list begins.
    /// </summary>
    public void ReadGroups(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.MoveToContent();
        int index = 0;
        bool shared = false;
        Dictionary<int, List<XmlNodeEntry>> dictionary = context.workbook.pendingFormulas;
        List<XmlNodeEntry> list = new List<XmlNodeEntry>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
            // Non-element nodes are skipped, and the end tag of the parent ends the loop.
            if (reader.NodeType != XmlNodeType.Element)
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }

                reader.Skip();
                continue;
            }

            XmlNodeEntry entry = new XmlNodeEntry(index, shared);
            if (reader.LocalName == "c")
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.LocalName == "r")
                        {
                            entry.SetReference(reader.Value);
                        }
                        else if (reader.LocalName == "i")
                        {
                            index = TextUtil.ParseInt(reader.Value);
                            entry.SetIndex(index);
                        }
                        else if (reader.LocalName == "l")
                        {
                            if ("1".Equals(reader.Value))
                            {
                                entry.SetIsNewChain(true);
                                shared = false;
                            }
                        }
                        else if (reader.LocalName == "s" && "1".Equals(reader.Value))
                        {
                            shared = true;
                            entry.SetIsShared(true);
                        }
                    }

                    // Returns the reader from the last attribute to the element node before the
                    // loop reads on.
                    reader.MoveToElement();
                }
            }
            else
            {
                // Elements other than "c" are skipped, but an entry holding the carried-over state
                // is still added for them.
                reader.Skip();
            }

            if (entry.GetIsNewChain() && list.Count != 0)
            {
                dictionary.Add(dictionary.Count, list);
                list = new List<XmlNodeEntry>();
            }

            list.Add(entry);
        }

        // The final list is always stored, even when it is empty.
        dictionary.Add(dictionary.Count, list);
    }
}

/// <summary>
/// Pairs an owner object with an untyped list of items, which starts empty.
/// </summary>
internal class PendingItemHolder
{
    internal OwnerObject owner;

    internal ArrayList items;

    internal PendingItemHolder(OwnerObject ownerObject)
    {
        owner = ownerObject;
        items = new ArrayList();
    }
}
