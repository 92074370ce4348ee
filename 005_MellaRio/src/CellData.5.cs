/*
 * Exposes a cell's geometry and flags through paired get and set methods. Bounds, ClipBounds,
 * ExpandedBounds, SavedBounds and ShiftedBounds each fill a CellBounds from the position fields.
 * Bounds and ClipBounds call Activate first when IsActivated is false, and SavedBounds prefers the
 * first blob when HasRecords is true. SetPosition moves Left and Top and shifts the dependent row
 * and column fields by the same amounts. Most other accessors read or write one bit of Attributes
 * or Borders or forward to a field, while ApplyKind and IsSuspended also push state into entries
 * of Records() and Secondary().
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellData {
    internal int ItemCount()
    {
        // A null Columns counts as zero items instead of throwing.
        if (Columns != null)
        {
            return Columns.Count;
        }
        return 0;
    }

    public CellBounds Bounds()
    {
        // Activate runs only while IsActivated is false. ApplyKind clears that flag, so the first
        // bounds call after a kind change activates again.
        if (!IsActivated)
        {
            Activate();
        }
        // addp is one below BaseRow, so BaseRow 10 gives 9. ExpandedBounds adds the one back.
        return new CellBounds()
        {
            addo = Left,
            addp = BaseRow - 1,
            addq = Center,
            adds = Bottom
        };
    }

    public CellBounds ClipBounds()
    {
        if (!IsActivated)
        {
            Activate();
        }
        CellBounds bounds = default(CellBounds);
        // addo comes from AnchorRow when Secondary() reports a nonzero apmf(), otherwise from
        // BaseRow.
        if (Secondary().apmf() != 0)
        {
            bounds.addo = AnchorRow;
        }
        else
        {
            bounds.addo = BaseRow;
        }
        bounds.addq = Top;
        // The decrement is skipped when Center does not exceed Top. With Top 3, Center 7 gives
        // adds 6, while Center 3 gives adds 3.
        if (Center <= Top)
        {
            bounds.adds = Center;
        }
        else
        {
            bounds.adds = Center - 1;
        }
        // Right goes into addp here, while Bounds puts the row value there.
        bounds.addp = Right;
        return bounds;
    }

    public CellBounds ExpandedBounds()
    {
        // Both calls may trigger Activate. addo is a.addp + 1, which equals BaseRow: BaseRow 10
        // gives addp 9, then addo 10. addp is taken from ClipBounds, which is Right.
        CellBounds a = Bounds();
        CellBounds b = ClipBounds();
        return new CellBounds()
        {
            addo = a.addp + 1,
            addq = a.addq,
            addp = b.addp,
            adds = a.adds
        };
    }

    public CellBounds SavedBounds()
    {
        CellBounds bounds = default(CellBounds);
        if (HasRecords())
        {
            // Blobs[0] must be a byte array of at least 14 bytes, or the cast or BitConverter
            // throws. The four 16-bit values sit at offsets 4, 6, 8 and 12, and bytes 10 and 11
            // are not read.
            byte[] data = (byte[])Blobs[0];
            bounds.addo = BitConverter.ToUInt16(data, 4);
            bounds.addp = BitConverter.ToUInt16(data, 6);
            bounds.addq = BitConverter.ToUInt16(data, 8);
            bounds.adds = BitConverter.ToUInt16(data, 12);
            return bounds;
        }
        if (IsLocked3() && Block.alal != null)
        {
            // The renderer runs before the fields are read, so any change it makes to the position
            // fields shows up in the returned bounds.
            SheetRenderer renderer = new SheetRenderer(this);
            renderer.ExportFiltered();
        }
        bounds.addo = Left;
        bounds.addq = Top;
        bounds.addp = Right;
        bounds.adds = Bottom;
        return bounds;
    }

    public CellBounds ShiftedBounds()
    {
        int a;
        // A zero count gives an offset of 2, and any other count gives count + 1. Counts 0 and 1
        // both give 2, and count 3 gives 4.
        if (Borders.lnn.apmf() == 0)
        {
            a = 2;
        }
        else
        {
            a = Borders.lnn.apmf() + 1;
        }

        int b = Left - a;
        // The left edge is clamped at zero. For Left 3 and offset 4, b is -1 and becomes 0.
        if (b <= 0)
        {
            b = 0;
        }

        CellBounds c = SavedBounds();
        // Only addo is replaced; the other three values come from SavedBounds.
        c.addo = b;
        return c;
    }

    public void SetPosition(int row, int column)
    {
        // Both validations run before any field changes, so a call that they reject leaves the
        // cell where it was.
        NameValidator.azzt(row);
        NameValidator.azzu(column);
        // The deltas must be taken from the old Left and Top before they are overwritten. If Left
        // goes from 5 to 8, BaseRow, AnchorRow and Right each move by 3, and Center and Bottom
        // move by the column delta, truncated to short.
        int a = row - Left;
        short b = (short)(column - Top);
        Left = row;
        Top = (short)column;
        BaseRow += a;
        AnchorRow += a;
        Center += b;
        Bottom += b;
        Right += a;
    }

    public void SetPositionFromText(string text)
    {
        int row = 0;
        int column = 0;
        // Both outputs start at 0 before AddressFormatter.atyi fills them, and the parsed pair
        // then goes through the same validation in SetPosition.
        AddressFormatter.atyi(text, out row, out column);
        SetPosition(row, column);
    }

    public bool IsFixed()
    {
        // The Borders flags use masks 1, 2 and 8. The getter passes only the mask, and the setter
        // passes the value first, then the mask.
        return Borders.lnt(1);
    }

    public void IsFixed(bool value)
    {
        Borders.lnt(value, 1);
    }

    public bool IsDirty2()
    {
        return IsModified;
    }

    public void IsDirty2(bool value)
    {
        IsModified = value;
        // Setting true also sets IsHidden and IsDirty. Setting false clears only IsModified and
        // leaves the other two as they are.
        if (value)
        {
            IsHidden = true;
            IsDirty = true;
        }
    }

    public bool IsHidden3()
    {
        return Borders.lnt(2);
    }

    public void IsHidden3(bool value)
    {
        Borders.lnt(value, 2);
    }

    public bool IsReadOnly()
    {
        // The Attributes flags use the single-bit masks 1 to 128 through akym; IsAnchored uses
        // akyl instead.
        return Attributes.akym(64);
    }

    public void IsReadOnly(bool value)
    {
        Attributes.akym(value, 64);
    }

    public string Caption2()
    {
        // A null caption reads back as an empty string, and the setter stores null as given.
        if (Attributes.akyb != null)
        {
            return Attributes.akyb;
        }
        return "";
    }

    public void Caption2(string value)
    {
        Attributes.akyb = value;
    }

    public bool IsEnabled()
    {
        return Attributes.akym(32);
    }

    public void IsEnabled(bool value)
    {
        Attributes.akym(value, 32);
    }

    public string Label3()
    {
        if (Attributes.akya != null)
        {
            return Attributes.akya;
        }
        return "";
    }

    public void Label3(string value)
    {
        Attributes.akya = value;
    }

    public bool IsBusy()
    {
        return Borders.lnt(8);
    }

    public void IsBusy(bool value)
    {
        Borders.lnt(value, 8);
        // Clearing the flag also applies kind 1, which resets IsActivated. Setting it leaves the
        // kind unchanged.
        if (!value)
        {
            ApplyKind((CellKind)1);
        }
    }

    internal bool IsTextual()
    {
        // Kinds 0, 1 and 12 through 21 count as textual, and every other kind returns false.
        switch (Cell.akxx())
        {
            case (CellKind)0:
            case (CellKind)1:
            case (CellKind)12:
            case (CellKind)13:
            case (CellKind)14:
            case (CellKind)15:
            case (CellKind)16:
            case (CellKind)17:
            case (CellKind)18:
            case (CellKind)19:
            case (CellKind)20:
            case (CellKind)21:
                return true;
            default:
                return false;
        }
    }

    internal void Kind(CellKind kind)
    {
        Cell.akxv(kind);
    }

    public CellKind Kind()
    {
        return Cell.akxx();
    }

    public void ApplyKind(CellKind kind)
    {
        // Clearing IsActivated makes the next Bounds or ClipBounds call activate again with the
        // new kind.
        IsActivated = false;
        Cell.akxv(kind);
        // With zero records only the stored kind changes, and the Secondary updates repeat once
        // per record.
        for (int a = 0; a < Records().apmf(); a++)
        {
            BorderStyle3 style = Records().apmg(a).qck;
            // vhs becomes 160, 32 or 0 depending on the kind group. Kinds 0, 1, 17, 19 to 21 and
            // any unlisted kind leave the style and the Secondary entries untouched.
            switch (kind)
            {
                case (CellKind)2:
                case (CellKind)4:
                case (CellKind)10:
                    style.vhs = 160;
                    // Secondary entries are touched only when there are at least two of them.
                    // Kinds 2, 4, 10, 3, 9, 12 to 16 and 18 set entry 0, while kinds 5 to 8 and 11
                    // set every entry except the last.
                    if (Secondary().apmf() > 1)
                    {
                        Secondary().apmg(0).qen(true);
                    }
                    break;
                case (CellKind)3:
                case (CellKind)9:
                    style.vhs = 32;
                    if (Secondary().apmf() > 1)
                    {
                        Secondary().apmg(0).qen(true);
                    }
                    break;
                case (CellKind)5:
                case (CellKind)6:
                case (CellKind)8:
                    style.vhs = 32;
                    if (Secondary().apmf() > 1)
                    {
                        for (int i = 0; i < Secondary().apmf() - 1; i++)
                        {
                            Secondary().apmg(i).qen(true);
                        }
                    }
                    break;
                case (CellKind)7:
                case (CellKind)11:
                    style.vhs = 160;
                    if (Secondary().apmf() > 1)
                    {
                        for (int i = 0; i < Secondary().apmf() - 1; i++)
                        {
                            Secondary().apmg(i).qen(true);
                        }
                    }
                    break;
                case (CellKind)12:
                case (CellKind)13:
                case (CellKind)14:
                case (CellKind)15:
                case (CellKind)16:
                case (CellKind)18:
                    style.vhs = 0;
                    if (Secondary().apmf() > 1)
                    {
                        Secondary().apmg(0).qen(true);
                    }
                    break;
            }
        }
    }

    public bool IsSuspended()
    {
        return isBusy;
    }

    public void IsSuspended(bool value)
    {
        isBusy = value;
        // Unlike ApplyKind, this passes the given value, true or false, to every Secondary entry,
        // including the last one.
        for (int a = 0; a < Secondary().apmf(); a++)
        {
            Secondary().apmg(a).qen(value);
        }
    }

    public bool IsGrouped()
    {
        return Attributes.akym(16);
    }

    public void IsGrouped(bool value)
    {
        Attributes.akym(value, 16);
    }

    public bool IsSealed()
    {
        return Attributes.akym(8);
    }

    public void IsSealed(bool value)
    {
        Attributes.akym(value, 8);
    }

    public bool IsMarked()
    {
        return AllowDelete;
    }

    public void IsMarked(bool value)
    {
        AllowDelete = value;
    }

    public bool IsVisible2()
    {
        return Attributes.akym(2);
    }

    public void IsVisible(bool value)
    {
        Attributes.akym(value, 2);
    }

    public bool IsPrinted()
    {
        return Attributes.akym(4);
    }

    public void IsPrinted(bool value)
    {
        Attributes.akym(value, 4);
    }

    public bool IsPinned()
    {
        return isFrozen;
    }

    public void IsPinned(bool value)
    {
        isFrozen = value;
    }

    public bool IsPublic()
    {
        return Attributes.akym(1);
    }

    public void IsPublic(bool value)
    {
        Attributes.akym(value, 1);
    }

    public bool IsMerged2()
    {
        return Attributes.akym(128);
    }

    public void IsMerged2(bool value)
    {
        Attributes.akym(value, 128);
    }

    public string Text()
    {
        if (Cell.akxu != null)
        {
            return Cell.akxu;
        }
        // A null text falls back to the value that RecordTableEnumerator.b returns for these
        // arguments.
        return RecordTableEnumerator.b("", 11);
    }

    public void Text(string value)
    {
        Cell.akxu = value;
    }

    public bool IsAnchored()
    {
        return Attributes.akyl(64);
    }

    public void IsAnchored(bool value)
    {
        Attributes.akyl(value, 64);
    }

    public bool IsHeader()
    {
        return AllowEdit;
    }

    public void IsHeader(bool value)
    {
        AllowEdit = value;
    }

    public HorizontalAlign Alignment()
    {
        // A null Block reads as 0. alaz above 32500 reads as 1, any other nonzero value (negatives
        // included) reads as 0, and exactly 0 reads as 2.
        if (Block == null)
        {
            return (HorizontalAlign)0;
        }
        if (Block.alaz > 32500)
        {
            return (HorizontalAlign)1;
        }
        if (Block.alaz != 0)
        {
            return (HorizontalAlign)0;
        }
        return (HorizontalAlign)2;
    }

    public void Alignment(HorizontalAlign value)
    {
        // With no Block the setter does nothing.
        if (Block == null)
        {
            return;
        }
        // The stored values read back as written: 1048576 exceeds 32500 and reads as 1, 0 reads as
        // 2, and -1 reads as 0.
        switch (value)
        {
            case (HorizontalAlign)1:
                Block.alaz = 1048576;
                return;
            case (HorizontalAlign)2:
                Block.alaz = 0;
                return;
            default:
                Block.alaz = -1;
                return;
        }
    }

    public bool IsSorted2()
    {
        return IsBold;
    }

    public void IsSorted2(bool value)
    {
        IsBold = value;
    }

    public bool IsFiltered()
    {
        return AllowResize;
    }

    public void IsFiltered(bool value)
    {
        AllowResize = value;
    }

    public bool IsCollapsed()
    {
        return AllowFilter;
    }

    public void IsCollapsed(bool value)
    {
        AllowFilter = value;
    }

    public bool IsExpanded2()
    {
        // The value is stored inverted in IsHidden2.
        return !IsHidden2;
    }

    public void IsExpanded3(bool value)
    {
        IsHidden2 = !value;
    }

    public bool IsInterleaved()
    {
        return IsFrozen;
    }

    public void IsInterleaved(bool value)
    {
        IsFrozen = value;
    }

    public bool IsTransposed()
    {
        return IsLocked2;
    }

    public void IsTransposed(bool value)
    {
        IsLocked2 = value;
    }

    public bool IsUpdating()
    {
        return IsSelected;
    }

    public void IsUpdating(bool value)
    {
        IsSelected = value;
    }

    public bool IsHighlighted()
    {
        return IsExpanded;
    }

    public void IsHighlighted(bool value)
    {
        IsExpanded = value;
    }

    public string Tag2()
    {
        return Tag;
    }

    public void Tag2(string value)
    {
        Tag = value;
    }

    public string Description2()
    {
        return Caption;
    }

    public void Description2(string value)
    {
        Caption = value;
    }

    public string Formula()
    {
        return Borders.lno;
    }

    public void Formula(string value)
    {
        Borders.lno = value;
    }

    public string PendingValue()
    {
        return pendingFormula;
    }

    public void PendingValue(string value)
    {
        pendingFormula = value;
    }

    public int Level()
    {
        // LastIndex 127 stands for level 0, and any other value is one below the level.
        if (LastIndex == 127)
        {
            return 0;
        }

        return LastIndex + 1;
    }

    public void Level(int value)
    {
        // Level 3 stores 2 and reads back as 3, and level 128 stores 127, which reads back as 0.
        if (value == 0)
        {
            LastIndex = 127;
            return;
        }

        LastIndex = value - 1;
    }
}
