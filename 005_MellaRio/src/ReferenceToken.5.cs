/*
 * Represents a formula token whose definition comes either from a Workbook (bytes from xwm()) or
 * from a NamedRange (bytes from auyi()). Seek is the central path: it looks the source up in the
 * context's cache, otherwise parses the bytes with ParseDefinition, classifies the result with
 * ComputeDimension and caches it. Unwrap and NormalizeReference then post-process what Seek finds.
 * Evaluate, Compile, ShiftTo and Resolve all build on Seek. Around each sdy call the optional
 * CellTarget is set to null and then restored, so any reentrant Seek or Unwrap on this token takes
 * the plain path.
 */
using System;
using System.Text;


internal class ReferenceToken : Expression
{
  /// <summary>
  /// Holds a Workbook when built by the first constructor and a NamedRange when built by the
  /// second; the casts in GetData, NormalizeReference and AppendAddress rely on this pairing with
  /// the sign of index.
  /// </summary>
  private object source;
  /// <summary>
  /// Positive values are nameIndex + 1, so klz(index - 1) recovers the name index. Negative values
  /// are -sheetIndex - 1, so sheet 0 gives -1 and sheet 3 gives -4. Zero means no sheet index was
  /// given.
  /// </summary>
  private int index;
  private ChildToken content;
  private CellTarget target;

  public ReferenceToken(Workbook workbook, int sheetIndex)
  {
    this.source = workbook;
    // A sheet index of -1 or less leaves index at 0, which Code and AppendAddress treat
    // differently from a negative index.
    if (sheetIndex <= -1)
      return;
    this.index = -sheetIndex - 1;
  }

  public ReferenceToken(NamedRange namedRange, int nameIndex)
  {
    this.index = nameIndex + 1;
    this.source = namedRange;
  }

  public bool HasTableIndex()
  {
    // True for tokens built from a NamedRange with a name index of zero or more.
    return this.index > 0;
  }

  public override TokenKind Kind()
  {
    return TokenKind.Name;
  }

  public override object Source()
  {
    return this.source;
  }

  public override CellValue Evaluate(ParseContext context)
  {
    // Tokens built from a NamedRange are not evaluated here and yield CellValue.Value.
    if (this.HasTableIndex())
      return CellValue.Value;
    ExpressionNode node = this.GetExpression(context);
    if (node == null)
      return CellValue.Value;
    return node.Evaluate(context);
  }

  public override byte Code()
  {
    // Any nonzero index, whether from a name or a sheet, gives 57; only index 0 gives 35.
    if (this.index != 0)
      return (byte) 57;
    return (byte) 35;
  }

  public override ChildToken Content()
  {
    return this.content;
  }

  public override void SetContent(ChildToken value)
  {
    this.content = value;
  }

  public override CellTarget Filter()
  {
    return this.target;
  }

  public override bool SetTarget(CellTarget value)
  {
    this.target = value;
    return true;
  }

  public virtual ExpressionNode Resolve(ParseContext context)
  {
    // content acts as a memo: when pec(context) reports a stored result, that result is returned
    // without seeking again.
    if (this.content != null && this.content.pec(context))
      return this.content.pec();
    ExpressionNode node;
    if (this.target != null)
    {
      if (this.target.sdy(context))
      {
        // Target is cleared before the arguments are evaluated, so the Seek and Unwrap calls
        // inside skip the target branch instead of recursing into it.
        CellTarget saved = this.target;
        this.target = null;
        saved.sdy(this.Unwrap(this.Seek(context), context), context, true);
        this.target = saved;
      }
      node = this.target.sdv(context);
    }
    else
    {
      node = this.Unwrap(this.Seek(context), context);
      // A node that is this token itself is not resolved again, which would recurse without end.
      if (node != null && (object) node != (object) this)
        node = node.Resolve(context);
    }
    // The result is stored even when it is null.
    if (this.content != null)
      this.content.pec(context, node);
    return node;
  }

