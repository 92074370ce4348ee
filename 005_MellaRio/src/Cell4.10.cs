/*
 * Handles a spreadsheet cell's content, which lives in the polymorphic AttachedTag slot. That slot
 * can be null, a CellReference3 holding plain text, a CellBlock3 holding a value and record bytes,
 * or a Formula2 holding text plus formatted runs that is registered in the book's formula cache.
 * Values come in through ApplyValue and go out through GetDisplayValue, which turns numbers into
 * dates when the root style is date formatted. Run editing uses copy-on-write, so a cell never
 * changes a Formula2 that other cells still share. Array formulas are defined at an anchor cell,
 * and every other cell in the rectangle gets its own copy of the anchor's record bytes.
 */
using System;
using System.Collections;
using System.Text;

internal partial class Cell4
{
    /// <summary>
    /// Category is set before the value is stored. AttachedTag must already be a CellBlock3, or the
    /// cast throws. Null becomes AngleUnits.Empty and an ErrorValue is stored in its formatted
    /// form. Only non-array, non-error values can reach the number conversion at the end.
    /// </summary>
    internal void ApplyValue(object value, byte category)
    {
        Category(category);
        CellBlock3 block = (CellBlock3)AttachedTag;
        if (value == null)
        {
            block.Value = AngleUnits.Empty;
            return;
        }
        if (value is ErrorValue)
        {
            block.Value = CodeConverter.FormatKind((ErrorValue)value);
            return;
        }
        if (value is Array)
        {
            // With the style flag set, the whole array goes to ArrayHelper. Without it, only the
            // top-left element is kept, and the array needs at least one row holding at least one
            // element.
            if (HasStyleFlag())
            {
                ArrayHelper.ApplyArray(value, this);
                return;
            }
            // The cast accepts only a jagged array, so a rectangular object[,] throws
            // InvalidCastException here.
            object[][] values = (object[][])value;
            if (values[0][0] == null)
            {
                block.Value = AngleUnits.Empty;
                return;
            }
            if (values[0][0] is ErrorValue)
            {
                block.Value = CodeConverter.FormatKind((ErrorValue)values[0][0]);
            }
            else
            {
                block.Value = values[0][0];
            }
            return;
        }
        // Only a boxed double is converted, so a boxed int such as 5 is stored unchanged even when
        // the context converts numbers.
        EvaluationContext context = Book.Book().Settings().Context();
        if (context.ConvertsNumbers() && value is double)
        {
            value = ApplyNumberFormat((double)value);
        }
        block.Value = value;
    }

    /// <summary>
    /// The cell's content gives the result: a CellReference3 gives its Text, a CellBlock3 gives its
    /// inner Value, and any other tag object is used as it is. Under a date format, Int32 values
    /// and non-negative doubles become dates in the book's date system.
    /// </summary>
    public object GetDisplayValue()
    {
        if (AttachedTag == null)
        {
            return null;
        }
        if (AttachedTag is CellReference3)
        {
            return ((CellReference3)AttachedTag).Text;
        }
        object value = AttachedTag;
        if (value is CellBlock3)
        {
            value = ((CellBlock3)AttachedTag).Value;
            if (value == null)
            {
                return null;
            }
        }
        // For example, a boxed int 45000 under a date format becomes ToDate(45000.0, system). A
        // double -1.5 fails the non-negative test and is returned as -1.5, but a negative Int32 is
        // still converted.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Int32)
        {
            if (!ResolveRoot().IsDateFormat())
            {
                return value;
            }
            return DateConverter.ToDate((double)(int)value, Book.Book().Settings().Context().DateSystem());
        }
        if (typeCode == TypeCode.Double && ResolveRoot().IsDateFormat() && (double)value >= 0d)
        {
            return DateConverter.ToDate((double)value, Book.Book().Settings().Context().DateSystem());
        }
        return value;
    }

    public void SetRawValue(object value)
    {
    }

    public bool IsModified()
    {
        return IsPositionSet();
    }

    /// <summary>
    /// With two or more runs, a new Formula2 is registered in the cache and attached. With one run,
    /// the cell stores plain text and takes that run's font through its own style, so the single
    /// run formats the whole cell. With zero runs, only the string is stored.
    /// </summary>
    internal void SetFormulaTokens(string text, ArrayList runs)
    {
        if (runs.Count > 1)
        {
            Formula2 formula = new Formula2(text, (byte[])null);
            formula.SetRuns(runs);
            Book.Formulas().Add(formula);
            AttachedTag = formula;
            return;
        }
        SetStringValue(text);
        if (runs.Count == 1)
        {
            TextRun2 run = (TextRun2)runs[0];
            CellStyle2 style = CreateStyle();
            style.EditableFont().CopyFrom(run.Font());
            Attach(style);
        }
    }

