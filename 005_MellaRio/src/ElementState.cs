/*
 * Holds the label and display state of one chart element, owned by a ChartSeries4, an Axis3 or
 * some other object, and keeps series-level and entry-level settings in step. When the owner is a
 * ChartSeries4, setters push the same value down to the states of its Axis3 entries. When the
 * owner is an Axis3, getters fall back to the series' state if this instance has no value of its
 * own. Caption and alignment ownership are kept as bits in one flag byte, and an attached flag
 * records that a hide, lock, anchor, float or disable value was applied. Text is held either as a
 * plain string or as encoded bytes decoded through a record buffer, and the font surface is built
 * on first use and then cached.
 */
using System;
using System.Collections;


internal partial class ElementState : LayoutNode
{
    internal string Label;

    /// <summary>
    /// Shallow-cloned by CopyStateFrom only when non-empty.
    /// </summary>
    internal ArrayList Extras;

    /// <summary>
    /// The owner's runtime type decides the element code, whether setters propagate downward and
    /// whether getters inherit from the series state.
    /// </summary>
    private object owner;

    /// <summary>
    /// Changed through SetVisible2, which also pushes the value to a series' entries.
    /// </summary>
    internal bool isVisible = true;

    private bool isAutomatic = true;

    /// <summary>
    /// Only the values listed in SetFrontFlip can reach this field through the public setter;
    /// ForceFrontFlip bypasses that list.
    /// </summary>
    private CellAlignment frontFlip = CellAlignment.const_1;

    private CellAlignment backFlip = CellAlignment.const_1;

    /// <summary>
    /// Bit 1 marks an own caption, level and default; bit 2 marks an own alignment. Getters on
    /// Axis3-owned states use these bits to decide whether to inherit from the series state.
    /// </summary>
    private byte ownFlags;

    internal bool IsPinned;

    internal bool IsHighlighted;

    internal byte[] Payload;

    /// <summary>
    /// Set by SetText(null); a later non-null SetText does not reset it.
    /// </summary>
    private bool clearRequested;

    /// <summary>
    /// Starts true and turns false once a caption or level is set.
    /// </summary>
    private bool isDefault = true;

    /// <summary>
    /// Defaults to const_3; the constructor switches it to const_0 for chart types that pass both
    /// smethod_8 and smethod_10.
    /// </summary>
    private LabelPositionKind fillMode = LabelPositionKind.const_3;

    /// <summary>
    /// Set by the Apply methods and by SetFlagByKind. While false, the Resolve getters on an
    /// Axis3-owned state can defer to the series state.
    /// </summary>
    internal bool isAttached;

    /// <summary>
    /// True until ApplyFillMode accepts a value or ForceFillMode runs; EffectiveFillMode reads it.
    /// </summary>
    internal bool isPending = true;

    /// <summary>
    /// Kept within -90..90 or equal to 255 when set through ApplyRotation; ForceRotation skips that
    /// check.
    /// </summary>
    private int rotation;

    internal bool IsLinked;

    /// <summary>
    /// CellRecord entries keyed by (column, row). The list is created lazily by GetOrAddLink and
    /// dropped to null by SetText.
    /// </summary>
    private ArrayList links;

    /// <summary>
    /// Serves as a cache: Text() overwrites it from EncodedText whenever encoded bytes are present.
    /// </summary>
    private string text;

    internal byte[] EncodedText;

    private ResultKind mode;

    private bool hidden;

    private bool selectedFlag;

    private bool locked;

    private bool floating;

    private bool anchored;

    private bool disabled;

    private bool primary;

    private string caption;

    private int level;

    private DelimiterType alignment;

