/*
 * Turns a defined-name reference inside a parsed formula into the expression that name stands for.
 * The field aqxf holds either an spr1901 or an spr568, and the sign of aqxg records which; a
 * positive aqxg also carries the constructor's index plus one. BuildValue parses the name's
 * formula bytes via ParseDefinition, sizes the result with MeasureDimension and stores the outcome
 * in a per-context table through context.fiq keyed by aqxf. ResolveDefinition and RebindToSheet
 * then evaluate and retarget that expression. When an aqxi token is attached, BuildValue,
 * ResolveDefinition and __n4e07408562bedb8b60ce05c1 route through it, clearing aqxi during the
 * nested call so the nested work takes the direct, token-free path.
 */
using System;
using System.Text;

internal partial class ReferenceToken : BaseValue
{
    /// <summary>
    /// Stores index as -index - 1, so index 0 gives -1 and index 3 gives -4, and IsIndexed stays
    /// false for any negative aqxg. An index of -1 or lower leaves aqxg untouched here.
    /// </summary>
    public ReferenceToken(spr1901 name, int index)
    {
        aqxf = name;
        if (index > -1) {
            aqxg = -index - 1;
        }
    }
    
    /// <summary>
    /// Stores index + 1, so index 0 gives 1 and index 4 gives 5. Later reads use aqxg - 1 to get
    /// the index back, and GetFormulaData relies on a positive aqxg to cast aqxf to spr568.
    /// </summary>
    public ReferenceToken(spr568 externalName, int index)
    {
        aqxg = index + 1;
        aqxf = externalName;
    }
    
    /// <summary>
    /// The second constructor makes this true for any non-negative index; the first constructor
    /// never does.
    /// </summary>
    public bool IsIndexed() => aqxg > 0;
    
    public override ValueKind __n4e07408562bedb8b60ce05c1() => ValueKind.Name;
    
    public override object __nef2d127de37b942baad06145() => aqxf;
    
    /// <summary>
    /// Indexed tokens return CellValue.Reference without looking at their definition. Others
    /// evaluate the cached or freshly parsed definition, falling back to CellValue.Reference when
    /// none exists.
    /// </summary>
    public override CellValue Evaluate(EvalContext context)
    {
        if (IsIndexed())
        {
            return CellValue.Reference;
        }
        
        Expression definition = GetDefinition(context);
        if (definition != null)
        {
            return definition.__n5feceb66ffc86f38d952786c(context);
        }
        
        return CellValue.Reference;
    }
    
    /// <summary>
    /// Returns 35 only when aqxg is zero, and 57 for every other value, positive or negative.
    /// </summary>
    public override byte GetRefKind() => aqxg == 0 ? (byte)35 : (byte)57;
    
    public override spr1965 GetChild() => aqxh;
    
    public override void __n5feceb66ffc86f38d952786c(spr1965 child)
    {
        aqxh = child;
    }
    
    public override RefToken GetCachedNode() => aqxi;
    
    public override bool __n5feceb66ffc86f38d952786c(RefToken token)
    {
        aqxi = token;
        return true;
    }
    
    /// <summary>
    /// Resolves the name fully, recursing into the resolved expression until it is null or this
    /// same token. A child aqxh that answers oxh(context) with true short-circuits the work, and
    /// the final result is handed back to aqxh through oxh(context, result).
    /// </summary>
    public virtual Expression __n4e07408562bedb8b60ce05c1(EvalContext context)
    {
        Expression result;
        RefToken token;
        
        if (aqxh != null && aqxh.oxh(context))
        {
            return aqxh.oxh();
        }
        
        if (aqxi != null)
        {
            if (aqxi.rwm(context))
            {
                // aqxi is set to null before the arguments below are computed, so BuildValue and
                // ResolveDefinition skip their token branches and build the value directly; aqxi
                // is restored afterwards so later calls see the token again.
                token = aqxi;
                aqxi = null;
                token.rwm(ResolveDefinition(BuildValue(context), context), context, true);
                aqxi = token;
            }
            
            result = aqxi.rwj(context);
        }
        else
        {
            result = ResolveDefinition(BuildValue(context), context);
            // The ReferenceEquals check stops a name that resolves to this same token from
            // recursing without end.
            if (result != null && !ReferenceEquals(result, this))
            {
                result = result.__n4e07408562bedb8b60ce05c1(context);
            }
        }
        
        if (aqxh != null)
        {
            aqxh.oxh(context, result);
        }
        
        return result;
    }
    
