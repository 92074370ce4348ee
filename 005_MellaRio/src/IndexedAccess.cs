/*
 * Resolves a reference held in arcd (a CellSource when IsDirect, otherwise an AreaReference) to a
 * token built from its stored formula bytes, and renders it back as formula text. Lookup is the
 * hub: it checks a per-context cache keyed by arcd, parses the definition on a miss and lets
 * MeasureDimension decide whether to store the resolved value or the raw token, or to call fmi.
 * Evaluate, BuildOperand and EvaluateAt all go through Lookup. An optional ValueCache (arcf) can
 * short-circuit Evaluate, and an optional ColumnInfo (arcg) can intercept lookup and operand
 * resolution.
 */
using System;
using System.Text;

internal partial class IndexedAccess : ConstantBase {
    /// <summary>
    /// arce holds both the mode and the index: an index n of zero or more becomes -n-1, so 0 gives
    /// -1 and 3 gives -4, while a negative index leaves arce at 0; either way IsDirect stays false.
    /// </summary>
    public IndexedAccess(AreaReference A_0, int A_1) {
        arcd = A_0;
        if (A_1 > -1) {
            arce = -A_1 - 1;
        }
    }

    /// <summary>
    /// Index n becomes n+1, so 0 gives 1 and IsDirect turns true; other methods recover n with
    /// kiz(arce - 1) or kjb(arce - 1).
    /// </summary>
    public IndexedAccess(CellSource A_0, int A_1) {
        arce = A_1 + 1;
        arcd = A_0;
    }

    public bool IsDirect() {
        return arce > 0 ? true : false;
    }

    public override TokenKind GetTokenKind() {
        return TokenKind.Indexed;
    }

    public override object GetSource() {
        return arcd;
    }

    public override Binder ResolveValue(EvalContext A_0) {
        // Direct instances never consult the stored value; others ask that value for its binding
        // and fall back to Value when none can be read.
        if (IsDirect()) {
            return Binder.Value;
        }

        CellValue3 var_1 = ReadStoredValue(A_0);
        if (var_1 != null) {
            return var_1.GetBinding(A_0);
        }

        return Binder.Value;
    }

    public override byte Tag() {
        return arce == 0 ? (byte)35 : (byte)57;
    }

    public override ValueCache Payload() {
        return arcf;
    }

    public override void SetPayload(ValueCache A_0) {
        arcf = A_0;
    }

    public override ColumnInfo Matcher() {
        return arcg;
    }

    public override bool SetMatcher(ColumnInfo A_0) {
        arcg = A_0;
        return true;
    }

    public virtual CellValue3 Evaluate(EvalContext A_0) {
        ColumnInfo var_8;
        CellValue3 var_1 = null;
        // A cache hit returns at once, skipping both the matcher and Lookup.
        if (arcf != null) {
            if (arcf.pba(A_0)) {
                return arcf.pba();
            }
        }

        if (arcg != null) {
            // arcg is cleared during the nested call so ResolveOperand and Lookup take their plain
            // paths instead of routing back into the matcher; it is then restored.
            if (arcg.sai(A_0)) {
                var_8 = arcg;
                arcg = null;
                var_8.sai(ResolveOperand(Lookup(A_0), A_0), A_0, true);
                arcg = var_8;
            }

            var_1 = arcg.saf(A_0);
        } else {
            var_1 = ResolveOperand(Lookup(A_0), A_0);
            if (var_1 != null) {
                // Skipping a result that is this instance avoids endless recursion when the
                // definition resolves to itself.
                if (var_1 != this) {
                    var_1 = var_1.Evaluate(A_0);
                }
            }
        }

        // The result is stored in the cache even when it is null.
        if (arcf != null) {
            arcf.pba(A_0, var_1);
        }

        return var_1;
    }

