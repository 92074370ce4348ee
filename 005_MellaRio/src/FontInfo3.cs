/*
 * Holds font and cell-state settings and uses the ChangeTracker in Tracker to record which of them
 * have been assigned. Most setters store the value and then call Tracker.xvn with a FormatFlags2
 * value, and CopyFrom, WriteTo and WriteChanges test Tracker.xvm to decide which values to move.
 * CopyFrom fills this object from another FontInfo3 without overwriting values it already tracks.
 * WriteTo pushes values into a FontInfo2 only where that target's wua check is false, while
 * WriteChanges pushes tracked values whatever the target holds. ReadFrom takes its FontInfo2 from
 * a CellFormat7 and hands it to WriteTo.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 1591
internal class FontInfo3
{
    private bool isHidden;

    /// <summary>
    /// Setting IsHidden calls nothing on Tracker, and none of the copy or write methods read it.
    /// </summary>
    internal bool IsHidden
    {
        get { return this.isHidden; }
        set
        {
            this.isHidden = value;
        }
    }

    private string name;

    internal string Name
    {
        get { return this.name; }
        set
        {
            this.name = value;
            this.Tracker.xvn(FormatFlags2.Visible);
        }
    }

    private bool visible;

    internal bool Visible
    {
        get { return this.visible; }
        set
        {
            this.visible = value;
            this.Tracker.xvn(FormatFlags2.Visible);
        }
    }

    private bool bordered;

    internal bool Bordered
    {
        get { return this.bordered; }
        set
        {
            this.bordered = value;
            this.Tracker.xvn(FormatFlags2.Bordered);
        }
    }

    private TokenKind style;

    internal TokenKind Style
    {
        get { return this.style; }
        set
        {
            this.style = value;
            this.Tracker.xvn(FormatFlags2.Style);
        }
    }

    private string tag;

    /// <summary>
    /// Tag and Note are untracked, and no copy or write method in this class reads them.
    /// </summary>
    internal string Tag
    {
        get { return this.tag; }
        set { this.tag = value; }
    }

    private string note;

    internal string Note
    {
        get { return this.note; }
        set { this.note = value; }
    }

    /// <summary>
    /// These plain fields are not read anywhere in this class.
    /// </summary>
    internal string Caption;
    internal string Category;

    internal string Owner;

    /// <summary>
    /// Converts the stored twentieths to points: size 210 gives 10.5, and size -1 gives -1 to mean
    /// unset. The setter truncates, so 10.49 becomes 209, which reads back as 10.45.
    /// </summary>
    internal double Points
    {
        get { return this.size == -1 ? -1d : this.size / 20f; }

        set
        {
            // The Size setter already marks both Points and Size, so the next line marks Points a
            // second time.
            this.Size = (int)(value * 20d);
            this.Tracker.xvn(FormatFlags2.Points);
        }
    }

    /// <summary>
    /// -1 means no index. WriteTo and WriteChanges skip an index of -1 even when it is tracked.
    /// </summary>
    private int index = -1;

    internal int Index
    {
        get { return this.index; }
        set
        {
            this.index = value;
            this.Tracker.xvn(FormatFlags2.Index);
        }
    }
    /// <summary>
    /// Stored in twentieths of a point, with -1 meaning unset. Points derives its value from this
    /// field.
    /// </summary>
    private int size = -1;     //  * 20

    internal int Size
    {
        get { return this.size; }
        set
        {
            this.size = value;
            this.Tracker.xvn(FormatFlags2.Points);
            this.Tracker.xvn(FormatFlags2.Size);
        }
    }

    private string text;

    private string label;

    internal string Text
    {
        get { return this.text; }
        set
        {
            // A value equal to the string returned by RecordTableEnumerator.b for key 13 is
            // ignored, leaving both text and the tracker unchanged.
            if (value != null && value == RecordTableEnumerator.b("", 13))
            {
                return;
            }
            this.text = value;
            this.Tracker.xvn(FormatFlags2.Text);
        }
    }

    internal string Label
    {
        // Falls back to Text when no label is set, so Label is null only when both are null or the
        // label is empty and Text is null.
        get { return string.IsNullOrEmpty(this.label) ? this.text : this.label; }
        set { this.label = value; }
    }

    /// <summary>
    /// Only assigning a new bag marks Color. Changing the bag returned by the getter leaves the
    /// tracker untouched.
    /// </summary>
    internal PropertyBag Color
    {
        get { return this.color; }

        set
        {
            this.color = value;
            this.Tracker.xvn(FormatFlags2.Color);
        }
    }

    private PropertyBag color = new PropertyBag(false);

    /// <summary>
    /// Level and Scale default to -1 and 1, are untracked, and are not read by any method here.
    /// </summary>
    internal int Level
    {
        get { return this.level; }
        set { this.level = value; }
    }

    private int level = -1;

    internal int Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    private int scale = 1;

    private bool isEnabled;

    internal bool IsEnabled
    {
        get { return this.isEnabled; }
        set
        {
            this.isEnabled = value;
            this.Tracker.xvn(FormatFlags2.IsEnabled);
        }
    }

    private bool isEditable;

    internal bool IsEditable
    {
        get { return this.isEditable; }
        set
        {
            this.isEditable = value;
            this.Tracker.xvn(FormatFlags2.IsEditable);
        }
    }

    private bool isProtected;

    internal bool IsProtected
    {
        get { return this.isProtected; }
        set
        {
            this.isProtected = value;
            this.Tracker.xvn(FormatFlags2.IsProtected);
        }
    }

    /// <summary>
    /// Copies a value only when the source tracks it and this object does not, so values this
    /// object has already set always win. A null source does nothing. IsHidden, Tag, Note, Label,
    /// Level, Scale and the plain fields are not copied.
    /// </summary>
    internal void CopyFrom(FontInfo3 source, double sizeScale)
    {
        if (source == null)
        {
            return;
        }
        if (source.Tracker.xvm(FormatFlags2.Color) && !this.Tracker.xvm(FormatFlags2.Color))
        {
            // Merges the source colour into this object's existing bag through gxn instead of
            // sharing the source's bag reference.
            this.Color.gxn(source.Color);
        }
        if (source.Tracker.xvm(FormatFlags2.Index) && !this.Tracker.xvm(FormatFlags2.Index))
        {
            this.Index = source.Index;
        }
        if (source.Tracker.xvm(FormatFlags2.Bordered) && !this.Tracker.xvm(FormatFlags2.Bordered))
        {
            this.Bordered = source.Bordered;
        }
        if (source.Tracker.xvm(FormatFlags2.Visible) && !this.Tracker.xvm(FormatFlags2.Visible))
        {
            this.Visible = source.Visible;
        }
        if (source.Tracker.xvm(FormatFlags2.Style) && !this.Tracker.xvm(FormatFlags2.Style))
        {
            this.Style = source.Style;
        }
        if (source.Tracker.xvm(FormatFlags2.IsEnabled) && !this.Tracker.xvm(FormatFlags2.IsEnabled))
        {
            this.IsEnabled = source.IsEnabled;
        }
        if (source.Tracker.xvm(FormatFlags2.IsEditable) && !this.Tracker.xvm(FormatFlags2.IsEditable))
        {
            this.IsEditable = source.IsEditable;
        }
        if (source.Tracker.xvm(FormatFlags2.IsProtected) && !this.Tracker.xvm(FormatFlags2.IsProtected))
        {
            this.IsProtected = source.IsProtected;
        }
        if (source.Tracker.xvm(FormatFlags2.Text) && !this.Tracker.xvm(FormatFlags2.Text))
        {
            this.Text = source.Text;
        }
        if ((source.Tracker.xvm(FormatFlags2.Size)) && (!this.Tracker.xvm(FormatFlags2.Size)))
        {
            // Scales and truncates the size. A source size of 240 with sizeScale 0.5 gives 120,
            // which is 6 points. Because the Size setter also marks Points, a later WriteTo writes
            // the height as well.
            this.Size = (int)(source.Size * sizeScale);
        }
        if (source.Tracker.xvm(FormatFlags2.Name) && !this.Tracker.xvm(FormatFlags2.Name))
        {
            this.Name = source.Name;
        }
    }
    
    /// <summary>
    /// Despite the direction its name suggests, this pushes this object's values into the FontInfo2
    /// obtained from format.anwj(). It does nothing if that call returns null.
    /// </summary>
    internal void ReadFrom(CellFormat7 format)
    {
        FontInfo2 font = format.anwj();
        if (font == null)
        {
            return;
        }
        this.WriteTo(font);
    }

    /// <summary>
    /// Each tracked value is written only when the matching target.wua check returns false, so
    /// values the target already reports are kept.
    /// </summary>
    internal void WriteTo(FontInfo2 target)
    {
        if (target == null)
        {
            return;
        }
        if (this.Tracker.xvm(FormatFlags2.Color) && !target.wua(ColorFlag.Color))
        {
            target.wtl.gxn(this.Color);
            target.wug(ColorFlag.Color);
        }
        if (this.Index != -1 && this.Tracker.xvm(FormatFlags2.Index) && !target.wua(ColorFlag.Index))
        {
            // Convert.ToByte throws OverflowException for an index outside 0–255.
            target.wug(System.Convert.ToByte(this.Index));
        }
        if (this.Tracker.xvm(FormatFlags2.Bordered) && !target.wua(ColorFlag.Bordered))
        {
            target.wuh(this.Bordered);
        }
        if (this.Tracker.xvm(FormatFlags2.Visible) && !target.wua(ColorFlag.Visible))
        {
            target.wuf(this.Visible);
        }
        if (this.Tracker.xvm(FormatFlags2.Style) && !target.wua(ColorFlag.Style))
        {
            target.wua(this.Style);
        }
        if ((this.Tracker.xvm(FormatFlags2.IsEnabled)) && (!target.wua(ColorFlag.Enabled)))
        {
            target.wug(this.IsEnabled);
        }
        if ((this.Tracker.xvm(FormatFlags2.IsEditable)) && (!target.wua(ColorFlag.Editable)))
        {
            target.wua(this.IsEditable);
        }
        if ((this.Tracker.xvm(FormatFlags2.IsProtected)) && (!target.wua(ColorFlag.Editable)))
        {
            target.wul(this.IsProtected);
        }
        if (this.Text != null && this.Tracker.xvm(FormatFlags2.Text) && !target.wua(ColorFlag.Text))
        {
            // After storing the text, a match against the RecordTableEnumerator.b strings also
            // calls wuh(true), the call used for Bordered, or wuf(true), the call used for
            // Visible.
            target.wua(this.Text);
            string textValue = this.Text;
            if (textValue != null)
            {
                if (textValue == RecordTableEnumerator.b("", 12) || textValue == RecordTableEnumerator.b("", 12))
                {
                    target.wuh(true);
                }
                else if (textValue == RecordTableEnumerator.b("", 12) || textValue == RecordTableEnumerator.b("", 12))
                {
                    target.wuf(true);
                }
            }
        }
        if (this.Size != -1 && this.Tracker.xvm(FormatFlags2.Size) && !target.wua(ColorFlag.Bordered))
        {
            target.wua(this.Size);
        }
        // Points is -1 only when size is -1, so this check and the Size check above both skip an
        // unset size.
        if (this.Points != -1d && this.Tracker.xvm(FormatFlags2.Points) && !target.wua(ColorFlag.Height))
        {
            target.wug(this.Points);
        }
        // Name is written whenever it is non-null, with no tracker or target check.
        if (this.Name != null)
        {
            target.wty(this.Name);
        }
        // Only WriteTo writes Label, which may be the Text fallback.
        if (this.Label != null)
        {
            target.wug(this.Label);
        }
    }

    /// <summary>
    /// Overwrites the target with every tracked value without asking the target what it already
    /// holds. Label is not written here.
    /// </summary>
    internal void WriteChanges(FontInfo2 target)
    {
        if (target == null)
        {
            return;
        }
        if (this.Tracker.xvm(FormatFlags2.Color))
        {
            target.wtl.gxn(this.Color);
            target.wug(ColorFlag.Color);
        }
        if (this.Index != -1 && this.Tracker.xvm(FormatFlags2.Index))
        {
            target.wug(System.Convert.ToByte(this.Index));
        }
        // Bordered is written when it is tracked, and also whenever it is false even if it is
        // untracked.
        if (this.Tracker.xvm(FormatFlags2.Bordered) || !this.Bordered)
        {
            target.wuh(this.Bordered);
        }
        if (this.Tracker.xvm(FormatFlags2.Visible))
        {
            target.wuf(this.Visible);
        }
        if (this.Tracker.xvm(FormatFlags2.Style))
        {
            target.wua(this.Style);
        }
        if ((this.Tracker.xvm(FormatFlags2.IsEnabled)))
        {
            target.wug(this.IsEnabled);
        }
        if ((this.Tracker.xvm(FormatFlags2.IsEditable)))
        {
            target.wua(this.IsEditable);
        }
        if ((this.Tracker.xvm(FormatFlags2.IsProtected)))
        {
            target.wul(this.IsProtected);
        }
        if (this.Text != null && this.Tracker.xvm(FormatFlags2.Text))
        {
            target.wua(this.Text);
            string textValue = this.Text;
            if (textValue != null)
            {
                if (textValue == RecordTableEnumerator.b("", 7) || textValue == RecordTableEnumerator.b("", 7))
                {
                    target.wuh(true);
                }
                else if (textValue == RecordTableEnumerator.b("", 7) || textValue == RecordTableEnumerator.b("", 7))
                {
                    target.wuf(true);
                }
            }
        }
        if (this.Size != -1 && this.Tracker.xvm(FormatFlags2.Size))
        {
            target.wua(this.Size);
        }
        if (this.Points != -1d && this.Tracker.xvm(FormatFlags2.Points))
        {
            target.wug(this.Points);
        }
        if (this.Name != null)
        {
            target.wty(this.Name);
        }
    }

    /// <summary>
    /// Shared by every tracked setter and by all the copy and write methods. Each instance has its
    /// own tracker.
    /// </summary>
    internal ChangeTracker Tracker = new ChangeTracker();

    /// <summary>
    /// Returns true exactly when Tracker.xvm(FormatFlags2.All) returns false.
    /// </summary>
    internal bool HasChanges()        
    {
        return !this.Tracker.xvm(FormatFlags2.All);
    }
}
