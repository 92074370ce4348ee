/*
 * Shows one fixed row of a wrapped Expression as a single-slot expression: slot reads, moves and
 * iteration are pinned to that row, while depth, parent, current value, capacity, extent and bias
 * pass straight through from the source. The started flag links Reset, MoveTo and CanAdvance: the
 * first CanAdvance places the source at column 0 of the row, and later calls step the source.
 */
using System.Runtime.CompilerServices;

internal class SlotView : Expression
{
    private Expression source;

    private int row;

    private bool started;

    public SlotView(Expression source, int row)
    {
        this.source = source;
        this.row = row;
    }

    [SpecialName]
    public int SlotCount()
    {
        return 1;
    }

    [SpecialName]
    public int Depth()
    {
        return source.Depth();
    }

    [SpecialName]
    public int ParentDepth()
    {
        return source.Depth();
    }

    [SpecialName]
    public bool IsShallow()
    {
        return source.Depth() < 2;
    }

    [SpecialName]
    public ValueKind3 Parent()
    {
        return source.Parent();
    }

    public Operand GetSlot(int rowIndex, int columnIndex)
    {
        // rowIndex is ignored, so every read comes from the stored row.
        return source.GetSlot(row, columnIndex);
    }

    public void Reset()
    {
        source.Reset();
        started = false;
    }

    public bool MoveTo(int rowIndex, int columnIndex)
    {
        // Any other row fails without touching the source or the started flag.
        if (rowIndex != row)
        {
            return false;
        }
        started = true;
        return source.MoveTo(row, columnIndex);
    }

    public bool CanAdvance()
    {
        if (!started)
        {
            started = true;
            if (!source.MoveTo(row, 0))
            {
                return false;
            }
        }
        else if (!source.CanAdvance())
        {
            return false;
        }
        // Iteration goes on only while the source's Offset has not passed the stored row.
        return source.Offset() <= row;
    }

    [SpecialName]
    public Operand Current()
    {
        return source.Current();
    }

    [SpecialName]
    public int Offset()
    {
        return 0;
    }

    [SpecialName]
    public int Capacity()
    {
        return source.Capacity();
    }

    public Expression Bind(int index)
    {
        return this;
    }

    public Expression Split(int columnIndex)
    {
        if (Depth() == 1)
        {
            return this;
        }
        // GetSlot ignores the 0 and reads the stored row.
        return new ResultWrapper(GetSlot(0, columnIndex));
    }

    [SpecialName]
    public virtual int Index()
    {
        return 0;
    }

    [SpecialName]
    public virtual int Rank()
    {
        return 0;
    }

    [SpecialName]
    public virtual int Extent()
    {
        return source.Extent();
    }

    [SpecialName]
    public virtual int Bias()
    {
        return source.Bias();
    }
}
