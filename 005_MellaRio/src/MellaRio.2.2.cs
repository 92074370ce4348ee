/*
 * Keeps an ordered list of ByteWriter3 nodes and folds trailing nodes together as parts arrive. A
 * node counts as pending when its qqt() reports Operation and its qqn is 3. AddTextCell can leave
 * pending nodes at the end. FlushTextBuffer and InsertCellSorted fold those trailing pending nodes
 * around the next node: each takes the later one through qqq and has its qqn reset to 0.
 * AnnuityYieldSolver stores loan terms in fields, then hands ComputeValue and its derivative to
 * the inherited iterative overload, starting from a guess.
 */
using System.Collections;
using System.Text;

internal class CellCollection : CollectionBase
{
    public CellCollection()
    {
    }

    public ByteWriter3 this[int index]
    {
        get { return (ByteWriter3) this.InnerList[index]; }
    }

    /// <summary>
    /// Wraps the last node in a new Operation node. Any buffered text is flushed first, so that
    /// text becomes the node that is wrapped. With no text and an empty list, it throws. It returns
    /// true whenever it does not throw.
    /// </summary>
    internal bool MergeIntoLastCell(StringBuilder text)
    {
        if (text.Length != 0)
            this.FlushTextBuffer(text);
        else if (this.Count == 0)
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

        ByteWriter3 last = (ByteWriter3) this.InnerList[this.Count - 1];
        if (last.qqt() == NodeKind.Reference)
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

        // The last node is removed before its wrapper is appended, so the list length is
        // unchanged.
        this.InnerList.RemoveAt(this.Count - 1);
        ByteWriter3 node = new ByteWriter3();
        node.qqp(NodeKind.Operation);
        node.qqq(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        node.qqp(TokenCodes.asve);
        node.qqq(last);
        this.InnerList.Add((object) node);
        return true;
    }

    internal void AddTextCell(StringBuilder text, string name, bool flag)
    {
        ByteWriter3 node = new ByteWriter3();
        node.qqp(NodeKind.Reference);
        node.qqq(name);
        // A qqn of 3 makes this node pending if it ends up as an Operation, so later text or nodes
        // get folded into it.
        node.qqn = 3;

        // When text is flushed first, the node gets neither an Operation kind nor a token.
        if (text.Length != 0)
        {
            this.FlushTextBuffer(text);
        }
        else if (this.Count == 0)
        {
            node.qqp(NodeKind.Operation);
            if (flag)
                node.qqp(TokenCodes.asvc);
            else
                node.qqp(TokenCodes.asvd);
        }
        else
        {
            ByteWriter3 last = (ByteWriter3) this.InnerList[this.Count - 1];
            NodeKind kind = last.qqt();
            // After nothing, a Reference, or another pending node, the node becomes a pending
            // Operation with asvc or asvd. After any other node it takes asvh or asvi and no
            // Operation kind.
            if (kind == NodeKind.Reference || (kind == NodeKind.Operation && last.qqn == 3))
            {
                node.qqp(NodeKind.Operation);
                if (flag)
                    node.qqp(TokenCodes.asvc);
                else
                    node.qqp(TokenCodes.asvd);
            }
            else if (flag)
            {
                node.qqp(TokenCodes.asvh);
            }
            else
            {
                node.qqp(TokenCodes.asvi);
            }
        }

        this.InnerList.Add((object) node);
    }

    /// <summary>
    /// Needs a completed node to follow. The list must not end in a Reference or a pending
    /// Operation, and with no text the list must be non-empty.
    /// </summary>
    internal bool AddBinaryCell(StringBuilder text, string name, int level, byte[] data)
    {
        if (text.Length != 0)
            this.FlushTextBuffer(text);
        else if (this.Count == 0)
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        ByteWriter3 last = (ByteWriter3) this.InnerList[this.Count - 1];
        NodeKind kind = last.qqt();
        if (kind == NodeKind.Reference)
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (kind == NodeKind.Operation && last.qqn == 3)
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        ByteWriter3 node = new ByteWriter3();
        node.qqq(name);
        node.qqp(data);
        node.qqp(NodeKind.Reference);
        // Here qqn takes the caller's level instead of 3, so this node is never treated as
        // pending.
        node.qqn = level;
        this.InnerList.Add((object) node);
        return true;
    }

    /// <summary>
    /// Appends node at the end, first nesting it inside any trailing pending nodes. For a list X,
    /// P1, P2, where P1 and P2 are pending, P2 takes node and P1 takes P2. The list ends as X, P1.
    /// </summary>
    internal void InsertCellSorted(ByteWriter3 node)
    {
        // It walks from the end and always removes the current last element, so the lower indices
        // stay valid.
        for (int index = this.Count - 1; index >= 0; index--)
        {
            ByteWriter3 item = (ByteWriter3) this.InnerList[index];
            if (item.qqt() != NodeKind.Operation || item.qqn != 3)
                break;
            item.qqq(node);
            node = item;
            item.qqn = 0;
            this.RemoveAt(index);
        }
        this.InnerList.Add((object) node);
    }

    internal void AddEmptyCell()
    {
        ByteWriter3 node = new ByteWriter3();
        node.qqp(NodeKind.Text);
        this.InnerList.Add((object) node);
    }

    /// <summary>
    /// Clearing the builder lets the caller keep filling the same StringBuilder for the next text
    /// run.
    /// </summary>
    internal void FlushTextBuffer(StringBuilder text)
    {
        ByteWriter3 node = new ByteWriter3();
        node.qqq(text.ToString());
        text.Remove(0, text.Length);
        node.qqp(NodeKind.Text);

        bool first = true;
        for (int index = this.Count - 1; index >= 0; index--)
        {
            ByteWriter3 item = (ByteWriter3) this.InnerList[index];
            if (item.qqt() != NodeKind.Operation || item.qqn != 3)
                break;

            if (!first)
            {
                item.qqq(node);
            }
            else
            {
                // Only the innermost pending node is checked. If its qqp() string matches and the
                // text is numeric, the two merge into one Text node whose string is that prefix
                // plus the number, and its byte data is cleared.
                if (item.qqp() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && SpreadsheetMetrics.IsNumericLiteral(node.qqp()))
                {
                    item.qqp(NodeKind.Text);
                    item.qqq(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + node.qqp());
                    item.qqp((byte[]) null);
                }
                else
                {
                    item.qqq(node);
                }
                first = false;
            }

            item.qqn = 0;
            node = item;
            this.RemoveAt(index);
        }

        this.InnerList.Add((object) node);
    }
}

internal class AnnuityYieldSolver : NumericFunction
{
    private double periods;
    private double presentValue;
    private double payment;
    private double futureValue;
    private double paymentType;

