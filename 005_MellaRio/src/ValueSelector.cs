/*
 * Picks one format branch for a value by testing an ordered list of matchers, each paired by index
 * with a branch, and uses a separate fallback branch when none matches. Format reads ints and
 * doubles as numbers and turns DateTimes into serial numbers, then sends each through its own
 * selection path. Booleans, strings and other types go through the type-aware selection. When
 * nothing matches and there is no fallback, the shared Output is reset to empty text. Apply passes
 * a LocaleFormatter to every branch and to the fallback.
 */
using System;

internal partial class ValueSelector : ValueWriterBase
{
    internal ValueSelector(ExportOptions options, Branch[] branches, Matcher[] matchers, Branch fallback)
      : base(options, "")
    {
      this.branches = branches;
      this.matchers = matchers;
      this.fallback = fallback;
    }

    protected override void WriteChars(char[] buffer, int offset, int count)
    {
    }

    internal Matcher[] Matchers()
    {
      return this.matchers;
    }

    internal Branch[] Branches()
    {
      return this.branches;
    }

    internal Branch Fallback()
    {
      return this.fallback;
    }

    /// <summary>
    /// Zero always stays zero, and with fewer than two branches the value is returned unchanged.
    /// Otherwise a positive value consults the first branch and a negative value the second. Only
    /// branches of kind 2, 4 or 5 transform the value through jze.
    /// </summary>
    internal double AdjustValue(double value)
    {
      if (value == 0.0)
        return 0.0;
      if (this.branches.Length < 2)
        return value;
      Branch branch = value > 0.0 ? this.branches[0] : this.branches[1];
      switch (branch.Kind())
      {
        case (CellDataType2) 2:
        case (CellDataType2) 4:
        case (CellDataType2) 5:
          return ((NumberFormatterBase) (object) branch).jze(value);
        default:
          return value;
      }
    }

    public override FormatResult Format(EvalContext context, TypeCode typeCode, object value)
    {
      switch (typeCode)
      {
        case TypeCode.Int32:
          return this.FormatNumber(context, (double) (int) value);
        case TypeCode.Double:
          return this.FormatNumber(context, (double) value);
        case TypeCode.DateTime:
          return this.FormatDate(context, (DateTime) value);
        case TypeCode.String:
          // Strings accepted by IsBuiltInFormatCode skip branch selection and are written
          // unchanged as kind-1 text.
          if (ExcelDateHelper.IsBuiltInFormatCode((string) value))
          {
            this.Output.afws();
            this.Output.afwt((CellDataType2) 1, value.ToString());
            return this.Output;
          }
          break;
      }
      // Int32, Double and DateTime values have already returned, so only booleans, non-code
      // strings and other types reach this point.
      Branch branch = this.SelectBranchFor(context, typeCode, value);
      if (branch == null)
        return this.EmptyResult();
      // The extended overload with its flag set to true is used here only when there are exactly
      // three branches and a fallback.
      if (this.branches.Length == 3 && this.fallback != null && branch.Kind() == (CellDataType2) 1)
        return ((ExtendedBranch) (object) branch).Format(context, typeCode, value, true);
      return branch.Format(context, typeCode, value);
    }

    internal Branch SelectBranch(EvalContext context, double value)
    {
      // The first matcher that accepts the value wins, so order matters: if matchers 0 and 1 both
      // accept 5, branch 0 is used.
      int index = 0;
      while (index < this.branches.Length)
      {
        if (this.matchers[index].gfz(value))
          return this.branches[index];
        ++index;
      }
      return this.fallback;
    }

    internal Branch SelectDateBranch(EvalContext context, DateTime value)
    {
      double serial = this.ToSerial(value);
      int index = 0;
      while (index < this.branches.Length)
      {
        if (this.matchers[index].gfz(serial))
          return this.branches[index];
        ++index;
      }
      return this.fallback;
    }

    internal Branch SelectBranchFor(EvalContext context, TypeCode typeCode, object value)
    {
      switch (typeCode)
      {
        case TypeCode.Int32:
          return this.SelectBranch(context, (double) (int) value);
        case TypeCode.Double:
          return this.SelectBranch(context, (double) value);
        case TypeCode.DateTime:
          return this.SelectDateBranch(context, (DateTime) value);
        case TypeCode.Boolean:
        case TypeCode.String:
          // With a fallback present, booleans and strings bypass the matchers. Without one, they
          // fall through to the type-aware matcher overload, which also receives the frozen flag.
          if (this.fallback != null)
            return this.fallback;
          break;
      }
      for (int index = 0; index < this.branches.Length; ++index)
      {
        if (this.matchers[index].gfz(typeCode, value, this.Context.afxj().GetIsFrozen()))
          return this.branches[index];
      }
      return this.fallback;
    }

    private FormatResult FormatWith(Branch branch, EvalContext context, TypeCode typeCode, object value)
    {
      // Kind-1 branches are always formatted through the ExtendedBranch overload.
      if (branch.Kind() == (CellDataType2) 1)
        return ((ExtendedBranch) (object) branch).Format(context, typeCode, value, true);
      return branch.Format(context, typeCode, value);
    }

    private FormatResult FormatDate(EvalContext context, DateTime value)
    {
      double serial = this.ToSerial(value);
      Branch branch = this.SelectBranch(context, serial);
      if (branch == null)
        return this.EmptyResult();
      // A kind-3 branch receives both the DateTime and its serial. Any other branch sees the date
      // only as a double.
      if (branch.Kind() == (CellDataType2) 3)
        return ((FormatterBase2) (object) branch).Format(context, value, serial, true);
      return this.FormatWith(branch, context, TypeCode.Double, (object) serial);
    }

    private FormatResult FormatNumber(EvalContext context, double value)
    {
      for (int index = 0; index < this.branches.Length; ++index)
      {
        if (!this.matchers[index].gfz(value))
          continue;
        // A matched branch receives the magnitude, so -3.5 is passed as 3.5. The fallback, by
        // contrast, receives the signed value.
        double shown = value < 0.0 ? -value : value;
        return this.FormatWith(this.branches[index], context, TypeCode.Double, (object) shown);
      }
      if (this.fallback == null)
        return this.EmptyResult();
      return this.FormatWith(this.fallback, context, TypeCode.Double, (object) value);
    }

    private FormatResult EmptyResult()
    {
      // Output is a single shared instance; afws resets it before each write.
      this.Output.afws();
      this.Output.afwt((CellDataType2) 1, "");
      return this.Output;
    }

    public override CellDataType2 FormatType()
    {
      return (CellDataType2) 6;
    }

    public override void Apply(LocaleFormatter formatter)
    {
      Branch[] branchArray = this.branches;
      for (int index = 0; index < branchArray.Length; ++index)
      {
        Branch branch = branchArray[index];
        branch.Accept(formatter);
      }
      if (this.fallback != null)
        this.fallback.Accept(formatter);
    }
}
