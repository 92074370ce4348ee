/*
 * Turns argument text and cell references into values for formula evaluation. Argument lists are
 * split into tokens, ranges are expanded into cells, and each token goes through NormalizeToken,
 * which reads literals, resolves references and registers dependencies, or hands expressions to
 * ExpandFormulas. Cell results are cached as TextRecord2 entries keyed by CurrentKey, optionally
 * prefixed with the engine's sheet name. Per-engine state is read from a WorkbookContext chosen by
 * GetThreadContext, and serial-number helpers turn dates into day counts measured from aidw or
 * aidx.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    #region Methods
    /// <summary>
    /// Returns one double per non-empty token, with ranges expanded cell by cell; a token equal to
    /// TrueText (compared in upper case) counts as 1, and a token that fails to parse becomes 0
    /// because TryParse sets its out value to 0.
    /// </summary>
    private double[] ParseNumericArguments(string arguments)
    {
        double value = 0;
        string text = "";
        ArrayList values = new ArrayList();
        this.PrepareArguments(ref arguments);
        string[] array = SplitArguments2(arguments);
        for (int i = 0; i < array.Length; i++)
        {
            string argument = array[i];
            // A colon marks a range, which ExpandCellRange turns into individual cell references.
            if (argument.IndexOf(':') > -1)
            {
                string[] cells = ExpandCellRange(argument);
                for (int j = 0; j < cells.Length; j++)
                {
                    try
                    {
                        text = this.NormalizeToken(cells[j]);
                    }
                    catch
                    {
                    }
                    if (text.Length <= 0)
                    {
                        continue;
                    }
                    if (text.ToUpper() == this.TrueText)
                    {
                        value = 1;
                    }
                    else
                    {
                        double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value);
                    }
                    values.Add(value);
                }
            }
            else
            {
                try
                {
                    text = this.NormalizeToken(argument);
                }
                catch
                {
                }
                if (text.Length <= 0)
                {
                    continue;
                }
                if (text.ToUpper() == this.TrueText)
                {
                    value = 1.0;
                }
                else
                {
                    double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value);
                }
                values.Add(value);
            }
        }
        return (double[])values.ToArray(typeof(double));
    }
    /// <summary>
    /// Builds the cell key as the column name from Rectangle2.ToColumnName plus the row number,
    /// prefixed by the engine's name when a sheet is active; returns "" for uncached cells,
    /// otherwise the record's Name after ConvertValue.
    /// </summary>
    public string ResolveCellValue(IFormulaEngine engine, int row, int column)
    {
        WorkbookContext context = GetThreadContext(engine);
        string text = Rectangle2.ToColumnName(column) + row.ToString();
        if (context.activeSheet != null)
        {
            string text2 = context.engineNames[engine] as string;
            text = text2 + text;
        }
        if (!this.GetCellRecords().ContainsKey(text))
        {
            return "";
        }
        TextRecord2 record = this.GetCellRecords()[text] as TextRecord2;
        string text3 = record.Name;
        this.ConvertValue(ref text3);
        return text3;
    }
    /// <summary>
    /// With no valueConverter handler the value is left unchanged; otherwise the handler may
    /// replace it through ValueEventArgs.
    /// </summary>
    internal void ConvertValue(ref string value)
    {
        if (this.valueConverter != null)
        {
            ValueEventArgs args = new ValueEventArgs(value);
            this.valueConverter(this, args);
            value = args.GetValue();
        }
    }
    /// <summary>
    /// Years below 1900 are shifted up by 1900, so 99 becomes 1999; the result is 1 plus the whole
    /// days since aidw, so a date 10 days after aidw gives 11.
    /// </summary>
    private int DateToSerial(int year, int month, int day)
    {
        int value = 0;
        if (year < 1900)
        {
            year += 1900;
        }
        // DateTime throws on an invalid month or day, and the exception is not caught here.
        DateTime dateTime = new DateTime(year, month, day);
        TimeSpan timeSpan = dateTime - this.aidw;
        value = 1 + timeSpan.Days;
        // Under StrictDateParsing every serial above 59 is raised by one, so 60 becomes 61.
        if (StrictDateParsing && value > 59)
        {
            value++;
        }
        return value;
    }
    /// <summary>
    /// Unlike DateToSerial, ToOADate keeps the time of day as a fraction, so noon adds 0.5 to the
    /// result.
    /// </summary>
    private double ToSerialNumber(DateTime date)
    {
        double num = 1 + date.ToOADate() - this.aidx;
        if (StrictDateParsing && num > 59.0)
        {
            num++;
        }
        return num;
    }
    /// <summary>
    /// When aigu is nonzero, each engine gets its own context keyed by the integer stored for it in
    /// aift, so the engine must already be in aift; otherwise every engine shares the single aidy
    /// context.
    /// </summary>
    internal static WorkbookContext GetThreadContext(IFormulaEngine engine)
    {
        if (aigu != 0)
        {
            if (aigt == null)
            {
                aigt = new Hashtable();
            }
            int key = (int)aift[engine];
            if (aigt[key] == null)
            {
                aigt.Add(key, new WorkbookContext());
            }
            return aigt[key] as WorkbookContext;
        }
        if (aidy == null)
        {
            aidy = new WorkbookContext();
        }
        return aidy;
    }
    /// <summary>
    /// Returns -1 when no sheet is active or when the engine's name, with the substring from
    /// RecordTableEnumerator.b removed, does not parse; the cast truncates, so 3.9 gives 3.
    /// </summary>
    public int ReadIntegerValue(IFormulaEngine engine)
    {
        WorkbookContext context = GetThreadContext(engine);
        if (context.activeSheet == null)
        {
            return -1;
        }
        string text = context.engineNames[engine] as string;
        text = text.Replace(RecordTableEnumerator.b("", 14), "");
        double num;
        if (double.TryParse(text, NumberStyles.Any, null, out num))
        {
            return (int)num;
        }
        return -1;
    }
    /// <summary>
    /// For text longer than two characters that starts with '!', returns everything up to and
    /// including the next '!', so "!Data!B2" gives "!Data!"; with no closing '!' one is appended,
    /// and any other input gives "".
    /// </summary>
    private string EscapeBangs(string text)
    {
        string result = "";
        if (text.Length > 2 && text[0] == '!')
        {
            int i = 1;
            result = '!'.ToString();
            while (i < text.Length && text[i] != '!')
            {
                result += text[i];
                i++;
            }
            result += '!';
        }
        return result;
    }
    /// <summary>
    /// Splits on the argument separator only outside quotes, keeping the quote characters; with ','
    /// as separator, a,"b,c",d gives three parts, and empty text gives one empty part.
    /// </summary>
    public string[] SplitArguments(string text)
    {
        List<string> list = new List<string>();
        int num = 0;
        bool flag = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == this.QuoteText[0])
            {
                flag = !flag;
            }
            else if (!flag && c == this.GetArgumentSeparator())
            {
                list.Add(text.Substring(num, i - num));
                num = i + 1;
            }
        }
        list.Add(text.Substring(num));
        string[] array = new string[list.Count];
        list.CopyTo(array);
        return array;
    }
    /// <summary>
    /// Returns the cached value for CurrentKey, first parsing and caching the formula when the
    /// engine holds one that has no record yet.
    /// </summary>
    private string EvaluateCellReference(int row, int column, IFormulaEngine engine)
    {
        TextRecord2 record = this.GetCellRecords()[this.CurrentKey] as TextRecord2;
        object value = engine.GetCaculateValue(row, column);
        string text = value != null ? value.ToString() : "";
        if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && record == null)
        {
            record = new TextRecord2();
            record.Name = value.ToString();
            // Makes sure a dependency entry exists for this key before parsing, since parsing may
            // register references.
            if (!this.GetDependencyTable().ContainsKey(this.CurrentKey))
            {
                this.GetDependencyTable().Add(this.CurrentKey, new Hashtable());
            }
            bool parsed = true;
            try
            {
                record.Category = this.ConvertFormulaPrefix(value.ToString());
            }
            catch (Exception ex)
            {
                // With ignoreErrors the error message becomes the result and nothing is cached;
                // otherwise the message is cached as the record's Title.
                if (this.ignoreErrors)
                {
                    text = ex.Message;
                    record = null;
                }
                else
                {
                    record.Title = ex.Message;
                }
                parsed = false;
            }
            if (parsed)
            {
                record.Title = this.ResolveNamedValue(record.Category);
            }
            if (record != null)
            {
                record.Stamp = this.aidf;
                this.GetCellRecords().Add(this.CurrentKey, record);
                text = record.Title != null ? record.Title : "";
            }
        }
        if (record != null)
        {
            // With ignoreErrors a cached record is recomputed on every call and restamped, so a
            // record just created is evaluated a second time here.
            if (this.ignoreErrors)
            {
                text = this.ResolveNamedValue(record.Category);
                record.Title = text;
                record.Stamp = this.aidf;
            }
            else
            {
                text = record.Title != null ? record.Title : "";
            }
        }
        if (text == null)
        {
            text = "";
        }
        // When the text minus its last character parses, the number is divided by 100, so 12.5
        // followed by that suffix becomes 0.125.
        if (text.EndsWith(RecordTableEnumerator.b("", 6)))
        {
            double num;
            if (double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, null, out num))
            {
                double num2 = num / 100.0;
                text = num2.ToString();
            }
        }
        return text;
    }
    /// <summary>
    /// Returns "" for empty tokens and quoted tokens unchanged; other tokens are read as numbers,
    /// resolved as references or expanded as expressions, in that order of checks.
    /// </summary>
    public virtual string NormalizeToken(string token)
    {
        if (this.IsEmpty(token))
        {
            return "";
        }
        if (token[0] == this.QuoteText[0])
        {
            return token;
        }
        if (token[0] == 146 || token[0] == 'q')
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            return this.ExpandFormulas(token);
        }
        string marker = RecordTableEnumerator.b("", 10);
        // Here the first character is dropped, the rest is expanded, and a numeric result is
        // returned negated, so an expansion of 4 gives -4.
        if (token.Length > 1 && token.Substring(0, 2) == marker)
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            string text = token.Substring(1);
            text = this.ExpandFormulas(text);
            double num = 0;
            if (double.TryParse(text, out num))
            {
                num = -num;
                return num.ToString();
            }
            return this.ExpandFormulas(token);
        }
        if (token.StartsWith(marker))
        {
            token = marker + token.Substring(3);
        }
        token = token.Replace('u', '-');
        // A leading 'n' is stripped before parsing; with PreserveText the token is returned as
        // written, otherwise as the parsed double's default string.
        if (!char.IsUpper(token[0]) && (char.IsDigit(token[0]) || token[0] == this.GetDecimalSeparator() || token[0] == '-' || token[0] == 'n'))
        {
            if (token[0] == 'n')
            {
                token = token.Substring(1);
            }
            double value;
            if (double.TryParse(token, NumberStyles.Number | NumberStyles.AllowExponent, null, out value))
            {
                if (this.PreserveText())
                {
                    return token;
                }
                return value.ToString();
            }
            if (token.StartsWith(this.TrueText))
            {
                return token;
            }
            if (token.StartsWith(this.aieh))
            {
                return token;
            }
        }
        bool isReference;
        if (token.IndexOfAny(new char[]
        {
            '+',
            '-',
            '/',
            '*',
            ')',
            ')',
            '{'
        }) == -1 && char.IsUpper(token[0]))
        {
            isReference = true;
        }
        else
        {
            isReference = token[0] == '!';
        }
        // A reference is a token starting with an uppercase letter that contains none of the
        // listed operator characters, or any token starting with '!'.
        if (isReference)
        {
            // A cell that refers to itself is removed from its own dependents, its dependencies
            // are cleared, and an ArgumentException is thrown whose message ends with the token.
            if (token == this.CurrentKey)
            {
                ArrayList arrayList = (ArrayList)this.GetDependentsTable()[token];
                if (arrayList != null && arrayList.IndexOf(token) > -1)
                {
                    arrayList.Remove(token);
                }
                this.ClearDependencies(this.CurrentKey);
                throw new ArgumentException(this.aiek[this.aids] + token);
            }
            string text2 = this.LookupName(token);
            // TrueText and aieh are returned from the lookup without being registered as
            // dependencies; other names have a numeric value normalized unless PreserveText is
            // set.
            if (token != this.TrueText && token != this.aieh)
            {
                if (!this.PreserveText() && text2.Length > 0)
                {
                    double num3;
                    if (double.TryParse(text2.Replace(this.QuoteText, ""), NumberStyles.Any, null, out num3))
                    {
                        text2 = num3.ToString();
                    }
                }
                this.RegisterDependency(token);
            }
            return text2;
        }
        // Braces become parentheses before PrepareFormula, so grouping written with braces is
        // handled the same way as grouping written with parentheses.
        token = token.Replace('{', '(');
        token = token.Replace('}', ')');
        token = this.PrepareFormula(token);
        if (token.EndsWith(marker))
        {
            double num4;
            if (double.TryParse(token.Substring(0, token.Length - 1), NumberStyles.Any, null, out num4))
            {
                double num5 = num4 / 100.0;
                token = num5.ToString();
            }
        }
        if (token == marker)
        {
            return marker;
        }
        return this.ExpandFormulas(token);
    }
    #endregion

}
