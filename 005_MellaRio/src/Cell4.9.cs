/*
 * Copies a cell's content, style and position-dependent data from one Cell4 into another, and
 * gives typed access to the payload held in AttachedTag. Update picks a copy by PropertyKind2: a
 * full copy through Release, content only through Bind, style only, or the display value. For
 * kinds 5 and 6 it then shifts a CellBlock3 by the Column and columnIndex offset between the
 * source and target cells. CopyFrom and Resolve pair content copying with style mapping: a
 * same-workbook copy reuses the source position or ordinal, and a cross-workbook copy attaches or
 * translates the root style. AttachedTag holds a raw value, a Formula2 that may be shared and
 * counted, or a CellBlock3 that wraps the value in agbe.
 */
using System;

internal partial class Cell4
{
    /// <summary>
    /// Applies one kind of paste from source. With a null source, kinds 0, 1, 5, 6, 8 and 9 clear
    /// the content through ubc and set the style ordinal to -1, kind 4 sets only the ordinal to -1,
    /// and any other kind does nothing.
    /// </summary>
    internal void Update(Cell4 source, PropertyKind2 kind)
    {
        if (source == null)
        {
            switch (kind)
            {
                case (PropertyKind2)0:
                case (PropertyKind2)1:
                case (PropertyKind2)5:
                case (PropertyKind2)6:
                case (PropertyKind2)8:
                case (PropertyKind2)9:
                    ubc();
                    Ordinal = -1;
                    break;
                case (PropertyKind2)4:
                    Ordinal = -1;
                    break;
            }
            return;
        }

        // Only kinds 5 and 6 set this, so only they reach the shift at the end of this method;
        // kind 0 gets the same shift inside Release.
        bool copiedValue = false;
        switch (kind)
        {
            case (PropertyKind2)0:
                Release(source);
                break;
            case (PropertyKind2)1:
            {
                Bind(source);
                // Kind 1 copies the content, then builds a fresh style from the source's style
                // through NameValidator.bbka with every listed option on, and attaches it.
                CellStyle2 style = __nc75cb66ae28d8ebc6eded002();
                NodeOptions options = new NodeOptions();
                options.agen(true);
                options.agee(true);
                options.agel(true);
                options.ageb(true);
                options.agem(true);
                options.agdp(true);
                options.agep(true);
                options.ageq(true);
                options.ageo(true);
                options.aged(true);
                options.agdr(true);
                options.agdv(true);
                NameValidator.bbka(source.__nc75cb66ae28d8ebc6eded002(), style, options);
                Attach(style);
                break;
            }
            // Kind 4 copies only the style. Within one workbook the position from ComputePosition
            // is enough; across workbooks the source's root style object is attached instead.
            case (PropertyKind2)4:
                if (ReferenceEquals(source.Book.Book(), Book.Book()))
                {
                    Ordinal = source.ComputePosition();
                }
                else
                {
                    Attach(source.ResolveRoot());
                }
                break;
            case (PropertyKind2)5:
                Bind(source);
                copiedValue = source.HasCellValue();
                break;
            case (PropertyKind2)6:
            {
                Bind(source);
                // Kinds 6 and 9 build the style the same way as kind 1 but turn on only agen; kind
                // 9 leaves the content alone.
                NodeOptions options = new NodeOptions();
                options.agen(true);
                CellStyle2 style = __nc75cb66ae28d8ebc6eded002();
                NameValidator.bbka(source.__nc75cb66ae28d8ebc6eded002(), style, options);
                Attach(style);
                copiedValue = source.HasCellValue();
                break;
            }
            case (PropertyKind2)8:
                // Kind 8 passes the source's display value to uba and touches neither the style
                // nor the position data.
                uba(source.GetDisplayValue());
                break;
            case (PropertyKind2)9:
            {
                NodeOptions options = new NodeOptions();
                options.agen(true);
                CellStyle2 style = __nc75cb66ae28d8ebc6eded002();
                NameValidator.bbka(source.__nc75cb66ae28d8ebc6eded002(), style, options);
                Attach(style);
                break;
            }
        }

        // There is nothing to shift unless content was copied and the target now holds a
        // CellBlock3.
        if (!copiedValue || !HasCellValue())
        {
            return;
        }
        // A paste onto the same Column and columnIndex needs no offset.
        if (source.Column == Column && source.columnIndex == columnIndex)
        {
            return;
        }
        CellBlock3 block = (CellBlock3)AttachedTag;
        // Each delta is passed before its source coordinate. For example, a source at Column 2,
        // columnIndex 3 and a target at 5, 7 give deltas 3 and 4.
        BinaryCodecHelper.WriteBlock(Book.Book(), Column, Column - source.Column, source.Column, columnIndex, columnIndex - source.columnIndex, source.columnIndex, block.agbc, -1, -1);
        // A bound ShapeRecord is moved too. It is told whether both cells share the same Book and
        // is given the bounds of the source's binding.
        if (block.agbh() != null)
        {
            block.agbh().Reposition(Book.agqk(), ReferenceEquals(Book, source.Book), source.Binding.Bounds(), Column, columnIndex);
        }
    }

