/*
 * Represents a formula token that stands for either a defined name (ajo) or an entry of an
 * external record (ValueRecord), and turns it into the token it refers to. Reduce is the central
 * path: it looks the source up in the context's cache, parses the stored formula bytes on a miss,
 * and uses Classify to decide what goes into the cache. An optional CellImage operand (upz) is
 * applied to whatever the reference resolves to. Each place that hands upz work clears the field
 * first and restores it afterwards, so this token's own methods see no operand while that call
 * runs. Book (upy) can supply a stored result in place of computing one, and receives each newly
 * computed result.
 */
using System;
using System.Text;

internal partial class ReferenceToken : mq
{
    /// <summary>
    /// Stores a negative index so the sign of upx tells the two kinds apart: index 0 gives -1 and
    /// index 3 gives -4, while an index below 0 leaves upx at 0.
    /// </summary>
    public ReferenceToken(ajo source, int index) { upw = source; if (index > -1) upx = -index - 1; }

    /// <summary>
    /// Shifts the index up by one so that even index 0 gives a positive upx (1), which
    /// IsExternalReference and FormulaData rely on.
    /// </summary>
    public ReferenceToken(ValueRecord source, int index) { upx = index + 1; upw = source; }

    public bool IsExternalReference { get { return upx > 0; } }

    public override bnr Kind { get { return bnr.ᜈ; } }

    public override object Value { get { return upw; } }

    /// <summary>
    /// External references stop here with hu.ᜀ; names use the cached definition when there is one,
    /// or a freshly parsed one that is not stored.
    /// </summary>
    public override hu Evaluate(cv context)
    {
        if (IsExternalReference) return hu.ᜀ;
        mp definition = GetDefinition(context);
        if (definition == null) return hu.ᜀ;
        return definition.ᜀ(context);
    }

    /// <summary>
    /// Gives 57 for any token built with an index at or above zero, through either constructor, and
    /// 35 otherwise.
    /// </summary>
    public override byte ValueClass { get { if (upx != 0) return 57; return 35; } }

    public override sprỷ Book { get { return upy; } set { upy = value; } }

    public override CellImage Operand { get { return upz; } }

    public override bool TrySetOperand(CellImage operand) { upz = operand; return true; }

    /// <summary>
    /// Returns Book's stored result when Book accepts the context. Otherwise it resolves through
    /// the operand, or through Reduce and ResolveOperand, and then hands the result back to Book.
    /// </summary>
    mp mp.ᜃ(cv context)
    {
        mp result;
        if (upy != null && upy.ᜀ(context)) return upy.ᜀ();
        if (upz != null)
        {
            if (upz.ᜀ(context))
            {
                CellImage operand = upz;
                upz = null;
                operand.ᜀ(ResolveOperand(Reduce(context), context), context, true);
                upz = operand;
            }
            result = upz.ᜁ(context);
        }
        else
        {
            result = ResolveOperand(Reduce(context), context);
            // Skips the further call when resolution gives this same token back.
            if (result != null && result != this) result = result.ᜃ(context);
        }
        if (upy != null) upy.ᜀ(context, result);
        return result;
    }

    /// <summary>
    /// A cached abd.ᜇ marks a cached null, so it is turned back into null. A formula that fails to
    /// parse is cached as abd.jxx. When context.ᜁ(upw) is false, Classify picks the step. At 0 the
    /// fully resolved token is cached, or abd.ᜇ if it is null. At 1 only the expanded token is
    /// cached. At 2 context.ᜄ(upw) is called instead.
    /// </summary>
    public override mp Reduce(cv context)
    {
        mp result;
        if (upz != null && !upz.ᜅ(context)) return upz.ᜁ(context);
        result = context.ᜀ(upw);
        if (result != null)
        {
            if (object.ReferenceEquals(result, abd.ᜇ)) result = null;
        }
        else
        {
            result = Parse(context, true);
            if (result == null)
            {
                result = abd.jxx;
                context.ᜀ(upw, result);
            }
            else if (!context.ᜁ(upw))
            {
                result = Expand(result, context);
                switch (Classify(context, result, hu.ᜀ))
                {
                    case 0:
                        result = Expand(ResolveOperand(result, context), context);
                        if (result != null) context.ᜀ(upw, result);
                        else context.ᜀ(upw, (mp)abd.ᜇ);
                        break;
                    case 1:
                        context.ᜀ(upw, result);
                        break;
                    case 2:
                        context.ᜄ(upw);
                        break;
                }
            }
        }
        // When the operand accepts the context, the result is offered to it through TrySetOperand;
        // if there is no result or it refuses, the operand is told about the result directly.
        if (upz != null && upz.ᜅ(context))
        {
            if (result != null) result = ResolveOperand(result, context);
            if (result == null || !result.TrySetOperand(upz))
            {
                CellImage operand = upz;
                upz = null;
                operand.ᜀ(result, context, true);
                upz = operand;
            }
        }
        return result;
    }

