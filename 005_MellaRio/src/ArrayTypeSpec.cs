/*
 * Represents a name operand in a formula tree and resolves it to the operand it stands for, with
 * its definition coming from one of two source kinds. The sign of arew records which constructor
 * ran and carries a sheet index, so HasRank, GetFormulaBytes, ParseReference and AppendTo all
 * branch on it. ResolveEntry parses the definition, classifies it with GetArrayMode and caches the
 * outcome in the scope through fna, keyed by arev; Evaluate, Compile and Shift build on
 * ResolveEntry. When a range set is attached in arey, results go through it. Around each call that
 * hands a value to it, arey is set to null so the nested resolution takes the plain path, then
 * restored.
 */
using System;
using System.Text;

internal class ArrayTypeSpec : CellBase
{
    /// <summary>
    /// With a sheet index of 0 or more, arew becomes negative: 0 gives -1 and 3 gives -4. An index
    /// of -1 or less leaves arew at 0. Either way HasRank is false for this source.
    /// </summary>
    public ArrayTypeSpec(spr2276 source, int sheetIndex)
    {
        arev = source;
        if (sheetIndex > -1)
        {
            arew = -sheetIndex - 1;
        }
    }

    /// <summary>
    /// arew is sheetIndex + 1, so an index of 0 gives 1 and HasRank becomes true. AppendTo and
    /// ParseReference pass arew - 1 to kke to recover the index.
    /// </summary>
    public ArrayTypeSpec(spr1365 source, int sheetIndex)
    {
        arew = sheetIndex + 1;
        arev = source;
    }

    public bool HasRank()
    {
        return arew > 0;
    }

    public override NodeKind GetKind()
    {
        return NodeKind.Name;
    }

    public override object GetSource()
    {
        return arev;
    }

    /// <summary>
    /// A name with rank is answered as Options.Value without parsing. Otherwise the cached or
    /// freshly parsed definition decides, and a definition that yields null also gives
    /// Options.Value.
    /// </summary>
    public override Options ResolveValue(Scope scope)
    {
        if (HasRank())
        {
            return Options.Value;
        }
        Operand operand = GetParsedFormula(scope);
        if (operand == null)
        {
            return Options.Value;
        }
        return operand.ResolveValue(scope);
    }

    /// <summary>
    /// Returns 57 for either source built with a sheet index, and 35 only when arew is 0.
    /// </summary>
    public override byte GetMarker()
    {
        if (arew != 0)
        {
            return 57;
        }
        return 35;
    }

    public override spr2350 GetTarget()
    {
        return arex;
    }

    public override void SetTarget(spr2350 target)
    {
        arex = target;
    }

    public override CellRangeSet GetOwner()
    {
        return arey;
    }

    /// <summary>
    /// Always accepts the range set; it is read back through GetOwner and used throughout
    /// resolution.
    /// </summary>
    public override bool TrySetRange(CellRangeSet rangeSet)
    {
        arey = rangeSet;
        return true;
    }

    /// <summary>
    /// A result held by arex wins when arex.pck(scope) reports one. Otherwise the value is computed
    /// and handed back to arex at the end.
    /// </summary>
    public virtual Operand Evaluate(Scope scope)
    {
        if (arex != null && arex.pck(scope))
        {
            return arex.pck();
        }
        Operand result;
        if (arey != null)
        {
            if (arey.scd(scope))
            {
                // arey is cleared while the value is computed so ApplyOwner and ResolveEntry take
                // their plain path instead of going back into the range set. It is restored before
                // the result is read with sca.
                CellRangeSet rangeSet = arey;
                arey = null;
                rangeSet.scd(ApplyOwner(ResolveEntry(scope), scope), scope, true);
                arey = rangeSet;
            }
            result = arey.sca(scope);
        }
        else
        {
            result = ApplyOwner(ResolveEntry(scope), scope);
            // The check against this stops a name that resolves to itself from evaluating itself
            // again.
            if (result != null && result != this)
            {
                result = result.Evaluate(scope);
            }
        }
        if (arex != null)
        {
            arex.pck(scope, result);
        }
        return result;
    }

