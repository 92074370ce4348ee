/*
 * Holds a cell's value in two forms that are converted between lazily: a decoded object in
 * cellValue and an encoded byte array in data. Reading Value decodes the bytes when no object is
 * cached, and reading Bytes encodes the object when no bytes exist. Setting Value drops the bytes,
 * while setting Bytes or Text re-decodes the object at once, so each write leaves one form to be
 * derived from the other. Encoding, decoding and Text go through the owner's workbook and
 * position, so those members need a non-null owner.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValue2
{
    // Fields
    private byte[] data;
    private object cellValue;
    private FieldKind valueType;
    private CellOwner owner;
    /// <summary>
    /// The bounds default to the full range of double, the same values as double.MinValue and
    /// double.MaxValue.
    /// </summary>
    internal double MinValue = -1.7976931348623157E+308;
    internal double MaxValue = 1.7976931348623157E+308;
    private bool isActive = true;

    // Methods
    internal CellValue2(CellOwner owner)
    {
        this.owner = owner;
    }

    internal CellValue2(CellOwner owner, FieldKind valueType, object initialValue)
    {
        this.owner = owner;
        this.Value = initialValue;
        // This assigns the field rather than the ValueType property, so a Formula or Range kind
        // does not null out the initial value set just above.
        this.valueType = valueType;
    }

    /// <summary>
    /// Copies the value state from source. Its bytes are transformed from the source context to the
    /// target context for the given row and column, then relocated through the name map unless the
    /// cell source is null, skips relocation or has no map. When source has no bytes, this instance
    /// keeps whatever bytes it already held.
    /// </summary>
    internal void Serialize(CellValue2 source, ReadContext sourceContext, ReadContext targetContext, CellSource cellSource, int row, int column)
    {
        this.cellValue = source.cellValue;
        this.isActive = source.isActive;
        this.valueType = source.valueType;
        if (source.data != null)
        {
            this.data = ByteTransformer.Transform(sourceContext, targetContext, source.data, -1, row, column);
            if (cellSource != null && !cellSource.SkipRelocation && cellSource.NameMap != null)
            {
                ArrayLocator.Relocate(this.data, -1, this.data.Length, cellSource.NameMap, targetContext);
            }
        }
    }

    internal void SetNumber(double number)
    {
        this.cellValue = number;
    }

    /// <summary>
    /// A null value returns without touching data. A string with the prefix from
    /// RecordTableEnumerator.Decode is parsed as a formula at the owner's coordinates. If those
    /// coordinates are null, data stays unset, so Bytes can still return null. Any other value goes
    /// to ArrayLocator.Encode.
    /// </summary>
    internal void EncodeValue()
    {
        if (this.cellValue == null)
        {
            return;
        }
        string text = this.cellValue as string;
        if (text != null && text.StartsWith(RecordTableEnumerator.Decode("", 7)))
        {
            int[] coord = this.owner.Position.Coordinates;
            if (coord != null)
            {
                this.data = this.owner.Workbook.FormulaParser.Parse(text, coord[0], coord[1], CalcDefaults.Default, CalcOptions.Standard, true, true);
            }
            return;
        }
        this.data = ArrayLocator.Encode(this.owner.Workbook, this.cellValue);
    }

    internal void DecodeValue()
    {
        if (this.data == null)
        {
            return;
        }
        // A 4-byte array in extended format, or a 2-byte array otherwise, is not decoded, and
        // cellValue stays null.
        if (this.owner.Workbook.Settings.IsExtendedFormat)
        {
            if (this.data.Length == 4)
            {
                return;
            }
        }
        else if (this.data.Length == 2)
        {
            return;
        }
        // Constant decoding is tried first. Only a null result falls through to formatting the
        // bytes as formula text at the owner's coordinates.
        this.cellValue = ArrayLocator.Decode(this.owner.Workbook, this.data, -1);
        if (this.cellValue != null)
        {
            return;
        }
        int[] coord = this.owner.Position.Coordinates;
        if (coord == null)
        {
            return;
        }
        this.cellValue = this.owner.Workbook.FormulaFormatter.Format(-1, this.data, coord[0], coord[1], true);
    }

    /// <summary>
    /// Only the encoded bytes are shifted; a cached cellValue is left as it was.
    /// </summary>
    internal void ApplyEncoding(bool relative, int row, int column)
    {
        if (this.data != null)
        {
            this.data = FormulaShifter.Shift(relative, this.data, -1, row, column, true);
        }
    }

    // Properties
    public object Value
    {
        get
        {
            // If decoding yields null, later reads decode again each time.
            if (this.cellValue == null)
            {
                this.DecodeValue();
            }
            return this.cellValue;
        }
        set
        {
            this.cellValue = value;
            // Clearing the bytes makes the next Bytes read re-encode the new value.
            this.data = null;
        }
    }

    public FieldKind ValueType
    {
        get
        {
            return this.valueType;
        }
        set
        {
            this.valueType = value;
            // Dropping the cached object for these kinds makes the next Value read re-derive it
            // from the bytes.
            if (value == FieldKind.Formula || value == FieldKind.Range)
            {
                this.cellValue = null;
            }
        }
    }

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    /// <summary>
    /// Reads the field directly, so it never triggers decoding. An int or double is returned as a
    /// number, and a DateTime becomes a serial using the workbook's 1904 setting. Null, strings and
    /// any other type give 0.
    /// </summary>
    internal double NumericValue
    {
        get
        {
            if (this.cellValue == null)
            {
                return 0.0;
            }
            if (this.cellValue is int)
            {
                return (int)this.cellValue;
            }
            if (this.cellValue is double)
            {
                return (double)this.cellValue;
            }
            if (this.cellValue is DateTime)
            {
                return DateConverter.ToSerial((DateTime)this.cellValue, this.owner.Workbook.Settings.Options.Date1904);
            }
            return 0.0;
        }
    }

    /// <summary>
    /// Bytes take precedence: any non-constant encoding counts as a formula. With no bytes, only a
    /// string with the decoded prefix counts.
    /// </summary>
    internal bool IsFormula
    {
        get
        {
            if (this.data != null)
            {
                return !ArrayLocator.IsConstant(this.owner.Workbook, this.data, -1, false);
            }
            string text = this.cellValue as string;
            if (text == null)
            {
                return false;
            }
            return text.StartsWith(RecordTableEnumerator.Decode("", 0));
        }
    }

    internal byte[] Bytes
    {
        get
        {
            if (this.data == null)
            {
                this.EncodeValue();
            }
            return this.data;
        }
        set
        {
            this.data = value;
            // The object is refreshed right away. If constant decoding returns null, a later Value
            // read falls back to DecodeValue.
            this.cellValue = ArrayLocator.Decode(this.owner.Workbook, value, -1);
        }
    }

    internal string Text
    {
        get
        {
            // With bytes present, the formula is formatted and its first character dropped. Null
            // coordinates default to row 0, column 0.
            if (this.data != null)
            {
                int[] coord = this.owner.Position.Coordinates;
                if (coord == null)
                {
                    coord = new int[2];
                }
                string formula = this.owner.Workbook.FormulaFormatter.Format(-1, this.data, coord[0], coord[1], true);
                return formula.Substring(1);
            }
            if (this.cellValue == null)
            {
                return null;
            }
            string text = this.cellValue as string;
            if (text == null)
            {
                // Non-string values use ToString. Strings keep their text, minus the first
                // character when they start with the decoded prefix.
                return this.cellValue.ToString();
            }
            if (text.StartsWith(RecordTableEnumerator.Decode("", 10)))
            {
                return text.Substring(1);
            }
            return text;
        }
        set
        {
            // The prefix is prepended before parsing. The result is stored through Bytes, so
            // cellValue is updated too.
            string formula = RecordTableEnumerator.Decode("", 12) + value;
            int[] coord = this.owner.Position.Coordinates;
            if (coord == null)
            {
                coord = new int[2];
            }
            this.Bytes = this.owner.Workbook.FormulaParser.Parse(formula, coord[0], coord[1], CalcDefaults.Default, CalcOptions.Standard, true, true);
        }
    }
}