    /// <summary>
    /// With an operand present the operand does the resolving in a child context; otherwise a null
    /// reference stays null. Kinds ᜅ and ᜇ are reduced in a child context and other kinds in the
    /// given one, and either way the result goes through Expand.
    /// </summary>
    private mp ResolveOperand(mp reference, cv context)
    {
        if (upz != null)
        {
            context = CreateContext(context);
            CellImage operand = upz;
            upz = null;
            operand.ᜀ(reference, context, false);
            upz = operand;
            return operand.ᜁ(context);
        }
        if (reference == null)
        {
            return null;
        }
        switch (reference.Kind)
        {
            case bnr.ᜅ:
            case bnr.ᜇ:
                context = CreateContext(context);
                break;
        }
        reference = reference.Reduce(context);
        return Expand(reference, context);
    }

    /// <summary>
    /// Applies only to a local name with a sheet scope (mjo() above 0) whose definition is an area.
    /// When the area's cell has both coordinates 0xfffe and a cell type of ᜅ, a copy of the area is
    /// pointed at sheet mjo()-1, so mjo() of 3 gives sheet 2. The original area is left unchanged.
    /// </summary>
    private mp Expand(mp reference, cv context)
    {
        if (reference != null && reference.Kind == bnr.ᜉ && !IsExternalReference && ((ajo)upw).mjo() > 0)
        {
            sprⲭ area = ((sprὒ)reference).GetOwner();
            hv cell = area.ᜍ();
            if (cell != null && cell.ᜁ == 0xfffe && cell.ᜂ == 0xfffe && context.ᜅ().ᜆ().ᜀ((int)cell.ggs).ᜉ() == CellType.ᜅ)
            {
                area = new sprⲭ(area);
                int sheet = ((ajo)upw).mjo() - 1;
                area.ᜀ(context.ᜂ(context.ᜑ(), sheet, sheet));
                reference = new sprὒ(area);
            }
        }
        return reference;
    }

    /// <summary>
    /// Copies the context and then marks the copy with this token's source and fixed settings; the
    /// operand, if any, gets to adjust the copy before these are set.
    /// </summary>
    private cv CreateContext(cv context)
    {
        cv result = new cv(context);
        if (upz != null) upz.ᜆ(result);
        result.feq = 2;
        result.fer = 2;
        result.fen = upw;
        result.fej = sprⅇ.ᜁ;
        return result;
    }

    /// <summary>
    /// Unlike Reduce, a cache miss here is parsed without a child context and is not stored.
    /// </summary>
    private mp GetDefinition(cv context)
    {
        mp cached = context.ᜀ(upw);
        if (cached != null) return cached;
        return new abe(context).ᜀ(FormulaData, 0, -1, false);
    }

    /// <summary>
    /// A null reference gives an empty bet in place of throwing.
    /// </summary>
    public override sprᾫ EvaluateArray(cv context, hu access)
    {
        context = CreateContext(context);
        mp reference = Expand(Reduce(context), context);
        if (reference != null) return reference.EvaluateArray(context, access);
        return new bet((mp)null);
    }

    public override mp Slice(int row, int column, cv context)
    {
        mp reference = Reduce(context);
        if (reference == null) return null;
        return reference.Slice(row, column, context);
    }