    /// <summary>
    /// Returns the name's definition, caching it in the context. Lookup order: an aqxi token that
    /// reports rwt false, then the context table, then a fresh parse.
    /// </summary>
    public override Expression BuildValue(EvalContext context)
    {
        Expression value;
        RefToken token;
        
        if (aqxi != null && !aqxi.rwt(context))
        {
            return aqxi.rwj(context);
        }
        
        value = context.fiq(aqxf);
        if (value != null)
        {
            // ErrorValues.rmb is the marker stored below when resolution produced null, so a cache
            // hit on it reports null instead of the marker.
            if (ReferenceEquals(value, ErrorValues.rmb))
            {
                value = null;
            }
        }
        else
        {
            value = ParseDefinition(context, true);
            // A null parse is cached as ErrorValues.rlw, so later calls in this context take the
            // cache-hit branch instead of parsing again.
            if (value == null)
            {
                value = ErrorValues.rlw;
                context.fiq(aqxf, value);
            }
            else if (!context.fjd(aqxf))
            {
                // Runs only when context.fjd(aqxf) is false; when it is true, the parsed value is
                // returned without being measured or cached.
                value = RebindToSheet(value, context);
                // MeasureDimension yields 0, 1 or 2. A 0 caches the resolved, rebound expression
                // (or rmb if that is null), a 1 caches the unresolved definition, and a 2 caches
                // nothing and calls context.fje instead.
                switch (MeasureDimension(context, value, CellValue.Reference))
                {
                    case 0:
                    {
                        value = RebindToSheet(ResolveDefinition(value, context), context);
                        if (value != null)
                        {
                            context.fiq(aqxf, value);
                        }
                        else
                        {
                            context.fiq(aqxf, (Expression)ErrorValues.rmb);
                        }
                        
                        break;
                    }
                    
                    case 1:
                    {
                        context.fiq(aqxf, value);
                        break;
                    }
                    
                    case 2:
                    {
                        context.fje(aqxf);
                        break;
                    }
                }
            }
        }
        
        // A token that reports rwt true is refreshed with the resolved value unless the value
        // accepts the token through __n5feceb66ffc86f38d952786c(aqxi); aqxi is cleared for that
        // call, as in the other token paths.
        if (aqxi != null && aqxi.rwt(context))
        {
            if (value != null)
            {
                value = ResolveDefinition(value, context);
            }
            
            if (value == null || !value.__n5feceb66ffc86f38d952786c(aqxi))
            {
                token = aqxi;
                aqxi = null;
                token.rwm(value, context, true);
                aqxi = token;
            }
        }
        
        return value;
    }
    
    /// <summary>
    /// With an aqxi token, the token performs the resolution inside a name context, called with
    /// false as its last argument, and its rwj result is returned. Without one, operations and
    /// functions are evaluated in a name context, other kinds in the caller's context, and the
    /// result is passed through RebindToSheet.
    /// </summary>
    private Expression ResolveDefinition(Expression expression, EvalContext context)
    {
        RefToken token;
        
        if (aqxi != null)
        {
            context = CreateNameContext(context);
            token = aqxi;
            aqxi = null;
            token.rwm(expression, context, false);
            aqxi = token;
            return token.rwj(context);
        }
        if (expression == null)
        {
            return null;
        }
        
        switch (expression.__n4523540f1504cd17100c4835())
        {
            case ValueKind.Operation:
            case ValueKind.Function:
            {
                context = CreateNameContext(context);
                break;
            }
        }
        
        expression = expression.__nd4735e3a265e16eee03f5971(context);
        return RebindToSheet(expression, context);
    }
    
    /// <summary>
    /// Retargets only an Area expression from a non-indexed name whose xpa() is positive. Even
    /// then, the start cell must have iep and ieq both equal to 65534 and an ieo entry of kind
    /// CellKind.SelfReference; every other expression is returned as given.
    /// </summary>
    private Expression RebindToSheet(Expression expression, EvalContext context)
    {
        CellRange range;
        CellReference start;
        int sheetIndex;
        
        if (expression == null
            || expression.__n4523540f1504cd17100c4835() != ValueKind.Area
            || IsIndexed()
            || ((spr1901)aqxf).xpa() <= 0)
        {
            return expression;
        }
        
        range = ((AreaReference)expression).Range();
        start = range.aawx();
        if (start == null
            || start.iep != 65534
            || start.ieq != 65534
            || context.fis().qyl().agzt((int)start.ieo).alha() != CellKind.SelfReference)
        {
            return expression;
        }
        
        // Builds a new CellRange from range and changes that one instead of calling aaww on the
        // input's range. The sheet comes from xpa() - 1, so an xpa() of 3 gives fiu(context.fiv(),
        // 2, 2).
        range = new CellRange(range);
        sheetIndex = ((spr1901)aqxf).xpa() - 1;
        range.aaww(context.fiu(context.fiv(), sheetIndex, sheetIndex));
        return new AreaReference(range);
    }
    
