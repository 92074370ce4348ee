using System;
using System.Linq;
using System.Web;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.License;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Checks whether the text, without its sheet part, is a valid cell or cell range.
    /// </summary>
    /// <param name="range">Text to check.</param>
    /// <returns>True if every cell consists of letters followed by digits.</returns>
    private bool IsValidCellRange(string range)
    {
        ReplaceSheetNames(ref range);
        string token = this.ExtractFirstToken(range);
        if (!string.IsNullOrEmpty(token))
        {
            range = range.Replace(token, "");
        }
        bool hasLetter = false;
        bool hasDigit = false;
        if (range.IndexOf(':') != range.LastIndexOf(':'))
        {
            return false;
        }
        char[] chars = range.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            char current = chars[i];
            if (char.IsLetter(current))
            {
                if (hasDigit)
                {
                    return false;
                }
                hasLetter = true;
            }
            if (char.IsDigit(current))
            {
                if (!hasLetter)
                {
                    return false;
                }
                hasDigit = true;
            }
            if (current == ':')
            {
                hasLetter = false;
                hasDigit = false;
            }
        }
        return hasLetter && hasDigit;
    }

    /// <summary>
    /// Tries to parse a date that is not earlier than the start date.
    /// </summary>
    /// <param name="value">Value to parse.</param>
    /// <param name="date">Parsed date.</param>
    /// <returns>True if the value is a date not earlier than the start date.</returns>
    private bool TryParseDate(object value, out DateTime date)
    {
        date = EpochDate;
        if (!DateTime.TryParse(value.ToString(), out date))
        {
            return false;
        }
        return date >= EpochDate;
    }

    /// <summary>
    /// <para>Performance-optimized analog of Math.Abs(X-Y) === 0</para>
    /// as we use doubles everywhere, we should implement approximate check
    /// with some epsilon
    /// </summary>
    /// <param name="first">First value.</param>
    /// <param name="second">Second value.</param>
    /// <returns>True if the values differ by less than the tolerance.</returns>
    private bool AreApproximatelyEqual(double first, double second)
    {
        return (Math.Abs(first - second) < comparisonTolerance);
    }

    /// <summary>
    /// Determines whether specified string is a region reference qualified with a sheet name.
    /// </summary>
    /// <param name="reference">The string to check.</param>
    /// <returns>
    /// 	<c>true</c> if the specified string is a sheet-qualified region reference; otherwise, <c>false</c>.
    /// </returns>
    private bool IsSheetQualifiedReference(string reference)
    {
        string prefixMarker = " ";
        bool result = false;
        int colonIndex = reference.IndexOf(':');
        if (colonIndex <= 1 || colonIndex >= reference.Length - 2)
        {
            return result;
        }
        int position = colonIndex - 1;
        if (!char.IsDigit(reference[position]))
        {
            return result;
        }
        bool isQualified = false;
        position--;
        while (position > 0 && char.IsDigit(reference[position]))
        {
            position--;
        }
        if (char.IsLetter(reference[position]))
        {
            position--;
            while (position >= 0 && char.IsLetter(reference[position]))
            {
                position--;
            }
            if (position > -1 && reference[position] == prefixMarker[0])
            {
                position--;
            }
            if (position >= 0)
            {
                if (reference[position] == '!')
                {
                    if (position-- > 1 && reference[position] == quoteChar)
                    {
                        isQualified = reference.Substring(0, position - 1).LastIndexOf(quoteChar) == 0;
                    }
                    else if (position > 0 && char.IsDigit(reference[position]))
                    {
                        isQualified = reference.Substring(0, position).LastIndexOf('!') == 0;
                    }
                }
            }
            else
            {
                isQualified = true;
            }
        }
        if (!isQualified)
        {
            return result;
        }
        position = colonIndex + 1;
        if (position < reference.Length - 6 && reference[position] == quoteChar)
        {
            position = reference.IndexOf('!', position + 1);
            if (position < reference.Length - 2)
            {
                position++;
            }
        }
        if (position < reference.Length - 2 && reference[position] == prefixMarker[0])
        {
            position++;
        }
        if (!char.IsLetter(reference[position]))
        {
            return result;
        }
        position++;
        while (position < reference.Length - 1 && char.IsLetter(reference[position]))
        {
            position++;
        }
        if (!char.IsDigit(reference[position]))
        {
            return result;
        }
        position++;
        while (position < reference.Length && char.IsDigit(reference[position]))
        {
            position++;
        }
        result = position == reference.Length;
        return result;
    }

    /// <summary>
    /// Checks whether an argument separator follows the first quote mark
    /// after an even number of further quote marks.
    /// </summary>
    /// <param name="text">Text to check.</param>
    /// <returns>True if such a separator is found.</returns>
    public bool HasBalancedQuotes(string text)
    {
        int index = text.IndexOf(quoteMark) + 1;
        bool quoteState = true;
        if (index <= 0)
        {
            return false;
        }
        for (; index < text.Length; index++)
        {
            if (text[index] == GetArgumentSeparator() && quoteState)
            {
                return true;
            }
            if (text[index] == quoteMark[0])
            {
                quoteState = !quoteState;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces every occurrence of a delimiter with a character at the same positions in both strings.
    /// </summary>
    /// <param name="formula">String that is searched.</param>
    /// <param name="original">String changed at the same positions.</param>
    /// <param name="delimiter">Delimiter to replace.</param>
    /// <param name="replacement">Replacement character.</param>
    /// <param name="ignoreQuoted">True to search outside of quotes only.</param>
    private void ReplaceDelimiterInBoth(ref string formula, ref string original, string delimiter, char replacement, bool ignoreQuoted)
    {
        int index = 0;
        if (ignoreQuoted)
        {
            index = this.IndexOfOutsideQuotes(ref formula, delimiter, index);
        }
        else
        {
            index = formula.IndexOf(delimiter);
        }
        int length = delimiter.Length;
        while (index > -1)
        {
            formula = formula.Substring(0, index) + replacement + formula.Substring(index + length);
            original = original.Substring(0, index) + replacement + original.Substring(index + length);
            if (ignoreQuoted)
            {
                index = this.IndexOfOutsideQuotes(ref formula, delimiter, index);
            }
            else
            {
                index = formula.IndexOf(delimiter, index);
            }
        }
    }

    /// <summary>
    /// Replaces colons with the list separator once a colon is found inside quotes.
    /// </summary>
    /// <param name="formula">Formula to change.</param>
    private void NormalizeRangeSeparators(ref string formula)
    {
        bool insideQuotes = false;
        for (int i = 0; i < formula.Length; i++)
        {
            if (formula[i] == quoteMark[0])
            {
                insideQuotes = !insideQuotes;
            }
            else if (formula[i] == ':' && insideQuotes)
            {
                formula = formula.Replace(':', colonReplacement);
            }
        }
    }

    /// <summary>
    /// Rebuilds both strings from the parts around the region tokens.
    /// </summary>
    /// <param name="formula">String whose tokens are searched.</param>
    /// <param name="original">String rebuilt from the same positions.</param>
    private void WrapReferenceParts(ref string formula, ref string original)
    {
        int stringKey = 12;
        int middleIndex = formula.IndexOf(GetRangeTokens()[middleDelimiterIndex]);
        int closeIndex = formula.IndexOf(GetRangeTokens()[closeDelimiterIndex]);
        if (closeIndex > -1 && middleIndex > -1)
        {
            int prefixLength = GetRangeTokens()[PrefixTokenIndex].Length;
            int firstLength = middleIndex - prefixLength;
            int secondStart = middleIndex + GetRangeTokens()[middleDelimiterIndex].Length;
            int secondLength = closeIndex - secondStart;
            int tailStart = closeIndex + GetRangeTokens()[closeDelimiterIndex].Length;
            int tailLength = original.Length - tailStart;
            original = string.Format(RecordTableEnumerator.b("", stringKey), original.Substring(prefixLength, firstLength), original.Substring(secondStart, secondLength), original.Substring(tailStart, tailLength), GetArgumentSeparator());
            formula = string.Format(RecordTableEnumerator.b("", stringKey), formula.Substring(prefixLength, firstLength), formula.Substring(secondStart, secondLength), formula.Substring(tailStart, tailLength), GetArgumentSeparator());
            return;
        }
        if (middleIndex > -1)
        {
            int tailStart = middleIndex + GetRangeTokens()[middleDelimiterIndex].Length;
            int tailLength = original.Length - tailStart;
            original = string.Format(RecordTableEnumerator.b("", stringKey), original.Substring(0, middleIndex), original.Substring(tailStart, tailLength), GetArgumentSeparator());
            formula = string.Format(RecordTableEnumerator.b("", stringKey), formula.Substring(0, middleIndex), formula.Substring(tailStart, tailLength), GetArgumentSeparator());
        }
    }

    /// <summary>
    /// Resolves parenthesised regions and sheet-qualified references in the formula.
    /// </summary>
    /// <param name="formula">Formula to change.</param>
    private void ResolveSheetReferences(ref string formula)
    {
        int messageKey = 15;
        int closeIndex = formula.IndexOf(')');
        if (closeIndex == -1)
        {
            this.ResolveReferences(ref formula);
        }
        else
        {
            while (closeIndex > -1)
            {
                int depth = 0;
                int openIndex = closeIndex - 1;
                while (openIndex > -1)
                {
                    if (formula[openIndex] == '(' && depth == 0)
                    {
                        break;
                    }
                    if (formula[openIndex] == ')')
                    {
                        depth++;
                    }
                    openIndex--;
                }
                if (openIndex == -1)
                {
                    throw new ArgumentException(ErrorMessages[ErrorIndex2]);
                }
                int nameStart = openIndex - 1;
                while (nameStart > -1 && (char.IsLetterOrDigit(formula[nameStart]) || identifierCharacters.IndexOf(formula[nameStart]) > -1))
                {
                    nameStart--;
                }
                int nameLength = openIndex - nameStart - 1;
                if (nameLength > 0 && GetSheetTable()[formula.Substring(nameStart + 1, nameLength)] != null)
                {
                    string region = formula.Substring(openIndex, closeIndex - openIndex + 1);
                    this.ResolveReferences(ref region);
                    formula = formula.Substring(0, nameStart + 1) + 'q' + formula.Substring(nameStart + 1, nameLength) + region.Replace('(', closeDelimiter).Replace(')', OpenBracket) + formula.Substring(closeIndex + 1);
                }
                else if (nameLength > 0)
                {
                    if (referenceResolver != null)
                    {
                        SheetRegistry registry = GetSheetRegistry(formulaEngine);
                        IFormulaEngine engine = formulaEngine;
                        string token = this.ExtractFirstToken(CurrentKey);
                        string callerKey = CurrentKey;
                        if (token.Length > 0)
                        {
                            engine = registry.NamedEngines[token] as IFormulaEngine;
                            callerKey = callerKey.Substring(callerKey.LastIndexOf('!') + 1);
                        }
                        foreach (string sheetName in registry.SheetEngines.Keys)
                        {
                            if (registry.SheetEngines[sheetName].Equals(engine))
                            {
                                callerKey = sheetName + '!' + callerKey;
                                break;
                            }
                        }
                        ReferenceResolveEventArgs args = new ReferenceResolveEventArgs();
                        args.SetSheetName(formula.Substring(nameStart + 1, nameLength));
                        args.SetCallerKey(callerKey);
                        referenceResolver(this, args);
                    }
                    throw new ArgumentException(ErrorMessages[invalidReferenceMessageIndex] + RecordTableEnumerator.b("", messageKey) + formula.Substring(nameStart + 1, nameLength));
                }
                else
                {
                    string text = "";
                    if (openIndex > 0)
                    {
                        text = formula.Substring(0, openIndex);
                    }
                    text = text + '{' + formula.Substring(openIndex + 1, closeIndex - openIndex - 1) + '}';
                    if (closeIndex < formula.Length)
                    {
                        text += formula.Substring(closeIndex + 1);
                    }
                    this.ResolveReferences(ref text);
                    formula = text;
                }
                closeIndex = formula.IndexOf(')');
            }
        }
        formula = formula.Replace('{', '(').Replace('}', ')');
    }
}