    public override CellValue3 Lookup(EvalContext A_0) {
        CellValue3 var_1 = null;
        // When a matcher is set and sap reports false, the matcher's saf result replaces the whole
        // lookup and the context cache is not touched.
        if (arcg != null) {
            if (!arcg.sap(A_0)) {
                var_1 = arcg.saf(A_0);
                return var_1;
            }
        }

        var_1 = A_0.flu(arcd);
        if (var_1 == null) {
            var_1 = ParseDefinition(A_0, true);
            if (var_1 == null) {
                // Storing rpt for an unparsable definition lets later lookups hit the cache
                // instead of parsing again.
                var_1 = ConstantValue.rpt;
                A_0.flu(arcd, var_1);
            } else if (!A_0.fmh(arcd)) {
                var_1 = AdjustRelativeReference(var_1, A_0);
                int var_8 = MeasureDimension(A_0, var_1, Binder.Value);
                // For example, a reference whose abbx() and abbl() are both 1 gives 0, so it is
                // resolved now and cached; a 1x3 array constant gives 1 and is cached unresolved;
                // a failed range check gives 2 and only fmi is called.
                switch (var_8) {
                    case 0:
                        var_1 = AdjustRelativeReference(ResolveOperand(var_1, A_0), A_0);
                        if (var_1 != null) {
                            A_0.flu(arcd, var_1);
                        } else {
                            // rpy marks a definition that resolved to null; the branch below turns
                            // it back into null on later lookups.
                            A_0.flu(arcd, (CellValue3)ConstantValue.rpy);
                        }
                        break;
                    case 1:
                        A_0.flu(arcd, var_1);
                        break;
                    case 2:
                        A_0.fmi(arcd);
                        break;
                }
            }
        } else if (var_1 == ConstantValue.rpy) {
            var_1 = null;
        }

        if (arcg != null) {
            if (arcg.sap(A_0)) {
                if (var_1 != null) {
                    var_1 = ResolveOperand(var_1, A_0);
                }

                // When the value is null or will not take the matcher, the matcher receives the
                // value through sai instead, with arcg detached so the call does not recurse.
                if (var_1 == null || !var_1.SetMatcher(arcg)) {
                    ColumnInfo var_9 = arcg;
                    arcg = null;
                    var_9.sai(var_1, A_0, true);
                    arcg = var_9;
                }
            }
        }

        return var_1;
    }

    /// <summary>
    /// With a matcher, resolution is delegated to it in a fresh name context; otherwise the
    /// operand's own Lookup runs and any sheet-local reference is then adjusted.
    /// </summary>
    private CellValue3 ResolveOperand(CellValue3 A_0, EvalContext A_1) {
        if (arcg != null) {
            A_1 = CreateContext(A_1);
            ColumnInfo var_4 = arcg;
            arcg = null;
            var_4.sai(A_0, A_1, false);
            arcg = var_4;
            return var_4.saf(A_1);
        }
        if (A_0 == null) {
            return null;
        }

        // Expressions and functions are looked up in a context built by CreateContext, so nested
        // references resolve with arcd as the context's flk.
        switch (A_0.GetKind()) {
            case TokenKind.Expression:
            case TokenKind.Function:
                A_1 = CreateContext(A_1);
                break;
        }

        A_0 = A_0.Lookup(A_1);
        return AdjustRelativeReference(A_0, A_1);
    }

    /// <summary>
    /// Rebinds only a Reference token from a non-direct source with a positive xth(), whose AreaRef
    /// has ihy and ihz both 65534 and whose ihx entry is of kind Local; every other input is
    /// returned as given.
    /// </summary>
    private CellValue3 AdjustRelativeReference(CellValue3 A_0, EvalContext A_1) {
        AreaRef var_5;
        CellRange3 var_4;
        int var_3;
        if (A_0 == null) {
            return A_0;
        }

        if (A_0.GetKind() != TokenKind.Reference) {
            return A_0;
        }

        if (IsDirect()) {
            return A_0;
        }

        if (((AreaReference)arcd).xth() <= 0) {
            return A_0;
        }

        var_4 = ((RangeReferenceToken)A_0).Range();
        var_5 = var_4.abbm();
        if (var_5 == null) {
            return A_0;
        }

        if (var_5.ihy != 65534) {
            return A_0;
        }

        if (var_5.ihz != 65534) {
            return A_0;
        }

        if (A_1.flw().rcr().ahem((int)var_5.ihx).allw() != CellValueKind.Local) {
            return A_0;
        }

        var_4 = new CellRange3(var_4);
        // For example, xth() of 3 gives index 2, so the new range is placed with fly(flz(), 2, 2).
        var_3 = ((AreaReference)arcd).xth() - 1;
        var_4.abbl(A_1.fly(A_1.flz(), var_3, var_3));
        A_0 = new RangeReferenceToken(var_4);
        return A_0;
    }

