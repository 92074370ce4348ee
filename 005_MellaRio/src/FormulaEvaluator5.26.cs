/*
 * These helpers check and rewrite formula text for the evaluator. IsValidReference and
 * IsRangeReference scan characters to accept cell or range text, with an optional sheet prefix.
 * ContainsToken, NormalizeColons, ReplaceAllOccurrences and ReplaceTokens track literals opened
 * and closed by the first character of ahed. Where they edit both formula and displayText, the two
 * strings are spliced at the same indexes, so they must stay aligned. ResolveFunctionCalls handles
 * the first ')' and its '(' on each pass, sending each bracketed part to ProcessSegment and hiding
 * that pair so the next search finds a later ')'.
 */
using System;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Drops the leading token, then requires letters followed by digits, with the flags reset at
    /// each colon; "A1:B2" passes, "1A" fails on a digit with no letter before it, and "A1B" fails
    /// on a letter after digits. Only the part after the last colon meets the final check.
    /// </summary>
    private bool IsValidReference(string reference)
    {
        this.UpperCaseSheetNames(ref reference);

        string sheetName = this.ExtractLeadingToken(reference);

        if (!string.IsNullOrEmpty(sheetName))
        {
            // string.Replace removes every occurrence of the token, not only the leading one.
            reference = reference.Replace(sheetName, "");
        }

        bool hasLetters = false, hasDigits = false;

        // The first and last colon indexes differ only when there are two or more colons, so
        // "A1:B2:C3" is rejected while zero or one colon passes on.
        if (reference.IndexOf(':') != reference.LastIndexOf(':'))
        {
            return false;
        }

        var characters = reference.ToCharArray();

        for (int index = 0; index < characters.Length; ++index)
        {
            char sign = characters[index];

            if (char.IsLetter(sign))
            {
                if (hasDigits)
                    return false;

                hasLetters = true;
            }

            if (char.IsDigit(sign))
            {
                if (!hasLetters)
                    return false;

                hasDigits = true;
            }

            if (Object.Equals(sign, ':'))
            {
                hasLetters = false;
                hasDigits = false;
            }
        }

        return hasLetters && hasDigits;
    }

    private bool TryParseDate(object value, out DateTime date)
    {
        // DateTime.TryParse overwrites this value, setting DateTime.MinValue when parsing fails.
        date = ahat;

        // The parse must succeed and the date must be no earlier than ahat.
        return (DateTime.TryParse(value.ToString(), out date)) && (date >= ahat);
    }

    private bool AreApproximatelyEqual(double d1, double d2)
    {
        // The comparison is strict, so a difference exactly equal to Tolerance counts as unequal.
        return (Math.Abs(d1 - d2) < Tolerance);
    }

    /// <summary>
    /// Walks back from the colon over digits, then letters, then an optional sheet prefix ending in
    /// '!', and then walks forward over the second part. For "A1:B2" the colon is at 2, '1' and 'A'
    /// are consumed, index reaches -1 and the start is valid; the forward scan then reads 'B', '2'
    /// and ends at 5, which equals the length.
    /// </summary>
    private bool IsRangeReference(string reference)
    {
        int colonIndex = reference.IndexOf(':');

        // The colon needs at least two characters on each side of it.
        if (colonIndex <= 1 || colonIndex >= reference.Length - 2)
            return false;

        int index = colonIndex - 1;

        if (!char.IsDigit(reference[index]))
            return false;

        bool isValid = false;

        index--;

        while (index > 0 && char.IsDigit(reference[index]))
            index--;

        if (char.IsLetter(reference[index]))
        {
            index--;

            while (index >= 0 && char.IsLetter(reference[index]))
                index--;

            if (index > -1 && reference[index] == RecordTableEnumerator.DecodeString("", 14)[0])
                index--;

            if (index < 0)
            {
                isValid = true;
            }
            else if (reference[index] == '!')
            {
                // Postfix decrement compares the position of '!', then moves to the character
                // before it. A prefix closed by aham is valid only when its last earlier aham is
                // at position 0. A prefix ending in a digit is valid only when the last earlier
                // '!' is at position 0.
                if (index-- > 1 && reference[index] == aham)
                {
                    isValid = reference.Substring(0, index - 1).LastIndexOf(aham) == 0;
                }
                else if (index > 0 && char.IsDigit(reference[index]))
                {
                    isValid = reference.Substring(0, index).LastIndexOf('!') == 0;
                }
            }
        }

        if (!isValid)
            return false;

        index = colonIndex + 1;

        // A second part opening with aham skips past the next '!' to reach the cell text.
        if (index < reference.Length - 6 && reference[index] == aham)
        {
            index = reference.IndexOf('!', index + 1);

            if (index < reference.Length - 2)
                index++;
        }

        if (index < reference.Length - 2 && reference[index] == RecordTableEnumerator.DecodeString("", 14)[0])
            index++;

        if (!char.IsLetter(reference[index]))
            return false;

        index++;

        while (index < reference.Length - 1 && char.IsLetter(reference[index]))
            index++;

        if (!char.IsDigit(reference[index]))
            return false;

        index++;

        while (index < reference.Length && char.IsDigit(reference[index]))
            index++;

        // The digits must run to the end of the text, so anything trailing rejects the reference.
        return index == reference.Length;
    }

    public bool ContainsToken(string formula)
    {
        // When ahed is absent, IndexOf gives -1, so index is 0 and the loop never runs, returning
        // false.
        int index = formula.IndexOf(ahed) + 1;
        bool isOutsideLiteral = true;

        while (index > 0 && index < formula.Length)
        {
            // Returns true at the first list separator met while the toggle says it is outside a
            // literal.
            if (formula[index] == this.ListSeparator() && isOutsideLiteral)
            {
                return true;
            }

            if (formula[index] == ahed[0])
            {
                isOutsideLiteral = !isOutsideLiteral;
            }

            index++;
        }

        return false;
    }

    /// <summary>
    /// Each match is replaced by one character in both strings at the same index. A two-character
    /// token therefore shortens each string by one, and the search resumes at the spliced position.
    /// </summary>
    private void ReplaceAllOccurrences(ref string formula, ref string displayText, string token, char replacement, bool skipEscaped)
    {
        int index = skipEscaped
            ? this.FindUnescapedIndex(ref formula, token, 0)
            : formula.IndexOf(token);
        int length = token.Length;

        while (index > -1)
        {
            formula = string.Concat(formula.Substring(0, index), replacement, formula.Substring(index + length));
            displayText = string.Concat(displayText.Substring(0, index), replacement, displayText.Substring(index + length));

            index = skipEscaped
                ? this.FindUnescapedIndex(ref formula, token, index)
                : formula.IndexOf(token, index);
        }
    }

    private void NormalizeColons(ref string formula)
    {
        bool isInsideLiteral = false;

        for (int index = 0; index < formula.Length; index++)
        {
            if (formula[index] == ahed[0])
            {
                isInsideLiteral = !isInsideLiteral;
            }
            else if (formula[index] == ':' && isInsideLiteral)
            {
                // String.Replace swaps every colon in the whole formula, not only the one inside
                // the literal. The length does not change, so index stays valid.
                formula = formula.Replace(':', RangeReplacement);
            }
        }
    }

    private void ReplaceTokens(ref string formula, ref string displayText)
    {
        // The positions come from formula but are also used to slice displayText, so both strings
        // must share these offsets and lengths.
        int secondIndex = formula.IndexOf(this.ErrorTexts()[SecondTokenIndex]);
        int thirdIndex = formula.IndexOf(this.ErrorTexts()[ThirdTokenIndex]);

        if (thirdIndex > -1 && secondIndex > -1)
        {
            // The first part starts after the ErrorTexts entry at ahde, which is assumed to open
            // the formula.
            int firstStart = this.ErrorTexts()[ahde].Length;
            int firstLength = secondIndex - firstStart;
            int middleStart = secondIndex + this.ErrorTexts()[SecondTokenIndex].Length;
            int middleLength = thirdIndex - middleStart;
            int lastStart = thirdIndex + this.ErrorTexts()[ThirdTokenIndex].Length;
            int lastLength = displayText.Length - lastStart;

            displayText = string.Format(RecordTableEnumerator.DecodeString("", 4),
                displayText.Substring(firstStart, firstLength),
                displayText.Substring(middleStart, middleLength),
                displayText.Substring(lastStart, lastLength),
                this.ListSeparator());

            formula = string.Format(RecordTableEnumerator.DecodeString("", 4),
                formula.Substring(firstStart, firstLength),
                formula.Substring(middleStart, middleLength),
                formula.Substring(lastStart, lastLength),
                this.ListSeparator());
        }
        else if (secondIndex > -1)
        {
            // Without the third token, the text splits into the part before the second token and
            // the part after it.
            int restStart = secondIndex + this.ErrorTexts()[SecondTokenIndex].Length;
            int restLength = displayText.Length - restStart;

            displayText = string.Format(RecordTableEnumerator.DecodeString("", 4),
                displayText.Substring(0, secondIndex),
                displayText.Substring(restStart, restLength),
                this.ListSeparator());

            formula = string.Format(RecordTableEnumerator.DecodeString("", 4),
                formula.Substring(0, secondIndex),
                formula.Substring(restStart, restLength),
                this.ListSeparator());
        }
    }

    private void ResolveFunctionCalls(ref string formula)
    {
        // With no ')', the whole formula is processed once and the loop below is skipped.
        int closeIndex = formula.IndexOf(')');

        if (closeIndex == -1)
        {
            this.ProcessSegment(ref formula);
        }

        while (closeIndex > -1)
        {
            int depth = 0;
            int openIndex = closeIndex - 1;

            while (openIndex > -1)
            {
                if (formula[openIndex] == '(' && depth == 0)
                    break;

                if (formula[openIndex] == ')')
                    depth++;

                openIndex--;
            }

            // A ')' with no '(' before it raises an ArgumentException.
            if (openIndex == -1)
            {
                throw new ArgumentException(ErrorMessages[MessageIndex2]);
            }

            // The name is the run of letters, digits and OperatorCharacters just before '('. It is
            // empty when '(' comes first or follows another character.
            int nameStart = openIndex - 1;

            while (nameStart > -1
                && (char.IsLetterOrDigit(formula[nameStart]) || OperatorCharacters.IndexOf(formula[nameStart]) > -1))
            {
                nameStart--;
            }

            int nameLength = openIndex - nameStart - 1;

            // A name found in Bindings is prefixed with 'q', and its processed arguments have
            // their parentheses swapped for marker characters, so this pair is not found again.
            if (nameLength > 0 && this.Bindings()[formula.Substring(nameStart + 1, nameLength)] != null)
            {
                string arguments = formula.Substring(openIndex, closeIndex - openIndex + 1);

                this.ProcessSegment(ref arguments);

                formula = string.Concat(formula.Substring(0, nameStart + 1), 'q',
                    formula.Substring(nameStart + 1, nameLength),
                    arguments.Replace('(', CloseMarker).Replace(')', CloseParenReplacement),
                    formula.Substring(closeIndex + 1));
            }
            else if (nameLength > 0)
            {
                // An unknown name raises the ahex handler when one is attached, passing the name
                // and the source formula qualified with its sheet key, and then always throws.
                if (ahex != null)
                {
                    EngineRegistry registry = GetThreadContext(formulaEngine);
                    IFormulaEngine engine = formulaEngine;
                    string sheetName = this.ExtractLeadingToken(ahag);
                    string source = ahag;

                    if (sheetName.Length > 0)
                    {
                        // A sheet-qualified ahag selects the engine registered under that name and
                        // keeps only the text after the last '!'.
                        engine = registry.EnginesByName[sheetName] as IFormulaEngine;
                        source = source.Substring(source.LastIndexOf('!') + 1);
                    }

                    // The first sheet key whose engine equals the chosen engine becomes the prefix
                    // of the source.
                    foreach (string key in registry.SheetEngines.Keys)
                    {
                        if (registry.SheetEngines[key].Equals(engine))
                        {
                            source = key + '!' + source;
                            break;
                        }
                    }

                    ValueChangedEventArgs2 args = new ValueChangedEventArgs2();
                    args.SetName(formula.Substring(nameStart + 1, nameLength));
                    args.SetFormula(source);

                    ahex(this, args);
                }

                throw new ArgumentException(ErrorMessages[UnmatchedQuoteIndex]
                    + RecordTableEnumerator.DecodeString("", 2) + formula.Substring(nameStart + 1, nameLength));
            }
            else
            {
                string result = "";

                if (openIndex > 0)
                {
                    result = formula.Substring(0, openIndex);
                }

                // Plain grouping parentheses become braces, which hides them from the next
                // IndexOf(')'). The whole rebuilt text is then processed.
                result = string.Concat(result, '{', formula.Substring(openIndex + 1, closeIndex - openIndex - 1), '}');

                if (closeIndex < formula.Length)
                {
                    result += formula.Substring(closeIndex + 1);
                }

                this.ProcessSegment(ref result);

                formula = result;
            }

            closeIndex = formula.IndexOf(')');
        }

        // Once no ')' remains, the braces are turned back into parentheses.
        formula = formula.Replace('{', '(').Replace('}', ')');
    }
}