    /// <summary>
    /// Derives a child EvalContext for evaluating the name's own formula. The token, if any,
    /// configures it through rxt; then fij and fik are set to 2, fig to aqxf and fic to
    /// spr2556.Name.
    /// </summary>
    private EvalContext CreateNameContext(EvalContext context)
    {
        var nameContext = new EvalContext(context);
        
        if (aqxi != null)
        {
            aqxi.rxt(nameContext);
        }
        
        nameContext.fij = 2;
        nameContext.fik = 2;
        nameContext.fig = aqxf;
        nameContext.fic = spr2556.Name;
        return nameContext;
    }
    
    /// <summary>
    /// Unlike BuildValue, a cache miss here parses in the caller's context with false as the last
    /// argument and does not store the result.
    /// </summary>
    private Expression GetDefinition(EvalContext context)
    {
        Expression cached = context.fiq(aqxf);
        if (cached != null)
        {
            return cached;
        }
        
        return new spr3134(context).rml(GetFormulaData(), 0, -1, false);
    }
    
    /// <summary>
    /// Evaluates in a name context, so BuildValue reads and writes the cache through that derived
    /// context. A null definition becomes an ErrorValue built with a null expression.
    /// </summary>
    public override FormulaResult __n5feceb66ffc86f38d952786c(EvalContext context, CellValue valueClass)
    {
        context = CreateNameContext(context);
        Expression value = RebindToSheet(BuildValue(context), context);
        return value != null
            ? value.__n5feceb66ffc86f38d952786c(context, valueClass)
            : new ErrorValue((Expression)null);
    }
    
    /// <summary>
    /// Applies the row and column offsets to the definition from BuildValue, returning null when
    /// there is none.
    /// </summary>
    public override Expression __n5feceb66ffc86f38d952786c(int rowOffset, int columnOffset, EvalContext context)
    {
        Expression value = BuildValue(context);
        return value != null
            ? value.__n5feceb66ffc86f38d952786c(rowOffset, columnOffset, context)
            : null;
    }
    
    /// <summary>
    /// Non-indexed names are parsed as a whole formula in a name context. Indexed names read a
    /// single token byte at offset 2 or 4, chosen by context.fit(), and build an array, a reference
    /// or an error from the bytes after it.
    /// </summary>
    private Expression ParseDefinition(EvalContext context, bool parseFlag)
    {
        byte[] data = GetFormulaData();
        int offset;
        byte tokenId;
        CellRange cell;
        byte cellFlags;
        CellRange area;
        byte areaFlags;
        
        if (data == null)
        {
            return ErrorValues.rlw;
        }
        
        if (!IsIndexed())
        {
            return new spr3134(CreateNameContext(context)).rml(
                GetFormulaData(),
                0,
                -1,
                parseFlag);
        }
        
        offset = context.fit() ? 2 : 4;
        tokenId = data[offset];
        
        switch (tokenId)
        {
            case 28:
                // Passes the byte after the token to ArrayUtils.aqxy.
                return ArrayUtils.aqxy((int)data[offset + 1]);
            
            case 58:
            case 90:
            case 122:
            {
                cell = new CellRange();
                // The sheet part uses kfn(aqxg - 1), so a token built with index 4 uses kfn(4),
                // together with the two 16-bit values at offset + 1 and offset + 3.
                cell.aaww(context.fiu(
                    (int)context.fis().qyz().kfn(aqxg - 1).ieo,
                    (int)BitConverter.ToUInt16(data, offset + 1),
                    (int)BitConverter.ToUInt16(data, offset + 3)));
                cell.aawz((int)BitConverter.ToUInt16(data, offset + 5));
                // 16383 keeps the low 14 bits of the 16-bit value at offset + 7. On a
                // little-endian machine, data[offset + 8] is that value's high byte, so its bits
                // 128 and 64, the two bits the mask dropped, are read as flags; each flag is true
                // when its bit is clear.
                cell.aaxb(BitConverter.ToUInt16(data, offset + 7) & 16383);
                cellFlags = data[offset + 8];
                cell.aawz((cellFlags & 128) == 0);
                cell.aaxd((cellFlags & 64) == 0);
                cell.aawz();
                return new AreaReference(cell);
            }
            
            case 59:
            case 91:
            case 123:
            {
                // Works like the single-cell case, but with two plain 16-bit values at offset + 5
                // and offset + 7 and two masked values at offset + 9 and offset + 11; with offset
                // 4, the bytes read run from 5 to 16.
                area = new CellRange();
                area.aaww(context.fiu(
                    (int)context.fis().qyz().kfn(aqxg - 1).ieo,
                    (int)BitConverter.ToUInt16(data, offset + 1),
                    (int)BitConverter.ToUInt16(data, offset + 3)));
                area.aawz((int)BitConverter.ToUInt16(data, offset + 5));
                area.aaww((int)BitConverter.ToUInt16(data, offset + 7));
                area.aaxb(BitConverter.ToUInt16(data, offset + 9) & 16383);
                area.aaxd(BitConverter.ToUInt16(data, offset + 11) & 16383);
                // On a little-endian machine, data[offset + 10] and data[offset + 12] are the high
                // bytes of the masked values at offset + 9 and offset + 11, supplying each value's
                // two flag bits.
                areaFlags = data[offset + 10];
                area.aawz((areaFlags & 128) == 0);
                area.aaxd((areaFlags & 64) == 0);
                areaFlags = data[offset + 12];
                area.aaxb((areaFlags & 128) == 0);
                area.aawy((areaFlags & 64) == 0);
                return new AreaReference(area);
            }
            
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // The error carries the kfn entry indexed by the 16-bit value at offset + 1, not
                // by aqxg - 1.
                return new ErrorValues(
                    spr5197.InvalidReference,
                    context.fis().qyz().kfn((int)BitConverter.ToUInt16(data, offset + 1)));
            
            // Any other token byte gives ErrorValues.rlw, the same result as missing data.
            default:
                return ErrorValues.rlw;
        }
    }
    