    /// <summary>
    /// Stores the owner, takes hasSurface from the chart's selection state, and picks a cell mode
    /// by owner type. A ChartSeries4 whose method_60 command is const_79 or const_80 gets anchored,
    /// alignment const_2 and fill mode const_2 applied as defaults.
    /// </summary>
    internal ElementState(object ownerObject, ChartModel2 chart) : base(chart)
    {
        owner = ownerObject;
        if (chart != null)
        {
            // A null chart or a null selection state leaves hasSurface at its inherited value.
            if (chart.get_SelectionState() != null)
            {
                hasSurface = chart.get_SelectionState().HasSurface();
            }
            if (ChartElementRules.smethod_8(chart.get_ChartType()) && ChartElementRules.smethod_10(chart.get_ChartType()))
            {
                fillMode = LabelPositionKind.const_0;
            }
        }
        if (ownerObject is Trendline2)
        {
            SetCellMode(global::CellMode.const_6);
        }
        else
        {
            SetCellMode(global::CellMode.const_5);
        }
        if (ownerObject is ChartSeries4)
        {
            ChartCommand command = (ownerObject as ChartSeries4).method_60();
            if (command == ChartCommand.const_79 || command == ChartCommand.const_80)
            {
                // ApplyAnchored also propagates to the series' entries. ApplyFillMode below may
                // leave fillMode unchanged if the element code fails its acceptance checks.
                ApplyAnchored(true);
                SetAlignment(DelimiterType.const_2);
                ApplyFillMode(LabelPositionKind.const_2);
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible2() => isVisible;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVisible2(bool value)
    {
        isVisible = value;
        // The own value is stored first, then pushed to every entry of a ChartSeries4 owner.
        PropagateVisibility(10, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAutomatic() => isAutomatic;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAutomatic(bool value) => isAutomatic = value;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsClearRequested() => clearRequested;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetClearRequested(bool value) => clearRequested = value;

    [System.Runtime.CompilerServices.SpecialName]
    public CellAlignment FrontFlip() => frontFlip;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFrontFlip(CellAlignment value)
    {
        // Values outside the listed set are silently ignored rather than rejected, so the previous
        // value stays in place.
        switch (value)
        {
            case CellAlignment.const_1:
            case CellAlignment.const_3:
            case CellAlignment.const_6:
            case CellAlignment.const_7:
            case CellAlignment.const_8:
                frontFlip = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Skips the allowed-value check in SetFrontFlip.
    /// </summary>
    internal void ForceFrontFlip(CellAlignment value) => frontFlip = value;

    [System.Runtime.CompilerServices.SpecialName]
    public CellAlignment BackFlip() => backFlip;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBackFlip(CellAlignment value)
    {
        // The accepted set differs from SetFrontFlip: const_9 and const_0 are allowed here instead
        // of const_7 and const_8.
        switch (value)
        {
            case CellAlignment.const_1:
            case CellAlignment.const_3:
            case CellAlignment.const_6:
            case CellAlignment.const_9:
            case CellAlignment.const_0:
                backFlip = value;
                break;
            default:
                break;
        }
    }

    internal void ForceBackFlip(CellAlignment value) => backFlip = value;

    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation() => rotation;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotation(int value)
    {
        // Routes through ApplyRotation so the range check applies.
        this.ApplyRotation(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int CurrentRotation() => rotation;

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyRotation(int value)
    {
        // For example, 45 and -90 are stored, 255 is stored, and 91 or -100 throw
        // ArgumentException while the old value is kept.
        if ((value < -90 || value > 90) && (value != 255))
        {
            throw new ArgumentException("Invalid rotation : it must be between -90 and 90 or equal 255");
        }
        rotation = value;
    }

    /// <summary>
    /// Skips the range check in ApplyRotation.
    /// </summary>
    internal void ForceRotation(int value) => rotation = value;

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Links() => links;

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLinks(ArrayList value) => links = value;

    internal void ClearLinks() => links = null;

    /// <summary>
    /// Returns the existing record for the cell or appends a new one, so repeated calls with the
    /// same coordinates share one record.
    /// </summary>
    internal CellRecord GetOrAddLink(int column, int row)
    {
        if (links == null)
        {
            links = new ArrayList();
        }
        for (int i = 0; i < links.Count; i++)
        {
            CellRecord record = (CellRecord)links[i];
            // Linear search: a list with records at (1,2) and (3,4) returns the second record for
            // column 3 and row 4; a lookup for (5,6) falls through and adds a new record.
            if (record.method_3() == row && record.method_2() == column)
            {
                return record;
            }
        }
        // The new record is bound to the owning document's workbook before it is appended.
        CellRecord added = new CellRecord(column, row, OwnerDocument().get_Workbook(), true);
        links.Add(added);
        return added;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        // Encoded bytes take priority: each call decodes them again and overwrites the cached
        // plain text, so a value set through SetRawText is hidden while EncodedText is non-null.
        if (EncodedText != null)
        {
            ChartModel2 chart = OwnerDocument();
            IRecordBuffer buffer = CodecFactory.smethod_0(chart.get_Workbook(), chart.get_Worksheet());
            buffer.SetData(EncodedText);
            text = buffer.GetLabel();
        }
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string value)
    {
        text = value;
        // Setting text explicitly turns off automatic text.
        isAutomatic = false;
        if (value == null)
        {
            // A null value records that the text was cleared.
            clearRequested = true;
        }
        // Existing cell links are discarded, so the plain text becomes the only source.
        links = null;
    }

    internal string RawText() => text;

    internal void SetRawText(string value) => text = value;

    [System.Runtime.CompilerServices.SpecialName]
    public string ReadEncodedText()
    {
        if (EncodedText == null)
        {
            return null;
        }
        ChartModel2 chart = OwnerDocument();
        IRecordBuffer buffer = CodecFactory.smethod_0(chart.get_Workbook(), chart.get_Worksheet());
        buffer.SetData(EncodedText);
        // Unlike Text(), this sets the buffer's access mode to const_2 and returns GetDescription
        // rather than GetLabel. It also leaves the cached text untouched.
        buffer.SetAccessMode(AccessMode3.const_2);
        return buffer.GetDescription();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEncodedText(string value)
    {
        ChartModel2 chart = OwnerDocument();
        // Encodes the value through the codec factory and keeps both the bytes and the decoded
        // label, so Text() and RawText agree afterwards.
        IRecordBuffer buffer = CodecFactory.smethod_1(chart.get_Workbook(), chart.get_Worksheet(), value);
        EncodedText = buffer.GetData();
        text = buffer.GetLabel();
    }

    internal void EncodeTextOnly(string value)
    {
        ChartModel2 chart = OwnerDocument();
        IRecordBuffer buffer = CodecFactory.smethod_1(chart.get_Workbook(), chart.get_Worksheet(), value);
        // Same encoding as SetEncodedText, but the cached plain text is left as it was.
        EncodedText = buffer.GetData();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ResultKind Mode() => mode;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMode(ResultKind value) => mode = value;

    internal void ForceMode(ResultKind value) => mode = value;

    /// <summary>
    /// True when the border's method_50 holds or the annotation's visibility differs from const_2.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanBeShown() => GetOrCreateBorder().method_50() || GetOrCreateAnnotation().method_8() != ElementVisibility.const_2;

    internal FontRecord GetBaseValue() => ExistingSurface();

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartCommand GetElementCode()
    {
        // An Axis3 owner supplies its method_1 code and a ChartSeries4 owner its method_60 code;
        // any other owner, including null, yields const_14.
        if (owner is Axis3)
        {
            return ((Axis3)owner).method_1();
        }
        if (owner is ChartSeries4)
        {
            return ((ChartSeries4)owner).method_60();
        }
        return ChartCommand.const_14;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LabelPosition Display() => enum624_0;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDisplay(LabelPosition value) => this.ApplyDisplay(value);

    [System.Runtime.CompilerServices.SpecialName]
    public LabelPosition CurrentDisplay() => enum624_0;

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyDisplay(LabelPosition value)
    {
        // For a ChartSeries4 owner, the value is pushed to its Axis3 entries' states before it is
        // stored here.
        if (owner != null && owner is ChartSeries4)
        {
            ChartSeries4 series = (ChartSeries4)owner;
            if (series.method_7() != null)
            {
                for (int i = 0; i < series.method_6().method_12(); i++)
                {
                    Axis3 point = series.method_6().method_16(i);
                    if (point.method_30() != null)
                    {
                        point.method_29().ApplyDisplay(value);
                    }
                }
            }
        }
        enum624_0 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHidden() => hidden;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHidden(bool value) => ApplyHidden(value);

    [System.Runtime.CompilerServices.SpecialName]
    public bool ResolveHidden()
    {
        // An unattached Axis3-owned state defers to its series state when that state is attached;
        // otherwise it returns its own value. The other Resolve getters follow the same pattern.
        if (!IsAttached() && Owner() != null && Owner() is Axis3)
        {
            ChartSeries4 series = ((Axis3)Owner()).method_0();
            if (series.method_58() != null && series.method_57().IsAttached())
            {
                return series.method_57().ResolveHidden();
            }
        }
        return hidden;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyHidden(bool value)
    {
        // Propagation runs before the change check, so entries are updated even when this state
        // already holds the value.
        PropagateFlag(0, value);
        if (hidden != value)
        {
            hidden = value;
            SetAttached(true);
        }
    }

    internal void SetFlagByKind(FlagKind kind, bool value)
    {
        // Marks the state attached before the switch, so an unlisted kind still sets the attached
        // flag. No propagation or element-code checks are done here.
        SetAttached(true);
        switch (kind)
        {
            case FlagKind.const_1:
                hidden = value;
                break;
            case FlagKind.const_2:
                locked = value;
                break;
            case FlagKind.const_3:
                anchored = value;
                break;
            case FlagKind.const_4:
                floating = value;
                break;
            case FlagKind.const_5:
                disabled = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Flag codes: 0 hidden, 1 locked, 2 anchored, 3 floating, 4 disabled, 5 primary, 10 visible.
    /// Only ChartSeries4 owners propagate.
    /// </summary>
    private void PropagateFlag(byte flag, bool value)
    {
        if (!(owner is ChartSeries4))
        {
            return;
        }
        ChartSeries4 series = (ChartSeries4)owner;
        if (series.method_7() == null)
        {
            return;
        }
        int count = series.method_7().method_3();
        for (int i = 0; i < count; i++)
        {
            Axis3 point = series.method_7().method_4(i);
            // Entries whose state is already attached keep their explicit values; only unattached
            // entries take the series value.
            if (point.method_30() != null && !point.method_30().IsAttached())
            {
                switch (flag)
                {
                    case 0:
                        point.method_29().ApplyHidden(value);
                        break;
                    case 1:
                        point.method_29().ApplyLocked(value);
                        break;
                    case 2:
                        point.method_29().ApplyAnchored(value);
                        break;
                    case 3:
                        point.method_29().ApplyFloating(value);
                        break;
                    case 4:
                        point.method_29().ApplyDisabled(value);
                        break;
                    case 5:
                        point.method_29().ApplyPrimary(value);
                        break;
                    case 10:
                        point.method_29().SetVisible2(value);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only code 10 does anything. It calls SetVisible2 on every entry, whether attached or not.
    /// </summary>
    private void PropagateVisibility(byte flag, bool value)
    {
        if (!(owner is ChartSeries4))
        {
            return;
        }
        ChartSeries4 series = (ChartSeries4)owner;
        if (series.method_7() != null)
        {
            int count = series.method_7().method_3();
            for (int i = 0; i < count; i++)
            {
                Axis3 point = series.method_7().method_4(i);
                if (flag == 10)
                {
                    point.method_29().SetVisible2(value);
                }
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSelectedFlag() => selectedFlag;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSelectedFlag(bool value) => selectedFlag = value;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked2() => locked;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocked2(bool value) => this.ApplyLocked(value);

    [System.Runtime.CompilerServices.SpecialName]
    public bool ResolveLocked()
    {
        if (!IsAttached() && Owner() != null && Owner() is Axis3)
        {
            ChartSeries4 series = ((Axis3)Owner()).method_0();
            if (series.method_58() != null && series.method_57().IsAttached())
            {
                return series.method_57().ResolveLocked();
            }
        }
        return locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyLocked(bool value)
    {
        // The value is propagated first, but this state only stores it for the listed element
        // codes. For other codes, locked stays unchanged and the state is not marked attached.
        PropagateFlag(1, value);
        if (locked != value)
        {
            switch (GetElementCode())
            {
                case ChartCommand.const_35:
                case ChartCommand.const_36:
                case ChartCommand.const_44:
                case ChartCommand.const_45:
                case ChartCommand.const_46:
                case ChartCommand.const_47:
                case ChartCommand.const_48:
                case ChartCommand.const_49:
                    locked = value;
                    SetAttached(true);
                    break;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFloating() => floating;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFloating(bool value) => this.ApplyFloating(value);

    [System.Runtime.CompilerServices.SpecialName]
    public bool ResolveFloating()
    {
        if (!IsAttached() && Owner() != null && Owner() is Axis3)
        {
            ChartSeries4 series = ((Axis3)Owner()).method_0();
            if (series.method_58() != null && series.method_57().IsAttached())
            {
                return series.method_57().ResolveFloating();
            }
        }
        return floating;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyFloating(bool value)
    {
        PropagateFlag(3, value);
        if (floating != value)
        {
            ChartCommand command = GetElementCode();
            // Floating is stored only for element codes const_12 and const_13; other codes leave
            // it untouched.
            if (command == ChartCommand.const_12 || command == ChartCommand.const_13)
            {
                floating = value;
                SetAttached(true);
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool ResolveAnchored()
    {
        if (!IsAttached() && Owner() != null && Owner() is Axis3)
        {
            ChartSeries4 series = ((Axis3)Owner()).method_0();
            if (series.method_58() != null && series.method_57().IsAttached())
            {
                return series.method_57().ResolveAnchored();
            }
        }
        return anchored;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyAnchored(bool value)
    {
        // Unlike locked and floating, anchored is stored for any element code, but the state is
        // marked attached only when the value actually changes.
        PropagateFlag(2, value);
        if (anchored != value)
        {
            anchored = value;
            SetAttached(true);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAnchored() => anchored;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAnchored(bool value) => this.ApplyAnchored(value);

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsDisabled() => disabled;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDisabled(bool value) => this.ApplyDisabled(value);

    [System.Runtime.CompilerServices.SpecialName]
    public bool ResolveDisabled()
    {
        if (!IsAttached() && Owner() != null && Owner() is Axis3)
        {
            ChartSeries4 series = ((Axis3)Owner()).method_0();
            if (series.method_58() != null && series.method_57().IsAttached())
            {
                return series.method_57().ResolveDisabled();
            }
        }
        return disabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyDisabled(bool value)
    {
        PropagateFlag(4, value);
        // Disabled is stored and marked attached unconditionally, even when the value is
        // unchanged.
        disabled = value;
        SetAttached(true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool ResolvePrimary()
    {
        if (!IsAttached() && Owner() != null && Owner() is Axis3)
        {
            ChartSeries4 series = ((Axis3)Owner()).method_0();
            if (series.method_58() != null && series.method_57().IsAttached())
            {
                // Returns the series state's own primary value without resolving further.
                return series.method_57().IsPrimary();
            }
        }
        return primary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrimary(bool value) => this.ApplyPrimary(value);

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsPrimary() => primary;

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyPrimary(bool value)
    {
        PropagateFlag(5, value);
        // Like ApplyDisabled, primary is stored and marked attached unconditionally.
        primary = value;
        SetAttached(true);
    }

    /// <summary>
    /// Sets primary without propagation or marking attached.
    /// </summary>
    internal void SetPrimaryRaw(bool value) => primary = value;

    [System.Runtime.CompilerServices.SpecialName]
    public string Caption()
    {
        // An Axis3-owned state without its own caption takes the series state's caption when that
        // state has one.
        if (!HasOwnCaption() && owner != null && owner is Axis3)
        {
            ElementState parent = ((Axis3)Owner()).method_0().method_58();
            if (parent != null && parent.HasOwnCaption())
            {
                return parent.caption;
            }
        }
        return caption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCaption(string value)
    {
        // Marks the caption as owned, resets level to 0 and clears the default flag, then copies
        // the caption to the series' entries.
        ownFlags |= 1;
        caption = value;
        level = 0;
        isDefault = false;
        if (owner != null && owner is ChartSeries4)
        {
            ChartSeries4 series = (ChartSeries4)owner;
            if (series.method_7() != null)
            {
                for (int i = 0; i < series.method_6().method_12(); i++)
                {
                    Axis3 point = series.method_6().method_16(i);
                    if (point.method_30() != null)
                    {
                        point.method_29().SetCaption(value);
                    }
                }
            }
        }
    }

    internal string RawCaption() => caption;

    /// <summary>
    /// Same effect on this state as SetCaption, without pushing to entries.
    /// </summary>
    internal void SetRawCaption(string value)
    {
        caption = value;
        level = 0;
        isDefault = false;
        ownFlags |= 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Level()
    {
        if (!HasOwnCaption() && owner != null && owner is Axis3)
        {
            ElementState parent = ((Axis3)Owner()).method_0().method_58();
            if (parent != null && parent.HasOwnCaption())
            {
                // Out-of-range levels read as 0: a stored 12 returns 12, while 59, 70 or -1 return
                // 0.
                return (byte)((parent.level >= 0 && parent.level < 59) ? parent.level : 0);
            }
        }
        return (byte)((level >= 0 && level < 59) ? level : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLevel(int value)
    {
        level = value;
        // A level in 0..58 replaces the caption with null, so SetLevel(5) clears any caption while
        // SetLevel(-1) keeps it. Either way the level is stored and marked owned.
        if (value < 59 && value >= 0)
        {
            caption = null;
        }
        isDefault = false;
        ownFlags |= 1;
    }

    internal int RawLevel() => level;

    internal void SetRawLevel(int value) => level = value;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsDefault()
    {
        // Inherits the series state's default flag under the same own-caption rule as Caption().
        if (!HasOwnCaption() && owner != null && owner is Axis3)
        {
            ElementState parent = ((Axis3)Owner()).method_0().method_58();
            if (parent != null && parent.HasOwnCaption())
            {
                return parent.isDefault;
            }
        }
        return isDefault;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDefault(bool value)
    {
        isDefault = value;
        ownFlags |= 1;
    }

    /// <summary>
    /// Has the same effect as SetDefault.
    /// </summary>
    internal void SetDefaultRaw(bool value)
    {
        isDefault = value;
        ownFlags |= 1;
    }

    internal bool RawIsDefault() => isDefault;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasOwnCaption() => (ownFlags & 1) != 0;

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHasOwnCaption(bool value)
    {
        if (value)
        {
            ownFlags |= 1;
            return;
        }
        // Clears only bit 1 (mask 254), so the own-alignment bit 2 survives.
        ownFlags &= 254;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override FontRecord BuildSurface()
    {
        ChartModel2 chart = OwnerDocument();
        if (surface == null && SourceIndex() == -1 && owner != null && owner is Axis3)
        {
            ElementState parent = ((Axis3)Owner()).method_0().method_58();
            if (parent != null)
            {
                // If the series state also has no surface or source index, only its own caption
                // and level are inherited here, and the method continues to the default path.
                if (parent.surface == null && parent.SourceIndex() == -1)
                {
                    if (parent.HasOwnCaption() && !HasOwnCaption())
                    {
                        level = parent.level;
                        caption = parent.caption;
                        SetHasOwnCaption(true);
                    }
                }
                else
                {
                    // When the series state has a surface or a source index, this surface is built
                    // from the series surface. Its DataLabel4 reuses the series surface's
                    // method_42 value, and it returns early.
                    surface = new FontRecord(chart.get_Workbook(), null, true);
                    FontRecord parentSurface = parent.BuildSurface();
                    surface.method_55(parentSurface);
                    if (HasSurface())
                    {
                        surface.method_6(new DataLabel4(OwnerDocument(), parentSurface.method_42(), true));
                    }
                    return surface;
                }
            }
        }
        if (surface == null)
        {
            surface = new FontRecord(chart.get_Workbook(), null, true);
            // A fresh surface starts from method_43(10) before any copy is layered on top.
            surface.method_43(10);
            FontRecord source = null;
            if (sourceIndex != -1)
            {
                source = OwnerDocument().get_Workbook().method_105(sourceIndex);
                surface.method_55(source);
                surface.class2360_0.method_6(true);
                // A connector found under the same index is duplicated into a new DataLabel4
                // rather than shared.
                DataLabel4 existing = OwnerDocument().FindConnectorById(sourceIndex);
                if (existing != null)
                {
                    DataLabel4 copy = new DataLabel4(existing.class2010_0, 0, false);
                    copy.method_1(existing);
                    surface.method_6(copy);
                }
                return surface;
            }
            // Without a source index, the chart's selection state surface is the base; the
            // DataLabel4 is added only when hasSurface is set.
            source = chart.get_SelectionState().BuildSurface();
            surface.method_55(source);
            if (HasSurface())
            {
                surface.method_6(new DataLabel4(OwnerDocument(), 10, true));
            }
        }
        return surface;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DelimiterType Alignment3()
    {
        // Own alignment comes first; an Axis3-owned state without it takes the series state's
        // alignment when that state has one.
        if (!HasOwnAlignment() && Owner() is Axis3)
        {
            ElementState parent = ((Axis3)Owner()).method_0().method_58();
            if (parent != null && parent.HasOwnAlignment())
            {
                return parent.alignment;
            }
        }
        return alignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignment(DelimiterType value)
    {
        alignment = value;
        ownFlags |= 2;
    }

    internal void SetAlignmentRaw(DelimiterType value)
    {
        alignment = value;
        ownFlags |= 2;
    }

    internal DelimiterType RawAlignment() => alignment;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasOwnAlignment() => (ownFlags & 2) != 0;

    /// <summary>
    /// Copies base state through CopyFrom, then every own field. EncodedText, Payload and owner are
    /// not copied.
    /// </summary>
    internal void CopyStateFrom(ElementState other)
    {
        CopyFrom(other);
        ownFlags = other.ownFlags;
        alignment = other.alignment;
        rotation = other.rotation;
        frontFlip = other.frontFlip;
        backFlip = other.backFlip;
        mode = other.mode;
        text = other.text;
        anchored = other.anchored;
        locked = other.locked;
        hidden = other.hidden;
        primary = other.primary;
        floating = other.floating;
        disabled = other.disabled;
        // The attached flag is copied as it stands, not re-derived from the copied values.
        SetAttached(other.IsAttached());
        fillMode = other.fillMode;
        isPending = other.isPending;
        caption = other.caption;
        level = other.level;
        isDefault = other.isDefault;
        isAutomatic = other.isAutomatic;
        clearRequested = other.clearRequested;
        IsPinned = other.IsPinned;
        IsHighlighted = other.IsHighlighted;
        // Goes through SetVisible2, so a ChartSeries4 owner also pushes the visibility to its
        // entries.
        SetVisible2(other.IsVisible2());
        IsLinked = other.IsLinked;
        selectedFlag = other.IsSelectedFlag();
        Label = other.Label;
        // Links and Extras are shallow-cloned only when non-empty; an empty or null source leaves
        // this state's own lists as they were.
        if (other.Links() != null && other.Links().Count > 0)
        {
            links = (ArrayList)other.Links().Clone();
        }
        if (other.Extras != null && other.Extras.Count > 0)
        {
            Extras = (ArrayList)other.Extras.Clone();
        }
    }

    /// <summary>
    /// True only when the base comparison passes and the listed fields match. IsPinned,
    /// IsHighlighted, visibility, the selected flag, Label, links, Extras and EncodedText are not
    /// compared.
    /// </summary>
    internal bool MatchesState(ElementState other)
    {
        if (SameAs(other))
        {
            if (ownFlags != other.ownFlags)
            {
                return false;
            }
            if (alignment != other.alignment)
            {
                return false;
            }
            if (rotation != other.rotation)
            {
                return false;
            }
            if (frontFlip != other.frontFlip)
            {
                return false;
            }
            if (backFlip != other.backFlip)
            {
                return false;
            }
            if (mode != other.mode)
            {
                return false;
            }
            if (text != other.text)
            {
                return false;
            }
            if (anchored != other.anchored)
            {
                return false;
            }
            if (locked != other.locked)
            {
                return false;
            }
            if (hidden != other.hidden)
            {
                return false;
            }
            if (primary != other.primary)
            {
                return false;
            }
            if (floating != other.floating)
            {
                return false;
            }
            if (disabled != other.disabled)
            {
                return false;
            }
            if (fillMode != other.fillMode)
            {
                return false;
            }
            if (isPending != other.isPending)
            {
                return false;
            }
            if (caption != other.caption)
            {
                return false;
            }
            if (level != other.level)
            {
                return false;
            }
            if (isDefault != other.isDefault)
            {
                return false;
            }
            if (isAutomatic != other.isAutomatic)
            {
                return false;
            }
            if (clearRequested != other.clearRequested)
            {
                return false;
            }
            if (IsLinked != other.IsLinked)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal object Owner() => owner;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool OwnerIsComposite() => owner is ChartSeries4;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmphasized()
    {
        // Disabled alone is enough. Otherwise hidden, anchored, locked and floating are counted,
        // with anchored and locked resolved through the series state.
        if (disabled)
        {
            return true;
        }
        int count = 0;
        if (hidden)
        {
            count++;
        }
        if (ResolveAnchored())
        {
            count++;
        }
        if (ResolveLocked())
        {
            count++;
        }
        if (floating)
        {
            count++;
        }
        // Two flags count unless the pair is exactly anchored and locked: hidden plus floating
        // gives true, anchored plus locked gives false, and anchored, locked and hidden give 3 and
        // so true.
        if (count == 2 && ResolveAnchored() && ResolveLocked())
        {
            return false;
        }
        return count > 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmphasizedInContext()
    {
        bool flag;
        // For chart types passing smethod_17, anchored and disabled swap roles: anchored alone
        // returns true and disabled is counted, while for other types disabled returns true and
        // anchored is counted.
        if (flag = ChartElementRules.smethod_17(OwnerDocument().get_ChartType()))
        {
            if (anchored)
            {
                return true;
            }
        }
        else if (disabled)
        {
            return true;
        }
        int count = 0;
        if (hidden)
        {
            count++;
        }
        if (flag)
        {
            if (disabled)
            {
                count++;
            }
        }
        else if (anchored)
        {
            count++;
        }
        if (locked)
        {
            count++;
        }
        if (floating)
        {
            count++;
        }
        // The anchored-and-locked exception applies only when alignment is const_0. It uses
        // resolved values, although the count above uses raw ones.
        if (count == 2 && ResolveAnchored() && ResolveLocked() && alignment == DelimiterType.const_0)
        {
            return false;
        }
        return count > 1;
    }

    /// <summary>
    /// Raw values only; nothing is resolved through the series state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAnyFlag() => floating || anchored || locked || hidden;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAnyActiveFlag() => HasAnyFlag() || ResolveDisabled();

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsRestricted()
    {
        // Which raw flags count depends on the element code: locked joins for smethod_4 codes,
        // floating for smethod_18 codes, and neither otherwise. Disabled is always resolved
        // through the series state.
        if (ChartElementRules.smethod_4(GetElementCode()))
        {
            return ResolveDisabled() || anchored || hidden || locked;
        }
        if (ChartElementRules.smethod_18(GetElementCode()))
        {
            return ResolveDisabled() || anchored || hidden || floating;
        }
        return ResolveDisabled() || anchored || hidden;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAttached() => isAttached;

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAttached(bool value) => isAttached = value;

    [System.Runtime.CompilerServices.SpecialName]
    public LabelPositionKind FillMode() => fillMode;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillMode(LabelPositionKind value) => this.ApplyFillMode(value);

    [System.Runtime.CompilerServices.SpecialName]
    public LabelPositionKind EffectiveFillMode()
    {
        // While no fill mode has been accepted, chart types passing smethod_4 report const_8
        // instead of the stored value.
        if (isPending && ChartElementRules.smethod_4(OwnerDocument().get_ChartType()))
        {
            return LabelPositionKind.const_8;
        }
        return fillMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ApplyFillMode(LabelPositionKind value)
    {
        // Re-applying the current value only clears the pending flag.
        if (fillMode == value)
        {
            isPending = false;
            return;
        }
        // Each value is stored only if the element code passes the checks for that group. A
        // rejected or unlisted value leaves both fillMode and isPending unchanged; const_0 is
        // always accepted.
        switch (value)
        {
            case LabelPositionKind.const_0:
                isPending = false;
                fillMode = value;
                break;
            case LabelPositionKind.const_1:
            case LabelPositionKind.const_2:
                if (ChartElementRules.smethod_8(GetElementCode()) || ChartElementRules.smethod_4(GetElementCode()) || GetElementCode() == ChartCommand.const_75)
                {
                    isPending = false;
                    fillMode = value;
                }
                break;
            case LabelPositionKind.const_3:
                if ((ChartElementRules.smethod_8(GetElementCode()) && !ChartElementRules.smethod_10(GetElementCode())) || ChartElementRules.smethod_4(GetElementCode()) || GetElementCode() == ChartCommand.const_75)
                {
                    isPending = false;
                    fillMode = value;
                }
                break;
            case LabelPositionKind.const_4:
            case LabelPositionKind.const_5:
            case LabelPositionKind.const_6:
            case LabelPositionKind.const_7:
                if (ChartElementRules.smethod_15(GetElementCode()) || ChartElementRules.smethod_12(GetElementCode()) || ChartElementRules.smethod_18(GetElementCode()) || GetElementCode() == ChartCommand.const_76)
                {
                    isPending = false;
                    fillMode = value;
                }
                break;
            case LabelPositionKind.const_8:
                if (ChartElementRules.smethod_4(GetElementCode()))
                {
                    isPending = false;
                    fillMode = value;
                }
                break;
        }
    }

    /// <summary>
    /// Stores the value and clears the pending flag without the element-code checks.
    /// </summary>
    internal void ForceFillMode(LabelPositionKind value)
    {
        fillMode = value;
        isPending = false;
    }
}