    /// <summary>
    /// Makes a full copy of content and style, then applies the same offset shift as Update.
    /// Copying a cell onto itself returns before anything is cleared.
    /// </summary>
    public void Release(Cell4 source)
    {
        if (ReferenceEquals(this, source))
        {
            return;
        }
        Book.Book().tdi().afoq();
        ubc();
        // The source's shared formula goes through ResolveReference before CopyFrom reads the
        // source, so keep this order.
        if (source.HasSharedFormula())
        {
            source.ResolveReference();
        }
        CopyFrom(source);
        if (!HasCellValue())
        {
            return;
        }
        // When afnr is set, the target is handed to afns.aayo, the same registration that Bind and
        // CopyFrom do before creating a new block.
        if (Book.Book().tdi().afnr)
        {
            Book.Book().tdi().afns.aayo(this);
        }
        if (source.Column == Column && source.columnIndex == columnIndex)
        {
            return;
        }
        CellBlock3 block = (CellBlock3)AttachedTag;
        BinaryCodecHelper.WriteBlock(Book.Book(), Column, Column - source.Column, source.Column, columnIndex, columnIndex - source.columnIndex, source.columnIndex, block.agbc, -1, -1);
        if (block.agbh() != null)
        {
            block.agbh().Reposition(Book.agqk(), ReferenceEquals(Book, source.Book), source.Binding.Bounds(), Column, columnIndex);
        }
    }

    /// <summary>
    /// Both properties read through the CellBlock3 when HasCellValue holds and return null
    /// otherwise. Their setters drop the value when there is no block.
    /// </summary>
    internal ShapeRecord Binding
    {
        get
        {
            if (HasCellValue())
            {
                return ((CellBlock3)AttachedTag).agbh();
            }
            return null;
        }
        set
        {
            if (HasCellValue())
            {
                ((CellBlock3)AttachedTag).agbi(value);
            }
        }
    }

    internal CellProperties Locator
    {
        get
        {
            if (HasCellValue())
            {
                return ((CellBlock3)AttachedTag).agbj();
            }
            return null;
        }
        set
        {
            if (HasCellValue())
            {
                ((CellBlock3)AttachedTag).agbi(value);
            }
        }
    }

    /// <summary>
    /// Copies content only and leaves the style ordinal alone, which is why Update follows it with
    /// separate style steps. A kind-6 source shares or copies its formula, or else its Text. A
    /// source without a block shares its AttachedTag. Otherwise a new CellBlock3 is filled from the
    /// source's block.
    /// </summary>
    internal void Bind(Cell4 source)
    {
        ubc();
        if (source.GetTypeTag() == (CellKind5)6)
        {
            if (source.HasFormula2())
            {
                ShareFormula(source, null);
                return;
            }
            Text = source.Text;
            return;
        }
        if (!source.HasCellValue())
        {
            // Both cells now reference the same object; nothing is duplicated.
            AttachedTag = source.AttachedTag;
            return;
        }
        if (Book.Book().tdi().afnr)
        {
            Book.Book().tdi().afns.aayo(this);
        }
        AttachedTag = new CellBlock3();
        ((CellBlock3)AttachedTag).agbi(source, (CellBlock3)source.AttachedTag, this, null);
    }

    /// <summary>
    /// Uses the same content rules as Bind. It adds a fallback for when the block copy fails, and
    /// ends with the style step.
    /// </summary>
    internal void CopyFrom(Cell4 source)
    {
        ubc();
        if (source.GetTypeTag() == (CellKind5)6)
        {
            if (source.HasFormula2())
            {
                ShareFormula(source, null);
            }
            else
            {
                Text = source.Text;
            }
        }
        else if (!source.HasCellValue())
        {
            AttachedTag = source.AttachedTag;
        }
        else
        {
            if (Book.Book().tdi().afnr)
            {
                Book.Book().tdi().afns.aayo(this);
            }
            AttachedTag = new CellBlock3();
            // If agbi reports failure, the target shares the source's tag instead, or copies Text
            // when the source's kind is 5.
            if (!((CellBlock3)AttachedTag).agbi(source, (CellBlock3)source.AttachedTag, this, null))
            {
                if (source.GetKind() != (CellKind6)5)
                {
                    AttachedTag = source.AttachedTag;
                }
                else
                {
                    Text = source.Text;
                }
            }
        }

        // Same style rule as kind 4 in Update.
        if (ReferenceEquals(source.Book.Book(), Book.Book()))
        {
            Ordinal = source.ComputePosition();
        }
        else
        {
            Attach(source.ResolveRoot());
        }
    }

