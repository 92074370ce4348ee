/*
 * Looks up cached values by key, first in the visitor's cache store and then in its fallback
 * provider, where a fallback hit counts only if its date is not earlier than a reference date. It
 * also builds formula parameters through the visitor and converts formula text between the
 * locale's separators and '.' and ','. Each helper reaches the visitor either directly or through
 * a CounterSource, whose reference date and separators drive the results.
 */
using System;
partial class CacheLookup
{
    /// <summary>
    /// A store hit returns the store's GetLastFound rather than the object Find gave. A fallback
    /// hit must be a DateTime, or the cast throws InvalidCastException, and it is rejected when
    /// CompareDates ranks it before the visitor's reference date.
    /// </summary>
    public static CachedValue FindCachedValue(string key, FormatVisitor visitor)
    {
        CacheStore store=visitor.GetCacheStore();
        object found=store.Find(key);
        if (found!=null)
        {
            return store.GetLastFound();
        }
        FallbackProvider provider=visitor.GetFallbackProvider();
        found=provider.Find(key);
        if (found==null)
        {
            return null;
        }
        if (AddressParser.CompareDates((DateTime)found, visitor.GetReferenceDate())<0.0)
        {
            return null;
        }
        return provider.GetLastFound();
    }

    /// <summary>
    /// This is the same two-step lookup as FindCachedValue, but the visitor comes from the source
    /// and the reference date is the source's own rather than the visitor's.
    /// </summary>
    public static CachedValue FindCachedValueFromContext(string key, CounterSource source)
    {
        CacheStore store=source.GetVisitor().GetCacheStore();
        object found=store.Find(key);
        if (found!=null)
        {
            return store.GetLastFound();
        }
        FallbackProvider provider=source.GetVisitor().GetFallbackProvider();
        found=provider.Find(key);
        if (found==null)
        {
            return null;
        }
        if (AddressParser.CompareDates((DateTime)found, source.GetReferenceDate())<0.0)
        {
            return null;
        }
        return provider.GetLastFound();
    }

    public static FormatResult CreateStringParameter(object value, string name, CounterSource source)
    {
        return source.GetVisitor().CreateResult(name, value, false);
    }

    public static FormatResult CreateIntParameter(object value, int index, CounterSource source)
    {
        return source.GetVisitor().CreateResult(index, value);
    }

    /// <summary>
    /// Scans a copy of the formula. A locale decimal separator becomes '.', and a locale list
    /// separator becomes ','. Any other character goes to SkipToken, and the loop resumes at the
    /// index it returns, so text it skips keeps its characters. The decimal check comes first, so
    /// if both separators were the same character it maps to '.'.
    /// </summary>
    internal static string NormalizeDecimalSeparators(string formula, CounterSource source)
    {
        if (source.GetVisitor().GetSeparators().IsInvariant())
        {
            return formula;
        }
        char decimalSeparator=source.GetVisitor().GetSeparators().GetDecimalSeparator();
        char listSeparator=source.GetVisitor().GetSeparators().GetListSeparator();
        char[] chars=formula.ToCharArray();
        int index=0;
        bool changed=false;
        while (index<chars.Length)
        {
            if (chars[index]==decimalSeparator)
            {
                chars[index]='.';
                changed=true;
                index++;
            }
            else if (chars[index]==listSeparator)
            {
                chars[index]=',';
                changed=true;
                index++;
            }
            else
            {
                index=TokenParserBase.SkipToken(chars, index, chars.Length);
            }
        }
        // Returns the original instance when nothing was replaced, so no new string is built.
        if (!changed)
        {
            return formula;
        }
        return new string(chars);
    }

    /// <summary>
    /// Returns the same flag that makes both normalizers leave formulas unchanged.
    /// </summary>
    internal static bool UsesCommaDecimal(CounterSource source)
    {
        return source.GetVisitor().GetSeparators().IsInvariant();
    }

    /// <summary>
    /// This is the reverse direction: '.' becomes the locale decimal separator and ',' becomes the
    /// locale list separator.
    /// </summary>
    internal static string NormalizeListSeparators(string formula, CounterSource source)
    {
        if (source.GetVisitor().GetSeparators().IsInvariant())
        {
            return formula;
        }
        char decimalSeparator=source.GetVisitor().GetSeparators().GetDecimalSeparator();
        char listSeparator=source.GetVisitor().GetSeparators().GetListSeparator();
        char[] chars=formula.ToCharArray();
        int index=0;
        bool changed=false;
        while (index<chars.Length)
        {
            // The literal '.' is checked before ',', and each hit is replaced only in the copy.
            if (chars[index]=='.')
            {
                chars[index]=decimalSeparator;
                changed=true;
                index++;
            }
            else if (chars[index]==',')
            {
                chars[index]=listSeparator;
                changed=true;
                index++;
            }
            else
            {
                index=TokenParserBase.SkipToken(chars, index, chars.Length);
            }
        }
        if (!changed)
        {
            return formula;
        }
        return new string(chars);
    }
}
