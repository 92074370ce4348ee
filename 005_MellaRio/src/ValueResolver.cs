/*
 * Resolves a file name to a lookup result from two sources held by a settings object, and converts
 * separator characters in strings between the configured ones and '.' and ','. The lookup first
 * asks the nyr() query, and only if that returns null does it try the nys() cursor, whose DateTime
 * result must pass a DateConverter check. The ExpressionParser overloads reach the same settings
 * through yvm().
 */
using System;

internal class ValueResolver
{
    /// <summary>
    /// A non-null acmc result returns acmd() at once. A null cursor value or a negative atxy result
    /// gives null. The cursor value is cast to DateTime, so any other non-null type throws
    /// InvalidCastException.
    /// </summary>
    public static LookupResult FindEntry(string fileName, FormatSettings settings)
    {
        Query query;
        object knowProp;
        query = settings.nyr();
        knowProp = query.acmc(fileName);
        if (knowProp != null)
        {
            return query.acmd();
        }
        Cursor2 cursor;
        cursor = settings.nys();
        knowProp = cursor.__n5feceb66ffc86f38d952786c(fileName);
        if (knowProp == null)
        {
            return null;
        }
        if (DateConverter.atxy((DateTime)knowProp, settings.nym()) < 0.0)
        {
            return null;
        }
        return cursor.anlc();
    }

    /// <summary>
    /// Same steps as FindEntry, taking the settings from parser.yvm() and passing parser.yuf() to
    /// atxy.
    /// </summary>
    public static LookupResult FindEntryInContext(string fileName, ExpressionParser parser)
    {
        Query query;
        object knowProp;
        query = parser.yvm().nyr();
        knowProp = query.acmc(fileName);
        if (knowProp != null)
        {
            return query.acmd();
        }
        Cursor2 cursor;
        cursor = parser.yvm().nys();
        knowProp = cursor.__n5feceb66ffc86f38d952786c(fileName);
        if (knowProp == null)
        {
            return null;
        }
        if (DateConverter.atxy((DateTime)knowProp, parser.yuf()) < 0.0)
        {
            return null;
        }
        return cursor.anlc();
    }

    /// <summary>
    /// Both overloads forward to nyj on the parser's settings, this one by name with false, the
    /// other by id.
    /// </summary>
    public static ConversionResult SetParameter(object value, string name, ExpressionParser parser)
    {
        return parser.yvm().nyj(name, value, false);
    }

    public static ConversionResult SetParameter(object value, int id, ExpressionParser parser)
    {
        return parser.yvm().nyj(id, value);
    }

    /// <summary>
    /// When ajhd() is true the string is returned as is. Otherwise each decimal separator becomes
    /// '.' and each list separator ','. The decimal test runs first, so if both are the same
    /// character it becomes '.'.
    /// </summary>
    internal static string NormalizeDecimalSeparators(string str, ExpressionParser parser)
    {
        if (parser.yvm().nyp().ajhd())
        {
            return str;
        }
        char decimalSeparator;
        char listSeparator;
        decimalSeparator = parser.yvm().nyp().ajgt();
        listSeparator = parser.yvm().nyp().ajgu();
        char[] array;
        array = str.ToCharArray();
        bool changed = false;
        int i = 0;
        while (i < array.Length)
        {
            char c;
            c = array[i];
            if (c == decimalSeparator)
            {
                array[i] = '.';
                changed = true;
                i++;
            }
            else if (c == listSeparator)
            {
                array[i] = ',';
                changed = true;
                i++;
            }
            else
            {
                // gdr supplies the next index to examine; the loop ends only if it keeps returning
                // an index greater than i.
                i = ValueFormatter.gdr(array, i, array.Length);
            }
        }
        // With no replacement the same string instance is returned.
        if (!changed)
        {
            return str;
        }
        return new string(array);
    }

    /// <summary>
    /// Reports the flag under which both normalize methods return their input unchanged.
    /// </summary>
    internal static bool UsesCustomSeparators(ExpressionParser parser)
    {
        return parser.yvm().nyp().ajhd();
    }

    /// <summary>
    /// Maps '.' to the decimal separator and ',' to the list separator. The index moves past each
    /// replaced character, so a ',' produced from '.' is not mapped again.
    /// </summary>
    internal static string NormalizeListSeparators(string str, ExpressionParser parser)
    {
        if (parser.yvm().nyp().ajhd())
        {
            return str;
        }
        char decimalSeparator;
        char listSeparator;
        decimalSeparator = parser.yvm().nyp().ajgt();
        listSeparator = parser.yvm().nyp().ajgu();
        char[] array;
        array = str.ToCharArray();
        bool changed = false;
        int i = 0;
        while (i < array.Length)
        {
            char c;
            c = array[i];
            // This is the reverse mapping, reading ',' as the list separator
            // to replace.
            if (c == '.')
            {
                array[i] = decimalSeparator;
                changed = true;
                i++;
            }
            else if (c == ',')
            {
                array[i] = listSeparator;
                changed = true;
                i++;
            }
            else
            {
                i = ValueFormatter.gdr(array, i, array.Length);
            }
        }
        if (!changed)
        {
            return str;
        }
        return new string(array);
    }
}
