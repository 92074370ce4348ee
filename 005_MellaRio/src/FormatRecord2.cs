/*
 * Holds one set of formatting values (pattern, index, strikeout, italic, color, wrap, shrink,
 * merge, text, rotation and title) and records in Tracker, through yqo, which of them were
 * assigned. CopyFrom fills in values from another record only where the source has a flag and this
 * record does not, so values already assigned here win. WriteTo and WriteChangesTo then push the
 * flagged values into a CellInfo3. WriteTo also leaves alone any item the cell already reports
 * through xpc, while WriteChangesTo overwrites it. ExportTo reaches WriteTo through the CellInfo3
 * that a CellStyle4 returns from apbv.
 */
using System;

internal class FormatRecord2
{
    private bool isEnabled;
    private string title;
    private bool isItalic;
    private bool isStrikeout;
    private ValueKind4 color;
    private string tag;
    private string label;
    /// <summary>
    /// Caption, Hint and Note are plain fields with no tracking, and no method here reads them.
    /// </summary>
    internal string Caption;
    internal string Hint;
    internal string Note;
    /// <summary>
    /// -1 means no index, and both write methods skip the index while it stays -1.
    /// </summary>
    private int index = -1;
    private string text;
    private string displayText;
    /// <summary>
    /// Starts as an object rather than null, so CopyFrom can copy into it in place.
    /// </summary>
    private ColorValue pattern = new ColorValue(false);
    /// <summary>
    /// The Order and Level setters do not touch Tracker, so CopyFrom never copies these values and
    /// neither write method sends them.
    /// </summary>
    private int order = -1;
    private int level = 1;
    private bool isWrapped;
    private bool isShrunk;
    private bool isMerged;
    /// <summary>
    /// Stored in twentieths; -1 means unset, so Angle returns -1.0 and both write methods skip the
    /// rotation.
    /// </summary>
    private int rawAngle = -1;
    /// <summary>
    /// Each setter that calls yqo adds its flag here; the setters for IsEnabled, Tag, Label,
    /// DisplayText, Order and Level do not.
    /// </summary>
    internal ChangeTracker Tracker = new ChangeTracker();
    internal bool IsEnabled()
    {
        return this.isEnabled;
    }

    internal void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    internal string Title()
    {
        return this.title;
    }

    internal void Title(string value)
    {
        this.title = value;
        this.Tracker.yqo(ChangeFlag.Italic);
    }

    internal bool IsItalic()
    {
        return this.isItalic;
    }

    internal void IsItalic(bool value)
    {
        this.isItalic = value;
        this.Tracker.yqo(ChangeFlag.Italic);
    }

    internal bool IsStrikeout()
    {
        return this.isStrikeout;
    }

    internal void IsStrikeout(bool value)
    {
        this.isStrikeout = value;
        this.Tracker.yqo(ChangeFlag.Strikeout);
    }

    internal ValueKind4 Color()
    {
        return this.color;
    }

    internal void Color(ValueKind4 value)
    {
        this.color = value;
        this.Tracker.yqo(ChangeFlag.Color);
    }

    internal string Tag()
    {
        return this.tag;
    }

    internal void Tag(string value)
    {
        this.tag = value;
    }

    internal string Label()
    {
        return this.label;
    }

    internal void Label(string value)
    {
        this.label = value;
    }

    /// <summary>
    /// Converts the stored twentieths back, so 900 gives 45.0, while the -1 sentinel passes through
    /// as -1.0.
    /// </summary>
    internal double Angle()
    {
        if (this.rawAngle == -1)
        {
            return -1.0;
        }
        return this.rawAngle / 20f;
    }

    internal void Angle(double value)
    {
        // The cast truncates toward zero, so 12.34 becomes 246 twentieths and reads back as 12.3.
        // RawAngle already adds both the Angle and RawAngle flags.
        this.RawAngle((int)(value * 20.0));
        this.Tracker.yqo(ChangeFlag.Angle);
    }

    internal int Index()
    {
        return this.index;
    }

    internal void Index(int value)
    {
        this.index = value;
        this.Tracker.yqo(ChangeFlag.Index);
    }

    internal string Text()
    {
        return this.text;
    }

    internal void Text(string value)
    {
        if (value != "")
        {
            this.text = value;
            this.Tracker.yqo(ChangeFlag.Text);
        }
    }

    /// <summary>
    /// Falls back to text when display text is null or empty, so the result is null only when text
    /// is also null.
    /// </summary>
    internal string DisplayText()
    {
        if (!string.IsNullOrEmpty(this.displayText))
        {
            return this.displayText;
        }
        return this.text;
    }

    internal void DisplayText(string value)
    {
        this.displayText = value;
    }

    internal ColorValue Pattern()
    {
        return this.pattern;
    }

    internal void Pattern(ColorValue value)
    {
        this.pattern = value;
        this.Tracker.yqo(ChangeFlag.Pattern);
    }

    internal int Order()
    {
        return this.order;
    }

