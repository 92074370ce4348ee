/*
 * Keeps table display options as single bits of the byte cellFlags and exposes them through ITable
 * properties. Each ITable setter sets or clears its bit, then calls InvalidateLayout.
 * InvalidateLayout drops the cached cell grid, so the next GetCells call rebuilds it through
 * CollectTableCells.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class CellGrid : ShapeBase, ITable
{
	/// <summary>
	/// Masks for bits 3 to 7 of cellFlags; each option reads or writes only its own bit.
	/// </summary>
	private const byte flag_last_row = 8;

	private const byte flag_last_col = 16;

	private const byte flag_horzband = 32;

	private const byte flag_vertband = 64;

	private const byte flag_auto_fit = 128;

	bool Spire.Presentation.ITable.LastRow
	{
		get
		{
			return (cellFlags & flag_last_row) != 0;
		}
		set
		{
			if (value)
			{
				cellFlags |= flag_last_row;
			}
			else
			{
				// Clearing ANDs with the inverted mask, so with cellFlags 40 (8|32), clearing
				// LastRow gives 40 & ~8 = 32 and HorizontalBanding stays set.
				cellFlags &= unchecked((byte)~flag_last_row);
			}
			InvalidateLayout();
		}
	}

	bool Spire.Presentation.ITable.LastCol
	{
		get
		{
			return (cellFlags & flag_last_col) != 0;
		}
		set
		{
			if (value)
			{
				cellFlags |= flag_last_col;
			}
			else
			{
				cellFlags &= unchecked((byte)~flag_last_col);
			}
			InvalidateLayout();
		}
	}

	bool Spire.Presentation.ITable.HorizontalBanding
	{
		get
		{
			return (cellFlags & flag_horzband) != 0;
		}
		set
		{
			if (value)
			{
				cellFlags |= flag_horzband;
			}
			else
			{
				cellFlags &= unchecked((byte)~flag_horzband);
			}
			InvalidateLayout();
		}
	}

	bool Spire.Presentation.ITable.VerticalBanding
	{
		get
		{
			return (cellFlags & flag_vertband) != 0;
		}
		set
		{
			if (value)
			{
				cellFlags |= flag_vertband;
			}
			else
			{
				cellFlags &= unchecked((byte)~flag_vertband);
			}
			InvalidateLayout();
		}
	}

	internal bool IsAutoFit()
	{
		return (cellFlags & flag_auto_fit) != 0;
	}

	/// <summary>
	/// Unlike the ITable setters, this does not call InvalidateLayout, so a cached cell grid stays
	/// in place.
	/// </summary>
	internal void SetAutoFit(bool value)
	{
		if (value)
		{
			cellFlags |= flag_auto_fit;
		}
		else
		{
			cellFlags &= unchecked((byte)~flag_auto_fit);
		}
	}

	internal override GraphicFrame GetRawFrame()
	{
		return base.RawFrameImpl;
	}

	internal override void SetRawFrame(GraphicFrame frame)
	{
		base.RawFrameImpl = frame;
		frameDirty = false;
	}

	internal FontSettings[,] GetCells()
	{
		if (cells == null)
		{
			FontSettings[,] coreMM;
			LineFormat2[,,] colMM;
			ShapeFill[,] rowMM;
			// Collection uses a fresh TransformMatrix, and only the FontSettings grid is cached;
			// the line and fill grids are discarded.
			this.CollectTableCells(new TransformMatrix(), null, out colMM, out rowMM, out coreMM);
			cells = coreMM;
		}
		return cells;
	}

	internal void InvalidateLayout()
	{
		// A null cache makes the next GetCells call collect the cells again.
		cells = null;
		frameDirty = false;
	}
}