    /// <summary>
    /// Returns the run covering exactly start and length, creating it if absent, and it works only
    /// on string cells. Before runs are touched, the cell must own a private Formula2. A
    /// CellReference3 is removed from the cache and replaced by a new Formula2 built from its text.
    /// The code below needs AttachedTag to be one of these two types.
    /// </summary>
    internal TextRun2 GetReference(int start, int length)
    {
        if (GetTypeTag() != CellKind5.String)
        {
            throw new FormulaException(ErrorCode3.InvalidState, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        Formula2 formula = null;
        if (AttachedTag is Formula2)
        {
            formula = (Formula2)AttachedTag;
            // Copy-on-write step: with one or no other holders, the shared formula is unshared in
            // place. Otherwise this cell gets a copy with count 1, the original's count goes down
            // by one, and the copy is cached, so other sharers keep their runs.
            if (formula.IsShared())
            {
                if (formula.RefCount <= 1)
                {
                    formula.Unshare(this);
                }
                else
                {
                    Formula2 copy = new Formula2(formula.Text, (byte[])null, 1);
                    copy.CopyRuns(formula, this);
                    formula.RefCount--;
                    AttachedTag = copy;
                    formula = copy;
                    Book.Formulas().Add(formula);
                }
            }
        }
        else if (AttachedTag is CellReference3)
        {
            Book.Formulas().Remove(AttachedTag, this);
            formula = new Formula2(((CellReference3)AttachedTag).Text, (byte[])null, 1);
            formula.SetRuns(new ArrayList());
            AttachedTag = formula;
            Book.Formulas().Add(formula);
        }
        ArrayList runs = formula.Runs();
        // Reuse needs both start and length to match. A request for (0, 3) does not reuse an
        // existing (0, 5) run, so a new run is appended alongside it.
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun2 run = (TextRun2)runs[i];
            if (run.Length() == length && run.Start() == start)
            {
                return run;
            }
        }
        // The new run's font is copied from the root style's editable font and then Reset is
        // called on it.
        TextRun2 result = new TextRun2(start, length, Book.Book(), false);
        result.Font().CopyFrom(ResolveRoot().EditableFont());
        result.Font().Reset();
        runs.Add(result);
        return result;
    }

    /// <summary>
    /// Only an unshared Formula2 is interned, keyed by the root font's Key. Afterwards AttachedTag
    /// points to the cache's entry at the returned index rather than to the original object.
    /// </summary>
    internal void Materialize()
    {
        if (!(AttachedTag is Formula2))
        {
            return;
        }
        Formula2 formula = (Formula2)AttachedTag;
        if (formula.IsShared())
        {
            return;
        }
        FormulaCache cache = Book.Formulas();
        int index = cache.Intern(formula, ResolveRoot().EditableFont().Key(), Book.Book());
        AttachedTag = cache.Items[index];
    }

    public bool HasFormula2()
    {
        return AttachedTag is Formula2;
    }

    /// <summary>
    /// Returns null, not an empty array, when the cell holds no Formula2, so callers must check for
    /// null.
    /// </summary>
    public TextRun2[] GetReferences()
    {
        if (!HasFormula2())
        {
            return null;
        }
        Formula2 formula = (Formula2)AttachedTag;
        ArrayList runs = formula.GetRuns(Book.Book(), this);
        TextRun2[] result = new TextRun2[runs.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (TextRun2)runs[i];
        }
        return result;
    }

    /// <summary>
    /// Each part's text is the substring of the formula text given by the run's Start and Length,
    /// and Substring throws if a run goes past the text's end. A run without an explicit font takes
    /// the CreateStyle style's editable font, and a plain cell yields one part with Text() and the
    /// style's Font().
    /// </summary>
    internal ArrayList GetRichTextRuns()
    {
        ArrayList result = new ArrayList();
        CellStyle2 style = CreateStyle();
        if (HasFormula2())
        {
            Formula2 formula = (Formula2)AttachedTag;
            ArrayList runs = formula.GetRuns(Book.Book(), this);
            for (int i = 0; i < runs.Count; i++)
            {
                TextRun2 run = (TextRun2)runs[i];
                TextRun3 part = new TextRun3();
                part.Text = formula.Text.Substring(run.Start(), run.Length());
                part.Format = run.ExplicitFont() == null ? style.EditableFont() : run.Font();
                result.Add(part);
            }
            return result;
        }
        TextRun3 single = new TextRun3();
        single.Text = Text();
        single.Format = style.Font();
        result.Add(single);
        return result;
    }

    /// <summary>
    /// Unlike GetRichTextRuns, this uses the ResolveRoot style and gives each part a fresh
    /// FontInfo4 filled by CopyFrom. If a run has no explicit font and there is no default font,
    /// Format is left unset. Plain cells use DisplayText() instead of Text().
    /// </summary>
    internal ArrayList GetFormattedRuns()
    {
        ArrayList result = new ArrayList();
        CellStyle2 style = ResolveRoot();
        if (HasFormula2())
        {
            Formula2 formula = (Formula2)AttachedTag;
            ArrayList runs = formula.GetRuns(Book.Book(), this);
            FontInfo4 defaultFont = style.Font();
            for (int i = 0; i < runs.Count; i++)
            {
                TextRun2 run = (TextRun2)runs[i];
                TextRun3 part = new TextRun3();
                part.Text = formula.Text.Substring(run.Start(), run.Length());
                FontInfo4 font = run.ExplicitFont();
                if (font == null)
                {
                    font = defaultFont;
                }
                if (font != null)
                {
                    part.Format = new FontInfo4(Book.Book(), (object)null, false);
                    part.Format.CopyFrom(font);
                }
                result.Add(part);
            }
            return result;
        }
        TextRun3 single = new TextRun3();
        single.Text = DisplayText();
        FontInfo4 cellFont = style.Font();
        if (cellFont != null)
        {
            single.Format = new FontInfo4(Book.Book(), (object)null, false);
            single.Format.CopyFrom(cellFont);
        }
        result.Add(single);
        return result;
    }

    /// <summary>
    /// The block's own Data is read into the table first and the shape's data second, when a shape
    /// exists, with -1, -1 passed both times. AttachedTag must be a CellBlock3.
    /// </summary>
    internal void ApplyFormatting(Hashtable table)
    {
        CellBlock3 block = (CellBlock3)AttachedTag;
        BinaryCodecHelper.ReadHashtable(block.Data, -1, -1, table, Book.Book());
        if (block.Shape() != null)
        {
            BinaryCodecHelper.ReadHashtable(block.Shape().Data(), -1, -1, table, Book.Book());
        }
    }

    /// <summary>
    /// Column is passed as the row part of the position, matching FindMatchingItem, which compares
    /// Column against AnchorRow.
    /// </summary>
    internal bool HasMergedRange()
    {
        return Book.Sheet().IsMerged(Column, columnIndex);
    }

    internal CellRange3 GetMergedArea()
    {
        return Book.Sheet().GetMergedRange(Book, Column, columnIndex);
    }

    /// <summary>
    /// Linear scan that returns the first merged item anchored at this cell, or null when none is.
    /// </summary>
    internal CellValue4 FindMatchingItem()
    {
        MergedRangeCollection ranges = Book.Worksheet().MergedRanges();
        for (int i = 0; i < ranges.Count; i++)
        {
            CellValue4 item = ranges.ItemAt(i);
            if (item.AnchorRow() == Column && item.AnchorColumn() == columnIndex)
            {
                return item;
            }
        }
        return null;
    }

    internal string GetLabel()
    {
        return string.Empty;
    }

    internal void SetName(string name)
    {
    }

    /// <summary>
    /// Runs only when the extended flag is set. It detaches the block's shape, then spreads its
    /// data to the cells in the shape's bounds. A cell is skipped when it is missing, has no value,
    /// fails the IsToken check with type 1, or has its anchor somewhere other than this cell.
    /// </summary>
    internal void CopyContent()
    {
        if (!HasExtendedFlag())
        {
            return;
        }
        CellBlock3 block = (CellBlock3)AttachedTag;
        // The bytes and bounds are taken before SetShape(null), because after that the shape can
        // no longer be reached through the block.
        byte[] data = new byte[block.Shape().Data().Length];
        Array.Copy(block.Shape().Data(), data, data.Length);
        CellBounds bounds = block.Shape().Bounds();
        int left = bounds.Left;
        int right = bounds.Right;
        int top = bounds.Top;
        int bottom = bounds.Bottom;
        block.SetShape(null);
        for (int x = left; x <= right; x++)
        {
            for (int y = top; y <= bottom; y++)
            {
                Cell4 cell = Book.GetCell(x, y);
                if (cell == null || !cell.HasCellValue())
                {
                    continue;
                }
                CellBlock3 target = (CellBlock3)cell.AttachedTag;
                if (!Book.Book().ArrayFormulas().IsToken((byte)1, target.Data))
                {
                    continue;
                }
                int anchorRow = 0;
                int anchorColumn = 0;
                Book.Book().ArrayFormulas().GetAnchor(target.Data, out anchorRow, out anchorColumn);
                if (anchorRow != Column || anchorColumn != columnIndex)
                {
                    continue;
                }
                // Each target gets its own buffer, passed to ReadSized with that cell's position,
                // so no two cells share an array.
                byte[] copy = new byte[data.Length];
                Array.Copy(data, copy, data.Length);
                BinaryCodecHelper.ReadSized(copy, -1, -1, cell.Column, cell.columnIndex, Book.Book());
                target.Data = copy;
            }
        }
    }

    /// <summary>
    /// Defines an array formula anchored here over rows by columns and throws when either count is
    /// zero or negative. The anchor is reset and defined first, then every other cell in the
    /// rectangle is reset and given a copy of the anchor's bytes. For example, rows 2 and columns 3
    /// anchored at (5,1) fill (5,2), (5,3), (6,1), (6,2) and (6,3), which is five cells.
    /// </summary>
    internal void SetTextAt(string formula, int rows, int columns)
    {
        if (rows <= 0 || columns <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        ResetContent();
        string text = formula.Trim();
        Book.Book().ArrayFormulas().Define(this, text, rows, columns);
        if (Book.Book().Settings().TrackChanges)
        {
            Book.Book().Settings().ChangedCells.Add(this);
        }
        // The bytes are read once, after ResetContent and Define, so the copies reflect the state
        // those calls leave.
        byte[] data = GetRecordBytes();
        for (int row = Column; row < Column + rows; row++)
        {
            for (int col = columnIndex; col < columnIndex + columns; col++)
            {
                if (row == Column && col == columnIndex)
                {
                    continue;
                }
                Cell4 cell = Book.GetOrCreateCell(row, col, false);
                cell.ResetContent();
                byte[] copy = new byte[data.Length];
                Array.Copy(data, copy, data.Length);
                cell.AttachedTag = new CellBlock3((string)null, copy, (object)null);
                if (cell.Book.Book().Settings().TrackChanges)
                {
                    cell.Book.Book().Settings().ChangedCells.Add(cell);
                }
            }
        }
    }

    /// <summary>
    /// The row count comes from the Left..Right span and the column count from Top..Bottom. For
    /// example, Left 2, Right 4, Top 0, Bottom 1 gives 3 rows and 2 columns. Unlike SetTextAt, no
    /// other cells are filled and no changes are tracked, and the range becomes the shape's bounds.
    /// </summary>
    internal byte[] ExportRange(string formula, CellBounds range)
    {
        int rows = range.Right - range.Left + 1;
        int columns = range.Bottom - range.Top + 1;
        if (rows <= 0 || columns <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        ResetContent();
        Book.Book().ArrayFormulas().Define(this, formula.Trim(), rows, columns);
        CellBlock3 block = (CellBlock3)AttachedTag;
        block.Shape().SetBounds(range);
        return block.Data;
    }

    /// <summary>
    /// The bytes are copied, so later writes to the caller's array do not reach this cell.
    /// </summary>
    internal void SetBytes(byte[] data)
    {
        byte[] copy = new byte[data.Length];
        Array.Copy(data, copy, data.Length);
        AttachedTag = new CellBlock3((string)null, copy, (object)null);
    }

    /// <summary>
    /// Only a CellBlock3 has its Cache dropped, and any other tag is left as it is.
    /// </summary>
    internal void ClearData()
    {
        if (AttachedTag is CellBlock3)
        {
            CellBlock3 block = (CellBlock3)AttachedTag;
            block.Cache = null;
        }
    }

    /// <summary>
    /// Joins the position, the kind name, the Text when the cell is not a formula, and DisplayText2
    /// when it has a value, with fixed separator pieces between them.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        stringBuilder.Append(FormatPosition());
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        stringBuilder.Append(SpreadsheetEnumLabels.GetTextDirectionName(GetKind()));
        if (GetKind() != CellKind6.Formula)
        {
            stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + Text());
        }
        if (HasCellValue())
        {
            stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + DisplayText2());
        }
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        return stringBuilder.ToString();
    }
}

internal partial class CellState
{
    internal int Version;

    internal object SavedContent;

    /// <summary>
    /// Takes a snapshot of ComputePosition's result and the current AttachedTag. No copy of the
    /// content object is made here.
    /// </summary>
    internal CellState(Cell4 cell)
    {
        Version = cell.ComputePosition();
        SavedContent = cell.AttachedTag;
    }
}