    /// <summary>
    /// Within one workbook, a formula for which aoom returns true is shared by reference and its
    /// akek count goes up by one. Otherwise a new Formula2 built from akej is filled by aooj and
    /// registered through Book.agqi().aszh.
    /// </summary>
    internal void ShareFormula(Cell4 source, RenderState state)
    {
        Formula2 formula = (Formula2)source.AttachedTag;
        if (ReferenceEquals(Book.Book(), source.Book.Book()) && formula.aoom())
        {
            formula.akek++;
            AttachedTag = formula;
            return;
        }
        Formula2 copy = new Formula2(formula.akej, null);
        copy.aooj(source, formula, this);
        Book.agqi().aszh(copy);
        AttachedTag = copy;
    }

    /// <summary>
    /// Copies a cell under a RenderState. state must be non-null, because its acak flag is read
    /// after the content step for every source.
    /// </summary>
    internal void Resolve(Cell4 source, RenderState state)
    {
        ubc();
        if (source.GetTypeTag() != (CellKind5)6)
        {
            if (!source.HasCellValue())
            {
                AttachedTag = source.AttachedTag;
            }
            else
            {
                AttachedTag = new CellBlock3();
                // With acak set or a same-workbook source, the block is copied with both workbooks
                // at hand. Otherwise, when GetSelected holds and the source block's agbi check
                // passes, only the display value goes to uba. If the per-cell agbi copy fails, the
                // raw source tag goes to uba.
                if (state.acak || ReferenceEquals(source.Book.Book(), Book.Book()))
                {
                    ((CellBlock3)AttachedTag).agbi((CellBlock3)source.AttachedTag, source.Book.Book(), Book.Book(), state);
                }
                else if (state.GetSelected() && ((CellBlock3)source.AttachedTag).agbi(source.Book, source.Book.Book(), state.acaq, state.acar))
                {
                    uba(source.GetDisplayValue());
                }
                else if (!((CellBlock3)AttachedTag).agbi(source, (CellBlock3)source.AttachedTag, this, state))
                {
                    uba(source.AttachedTag);
                }
            }
        }
        else if (!source.HasFormula2())
        {
            Text = source.Text;
        }
        else
        {
            ShareFormula(source, state);
        }

        // Style ordinals are reused as they are when acak is set or both cells share a workbook.
        if (state.acak || ReferenceEquals(source.Book.Book(), Book.Book()))
        {
            Ordinal = source.Ordinal;
            return;
        }
        // acal maps source ordinals, and parent keys taken from apcr, to target ordinals, so each
        // source style is translated at most once per state.
        if (state.acal[source.Ordinal] != null)
        {
            Ordinal = (int)state.acal[source.Ordinal];
            return;
        }

        int sourceOrdinal = source.Ordinal;
        CellStyle2 root = source.ResolveRoot();
        if (root == null)
        {
            Ordinal = -1;
        }
        else if (root.apcr() == -1 || root.apcr() == 0)
        {
            Ordinal = Book.Book().tdc(root);
        }
        else
        {
            // Otherwise the parent at apcr is mapped first: its style from the source workbook
            // goes through tev().aazo and is cached, then aazj combines the root with that value.
            // Example: source ordinal 12 whose root has apcr 3, with neither cached, adds key 3
            // and then key 12 to acal.
            if (state.acal[root.apcr()] == null)
            {
                CellStyle2 style = source.Book.Book().tdc(root.apcr());
                state.acal.Add(root.apcr(), Book.Book().tev().aazo(style));
            }
            int mapped = (int)state.acal[root.apcr()];
            Ordinal = Book.Book().tev().aazj(root, mapped);
        }
        // The result is recorded even when it is -1, so a later cell with the same source ordinal
        // takes the cache hit above.
        state.acal.Add(sourceOrdinal, Ordinal);
    }

