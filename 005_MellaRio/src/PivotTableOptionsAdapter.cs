/*
 * Implements IPivotTableOptions by forwarding each property to a getter/setter pair or a field on
 * the NameRecord held in pivotCore. The adapter itself keeps no option values. Report and row
 * layout are decoded from the two table-wide flags bool_3 and bool_4. Setting a layout writes
 * those flags and also rewrites two per-field settings on every field of the chosen axis.
 */
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotTableOptionsAdapter : IPivotTableOptions
{
    /// <summary>
    /// The constructor does not assign this record, and every member reads through it, so it must
    /// be set before any option is used.
    /// </summary>
    internal NameRecord pivotCore;
    private XlsPivotTable parentTable;

    #region Properties

    bool IPivotTableOptions.ShowAsteriskTotals
    {
        get { return pivotCore.method_217(); }
        set { pivotCore.method_218(value); }
    }

    string IPivotTableOptions.ColumnHeaderCaption
    {
        get { return pivotCore.method_124(); }
        set { pivotCore.method_125(value); }
    }

    string IPivotTableOptions.RowHeaderCaption
    {
        get { return pivotCore.method_128(); }
        set { pivotCore.method_129(value); }
    }

    bool IPivotTableOptions.ShowCustomSortList
    {
        get { return pivotCore.method_132(); }
        set { pivotCore.method_133(value); }
    }

    bool IPivotTableOptions.ShowFieldList
    {
        get { return pivotCore.method_88(); }
        set { pivotCore.method_89(value); }
    }

    bool IPivotTableOptions.ShowGridDropZone
    {
        get { return pivotCore.method_58(); }
        set { pivotCore.method_59(value); }
    }

    bool IPivotTableOptions.IsDataEditable
    {
        get { return pivotCore.bool_19; }
        set { pivotCore.bool_19 = value; }
    }

    bool IPivotTableOptions.EnableFieldProperties
    {
        get { return pivotCore.method_86(); }
        set { pivotCore.method_87(value); }
    }

    uint IPivotTableOptions.Indent
    {
        // The getter casts int to uint. In the setter, Convert.ToInt32 throws OverflowException
        // for values above int.MaxValue.
        get { return (uint)pivotCore.method_126(); }
        set { pivotCore.method_127(System.Convert.ToInt32(value)); }
    }

    string IPivotTableOptions.ErrorString
    {
        get { return pivotCore.method_68(); }
        set { pivotCore.method_69(value); }
    }

    bool IPivotTableOptions.DisplayErrorString
    {
        get { return pivotCore.method_66(); }
        set { pivotCore.method_67(value); }
    }

    bool IPivotTableOptions.MergeLabels
    {
        get { return pivotCore.method_78(); }
        set { pivotCore.method_79(value); }
    }

    int IPivotTableOptions.PageFieldWrapCount
    {
        get { return pivotCore.method_143(); }
        set { pivotCore.method_144(value); }
    }

    PivotPageAreaFieldsOrderType IPivotTableOptions.PageFieldsOrder
    {
        get
        {
            // Only OverThenDown2 reads as OverThenDown, and every other OrderKind reads as
            // DownThenOver. Likewise the setter writes DownThenOver2 for any value except
            // OverThenDown.
            if (pivotCore.method_141() == OrderKind.OverThenDown2)
                return PivotPageAreaFieldsOrderType.OverThenDown;

            return PivotPageAreaFieldsOrderType.DownThenOver;
        }
        set
        {
            if (value == PivotPageAreaFieldsOrderType.OverThenDown)
                pivotCore.method_142(OrderKind.OverThenDown2);
            else
                pivotCore.method_142(OrderKind.DownThenOver2);
        }
    }

    bool IPivotTableOptions.DisplayNullString
    {
        get { return pivotCore.method_62(); }
        set { pivotCore.method_63(value); }
    }

    string IPivotTableOptions.NullString
    {
        get { return pivotCore.method_64(); }
        set { pivotCore.method_65(value); }
    }

    bool IPivotTableOptions.PreserveFormatting
    {
        get { return pivotCore.method_80(); }
        set { pivotCore.method_81(value); }
    }

    bool IPivotTableOptions.IsAutoFormat
    {
        get { return pivotCore.method_70(); }
        set { pivotCore.method_71(value); }
    }

    bool IPivotTableOptions.ShowTooltips
    {
        get { return pivotCore.method_104(); }
        set { pivotCore.method_105(value); }
    }

    bool IPivotTableOptions.DisplayFieldCaptions
    {
        get { return pivotCore.method_130(); }
        set { pivotCore.method_131(value); }
    }

    bool IPivotTableOptions.PrintTitles
    {
        get { return pivotCore.method_171(); }
        set { pivotCore.method_172(value); }
    }

    bool IPivotTableOptions.IsSaveData
    {
        get { return pivotCore.method_147(); }
        set { pivotCore.method_148(value); }
    }

    PivotTableLayoutType IPivotTableOptions.ReportLayout
    {
        get
        {
            // The layout starts as Compact, becomes Outline if bool_4 is false, and becomes
            // Tabular if bool_3 is false, with the last check winning. For example, bool_3 true
            // with bool_4 false gives Outline, and bool_3 false with bool_4 true gives Tabular.
            PivotTableLayoutType result = PivotTableLayoutType.Compact;
            if (!pivotCore.bool_4)
                result = PivotTableLayoutType.Outline;
            if (!pivotCore.bool_3)
                result = PivotTableLayoutType.Tabular;
            return result;
        }
        set
        {
            // The report layout is applied to the ReportAxis fields.
            ApplyLayout(AxisTypeCode.ReportAxis, value);
        }
    }

    PivotTableLayoutType IPivotTableOptions.RowLayout
    {
        get
        {
            // This getter reads the same two flags as ReportLayout, so both getters return the
            // same value; only the setters differ, by the axis they update.
            PivotTableLayoutType result = PivotTableLayoutType.Compact;
            if (!pivotCore.bool_4)
                result = PivotTableLayoutType.Outline;
            if (!pivotCore.bool_3)
                result = PivotTableLayoutType.Tabular;
            return result;
        }
        set { ApplyLayout(AxisTypeCode.RowAxis, value); }
    }

    private void ApplyLayout(AxisTypeCode axisType, PivotTableLayoutType layout)
    {
        // Each layout writes the bool_3/bool_4 pair that the getters decode back to it: Tabular
        // false/false, Outline true/false, Compact true/true. The same pair is then written into
        // method_87 and method_104 of every field on the axis. A layout value outside these three
        // changes nothing.
        PivotAxis axis = pivotCore.method_39(axisType);
        if (layout == PivotTableLayoutType.Tabular)
        {
            pivotCore.bool_3 = false;
            pivotCore.bool_4 = false;
            // The field count comes from axis.method_2(), and method_3(i) returns the field at
            // position i.
            for (int i = 0; i < axis.method_2(); i++)
            {
                axis.method_3(i).method_87(false);
                axis.method_3(i).method_104(false);
            }
        }
        else if (layout == PivotTableLayoutType.Outline)
        {
            pivotCore.bool_3 = true;
            pivotCore.bool_4 = false;
            for (int i = 0; i < axis.method_2(); i++)
            {
                axis.method_3(i).method_87(true);
                axis.method_3(i).method_104(false);
            }
        }
        else if (layout == PivotTableLayoutType.Compact)
        {
            pivotCore.bool_3 = true;
            pivotCore.bool_4 = true;
            for (int i = 0; i < axis.method_2(); i++)
            {
                axis.method_3(i).method_87(true);
                axis.method_3(i).method_104(true);
            }
        }
    }

    bool IPivotTableOptions.ShowDrillIndicators
    {
        get { return pivotCore.method_82(); }
        set { pivotCore.method_83(value); }
    }

    short IPivotTableOptions.DataPosition
    {
        get
        {
            // A position is reported only when the count from class1615_1.method_2() is above 1. A
            // count of 0 or 1 returns -1; otherwise method_44().method_23() is narrowed to short.
            if (pivotCore.class1655_0.class1615_1.method_2() > 1)
                return (short)pivotCore.method_44().method_23();
            else
                return -1;
        }
        set { }
    }

    #endregion

    #region Constructors
    internal PivotTableOptionsAdapter(object parent)
    {
        // A null parent or any object that is not an XlsPivotTable throws ArgumentException.
        parentTable = parent as XlsPivotTable;

        if (parentTable == null)
            throw new System.ArgumentException("parent is wrong");
    }
    #endregion

    #region Methods
    public bool GetFlagTwentyOne()
    {
        return pivotCore.method_221();
    }

    public void SetFlagTwentyOne(bool value)
    {
        pivotCore.method_222(value);
    }

    public bool GetFlagTwentyFive()
    {
        return pivotCore.method_205();
    }

    public void SetFlagTwentyFive(bool value)
    {
        pivotCore.method_206(value);
    }

    public bool GetFlagTwentySeven()
    {
        return pivotCore.method_209();
    }

    public void SetFlagTwentySeven(bool value)
    {
        pivotCore.method_210(value);
    }

    public bool GetFlagTwentyNine()
    {
        return pivotCore.method_211();
    }

    public void SetFlagTwentyNine(bool value)
    {
        pivotCore.method_212(value);
    }

    public bool GetFlagThirtyOne()
    {
        return pivotCore.method_213();
    }

    public void SetFlagThirtyOne(bool value)
    {
        pivotCore.method_214(value);
    }

    public bool GetFlagThirtyThree()
    {
        return pivotCore.method_207();
    }

    public void SetFlagThirtyThree(bool value)
    {
        pivotCore.method_208(value);
    }

    public byte GetSortLevel()
    {
        // The int field is narrowed to byte, which in the default unchecked context keeps only the
        // low 8 bits; for example, 300 reads back as 44.
        return (byte)pivotCore.int_8;
    }

    public void SetSortLevel(byte value)
    {
        pivotCore.int_8 = value;
    }

    public byte GetFilterLevel()
    {
        return (byte)pivotCore.int_7;
    }

    public void SetFilterLevel(byte value)
    {
        // Unlike SetSortLevel, this setter also sets bool_6 to true before storing the level.
        pivotCore.bool_6 = true;
        pivotCore.int_7 = value;
    }

    public byte GetStyleIndex()
    {
        return pivotCore.method_215();
    }

    public void SetStyleIndex(byte value)
    {
        pivotCore.method_216(value);
    }

    public string GetCacheName()
    {
        // The cache name lives in string_1 of class1655_0, the same object DataPosition reads its
        // count from, rather than on pivotCore itself.
        return pivotCore.class1655_0.string_1;
    }

    public void SetCacheName(string value)
    {
        pivotCore.class1655_0.string_1 = value;
    }

    public bool GetSaveFlag()
    {
        return pivotCore.method_114();
    }

    public void SetSaveFlag(bool value)
    {
        pivotCore.method_115(value);
    }

    public bool GetRefreshFlag()
    {
        return pivotCore.method_219();
    }

    public void SetRefreshFlag(bool value)
    {
        pivotCore.method_220(value);
    }

    /// <summary>
    /// Reads the same bool_4 flag that ReportLayout and RowLayout use for Compact, so changing it here
    /// changes the reported layout without touching the axis fields.
    /// </summary>
    public bool GetCompactFlag()
    {
        return pivotCore.bool_4;
    }

    public void SetCompactFlag(bool value)
    {
        // Only bool_4 is written, so while bool_3 is false the layout getters still report Tabular
        // whatever value is set here.
        pivotCore.bool_4 = value;
    }

    public bool GetOutlineFlag()
    {
        // This pair goes through method_98 and method_99 rather than the bool_3 field that the
        // layout getters read.
        return pivotCore.method_98();
    }

    public void SetOutlineFlag(bool value)
    {
        pivotCore.method_99(value);
    }
    #endregion
}