    /// <summary>
    /// Derives a context from A_0, lets the matcher adjust it through sbp first, then sets fln and
    /// flo to 2, flk to arcd and flg to Name.
    /// </summary>
    private EvalContext CreateContext(EvalContext A_0) {
        EvalContext var_4 = new EvalContext(A_0);
        if (arcg != null) {
            arcg.sbp(var_4);
        }

        var_4.fln = 2;
        var_4.flo = 2;
        var_4.flk = arcd;
        var_4.flg = ContextFlag.Name;
        return var_4;
    }

    /// <summary>
    /// Unlike Lookup, this reads the cache without writing it and parses in the caller's context
    /// with A_1 false.
    /// </summary>
    private CellValue3 ReadStoredValue(EvalContext A_0) {
        CellValue3 var_1 = A_0.flu(arcd);
        if (var_1 != null) {
            return var_1;
        }

        return new FallbackResolver(A_0).rqi(GetFormulaBytes(), 0, -1, false);
    }

    /// <summary>
    /// A null lookup becomes an ErrorResult rather than a null operand.
    /// </summary>
    public override Operand BuildOperand(EvalContext A_0, Binder A_1) {
        A_0 = CreateContext(A_0);
        CellValue3 var_4 = AdjustRelativeReference(Lookup(A_0), A_0);
        if (var_4 == null) {
            return new ErrorResult((CellValue3)null);
        }

        return var_4.BuildOperand(A_0, A_1);
    }

    public override CellValue3 EvaluateAt(int A_0, int A_1, EvalContext A_2) {
        CellValue3 var_4 = Lookup(A_2);
        return var_4 == null ? (CellValue3)null : var_4.EvaluateAt(A_0, A_1, A_2);
    }

    /// <summary>
    /// Non-direct definitions are parsed by FallbackResolver; direct ones are decoded here from a
    /// single token whose first byte selects its layout, and unknown tokens give rpt.
    /// </summary>
    private CellValue3 ParseDefinition(EvalContext A_0, bool A_1) {
        int var_8;
        byte var_7;
        byte[] var_8_list;
        CellRange3 var_6;
        byte var_5;
        CellRange3 var_4;
        byte var_3;
        var_8_list = GetFormulaBytes();
        if (var_8_list == null) {
            return ConstantValue.rpt;
        }

        if (!IsDirect()) {
            return new FallbackResolver(CreateContext(A_0)).rqi(GetFormulaBytes(), 0, -1, A_1);
        }

        // The token starts at offset 2 when flx() is true and at 4 otherwise; the 16-bit fields
        // below are read at fixed offsets after it.
        var_8 = A_0.flx() ? 2 : 4;
        var_7 = var_8_list[var_8];

        switch (var_7) {
            case 28:
                return CellFactory.arcw((int)var_8_list[var_8 + 1]);
            case 58:
            case 90:
            case 122:
                var_4 = new CellRange3();
                // Single-cell layout: sheet from the kiz entry's ihx, 16-bit values at +1 and +3
                // passed to fly, +5 passed to abbo, and +7 masked to its low 14 bits.
                var_4.abbl(A_0.fly((int)A_0.flw().rcy().kiz(arce - 1).ihx, (int)BitConverter.ToUInt16(var_8_list, var_8 + 1), (int)BitConverter.ToUInt16(var_8_list, var_8 + 3)));
                var_4.abbo((int)BitConverter.ToUInt16(var_8_list, var_8 + 5));
                var_4.abbq(BitConverter.ToUInt16(var_8_list, var_8 + 7) & 16383);
                // On a little-endian host the byte at +8 is the high byte of the value at +7, so
                // bits 128 and 64 are the two flags removed by the 16383 mask.
                var_3 = var_8_list[var_8 + 8];
                var_4.abbo((var_3 & 128) == 0);
                var_4.abbs((var_3 & 64) == 0);
                var_4.abbo();
                return new RangeReferenceToken(var_4);
            case 59:
            case 91:
            case 123:
                var_6 = new CellRange3();
                var_6.abbl(A_0.fly((int)A_0.flw().rcy().kiz(arce - 1).ihx, (int)BitConverter.ToUInt16(var_8_list, var_8 + 1), (int)BitConverter.ToUInt16(var_8_list, var_8 + 3)));
                var_6.abbo((int)BitConverter.ToUInt16(var_8_list, var_8 + 5));
                // The area layout adds a second corner: +7 goes to abbl, +9 and +11 are each
                // masked to 14 bits, and their high bytes at +10 and +12 carry the flag pairs.
                var_6.abbl((int)BitConverter.ToUInt16(var_8_list, var_8 + 7));
                var_6.abbq(BitConverter.ToUInt16(var_8_list, var_8 + 9) & 16383);
                var_6.abbs(BitConverter.ToUInt16(var_8_list, var_8 + 11) & 16383);
                var_5 = var_8_list[var_8 + 10];
                var_6.abbo((var_5 & 128) == 0);
                var_6.abbs((var_5 & 64) == 0);
                var_5 = var_8_list[var_8 + 12];
                var_6.abbq((var_5 & 128) == 0);
                var_6.abbn((var_5 & 64) == 0);
                return new RangeReferenceToken(var_6);
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These tokens carry only a 16-bit index at +1, which selects the kiz entry to
                // wrap as a reference constant.
                return new ConstantValue(ValueKind4.Reference, A_0.flw().rcy().kiz((int)BitConverter.ToUInt16(var_8_list, var_8 + 1)));
        }

        return ConstantValue.rpt;
    }

