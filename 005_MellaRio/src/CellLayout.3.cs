/*
 * Copies position, size and spacing values out of a RecordBase when it is built, and derives
 * several text values from the record's kind. The record constructor first saves the record's
 * current Alignment from fsp(). That value decides which reads run. For BarChartOrPieChart it
 * switches the record to LineEnd through fql for most reads and then restores the saved value.
 * Width and height are scaled by 72 / frt().stq(), and MarginPixels reverses that scale for the
 * margin. The text methods branch on fsn() and cast the record to the subtype that matches each
 * kind.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class CellLayout
{
    private int left;
    private int top;
    private double width;
    private double height;
    private double offset;
    private double margin;
    private int level;
    private int flags;
    private RecordBase record;
    private int index;
    /// <summary>
    /// Created only when the record's kind is PPT; for every other kind, and for the int
    /// constructor, it stays null.
    /// </summary>
    internal ArrayList Items;
    internal bool IsActive;
    private string label;

    /// <summary>
    /// Sets only left; every other field, including record, keeps its default value.
    /// </summary>
    internal CellLayout(int left)
    {
        this.left = left;
    }

    internal CellLayout(RecordBase record, int index, string label)
    {
        this.record = record;
        this.index = index;
        this.label = label;
        // Saved before any read so that the BarChartOrPieChart case can put the record back into
        // this alignment once its reads are done.
        Alignment savedAlignment = record.fsp();
        if (this.record.fsn() == RecordKind3.PPT)
        {
            this.Items = new ArrayList();
        }
        // When fsb() is true, or the alignment matches none of the three cases, no values are read
        // and all numeric fields stay zero.
        if (!this.record.fsb())
        {
            switch (savedAlignment)
            {
                case Alignment.BarChartOrPieChart:
                    // Offset and margin are read before the switch, so they come from the original
                    // alignment; the remaining values come from LineEnd.
                    this.offset = record.ftl();
                    this.margin = record.ftq();
                    record.fql(Alignment.LineEnd);
                    this.left = record.fsq();
                    this.top = record.fst();
                    // The product is computed in float, cast to double, then rounded to two
                    // decimals; for example ftx() = 96 and stq() = 96 give 96 * 72 / 96 = 72.0.
                    this.width = Math.Round((double) ((record.ftx() * 72f) / record.frt().stq()), 2);
                    this.height = Math.Round((double) ((record.ftt() * 72f) / record.frt().stq()), 2);
                    this.level = record.fsy();
                    this.flags = record.ftc();
                    record.fql(savedAlignment);
                    break;

                case Alignment.EMF:
                    // Reads the same values as the LineEnd case, in a different order, under the
                    // current alignment and without switching it.
                    this.left = record.fsq();
                    this.top = record.fst();
                    this.width = Math.Round((double) ((record.ftx() * 72f) / record.frt().stq()), 2);
                    this.height = Math.Round((double) ((record.ftt() * 72f) / record.frt().stq()), 2);
                    this.offset = record.ftl();
                    this.margin = record.ftq();
                    this.level = record.fsy();
                    this.flags = record.ftc();
                    break;

                case Alignment.LineEnd:
                    this.left = record.fsq();
                    this.top = record.fst();
                    this.width = Math.Round((double) ((record.ftx() * 72f) / record.frt().stq()), 2);
                    this.height = Math.Round((double) ((record.ftt() * 72f) / record.frt().stq()), 2);
                    this.level = record.fsy();
                    this.flags = record.ftc();
                    this.offset = record.ftl();
                    this.margin = record.ftq();
                    break;
            }
        }
    }

    public double Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    public double Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = value;
        }
    }

    internal int Index
    {
        get
        {
            return this.index;
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }
    }

    public int Left
    {
        get
        {
            return this.left;
        }
    }

    public int Level
    {
        get
        {
            return this.level;
        }
    }

    public int Flags
    {
        get
        {
            return this.flags;
        }
    }

    /// <summary>
    /// Overwrites only these four fields; width, height, offset and margin keep their values.
    /// </summary>
    public void SetLayout(int level, int left, int top, int flags)
    {
        this.level = level;
        this.left = left;
        this.top = top;
        this.flags = flags;
    }

    public double Offset
    {
        get
        {
            return this.offset;
        }
        set
        {
            this.offset = value;
        }
    }

    public double Margin
    {
        get
        {
            return this.margin;
        }
        set
        {
            this.margin = value;
        }
    }

    public int MarginPixels
    {
        get
        {
            // Inverts the width scaling: margin * stq() / 72, plus 0.5, then truncation, which
            // rounds half up for non-negative values; for example margin 36 and stq() 96 give 48 +
            // 0.5 = 48.5, which becomes 48.
            return (int) ((((this.margin * this.record.frt().stq()) / 72.0) + 0.5));
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
    }

    internal string GetDisplayText()
    {
        RecordKind3 kind = this.record.fsn();
        if (kind == RecordKind3.GIF)
        {
            // GIF is the only kind whose result depends on a further check; when frd() is false it
            // returns empty.
            if (!this.record.frd())
            {
                return "";
            }
            return RecordTableEnumerator.b("", 6);
        }
        if (kind == RecordKind3.PNG)
        {
            return RecordTableEnumerator.b("", 6);
        }
        if (kind == RecordKind3.JPG)
        {
            return RecordTableEnumerator.b("", 6);
        }
        if (kind == RecordKind3.Escher)
        {
            return RecordTableEnumerator.b("", 6);
        }
        if (kind == RecordKind3.IDPHOTO)
        {
            return RecordTableEnumerator.b("", 6);
        }
        return "";
    }

    internal string GetFormattedText()
    {
        // Built before the kind is checked, so fru().lhu() is evaluated even for kinds that end up
        // returning empty.
        string str = this.record.fru().lhu() + RecordTableEnumerator.b("", 12) + this.index;
        RecordKind3 kind = this.record.fsn();
        if ((kind == RecordKind3.GIF) || (kind == RecordKind3.PNG))
        {
            return (RecordTableEnumerator.b("", 12) + str);
        }
        if (kind == RecordKind3.JPG)
        {
            return (RecordTableEnumerator.b("", 12) + str);
        }
        if (kind == RecordKind3.Escher)
        {
            // Escher uses only the lhu() value and leaves out the index, unlike the other listed
            // kinds.
            return (RecordTableEnumerator.b("", 12) + this.record.fru().lhu());
        }
        if (kind == RecordKind3.IDPHOTO)
        {
            return (RecordTableEnumerator.b("", 12) + str);
        }
        return "";
    }

    internal string GetSourceText()
    {
        RecordKind3 kind = this.record.fsn();
        switch (kind)
        {
            case RecordKind3.GIF:
                // Each cast requires the record's runtime type to match its kind; a mismatch
                // throws InvalidCastException.
                BindingHandler handler = ((CellValue3) this.record).fva();
                return handler.vbt();

            case RecordKind3.PNG:
                return ((DerivedRecord) this.record).fvg();

            case RecordKind3.JPG:
                return ((FlagRecord2) this.record).fvg();

            case RecordKind3.IDPHOTO:
                return ((LinkedElement) this.record).fvg();
        }
        // Escher and unlisted kinds return null here, while the sibling text methods return an
        // empty string.
        return null;
    }

    internal string GetValueText()
    {
        RecordKind3 kind = this.record.fsn();
        if (kind == RecordKind3.JPG)
        {
            return ((FlagRecord2) this.record).fvg();
        }
        if (kind == RecordKind3.Escher)
        {
            return ((CommentSource) this.record).fvg();
        }
        return "";
    }

    internal RecordKind3 GetKind()
    {
        return this.record.fsn();
    }

    /// <summary>
    /// The same record given to the constructor; it is null after the int constructor.
    /// </summary>
    internal RecordBase Context
    {
        get
        {
            return this.record;
        }
    }
}
