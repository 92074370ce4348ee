/*
 * Implements a combo-box shape whose list source is held as compiled formula bytes, with the
 * selected index kept as a ushort plus a separate flag, a width and a modified flag. Setting Text
 * compiles the text into a reference formula, or into a name token when it matches a defined name,
 * and falls back to the formula parser if anything throws. Getting Text turns the bytes back into
 * text. Item count, current entry and selected text all come from the range read out of those
 * bytes, unless an explicit Items array is present, which takes priority. Setting SelectedIndex
 * first writes the 1-based choice into the linked cell from Data2, then validates the value
 * against the ushort range and ItemCount.
 */
using System;

internal class ComboBoxShape : ShapeBase
{
    private object context;
    private byte[] listFormula;
    internal string[] Items;
    private ushort selectedIndex;
    private bool hasSelection;
    private bool isModified;
    private ushort width = (ushort)8;

    internal ComboBoxShape(ShapeHost host)
      : base(host, RecordKind2.ComboBox, (object)host)
    {
        this.width = (ushort)8;
        this.hasSelection = false;
    }

    /// <summary>
    /// Unlike the other constructor, this one flags the owner as modified; width still comes from
    /// the field initializer.
    /// </summary>
    internal ComboBoxShape(ShapeHost host, object shapeContext)
      : base(host, RecordKind2.ComboBox, (object)host)
    {
        this.context = shapeContext;
        this.GetHost().GetOwner().SetModified(true);
    }

    internal object Context
    {
        get
        {
            return this.context;
        }
    }

    public string Text
    {
        get
        {
            if (this.listFormula == null)
            {
                return null;
            }
            // Renders the whole token buffer back to formula text, starting at offset 0.
            string formula = this.SourceInfo().GetFormulaReader().ToText(0, this.listFormula.Length, this.listFormula, 0, 0, false);
            if (formula == null)
            {
                return formula;
            }
            // An empty result is returned here so the first-character check below never indexes an
            // empty string.
            if (!(formula != ""))
            {
                return formula;
            }
            // Drops a leading '=' so the text round-trips with the setter, for example "=A1:A5"
            // becomes "A1:A5".
            if ((int)formula[0] == 61)
            {
                return formula.Substring(1);
            }
            return formula;
        }
        set
        {
            // Null or empty clears the source and returns early, so any Items array set earlier
            // stays in place.
            if (value == null || value == "")
            {
                this.listFormula = (byte[])null;
                return;
            }
            try
            {
                bool isReference;
                // isReference reports whether the text compiled to a cell reference; only then are
                // the compiled bytes kept as they are.
                byte[] compiled = FormulaCompiler.Compile(this.SourceInfo(), this.SourceDetails().GetName(), value, false, true, false, out isReference);
                if (isReference)
                {
                    this.listFormula = compiled;
                }
                else
                {
                    // Otherwise the text is looked up as a name; element 1 of the result is the
                    // name's index, or -1 when no name matches.
                    int[] numArray = this.SourceInfo().GetNameTable().Find(this.SourceDetails().GetName(), value, false, false);
                    int result = numArray[1];
                    if (result == -1)
                    {
                        this.listFormula = (byte[])null;
                    }
                    else
                    {
                        // Builds a five-byte token: tag byte 35, then the 1-based name index in
                        // the next two bytes, with the last two bytes left zero. For example,
                        // index 4 stores bytes 5 and 0 on a little-endian machine.
                        byte[] nameToken = new byte[5];
                        nameToken[0] = (byte)35;
                        Array.Copy((Array)BitConverter.GetBytes(result + 1), 0, (Array)nameToken, 1, 2);
                        this.listFormula = nameToken;
                    }
                }
            }
            catch
            {
                // Any exception from compiling or the name lookup lands here, and the text is
                // reparsed with an '=' prefix.
                this.listFormula = this.SourceInfo().GetFormulaParser().Parse("=" + value, 0, 0, ParseOptions.None, TokenKind6.Default, false, false);
            }
            // Clears Items so that counts and text are taken from the new source.
            this.Items = (string[])null;
        }
    }

    internal byte[] CachedBytes
    {
        get
        {
            return this.listFormula;
        }
        set
        {
            this.listFormula = value;
        }
    }

    internal CellRange ParsedRange
    {
        get
        {
            bool isValid;
            // The validity flag is discarded, so callers get whatever range the reader produces.
            return RangeReader.Read(this.SourceInfo(), this.listFormula, 0, 0, 0, out isValid);
        }
    }

    internal int ItemCount
    {
        get
        {
            // An explicit Items array overrides the formula when counting.
            if (this.Items != null)
            {
                return this.Items.Length;
            }
            if (this.listFormula == null)
            {
                return 0;
            }
            CellRange range = this.ParsedRange;
            // Counts rows only and ignores the column span, for example rows 2 to 6 give 5 items.
            return range.LastRow - range.FirstRow + 1;
        }
    }