    internal void Order(int value)
    {
        this.order = value;
    }

    internal int Level()
    {
        return this.level;
    }

    internal void Level(int value)
    {
        this.level = value;
    }

    internal bool IsWrapped()
    {
        return this.isWrapped;
    }

    internal void IsWrapped(bool value)
    {
        this.isWrapped = value;
        this.Tracker.yqo(ChangeFlag.Wrapped);
    }

    internal bool IsShrunk()
    {
        return this.isShrunk;
    }

    internal void IsShrunk(bool value)
    {
        this.isShrunk = value;
        this.Tracker.yqo(ChangeFlag.Shrunk);
    }

    internal bool IsMerged()
    {
        return this.isMerged;
    }

    internal void IsMerged(bool value)
    {
        this.isMerged = value;
        this.Tracker.yqo(ChangeFlag.Merged);
    }

    internal int RawAngle()
    {
        return this.rawAngle;
    }

    internal void RawAngle(int value)
    {
        this.rawAngle = value;
        this.Tracker.yqo(ChangeFlag.Angle);
        this.Tracker.yqo(ChangeFlag.RawAngle);
    }

    /// <summary>
    /// Fills only gaps: each item is copied when the source tracker's yqn reports its flag and this
    /// tracker's does not. Copying goes through the setters, so the flag is then set here too. A
    /// null source changes nothing.
    /// </summary>
    internal void CopyFrom(FormatRecord2 source, double scale)
    {
        if (source == null)
        {
            return;
        }
        if (source.Tracker.yqn(ChangeFlag.Pattern) && !this.Tracker.yqn(ChangeFlag.Pattern))
        {
            // Copies into the existing pattern object without calling the Pattern setter, so this
            // line adds no Pattern flag to this tracker.
            this.Pattern().CopyFrom(source.Pattern());
        }
        if (source.Tracker.yqn(ChangeFlag.Index) && !this.Tracker.yqn(ChangeFlag.Index))
        {
            this.Index(source.Index());
        }
        if (source.Tracker.yqn(ChangeFlag.Strikeout) && !this.Tracker.yqn(ChangeFlag.Strikeout))
        {
            this.IsStrikeout(source.IsStrikeout());
        }
        if (source.Tracker.yqn(ChangeFlag.Italic) && !this.Tracker.yqn(ChangeFlag.Italic))
        {
            this.IsItalic(source.IsItalic());
        }
        if (source.Tracker.yqn(ChangeFlag.Color) && !this.Tracker.yqn(ChangeFlag.Color))
        {
            this.Color(source.Color());
        }
        if (source.Tracker.yqn(ChangeFlag.Wrapped) && !this.Tracker.yqn(ChangeFlag.Wrapped))
        {
            this.IsWrapped(source.IsWrapped());
        }
        if (source.Tracker.yqn(ChangeFlag.Shrunk) && !this.Tracker.yqn(ChangeFlag.Shrunk))
        {
            this.IsShrunk(source.IsShrunk());
        }
        if (source.Tracker.yqn(ChangeFlag.Merged) && !this.Tracker.yqn(ChangeFlag.Merged))
        {
            this.IsMerged(source.IsMerged());
        }
        if (source.Tracker.yqn(ChangeFlag.Text) && !this.Tracker.yqn(ChangeFlag.Text))
        {
            this.Text(source.Text());
        }
        if (source.Tracker.yqn(ChangeFlag.RawAngle) && !this.Tracker.yqn(ChangeFlag.RawAngle))
        {
            // Only the raw angle is scaled, then truncated: 900 with scale 0.5 becomes 450.
            this.RawAngle((int)(source.RawAngle() * scale));
        }
        if (source.Tracker.yqn(ChangeFlag.Title) && !this.Tracker.yqn(ChangeFlag.Title))
        {
            this.Title(source.Title());
        }
    }

    internal void ExportTo(CellStyle4 style)
    {
        // Nothing is written when the style yields no CellInfo3.
        CellInfo3 styleXf = style.apbv();
        if (styleXf == null)
        {
            return;
        }
        this.WriteTo(styleXf);
    }