    /// <summary>
    /// The scope's fna cache is keyed by arev. ParseError.rrt is stored there to mean the
    /// definition resolved to null and is turned back into null on a later hit, while
    /// ParseError.rro marks a definition that could not be parsed.
    /// </summary>
    public override Operand ResolveEntry(Scope scope)
    {
        // While the range set reports false from sck, its current value is returned and the
        // definition is not touched.
        if (arey != null && !arey.sck(scope))
        {
            return arey.sca(scope);
        }
        Operand result = scope.fna(arev);
        if (result == null)
        {
            result = ParseReference(scope, isArray: true);
            if (result == null)
            {
                result = ParseError.rro;
                scope.fna(arev, result);
            }
            else if (!scope.fnn(arev))
            {
                // When scope.fnn(arev) is true, the parsed result is returned as it is, without
                // caching. Otherwise GetArrayMode picks one of three outcomes. 0 applies the owner
                // and caches the adjusted result, 1 caches the result without applying the owner,
                // and 2 stores nothing through fna and calls fno instead.
                result = AdjustReference(result, scope);
                switch (GetArrayMode(scope, result, Options.Value))
                {
                    case 0:
                        result = AdjustReference(ApplyOwner(result, scope), scope);
                        if (result != null)
                        {
                            scope.fna(arev, result);
                        }
                        else
                        {
                            scope.fna(arev, ParseError.rrt);
                        }
                        break;
                    case 1:
                        scope.fna(arev, result);
                        break;
                    case 2:
                        scope.fno(arev);
                        break;
                }
            }
        }
        else if (result == ParseError.rrt)
        {
            result = null;
        }
        // When the range set reports true from sck, the result is offered to it with TrySetRange.
        // If that is refused or there is no result, the value is written into the range set with
        // arey detached meanwhile.
        if (arey != null && arey.sck(scope))
        {
            if (result != null)
            {
                result = ApplyOwner(result, scope);
            }
            if (result == null || !result.TrySetRange(arey))
            {
                CellRangeSet rangeSet = arey;
                arey = null;
                rangeSet.scd(result, scope, true);
                arey = rangeSet;
            }
        }
        return result;
    }

    /// <summary>
    /// With a range set, the operand is written into it under a child scope and the range set's
    /// value is returned, so the operand's own ResolveEntry is not called on that path. Without
    /// one, conditionals and functions get a child scope before the operand resolves itself, and
    /// AdjustReference runs on the outcome.
    /// </summary>
    private Operand ApplyOwner(Operand operand, Scope scope)
    {
        if (arey != null)
        {
            // CreateScope runs before arey is cleared so that arey.sdk can prepare the child
            // scope.
            scope = CreateScope(scope);
            CellRangeSet rangeSet = arey;
            arey = null;
            rangeSet.scd(operand, scope, false);
            arey = rangeSet;
            return rangeSet.sca(scope);
        }
        if (operand == null)
        {
            return null;
        }
        NodeKind kind = operand.GetKind();
        if (kind == NodeKind.Conditional || kind == NodeKind.Function)
        {
            scope = CreateScope(scope);
        }
        operand = operand.ResolveEntry(scope);
        return AdjustReference(operand, scope);
    }

    /// <summary>
    /// Only rewrites a reference when the name has no rank, its source reports xvk() above 0, its
    /// first cell has 65534 in both ije and ijf, and the ijd sheet is a Worksheet. The new range
    /// gets sheet index xvk() - 1 through fne, so an xvk() of 3 targets index 2. Any other operand
    /// comes back unchanged.
    /// </summary>
    private Operand AdjustReference(Operand operand, Scope scope)
    {
        if (operand == null || operand.GetKind() != NodeKind.Reference || HasRank())
        {
            return operand;
        }
        spr2276 nameSource = (spr2276)arev;
        if (nameSource.xvk() <= 0)
        {
            return operand;
        }
        CellRange2 range = ((RangeReferenceToken)operand).Position();
        CellRef first = range.abdr();
        if (first == null || first.ije != 65534 || first.ijf != 65534)
        {
            return operand;
        }
        if (scope.fnc().rek().ahgl((int)first.ijd).alnx() != spr2775.Worksheet)
        {
            return operand;
        }
        // The rewrite goes into a new CellRange2 built from the original and is returned in a new
        // token.
        range = new CellRange2(range);
        int sheetIndex = nameSource.xvk() - 1;
        range.abdq(scope.fne(scope.fnf(), sheetIndex, sheetIndex));
        return new RangeReferenceToken(range);
    }