    /// <summary>
    /// A positive aqxg casts aqxf to spr568, as stored by the second constructor; zero or negative
    /// casts it to spr1901, as stored by the first.
    /// </summary>
    private byte[] GetFormulaData() => aqxg > 0
        ? ((spr568)aqxf).aunz()
        : ((spr1901)aqxf).xod();
    
    /// <summary>
    /// Measures a nested name's definition, taken from the cache or a fresh parse; a missing
    /// definition counts as 0.
    /// </summary>
    private int GetDimension(EvalContext context, CellValue valueClass)
    {
        Expression definition = GetDefinition(context);
        return definition != null
            ? MeasureDimension(context, definition, valueClass)
            : 0;
    }
    
    /// <summary>
    /// Scores an expression 0, 1 or 2 by taking the maximum over its parts, stopping as soon as any
    /// part scores 2. For example, take an operation whose left operand is an area passing all four
    /// range checks with aaxi() of 3. Under CellValue.Reference it scores 1, then takes the right
    /// operand's score if that is higher.
    /// </summary>
    private int MeasureDimension(EvalContext context, Expression expression, CellValue valueClass)
    {
        int result;
        
        switch (expression.__n4523540f1504cd17100c4835())
        {
            case ValueKind.Operation:
            {
                var operation = (ParsedTokenBase)expression;
                Expression operand = operation.rlq();
                result = 0;
                if (operand != null)
                {
                    result = Math.Max(MeasureDimension(context, operand, valueClass), result);
                    if (result == 2)
                    {
                        return result;
                    }
                }
                
                operand = operation.rls();
                if (operand != null)
                {
                    result = Math.Max(MeasureDimension(context, operand, valueClass), result);
                }
                
                return result;
            }
            
            case ValueKind.Array:
            {
                // Under CellValue.Array an array scores 0; otherwise it scores 1 when it has more
                // than one row or its first row has more than one element.
                if (valueClass == CellValue.Array)
                {
                    return 0;
                }
                
                Expression[][] rows = ((spr4057)expression).ajis();
                if (rows.Length > 1)
                {
                    return 1;
                }
                
                return rows[0].Length > 1 ? 1 : 0;
            }
            
            case ValueKind.Function:
            {
                var function = (ArgumentListExpression)expression;
                result = 0;
                // The four listed function ids start the score at 1, even when there are no
                // arguments.
                switch (function.Parent().fhx())
                {
                    case ErrorCode.Trend:
                    case ErrorCode.Growth:
                    case ErrorCode.Rand:
                    case ErrorCode.RandBetween:
                    {
                        result = 1;
                        break;
                    }
                }
                
                Operand operands = function.Parent().fhy();
                Expression[] arguments = function.Arguments();
                if (arguments == null)
                {
                    return result;
                }
                
                for (int index = 0; index < arguments.Length; index++)
                {
                    if (arguments[index] == null)
                    {
                        continue;
                    }
                    
                    // Each argument is measured with the class Operand gives for its position,
                    // except that an Array request is passed unchanged to every argument.
                    CellValue argumentClass = valueClass == CellValue.Array
                        ? valueClass
                        : operands.__n6b86b273ff34fce19d6b804e(index);
                    result = Math.Max(
                        MeasureDimension(context, arguments[index], argumentClass),
                        result);
                    if (result == 2)
                    {
                        return result;
                    }
                }
                
                return result;
            }
            
            case ValueKind.Name:
                return ((ReferenceToken)expression).GetDimension(context, valueClass);
            
            case ValueKind.Area:
            {
                CellRange range = ((AreaReference)expression).Range();
                // An area failing any of the four range checks scores 2 whatever the valueClass. A
                // passing area scores 1 only outside the Array class and only when aaxi() or
                // aaww() exceeds 1.
                if (!range.aaxa() || !range.aaxc() || !range.aaxf() || !range.aaxd())
                {
                    return 2;
                }
                
                if (valueClass == CellValue.Array)
                {
                    return 0;
                }
                
                if (range.aaxi() > 1 || range.aaww() > 1)
                {
                    return 1;
                }
                
                return 0;
            }
            
            default:
                return 0;
        }
    }
    
