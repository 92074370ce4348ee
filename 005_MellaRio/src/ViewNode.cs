/*
 * Holds format settings made at construction, plus a view-mode element buffer that is built lazily
 * or rebuilt by CopyFrom.
 */
using System;

internal class ViewNode : FormulaRecord2
{
	private WorkbookContext2 context;

	internal FormatSettings layout;

	protected ElementContext buffer;

	public FormatSettings Layout
	{
		get
		{
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	internal ElementContext Buffer
	{
		get
		{
			// Built once on first read; later reads reuse the same instance.
			if (buffer != null)
			{
				return buffer;
			}
			buffer = new ElementContext(context, this, BufferMode.View);
			return buffer;
		}
	}

	internal ViewNode(WorkbookContext2 A_0)
		: base(A_0, A_0)
	{
		context = A_0;
		layout = new FormatSettings(A_0, this);
	}

	internal void CopyFrom(ViewNodeSource A_0)
	{
		((FormulaRecord2)this).mxc((FormulaRecord2)(object)A_0);
		layout.aokm(A_0.mxl);
		// If the source has no buffer data, the current buffer stays as it is.
		if (A_0.mxm != null)
		{
			buffer = new ElementContext(context, this, BufferMode.View);
			buffer.ecf(A_0.mxm);
		}
	}
}