    /// <summary>
    /// Returns the value inside a CellBlock3, or else the raw tag, which may be a Formula2 or null.
    /// </summary>
    internal object GetValue()
    {
        if (HasCellValue())
        {
            return ((CellBlock3)AttachedTag).agbe;
        }
        return AttachedTag;
    }

    /// <summary>
    /// This is a direct cast: it throws InvalidCastException unless AttachedTag is a Formula2 or
    /// null.
    /// </summary>
    internal Formula2 GetTable()
    {
        return (Formula2)AttachedTag;
    }

    /// <summary>
    /// Normalises the stored value. Int32 widens to double (5 becomes 5.0). Dates go through
    /// DateConverter.avgo with a setting read from the workbook. Strings that CodeConverter
    /// recognises become ErrorValue. A CellReference3 yields its akej.
    /// </summary>
    internal object ConvertValue()
    {
        if (AttachedTag == null)
        {
            return null;
        }
        object value = AttachedTag;
        if (value is CellBlock3)
        {
            value = ((CellBlock3)value).agbe;
            if (value == null)
            {
                return null;
            }
        }
        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Int32)
        {
            return (double)(int)value;
        }
        switch (code)
        {
            case TypeCode.Double:
                double number;
                // The double goes through its string form before rounding to 14 decimals, so
                // 0.30000000000000004 comes back as 0.3.
                if (double.TryParse(value.ToString(), out number))
                {
                    return Math.Round(number, 14);
                }
                return value;
            case TypeCode.DateTime:
                return DateConverter.avgo((DateTime)value, Book.Book().tdi().afok().zqz());
            case TypeCode.String:
                bool parsed;
                ErrorValue error = CodeConverter.TryParseKind((string)value, out parsed);
                if (parsed)
                {
                    return error;
                }
                return value;
        }
        if (value is CellReference3)
        {
            return ((CellReference3)value).akej;
        }
        return value;
    }

    /// <summary>
    /// Category and Level read the block unconditionally but write only when HasCellValue holds;
    /// IsEnabled reads and writes without that check.
    /// </summary>
    internal byte Category
    {
        get
        {
            return GetCell().agbk();
        }
        set
        {
            if (HasCellValue())
            {
                GetCell().agbi(value);
            }
        }
    }

    internal bool IsEnabled
    {
        get
        {
            return GetCell().agbi();
        }
        set
        {
            GetCell().agbk(value);
        }
    }

    internal byte Level
    {
        get
        {
            return GetCell().agbg;
        }
        set
        {
            if (HasCellValue())
            {
                GetCell().agbg = value;
            }
        }
    }

    internal void AssignState(CellBlock3 state)
    {
        AttachedTag = state;
    }

    internal void SetPayload(object payload)
    {
        AttachedTag = payload;
    }

    /// <summary>
    /// Keeps an existing CellBlock3 and replaces only its agbe, so block data such as Binding
    /// survives; any other tag is replaced whole.
    /// </summary>
    internal void StoreValue(object value)
    {
        if (AttachedTag != null && AttachedTag is CellBlock3)
        {
            ((CellBlock3)AttachedTag).agbe = value;
            return;
        }
        AttachedTag = value;
    }

    /// <summary>
    /// Returns true when the stored value is left effectively unchanged. AttachedTag must already
    /// be a CellBlock3, or the cast throws.
    /// </summary>
    private bool TrySetValue(object value)
    {
        CellBlock3 block = (CellBlock3)AttachedTag;
        // Null counts as zero. An empty slot becomes 0d and reports no change. A double within
        // 1e-05 of zero is kept and reports no change. Anything else is set to null and reports a
        // change.
        if (value == null)
        {
            if (block.agbe == null)
            {
                block.agbe = 0d;
                return true;
            }
            if (block.agbe is double && Math.Abs((double)block.agbe) < 1e-05)
            {
                return true;
            }
            block.agbe = value;
            return false;
        }

        if (value is ErrorValue)
        {
            value = CodeConverter.FormatKind((ErrorValue)value);
        }
        else if (value is Array)
        {
            // With HasStyleFlag set, the whole array goes to ArrayHelper.mdl and a change is
            // reported. Otherwise only the top-left element of the jagged array is kept, and any
            // other array shape fails the cast.
            if (HasStyleFlag())
            {
                ArrayHelper.mdl(value, this);
                return false;
            }
            object[][] rows = (object[][])value;
            value = rows[0][0];
        }

        // Boxed Equals also compares types, so a stored 3.0 against a new 3.0 gives true, but int
        // 3 against 3.0 gives false.
        bool unchanged = value.Equals(block.agbe);
        block.agbe = value;
        return unchanged;
    }
}