    /// <summary>
    /// A name's bytes are parsed as a whole formula. An external entry's token byte sits at offset
    /// 2 or 4, depending on context.ᜋ(), and the fields after it are read relative to that offset.
    /// With offset 4, for example, the token byte is data[4] and the first UInt16 comes from bytes
    /// 5 and 6. Unknown token bytes and missing data both give abd.jxx.
    /// </summary>
    private mp Parse(cv context, bool flag)
    {
        byte[] data = FormulaData;
        if (data == null) return abd.jxx;
        if (!IsExternalReference) return new abe(CreateContext(context)).ᜀ(FormulaData, 0, -1, flag);
        int offset = context.ᜋ() ? 2 : 4;
        byte tokenId = data[offset];
        switch (tokenId)
        {
            case 0x3A:
            case 0x5A:
            case 0x7A:
                sprⲭ cellArea = new sprⲭ();
                // The first UInt16 indexes the entry table together with upx - 1, and the next two
                // are passed to context.ᜂ with the resulting value.
                cellArea.ᜀ(context.ᜂ((int)context.ᜅ().ᜋ().ᜀ(upx - 1).ggs, (int)System.BitConverter.ToUInt16(data, offset + 1), (int)System.BitConverter.ToUInt16(data, offset + 3)));
                cellArea.ᜂ((int)System.BitConverter.ToUInt16(data, offset + 5));
                // The 0x3FFF mask keeps the low 14 bits. On a little-endian machine the byte read
                // next is the high byte of that same word, so its two top bits become the flags; a
                // cleared bit yields true.
                cellArea.ᜃ(System.BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
                byte cellFlags = data[offset + 8];
                cellArea.ᜂ((cellFlags & 0x80) == 0);
                cellArea.ᜁ((cellFlags & 0x40) == 0);
                cellArea.ᜂ();
                return new sprὒ(cellArea);
            case 0x3B:
            case 0x5B:
            case 0x7B:
                sprⲭ rangeArea = new sprⲭ();
                rangeArea.ᜀ(context.ᜂ((int)context.ᜅ().ᜋ().ᜀ(upx - 1).ggs, (int)System.BitConverter.ToUInt16(data, offset + 1), (int)System.BitConverter.ToUInt16(data, offset + 3)));
                rangeArea.ᜂ((int)System.BitConverter.ToUInt16(data, offset + 5));
                rangeArea.ᜀ((int)System.BitConverter.ToUInt16(data, offset + 7));
                // The two column words are masked the same way, and their high bytes (offset+10
                // and offset+12) supply the flag pairs.
                rangeArea.ᜃ(System.BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
                rangeArea.ᜁ(System.BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
                byte rangeFlags = data[offset + 10];
                rangeArea.ᜂ((rangeFlags & 0x80) == 0);
                rangeArea.ᜁ((rangeFlags & 0x40) == 0);
                rangeFlags = data[offset + 12];
                rangeArea.ᜃ((rangeFlags & 0x80) == 0);
                rangeArea.ᜄ((rangeFlags & 0x40) == 0);
                return new sprὒ(rangeArea);
            case 0x3C:
            case 0x3D:
            case 0x5C:
            case 0x5D:
            case 0x7C:
            case 0x7D:
                return new abd(TextValue.ᜆ, context.ᜅ().ᜋ().ᜀ((int)System.BitConverter.ToUInt16(data, offset + 1)));
            case 0x1C:
                return sprᢸ.ᜀ((int)data[offset + 1]);
        }
        return abd.jxx;
    }

    private byte[] FormulaData
    {
        get
        {
            // A positive upx means the source is a ValueRecord; zero or negative means a name, so
            // a cast mismatch would throw here.
            if (upx > 0) return ((ValueRecord)upw).ᜂ();
            return ((ajo)upw).ᜆ();
        }
    }

    private int ClassifyDefinition(cv context, hu access)
    {
        mp definition = GetDefinition(context);
        if (definition == null) return 0;
        return Classify(context, definition, access);
    }

    /// <summary>
    /// Returns the largest level found in the token tree, from 0 to 2, and stops walking as soon as
    /// 2 is reached. For example, a 1x1 array gives 0 and a 1x3 array gives 1, unless access is
    /// hu.ᜂ, which forces 0 for arrays and areas.
    /// </summary>
    private int Classify(cv context, mp token, hu access)
    {
        switch (token.Kind)
        {
            case bnr.ᜅ:
            {
                aba operation = (aba)token;
                mp operand = operation.ᜊ();
                int level = 0;
                if (operand != null)
                {
                    level = System.Math.Max(Classify(context, operand, access), level);
                    if (level == 2) return level;
                }
                operand = operation.ᜋ();
                if (operand != null) level = System.Math.Max(Classify(context, operand, access), level);
                return level;
            }
            case bnr.ᜆ:
            {
                if (access == hu.ᜂ) return 0;
                mp[][] rows = ((sprᨱ)token).ᜃ();
                if (rows.Length > 1) return 1;
                if (rows[0].Length <= 1) return 0;
                return 1;
            }
            case bnr.ᜇ:
            {
                int level = 0;
                bev function = (bev)token;
                afp functionId = function.ᜈ().ᜀ();
                switch (functionId)
                {
                    case afp.Trend:
                    case afp.Growth:
                        level = 1;
                        break;
                    case afp.Logest:
                        break;
                    default:
                        // Trend, Growth, Rand and ᣈ start at level 1; Logest and any other
                        // function start at 0, and the arguments can still raise the level.
                        if (functionId == afp.Rand || functionId == afp.ᣈ) level = 1;
                        break;
                }
                mv argumentClasses = function.ᜈ().ᜂ();
                mp[] arguments = function.ᜃ();
                if (arguments == null || arguments.Length <= 0) return level;
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] == null) continue;
                    // Each argument is classified with its own access class from the function's
                    // table, except that hu.ᜂ passes straight through.
                    hu argumentAccess = access == hu.ᜂ ? access : argumentClasses.ᜁ(i);
                    level = System.Math.Max(Classify(context, arguments[i], argumentAccess), level);
                    if (level == 2) return level;
                }
                return level;
            }
            case bnr.ᜈ:
                return ((ReferenceToken)token).ClassifyDefinition(context, access);
            case bnr.ᜉ:
            {
                sprⲭ area = ((sprὒ)token).GetOwner();
                // Any of the four area checks failing gives 2, which also stops the search in the
                // callers.
                if (!area.ᜏ() || !area.ᜌ() || !area.ᜈ() || !area.ᜁ()) return 2;
                if (access == hu.ᜂ) return 0;
                if (area.ᜊ() > 1) return 1;
                if (area.ᜀ() <= 1) return 0;
                return 1;
            }
            default:
                return 0;
        }
    }

