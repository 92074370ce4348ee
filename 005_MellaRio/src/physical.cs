/*
 * FormulaEntry holds one formula for a sheet index: its raw text, its parsed bytes, a token list
 * and a cache settings object with one cache item. ParseFormula and GetFormulaText each register
 * the entry with the workbook's row collection through sqx(this), call the parser or renderer,
 * then clear it with sqx(null). FormatReference and AppendReference turn a token into text by
 * looking up a cached value in the sheet's CacheDefinition, while FindTokenIndex goes the other
 * way, from a name to a token, adding one when needed. Every lookup uses the stored sheet index to
 * pick the definition from Workbook.akzw. LineDrawer passes drawing calls on to a RenderContext.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System;
using MellaRio;
using System.Diagnostics.CodeAnalysis;
using System.Text;

internal class FormulaEntry
    {
        // Fields
        internal Workbook4 Workbook;
        /// <summary>
        /// Picks the CacheDefinition in Workbook.akzw that every reference lookup reads; it is also
        /// ORed with 0x400 into the cache item's jlz when an entry is built.
        /// </summary>
        private int sheetIndex;
        internal string formulaString;
        /// <summary>
        /// Raw formula text from ParseFormula or SetValueText; GetFormulaText returns it when there
        /// are no parsed bytes or rendering throws.
        /// </summary>
        private string valueText;
        /// <summary>
        /// Parsed form produced by lup; while it is null, GetFormulaText returns valueText instead
        /// of rendering.
        /// </summary>
        internal byte[] formulaData;
        /// <summary>
        /// Each token holds TokenInfo items whose aeov is an index into the sheet's apge value
        /// list; FindTokenIndex appends to this list.
        /// </summary>
        internal FormulaTokenList tokens;
        internal CacheSettings cacheSettings;
        internal int index = -1;

        internal int GetSheetIndex()
        {
            return this.sheetIndex;
        }

        internal void SetSheetIndex(int value)
        {
            this.sheetIndex = value;
        }

        /// <summary>
        /// The sheet index is read from the record before the cache item is built, so jlz below
        /// includes it; a flag value other than the two tested leaves jly at its default.
        /// </summary>
        internal FormulaEntry(Workbook4 workbook, CellRecord9 record, string formula, string text, FlagSet flags, int value)
        {
            this.Workbook = workbook;
            this.tokens = new FormulaTokenList();
            this.sheetIndex = record.qdf();
            this.cacheSettings = new CacheSettings();
            this.cacheSettings.anhs = (byte)record.qdi();
            CacheFieldItem item = new CacheFieldItem();
            this.cacheSettings.anhw.Add(item);
            if (flags == FlagSet.ZeroBasedWorksheetReference)
            {
                item.jly = 2;
            }
            else if (flags == FlagSet.AbsoluteDsgref)
            {
                item.jly = 0;
            }
            // For example, sheet index 3 gives 3 | 0x400 = 0x403 (1027).
            item.jlz = (ushort)(this.GetSheetIndex() | 0x400);
            item.jmp(1);
            item.jma = new ArrayList();
            // The item's jma list holds only the value passed in.
            item.jma.Add(value);
            this.formulaString = formula;
        }

        /// <summary>
        /// Here sheetIndex is still 0 when jlz is computed, so jlz is 0x400; SetSheetIndex and
        /// ParseFormula do not recompute it.
        /// </summary>
        internal FormulaEntry(Workbook4 workbook)
        {
            this.Workbook = workbook;
            this.cacheSettings = new CacheSettings();
            this.tokens = new FormulaTokenList();
            CacheFieldItem item = new CacheFieldItem();
            this.cacheSettings.anhw.Add(item);
            item.jlz = (ushort)(this.GetSheetIndex() | 0x400);
            item.jmp(1);
        }

        internal void ParseFormula(int sheetIndex, string formula)
        {
            RowCollection rows = this.Workbook.akzj.ackk;
            // The entry is registered before parsing and cleared with sqx(null) once lup returns;
            // the sheet index is stored first, before lup runs.
            rows.sqx(this);
            this.sheetIndex = sheetIndex;
            this.formulaData = rows.ssv().lup(formula, 0, 0, default(CalcFlags), CellFormat8.Formula, false, false);
            rows.sqx(null);
            this.valueText = formula;
        }

        /// <summary>
        /// Resolves the token's first TokenInfo to a cached value and returns its text, wrapped in
        /// single quotes when IsNumericText is true; only mode 1 adds the sheet name and the fixed
        /// pieces around the name.
        /// </summary>
        internal string FormatReference(int tokenIndex, int mode)
        {
            Workbook4 book = this.Workbook;
            CacheDefinition sheet = (CacheDefinition) book.akzw[this.GetSheetIndex()];
            FormulaTokenList tokenList = this.tokens;
            TokenRef tokenRef = tokenList.qaw(tokenIndex);
            CacheValue cell = (CacheValue) sheet.apge[(int)tokenRef.apga().avoy(0).aeov];
            object value = cell.lnf;
            string name = "";
            if (value != null)
            {
                name = value.ToString();
            }
            else
            {
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            if (CellValueHelper.IsNumericText(name))
            {
                name = '\'' + name + '\'';
            }
            if (mode != 1)
            {
                return name;
            }
            string sheetName = sheet.apgc;
            if (CellValueHelper.IsNumericText(sheetName))
            {
                sheetName = '\'' + sheetName + '\'';
            }
            // The sheet name is quoted under the same IsNumericText test as the value name.
            return sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }

        /// <summary>
        /// Same lookup as FormatReference, but writes into the caller's builder and quotes on
        /// FormulaTextHelper.jtz; with the sheet included, a sheet Data and name Total give
        /// Data[Total] when neither needs quoting.
        /// </summary>
        internal void AppendReference(StringBuilder builder, int tokenIndex, bool withSheet)
        {
            Workbook4 book = this.Workbook;
            CacheDefinition sheet = (CacheDefinition) book.akzw[this.GetSheetIndex()];
            FormulaTokenList tokenList = this.tokens;
            TokenRef tokenRef = tokenList.qaw(tokenIndex);
            CacheValue cell = (CacheValue) sheet.apge[(int)tokenRef.apga().avoy(0).aeov];
            if (withSheet)
            {
                string sheetName = sheet.apgc;
                if (FormulaTextHelper.jtz(sheetName))
                {
                    builder.Append('\'');
                    builder.Append(sheetName);
                    builder.Append('\'');
                }
                else
                {
                    builder.Append(sheetName);
                }
                builder.Append('[');
            }
            string name = "";
            if (cell.lnf != null)
            {
                name = cell.lnf.ToString();
            }
            else
            {
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            }
            if (FormulaTextHelper.jtz(name))
            {
                builder.Append('\'');
                builder.Append(name);
                builder.Append('\'');
            }
            else
            {
                builder.Append(name);
            }
            if (withSheet)
            {
                builder.Append(']');
            }
        }

        /// <summary>
        /// Upper-cases the text, keeps only what lies between the last '[' and a final ']', then
        /// drops enclosing quotes. For example, "Sales[q1]" becomes "SALES[Q1]", bracket is 5,
        /// Substring(6, 2) gives "Q1". Returns -1 if the sheet is null or no cached value text
        /// matches.
        /// </summary>
        internal int FindTokenIndex(string reference)
        {
            string name = reference.ToUpper();
            if (name[name.Length - 1] == ']')
            {
                int bracket = name.LastIndexOf('[');
                if (bracket != -1)
                {
                    name = name.Substring(bracket + 1, name.Length - 2 - bracket);
                }
            }
            if (name != null && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            Workbook4 book = this.Workbook;
            FormulaTokenList tokenList = this.tokens;
            int result = -1;
            CacheDefinition sheet = (CacheDefinition) book.akzw[this.GetSheetIndex()];
            if (sheet == null)
            {
                return result;
            }
            ArrayList values = sheet.apge;
            for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
            {
                CacheValue cell = (CacheValue) values[valueIndex];
                string cellName;
                if (cell.lnf != null)
                {
                    cellName = cell.lnf.ToString().ToUpper();
                }
                else
                {
                    cellName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                }
                // Values are compared upper-cased, so the match ignores case; the first matching
                // position wins.
                if (!cellName.Equals(name))
                {
                    continue;
                }
                // The result == -1 condition ends the outer loop once a token is found, because
                // the break only leaves the inner loop.
                for (int tokenIndex = 0; tokenIndex < tokenList.Count && result == -1; tokenIndex++)
                {
                    TokenRef tokenRef = tokenList.qaw(tokenIndex);
                    for (int itemIndex = 0; itemIndex < tokenRef.apga().Count; itemIndex++)
                    {
                        TokenInfo info = tokenRef.apga().avoy(itemIndex);
                        // A token counts as matching if any of its items points at this value
                        // position, not just the first.
                        if (info.aeov == valueIndex)
                        {
                            result = tokenIndex;
                            break;
                        }
                    }
                }
                if (result == -1)
                {
                    // The new token's index is the count before the append; with 4 tokens, 4 is
                    // returned and the list grows to 5.
                    result = tokenList.Count;
                    tokenList.qaw(new TokenRef(this.GetSheetIndex(), valueIndex));
                }
                return result;
            }
            return result;
        }

        /// <summary>
        /// Renders formulaData through ansp while the entry is registered; any exception, including
        /// from rendering, falls back to valueText.
        /// </summary>
        public string GetFormulaText()
        {
            string result;
            try
            {
                if (this.formulaData == null)
                {
                    result = this.valueText;
                }
                else
                {
                    RowCollection rows = this.Workbook.akzj.ackk;
                    rows.sqx(this);
                    string text = rows.sqy().ansp(0, this.formulaData, 0, 0, false);
                    rows.sqx(null);
                    result = text;
                }
            }
            catch
            {
                result = this.valueText;
            }
            return result;
        }

        internal void SetValueText(string value)
        {
            this.valueText = value;
        }

        internal string GetValueText()
        {
            return this.valueText;
        }
}
/// <summary>
/// Each overload passes the pen and geometry on to the matching call on the given RenderContext.
/// </summary>
internal class LineDrawer : LineDrawerBase
{
    public void __n5feceb66ffc86f38d952786c(RenderContext context, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        context.__n5feceb66ffc86f38d952786c(pen, x, y, width, height, startAngle, sweepAngle);
    }

    public void __n5feceb66ffc86f38d952786c(RenderContext context, Pen pen, CustomLineCap startCap, CustomLineCap endCap, PointF[] points, int offset, int segments, float tension)
    {
        context.__n5feceb66ffc86f38d952786c(pen, points, offset, segments, tension);
    }

    public void __n5feceb66ffc86f38d952786c(RenderContext context, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2)
    {
        // Line segments go to a differently named method on the context than arcs, curves and
        // paths do.
        context.__n6b86b273ff34fce19d6b804e(pen, x1, y1, x2, y2);
    }

    public void __n5feceb66ffc86f38d952786c(RenderContext context, Pen pen, CustomLineCap startCap, CustomLineCap endCap, GraphicsPath path)
    {
        context.__n5feceb66ffc86f38d952786c(pen, path);
    }

    public void __n5feceb66ffc86f38d952786c(PointF point)
    {
    }
}
