/*
 * Checks and rewrites formula text for the partial class FormulaEvaluator4. The validators scan
 * reference strings character by character, and the rewriters splice `text` and `original` at the
 * same indexes so positions found in one stay valid in the other. ResolveSheetReferences
 * repeatedly takes the first ')' in the formula, rewrites the call or grouping around it so that
 * ')' goes away, and throws ArgumentException for an unmatched ')' or an unknown function name.
 * All methods read shared fields such as aigl, aicu, aiih() and aiiq() rather than fixed
 * characters.
 */
using System;
using MellaRio.Calculation;

internal partial class FormulaEvaluator4 :
    IDisposable
{
    /// <summary>
    /// Sheet names and the aihp prefix are stripped first, then each colon-separated part must hold
    /// letters followed by digits, with at most one colon in all; "A1:B2" passes, "1A" and "A1B"
    /// fail.
    /// </summary>
    bool IsValidRangeReference(string reference)
    {
        ReplaceSheetNames(ref reference);
        string prefix = aihp(reference);
        if (!string.IsNullOrEmpty(prefix))
            reference = reference.Replace(prefix, "");
        bool hasLetters = false;
        bool hasDigits = false;
        // The two indexes differ only when the string holds two or more colons.
        if (reference.IndexOf(':') != reference.LastIndexOf(':'))
            return false;
        // Characters that are neither letters, digits nor ':' are skipped, so "A$1" passes.
        foreach (char ch in reference.ToCharArray())
        {
            if (char.IsLetter(ch))
            {
                // A letter after a digit in the same part rejects forms like "A1B".
                if (hasDigits)
                    return false;
                hasLetters = true;
            }
            if (char.IsDigit(ch))
            {
                // A digit before any letter in the part rejects forms like "1A".
                if (!hasLetters)
                    return false;
                hasDigits = true;
            }
            if (ch == ':')
            {
                // Resetting at the colon checks the part on the right on its own terms.
                hasLetters = false;
                hasDigits = false;
            }
        }
        return hasLetters && hasDigits;
    }
    
    bool TryParseDate(object value, out DateTime date)
    {
        date = aidb;
        // On failure TryParse sets date to DateTime.MinValue, replacing the value assigned above;
        // a null value throws on ToString.
        if (!DateTime.TryParse(value.ToString(), out date))
            return false;
        // A parsed date earlier than aidb returns false but is still left in date.
        return date >= aidb;
    }
    
    bool IsWithinTolerance(double first, double second)
    {
        // The comparison is strict, so a difference exactly equal to tolerance counts as outside
        // it.
        return (Math.Abs(first - second) < tolerance);
    }
    
    bool IsValidSheetReference(string reference)
    {
        bool result = false;
        bool valid = false;
        // Trace for "A1:B2": colon is 2, so neither guard below returns, and the scans run over
        // "A1" backwards and "B2" forwards.
        int colon = reference.IndexOf(':');
        // The colon needs at least two characters before it and at least two after it.
        if (colon <= 1)
            return result;
        if (colon >= reference.Length - 2)
            return result;
        
        int pos = colon - 1;
        if (!char.IsDigit(reference[pos]))
            return result;
        pos--;
        // Stopping at pos > 0 keeps index 0 for the letter check below, so a left side made only
        // of digits fails there.
        while (pos > 0 && char.IsDigit(reference[pos]))
            pos--;
        if (char.IsLetter(reference[pos]))
        {
            pos--;
            while (pos >= 0 && char.IsLetter(reference[pos]))
                pos--;
            // An optional marker character may sit just before the column letters.
            if (pos > -1 && reference[pos] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)[0])
                pos--;
            if (pos < 0)
            {
                valid = true;
            }
            else if (reference[pos] == '!')
            {
                // The comparison uses pos before the decrement, then reads the character left of
                // the '!'.
                if (pos-- > 1 && reference[pos] == this.aicu)
                    valid = reference.Substring(0, pos - 1).LastIndexOf(this.aicu) == 0;
                else if (pos > 0 && char.IsDigit(reference[pos]))
                    valid = reference.Substring(0, pos).LastIndexOf('!') == 0;
            }
        }
        if (!valid)
            return result;
        
        pos = colon + 1;
        // The aicu branch is taken only when more than six characters remain after the colon, and
        // it moves pos just past the next '!'.
        if (pos < reference.Length - 6 && reference[pos] == this.aicu)
        {
            pos = reference.IndexOf('!', pos + 1);
            if (pos < reference.Length - 2)
                pos++;
        }
        if (pos < reference.Length - 2 && reference[pos] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)[0])
            pos++;
        if (!char.IsLetter(reference[pos]))
            return result;
        pos++;
        // Stopping at Length - 1 leaves at least one character for the digit check.
        while (pos < reference.Length - 1 && char.IsLetter(reference[pos]))
            pos++;
        if (!char.IsDigit(reference[pos]))
            return result;
        pos++;
        while (pos < reference.Length && char.IsDigit(reference[pos]))
            pos++;
        // Any character after the row digits leaves pos short of the end and makes the result
        // false.
        result = (pos == reference.Length);
        return result;
    }
    
    public bool HasBalancedQuotes(string text)
    {
        // Scanning starts just after the first aigl match, and a missing aigl returns false.
        int pos = text.IndexOf(this.aigl) + 1;
        bool outside = true;
        if (pos <= 0)
            return false;
        while (pos < text.Length)
        {
            // Returns true on the first aiih() character found while outside, counting aigl[0]
            // toggles from that start.
            if (text[pos] == this.aiih() && outside)
                return true;
            if (text[pos] == this.aigl[0])
                outside = !outside;
            pos++;
        }
        return false;
    }
    
    /// <summary>
    /// Each match of search in text becomes the single replacement character, and the same splice
    /// is applied to original at the same index, so both strings must be aligned and shrink
    /// together.
    /// </summary>
    void ReplaceAllOccurrences(ref string text, ref string original, string search, char replacement, bool skipQuoted)
    {
        int index;
        if (skipQuoted)
        {
            index = this.FindUnquotedIndex(ref text, search, 0);
        }
        else
        {
            index = text.IndexOf(search);
        }
        // Example: text "a<=b" with search "<=" and replacement 'x' becomes "axb", and original
        // loses the same two characters.
        int length = search.Length;
        while (index > -1)
        {
            text = string.Concat(new object[]
            {
                text.Substring(0, index),
                replacement,
                text.Substring(index + length)
            });
            original = string.Concat(new object[]
            {
                original.Substring(0, index),
                replacement,
                original.Substring(index + length)
            });
            if (skipQuoted)
            {
                // The search resumes at the replaced position, so the new character is itself
                // checked again.
                index = this.FindUnquotedIndex(ref text, search, index);
            }
            else
            {
                index = text.IndexOf(search, index);
            }
        }
    }
    
    void NormalizeSeparators(ref string text)
    {
        bool flag = false;
        for (int i = 0; i < text.Length; i++)
        {
            // flag toggles on each aigl[0] character, marking a quoted stretch.
            if (text[i] == this.aigl[0])
            {
                flag = !flag;
            }
            else if (text[i] == ':' && flag)
            {
                // String.Replace rewrites every colon in text, not only the quoted one; the length
                // stays the same, so i remains a valid index.
                text = text.Replace(':', this.aieq);
            }
        }
    }
    
    void WrapDelimitedSegments(ref string text, ref string original)
    {
        // Offsets found in text are also used to cut original, so both must share the same layout.
        int middle = text.IndexOf(this.aiiq()[this.MiddleDelimiterIndex]);
        int last = text.IndexOf(this.aiiq()[this.aifl]);
        if (last > -1)
        {
            if (middle > -1)
            {
                // The head segment starts at the length of the aiiq()[aifm] delimiter, so text is
                // taken to begin with that delimiter.
                int firstLength = this.aiiq()[this.aifm].Length;
                int headLength = middle - firstLength;
                int middleEnd = middle + this.aiiq()[this.MiddleDelimiterIndex].Length;
                int middleLength = last - middleEnd;
                int lastEnd = last + this.aiiq()[this.aifl].Length;
                int tailLength = original.Length - lastEnd;
                original = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), new object[]
                {
                    original.Substring(firstLength, headLength),
                    original.Substring(middleEnd, middleLength),
                    original.Substring(lastEnd, tailLength),
                    this.aiih()
                });
                text = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), new object[]
                {
                    text.Substring(firstLength, headLength),
                    text.Substring(middleEnd, middleLength),
                    text.Substring(lastEnd, tailLength),
                    this.aiih()
                });
                // Returning here keeps the single-delimiter branch below from running a second
                // time.
                return;
            }
        }
        // Reached when the last delimiter is missing; if only the last delimiter is present,
        // nothing changes.
        if (middle > -1)
        {
            int start = 0;
            int headLength = middle;
            int middleEnd = middle + this.aiiq()[this.MiddleDelimiterIndex].Length;
            int tailLength = original.Length - middleEnd;
            original = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), new object[]
            {
                original.Substring(start, headLength),
                original.Substring(middleEnd, tailLength),
                this.aiih()
            });
            text = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), new object[]
            {
                text.Substring(start, headLength),
                text.Substring(middleEnd, tailLength),
                this.aiih()
            });
        }
    }
    
    void ResolveSheetReferences(ref string formula)
    {
        // Because close is the first ')' in the string, no ')' lies to its left, so depth stays
        // zero and the nearest '(' is its match.
        int close = formula.IndexOf(')');
        if (close == -1)
        {
            // With no parentheses, only ExpandNamedReferences runs and the loop below is skipped.
            this.ExpandNamedReferences(ref formula);
        }
        while (close > -1)
        {
            int depth = 0;
            int open = close - 1;
            while (open > -1)
            {
                if (formula[open] == '(' && depth == 0)
                {
                    break;
                }
                if (formula[open] == ')')
                {
                    depth++;
                }
                open--;
            }
            if (open == -1)
            {
                // A ')' with no '(' before it is rejected.
                throw new ArgumentException(this.aidp[this.ErrorMessageIndex]);
            }
            int nameStart = open - 1;
            // Walks left over letters, digits and validNameChars to find the name before the '('.
            while (nameStart > -1 && (char.IsLetterOrDigit(formula[nameStart]) || this.validNameChars.IndexOf(formula[nameStart]) > -1))
            {
                nameStart--;
            }
            int nameLength = open - nameStart - 1;
            // A name found by the aiin() lookup becomes 'q' + name + arguments, and replacing the
            // argument parentheses is what lets the next IndexOf reach a later ')'.
            if (nameLength > 0 && this.aiin()[formula.Substring(nameStart + 1, nameLength)] != null)
            {
                string arguments = formula.Substring(open, close - open + 1);
                this.ExpandNamedReferences(ref arguments);
                formula = string.Concat(new object[]
                {
                    formula.Substring(0, nameStart + 1),
                    'q',
                    formula.Substring(nameStart + 1, nameLength),
                    arguments.Replace('(', this.SecondDelimiter).Replace(')', this.aifu),
                    formula.Substring(close + 1)
                });
            }
            else if (nameLength <= 0)
            {
                // A bare grouping such as "(A1+B1)*2" becomes "{A1+B1}*2"; the braces turn back
                // into parentheses only after the loop ends.
                string value = "";
                if (open > 0)
                {
                    value = formula.Substring(0, open);
                }
                value = string.Concat(new object[]
                {
                    value,
                    '{',
                    formula.Substring(open + 1, close - open - 1),
                    '}'
                });
                if (close < formula.Length)
                {
                    value += formula.Substring(close + 1);
                }
                this.ExpandNamedReferences(ref value);
                formula = value;
            }
            else
            {
                // An unknown name is reported through resolveHandler with a sheet-qualified
                // location, then rejected.
                if (this.resolveHandler != null)
                {
                    SheetContext context = this.GetContext(this.aidw);
                    IFormulaEngine formulaEngine = this.aidw;
                    string prefix = this.aihp(this.aico);
                    string sheetName = this.aico;
                    // When aico carries a prefix, the engine comes from context.formulaEngines and
                    // the sheet name keeps only the part after its last '!'.
                    if (prefix.Length > 0)
                    {
                        formulaEngine = context.formulaEngines[prefix] as IFormulaEngine;
                        sheetName = sheetName.Substring(sheetName.LastIndexOf('!') + 1);
                    }
                    foreach (string key in context.sheetLookup.Keys)
                    {
                        // The first sheetLookup key whose value equals the engine is prefixed to
                        // the name, joined by '!'.
                        if (context.sheetLookup[key].Equals(formulaEngine))
                        {
                            sheetName = string.Concat(key, '!', sheetName);
                            break;
                        }
                    }
                    var eventArgs = new NameChangeEventArgs();
                    eventArgs.aiqm(formula.Substring(nameStart + 1, nameLength));
                    eventArgs.aiqn(sheetName);
                    this.resolveHandler(this, eventArgs);
                }
                // The exception is thrown after the handler returns, whether or not a handler was
                // set.
                throw new ArgumentException(this.aidp[this.aigs] + ": " + formula.Substring(nameStart + 1, nameLength));
            }
            close = formula.IndexOf(')');
        }
        // Braces from bare groupings are restored to parentheses only here, so the loop's
        // IndexOf(')') search does not find them again.
        formula = formula.Replace('{', '(').Replace('}', ')');
    }
}
