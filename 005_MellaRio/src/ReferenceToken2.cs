/*
 * Represents a formula token that refers to a named definition, owned either by an
 * ExternalReference or by a DefinedName; the sign of sheetIndex records which owner it has. Reduce
 * and ResolveFilter turn the owner's stored bytes into an operand, and keep the result per context
 * under the owner key through gwn. HandleSelfAndRefs re-points self-referencing ranges to the
 * owner's sheet. The optional filter Cell is detached while it is fed values and then reattached.
 * AppendTo writes the reference back as text, with any sheet or workbook prefix it needs.
 */
using System;
using System.Text;

internal partial class ReferenceToken2 : ParsedToken
{
    public ReferenceToken2(ExternalReference A_0, int A_1)
    {
        // An index of -1 or lower leaves sheetIndex at 0. An index n ≥ 0 is stored as -n-1, so 0
        // becomes -1 and 3 becomes -4, and it stays negative.
        owner = A_0;
        if (A_1 > -1)
        {
            sheetIndex = -A_1 - 1;
        }
    }

    public ReferenceToken2(DefinedName A_0, int A_1)
    {
        // Stored as index+1, so index 0 gives 1 and HasSheetIndex becomes true. ParseToken and
        // AppendTo undo the shift with sheetIndex - 1.
        sheetIndex = A_1 + 1;
        owner = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasSheetIndex()
    {
        return sheetIndex > 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind3 GetKind()
    {
        return ValueKind3.Ptg3DRef;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetOwner()
    {
        return owner;
    }

    public override CellFlag Evaluate(Context A_0)
    {
        // Only tokens without a sheet index evaluate through their parsed definition.
        if (HasSheetIndex())
        {
            return CellFlag.None;
        }
        Operand spr;
        spr = ParseDefinition(A_0);
        if (spr != null)
        {
            return spr.__n5feceb66ffc86f38d952786c(A_0);
        }
        return CellFlag.None;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override byte GetEncodedSize()
    {
        // Either constructor with a non-negative index makes sheetIndex nonzero, which selects the
        // larger size.
        if (sheetIndex != 0)
        {
            return 57;
        }
        return 35;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override spr2455 GetCache()
    {
        return cache;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetCache(spr2455 A_0)
    {
        cache = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Cell GetFilter()
    {
        return filter;
    }

    public override bool SetHandler(Cell A_0)
    {
        filter = A_0;
        return true;
    }

    public virtual Operand Reduce(Context A_0)
    {
        Operand result;
        // A cache hit for this context skips all parsing and filtering.
        if (cache != null && cache.qpl(A_0))
        {
            return cache.qpl();
        }
        if (filter != null)
        {
            if (filter.tpx(A_0))
            {
                // The filter is cleared before the arguments on the next line are evaluated, so
                // ResolveFilter and Convert take their unfiltered paths. It is restored
                // afterwards.
                Cell spr = filter;
                filter = null;
                spr.tpx(Convert(A_0, ResolveFilter(A_0)), A_0, true);
                filter = spr;
            }
            result = filter.tpu(A_0);
        }
        else
        {
            result = Convert(A_0, ResolveFilter(A_0));
            if (result != null && result != this)
            {
                result = result.__n4e07408562bedb8b60ce05c1(A_0);
            }
        }
        // Whichever branch ran, the result is stored for this context so the next Reduce returns
        // it early.
        if (cache != null)
        {
            cache.qpl(A_0, result);
        }
        return result;
    }

    public override Operand ResolveFilter(Context A_0)
    {
        // An active filter that reports no pending work (tqe false) supplies the value directly.
        if (filter != null && !filter.tqe(A_0))
        {
            return filter.tpu(A_0);
        }
        Operand item = A_0.gwn(owner);
        if (item != null)
        {
            // The tfn marker stands for an earlier conversion that gave null, so it reads back as
            // null without parsing again.
            if (item == ErrorCodeToken.tfn)
            {
                item = null;
            }
        }
        else
        {
            item = ParseToken(A_0, true);
            if (item == null)
            {
                // A failed parse stores tfi so later calls reuse the error instead of parsing
                // again.
                item = ErrorCodeToken.tfi;
                A_0.gwn(owner, item);
            }
            else if (!A_0.gxa(owner))
            {
                item = HandleSelfAndRefs(item, A_0);
                // Classify returns the highest rank found among the parts. Rank 0 stores the
                // converted value (or tfn if conversion gave null). Rank 1 stores the value
                // unconverted. Rank 2 stores nothing and calls gxb on the owner instead.
                switch (Classify(A_0, item, CellFlag.None))
                {
                    case 0:
                        item = HandleSelfAndRefs(Convert(A_0, item), A_0);
                        if (item != null)
                        {
                            A_0.gwn(owner, item);
                        }
                        else
                        {
                            A_0.gwn(owner, (Operand)ErrorCodeToken.tfn);
                        }
                        break;
                    case 1:
                        A_0.gwn(owner, item);
                        break;
                    case 2:
                        A_0.gxb(owner);
                        break;
                }
            }
        }
        if (filter != null && filter.tqe(A_0))
        {
            if (item != null)
            {
                item = Convert(A_0, item);
            }
            // The filter is fed only when there is no item or the item does not match the filter.
            // It is detached during tpx so that any call back into this token sees no filter.
            if (item == null || !item.__n5feceb66ffc86f38d952786c(filter))
            {
                Cell spr = filter;
                filter = null;
                spr.tpx(item, A_0, true);
                filter = spr;
            }
        }
        return item;
    }

    private Operand Convert(Context A_0, Operand A_1)
    {
        if (filter != null)
        {
            // With a filter present, conversion is done by the filter under the reset context, and
            // its output replaces the input.
            A_0 = ResetRelFlags(A_0);
            Cell obj = filter;
            filter = null;
            obj.tpx(A_1, A_0, false);
            filter = obj;
            return obj.tpu(A_0);
        }
        if (A_1 == null)
        {
            return null;
        }
        ValueKind3 kind = A_1.__nc2356069e9d1e79ca9243781();
        switch (kind)
        {
            // Matrix operands are converted under the reset context; other kinds use the caller's
            // context unchanged.
            case ValueKind3.Ptg2DMatrixSingleElement:
            case ValueKind3.Ptg2DMatrix:
                A_0 = ResetRelFlags(A_0);
                break;
        }
        A_1 = A_1.__nd4735e3a265e16eee03f5971(A_0);
        return HandleSelfAndRefs(A_1, A_0);
    }

    private Operand HandleSelfAndRefs(Operand A_0, Context A_1)
    {
        // Applies only to Ptg3DName operands of a token without a sheet index whose external owner
        // reports a sheet (zjm() > 0).
        if (A_0 != null && A_0.__nc2356069e9d1e79ca9243781() == ValueKind3.Ptg3DName && !HasSheetIndex() && ((ExternalReference)owner).zjm() > 0)
        {
            CellRange2 range = ((ReferenceToken)A_0).Area();
            CellPosition position = range.acsu();
            // The range's position must have both jve and jvf equal to 65534, and the sheet entry
            // at jvd must be a SelfReference. The range is then copied before being changed, so
            // the shared operand is left as it was.
            if (position != null && position.jve == 65534 && position.jvf == 65534 && A_1.gwp().ssh().aivh((int)position.jvd).andn() == CellKind2.SelfReference)
            {
                range = new CellRange2(range);
                // zjm() counts sheets from one, so a value of 3 targets sheet 2.
                int sheetRef = ((ExternalReference)owner).zjm() - 1;
                range.acst(A_1.gwr(A_1.gws(), sheetRef, sheetRef));
                A_0 = new ReferenceToken(range);
            }
        }
        return A_0;
    }

    private Context ResetRelFlags(Context A_0)
    {
        // The changes below go to a new Context, so the caller's object keeps its flags. The
        // filter may adjust the copy first, then gwg, gwh, gwd and gvz are overwritten.
        Context context = new Context(A_0);
        if (filter != null)
        {
            filter.tre(context);
        }
        context.gwg = 2;
        context.gwh = 2;
        context.gwd = owner;
        context.gvz = spr3168.Reference;
        return context;
    }

    private Operand ParseDefinition(Context A_0)
    {
        // A value already stored for this owner in the context is preferred over parsing again.
        Operand spr = A_0.gwn(owner);
        if (spr != null)
        {
            return spr;
        }
        // Parses the whole byte array (start 0, length -1) with the caller's context, without the
        // reset that ParseToken applies.
        return new spr3878(A_0).tfx(GetData(), 0, -1, false);
    }

    public override FormulaExpression CreateTokenFor(Context A_0, CellFlag A_1)
    {
        A_0 = ResetRelFlags(A_0);
        Operand spr = HandleSelfAndRefs(ResolveFilter(A_0), A_0);
        if (spr != null)
        {
            return spr.__n5feceb66ffc86f38d952786c(A_0, A_1);
        }
        // When nothing resolves, an ErrorResult is still returned, so callers always receive an
        // expression.
        return new ErrorResult((Operand)null);
    }

    public override Operand ShiftedReference(int A_0, int A_1, Context A_2)
    {
        Operand spr = ResolveFilter(A_2);
        if (spr != null)
        {
            return spr.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
        }
        return null;
    }

    private Operand ParseToken(Context A_0, bool A_1)
    {
        byte[] array = GetData();
        if (array == null)
        {
            return ErrorCodeToken.tfi;
        }
        if (!HasSheetIndex())
        {
            return new spr3878(ResetRelFlags(A_0)).tfx(GetData(), 0, -1, A_1);
        }
        // The token's opcode sits at offset 2 or 4 depending on gwq(); every later field is read
        // relative to that offset.
        int num = A_0.gwq() ? 2 : 4;
        byte b = array[num];
        switch (b)
        {
            case 28:
                // The single byte after the opcode is passed to asvm.
                return ArrayComparer.asvm((int)array[num + 1]);
            case 58:
            case 90:
            case 122:
            {
                CellRange2 spr = new CellRange2();
                // The sheet comes from entry sheetIndex - 1 of the sso list. The two 16-bit values
                // after the opcode are passed to gwr along with it.
                spr.acst(A_0.gwr((int)A_0.gwp().sso().lwt(sheetIndex - 1).jvd, BitConverter.ToUInt16(array, num + 1), BitConverter.ToUInt16(array, num + 3)));
                spr.acsw(BitConverter.ToUInt16(array, num + 5));
                // The mask 0x3FFF keeps the low 14 bits, so 0xC005 becomes 0x0005. The two top
                // bits are read as flags from the byte at num+8, which is the high byte of that
                // value on little-endian machines.
                spr.acsy(BitConverter.ToUInt16(array, num + 7) & 0x3FFF);
                byte b2 = array[num + 8];
                // A clear bit 0x80 or 0x40 sets the matching flag to true.
                spr.acsw((b2 & 0x80) == 0);
                spr.acta((b2 & 0x40) == 0);
                spr.acsw();
                return new ReferenceToken(spr);
            }
            case 59:
            case 91:
            case 123:
            {
                CellRange2 spr2 = new CellRange2();
                spr2.acst(A_0.gwr((int)A_0.gwp().sso().lwt(sheetIndex - 1).jvd, BitConverter.ToUInt16(array, num + 1), BitConverter.ToUInt16(array, num + 3)));
                spr2.acsw(BitConverter.ToUInt16(array, num + 5));
                // The area form has two 16-bit values at num+5 and num+7, then two masked values
                // at num+9 and num+11. Flag bytes are taken from num+10 and num+12, the high bytes
                // of those masked values.
                spr2.acst(BitConverter.ToUInt16(array, num + 7));
                spr2.acsy(BitConverter.ToUInt16(array, num + 9) & 0x3FFF);
                spr2.acta(BitConverter.ToUInt16(array, num + 11) & 0x3FFF);
                byte b2 = array[num + 10];
                spr2.acsw((b2 & 0x80) == 0);
                spr2.acta((b2 & 0x40) == 0);
                b2 = array[num + 12];
                spr2.acsy((b2 & 0x80) == 0);
                spr2.acsv((b2 & 0x40) == 0);
                return new ReferenceToken(spr2);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These opcodes give a formula error built from the sso entry picked by the 16-bit
                // value after the opcode.
                return new ErrorCodeToken(RefKind.FORMULA_ERROR, A_0.gwp().sso().lwt(BitConverter.ToUInt16(array, num + 1)));
            default:
                // Any other opcode is reported as the tfi error.
                return ErrorCodeToken.tfi;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    private byte[] GetData()
    {
        // Zero and negative values come from the ExternalReference constructor, so the bytes are
        // read from that owner.
        if (sheetIndex <= 0)
        {
            return ((ExternalReference)owner).zip();
        }
        return ((DefinedName)owner).awlt();
    }

    private int Classify(Context A_0, CellFlag A_1)
    {
        Operand spr = ParseDefinition(A_0);
        if (spr == null)
        {
            // A definition that cannot be parsed ranks 0.
            return 0;
        }
        return Classify(A_0, spr, A_1);
    }

    private int Classify(Context A_0, Operand A_1, CellFlag A_2)
    {
        ValueKind3 kind = A_1.__nc2356069e9d1e79ca9243781();
        int num = 0;
        switch (kind)
        {
            case ValueKind3.Ptg2DMatrix:
            {
                ItemList2 list = (ItemList2)A_1;
                ItemCode code = list.Owner().gvu();
                // These four functions start the rank at 1 before their arguments are examined.
                if (code == ItemCode.Trend || code == ItemCode.Growth || code == ItemCode.Rand || code == ItemCode.RandBetween)
                {
                    num = 1;
                }
                Evaluator evaluator = list.Owner().gvv();
                Operand[] array = list.Items();
                if (array != null)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array[i] == null)
                        {
                            continue;
                        }
                        // A Value flag from the caller is passed to every child. Otherwise each
                        // child receives the flag the evaluator gives for its position.
                        CellFlag flag = A_2 == CellFlag.Value ? A_2 : evaluator.__n6b86b273ff34fce19d6b804e(i);
                        num = Math.Max(Classify(A_0, array[i], flag), num);
                        // Rank 2 is the highest, so the scan stops as soon as any child reaches
                        // it.
                        if (num == 2)
                        {
                            return num;
                        }
                    }
                }
                return num;
            }
            case ValueKind3.Ptg2DMatrixSingleElement:
            {
                Builder builder = (Builder)A_1;
                Operand first = builder.tfc();
                if (first != null)
                {
                    num = Math.Max(Classify(A_0, first, A_2), num);
                    if (num == 2)
                    {
                        return num;
                    }
                }
                Operand second = builder.tfe();
                if (second != null)
                {
                    num = Math.Max(Classify(A_0, second, A_2), num);
                }
                return num;
            }
            case ValueKind3.Ptg3DRef:
                // A nested reference is ranked through its own parsed definition.
                return ((ReferenceToken2)A_1).Classify(A_0, A_2);
            case ValueKind3.Ptg3DArea:
            {
                if (A_2 == CellFlag.Value)
                {
                    return 0;
                }
                Operand[][] rows = ((spr5002)A_1).alex();
                // Any area larger than one cell ranks 1 unless the caller asked for a value.
                if (rows.Length > 1 || rows[0].Length > 1)
                {
                    return 1;
                }
                return 0;
            }
            case ValueKind3.Ptg3DName:
            {
                CellRange2 range = ((ReferenceToken)A_1).Area();
                // If any of the four range flags is false, the rank is 2 whatever flag was passed.
                if (!range.acsx() || !range.acsz() || !range.actc() || !range.acta())
                {
                    return 2;
                }
                if (A_2 == CellFlag.Value)
                {
                    return 0;
                }
                // A range spanning more than one unit in either dimension ranks 1.
                if (range.actf() > 1 || range.acst() > 1)
                {
                    return 1;
                }
                return 0;
            }
            default:
                return 0;
        }
    }

    public override void AppendTo(StringBuilder A_0, Context A_1)
    {
        if (sheetIndex > 0)
        {
            DefinedName spr = (DefinedName)owner;
            CellKind2 kind = spr.awlo().andn();
            // An internal owner writes its sheet through TokenWriter, but only when a context is
            // available; the '!' separator is appended either way.
            if (kind == CellKind2.Internal)
            {
                if (A_1 != null)
                {
                    CellPosition position = A_1.gwp().sso().lwt(sheetIndex - 1);
                    TokenWriter.jum(A_1, (int)position.jvd, (int)position.jve, (int)position.jvf, A_0);
                }
                A_0.Append('!');
            }
            else if (kind == CellKind2.External)
            {
                // With a context and gwz() true, the workbook comes from the sso entry at
                // sheetIndex - 1 and is written in brackets. Otherwise the owner's two strings are
                // joined with a separator.
                if (A_1 != null && A_1.gwz())
                {
                    A_0.Append('[');
                    A_0.Append(A_1.gxa(A_1.gwp().sso().lwv(sheetIndex - 1)));
                    A_0.Append(']');
                }
                else
                {
                    string A_2;
                    string A_3;
                    spr.awlo().andp(out A_2, out A_3);
                    A_0.Append(A_2);
                    A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    A_0.Append(A_3);
                }
                A_0.Append('!');
            }
            // The name is wrapped in single quotes when TokenWriter reports that it needs them for
            // this context.
            if (A_1 != null && TokenWriter.jum(spr.awlv(), A_1))
            {
                A_0.Append('\'').Append(spr.awlv()).Append('\'');
                return;
            }
            A_0.Append(spr.awlv());
            return;
        }
        ExternalReference spr2 = (ExternalReference)owner;
        // Without a context the sheet prefix is always written. With one, it is written only for
        // tokens built with an index (sheetIndex < 0) or when gwi names another sheet. For
        // example, zjm() = 1, gwi = 0 and sheetIndex = 0 writes no prefix.
        if (spr2.zjm() > 0)
        {
            int sheet = spr2.zjm() - 1;
            if (A_1 == null)
            {
                A_0.Append(spr2.ziz().ssg(sheet).lgi());
                A_0.Append('!');
            }
            else if (sheetIndex < 0 || A_1.gwi != sheet)
            {
                A_0.Append(A_1.gxa(A_1.gwp().ssg(sheet).lgi()));
                A_0.Append('!');
            }
        }
        A_0.Append(spr2.zja());
    }

    public override bool IsSame(Operand A_0)
    {
        // Two tokens match only when the other operand is the same kind and shares this token's
        // owner.
        if (A_0.__nc2356069e9d1e79ca9243781() != ValueKind3.Ptg3DRef)
        {
            return false;
        }
        ReferenceToken2 spr = (ReferenceToken2)A_0;
        return owner == spr.owner;
    }
}
