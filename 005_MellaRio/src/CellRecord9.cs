/*
 * Converts a cell entry to and from a compact record. The constructor that takes a CellEntry4
 * reads its columns, options or rules content into two kind/value slots and a packed Flags word.
 * ToRecord rebuilds a CellEntry4 from those fields by branching on the same bits the constructor
 * set. An options record keeps its visibility, lock state and order inside Flags, while the other
 * kinds use low bits to mark string values and a second value.
 */
using System;

internal partial class CellRecord9
{
    internal int Index;
    /// <summary>
    /// Bit 1 is set for two or more column values or when rules.rsx() is false. Bits 4 and 8 mark
    /// string first and second values. Bit 16 marks options content, 32 and 64 hold its visibility
    /// and lock, and bits 7 to 15 hold its order.
    /// </summary>
    internal ushort Flags;
    internal object SecondValue;
    internal object FirstValue;
    internal CellType PrimaryKind = CellType.None;
    internal CellType SecondaryKind = CellType.None;

    internal CellRecord9(int index)
    {
        Index = index;
    }

    /// <summary>
    /// Mask 65408 keeps bits 7 to 15, so an order of 3 stored as 3 &lt;&lt; 7 = 384 comes back as
    /// (384 &amp; 65408) &gt;&gt; 7 = 3.
    /// </summary>
    internal void GetFlags(out bool isVisible, out bool isLocked, out int order)
    {
        isVisible = (Flags & 32) != 0;
        isLocked = (Flags & 64) != 0;
        order = (Flags & 65408) >> 7;
    }

    /// <summary>
    /// True while bit 1 is clear, so a column record with two values reports false.
    /// </summary>
    internal bool IsVisible
    {
        get
        {
            return (Flags & 1) == 0;
        }
    }

    internal bool HasBorder
    {
        get
        {
            return (Flags & 4) != 0;
        }
    }

    internal bool IsHidden
    {
        get
        {
            return (Flags & 8) != 0;
        }
    }

    /// <summary>
    /// The checks run in order: options, then an absent first value, then a single value, then a
    /// pair; the first match returns.
    /// </summary>
    internal CellEntry4 ToRecord(CellList cells)
    {
        var entry = new CellEntry4(cells, Index);

        if (IsWrapped)
        {
            bool isVisible, isLocked;
            int order;

            GetFlags(out isVisible, out isLocked, out order);

            var options = new SheetOptions(isVisible, isLocked, order);

            entry.arjj(ChartType.Options);
            entry.arjh((object)options);
            // Tag carries FirstValue back out, matching the constructor, which assigns options.Tag
            // to FirstValue.
            options.Tag = FirstValue;

            return entry;
        }

        // With no first value only PrimaryKind picks the call; kinds other than Value and
        // Percentile leave the entry as constructed.
        if (FirstValue == null)
        {
            switch (PrimaryKind)
            {
                case CellType.Value:
                    entry.arjo();
                    break;
                case CellType.Percentile:
                    entry.arjh();
                    break;
            }

            return entry;
        }

        if (SecondaryKind == CellType.None)
        {
            if (HasBorder)
            {
                entry.arjl(FirstValue.ToString());
            }
            else
            {
                entry.arjj(PrimaryKind, FirstValue, false, CellType.None, null);
            }

            return entry;
        }

        // Both values go out as text only when both string bits are set; a pair with one string
        // takes the typed call with IsVisible as its flag.
        if (HasBorder && IsHidden)
        {
            entry.arjl(FirstValue.ToString());

            if (SecondValue != null)
            {
                entry.arjl(SecondValue.ToString());
            }
        }
        else
        {
            entry.arjj(PrimaryKind, FirstValue, IsVisible, SecondaryKind, SecondValue);
        }

        return entry;
    }

    internal CellRecord9(CellEntry4 entry)
    {
        Index = entry.arjn();

        switch (entry.arjm())
        {
            case ChartType.Columns:
                var columns = (ColumnBuilder)entry.arjl();

                if (columns.aybc())
                {
                    PrimaryKind = CellType.Value;

                    return;
                }

                if (columns.Count > 0)
                {
                    object first = columns.aybc(0);

                    if (first is AttributeItem)
                    {
                        var firstItem = (AttributeItem)first;

                        PrimaryKind = CellType.Formula;
                        FirstValue = DateConverter.avgo(firstItem.xxw(), entry.arjj().arix().agsk().loe().tdi().afok().zqz());
                    }
                    else
                    {
                        PrimaryKind = CellType.Value;
                        FirstValue = first;

                        if (first is string)
                        {
                            Flags |= 4;
                        }
                    }
                }

                if (columns.Count > 1)
                {
                    Flags |= 1;

                    object second = columns.aybc(1);

                    if (second is AttributeItem)
                    {
                        var secondItem = (AttributeItem)second;

                        SecondaryKind = CellType.Formula;
                        SecondValue = DateConverter.avgo(secondItem.xxw(), entry.arjj().arix().agsk().loe().tdi().afok().zqz());

                        return;
                    }

                    SecondaryKind = CellType.Value;
                    SecondValue = second;

                    if (second is string)
                    {
                        Flags |= 8;
                    }
                }

                return;
            case ChartType.Options:
                var options = (SheetOptions)entry.arjl();

                // This is an assignment, not an OR, so any earlier bits are cleared and bit 16
                // alone marks the record as options.
                Flags = 16;

                if (options.IsVisible)
                {
                    Flags |= 32;
                    PrimaryKind = CellType.Formula;
                }
                else
                {
                    PrimaryKind = CellType.Automatic;
                }

                if (options.IsLocked)
                {
                    Flags |= 64;
                }

                // A value above 511 loses its high bits in the ushort cast.
                Flags |= (ushort)(options.Order << 7);
                FirstValue = options.Tag;

                return;
            case ChartType.Rules:
                var rules = (RuleCollection2)entry.arjl();

                if (!rules.rsx())
                {
                    Flags |= 1;
                }

                if (rules.Count > 0)
                {
                    CellValue5 firstRule = rules.rsx(0);

                    PrimaryKind = firstRule.kho();
                    FirstValue = firstRule.khn();
                }

                if (rules.Count > 1)
                {
                    CellValue5 secondRule = rules.rsx(1);

                    SecondaryKind = secondRule.kho();
                    SecondValue = secondRule.khn();
                }

                break;
        }
    }

    internal bool IsWrapped
    {
        get
        {
            return (Flags & 16) != 0;
        }
    }
}