  public override ExpressionNode Seek(ParseContext context)
  {
    // When a target exists but sef is false, the target alone supplies the node and the cache is
    // not consulted.
    if (this.target != null && !this.target.sef(context))
      return this.target.sdv(context);
    ExpressionNode node = context.foo(this.source);
    if (node != null)
    {
      // rtp is cached as a marker for "resolved to nothing", so a known miss is not reparsed; it
      // is turned back into null here.
      if ((object) node == (object) ErrorValue.rtp)
        node = null;
    }
    else
    {
      node = this.ParseDefinition(context, true);
      if (node == null)
      {
        // A failed parse is cached as rtk, so later calls get the error without parsing again.
        node = ErrorValue.rtk;
        context.foo(this.source, node);
      }
      else if (!context.fpc(this.source))
      {
        node = this.NormalizeReference(node, context);
        // A result of 0 unwraps the node once more and caches it, or caches rtp if that gives
        // null. A result of 1 caches the normalized node as is. A result of 2 caches nothing and
        // calls fpd instead.
        switch (this.ComputeDimension(context, node, CellValue.Value))
        {
          case 0:
            node = this.NormalizeReference(this.Unwrap(node, context), context);
            if (node != null)
              context.foo(this.source, node);
            else
              context.foo(this.source, (ExpressionNode) ErrorValue.rtp);
            break;
          case 1:
            context.foo(this.source, node);
            break;
          case 2:
            context.fpd(this.source);
            break;
        }
      }
    }
    if (this.target == null || !this.target.sef(context))
      return node;
    if (node != null)
      node = this.Unwrap(node, context);
    // A node that accepts the target keeps it. Otherwise the target gets the node through sdy
    // while the field is null.
    if (node != null && node.SetTarget(this.target))
      return node;
    CellTarget saved = this.target;
    this.target = null;
    saved.sdy(node, context, true);
    this.target = saved;
    return node;
  }

  private ExpressionNode Unwrap(ExpressionNode node, ParseContext context)
  {
    if (this.target != null)
    {
      // The derived context is created while target is still set, so sfg sees the new context
      // before target is cleared.
      context = this.CreateContext(context);
      CellTarget saved = this.target;
      this.target = null;
      saved.sdy(node, context, false);
      this.target = saved;
      return saved.sdv(context);
    }
    if (node == null)
    {
      return null;
    }
    switch (node.Kind())
    {
      // Only functions and operations are sought in a derived context; other kinds use the
      // caller's context.
      case TokenKind.Function:
      case TokenKind.Operation:
        context = this.CreateContext(context);
        break;
    }
    node = node.Seek(context);
    return this.NormalizeReference(node, context);
  }

  private ExpressionNode NormalizeReference(ExpressionNode node, ParseContext context)
  {
    // Only Reference nodes from a Workbook-sourced token are adjusted; everything else passes
    // through.
    if (node == null || node.Kind() != TokenKind.Reference || this.HasTableIndex())
      return node;
    Workbook workbook = (Workbook) this.source;
    if (workbook.xxj() <= 0)
      return node;
    CellInfo2 info = ((CellRangeFormulaEntry) node).Owner();
    CellPosition position = info.abfq();
    // Only a position whose ikx and iky both equal 65534 is retargeted.
    if (position == null || position.ikx != 65534 || position.iky != 65534)
      return node;
    if (context.foq().rgj().ahir((int) position.ikw).alqd() != FunctionKind.Self)
      return node;
    info = new CellInfo2(info);
    // Example: xxj() = 3 gives last = 2, so the copied info gets fot(fou(), 2, 2). The copy leaves
    // the cached entry's info unchanged.
    int last = workbook.xxj() - 1;
    info.abfp(context.fot(context.fou(), last, last));
    return new CellRangeFormulaEntry(info);
  }

  private ParseContext CreateContext(ParseContext context)
  {
    ParseContext result = new ParseContext(context);
    if (this.target != null)
      this.target.sfg(result);
    // The derived context carries this token's source in foe and uses A1 style.
    result.foh = 2;
    result.foi = 2;
    result.foe = this.source;
    result.foa = ReferenceStyle.A1;
    return result;
  }

  private ExpressionNode GetExpression(ParseContext context)
  {
    ExpressionNode node = context.foo(this.source);
    if (node != null)
      return node;
    // Unlike Seek, this parses with the caller's context and does not store the result.
    return new ResolveProcessor(context).rtz(this.GetData(), 0, -1, false);
  }

  public override CellCollection2 Compile(ParseContext context, CellValue valueType)
  {
    context = this.CreateContext(context);
    // Compile seeks in a derived context and normalizes the result; ShiftTo below uses the
    // caller's context and does not normalize.
    ExpressionNode node = this.NormalizeReference(this.Seek(context), context);
    if (node == null)
      return new EmptyResult((ExpressionNode) null);
    return node.Compile(context, valueType);
  }

  public override ExpressionNode ShiftTo(int row, int column, ParseContext context)
  {
    ExpressionNode node = this.Seek(context);
    if (node == null)
      return null;
    return node.ShiftTo(row, column, context);
  }

