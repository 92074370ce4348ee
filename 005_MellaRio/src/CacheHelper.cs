/*
 * Static helpers over a formatting context: two cache lookups, two thin wrappers that build format
 * results by name or by index, and a pair of separator translators. Each lookup tries an accessor
 * first and, on a miss, falls back to a slot whose stored date must pass a check before its result
 * is used. The context variants reach the same objects through context.zrk(), mirroring the
 * settings path step for step. The translators map the locale's decimal and list separators to '.'
 * and ',' and back, and do nothing while the akkh() flag is set.
 */
using System;

internal partial class CacheHelper
{
    /// <summary>
    /// Returns accessor.admv() when the accessor has a value for the key; otherwise the slot must
    /// hold a value and pass the date check before slot.aoqx() is returned, and any failure yields
    /// null.
    /// </summary>
    public static LookupResult ResolveCached(string key, FormatSettings settings)
    {
        CacheSlot slot = null;
            CacheAccessor accessor = settings.ohx();
            object value = accessor.admu(key);
            if (value != null)
                return accessor.admv();

            slot = settings.ohy();
            value = slot.__n5feceb66ffc86f38d952786c(key);
            if (value == null)
            {
                return null;
            }
            // The slot value is cast to DateTime and compared against settings.ohs(); a negative
            // avft result rejects the entry.
            if (DateConverter.avft((System.DateTime)value, settings.ohs()) < 0d)
            {
                return null;
            }
            return slot.aoqx();

    }

    /// <summary>
    /// Same two-stage lookup as ResolveCached, with context.zrk() in place of settings and
    /// context.zqe() as the comparison date.
    /// </summary>
    public static LookupResult ResolveCachedWithContext(string key, CalendarContext context)
    {
        CacheSlot slot = null;
            CacheAccessor accessor = context.zrk().ohx();
            object value = accessor.admu(key);
            if (value != null)
            {
                return accessor.admv();
            }

            slot = context.zrk().ohy();
            value = slot.__n5feceb66ffc86f38d952786c(key);
            if (value == null)
            {
                return null;
            }
            if (DateConverter.avft((System.DateTime)value, context.zqe()) < 0d)
            {
                return null;
            }
            return slot.aoqx();

    }

    public static FormatResult BuildStringParameter(object value, string name, CalendarContext context)
    {
        return context.zrk().ohp(name, value, false);
    }

    public static FormatResult BuildIntParameter(object value, int index, CalendarContext context)
    {
        return context.zrk().ohp(index, value);
    }

    internal static string EncodeForLookup(string text, CalendarContext context)
    {
        // A decimal-separator match is tested before a list-separator match, so if both separators
        // are the same character it always becomes '.'.
        if (!context.zrk().ohv().akkh())
        {
            char decimalSeparator = context.zrk().ohv().akjv();
            char listSeparator = context.zrk().ohv().akjx();
            char[] chars = text.ToCharArray();
            int index = 0;
            bool changed = false;
            while (index < chars.Length)
            {
                if (chars[index] == decimalSeparator)
                {
                    chars[index] = '.';
                    changed = true;
                    index++;
                }
                else if (chars[index] == listSeparator)
                {
                    chars[index] = ',';
                    changed = true;
                    index++;
                }
                else
                {
                    // Characters matching neither separator go to CharScanner.gfl, which supplies
                    // the next index to examine.
                    index = CharScanner.gfl(chars, index, chars.Length);
                }
            }
            if (!changed)
            {
                // Returning the input instance avoids allocating a new string when nothing was
                // replaced.
                return text;
            }
            return new string(chars);
        }
        return text;
    }

    internal static bool IsEnabled(CalendarContext context)
    {
        return context.zrk().ohv().akkh();
    }

    /// <summary>
    /// Inverse direction of EncodeForLookup, turning '.' and ',' back into the locale's decimal and
    /// list separators.
    /// </summary>
    internal static string EncodeForPath(string text, CalendarContext context)
    {
        if (!context.zrk().ohv().akkh())
        {
            char decimalSeparator = context.zrk().ohv().akjv();
            char listSeparator = context.zrk().ohv().akjx();
            char[] chars = text.ToCharArray();
            int index = 0;
            bool changed = false;
            while (index < chars.Length)
            {
                // Stepping past each replaced character keeps it from being matched again, so with
                // a decimal separator of ',' a translated '.' is not later turned into the list
                // separator.
                if (chars[index] == '.')
                {
                    chars[index] = decimalSeparator;
                    changed = true;
                    index++;
                }
                else if (chars[index] == ',')
                {
                    chars[index] = listSeparator;
                    changed = true;
                    index++;
                }
                else
                    index = CharScanner.gfl(chars, index, chars.Length);
            }
            if (!changed)
            {
                return text;
            }
            return new string(chars);
        }
        return text;
    }
}
