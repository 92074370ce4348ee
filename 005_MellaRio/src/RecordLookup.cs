/*
 * Static helpers over a locale formatter. They look up a cached result by name, pass field
 * resolution on to the formatter, and convert separators in text between the locale form and the
 * invariant '.' and ',' form. Lookups try the date formatter first and fall back to the time
 * formatter.
 */
using System;

internal class RecordLookup {
    public static CacheResult ReadCachedValue(string name, LocaleFormatter formatter) {
        DateFormatter2 dateFormatter = formatter.GetDateFormatter();
        object value = dateFormatter.Find(name);
        // A hit in the date formatter is returned directly, with no serial-date check.
        if (value != null) {
            return dateFormatter.GetResult();
        }
        DataSource2 source = formatter.GetTimeFormatter();
        value = source.Find(name);
        if (value == null) {
            return null;
        }
        // The time formatter's value must be a DateTime; if its serial date comes out negative,
        // the result is null.
        if (DateConverter.ToSerialDate((DateTime) value, formatter.GetIsFrozen()) < 0.0) {
            return null;
        }
        return source.GetResult();
    }

    /// <summary>
    /// Same lookup as ReadCachedValue, except that the frozen flag for the date conversion comes
    /// from the context.
    /// </summary>
    public static CacheResult ReadCachedEntry(string name, EvaluationContext context) {
        DateFormatter2 dateFormatter = context.GetFormatter().GetDateFormatter();
        object value = dateFormatter.Find(name);
        if (value != null) {
            return dateFormatter.GetResult();
        }
        DataSource2 source = context.GetFormatter().GetTimeFormatter();
        value = source.Find(name);
        if (value == null) {
            return null;
        }
        if (DateConverter.ToSerialDate((DateTime) value, context.GetIsFrozen()) < 0.0) {
            return null;
        }
        return source.GetResult();
    }

    public static FormatResult BuildNamedField(object value, string name, EvaluationContext context) {
        return context.GetFormatter().ResolveValueByName(name, value, false);
    }

    public static FormatResult BuildIndexedField(object value, int index, EvaluationContext context) {
        return context.GetFormatter().ResolveValue(index, value);
    }

    internal static string NormalizeListSeparators(string text, EvaluationContext context) {
        // Invariant symbols already use '.' and ',', so the text is returned as it is.
        if (context.GetFormatter().GetDateSymbols().IsInvariant()) {
            return text;
        }
        char decimalSeparator = context.GetFormatter().GetDateSymbols().GetDecimalSeparator();
        char listSeparator = context.GetFormatter().GetDateSymbols().GetListSeparator();
        char[] sourceArray = text.ToCharArray();
        int index = 0;
        bool changed = false;
        // Each locale separator is replaced and stepped past, with the decimal test first; for
        // decimal ',' and list ';', "1,5;2" becomes "1.5,2". Any other character goes to
        // SkipQuoted, and scanning resumes at the index it returns.
        while (index < sourceArray.Length) {
            if (sourceArray[index] == decimalSeparator) {
                sourceArray[index] = '.';
                changed = true;
                index++;
            } else if (sourceArray[index] == listSeparator) {
                sourceArray[index] = ',';
                changed = true;
                index++;
            } else {
                index = ValueWriterBase.SkipQuoted(sourceArray, index, sourceArray.Length);
            }
        }
        // Unchanged input returns the original string instance.
        if (!changed) {
            return text;
        }
        return new string(sourceArray);
    }

    /// <summary>
    /// True when the symbols are invariant, the case in which both normalize methods return the
    /// text unchanged.
    /// </summary>
    internal static bool IsFlagEnabled(EvaluationContext context) {
        return context.GetFormatter().GetDateSymbols().IsInvariant();
    }

    /// <summary>
    /// Inverse of NormalizeListSeparators: '.' becomes the locale decimal separator and ',' the
    /// locale list separator; invariant symbols leave the text untouched.
    /// </summary>
    internal static string NormalizeDecimalSeparators(string text, EvaluationContext context) {
        if (context.GetFormatter().GetDateSymbols().IsInvariant()) {
            return text;
        }
        char decimalSeparator = context.GetFormatter().GetDateSymbols().GetDecimalSeparator();
        char listSeparator = context.GetFormatter().GetDateSymbols().GetListSeparator();
        char[] sourceArray = text.ToCharArray();
        int index = 0;
        bool changed = false;
        // Because the index moves past each replaced character, a ',' produced from '.' is not
        // mapped again; for decimal ',' and list ';', "1.5,2" becomes "1,5;2".
        while (index < sourceArray.Length) {
            if (sourceArray[index] == '.') {
                sourceArray[index] = decimalSeparator;
                changed = true;
                index++;
            } else if (sourceArray[index] == ',') {
                sourceArray[index] = listSeparator;
                changed = true;
                index++;
            } else {
                index = ValueWriterBase.SkipQuoted(sourceArray, index, sourceArray.Length);
            }
        }
        if (!changed) {
            return text;
        }
        return new string(sourceArray);
    }
}