  private ExpressionNode ParseDefinition(ParseContext context, bool flag)
  {
    byte[] data = this.GetData();
    if (data == null)
      return ErrorValue.rtk;
    // Workbook definitions are parsed whole by ResolveProcessor; flag reaches only this call.
    if (!this.HasTableIndex())
      return new ResolveProcessor(this.CreateContext(context)).rtz(this.GetData(), 0, -1, flag);
    // The code byte sits at offset 2 when fos() is true and at offset 4 otherwise; the fields that
    // follow are read relative to it.
    int offset = context.fos() ? 2 : 4;
    byte code = data[offset];
    switch (code)
    {
      case 28:
        // The constant is built from the single byte after the code.
        return ConstantFactory.arhw(data[offset + 1]);
      case 58:
      case 90:
      case 122:
      {
        CellInfo2 cell = new CellInfo2();
        // The sheet comes from ikw of the position for name index - 1, and the two coordinates are
        // the 16-bit values at offset + 1 and offset + 3.
        cell.abfp(context.fot((int) context.foq().rgq().klz(this.index - 1).ikw, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
        cell.abfs(BitConverter.ToUInt16(data, offset + 5));
        // The mask keeps the low 14 bits. On a little-endian machine, bits 7 and 6 of the byte at
        // offset + 8 are the two bits it drops, and they are read as flags.
        cell.abfu(BitConverter.ToUInt16(data, offset + 7) & 16383);
        byte flags = data[offset + 8];
        cell.abfs((flags & 128) == 0);
        cell.abfw((flags & 64) == 0);
        cell.abfs();
        return new CellRangeFormulaEntry(cell);
      }
      case 59:
      case 91:
      case 123:
      {
        CellInfo2 area = new CellInfo2();
        area.abfp(context.fot((int) context.foq().rgq().klz(this.index - 1).ikw, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
        area.abfs(BitConverter.ToUInt16(data, offset + 5));
        area.abfp(BitConverter.ToUInt16(data, offset + 7));
        // The area reads two masked 16-bit values, at offset + 9 and offset + 11. Their high
        // bytes, at offset + 10 and offset + 12, supply the flag bits.
        area.abfu(BitConverter.ToUInt16(data, offset + 9) & 16383);
        area.abfw(BitConverter.ToUInt16(data, offset + 11) & 16383);
        byte flags = data[offset + 10];
        area.abfs((flags & 128) == 0);
        area.abfw((flags & 64) == 0);
        flags = data[offset + 12];
        area.abfu((flags & 128) == 0);
        area.abfr((flags & 64) == 0);
        return new CellRangeFormulaEntry(area);
      }
      case 60:
      case 61:
      case 92:
      case 93:
      case 124:
      case 125:
        // These codes give a Reference error carrying the klz entry for the 16-bit value at offset
        // + 1.
        return new ErrorValue(ErrorKind.Reference, context.foq().rgq().klz(BitConverter.ToUInt16(data, offset + 1)));
      default:
        // Any other code, including an unlisted one, gives rtk.
        return ErrorValue.rtk;
    }
  }

  private byte[] GetData()
  {
    // The sign of index selects which source type to read from.
    if (this.index > 0)
      return ((NamedRange) this.source).auyi();
    return ((Workbook) this.source).xwm();
  }

  /// <summary>
  /// Used when a Name node is nested inside another definition; it yields 0 when no expression is
  /// found.
  /// </summary>
  private int GetDimension(ParseContext context, CellValue valueType)
  {
    ExpressionNode node = this.GetExpression(context);
    if (node == null)
      return 0;
    return this.ComputeDimension(context, node, valueType);
  }

  /// <summary>
  /// Returns 0, 1 or 2, and children are combined by Math.Max. It stops as soon as 2 appears, since
  /// nothing can raise the result further. Example: rtd giving 1 and rtg giving 0 returns 1.
  /// </summary>
  private int ComputeDimension(ParseContext context, ExpressionNode node, CellValue valueType)
  {
    switch (node.Kind())
    {
      case TokenKind.Function:
      {
        FunctionToken function = (FunctionToken) node;
        ExpressionNode operand = function.rtd();
        int result = 0;
        if (operand != null)
        {
          result = Math.Max(this.ComputeDimension(context, operand, valueType), result);
          if (result == 2)
            return result;
        }
        operand = function.rtg();
        if (operand != null)
          result = Math.Max(this.ComputeDimension(context, operand, valueType), result);
        return result;
      }
      case TokenKind.Array:
      {
        if (valueType == CellValue.Array)
          return 0;
        ExpressionNode[][] rows = ((ArrayToken) node).ajru();
        // Example: a 1×3 or 2×1 array gives 1, and a 1×1 array gives 0.
        if (rows.Length > 1 || rows[0].Length > 1)
          return 1;
        return 0;
      }
      case TokenKind.Operation:
      {
        int result = 0;
        ArrayContext operation = (ArrayContext) node;
        switch (operation.amew().fnv())
        {
          // These operators give at least 1, whatever their operands.
          case OperatorCode.Trend:
          case OperatorCode.Growth:
          case OperatorCode.Rand:
          case OperatorCode.RandArray:
            result = 1;
            break;
        }
        ArgumentTable arguments = operation.amew().fnw();
        ExpressionNode[] operands = operation.amez();
        if (operands == null)
          return result;
        for (int i = 0; i < operands.Length; i++)
        {
          if (operands[i] == null)
            continue;
          // Each operand is checked against the argument type for its position i, unless the whole
          // request is for Array.
          CellValue argumentType = valueType == CellValue.Array ? valueType : arguments.__n6b86b273ff34fce19d6b804e(i);
          result = Math.Max(this.ComputeDimension(context, operands[i], argumentType), result);
          if (result == 2)
            return result;
        }
        return result;
      }
      case TokenKind.Name:
        return ((ReferenceToken) node).GetDimension(context, valueType);
      case TokenKind.Reference:
      {
        CellInfo2 info = ((CellRangeFormulaEntry) node).Owner();
        // If any of the four checks fails, the result is 2 before valueType is even considered.
        if (!info.abft() || !info.abfv() || !info.abfy() || !info.abfw())
          return 2;
        if (valueType == CellValue.Array)
          return 0;
        // Example: abgb() = 3 gives 1, while 1 and 1 give 0.
        if (info.abgb() > 1 || info.abfp() > 1)
          return 1;
        return 0;
      }
      default:
        return 0;
    }
  }

  public override void AppendAddress(StringBuilder builder, ParseContext context)
  {
    // Names of Local or External kind get a prefix ending in '!'; other kinds get none.
    if (this.index > 0)
    {
      NamedRange namedRange = (NamedRange) this.source;
      FunctionKind kind = namedRange.auyd().alqd();
      if (kind == FunctionKind.Local)
      {
        if (context != null)
        {
          CellPosition position = context.foq().rgq().klz(this.index - 1);
          NodeFormatter.ikf(context, (int) position.ikw, (int) position.ikx, (int) position.iky, builder);
        }
        builder.Append('!');
      }
      else if (kind == FunctionKind.External)
      {
        // With a context whose fpb() is true, the prefix is fpc(kmb(index - 1)) in brackets;
        // otherwise it is the book and sheet from alqf joined by a separator string.
        if (context != null && context.fpb())
        {
          builder.Append('[');
          builder.Append(context.fpc(context.foq().rgq().kmb(this.index - 1)));
          builder.Append(']');
        }
        else
        {
          string bookName;
          string sheetName;
          namedRange.auyd().alqf(out bookName, out sheetName);
          builder.Append(bookName);
          builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
          builder.Append(sheetName);
        }
        builder.Append('!');
      }
      // The name is quoted only when a context exists and ikf(name, context) returns true.
      if (context != null && NodeFormatter.ikf(namedRange.auyk(), context))
      {
        builder.Append('\'').Append(namedRange.auyk()).Append('\'');
        return;
      }
      builder.Append(namedRange.auyk());
      return;
    }
    Workbook workbook = (Workbook) this.source;
    if (workbook.xxj() > 0)
    {
      int last = workbook.xxj() - 1;
      // Without a context, the last sheet's name is always prefixed.
      if (context == null)
      {
        builder.Append(workbook.xww().rgi(last).jvp());
        builder.Append('!');
      }
      else if (this.index < 0 || context.foj != last)
      {
        builder.Append(context.fpc(context.foq().rgi(last).jvp()));
        builder.Append('!');
      }
    }
    builder.Append(workbook.xwx());
  }

  public override bool Matches(ExpressionNode other)
  {
    if (other.Kind() != TokenKind.Name)
      return false;
    ReferenceToken reference = (ReferenceToken) other;
    // Two name tokens match only when they hold the same source object; == on object compares
    // references.
    return this.source == reference.source;
  }
}
