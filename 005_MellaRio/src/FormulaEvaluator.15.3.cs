/*
 * Evaluates two spreadsheet-style functions over parsed formula nodes, evaluating each child node
 * through zuf with the shared EvalContext. EvaluateFunctionArgs shifts a cell reference by row and
 * column offsets and can resize it. After checking the result against sheet limits, it either
 * returns the adjusted reference or reads the covered cells through ResolveReference or
 * BuildValueMatrix. HasTrueArgument ORs its arguments and returns true at the first true boolean
 * or nonzero number. Both throw FormulaException when the argument list is missing or the wrong
 * size, while value-level problems come back as ErrorValue results.
 */
using System;
using System.Linq;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Arguments in order are the reference, the row offset, the column offset, an optional height
    /// and an optional width. adch/adci act as the first and last row and adcj/adck as the first
    /// and last column, as the later limits of 65535 and 255 show.
    /// </summary>
    private object EvaluateFunctionArgs(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd() == null)
        {
            throw new FormulaException(ErrorCode.zcm, "" + A_1.tov().afnx().lfg()
                + "" + A_1.tpl());
        }
        int n = A_0.qqd().Count;
        // Between three and five arguments are accepted; any other count throws instead of
        // returning an ErrorValue.
        if (n < 3 || n > 5)
        {
            throw new FormulaException(ErrorCode.zcm, "" + A_1.tov().afnx().lfg() + ""
                + A_1.tpl());
        }
        FormulaNode3 p = (FormulaNode3)A_0.qqd()[0];
        object q = this.zuf(p, A_1);
        if (q is ErrorValue)
        {
            return q;
        }
        A_0.qqb("");
        FormulaNode3 p3 = (FormulaNode3)A_0.qqd()[1];
        object o1 = this.zuf(p3, A_1);
        if (o1 is ErrorValue)
        {
            return o1;
        }
        // The column offset is evaluated before the reference type is checked, but an ErrorValue
        // from it is only returned after the row offset has been converted.
        object q1 = this.zuf((FormulaNode3)A_0.qqd()[2], A_1);
        // A first argument that is not a cell reference yields null, not an error value.
        if (!(q is CellReference))
        {
            A_0.qqb("");
            return null;
        }
        CellReference p1 = (CellReference)q;
        RangeBounds p2 = p1.azui;
        int rowOffset = 0;
        if (o1 != null)
        {
            // Doubles and dates become whole numbers, and the (int) cast drops any fraction toward
            // zero, so 2.9 gives 2 and -2.9 gives -2. Text must pass NameValidator.azyl before
            // being parsed, and any other type, decimals included, gives error value 8.
            switch (Type.GetTypeCode(o1.GetType()))
            {
                case TypeCode.Double:
                    rowOffset = (int)NumberConverter.jtg(o1);
                    break;
                case TypeCode.DateTime:
                    rowOffset = (int)DateConverter2.atwy((DateTime)o1, this.Context.aely().ytl());
                    break;
                case TypeCode.String:
                    string zr2 = (string)o1;
                    if (!NameValidator.azyl(zr2))
                    {
                        A_0.qqb("");
                        return (ErrorValue)8;
                    }
                    try
                    {
                        // A parse failure is caught here and turned into error value 8 rather than
                        // escaping the evaluator.
                        rowOffset = (int)double.Parse(zr2);
                    }
                    catch
                    {
                        A_0.qqb("");
                        return (ErrorValue)8;
                    }
                    break;
                case TypeCode.Decimal:
                default:
                    A_0.qqb("");
                    return (ErrorValue)8;
            }
        }
        int columnOffset = 0;
        if (q1 != null)
        {
            if (q1 is ErrorValue)
            {
                A_0.qqb("");
                return q1;
            }
            switch (Type.GetTypeCode(q1.GetType()))
            {
                case TypeCode.Double:
                    columnOffset = (int)NumberConverter.jtg(q1);
                    break;
                case TypeCode.DateTime:
                    columnOffset = (int)DateConverter2.atwy((DateTime)q1, this.Context.aely().ytl());
                    break;
                case TypeCode.String:
                    string zr2 = (string)q1;
                    // Column text goes through azym, not the azyl check used for the row offset.
                    if (!NameValidator.azym(zr2))
                    {
                        A_0.qqb("");
                        return (ErrorValue)8;
                    }
                    try
                    {
                        columnOffset = (int)double.Parse(zr2);
                    }
                    catch
                    {
                        A_0.qqb("");
                        return (ErrorValue)8;
                    }
                    break;
                case TypeCode.Decimal:
                default:
                    A_0.qqb("");
                    return (ErrorValue)8;
            }
        }
        // Both ends move by the same amount, so the size is kept; rows 2..4 with a row offset of 3
        // become 5..7.
        p2.adch += rowOffset;
        p2.adci += rowOffset;
        p2.adck += columnOffset;
        p2.adcj += columnOffset;
        // The height is measured from the shifted range: a positive value fixes the last row from
        // the first row, and a negative value moves the first row up while the last row stays.
        if (n > 3)
        {
            p = (FormulaNode3)A_0.qqd()[3];
            object aa = ValueConverter.alen(this.zuf(p, A_1), this.Context.aely().ytl());
            if (!(aa is double))
            {
                A_0.qqb("");
                return aa;
            }
            int zr1 = (int)NumberConverter.jtg(aa);
            // A height of zero is rejected with error value 6, as is a width of zero below.
            if (zr1 == 0)
            {
                A_0.qqb("");
                return (ErrorValue)6;
            }
            // With first row 5, height 3 gives last row 5+3-1 = 7, and height -3 gives first row
            // 5+(-2) = 3, so both cover three rows when the range started as one cell.
            if (zr1 > 0)
            {
                p2.adci = p2.adch + zr1 - 1;
            }
            else
            {
                p2.adch = p2.adch + (zr1 + 1);
            }
        }
        // The width follows the same rule as the height, applied to adcj and adck.
        if (n > 4)
        {
            p = (FormulaNode3)A_0.qqd()[4];
            object p8 = ValueConverter.alen(this.zuf(p, A_1), this.Context.aely().ytl());
            if (!(p8 is double))
            {
                A_0.qqb("");
                return p8;
            }
            int zr1 = (int)NumberConverter.jtg(p8);
            if (zr1 == 0)
            {
                A_0.qqb("");
                return (ErrorValue)6;
            }
            if (zr1 > 0)
            {
                p2.adck = p2.adcj + zr1 - 1;
            }
            else
            {
                p2.adcj = p2.adcj + (zr1 + 1);
            }
        }
        // The limits are checked before the ends are put in order, so any negative end or an end
        // past the last row or column gives error value 6.
        if (p2.adcj < 0 || p2.adcj > 255 || p2.adck < 0 || p2.adck > 255
            || p2.adch < 0 || p2.adch > 65535 || p2.adci < 0 || p2.adci > 65535)
        {
            A_0.qqb("");
            return (ErrorValue)6;
        }
        // These swaps ensure first <= last for the single-cell test and the reads below.
        if (p2.adch > p2.adci)
        {
            int t1 = p2.adch;
            p2.adch = p2.adci;
            p2.adci = t1;
        }
        if (p2.adcj > p2.adck)
        {
            int t1 = p2.adcj;
            p2.adcj = p2.adck;
            p2.adck = t1;
        }
        // Depending on the parent node, the adjusted reference itself is returned and no cell
        // values are read.
        if (A_0.qqc() == null)
        {
            if (A_1 == null)
            {
                p1.azui = p2;
                return p1;
            }
        }
        else if (A_0.qqc().qqe() == NodeKind.arnf)
        {
            string kindName = A_0.qqc().qqa();
            if (kindName != null && (kindName == "" || kindName == ""
                || kindName == "" || kindName == ""))
            {
                p1.azui = p2;
                return p1;
            }
        }
        else if (A_0.qqc().qqb() != null && A_0.qqc().qqb()[0] == 17)
        {
            p1.azui = p2;
            return p1;
        }
        // A range of one cell is read as a single value through ResolveReference, unless the
        // parent check here returns the reference.
        if (p2.adch == p2.adci && p2.adcj == p2.adck)
        {
            if (A_0.qqc() != null && A_0.qqc().qqb() != null && A_0.qqb().Length > 0
                && A_0.qqc().qqb()[0] == 17)
            {
                A_0.qqb("");
                p1.azui = p2;
                return p1;
            }
            object single = this.ResolveReference(A_0, this.Context.aemh().src(p1.azug),
                A_1, p2.adch, p2.adcj);
            A_0.qqb("");
            return single;
        }
        // A range of more than one cell is read into a matrix covering every row and column
        // between the adjusted bounds.
        object o = this.BuildValueMatrix(A_0, this.Context.aemh().src(p1.azug),
            A_1, p2.adch, p2.adci, p2.adcj, p2.adck);
        A_0.qqb("");
        return o;
    }
    /// <summary>
    /// Evaluation stops at the first argument that is a true boolean or a nonzero number, or that
    /// yields an ErrorValue or a string.
    /// </summary>
    private object HasTrueArgument(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd() == null)
        {
            throw new FormulaException(ErrorCode.zcm, "" + A_1.tov().afnx().lfg()
                + "" + A_1.tpl());
        }
        // One to 30 arguments are accepted; outside that range a FormulaException is thrown.
        if (A_0.qqd().Count == 0 || 0x1e < A_0.qqd().Count)
        {
            throw new FormulaException(ErrorCode.zcm, "" + A_1.tov().afnx().lfg()
                + "" + A_1.tpl());
        }
        // o stays true until at least one boolean or number has been seen, so an all-null or
        // all-non-boolean argument list ends in error value 8.
        bool o = true;
        for (int i = 0; i < A_0.qqd().Count; i++)
        {
            FormulaNode3 p = (FormulaNode3)A_0.qqd()[i];
            object q;
            if ((q = this.zuf(p, A_1)) != null)
            {
                if (q is ErrorValue)
                {
                    return q;
                }
                switch (Type.GetTypeCode(q.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)q)
                        {
                            return true;
                        }
                        o = false;
                        break;
                    case TypeCode.Double:
                        // Any nonzero value counts as true, since double.Epsilon is the smallest
                        // positive double; NaN fails the comparison and counts as false.
                        if (Math.Abs((double)q) >= double.Epsilon)
                        {
                            return true;
                        }
                        o = false;
                        break;
                    case TypeCode.String:
                        // A string argument returns error value 8 at once, even if a later
                        // argument would be true.
                        return (ErrorValue)8;
                    default:
                        // Arrays are scanned to two levels deep, and only their boolean elements
                        // count; numbers and text inside an array are skipped without setting o.
                        if (q is Array)
                        {
                            Array p1 = (Array)q;
                            for (int j = 0; j < p1.Length; j++)
                            {
                                object p2 = p1.GetValue(j);
                                if (p2 is Array)
                                {
                                    Array p3 = (Array)p2;
                                    for (int k = 0; k < p3.Length; k++)
                                    {
                                        object p4 = p3.GetValue(k);
                                        if (p4 is bool)
                                        {
                                            if ((bool)p4)
                                            {
                                                return true;
                                            }
                                            o = false;
                                        }
                                    }
                                }
                                else if (p2 is bool)
                                {
                                    if ((bool)p2)
                                    {
                                        return true;
                                    }
                                    o = false;
                                }
                            }
                        }
                        break;
                }
            }
        }
        // Reaching here with o still true means nothing usable was found; otherwise every counted
        // value was false.
        if (o)
        {
            return (ErrorValue)8;
        }
        return false;
    }
}
