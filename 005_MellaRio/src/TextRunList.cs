/*
 * Builds a flat list of BiffRecord2 runs from formula text. A caller accumulates plain text in a
 * StringBuilder, and every append method first turns any pending text into a Literal run. A
 * Composite run with State 3 is an operator still waiting for its operand. FlushBuffer and
 * InsertRun pop such runs off the end, nesting the new run inside them, and push the outermost
 * result back. The append methods throw FormulaException with ErrorCode2.Syntax when an operator
 * has nothing before it to apply to.
 */
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextRunList : CollectionBase
{
    public BiffRecord2 GetRun(int index)
    {
        return (BiffRecord2) this.InnerList[index];
    }

    /// <summary>
    /// Wraps the last run as the operand of a new Composite with postfix style, so an operand must
    /// already exist. It throws if the list is empty with no pending text, or if the last run is a
    /// Token.
    /// </summary>
    internal bool TryAppendRun(StringBuilder buffer)
    {
        if (buffer.Length != 0)
        {
            this.FlushBuffer(buffer);
        }
        else if (this.Count == 0)
        {
            throw new FormulaException(ErrorCode2.Syntax, RecordTableEnumerator.b("", 0x10));
        }
        BiffRecord2 last = (BiffRecord2) this.InnerList[this.Count - 1];
        if (last.GetRecordType() == BiffRecordType.Token)
        {
            throw new FormulaException(ErrorCode2.Syntax, RecordTableEnumerator.b("", 0x10));
        }
        this.InnerList.RemoveAt(this.Count - 1);
        BiffRecord2 composite = new BiffRecord2();
        composite.SetType(BiffRecordType.Composite);
        composite.SetText(RecordTableEnumerator.b("", 0x10));
        composite.SetStyle(RunStyles.Postfix);
        composite.SetOperand(last);
        this.InnerList.Add(composite);
        return true;
    }

    /// <summary>
    /// The new run is created as a Token with State 3. When text was pending, it is flushed and the
    /// run is added as that Token with no style. Otherwise the run becomes a prefix Composite at
    /// the start of the list or after a Token or a waiting Composite, and stays waiting through
    /// State 3. In any other position it is an infix Token.
    /// </summary>
    internal void AppendRunWithFlag(StringBuilder buffer, string text, bool alternate)
    {
        BiffRecord2 run = new BiffRecord2();
        run.SetType(BiffRecordType.Token);
        run.SetText(text);
        run.State = 3;
        if (buffer.Length != 0)
        {
            this.FlushBuffer(buffer);
        }
        else
        {
            bool prefix;
            if (this.Count == 0)
            {
                prefix = true;
            }
            else
            {
                BiffRecord2 last = (BiffRecord2) this.InnerList[this.Count - 1];
                BiffRecordType lastType = last.GetRecordType();
                prefix = (lastType == BiffRecordType.Token)
                    || ((lastType == BiffRecordType.Composite) && (last.State == 3));
            }
            if (prefix)
            {
                run.SetType(BiffRecordType.Composite);
                run.SetStyle(alternate ? RunStyles.PrefixAlt : RunStyles.Prefix);
            }
            else
            {
                run.SetStyle(alternate ? RunStyles.InfixAlt : RunStyles.Infix);
            }
        }
        this.InnerList.Add(run);
    }

    /// <summary>
    /// Needs a finished operand before it, so it rejects an empty list, a last Token and a waiting
    /// Composite. The style bytes and state come from the caller.
    /// </summary>
    internal bool AppendStyledRun(StringBuilder buffer, string text, int state, byte[] style)
    {
        if (buffer.Length != 0)
        {
            this.FlushBuffer(buffer);
        }
        else if (this.Count == 0)
        {
            throw new FormulaException(ErrorCode2.Syntax, RecordTableEnumerator.b("", 12));
        }
        BiffRecord2 last = (BiffRecord2) this.InnerList[this.Count - 1];
        BiffRecordType lastType = last.GetRecordType();
        if ((lastType == BiffRecordType.Token) || ((lastType == BiffRecordType.Composite) && (last.State == 3)))
        {
            throw new FormulaException(ErrorCode2.Syntax, RecordTableEnumerator.b("", 12));
        }
        BiffRecord2 run = new BiffRecord2();
        run.SetText(text);
        run.SetStyle(style);
        run.SetType(BiffRecordType.Token);
        run.State = state;
        this.InnerList.Add(run);
        return true;
    }

    /// <summary>
    /// For runs A, P1, P2 where both P runs are waiting, InsertRun(X) makes X the operand of P2 and
    /// P2 the operand of P1. It clears their State to 0 and leaves A, P1. The walk stops at the
    /// first run that is not a waiting Composite.
    /// </summary>
    internal void InsertRun(BiffRecord2 run)
    {
        for (int i = this.Count - 1; i >= 0; i--)
        {
            BiffRecord2 previous = (BiffRecord2) this.InnerList[i];
            if ((previous.GetRecordType() != BiffRecordType.Composite) || (previous.State != 3))
            {
                break;
            }
            previous.SetOperand(run);
            run = previous;
            previous.State = 0;
            this.RemoveAt(i);
        }
        this.InnerList.Add(run);
    }

    internal void AddEmptyRun()
    {
        BiffRecord2 run = new BiffRecord2();
        run.SetType(BiffRecordType.Literal);
        this.InnerList.Add(run);
    }

    /// <summary>
    /// Clears the buffer after copying its text, so the same text is never flushed twice.
    /// </summary>
    internal void FlushBuffer(StringBuilder buffer)
    {
        BiffRecord2 run = new BiffRecord2();
        run.SetText(buffer.ToString());
        buffer.Remove(0, buffer.Length);
        run.SetType(BiffRecordType.Literal);
        bool first = true;
        for (int i = this.Count - 1; i >= 0; i--)
        {
            BiffRecord2 previous = (BiffRecord2) this.InnerList[i];
            if ((previous.GetRecordType() != BiffRecordType.Composite) || (previous.State != 3))
            {
                break;
            }
            // This applies only to the innermost waiting run, the one next to the literal. When
            // its text equals that RecordTableEnumerator string and the literal passes
            // BoundsValidator.IsNumeric, the two are fused into a single Literal whose style is
            // null. The fused Literal holds the operator text followed by the digits, and is not
            // nested.
            if (first
                && (previous.GetText() == RecordTableEnumerator.b("", 0x10))
                && BoundsValidator.IsNumeric(run.GetText()))
            {
                previous.SetType(BiffRecordType.Literal);
                previous.SetText(RecordTableEnumerator.b("", 0x10) + run.GetText());
                previous.SetStyle((byte[]) null);
            }
            else
            {
                previous.SetOperand(run);
            }
            first = false;
            previous.State = 0;
            run = previous;
            this.RemoveAt(i);
        }
        this.InnerList.Add(run);
    }
}