    /// <summary>
    /// Writes the name's formula text. Indexed tokens get a prefix chosen by the kind of
    /// externalName.aunu(), then the auob() name, single-quoted when NameFormatter.idx says so;
    /// other aunu() kinds get no prefix. Non-indexed tokens get a sheet prefix only when xpa() is
    /// positive.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvalContext context)
    {
        spr568 externalName;
        spr1901 localName;
        int sheetIndex;
        CellKind kind;
        CellReference reference;
        string path, book;
        
        if (aqxg > 0)
        {
            externalName = (spr568)aqxf;
            kind = externalName.aunu().alha();
            
            if (kind == CellKind.Local)
            {
                // Without a context, the Local prefix is just '!'.
                if (context != null)
                {
                    reference = context.fis().qyz().kfn(aqxg - 1);
                    NameFormatter.idx(context, (int)reference.ieo, (int)reference.iep, (int)reference.ieq, builder);
                }
                
                builder.Append('!');
            }
            else if (kind == CellKind.External)
            {
                // With a context whose fjc() is true, the prefix is the bracketed result of
                // context.fjd on the kfp entry; otherwise it is the path and book from alhc,
                // joined by the result of RecordTableEnumerator.b.
                if (context != null && context.fjc())
                {
                    builder.Append('[');
                    builder.Append(context.fjd(context.fis().qyz().kfp(aqxg - 1)));
                    builder.Append(']');
                }
                else
                {
                    externalName.aunu().alhc(out path, out book);
                    builder.Append(path);
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    builder.Append(book);
                }
                
                builder.Append('!');
            }
            
            // Quoting is only checked when a context exists, so a null context always writes the
            // name bare.
            if (context != null && NameFormatter.idx(externalName.auob(), context))
            {
                builder.Append('\'').Append(externalName.auob()).Append('\'');
                return;
            }
            
            builder.Append(externalName.auob());
            return;
        }
        
        localName = (spr1901)aqxf;
        if (localName.xpa() > 0)
        {
            sheetIndex = localName.xpa() - 1;
            // With no context, the sheet name is always written. With one, it is left out only
            // when aqxg is zero and context.fil equals the sheet index, so xpa() 2 with fil 1 and
            // aqxg 0 writes no prefix.
            if (context == null)
            {
                builder.Append(localName.xon().qyu(sheetIndex).jpe());
                builder.Append('!');
            }
            else if (aqxg < 0 || context.fil != sheetIndex)
            {
                builder.Append(context.fjd(context.fis().qyu(sheetIndex).jpe()));
                builder.Append('!');
            }
        }
        
        builder.Append(localName.xoo());
    }
    
    /// <summary>
    /// Two tokens are equal when their aqxf fields compare equal with ==; aqxg is ignored, and any
    /// expression of kind Name is cast to ReferenceToken.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(Expression other)
    {
        if (other.__n4523540f1504cd17100c4835() != ValueKind.Name)
        {
            return false;
        }
        
        var reference = (ReferenceToken)other;
        return aqxf == reference.aqxf;
    }
}