    public int SelectedIndex
    {
        get
        {
            if (!this.hasSelection)
            {
                // -1 signals that no item is selected, whatever selectedIndex still holds.
                return -1;
            }
            return (int)this.selectedIndex;
        }
        set
        {
            // Data2 holds the linked-cell reference, if there is one; its first cell receives the
            // choice.
            byte[] linkedCell = this.Data2();
            if (linkedCell != null)
            {
                bool isValid = false;
                CellRange range = RangeReader.Read(this.SourceInfo(), linkedCell, 0, 0, 0, out isValid);
                if (isValid)
                {
                    if (value < 0)
                    {
                        this.SourceDetails().GetWorksheet().GetCell(range.FirstRow, range.FirstColumn, false).SetValue((string)null);
                    }
                    else
                    {
                        // The cell stores the index as 1-based, so value 2 writes 3; any negative
                        // value clears the cell instead.
                        this.SourceDetails().GetWorksheet().GetCell(range.FirstRow, range.FirstColumn, false).SetValue(value + 1);
                    }
                }
            }
            // -1 deselects after the linked cell has been cleared; other negatives fall through to
            // the exception.
            if (value == -1)
            {
                this.hasSelection = false;
                return;
            }
            if (value < 0 || value > (int)ushort.MaxValue)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硹븻즈䌽噿岁颵葷㜹\u61fb孭緯Ṱ眲뢴겶༸佺䁼㙾ꍀ䡂旄὆᱈窊저\ud18c⍎䙐흒㕔뱖绘\ue55aᵜﱞ", 7));
            }
            // The index must lie inside the list, so with 5 items only 0 to 4 are accepted.
            if (value >= this.ItemCount)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硹븻즈䌽噿岁颵葷㜹\u61fb孭緯Ṱ眲뢴겶༸佺䁼㙾ꍀ䡂旄὆᱈窊저\ud18c⍎䙐흒㕔뱖绘\ue55aᵜﱞ", 7));
            }
            this.selectedIndex = (ushort)value;
            this.hasSelection = true;
        }
    }

    /// <summary>
    /// Skips the linked cell, the range check and the count check; the cast keeps only the low 16
    /// bits of index.
    /// </summary>
    internal void SetSelectedIndexDirect(int index)
    {
        this.selectedIndex = (ushort)index;
        this.hasSelection = true;
    }

    public string SelectedText
    {
        get
        {
            // Reads the array entry when Items is set and the index lies inside it; otherwise the
            // value comes from the worksheet cell.
            if (this.Items != null && this.hasSelection && (int)this.selectedIndex < this.Items.Length)
            {
                return this.Items[(int)this.selectedIndex];
            }
            EvaluationContext entry = this.CurrentEntry;
            if (entry == null)
            {
                // Returns an empty string, not null, when no entry can be located.
                return "";
            }
            return entry.GetText();
        }
    }

    internal EvaluationContext CurrentEntry
    {
        get
        {
            if (this.listFormula == null)
            {
                return (EvaluationContext)null;
            }
            if (!this.hasSelection)
            {
                return (EvaluationContext)null;
            }
            // Starts from the shape's own worksheet and switches sheets only if the formula names
            // another one.
            Workbook3 worksheet = this.SourceDetails().GetWorksheet();
            bool isValid;
            CellRange range = RangeReader.Read(this.SourceInfo(), this.listFormula, 0, 0, 0, out isValid);
            // A result other than -1 is an external-sheet reference, which is mapped to a workbook
            // sheet index.
            int reference = ArrayCalculationEngine.GetReferenceIndex(this.SourceInfo(), this.listFormula, 0);
            if (reference != -1)
            {
                int sheetIndex = this.SourceInfo().GetExternSheets().GetSheetIndex(reference);
                // A sheet index outside the workbook yields null rather than an exception.
                if (sheetIndex < 0 || sheetIndex >= this.SourceInfo().Count)
                {
                    return (EvaluationContext)null;
                }
                worksheet = this.SourceInfo().GetSheet(sheetIndex).GetWorksheet();
            }
            // The entry is the cell selectedIndex rows below the first row of the range, in its
            // first column.
            return worksheet.GetCell(range.FirstRow + (int)this.selectedIndex, range.FirstColumn, false);
        }
    }

    public bool IsModified
    {
        get
        {
            return this.isModified;
        }
        set
        {
            this.isModified = value;
        }
    }

    public int Width
    {
        get
        {
            return (int)this.width;
        }
        set
        {
            // The cast keeps only the low 16 bits, so values outside 0 to 65535 wrap.
            this.width = (ushort)value;
        }
    }

    internal void CopyState(ComboBoxShape source, CopyContext copyContext)
    {
        base.CopyFrom((ShapeBase)source, copyContext);
        this.width = source.width;
        this.isModified = source.isModified;
        // The formula is translated from the source's workbook context into this one's instead of
        // sharing the bytes.
        this.listFormula = FormulaCopier.Copy(source.SourceInfo(), this.SourceInfo(), source.listFormula, 0, 0, 0);
        this.selectedIndex = source.selectedIndex;
        this.hasSelection = source.hasSelection;
        if (source.Items == null)
            return;
        // The array reference itself is assigned, so both shapes share one Items array; a null
        // source leaves this shape's Items untouched.
        this.Items = source.Items;
    }
}