    /// <summary>
    /// Builds a child scope after letting an attached range set prepare it through sdk. fmt and fmu
    /// are set to 2, fmq to this name's source and fmm to Formula.
    /// </summary>
    private Scope CreateScope(Scope scope)
    {
        Scope result = new Scope(scope);
        if (arey != null)
        {
            arey.sdk(result);
        }
        result.fmt = 2;
        result.fmu = 2;
        result.fmq = arev;
        result.fmm = CellType.Formula;
        return result;
    }

    /// <summary>
    /// Unlike ResolveEntry, this does not store a freshly parsed result in the scope cache.
    /// </summary>
    private Operand GetParsedFormula(Scope scope)
    {
        Operand operand = scope.fna(arev);
        if (operand != null)
        {
            return operand;
        }
        return new spr3711(scope).rsd(GetFormulaBytes(), 0, -1, false);
    }

    /// <summary>
    /// An empty resolution compiles to an spr1063 holding a null operand rather than failing.
    /// </summary>
    public override Node2 Compile(Scope scope, Options options)
    {
        scope = CreateScope(scope);
        Operand operand = AdjustReference(ResolveEntry(scope), scope);
        if (operand == null)
        {
            return new spr1063((Operand)null);
        }
        return operand.Compile(scope, options);
    }

    /// <summary>
    /// Shifting acts on the resolved definition, not on the name, and gives null when the name
    /// resolves to nothing.
    /// </summary>
    public override Operand Shift(int rowOffset, int columnOffset, Scope scope)
    {
        Operand operand = ResolveEntry(scope);
        if (operand == null)
        {
            return null;
        }
        return operand.Shift(rowOffset, columnOffset, scope);
    }

