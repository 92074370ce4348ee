/*
 * Gives a cell record its row and column ranges and a set of flag, text and mode accessors.
 * Placement and ContentRange first call StartSession when Dirty is false, then read the record's
 * position fields; FullRange and Location build on them. MoveTo shifts all those fields together
 * so their offsets from each other stay the same. Most boolean accessors are single bits in
 * Borders (read with akjj, written with akjk) or in Alternation (lbz). ApplyContentFormat clears
 * Dirty, so the next range call starts a session again.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord7
{
    internal int ChildCount()
    {
        // A null Children list counts as zero, so callers need no null check.
        return Children?.Count ?? 0;
    }

    /// <summary>
    /// FullRange depends on acpl being fps - 1: adding one back gives fps as the first row after
    /// the placement.
    /// </summary>
    public CellRange3 Placement()
    {
        if (!Dirty)
        {
            StartSession();
        }
        return new CellRange3
        {
            acpk = BaseIndex,
            acpl = fps - 1,
            acpm = EndColumnOffset,
            acpn = ColumnEnd
        };
    }

    public CellRange3 ContentRange()
    {
        if (!Dirty)
        {
            StartSession();
        }
        CellRange3 result = default(CellRange3);
        // A nonzero PrimaryTable count makes FrozenRows the start row; an empty table falls back
        // to fps.
        if (PrimaryTable().aoxa() != 0)
        {
            result.acpk = FrozenRows;
        }
        else
        {
            result.acpk = fps;
        }
        result.acpm = ColumnStart;
        // The end column steps back one only when EndColumnOffset is past ColumnStart. For
        // example, ColumnStart 3 and EndColumnOffset 7 give acpn 6, while an EndColumnOffset of 3
        // stays 3 and does not fall below the start column.
        if (EndColumnOffset > ColumnStart)
        {
            result.acpn = EndColumnOffset - 1;
        }
        else
        {
            result.acpn = EndColumnOffset;
        }
        result.acpl = BottomRow;
        return result;
    }

    /// <summary>
    /// Rows run from the row after Placement's acpl (that is, fps) down to ContentRange's bottom
    /// row, with columns taken from Placement. Both calls may start a session when Dirty is false.
    /// </summary>
    public CellRange3 FullRange()
    {
        CellRange3 placement = Placement();
        CellRange3 content = ContentRange();
        return new CellRange3
        {
            acpk = placement.acpl + 1,
            acpm = placement.acpm,
            acpl = content.acpl,
            acpn = placement.acpn
        };
    }

    public CellRange3 OccupiedRange()
    {
        // With items present, the range comes from the first item, which must be a byte array:
        // unsigned 16-bit values at byte offsets 4, 6, 8 and 12, with offset 10 skipped.
        // BitConverter throws if the array is shorter than 14 bytes.
        if (HasItems())
        {
            byte[] array = (byte[])Items[0];
            return new CellRange3
            {
                acpk = BitConverter.ToUInt16(array, 4),
                acpl = BitConverter.ToUInt16(array, 6),
                acpm = BitConverter.ToUInt16(array, 8),
                acpn = BitConverter.ToUInt16(array, 12)
            };
        }
        // With no items, a selected record whose Anchor has aklj set runs EditSession.aruf before
        // the record's own fields are read.
        if (IsSelected() && Anchor.aklj != null)
        {
            new EditSession(this).aruf();
        }
        return new CellRange3
        {
            acpk = BaseIndex,
            acpm = ColumnStart,
            acpl = BottomRow,
            acpn = ColumnEnd
        };
    }

    /// <summary>
    /// Returns OccupiedRange with only its start row moved up by an offset.
    /// </summary>
    public CellRange3 Location()
    {
        int offset;
        // The offset is one more than Alternation.lbt's count when that count is nonzero,
        // otherwise 2. With a count of 3 and BaseIndex 10 the row is 6. With BaseIndex 1 and
        // offset 2 the result, -1, is clamped to 0.
        if (Alternation.lbt.aoxa() != 0)
        {
            offset = Alternation.lbt.aoxa() + 1;
        }
        else
        {
            offset = 2;
        }
        int row = BaseIndex - offset;
        if (row <= 0)
        {
            row = 0;
        }
        CellRange3 range = OccupiedRange();
        range.acpk = row;
        return range;
    }

    public void MoveTo(int row, int column)
    {
        BoundsValidator.azjp(row);
        BoundsValidator.azjq(column);
        // Both deltas are taken before BaseIndex and ColumnStart are overwritten; computed
        // afterwards they would be zero and the other fields would not move. Example: BaseIndex 5
        // moved to 8 gives a delta of 3, so an fps of 12 becomes 15.
        int rowDelta = row - BaseIndex;
        // The column delta is narrowed to short, matching the short cast used for ColumnStart.
        short columnDelta = (short)(column - ColumnStart);
        BaseIndex = row;
        ColumnStart = (short)column;
        fps += rowDelta;
        FrozenRows += rowDelta;
        EndColumnOffset += columnDelta;
        ColumnEnd += columnDelta;
        BottomRow += rowDelta;
    }

    public void SetAddress(string address)
    {
        // The parsed address goes through MoveTo, so it gets the same bounds checks and field
        // shifting as a direct move.
        CellReferenceParser2.atin(address, out var row, out var column);
        MoveTo(row, column);
    }

    public bool IsPrintable()
    {
        // Alternation.lbz uses bit 1 for printable, 2 for editable and 8 for default size.
        return Alternation.lbz(1);
    }

    public void SetPrintable(bool value)
    {
        Alternation.lbz(value, 1);
    }

    public bool IsVisible2()
    {
        return IsDirty;
    }

    public void ApplyVisibility(bool value)
    {
        // Turning visibility on also sets IsHidden and IsLocked; turning it off leaves those two
        // unchanged.
        IsDirty = value;
        if (value)
        {
            IsHidden = true;
            IsLocked = true;
        }
    }

    public bool IsEditable()
    {
        return Alternation.lbz(2);
    }

    public void SetEditable(bool value)
    {
        Alternation.lbz(value, 2);
    }

    public bool HasShadow()
    {
        // Borders bits: 1 enabled, 2 read-only, 4 protected, 8 printed, 16 linked, 32 auto-size,
        // 64 shadow, 128 selectable.
        return Borders.akjj(64);
    }

    public void SetShadow(bool value)
    {
        Borders.akjk(value, 64);
    }

    public string Caption2()
    {
        // A null caption reads back as an empty string, but the setter stores whatever it is
        // given, including null.
        if (Borders.akiz == null)
        {
            return "";
        }
        return Borders.akiz;
    }

    public void SetCaption(string value)
    {
        Borders.akiz = value;
    }

    public bool IsAutoSize()
    {
        return Borders.akjj(32);
    }

    public void SetAutoSize(bool value)
    {
        Borders.akjk(value, 32);
    }

    public string Description()
    {
        if (Borders.akiy == null)
        {
            return "";
        }
        return Borders.akiy;
    }

    public void SetDescription(string value)
    {
        Borders.akiy = value;
    }

    public bool IsDefaultSize()
    {
        return Alternation.lbz(8);
    }

    public void SetDefaultSize(bool value)
    {
        Alternation.lbz(value, 8);
        // Only clearing the flag reapplies the content format, with kind 1, which also clears
        // Dirty; setting it changes only the bit.
        if (!value)
        {
            ApplyContentFormat((ContentKind)1);
        }
    }

    internal bool HasTextual()
    {
        // Kinds 0, 1 and 12 through 21 count as textual; 2 through 11 and any other value do not.
        switch (Content.akiu())
        {
            case (ContentKind)0:
            case (ContentKind)1:
            case (ContentKind)12:
            case (ContentKind)13:
            case (ContentKind)14:
            case (ContentKind)15:
            case (ContentKind)16:
            case (ContentKind)17:
            case (ContentKind)18:
            case (ContentKind)19:
            case (ContentKind)20:
            case (ContentKind)21:
                return true;
            default:
                return false;
        }
    }

    internal void SetContentKind(ContentKind kind)
    {
        Content.akiv(kind);
    }

    public ContentKind ContentKind()
    {
        return Content.akiu();
    }

    public void ApplyContentFormat(ContentKind kind)
    {
        // Clearing Dirty makes the next Placement or ContentRange call start a session, unless
        // Dirty is set again before then.
        Dirty = false;
        Content.akiv(kind);
        int num = 0;
        // For each DataTable entry, uus is set by kind group: 160 for kinds 2, 4, 7, 10 and 11; 32
        // for kinds 3, 5, 6, 8 and 9; and 0 for kinds 12 to 16 and 18. Any other kind leaves it
        // unchanged. If PrimaryTable has more than one entry, some groups mark only entry 0 and
        // others mark every entry but the last. For example, with four entries and kind 5, entries
        // 0 to 2 get prm(true). An empty DataTable means only the content kind changes.
        while (num < DataTable().aoxa())
        {
            BorderSettings pqg = DataTable().aowz(num).pqg;
            switch (kind)
            {
                case (ContentKind)2:
                case (ContentKind)4:
                case (ContentKind)10:
                    pqg.uus = 160u;
                    if (PrimaryTable().aoxa() > 1)
                    {
                        PrimaryTable().aowz(0).prm(true);
                    }
                    break;
                case (ContentKind)3:
                case (ContentKind)9:
                    pqg.uus = 32u;
                    if (PrimaryTable().aoxa() > 1)
                    {
                        PrimaryTable().aowz(0).prm(true);
                    }
                    break;
                case (ContentKind)5:
                case (ContentKind)6:
                case (ContentKind)8:
                    pqg.uus = 32u;
                    if (PrimaryTable().aoxa() > 1)
                    {
                        int num2 = 0;
                        while (num2 < PrimaryTable().aoxa() - 1)
                        {
                            PrimaryTable().aowz(num2).prm(true);
                            num2++;
                        }
                    }
                    break;
                case (ContentKind)7:
                case (ContentKind)11:
                    pqg.uus = 160u;
                    if (PrimaryTable().aoxa() > 1)
                    {
                        int num3 = 0;
                        while (num3 < PrimaryTable().aoxa() - 1)
                        {
                            PrimaryTable().aowz(num3).prm(true);
                            num3++;
                        }
                    }
                    break;
                case (ContentKind)12:
                case (ContentKind)13:
                case (ContentKind)14:
                case (ContentKind)15:
                case (ContentKind)16:
                case (ContentKind)18:
                    pqg.uus = 0u;
                    if (PrimaryTable().aoxa() > 1)
                    {
                        PrimaryTable().aowz(0).prm(true);
                    }
                    break;
            }
            num++;
        }
    }

    public bool IsFixedPosition()
    {
        return isBusy;
    }

    public void SetFixedPosition(bool value)
    {
        // Unlike ApplyContentFormat, this passes the value to every PrimaryTable entry, including
        // the last, and can also clear the marks.
        isBusy = value;
        int num = 0;
        while (num < PrimaryTable().aoxa())
        {
            PrimaryTable().aowz(num).prm(value);
            num++;
        }
    }

    public bool IsLinked()
    {
        return Borders.akjj(16);
    }

    public void SetLinked(bool value)
    {
        Borders.akjk(value, 16);
    }

    public bool IsPrinted()
    {
        return Borders.akjj(8);
    }

    public void SetPrinted(bool value)
    {
        Borders.akjk(value, 8);
    }

    public bool IsGroupMember()
    {
        return GroupMember;
    }

    public void SetGroupMember(bool value)
    {
        GroupMember = value;
    }

    public bool IsReadOnly()
    {
        return Borders.akjj(2);
    }

    public void SetReadOnly(bool value)
    {
        Borders.akjk(value, 2);
    }

    public bool IsProtected2()
    {
        return Borders.akjj(4);
    }

    public void SetProtected(bool value)
    {
        Borders.akjk(value, 4);
    }

    public bool IsMoving()
    {
        return isDirty;
    }

    public void SetMoving(bool value)
    {
        isDirty = value;
    }

    public bool IsEnabled2()
    {
        return Borders.akjj(1);
    }

    public void SetEnabled(bool value)
    {
        Borders.akjk(value, 1);
    }

    public bool IsSelectable()
    {
        return Borders.akjj(128);
    }

    public void SetSelectable(bool value)
    {
        Borders.akjk(value, 128);
    }

    public string ContentText()
    {
        // A null content text is replaced by the value from RecordTableEnumerator.b rather than
        // returned as null.
        if (Content.akis == null)
        {
            return RecordTableEnumerator.b("", 19);
        }
        return Content.akis;
    }

    public void SetContentText(string value)
    {
        Content.akis = value;
    }

    public bool IsSharedStyle()
    {
        return Borders.akjk(64);
    }

    public void SetSharedStyle(bool value)
    {
        Borders.akjj(value, 64);
    }

    public bool IsAnimated()
    {
        return Animated;
    }

    public void SetAnimated(bool value)
    {
        Animated = value;
    }

    /// <summary>
    /// A null Anchor gives mode 0. An aklx above 32500 gives 1, exactly 0 gives 2, and any other
    /// value, negative ones included, gives 0.
    /// </summary>
    public FillMode FillKind()
    {
        if (Anchor == null)
        {
            return (FillMode)0;
        }
        if (Anchor.aklx > 32500)
        {
            return (FillMode)1;
        }
        if (Anchor.aklx == 0)
        {
            return (FillMode)2;
        }
        return (FillMode)0;
    }

    public void SetFillMode(FillMode mode)
    {
        if (Anchor == null)
        {
            return;
        }
        // Each written value reads back as the mode given: 1048576 is above 32500, 0 maps to 2,
        // and -1 falls through to 0. With a null Anchor the call does nothing.
        switch (mode)
        {
            case (FillMode)1:
                Anchor.aklx = 1048576;
                break;
            case (FillMode)2:
                Anchor.aklx = 0;
                break;
            default:
                Anchor.aklx = -1;
                break;
        }
    }

    public bool IsDeleted()
    {
        return Deleted;
    }

    public void SetDeleted(bool value)
    {
        Deleted = value;
    }

    public bool IsSelected2()
    {
        return HasFill;
    }

    public void SetSelected(bool value)
    {
        HasFill = value;
    }

    public bool IsTextLinked()
    {
        return HasWrap;
    }

    public void SetTextLinked(bool value)
    {
        HasWrap = value;
    }

    public bool IsLocked2()
    {
        // The flag is stored inverted: the record counts as locked when IsHidden2 is false.
        return !IsHidden2;
    }

    public void SetLocked(bool value)
    {
        IsHidden2 = !value;
    }

    public bool IsDecorative()
    {
        return Decorative;
    }

    public void SetDecorative(bool value)
    {
        Decorative = value;
    }

    public bool IsHiddenFromAccess()
    {
        return HiddenFromAccess;
    }

    public void SetHiddenFromAccess(bool value)
    {
        HiddenFromAccess = value;
    }

    public bool IsPlaceholder()
    {
        return IsProtected;
    }

    public void SetPlaceholder(bool value)
    {
        IsProtected = value;
    }

    public bool IsInGroup()
    {
        return InGroup;
    }

    public void SetInGroup(bool value)
    {
        InGroup = value;
    }

    public string AlternativeText()
    {
        return AltText;
    }

    public void SetAlternativeText(string value)
    {
        AltText = value;
    }

    public string Hyperlink()
    {
        return Footer;
    }

    public void SetHyperlink(string value)
    {
        Footer = value;
    }

    public string Label2()
    {
        return Alternation.lbu;
    }

    public void SetLabel(string value)
    {
        Alternation.lbu = value;
    }

    public string Tag()
    {
        return sheetName;
    }

    public void SetTag(string value)
    {
        sheetName = value;
    }

    public int NextZOrder()
    {
        // The next z-order wraps at 127: 126 gives 127, and 127 gives 0.
        if (Anchor2 != 127)
        {
            return Anchor2 + 1;
        }
        return 0;
    }
}
