/*
 * Represents a rectangular cell reference inside a formula expression and handles evaluating,
 * compiling and printing it. Evaluation first resolves the optional sheet address. It then uses
 * the area's row and column bounds to pick one cell from the calling cell's row or column, and
 * reads or recalculates that cell. Compile turns the reference into an operand and caches it in
 * the context, keyed by area and address, building one operand per sheet when the address spans
 * several. AppendTo writes the reference as text, in A1 style or in R/C style with bracketed
 * offsets, depending on context.gvq.
 */
using System;
using System.Linq;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeReferenceToken : ExpressionNode {
  /// <summary>
  /// Bounds used throughout: acsi and acso are compared against rows, acsl and acsq against
  /// columns, and acsh supplies the optional sheet address.
  /// </summary>
  private CellArea2 area;
  /// <summary>
  /// Cell whose formula holds this token, set through SetExpression; when null, Evaluate uses the
  /// context's gvt and gvu as the current row and column.
  /// </summary>
  private CellRecord3 ownerCell;

  public RangeReferenceToken(CellArea2 area) {
    this.area = area;
  }

  public CellArea2 Position {
    get { return area; }
  }

  /// <summary>
  /// Returns the area's address, except that an address whose jur and jus are both 65534 and whose
  /// juq entry reports ItemKind.AddIn becomes null, so callers fall back to the current sheet.
  /// </summary>
  private CellAddress GetAddress(FormulaContext context) {
    CellAddress address = area.acsh();
    if (address != null && address.jur == 65534 && address.jus == 65534 && context.gwe().sru().aiuv((int)address.juq).andb() == ItemKind.AddIn) {
      address = null;
    }
    return address;
  }

  /// <summary>
  /// Returns false for a null address; otherwise true only when juq differs from context.gwh().
  /// </summary>
  internal bool IsOtherSheet(FormulaContext context) {
    CellAddress address = GetAddress(context);
    return address != null && address.juq != context.gwh();
  }

  /// <summary>
  /// A single-cell area ignores row and column. A one-row area keeps the given column if it lies
  /// inside the area's columns, and a one-column area does the same with the row. For example, row
  /// 2 with columns 3 to 5 and column 4 reads (2,4), while column 7 yields ErrorConstant.tez.
  /// </summary>
  private Cell EvaluateInArea(FormulaContext context, CellAddress address, int row, int column, bool evaluate) {
    if (this.area.acsi() == this.area.acso()) {
      if (this.area.acsl() == this.area.acsq()) {
        row = this.area.acsi();
        column = this.area.acsl();
      } else {
        if (this.area.acsl() > column || this.area.acsq() < column)
          return ErrorConstant.tez;
        row = this.area.acsi();
      }
    } else {
      if (this.area.acsi() > row || this.area.acso() < row)
        return ErrorConstant.tez;
      if (this.area.acsl() == this.area.acsq())
        column = this.area.acsl();
      else if (this.area.acsl() > column || this.area.acsq() < column)
        return ErrorConstant.tez;
    }
    return this.GetCellValue(context, address, row, column, evaluate);
  }

  /// <summary>
  /// A null address reads from context.gvr, and a juq differing from gwh() goes through
  /// RangeFactory.juf. Otherwise jur indexes a sheet of gwe(), giving ErrorConstant.tey when jur is
  /// past the sheet count. With evaluate set, the cell may first be recalculated through
  /// EvaluateCell.
  /// </summary>
  private Cell GetCellValue(FormulaContext context, CellAddress address, int row, int column, bool evaluate) {
    CellRecord3 record;
    if (address == null) {
      record = context.gvr.lfo().afol(row, column);
    } else {
      if (address.juq != context.gwh())
        return FormulaEvaluator2.asvc(RangeFactory.juf(context.gwe(), (int)address.juq, (int)address.jur, row, column), context);
      if (address.jur >= context.gwe().Count)
        return ErrorConstant.tey;
      record = context.gwe().srt((int)address.jur).lfo().afol(row, column);
    }
    if (evaluate)
      return this.EvaluateCell(record, context);
    return FormulaEvaluator2.asvc(record, context);
  }

  /// <summary>
  /// Offsets are added to the area's top-left corner, so (0,0) reads the first cell; no check
  /// against the area's bounds is made and the cell is not recalculated.
  /// </summary>
  public override Cell EvaluateOffset(int rowOffset, int columnOffset, FormulaContext context) {
    return this.GetCellValue(context, this.GetAddress(context), rowOffset + this.area.acsi(), columnOffset + this.area.acsl(), false);
  }

  /// <summary>
  /// Only an address whose juq equals gwh() can be out of range, and only when jur is at or above
  /// the workbook's sheet count.
  /// </summary>
  internal bool IsOutOfRange(CellAddress address, FormulaContext context) {
    if (address != null && address.juq == context.gwh())
      return address.jur >= context.gwe().Count;
    return false;
  }

  public override ValueKind2 ReturnClass {
    get { return ValueKind2.Reference; }
  }

  public override object Value {
    get { return this.area; }
  }

  public override BindingOptions TokenIndex(FormulaContext context) {
    return BindingOptions.None;
  }

  public override byte SheetIndex {
    get { return byte.MaxValue; }
  }

  public override CellRecord3 Expression {
    get { return this.ownerCell; }
  }

  public override bool SetExpression(CellRecord3 cell) {
    this.ownerCell = cell;
    return true;
  }

  public override Cell Evaluate(FormulaContext context) {
    CellAddress address = this.GetAddress(context);
    // An address whose jur and jus differ yields ErrorConstant.tey instead of a cell.
    if (address != null && address.jur != address.jus)
      return ErrorConstant.tey;
    if (this.ownerCell == null)
      return this.EvaluateInArea(context, address, context.gvt, (int)context.gvu, true);
    // If the owner's tpk(context) check fails, the owner's current value from tph is returned
    // without evaluating the area.
    if (!this.ownerCell.tpk(context))
      return this.ownerCell.tph(context);
    // With no address but an owner on a sheet other than context.gvr, the owner's sheet index is
    // turned into an address through gwc, so the lookup happens on the owner's sheet.
    if (address == null && (object)this.ownerCell.Sheet.afor() != (object)context.gvr) {
      int sheetIndex = this.ownerCell.Sheet.afor().lhw();
      address = context.gwc(sheetIndex, sheetIndex);
    }
    Cell result = this.EvaluateInArea(context, address, this.ownerCell.RowIndex, this.ownerCell.ColumnIndex, true);
    CellRecord3 owner = this.ownerCell;
    // ownerCell is cleared during tpk so that any re-entry into Evaluate takes the ownerCell ==
    // null branch; it is restored afterwards.
    this.ownerCell = null;
    owner.tpk(result, context, true);
    this.ownerCell = owner;
    return result;
  }

  /// <summary>
  /// Returns null for a missing cell. The cell is recalculated through asvd only when tpw(),
  /// context.gwa and tpk(context) all hold, and its value is then read with tph.
  /// </summary>
  private Cell EvaluateCell(CellRecord3 record, FormulaContext context) {
    if (record == null)
      return null;
    if (record.tpw() && context.gwa && record.tpk(context))
      FormulaEvaluator2.asvd(record, context);
    return record.tph(context);
  }

  /// <summary>
  /// Returns the token itself unless the address points past the workbook's sheets.
  /// </summary>
  public override Cell Intersect(FormulaContext context) {
    if (this.IsOutOfRange(this.GetAddress(context), context))
      return ErrorConstant.tey;
    return this;
  }

  public override Expression Compile(FormulaContext context, BindingOptions options) {
    CellAddress address = this.GetAddress(context);
    // An out-of-range sheet address compiles to an EmptyRange holding ErrorConstant.tey, checked
    // before any other case.
    if (this.IsOutOfRange(address, context))
      return new EmptyRange((Cell)ErrorConstant.tey);
    // BindingOptions.None gives a plain ReferenceOperand. If GetAddress dropped or replaced the
    // address, a copy of the area receives the resolved address and the stored area is left
    // unchanged.
    if (options == BindingOptions.None) {
      CellArea2 position = this.area;
      if ((object)address != (object)this.area.acsh()) {
        position = new CellArea2(this.area);
        position.acsg(address);
      }
      return new ReferenceOperand(position);
    }
    // When acsr() holds, only the top-left cell is read and wrapped in an EmptyRange of kind
    // Reference, using the same three ways of reaching a sheet as GetCellValue.
    if (this.area.acsr()) {
      Cell value;
      if (address == null || (object)address == (object)context.gvy)
        value = FormulaEvaluator2.asvc(context.gvr.lfo().afol(this.area.acsi(), this.area.acsl()), context);
      else if (address.juq != context.gwh())
        value = FormulaEvaluator2.asvc(RangeFactory.juf(context.gwe(), (int)address.juq, (int)address.jur, this.area.acsi(), this.area.acsl()), context);
      else
        value = FormulaEvaluator2.asvc(context.gwe().srt((int)address.jur).lfo().afol(this.area.acsi(), this.area.acsl()), context);
      return new EmptyRange(value, ValueKind2.Reference);
    }
    // A null address is mapped to context.gvy, so the current sheet has a single cache key.
    if (address == null)
      address = context.gvy;
    Expression operand = context.gwc(this.area, address);
    if (operand != null)
      return operand;
    if ((object)address == (object)context.gvy) {
      operand = this.CreateOperand(context, context.gvr.lfo());
      context.gwc(this.area, address, operand);
      return operand;
    }
    // For a juq differing from gwh(), a NameOperand is returned and null is stored in the cache,
    // so each later Compile finds nothing cached and builds a new one.
    if (address.juq != context.gwh()) {
      operand = new NameOperand(context, this.area);
      context.gwc(this.area, address, (Expression)null);
      return operand;
    }
    Workbook2 workbook = context.gwe();
    if (address.jur == address.jus) {
      operand = this.CreateOperand(context, workbook.srt((int)address.jur).lfo());
    } else {
      // One operand per sheet from jur to jus inclusive, so jur 2 and jus 4 give three operands,
      // combined into an ArrayOperand.
      Expression[] operands = new Expression[address.jus - address.jur + 1];
      for (int index = 0; index < operands.Length; ++index)
        operands[index] = this.CreateOperand(context, workbook.srt(address.jur + index).lfo());
      operand = new ArrayOperand(operands, this.area.acss(), this.area.acsg());
    }
    context.gwc(this.area, address, operand);
    return operand;
  }

  /// <summary>
  /// A single-row area (acss() == 1) reads that row's ChannelGroup from afpa, and a missing row
  /// gives an empty ArrayConstant of kind Reference. Larger areas become a RangeOperand over all
  /// four bounds.
  /// </summary>
  private Expression CreateOperand(FormulaContext context, Worksheet2 sheet) {
    if (this.area.acss() == 1) {
      ChannelGroup group = sheet.afpa(this.area.acsi());
      if (group == null)
        return new ArrayConstant((Cell[])null, false, 0, this.area.acsg(), 0, 1, ValueKind2.Reference);
      return new CellRangeOperand(context, group, this.area.acsl(), this.area.acsq());
    }
    return new RangeOperand(context, sheet, this.area.acsi(), this.area.acsl(), this.area.acso(), this.area.acsq());
  }

  /// <summary>
  /// Without a context, the sheet prefix is written by AppendRange and the area is written in A1
  /// style.
  /// </summary>
  public override void AppendTo(StringBuilder builder, FormulaContext context) {
    // key is passed to RecordTableEnumerator.b, and the returned text is placed between the two
    // halves of an R/C reference.
    int key = 16;
    if (this.area.acsh() != null) {
      if (context == null)
        FormulaWriter.AppendRange(this.area.acsh(), builder);
      else
        FormulaWriter.AppendRecordReference(context, this.area.acsh(), builder);
      builder.Append('!');
    }
    if (context != null) {
      // Whole-row form applies when the area starts at column 0, ends at gwm() and has equal
      // column flags; only row bounds are written, so rows 0 to 4 in A1 style give 1:5.
      if (this.area.acsl() == 0 && this.area.acsm() == this.area.acsn() && this.area.acsq() == context.gwm()) {
        if (context.gvq) {
          if (this.area.acsk())
            builder.Append('$');
          builder.Append(this.area.acsi() + 1);
          builder.Append(':');
          if (this.area.acsp())
            builder.Append('$');
          builder.Append(this.area.acso() + 1);
        } else {
          // In R/C style a row flagged by acsk is written as an absolute 1-based number, otherwise
          // as an offset from gvt in brackets, so acsi 5 with gvt 2 gives R[3].
          builder.Append('R');
          if (this.area.acsk()) {
            builder.Append(this.area.acsi() + 1);
          } else {
            builder.Append('[');
            builder.Append(this.area.acsi() - context.gvt);
            builder.Append(']');
          }
          builder.Append(RecordTableEnumerator.b("", key));
          if (this.area.acsp()) {
            builder.Append(this.area.acso() + 1);
          } else {
            builder.Append('[');
            builder.Append(this.area.acso() - context.gvt);
            builder.Append(']');
          }
        }
        return;
      }
      // Whole-column form mirrors the row case: it starts at row 0, ends at gwl() and has equal
      // row flags, and only columns are written, converted by DateConverter.atxz in A1 style.
      if (this.area.acsi() == 0 && this.area.acsk() == this.area.acsp() && this.area.acso() == context.gwl()) {
        if (context.gvq) {
          if (this.area.acsm())
            builder.Append('$');
          builder.Append(DateConverter.atxz(this.area.acsl()));
          builder.Append(':');
          if (this.area.acsn())
            builder.Append('$');
          builder.Append(DateConverter.atxz(this.area.acsq()));
        } else {
          builder.Append('C');
          if (this.area.acsm()) {
            builder.Append(this.area.acsl() + 1);
          } else {
            builder.Append('[');
            // Relative columns are offsets from gvu, matching how rows use gvt.
            builder.Append(this.area.acsl() - context.gvu);
            builder.Append(']');
          }
          builder.Append(RecordTableEnumerator.b("", key));
          if (this.area.acsn()) {
            builder.Append(this.area.acsq() + 1);
          } else {
            builder.Append('[');
            builder.Append(this.area.acsq() - context.gvu);
            builder.Append(']');
          }
        }
        return;
      }
      if (!context.gvq) {
        builder.Append('R');
        if (this.area.acsk()) {
          builder.Append(this.area.acsi() + 1);
        } else {
          builder.Append('[');
          builder.Append(this.area.acsi() - context.gvt);
          builder.Append(']');
        }
        builder.Append('C');
        if (this.area.acsm()) {
          builder.Append(this.area.acsl() + 1);
        } else {
          builder.Append('[');
          builder.Append(this.area.acsl() - context.gvu);
          builder.Append(']');
        }
        // A single cell stops after the first half unless acst() holds, which forces the full
        // two-corner form.
        if (!this.area.acst() && this.area.acsi() == this.area.acso() && this.area.acsl() == this.area.acsq())
          return;
        builder.Append(RecordTableEnumerator.b("", key));
        if (this.area.acsp()) {
          builder.Append(this.area.acso() + 1);
        } else {
          builder.Append('[');
          builder.Append(this.area.acso() - context.gvt);
          builder.Append(']');
        }
        builder.Append('C');
        if (this.area.acsn()) {
          builder.Append(this.area.acsq() + 1);
        } else {
          builder.Append('[');
          builder.Append(this.area.acsq() - context.gvu);
          builder.Append(']');
        }
        return;
      }
    }
    // A1 output is used without a context or when gvq is set. A '$' precedes each part whose flag
    // is set, and rows are written 1-based, so acsi 0 prints as row 1.
    if (this.area.acsm())
      builder.Append('$');
    builder.Append(DateConverter.atxz(this.area.acsl()));
    if (this.area.acsk())
      builder.Append('$');
    builder.Append(this.area.acsi() + 1);
    if (!this.area.acst() && this.area.acsi() == this.area.acso() && this.area.acsl() == this.area.acsq())
      return;
    builder.Append(':');
    if (this.area.acsn())
      builder.Append('$');
    builder.Append(DateConverter.atxz(this.area.acsq()));
    if (this.area.acsp())
      builder.Append('$');
    builder.Append(this.area.acso() + 1);
  }
}