    /// <summary>
    /// For an external entry, the text has a prefix built from the cell (type ᜀ), or a bracketed
    /// index or path and file (type ᜃ), before the quoted or plain record name.
    /// </summary>
    public override void AppendFormula(StringBuilder builder, cv context)
    {
        if (upx > 0)
        {
            ValueRecord record = (ValueRecord)upw;
            CellType type = record.ᜈ().ᜉ();
            if (type == CellType.ᜀ)
            {
                if (context != null)
                {
                    hv cell = context.ᜅ().ᜋ().ᜀ(upx - 1);
                    ht.ᜀ(context, (int)cell.ggs, (int)cell.ᜁ, (int)cell.ᜂ, builder);
                }
                builder.Append('!');
            }
            else if (type == CellType.ᜃ)
            {
                if (context != null && context.ᜈ())
                {
                    builder.Append('[');
                    builder.Append(context.ᜁ(context.ᜅ().ᜋ().ᜃ(upx - 1)));
                    builder.Append(']');
                }
                else
                {
                    string path, file;
                    record.ᜈ().ᜁ(out path, out file);
                    builder.Append(path);
                    builder.Append("");
                    builder.Append(file);
                }
                builder.Append('!');
            }
            if (context != null && ht.ᜀ(record.ᜋ(), context))
            {
                builder.Append('\'').Append(record.ᜋ()).Append('\'');
                return;
            }
            builder.Append(record.ᜋ());
            return;
        }
        ajo name = (ajo)upw;
        // A sheet-scoped name gets a sheet prefix when there is no context, when the token was
        // built with an index, or when the context's sheet differs. For example, mjo() of 2 and
        // fes of 1 give no prefix for an unindexed token.
        if (name.mjo() > 0)
        {
            int sheet = name.mjo() - 1;
            if (context == null)
            {
                builder.Append(name.mjl().ᜊ(sheet).ᜮ());
                builder.Append('!');
            }
            else if (upx < 0 || context.fes != sheet)
            {
                builder.Append(context.ᜁ(context.ᜅ().ᜊ(sheet).ᜮ()));
                builder.Append('!');
            }
        }
        builder.Append(name.ᜌ());
    }

    public override bool IsSameAs(mp other)
    {
        // Compares only the source object by reference, so two tokens on the same source count as
        // the same whatever index they were built with.
        if (other.Kind != bnr.ᜈ) return false;
        ReferenceToken reference = (ReferenceToken)other;
        return upw == reference.upw;
    }
}