    /// <summary>
    /// A name without rank is parsed in full with spr3711 under a child scope. A name with rank is
    /// read as one token: its id sits at offset 2 when scope.fnd() is true and at 4 otherwise, and
    /// its operands follow it.
    /// </summary>
    private Operand ParseReference(Scope scope, bool isArray)
    {
        byte[] data = GetFormulaBytes();
        if (data == null)
        {
            return ParseError.rro;
        }
        if (!HasRank())
        {
            return new spr3711(CreateScope(scope)).rsd(data, 0, -1, isArray);
        }
        int offset = scope.fnd() ? 2 : 4;
        byte tokenId = data[offset];
        switch (tokenId)
        {
            case 28:
                // Token 28 yields a value from arfo built from the next byte.
                return ExpressionFactory.arfo(data[offset + 1]);
            case 58:
            case 90:
            case 122:
            {
                // The sheet comes from kke(arew - 1).ijd, and the 16-bit values at offset+1 and
                // offset+3 go to fne. The value at offset+7 keeps only its low 14 bits. Byte
                // offset+8, the second byte of that value, supplies two flags that are true when
                // bits 0x80 and 0x40 are clear.
                CellRange2 cellRange = new CellRange2();
                cellRange.abdq(scope.fne((int)scope.fnc().rev().kke(arew - 1).ijd, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                cellRange.abdt(BitConverter.ToUInt16(data, offset + 5));
                cellRange.abdv(BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
                byte flags = data[offset + 8];
                cellRange.abdt((flags & 0x80) == 0);
                cellRange.abdx((flags & 0x40) == 0);
                cellRange.abdt();
                return new RangeReferenceToken(cellRange);
            }
            case 59:
            case 91:
            case 123:
            {
                // Laid out like the single-cell case but with four 16-bit values from offset+5 to
                // offset+11. With offset 2 these are bytes 7 to 14, and the flag bytes at
                // offset+10 and offset+12, here bytes 12 and 14, are the second bytes of the two
                // masked values.
                CellRange2 areaRange = new CellRange2();
                areaRange.abdq(scope.fne((int)scope.fnc().rev().kke(arew - 1).ijd, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                areaRange.abdt(BitConverter.ToUInt16(data, offset + 5));
                areaRange.abdq(BitConverter.ToUInt16(data, offset + 7));
                areaRange.abdv(BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
                areaRange.abdx(BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
                byte flags = data[offset + 10];
                areaRange.abdt((flags & 0x80) == 0);
                areaRange.abdx((flags & 0x40) == 0);
                flags = data[offset + 12];
                areaRange.abdv((flags & 0x80) == 0);
                areaRange.abds((flags & 0x40) == 0);
                return new RangeReferenceToken(areaRange);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These token ids produce a reference error carrying the kke entry for the 16-bit
                // index at offset+1. Any unlisted id gives ParseError.rro.
                return new ParseError(ErrorCode.Reference, scope.fnc().rev().kke(BitConverter.ToUInt16(data, offset + 1)));
            default:
                return ParseError.rro;
        }
    }

    private byte[] GetFormulaBytes()
    {
        // A positive arew is only set by the spr1365 constructor, so this branch casts arev to
        // spr1365; every other value reads it as spr2276.
        if (arew > 0)
        {
            return ((spr1365)arev).auvy();
        }
        return ((spr2276)arev).xun();
    }

    private int GetArrayMode(Scope scope, Options options)
    {
        // A definition that parses to null counts as mode 0.
        Operand operand = GetParsedFormula(scope);
        if (operand == null)
        {
            return 0;
        }
        return GetArrayMode(scope, operand, options);
    }

    private int GetArrayMode(Scope scope, Operand operand, Options options)
    {
        // Modes are ordered 0, 1, 2 and combined with Math.Max, so the highest mode across a
        // subtree wins and 2 ends the walk early. Passing Options.Array down turns array
        // constants, and references that pass the four checks below, into 0.
        switch (operand.GetKind())
        {
            case NodeKind.Conditional:
            {
                Source source = (Source)operand;
                // Both branches from rri and rrk are checked, so modes 1 and 0 give 1.
                Operand branch = source.rri();
                int branchMode = 0;
                if (branch != null)
                {
                    branchMode = Math.Max(GetArrayMode(scope, branch, options), branchMode);
                    if (branchMode == 2)
                    {
                        return branchMode;
                    }
                }
                branch = source.rrk();
                if (branch != null)
                {
                    branchMode = Math.Max(GetArrayMode(scope, branch, options), branchMode);
                }
                return branchMode;
            }
            case NodeKind.ArrayConstant:
            {
                if (options == Options.Array)
                {
                    return 0;
                }
                Operand[][] rows = ((spr4788)operand).ajpo();
                // A constant with more than one row, or more than one entry in its first row,
                // gives 1; a 1 by 1 constant gives 0.
                if (rows.Length > 1 || rows[0].Length > 1)
                {
                    return 1;
                }
                return 0;
            }
            case NodeKind.Function:
            {
                int mode = 0;
                spr5211 function = (spr5211)operand;
                spr66 functionCode = function.amcq().fmh();
                // These function codes start the mode at 1 before their arguments are examined.
                if (functionCode == spr66.DIV0 || functionCode == spr66.NUM || functionCode == spr66.NA || functionCode == spr66.Intercept)
                {
                    mode = 1;
                }
                spr5791 parameters = function.amcq().fmi();
                Operand[] arguments = function.amct();
                if (arguments == null)
                {
                    return mode;
                }
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] == null)
                    {
                        continue;
                    }
                    // Each argument inherits Options.Array from the caller; otherwise it uses the
                    // option the parameter list gives for position i.
                    Options argumentOptions = options == Options.Array ? options : parameters.__n6b86b273ff34fce19d6b804e(i);
                    mode = Math.Max(GetArrayMode(scope, arguments[i], argumentOptions), mode);
                    if (mode == 2)
                    {
                        return mode;
                    }
                }
                return mode;
            }
            case NodeKind.Name:
                // A nested name is classified by its own parsed definition.
                return ((ArrayTypeSpec)operand).GetArrayMode(scope, options);
            case NodeKind.Reference:
            {
                CellRange2 range = ((RangeReferenceToken)operand).Position();
                // If any of the four range checks fails, the mode is 2 whatever the options.
                // Otherwise a range where abec() or abdq() exceeds 1 gives 1, unless Options.Array
                // is in force.
                if (!range.abdu() || !range.abdw() || !range.abdz() || !range.abdx())
                {
                    return 2;
                }
                if (options == Options.Array)
                {
                    return 0;
                }
                if (range.abec() > 1 || range.abdq() > 1)
                {
                    return 1;
                }
                return 0;
            }
            default:
                return 0;
        }
    }

    public override void AppendTo(StringBuilder builder, Scope scope)
    {
        // A source without rank is written as its xuy() text, with a sheet prefix ending in '!'
        // when xvk() is above 0.
        if (arew <= 0)
        {
            spr2276 nameSource = (spr2276)arev;
            if (nameSource.xvk() > 0)
            {
                int sheetIndex = nameSource.xvk() - 1;
                if (scope == null)
                {
                    builder.Append(nameSource.xux().req(sheetIndex).jtu());
                    builder.Append('!');
                }
                else if (arew < 0 || scope.fmv != sheetIndex)
                {
                    // With a scope, the sheet prefix is written when the name was built with a
                    // sheet index or the scope's fmv differs from that sheet. A name built without
                    // one is written bare on its own sheet.
                    builder.Append(scope.fnn(scope.fnc().req(sheetIndex).jtu()));
                    builder.Append('!');
                }
            }
            builder.Append(nameSource.xuy());
            return;
        }
        // The rest handles a source with rank. Its prefix depends on the sheet type from
        // auvt().alnx(), and other types get no prefix.
        spr1365 nameRecord = (spr1365)arev;
        spr2775 sheetType = nameRecord.auvt().alnx();
        if (sheetType == spr2775.Undefined)
        {
            // Without a scope, an Undefined sheet still gets the '!' with nothing before it.
            if (scope != null)
            {
                CellRef sheetRef = scope.fnc().rev().kke(arew - 1);
                spr4812.iim(scope, (int)sheetRef.ijd, sheetRef.ije, sheetRef.ijf, builder);
            }
            builder.Append('!');
        }
        else if (sheetType == spr2775.SheetRange)
        {
            // With fnm() true, the sheet range is written in square brackets from kkg(arew - 1).
            // Otherwise the first and last sheet names are joined by the separator string.
            if (scope != null && scope.fnm())
            {
                builder.Append('[');
                builder.Append(scope.fnn(scope.fnc().rev().kkg(arew - 1)));
                builder.Append(']');
            }
            else
            {
                string firstSheet;
                string lastSheet;
                nameRecord.auvt().alnz(out firstSheet, out lastSheet);
                builder.Append(firstSheet);
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                builder.Append(lastSheet);
            }
            builder.Append('!');
        }
        // The name is wrapped in single quotes when spr4812.iim reports it for this scope.
        if (scope != null && spr4812.iim(nameRecord.auwa(), scope))
        {
            builder.Append('\'').Append(nameRecord.auwa()).Append('\'');
            return;
        }
        builder.Append(nameRecord.auwa());
    }

    /// <summary>
    /// Two names match only when the other operand is also a name and both hold the same source,
    /// compared with ==.
    /// </summary>
    public override bool IsSameAs(Operand other)
    {
        if (other.GetKind() != NodeKind.Name)
        {
            return false;
        }
        ArrayTypeSpec spec = (ArrayTypeSpec)other;
        return arev == spec.arev;
    }
}
