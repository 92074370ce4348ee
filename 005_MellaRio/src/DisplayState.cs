/*
 * Holds eleven line-display settings, each in a private field read by a parameterless method and
 * written by a one-argument method of the same name. No setter checks its value, so any
 * combination can be stored. Clone builds a new instance through the internal constructor and
 * copies every setting across with those setters. Verify compares two instances setting by setting
 * and accepts them only when all match and alignment and anchor are both None.
 */
using System;

class DisplayState:ICloneable, IArrowFormat
{
    /// <summary>
    /// Being internal, only code in this assembly, such as Clone, can create instances; a new one
    /// keeps the field initializer defaults.
    /// </summary>
    internal DisplayState()
    {
    }

    public double AlphaValue()
    {
        return alphaValue;
    }

    public void AlphaValue(double value)
    {
        // The new value is taken as given, whatever the stored value: stored 0.5, set 0.2,
        // result 0.2.
        alphaValue = value;
    }

    public DashKind2 Mode()
    {
        return this.mode;
    }

    public void Mode(DashKind2 value)
    {
        this.mode = value;
    }

    public DashPreset Style()
    {
        return this.style;
    }

    public void Style(DashPreset value)
    {
        this.style = value;
    }

    public OwnerHandle BuildinDash()
    {
        return this.buildinDash;
    }

    public void BuildinDash(OwnerHandle value)
    {
        this.buildinDash = value;
    }

    public ParentNode Parent()
    {
        return this.parent;
    }

    public void Parent(ParentNode value)
    {
        this.parent = value;
    }

    public AlignmentKind Alignment()
    {
        return this.alignment;
    }

    public void Alignment(AlignmentKind value)
    {
        this.alignment = value;
    }

    public ArrowSize Direction()
    {
        return this.direction;
    }

    public void Direction(ArrowSize value)
    {
        this.direction = value;
    }

    public ArrowLength Priority()
    {
        return this.priority;
    }

    public void Priority(ArrowLength value)
    {
        this.priority = value;
    }

    public AlignmentKind Anchor()
    {
        return this.anchor;
    }

    public void Anchor(AlignmentKind value)
    {
        this.anchor = value;
    }

    public ArrowSize Flow()
    {
        return this.flow;
    }

    public void Flow(ArrowSize value)
    {
        this.flow = value;
    }

    public ArrowLength Rank()
    {
        return this.rank;
    }

    public void Rank(ArrowLength value)
    {
        this.rank = value;
    }

    /// <summary>
    /// Returns false at the first differing setting, then also rejects a full match whose Alignment
    /// or Anchor is not None, so two states with the same non-None alignment still give false. A
    /// null other throws NullReferenceException at the first comparison.
    /// </summary>
    internal bool Verify(DisplayState other)
    {
        if (AlphaValue() != other.AlphaValue())
            return false;

        if (Mode() != other.Mode())
            return false;

        if (Style() != other.Style())
            return false;

        if (BuildinDash() != other.BuildinDash())
            return false;

        if (Alignment() != other.Alignment())
            return false;

        if (Direction() != other.Direction())
            return false;

        if (Parent() != other.Parent())
            return false;

        if (Priority() != other.Priority())
            return false;

        if (Anchor() != other.Anchor())
            return false;

        if (Flow() != other.Flow())
            return false;

        if (Rank() != other.Rank())
            return false;

        // This is reached only after every setting has matched, so checking this instance's
        // Alignment and Anchor also covers the other's.
        if (Alignment() != AlignmentKind.None)
            return false;

        if (Anchor() != AlignmentKind.None)
            return false;

        return true;
    }

    /// <summary>
    /// The Parent reference is shared with the copy rather than duplicated, so changes made through
    /// that node are seen by both states.
    /// </summary>
    public object Clone()
    {
        DisplayState LineFormat = new DisplayState();
        LineFormat.AlphaValue(this.AlphaValue());
        LineFormat.Mode(this.Mode());
        LineFormat.Style(this.Style());
        LineFormat.BuildinDash(this.BuildinDash());
        LineFormat.Parent(this.Parent());
        LineFormat.Alignment(this.Alignment());
        LineFormat.Direction(this.Direction());
        LineFormat.Priority(this.Priority());
        LineFormat.Anchor(this.Anchor());
        LineFormat.Flow(this.Flow());
        LineFormat.Rank(this.Rank());

        return LineFormat;
    }

    /// <summary>
    /// Alpha starts at 0, style, alignment and anchor at None, and parent at null; the other fields
    /// take their type defaults, so a fresh instance passes the None checks in Verify.
    /// </summary>
    private double alphaValue = 0;
    private DashKind2 mode;
    private DashPreset style = DashPreset.None;
    private OwnerHandle buildinDash;
    private ParentNode parent = null;
    private AlignmentKind alignment = AlignmentKind.None;
    private ArrowSize direction;
    private ArrowLength priority;
    private AlignmentKind anchor = AlignmentKind.None;
    private ArrowSize flow;
    private ArrowLength rank;
}
