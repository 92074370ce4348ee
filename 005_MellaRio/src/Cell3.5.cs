/*
 * Turns a CellFormat7 into this cell's Index by registering a record through
 * Book.afpv().std().aacm, with -1 meaning no format. Measure registers a given record, or a copy
 * laid onto BuildDefaultRecord under CopyOptions. ApplyChanges either defers to UpdateFrom or
 * overlays flagged properties onto a record loaded from ComputeIndex(). Changed top, bottom, left
 * or right borders can also be mirrored onto the adjacent cell's facing edge, which re-registers
 * that neighbour through Measure.
 */
using System;

internal partial class Cell3
{
	/// <summary>
	/// A null format clears the cell by setting Index to -1. A record with no row collection
	/// (anvp() null) is bound to Book.afpv() before it is registered.
	/// </summary>
	internal void Measure(CellFormat7 format)
	{
		if (null == format)
		{
			Index = -1;
			return;
		}
		if (null == format.anvp())
		{
			format.anvj(Book.afpv());
		}

		Index = Book.afpv().std().aacm(format);
	}

	/// <summary>
	/// With incremental false the whole call, null included, goes to UpdateFrom. With incremental
	/// true a null format leaves Index unchanged.
	/// </summary>
	public virtual void ApplyChanges(CellFormat7 format, bool incremental)
	{
		if (!incremental)
		{
			UpdateFrom(format);
			return;
		}
		if (null == format)
		{
			return;
		}

		RowCollection rows = Book.afpv();
		if (null == format.anvp())
		{
			format.anvj(rows);
		}

		// bt is loaded from this cell's ComputeIndex(), so properties whose flag is not set in
		// format keep their current values.
		CellFormat7 bt = new CellFormat7(rows);
		bt.anvj(rows, this.ComputeIndex());

		// Each group test (anwb, anwa, anwd, anvz, anvv, anwe) gates its own checks. Inside a
		// group, only properties whose ColorFlag passes anvj are copied.
		if (format.anwb())
		{
			if (format.anvj(ColorFlag.HorizontalAlignment))
			{
				bt.anvg(format.anwn());
			}
			if (format.anvj(ColorFlag.VerticalAlignment))
			{
				bt.anvj(format.anwm());
			}
			if (format.anvj(ColorFlag.Indent))
			{
				bt.anvl(format.anwh());
			}
			if (format.anvj(ColorFlag.WrapText))
			{
				bt.anwa(format.anwo());
			}
			if (format.anvj(ColorFlag.ShrinkToFit))
			{
				bt.anvv(format.anwu());
			}
			if (format.anvj(ColorFlag.Rotation))
			{
				bt.anvs(format.anwk());
			}
			if (format.anvj(ColorFlag.ReadingOrder))
			{
				bt.anvj(format.anwv());
			}
		}

		if (format.anwa())
		{
			if (format.anvj(ColorFlag.FontSize))
			{
				bt.anwj().wuf(format.anwj().wuf());
			}
			if (format.anvj(ColorFlag.FontColor))
			{
				// FontColor is also marked on bt through anvg, as PatternColor and BackgroundColor
				// are below.
				bt.anvg(ColorFlag.FontColor);
				bt.anwj().wtl.gxn(format.anwj().wtl);
			}
			if (format.anvj(ColorFlag.FontItalic))
			{
				bt.anwj().wua(format.anwj().wtz());
			}
			if (format.anvj(ColorFlag.FontBold))
			{
				bt.anwj().wug(format.anwj().wur());
			}
			if (format.anvj(ColorFlag.FontStrikeout))
			{
				bt.anwj().wuf(format.anwj().wue());
			}
			if (format.anvj(ColorFlag.FontScheme))
			{
				bt.anwj().wua(format.anwj().wuo());
				bt.anwj().wul(format.anwj().wuh());
			}
			if (format.anvj(ColorFlag.FontName))
			{
				bt.anwj().wug(format.anwj().wut());
			}
			if (format.anvj(ColorFlag.FontSubscript))
			{
				bt.anwj().wug(format.anwj().wuk());
			}
			if (format.anvj(ColorFlag.FontSuperscript))
			{
				bt.anwj().wua(format.anwj().wuq());
			}
			if (format.anvj(ColorFlag.FontUnderline))
			{
				bt.anwj().wuf(format.anwj().wup());
			}
		}

		if (format.anwd())
		{
			// Read once, so every edge uses the same setting for whether neighbouring cells are
			// updated.
			bool syncNeighbours = rows.srt().aemp().yvt();

			// The azrg(FieldHandle) overload compares edges. The edge is copied, and the neighbour
			// touched, only when it differs from bt's, so reapplying an identical border does no
			// neighbour work.
			if (format.anvj(ColorFlag.TopBorder)
				&& !format.anvo().aado(FieldId.Top).azrg(bt.anvo().aado(FieldId.Top)))
			{
				bt.anvo().aado(FieldId.Top).azrg(format.anvo().aado(FieldId.Top).azri());
				bt.anvo().aado(FieldId.Top).azrd.gxn(format.anvo().aado(FieldId.Top).azrd);
				// Row 0 has no cell above. For example, a top border on row 5 becomes the bottom
				// edge of row 4 in the same column.
				if (Row > 0 && syncNeighbours)
				{
					Cell3 above = Book.afoi(Row - 1, Column);
					if (null != above && above.HasIndex())
					{
						CellFormat7 aboveFormat = above.CreateRecord();
						FieldHandle top = format.anvo().aado(FieldId.Top);
						aboveFormat.anvo().aado(FieldId.Bottom).azrg(top.azri());
						// The colour is copied only for a non-zero style; a zero style copies the
						// style alone.
						if ((int)top.azri() != 0)
						{
							aboveFormat.anvo().aado(FieldId.Bottom).azrd.gxn(top.azrd);
						}
						// The neighbour is re-registered through Measure, not ApplyChanges, so the
						// update never spreads further.
						above.Measure(aboveFormat);
					}
				}
			}

			if (format.anvj(ColorFlag.BottomBorder)
				&& !format.anvo().aado(FieldId.Bottom).azrg(bt.anvo().aado(FieldId.Bottom)))
			{
				bt.anvo().aado(FieldId.Bottom).azrg(format.anvo().aado(FieldId.Bottom).azri());
				bt.anvo().aado(FieldId.Bottom).azrd.gxn(format.anvo().aado(FieldId.Bottom).azrd);
				// Row + 1 is read only while Row is below 1048575, so it never passes 1048575.
				if (Row < 1048575 && syncNeighbours)
				{
					Cell3 below = Book.afoi(Row + 1, Column);
					if (null != below && below.HasIndex())
					{
						CellFormat7 belowFormat = below.CreateRecord();
						FieldHandle bottom = format.anvo().aado(FieldId.Bottom);
						belowFormat.anvo().aado(FieldId.Top).azrg(bottom.azri());
						if ((int)bottom.azri() != 0)
						{
							belowFormat.anvo().aado(FieldId.Top).azrd.gxn(bottom.azrd);
						}
						below.Measure(belowFormat);
					}
				}
			}

			if (format.anvj(ColorFlag.LeftBorder)
				&& !format.anvo().aado(FieldId.Left).azrg(bt.anvo().aado(FieldId.Left)))
			{
				bt.anvo().aado(FieldId.Left).azrg(format.anvo().aado(FieldId.Left).azri());
				bt.anvo().aado(FieldId.Left).azrd.gxn(format.anvo().aado(FieldId.Left).azrd);
				// Same pattern sideways: the left edge goes to the right edge at Column - 1, and
				// the right edge, bounded by Column < 16383, goes to the left edge at Column + 1.
				if (Column > 0 && syncNeighbours)
				{
					Cell3 before = Book.afoi(Row, Column - 1);
					if (null != before && before.HasIndex())
					{
						CellFormat7 beforeFormat = before.CreateRecord();
						FieldHandle left = format.anvo().aado(FieldId.Left);
						beforeFormat.anvo().aado(FieldId.Right).azrg(left.azri());
						if ((int)left.azri() != 0)
						{
							beforeFormat.anvo().aado(FieldId.Right).azrd.gxn(left.azrd);
						}
						before.Measure(beforeFormat);
					}
				}
			}

			if (format.anvj(ColorFlag.RightBorder)
				&& !format.anvo().aado(FieldId.Right).azrg(bt.anvo().aado(FieldId.Right)))
			{
				bt.anvo().aado(FieldId.Right).azrg(format.anvo().aado(FieldId.Right).azri());
				bt.anvo().aado(FieldId.Right).azrd.gxn(format.anvo().aado(FieldId.Right).azrd);
				if (Column < 16383 && syncNeighbours)
				{
					Cell3 after = Book.afoi(Row, Column + 1);
					if (null != after && after.HasIndex())
					{
						CellFormat7 afterFormat = after.CreateRecord();
						FieldHandle right = format.anvo().aado(FieldId.Right);
						afterFormat.anvo().aado(FieldId.Left).azrg(right.azri());
						if ((int)right.azri() != 0)
						{
							afterFormat.anvo().aado(FieldId.Left).azrd.gxn(right.azrd);
						}
						after.Measure(afterFormat);
					}
				}
			}

			// Diagonal edges are copied whenever flagged, with no difference test and no neighbour
			// update.
			if (format.anvj(ColorFlag.DiagonalUpBorder))
			{
				bt.anvo().aado(FieldId.DiagonalUp).azrg(format.anvo().aado(FieldId.DiagonalUp).azri());
				bt.anvo().aado(FieldId.DiagonalUp).azrd.gxn(format.anvo().aado(FieldId.DiagonalUp).azrd);
			}
			if (format.anvj(ColorFlag.DiagonalDownBorder))
			{
				bt.anvo().aado(FieldId.DiagonalDown).azrg(format.anvo().aado(FieldId.DiagonalDown).azri());
				bt.anvo().aado(FieldId.DiagonalDown).azrd.gxn(format.anvo().aado(FieldId.DiagonalDown).azrd);
			}
		}

		if (format.anvz() && format.anvj(ColorFlag.NumberFormat))
		{
			bt.anvj(format.anwf(), format.anwt());
			// bt.anxb() is read after the pair above is set, so it sees the newly written values.
			bt.anvf(bt.anxb());
		}

		if (format.anvv())
		{
			// This is set whenever the fill group is present, even if none of its three flags is.
			bt.anvq(true);
			if (format.anvj(ColorFlag.FillPattern))
			{
				bt.anvj(format.anvn());
			}
			if (format.anvj(ColorFlag.PatternColor))
			{
				bt.anup.gxn(format.anup);
				bt.anvg(ColorFlag.PatternColor);
			}
			if (format.anvj(ColorFlag.BackgroundColor))
			{
				bt.anuo.gxn(format.anuo);
				bt.anvg(ColorFlag.BackgroundColor);
			}
		}

		if (format.anwe())
		{
			if (format.anvj(ColorFlag.Locked))
			{
				bt.anwl(format.anwq());
			}
			if (format.anvj(ColorFlag.Hidden))
			{
				bt.anwb(format.anvj());
			}
		}

		// The merged record is registered as a whole, so Index is reassigned even when no flag
		// matched.
		Index = Book.afpv().std().aacm(bt);
	}

	public virtual void Measure(CellFormat7 format, CopyOptions options)
	{
		if (null == format)
		{
			Index = -1;
			return;
		}
		if (null == format.anvp())
		{
			format.anvj(Book.afpv());
		}

		// Unlike the one-argument Measure, format itself is not registered. CopyCellFormat copies
		// it onto a fresh default record according to options, and that copy is registered.
		CellFormat7 tpn = this.BuildDefaultRecord();

		SpreadsheetMetrics.CopyCellFormat(format, tpn, options);
		Index = Book.afpv().std().aacm(tpn);
	}
}