    private byte[] GetFormulaBytes() {
        // Direct instances read bytes from the CellSource and others from the AreaReference,
        // matching the types the two constructors store.
        return arce > 0 ? ((CellSource)arcd).autj() : ((AreaReference)arcd).xsk();
    }

    private int GetDimension(EvalContext A_0, Binder A_1) {
        CellValue3 var_4 = ReadStoredValue(A_0);
        return var_4 == null ? 0 : MeasureDimension(A_0, var_4, A_1);
    }

    /// <summary>
    /// Returns 0, 1 or 2 and takes the largest value found in nested tokens, stopping as soon as
    /// any part gives 2; Lookup uses the result to choose how to cache.
    /// </summary>
    private int MeasureDimension(EvalContext A_0, CellValue3 A_1, Binder A_2) {
        CellRange3 var_10;
        ExpressionSource var_8;
        FormulaHolder var_7;
        ArrayFormulaIndex var_6;
        CellValue3 var_5;
        CellValue3[] var_5_list;
        FunctionId var_4;
        CellValue3[][] var_3;
        int var_2;

        int var_14;
        int var_13;
        switch (A_1.GetKind()) {
            case TokenKind.Reference:
                var_10 = ((RangeReferenceToken)A_1).Range();
                // Any failed range check gives 2 whatever the binder; only after all four pass can
                // an Array binder force 0.
                if (!var_10.abbp()) {
                    return 2;
                }

                if (!var_10.abbr()) {
                    return 2;
                }

                if (!var_10.abbu()) {
                    return 2;
                }

                if (!var_10.abbs()) {
                    return 2;
                }

                if (A_2 == Binder.Array) {
                    return 0;
                }

                if (var_10.abbx() > 1) {
                    return 1;
                }

                if (var_10.abbl() <= 1) {
                    return 0;
                }

                return 1;
            case TokenKind.Function:
                var_2 = 0;
                var_7 = (FormulaHolder)A_1;
                var_4 = var_7.amap().flb();
                switch (var_4) {
                    // These functions count as at least 1 even without arguments, so Rand with a
                    // null argument list gives 1.
                    case FunctionId.Trend:
                    case FunctionId.Growth:
                    case FunctionId.Rand:
                    case FunctionId.Dynamic:
                        var_2 = 1;
                        break;
                }

                var_6 = var_7.amap().flc();
                var_5_list = var_7.amas();
                if (var_5_list == null) {
                    return var_2;
                }

                var_14 = 0;

                while (var_14 < var_5_list.Length) {
                    var_5 = var_5_list[var_14];
                    if (var_5 != null) {
                        // An Array binder passes through to every argument; otherwise each
                        // argument gets the binder its position declares in the function's index.
                        Binder var_12 = A_2 == Binder.Array ? A_2 : var_6.GetBinder(var_14);
                        var_2 = Math.Max(MeasureDimension(A_0, var_5, var_12), var_2);
                        if (var_2 == 2) {
                            return var_2;
                        }
                    }

                    ++var_14;
                }

                return var_2;
            case TokenKind.Expression:
                var_13 = 0;
                var_8 = (ExpressionSource)A_1;
                var_5 = var_8.rpn();
                if (var_5 != null) {
                    var_13 = Math.Max(MeasureDimension(A_0, var_5, A_2), var_13);
                    if (var_13 == 2) {
                        return var_13;
                    }
                }

                var_5 = var_8.rpp();
                if (var_5 != null) {
                    var_13 = Math.Max(MeasureDimension(A_0, var_5, A_2), var_13);
                }

                return var_13;
            case TokenKind.Array:
                if (A_2 == Binder.Array) {
                    return 0;
                }

                var_3 = ((ValueMatrix)A_1).Cells();
                // Several rows give 1; a single row gives 0 when it has at most one cell and 1
                // otherwise.
                if (var_3.Length > 1) {
                    return 1;
                }

                if (var_3[0].Length <= 1) {
                    return 0;
                }

                return 1;
            case TokenKind.Indexed:
                // A nested reference is measured through its own stored value, and gives 0 when
                // that value is missing.
                return ((IndexedAccess)A_1).GetDimension(A_0, A_2);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writes a prefix, then the name: direct sources get a sheet or external-book prefix based on
    /// their kind, while area sources get a sheet-name prefix taken from xth() minus one.
    /// </summary>
    public override void AppendTo(StringBuilder A_0, EvalContext A_1) {
        AreaRef var_6;
        CellSource var_4;
        CellValueKind var_3;
        int var_5 = 10;

        if (arce > 0) {
            var_4 = (CellSource)arcd;
            var_3 = var_4.aute().allw();
            if (var_3 == CellValueKind.Internal) {
                if (A_1 != null) {
                    var_6 = A_1.flw().rcy().kiz(arce - 1);
                    ReferenceFormatter2.ihg(A_1, (int)var_6.ihx, (int)var_6.ihy, (int)var_6.ihz, A_0);
                }

                // The '!' is written for Internal kinds even without a context, when no sheet text
                // comes before it.
                A_0.Append('!');
            } else if (var_3 == CellValueKind.External) {
                if (A_1 != null && A_1.fmg()) {
                    A_0.Append('[');
                    A_0.Append(A_1.fmh(A_1.flw().rcy().kjb(arce - 1)));
                    A_0.Append(']');
                } else {
                    string var_7;
                    string var_8;
                    var_4.aute().ally(out var_7, out var_8);
                    A_0.Append(var_7);
                    // Without a book lookup, the two parts from ally are joined by ten spaces
                    // (var_5).
                    A_0.Append(' ', var_5);
                    A_0.Append(var_8);
                }

                A_0.Append('!');
            }

            // ihg decides whether the name needs single quotes; without a context it is written
            // bare.
            if (A_1 != null && ReferenceFormatter2.ihg(var_4.autl(), A_1)) {
                A_0.Append('\'').Append(var_4.autl()).Append('\'');
            } else {
                A_0.Append(var_4.autl());
            }
        } else {
            AreaReference var_9 = (AreaReference)arcd;
            if (var_9.xth() > 0) {
                int var_10 = var_9.xth() - 1;
                if (A_1 == null) {
                    A_0.Append(var_9.xsu().rcq(var_10).jsq());
                    A_0.Append('!');
                } else if (arce < 0 || A_1.flp != var_10) {
                    A_0.Append(A_1.fmh(A_1.flw().rcq(var_10).jsq()));
                    A_0.Append('!');
                }
            }

            A_0.Append(var_9.xsv());
        }
    }

    /// <summary>
    /// Equality rests only on arcd compared with ==; arce is ignored, so two instances over the
    /// same source with different indexes compare equal.
    /// </summary>
    public override bool IsSameAs(CellValue3 A_0) {
        if (A_0.GetKind() != TokenKind.Indexed) {
            return false;
        }

        IndexedAccess var_3 = (IndexedAccess)A_0;
        return arcd == var_3.arcd;
    }
}