    public AnnuityYieldSolver()
    {
    }

    /// <summary>
    /// Derivative of ComputeValue with respect to rate, expanded around (1 + rate)^(periods - 1).
    /// </summary>
    public override double __n5feceb66ffc86f38d952786c(double rate)
    {
        double num1 = System.Math.Pow(1.0 + rate, this.periods - 1.0);
        double num2 = this.payment / (rate * rate);
        double num3 = this.periods * this.presentValue + this.periods * this.payment * (this.paymentType + 1.0 / rate) - this.payment / rate - num2;
        return num3 * num1 + num2;
    }

    /// <summary>
    /// Annuity balance equation, whose root is the rate. With periods 2, presentValue -100, payment
    /// 0, futureValue 121 and rate 0.1: -100 * 1.21 + 0 + 121 = 0. A rate of exactly 0 divides by
    /// zero, which yields infinity or NaN for doubles.
    /// </summary>
    public override double ComputeValue(double rate)
    {
        double num = System.Math.Pow(1.0 + rate, this.periods);
        return this.presentValue * num + this.payment * (1.0 + rate * this.paymentType) * (num - 1.0) / rate + this.futureValue;
    }

    internal object Calculate(
        double periods,
        double payment,
        double presentValue,
        double futureValue,
        double paymentType,
        double guess)
    {
        this.periods = periods;
        this.payment = payment;
        this.presentValue = presentValue;
        this.futureValue = futureValue;
        this.paymentType = paymentType;
        int errorCode = 0;
        // The fields must be set before this call, because both overrides read them during the
        // iteration.
        object result = this.__n5feceb66ffc86f38d952786c(guess, 1E-07, 20, out errorCode);
        if (errorCode == 0)
            return result;
        // Any nonzero errorCode returns this string instead of a number.
        return (object) MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
    }
}
