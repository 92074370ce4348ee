/*
 * Holds a text object record's state: its plain text, optional encoded rich text, per-range font
 * spans, rotation, alignment, position and visibility flags. When richText is present it is the
 * source of the text: BuildText and ExportText decode it with a DataCompressor built from the
 * owning workbook's fonts and book. Replacing the plain text through SetTextValue discards the
 * spans and the rich text. CopyFrom clones another record and re-encodes its fonts and rich text
 * for this record's workbook. ApplyFormatting is a static helper that prepares a CellRecord3 from
 * the workbook's default style.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextObjectRecord : IExtendedRecord
{
    internal CellBinder Container;
    /// <summary>
    /// Kept within -90..90 or equal to 255, because every public setter goes through
    /// ValidateRotation.
    /// </summary>
    private int rotation;
    /// <summary>
    /// Holds ColoredSpan entries created lazily by GetOrAddCell; null means no spans.
    /// </summary>
    private ArrayList cells;
    internal string text;
    private bool textFixed;
    private bool defaultText;
    private TextFormat textFormat;
    /// <summary>
    /// Encoded rich text; when not null, BuildText takes the text from it rather than from the text
    /// field.
    /// </summary>
    internal byte[] richText;
    private bool needsUpdate;
    internal bool modified;
    private FormatInfo horizontalAlignment = FormatInfo.Near;
    private FormatInfo verticalAlignment = FormatInfo.Near;
    private bool visible = true;

    /// <summary>
    /// Standalone form with no CellBinder, so Container stays null and GetDefaultSize uses its 2000
    /// by 80 fallback.
    /// </summary>
    internal TextObjectRecord(Workbook5 workbook) : base(workbook)
    {
        base.SetElementKind(ElementKind2.Standalone);
    }

    internal TextObjectRecord(CellBinder container) : base(container.GetWorkbook())
    {
        Container = container;
        base.SetElementKind(ElementKind2.Bound);
    }

    public FormatInfo GetHorizontalAlignment()
    {
        return horizontalAlignment;
    }

    /// <summary>
    /// Values outside the five listed alignments are ignored without an error, so the previous
    /// alignment is kept.
    /// </summary>
    public void SetHorizontalAlignment(FormatInfo value)
    {
        switch (value)
        {
            case FormatInfo.Near:
            case FormatInfo.Center:
            case FormatInfo.Far:
            case FormatInfo.Justify:
            case FormatInfo.Distributed:
                horizontalAlignment = value;
                break;
        }
    }

    public FormatInfo GetVerticalAlignment()
    {
        return verticalAlignment;
    }

    /// <summary>
    /// The vertical set differs from the horizontal one: it takes the vertical justify and
    /// distributed values rather than Justify and Distributed.
    /// </summary>
    public void SetVerticalAlignment(FormatInfo value)
    {
        switch (value)
        {
            case FormatInfo.JustifyVertical:
            case FormatInfo.Near:
            case FormatInfo.Center:
            case FormatInfo.Far:
            case FormatInfo.DistributedVertical:
                verticalAlignment = value;
                break;
        }
    }

    public int GetRotation()
    {
        return rotation;
    }

    /// <summary>
    /// Accepts -90..90 inclusive or exactly 255. For example, 45 is stored, while 91 or -91 throws
    /// ArgumentException and leaves rotation unchanged.
    /// </summary>
    public void ValidateRotation(int value)
    {
        if ((value >= -90 && value <= 90) || value == 255)
        {
            rotation = value;
            return;
        }
        throw new ArgumentException(RecordTableEnumerator.b("", 9));
    }

    public int Rotation()
    {
        return rotation;
    }

    public void SetRotation(int value)
    {
        ValidateRotation(value);
    }

    internal ArrayList GetCells()
    {
        return cells;
    }

    internal void SetCells(ArrayList value)
    {
        cells = value;
    }

    public void ClearCells()
    {
        cells = null;
    }

    /// <summary>
    /// Looks for a span whose start and end both match exactly. If none is found, it appends a new
    /// span with a font from the workbook, so asking twice for (3, 7) returns the same object.
    /// </summary>
    public ColoredSpan GetOrAddCell(int start, int end)
    {
        if (cells == null)
        {
            cells = new ArrayList();
        }
        for (int i = 0; i < cells.Count; i++)
        {
            ColoredSpan span = (ColoredSpan)cells[i];
            if (span.GetEnd() == end && span.GetStart() == start)
            {
                return span;
            }
        }
        ColoredSpan created = new ColoredSpan(start, end, GetWorkbook().GetFonts(), true);
        cells.Add(created);
        return created;
    }

    /// <summary>
    /// The decoded text overwrites the text field as a cache, so a later read of text sees what the
    /// rich text held.
    /// </summary>
    public string BuildText()
    {
        if (richText != null)
        {
            Workbook5 workbook = GetWorkbook();
            DataCompressor compressor = CompressionFactory.Create(workbook.GetFonts(), workbook.GetBook());
            compressor.Load(richText);
            text = compressor.GetText();
        }
        return text;
    }

    public void SetTextValue(string value)
    {
        // Null is allowed. Text longer than 255 characters throws before any state changes.
        if (value != null && value.Length > 255)
        {
            throw new FormulaException(ErrorCode2.TextTooLong, RecordTableEnumerator.b("", 13));
        }
        text = value;
        textFixed = false;
        if (value != null)
        {
            defaultText = false;
        }
        else
        {
            defaultText = true;
        }
        // Spans and rich text describe the old text, so both are dropped to keep BuildText from
        // returning the old value.
        cells = null;
        richText = null;
    }

    /// <summary>
    /// Unlike SetTextValue, this keeps spans and rich text and does not check length. It sets
    /// defaultText only when the value is null and never clears it.
    /// </summary>
    internal void SetTextInternal(string value)
    {
        text = value;
        textFixed = false;
        if (value == null)
        {
            defaultText = true;
        }
    }

    /// <summary>
    /// Returns false when the default-text flag is set or when the built text is null or empty.
    /// Reading it may decode richText and refresh the text field.
    /// </summary>
    public bool HasText()
    {
        if (defaultText)
        {
            return false;
        }
        string current = BuildText();
        if (current == null)
        {
            return false;
        }
        if (current == "")
        {
            return false;
        }
        return true;
    }

    public void SetDefaultText(bool value)
    {
        // False clears the text through SetTextValue(null), which sets defaultText to true.
        if (!value)
        {
            SetTextValue((string)null);
            return;
        }
        defaultText = false;
        string current = BuildText();
        // With an empty text after clearing the default flag, the record is marked text-fixed.
        if (current == null || current == "")
        {
            textFixed = true;
        }
    }

    /// <summary>
    /// Starts by copying the workbook's default record into the target and resetting it. Wrap is
    /// switched on only when the default record lacks the wrap option, and the height is taken from
    /// the default only when it has one.
    /// </summary>
    internal static void ApplyFormatting(Workbook5 workbook, CellRecord3 record, bool useDefaultHeight)
    {
        CellRecord3 defaultRecord = workbook.GetStyles().GetDefaultRecord();
        record.CopyFrom(defaultRecord);
        record.Reset();
        if (useDefaultHeight)
        {
            if (!workbook.GetStyles().GetDefaultRecord().HasOption(RecordKind.Wrap))
            {
                record.SetWrap(true);
            }
            if (workbook.GetStyles().GetDefaultRecord().HasOption(RecordKind.Height))
            {
                // With the default-height path, an explicit default height is scaled up by 1.2:
                // for example, 15 becomes 18. The method returns here, so the style-index color
                // step below is skipped.
                record.SetHeight(workbook.GetStyles().GetDefaultRecord().GetHeight() * 1.2);
                return;
            }
            int styleIndex = workbook.GetStyleIndex();
            if (styleIndex == -1 || styleIndex == 2)
            {
                record.SetHeight(18d);
                return;
            }
            // Style indexes 41 through 48 also get a white color, stored as an ARGB int, under
            // CellHorizontalAlign.Center. All other indexes get only the fixed height of 18.
            switch (styleIndex)
            {
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                    record.SetHeight(18d);
                    record.Colors.SetColor(CellHorizontalAlign.Center, Color.White.ToArgb());
                    return;
            }
            record.SetHeight(18d);
            return;
        }
        // Without default height, an explicit default height is copied unscaled, and no fixed 18
        // is applied when the default has no height.
        if (!workbook.GetStyles().GetDefaultRecord().HasOption(RecordKind.Wrap))
        {
            record.SetWrap(true);
        }
        if (workbook.GetStyles().GetDefaultRecord().HasOption(RecordKind.Height))
        {
            record.SetHeight(workbook.GetStyles().GetDefaultRecord().GetHeight());
        }
        int colorIndex = workbook.GetStyleIndex();
        switch (colorIndex)
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
                record.Colors.SetColor(CellHorizontalAlign.Center, Color.White.ToArgb());
                break;
        }
    }

    internal bool GetTextFixed()
    {
        return textFixed;
    }

    internal void SetTextFixed(bool value)
    {
        textFixed = value;
    }

    internal bool GetDefaultText()
    {
        return defaultText;
    }

    internal void SetDefaultTextFlag(bool value)
    {
        defaultText = value;
    }

    public override int Top()
    {
        return GetTopValue();
    }

    /// <summary>
    /// Sets the value, marks it as explicitly defined, turns off automatic placement and
    /// invalidates the cached layout, so the next layout pass recomputes it. SetLeft follows the
    /// same order.
    /// </summary>
    public override void SetTop(int value)
    {
        SetTopValue(value);
        SetTopDefined(true);
        SetLayoutValid(false);
        SetTopAuto(false);
    }

    public override int Left()
    {
        return GetLeftValue();
    }

    public override void SetLeft(int value)
    {
        SetLeftValue(value);
        SetLeftDefined(true);
        SetLayoutValid(false);
        SetLeftAuto(false);
    }

    /// <summary>
    /// Returns {2000, 80} when unbound, {2000, 3500} for Wide and {100, 1400} for Narrow
    /// containers. Any other container kind leaves both entries at 0.
    /// </summary>
    private int[] GetDefaultSize()
    {
        int[] size = new int[2];
        if (Container == null)
        {
            size[0] = 2000;
            size[1] = 80;
            return size;
        }
        switch (Container.GetKind())
        {
            case CellKind3.Wide:
                size[0] = 2000;
                size[1] = 3500;
                break;
            case CellKind3.Narrow:
                size[0] = 100;
                size[1] = 1400;
                break;
        }
        return size;
    }

    public TextFormat GetTextFormat()
    {
        return textFormat;
    }

    public void SetTextFormat(TextFormat value)
    {
        textFormat = value;
    }

    internal void CopyFrom(TextObjectRecord source, CellSource sourceKind)
    {
        // Copies the base record state first, then this record's own fields.
        this.CopyBase((IExtendedRecord)source);
        SetDefaultTextFlag(source.GetDefaultText());
        rotation = source.rotation;
        horizontalAlignment = source.horizontalAlignment;
        verticalAlignment = source.verticalAlignment;
        textFormat = source.textFormat;
        text = source.text;
        source.ExportText();
        // Spans are copied as new ColoredSpan objects with fonts from this workbook, with each
        // font's settings copied from the source span's font. Only the source spans' font objects
        // are shared neither way.
        if (source.GetCells() != null && source.GetCells().Count > 0)
        {
            cells = new ArrayList();
            for (int i = 0; i < source.cells.Count; i++)
            {
                ColoredSpan span = (ColoredSpan)source.cells[i];
                ColoredSpan copy = new ColoredSpan(span.GetStart(), span.GetEnd(), GetWorkbook().GetFonts(), true);
                copy.GetFont().CopyFrom(span.GetFont());
                cells.Add(copy);
            }
        }
        // Rich text is decoded with the source book's fonts and re-encoded with the target book's
        // fonts through the source font map, because font indexes are specific to each workbook.
        if (source.richText != null)
        {
            Workbook4 sourceBook = source.GetWorkbook().GetBook();
            Workbook4 targetBook = GetWorkbook().GetBook();
            DataCompressor reader = CompressionFactory.Create(sourceBook.GetFonts(), sourceBook);
            reader.Load(source.richText);
            DataCompressor writer = CompressionFactory.Create(targetBook.GetFonts(), targetBook);
            writer.CopyFrom(reader, sourceBook.GetFontMap(), sourceKind);
            richText = writer.GetBytes();
        }
        textFixed = source.textFixed;
        visible = source.visible;
    }

    /// <summary>
    /// Editing is refused only when the sheet options forbid edits and the sheet protection is
    /// Locked at the same time. Either condition alone still allows it.
    /// </summary>
    internal bool CanEdit()
    {
        if (!GetSheetOptions().IsEditAllowed() && GetSheet().GetProtection() == ProtectionKind.Locked)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null without rich text. Otherwise it decodes richText and returns it in the
    /// Formatted result kind, not the plain text.
    /// </summary>
    public string ExportText()
    {
        if (richText == null)
        {
            return null;
        }
        Workbook5 workbook = GetWorkbook();
        DataCompressor compressor = CompressionFactory.Create(workbook.GetFonts(), workbook.GetBook());
        compressor.Load(richText);
        compressor.SetResultKind(ResultKind.Formatted);
        return compressor.GetResult();
    }

    /// <summary>
    /// The compressor may produce no bytes. Then richText becomes null and the raw value is kept as
    /// plain text, else the text comes back from the compressor.
    /// </summary>
    public void ParseText(string value)
    {
        Workbook5 workbook = GetWorkbook();
        DataCompressor compressor = CompressionFactory.Create(workbook.GetFonts(), workbook.GetBook(), value);
        richText = compressor.GetBytes();
        if (compressor.GetBytes() != null)
        {
            text = compressor.GetText();
            return;
        }
        text = value;
    }

    internal bool GetNeedsUpdate()
    {
        return needsUpdate;
    }

    /// <summary>
    /// Any change to this flag, including setting it to false, also marks the record as modified.
    /// Nothing in this class resets modified.
    /// </summary>
    internal void SetNeedsUpdate(bool value)
    {
        needsUpdate = value;
        modified = true;
    }

    internal bool GetVisible()
    {
        return visible;
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }
}
