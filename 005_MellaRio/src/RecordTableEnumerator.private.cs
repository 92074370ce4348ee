/*
 * Splits a number format string into format tokens and wraps them in a NumberFormatCollection. The
 * constructor builds an ordered list of prototype tokens. Parse tries them at the current
 * position, clones the first one whose MatchTest moves past that position, and continues from the
 * position it returns. JoinToken entries are inserted around General-typed tokens. After
 * ReleaseParsers empties the list, Parse cannot run.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;

internal partial class FormulaParser : XlsObject
{
    /// <summary>
    /// List order is the matching priority, and CharToken, placed last, catches any character.
    /// Parse reaches JoinToken by its position, 17, so adding or removing entries before it changes
    /// what gets inserted.
    /// </summary>
    private List<FormatterBase> records = new List<FormatterBase>();

    public FormulaParser(ExcelObjectFactory factory, object parent)
        : base((IWorkbookApplication)factory, parent)
    {
        records.Add(new GeneralNumberFormatter());
        records.Add(new SectionSeparatorToken());
        records.Add(new StringLiteralToken());
        records.Add(new ExternalReferenceParser());
        records.Add(new ColorToken());
        records.Add(new DateIndexFormatter());
        records.Add(new ConditionToken());
        records.Add(new DateTimeValueFormatter());
        records.Add(new HourFormatter());
        records.Add(new MinuteToken());
        records.Add(new MinutesFormatter());
        records.Add(new DateFormatter());
        records.Add(new SecondToken());
        records.Add(new AmPmToken());
        records.Add(new MillisecondToken());
        records.Add(new TokenParser());
        records.Add(new DigitToken());
        records.Add(new JoinToken());
        records.Add(new DecimalPointToken());
        records.Add(new ThousandsSeparatorToken());
        records.Add(new PercentToken());
        records.Add(new ScientificToken());
        records.Add(new FractionToken());
        records.Add(new TextToken());
        records.Add(new FillToken());
        records.Add(new SpaceToken());
        records.Add(new EscapedCharToken());
        records.Add(new QuotedTextToken());
        records.Add(new CharToken());
    }

    public NumberFormatCollection Parse(string format)
    {
        if (format == null)
            throw new ArgumentNullException("format", "Format string can't be null.");

        int length = format.Length;
        if (length == 0)
            throw new ArgumentException("Format string can't be empty.", "format");

        List<FormatterBase> recs = new List<FormatterBase>();
        int index = 0, i = 0, count = 0;
        FormatterBase candRec;
        while (index < length)
        {
            for (i = 0, count = records.Count; i < count; i++)
            {
                candRec = records[i];
                int t = candRec.MatchTest(format, index);
                if (t > index)
                {
                    // Cloning keeps any matched text that the shared prototype stored, as
                    // CharToken does, before the next match overwrites it.
                    candRec = (FormatterBase)candRec.Clone();

                    if (candRec.Type == TokenKind2.General)
                    {
                        // Two General tokens in a row become Join, General, Join, General, and the
                        // check after the loop then adds a final Join. The JoinToken added here is
                        // the prototype itself, not a clone.
                        if (recs.Count == 0)
                        {
                            recs.Add(records[17]);
                        }
                        else if (recs[recs.Count - 1].Type == TokenKind2.General)
                        {
                            recs.Add(records[17]);
                        }
                    }

                    recs.Add(candRec);
                    index = t;
                    break;
                }
            }
        }

        if (recs.Count > 0 && recs[recs.Count - 1].Type == TokenKind2.General)
        {
            recs.Add(records[17]);
        }

        return new NumberFormatCollection((ExcelObjectFactory)ReservedHandle, this, recs);
    }

    internal void ReleaseParsers()
    {
        if (records != null)
        {
            records.Clear();
        }

        // From here on, Parse on a non-empty string throws NullReferenceException at
        // records.Count.
        records = null;
    }
}
