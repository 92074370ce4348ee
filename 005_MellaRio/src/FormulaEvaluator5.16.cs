internal partial class FormulaEvaluator5 : System.IDisposable
{
    private void ProcessCell(TextRecord2 record)
    {
        // The flag is set for the whole resolution loop and cleared only after the final store, so
        // it stays true while the loop runs.
        aiev = true;
        double previous = 0d;
        double current = 0d;
        // Starting at 1 with a strict bound allows at most aife - 1 passes; if aife is 1 or less
        // the loop is skipped and only the final store runs.
        int iteration = 1;
        bool first = true;
        while (iteration < aife)
        {
            // The first pass always runs; after that the loop stops once aiis reports the newest
            // parsed value against the previous one.
            if (!first && aiis(current, previous))
            {
                break;
            }

            first = false;
            if (!aijg().ContainsKey(CurrentKey))
            {
                aijg().Add(CurrentKey, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }

            // An empty Title is stored as the b("", 1) value, not as an empty string.
            aijg()[CurrentKey] =
                record.Title.Length == 0 ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) : record.Title;
            // Each pass replaces Title with the value resolved from Category, so the next pass
            // stores that resolved text.
            record.Title = ResolveNamedValue(record.Category);
            previous = current;
            // If parsing fails, TryParse sets current to 0, so text that is not a number is
            // compared as 0.
            double.TryParse(record.Title, System.Globalization.NumberStyles.Any, null, out current);
            iteration++;
        }

        // This stores the last resolved Title, which the loop itself only stores at the start of a
        // pass that the exit check may skip.
        aijg()[CurrentKey] =
            record.Title.Length == 0 ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) : record.Title;
        aiev = false;
    }

    /// <summary>
    /// Rewrites each "first:last!suffix" range as a list of the cached keys whose integer positions
    /// fall between the two ends, with suffix appended to every key.
    /// </summary>
    private void ExpandReferences(ref string formula, WorkbookContext context)
    {
        // bang is an offset from start. A '!' at offset 0 is never expanded.
        int bang = formula.IndexOf('!');
        int start = 0;
        while (bang > 0)
        {
            int colon = formula.Substring(start, bang).LastIndexOf(':');
            // With no ':' before this '!', start moves up to the '!' and the search continues
            // after it.
            if (colon <= -1)
            {
                start = bang + start;
            }
            else
            {
                string lastName = formula.Substring(start + colon + 1, bang - colon - 1).ToUpper()
                    .Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "");
                if (!context.formulaCache.ContainsKey(lastName.Trim()))
                {
                    start = bang + start;
                }
                else
                {
                    int nameStart = start + colon - 1;
                    // This walks left from just before the colon to the nearest character found in
                    // aifm, which marks where the first name begins.
                    while (nameStart > 0 && aifm.IndexOf(formula[nameStart]) == -1)
                    {
                        nameStart--;
                    }

                    string firstName = formula.Substring(nameStart + 1, colon - nameStart + start - 1).ToUpper()
                        .Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "");
                    if (!context.formulaCache.ContainsKey(firstName.Trim()))
                    {
                        start = bang + start;
                    }
                    else
                    {
                        int end = bang + start + 1;
                        // The suffix runs from after the '!' up to the next character found in
                        // aifm, or to the end of the formula.
                        while (end < formula.Length && aifm.IndexOf(formula[end]) == -1)
                        {
                            end++;
                        }

                        string suffix = formula.Substring(start + bang + 1, end - start - bang - 1);
                        string low = context.formulaCache[firstName.Trim()].ToString();
                        string high = context.formulaCache[lastName.Trim()].ToString();
                        // The ends are ordered as strings, not as numbers, before they are parsed.
                        if (high.CompareTo(low) == -1)
                        {
                            string swap = low;
                            low = high;
                            high = swap;
                        }

                        string replacement = "";
                        // For example, ends cached as "1" and "3" keep every key from aiis() whose
                        // cached value parses to 1, 2 or 3. int.Parse throws on text that is not
                        // an integer.
                        foreach (string key in aiis())
                        {
                            string value = context.formulaCache[key].ToString();
                            int position = int.Parse(
                                value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), string.Empty));
                            int lowPosition = int.Parse(
                                low.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), string.Empty));
                            int highPosition = int.Parse(
                                high.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), string.Empty));
                            if (position.CompareTo(lowPosition) < 0 || position.CompareTo(highPosition) > 0)
                            {
                                continue;
                            }

                            if (replacement.Length > 0)
                            {
                                replacement = replacement + aijc();
                            }

                            replacement = replacement + key + '\u0083' + suffix;
                        }

                        formula = formula.Substring(0, nameStart + 1) + replacement + formula.Substring(end);
                        start = formula.Length - end;
                    }
                }
            }

            // When no further '!' exists, IndexOf returns -1, which makes bang 0 and ends the
            // loop.
            bang = formula.Substring(start + 1).IndexOf('!') + 1;
        }

        formula = formula.Replace('\u0083', '!');
    }
}
