/*
 * Presents one fixed index of a wrapped array operand as a single-row view whose column count is
 * the inner operand's count. Index arguments are replaced by the stored index. A flag records
 * whether the inner operand has been acquired, which decides whether availability checks start a
 * fresh acquisition or continue the current one.
 */
using System;

internal class FixedIndexView : IArrayOperand
{
	public FixedIndexView(IArrayOperand A_0, int A_1)
	{
		this.wch = A_0;
		this.wci = A_1;
	}

	public int RowSpan
	{
		get
		{
			return 1;
		}
	}

	int IArrayOperand.RowCount
	{
		get
		{
			return this.RowSpan;
		}
	}

	public int Count
	{
		get
		{
			return this.wch.Count;
		}
	}

	public int Size
	{
		get
		{
			return this.wch.Count;
		}
	}

	int IArrayOperand.ColumnCount
	{
		get
		{
			return this.Size;
		}
	}

	public bool IsSingle
	{
		get
		{
			return this.wch.Count < 2;
		}
	}

	public OperandKind Reader
	{
		get
		{
			return this.wch.Reader;
		}
	}

	/// <summary>
	/// The first argument is ignored, so every request reads the row at the stored index.
	/// </summary>
	public ArrayElement GetRange(int A_0, int A_1)
	{
		return this.wch.GetRange(this.wci, A_1);
	}

	public void Release()
	{
		this.wch.Release();
		this.wcj = false;
	}

	/// <summary>
	/// Only the stored index is accepted; any other index fails before the flag or the inner
	/// operand is touched.
	/// </summary>
	public bool TryAcquire(int A_0, int A_1)
	{
		if (A_0 != this.wci)
		{
			return false;
		}
		this.wcj = true;
		return this.wch.TryAcquire(this.wci, A_1);
	}

	/// <summary>
	/// On the first call after construction or Release, this acquires the inner operand at the
	/// stored index and column 0; later calls ask the inner operand directly. Either way it returns
	/// true only while the inner Offset has not moved past the stored index.
	/// </summary>
	public bool IsAvailable()
	{
		bool advanced;
		if (this.wcj)
		{
			advanced = this.wch.IsAvailable();
		}
		else
		{
			this.wcj = true;
			advanced = this.wch.TryAcquire(this.wci, 0);
		}
		if (!advanced)
		{
			return false;
		}
		return this.wch.Offset <= this.wci;
	}

	public ArrayElement Bounds
	{
		get
		{
			return this.wch.Bounds;
		}
	}

	public int Offset
	{
		get
		{
			return 0;
		}
	}

	public int Depth
	{
		get
		{
			return this.wch.Depth;
		}
	}

	public IArrayOperand WithIndex(int A_0)
	{
		return this;
	}

	public IArrayOperand Narrow(int A_0)
	{
		if (this.Count == 1)
		{
			return this;
		}
		// GetRange ignores its first argument, so this wraps the row at the stored index, not row
		// 0.
		return new EvaluationResult(this.GetRange(0, A_0));
	}

	public virtual int Minimum
	{
		get
		{
			return 0;
		}
	}

	public virtual int Origin
	{
		get
		{
			return 0;
		}
	}

	public virtual int Limit
	{
		get
		{
			return this.wch.Limit;
		}
	}

	public virtual int Stride
	{
		get
		{
			return this.wch.Stride;
		}
	}

	private IArrayOperand wch;

	private int wci;

	private bool wcj;
}