    /// <summary>
    /// For each flagged item, this first asks cell.xpc with the matching RecordKind and skips the
    /// item when that returns true, so the cell's own settings are kept. Strikeout and raw angle
    /// both check RecordKind.Font, and shrink and merge both check RecordKind.Alignment.
    /// </summary>
    internal void WriteTo(CellInfo3 cell)
    {
        if (cell == null)
        {
            return;
        }
        if (this.Tracker.yqn(ChangeFlag.Pattern) && !cell.xpc(RecordKind.Pattern))
        {
            cell.xon.CopyFrom(this.Pattern());
            cell.xpf(RecordKind.Pattern);
        }
        if ((this.Index() != -1) && this.Tracker.yqn(ChangeFlag.Index) && !cell.xpc(RecordKind.Index))
        {
            // Convert.ToByte throws OverflowException for any index outside 0 to 255, apart from
            // the -1 that is skipped above.
            cell.xpf(Convert.ToByte(this.Index()));
        }
        if (this.Tracker.yqn(ChangeFlag.Strikeout) && !cell.xpc(RecordKind.Font))
        {
            cell.xpi(this.IsStrikeout());
        }
        if (this.Tracker.yqn(ChangeFlag.Italic) && !cell.xpc(RecordKind.Italic))
        {
            cell.xpc(this.IsItalic());
        }
        if (this.Tracker.yqn(ChangeFlag.Color) && !cell.xpc(RecordKind.Color))
        {
            cell.xpf(this.Color());
        }
        if (this.Tracker.yqn(ChangeFlag.Wrapped) && !cell.xpc(RecordKind.Wrap))
        {
            cell.xpa(this.IsWrapped());
        }
        if (this.Tracker.yqn(ChangeFlag.Shrunk) && !cell.xpc(RecordKind.Alignment))
        {
            cell.xpq(this.IsShrunk());
        }
        if (this.Tracker.yqn(ChangeFlag.Merged) && !cell.xpc(RecordKind.Alignment))
        {
            cell.xpo(this.IsMerged());
        }
        if ((this.Text() != null) && this.Tracker.yqn(ChangeFlag.Text) && !cell.xpc(RecordKind.Format))
        {
            cell.xpf(this.Text());
            string currentText = this.Text();
            if (currentText != null)
            {
                if ((currentText == "") || (currentText == ""))
                {
                    cell.xpi(true);
                }
                else if ((currentText == "") || (currentText == ""))
                {
                    cell.xpc(true);
                }
            }
        }
        if ((this.RawAngle() != -1) && this.Tracker.yqn(ChangeFlag.RawAngle) && !cell.xpc(RecordKind.Font))
        {
            cell.xpq(this.RawAngle());
        }
        // Angle returns -1.0 for the unset raw value -1 and also for a raw value of -20, so both
        // cases skip this write.
        if ((this.Angle() != -1.0) && this.Tracker.yqn(ChangeFlag.Angle) && !cell.xpc(RecordKind.Rotation))
        {
            cell.xpf(this.Angle());
        }
        // Title and display text are written whenever they are non-null, with no flag or xpc
        // check.
        if (this.Title() != null)
        {
            cell.xpa(this.Title());
        }
        if (this.DisplayText() != null)
        {
            cell.xpc(this.DisplayText());
        }
    }

    /// <summary>
    /// Writes in the same order as WriteTo but without the xpc checks, so flagged values replace
    /// whatever the cell already holds. Display text is not written here.
    /// </summary>
    internal void WriteChangesTo(CellInfo3 cell)
    {
        if (cell == null)
        {
            return;
        }
        if (this.Tracker.yqn(ChangeFlag.Pattern))
        {
            // The pattern is copied into the cell's existing xon object before xpf is called with
            // RecordKind.Pattern.
            cell.xon.CopyFrom(this.Pattern());
            cell.xpf(RecordKind.Pattern);
        }
        if ((this.Index() != -1) && this.Tracker.yqn(ChangeFlag.Index))
        {
            cell.xpf(Convert.ToByte(this.Index()));
        }
        if (this.Tracker.yqn(ChangeFlag.Strikeout))
        {
            cell.xpi(this.IsStrikeout());
        }
        else if (!this.IsStrikeout())
        {
            cell.xpi(this.IsStrikeout());
        }
        if (this.Tracker.yqn(ChangeFlag.Italic))
        {
            cell.xpc(this.IsItalic());
        }
        if (this.Tracker.yqn(ChangeFlag.Color))
        {
            cell.xpf(this.Color());
        }
        if (this.Tracker.yqn(ChangeFlag.Wrapped))
        {
            cell.xpa(this.IsWrapped());
        }
        if (this.Tracker.yqn(ChangeFlag.Shrunk))
        {
            cell.xpq(this.IsShrunk());
        }
        if (this.Tracker.yqn(ChangeFlag.Merged))
        {
            cell.xpo(this.IsMerged());
        }
        if ((this.Text() != null) && this.Tracker.yqn(ChangeFlag.Text))
        {
            cell.xpf(this.Text());
            string currentText = this.Text();
            if (currentText != null)
            {
                if ((currentText == "") || (currentText == ""))
                {
                    cell.xpi(true);
                }
                else if ((currentText == "") || (currentText == ""))
                {
                    cell.xpc(true);
                }
            }
        }
        if ((this.RawAngle() != -1) && this.Tracker.yqn(ChangeFlag.RawAngle))
        {
            cell.xpq(this.RawAngle());
        }
        if ((this.Angle() != -1.0) && this.Tracker.yqn(ChangeFlag.Angle))
        {
            cell.xpf(this.Angle());
        }
        if (this.Title() != null)
        {
            cell.xpa(this.Title());
        }
    }

    internal bool HasChanges()
    {
        return !this.Tracker.yqn(ChangeFlag.All);
    }
}
