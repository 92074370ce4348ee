internal partial class CellValue8
{
	/// <summary>
	/// Applies style to this cell and then mirrors each changed outer border onto the touching side
	/// of the adjacent cell. A null style sets CompareResult to -1 and returns, so no neighbor is
	/// touched. Neighbors are updated through Locate, not Seek, so a change reaches one cell on
	/// each side and goes no further.
	/// </summary>
	public virtual void Seek(CellStyle5 style)
	{
		if (style == null)
		{
			CompareResult = -1;
			return;
		}
		// current is read before CompareResult is reassigned, and its sides are what the border
		// checks below compare against.
		CellStyle5 current = ube();
		SheetContext3 context = Workbook.agqu();
		// When apbr() returns null, apbj(context) is called first, before the style is handed to
		// aayr.
		if (style.apbr() == null)
		{
			style.apbj(context);
		}
		CompareResult = context.tea().aayr(style);
		// Neighbor borders are mirrored only when this context check passes and the style carries
		// the AnyBorder flag; otherwise only CompareResult changes.
		if (!context.tcn().afnp().zsn())
		{
			return;
		}
		if (!style.apbg(RecordFlag.AnyBorder))
		{
			return;
		}
		// The left side is mirrored only when column > 0, the LeftBorder flag is set and bbbj
		// reports false against the cell's current left side. Example: at column 0 this block is
		// skipped even if the left border changed.
		if (column > 0 && style.apbg(RecordFlag.LeftBorder) && !style.apbq().aazn(BorderSide2.Left).bbbj(current.apbq().aazn(BorderSide2.Left)))
		{
			CellValue8 neighbor = Workbook.agpy(row, column - 1);
			// Cells that agpy returns as null, or that report no record, are skipped; this code
			// creates no cell to hold the mirrored border.
			if (neighbor != null && neighbor.HasRecord())
			{
				CellStyle5 neighborStyle = neighbor.ube();
				BorderSide side = style.apbq().aazn(BorderSide2.Left);
				// The neighbor's opposite side always takes the bbbj() value, but bbbf is copied
				// only when that value is non-zero, so clearing a side leaves the neighbor's old
				// bbbf in place.
				neighborStyle.apbq().aazn(BorderSide2.Right).bbbk(side.bbbj());
				if (side.bbbj() != 0)
				{
					neighborStyle.apbq().aazn(BorderSide2.Right).bbbf.gzm(side.bbbf);
				}
				neighbor.Locate(neighborStyle);
			}
		}
		if (row > 0 && style.apbg(RecordFlag.TopBorder) && !style.apbq().aazn(BorderSide2.Top).bbbj(current.apbq().aazn(BorderSide2.Top)))
		{
			CellValue8 neighbor = Workbook.agpy(row - 1, column);
			if (neighbor != null && neighbor.HasRecord())
			{
				CellStyle5 neighborStyle = neighbor.ube();
				BorderSide side = style.apbq().aazn(BorderSide2.Top);
				neighborStyle.apbq().aazn(BorderSide2.Bottom).bbbk(side.bbbj());
				if (side.bbbj() != 0)
				{
					neighborStyle.apbq().aazn(BorderSide2.Bottom).bbbf.gzm(side.bbbf);
				}
				neighbor.Locate(neighborStyle);
			}
		}
		// The bound keeps column + 1 at or below 16383; the bottom block below keeps row + 1 at or
		// below 1048575.
		if (column < 16383 && style.apbg(RecordFlag.RightBorder) && !style.apbq().aazn(BorderSide2.Right).bbbj(current.apbq().aazn(BorderSide2.Right)))
		{
			CellValue8 neighbor = Workbook.agpy(row, column + 1);
			if (neighbor != null && neighbor.HasRecord())
			{
				CellStyle5 neighborStyle = neighbor.ube();
				BorderSide side = style.apbq().aazn(BorderSide2.Right);
				neighborStyle.apbq().aazn(BorderSide2.Left).bbbk(side.bbbj());
				if (side.bbbj() != 0)
				{
					neighborStyle.apbq().aazn(BorderSide2.Left).bbbf.gzm(side.bbbf);
				}
				neighbor.Locate(neighborStyle);
			}
		}
		if (row < 1048575 && style.apbg(RecordFlag.BottomBorder) && !style.apbq().aazn(BorderSide2.Bottom).bbbj(current.apbq().aazn(BorderSide2.Bottom)))
		{
			CellValue8 neighbor = Workbook.agpy(row + 1, column);
			if (neighbor != null && neighbor.HasRecord())
			{
				CellStyle5 neighborStyle = neighbor.ube();
				BorderSide side = style.apbq().aazn(BorderSide2.Bottom);
				neighborStyle.apbq().aazn(BorderSide2.Top).bbbk(side.bbbj());
				if (side.bbbj() != 0)
				{
					neighborStyle.apbq().aazn(BorderSide2.Top).bbbf.gzm(side.bbbf);
				}
				neighbor.Locate(neighborStyle);
			}
		}
	}

	/// <summary>
	/// Sets CompareResult for style without mirroring any borders, which is why Seek and Propagate
	/// call it on neighbors. A null style gives -1.
	/// </summary>
	internal void Locate(CellStyle5 style)
	{
		if (style == null)
		{
			CompareResult = -1;
			return;
		}
		if (style.apbr() == null)
		{
			style.apbj(Workbook.agqu());
		}
		CompareResult = Workbook.agqu().tea().aayr(style);
	}

	/// <summary>
	/// With merge false this is Seek. With merge true, a fresh style built from ComputeIndex()
	/// takes only those fields of style whose RecordFlag is set, grouped under the apcf, apce,
	/// apcd, apcc, apcg and apch checks, and CompareResult comes from that merged result rather
	/// than from style. A null style in merge mode returns and leaves CompareResult unchanged,
	/// unlike the -1 set elsewhere.
	/// </summary>
	public virtual void Propagate(CellStyle5 style, bool merge)
	{
		if (!merge)
		{
			Seek(style);
			return;
		}
		if (style == null)
		{
			return;
		}
		SheetContext3 context = Workbook.agqu();
		if (style.apbr() == null)
		{
			style.apbj(context);
		}
		// result starts from the cell's ComputeIndex() entry, so fields whose flag is clear keep
		// that entry's values.
		CellStyle5 result = new CellStyle5(context);
		result.apbj(context, ComputeIndex());
		if (style.apcf())
		{
			if (style.apbg(RecordFlag.HorizontalAlignment))
			{
				result.apbg(style.apcp());
			}
			if (style.apbg(RecordFlag.VerticalAlignment))
			{
				result.apbj(style.apco());
			}
			if (style.apbg(RecordFlag.WrapText))
			{
				result.apbj(style.apcj());
			}
			if (style.apbg(RecordFlag.Rotation))
			{
				result.apbg(style.apcq());
			}
			if (style.apbg(RecordFlag.ShrinkToFit))
			{
				result.apcb(style.apbz());
			}
			if (style.apbg(RecordFlag.Indent))
			{
				result.apcd(style.apcm());
			}
			if (style.apbg(RecordFlag.ReadingOrder))
			{
				result.apbj(style.apcy());
			}
		}
		if (style.apce())
		{
			if (style.apbg(RecordFlag.FontSize))
			{
				result.apcl().xqd(style.apcl().xqi());
			}
			if (style.apbg(RecordFlag.FontColor))
			{
				result.apbj(RecordFlag.FontColor);
				result.apcl().xpc.gzm(style.apcl().xpc);
			}
			if (style.apbg(RecordFlag.FontName))
			{
				result.apcl().xpr(style.apcl().xpq());
			}
			if (style.apbg(RecordFlag.FontItalic))
			{
				result.apcl().xpu(style.apcl().xqf());
			}
			if (style.apbg(RecordFlag.FontUnderline))
			{
				result.apcl().xpr(style.apcl().xpw());
			}
			if (style.apbg(RecordFlag.FontFamily))
			{
				result.apcl().xqf(style.apcl().xqe());
				result.apcl().xqd(style.apcl().xqd());
			}
			if (style.apbg(RecordFlag.FontBold))
			{
				result.apcl().xpu(style.apcl().xqk());
			}
			if (style.apbg(RecordFlag.FontSubscript))
			{
				result.apcl().xpp(style.apcl().xqa());
			}
			if (style.apbg(RecordFlag.FontStrikethrough))
			{
				result.apcl().xpu(style.apcl().xqh());
			}
			if (style.apbg(RecordFlag.FontSuperscript))
			{
				result.apcl().xpp(style.apcl().xqg());
			}
		}
		if (style.apcd())
		{
			// Read once here; it gates the neighbor updates for all four outer sides.
			bool updateNeighbors = context.tcn().afnp().zsn();
			// Unlike Seek, each side is compared against result, and both bbbk and bbbf are copied
			// onto result unconditionally; only the neighbor copy skips bbbf when the value is
			// zero.
			if (style.apbg(RecordFlag.TopBorder) && !style.apbq().aazn(BorderSide2.Top).bbbj(result.apbq().aazn(BorderSide2.Top)))
			{
				result.apbq().aazn(BorderSide2.Top).bbbk(style.apbq().aazn(BorderSide2.Top).bbbj());
				result.apbq().aazn(BorderSide2.Top).bbbf.gzm(style.apbq().aazn(BorderSide2.Top).bbbf);
				if (row > 0 && updateNeighbors)
				{
					CellValue8 neighbor = Workbook.agpy(row - 1, column);
					if (neighbor != null && neighbor.HasRecord())
					{
						CellStyle5 neighborStyle = neighbor.ube();
						BorderSide side = style.apbq().aazn(BorderSide2.Top);
						neighborStyle.apbq().aazn(BorderSide2.Bottom).bbbk(side.bbbj());
						if (side.bbbj() != 0)
						{
							neighborStyle.apbq().aazn(BorderSide2.Bottom).bbbf.gzm(side.bbbf);
						}
						neighbor.Locate(neighborStyle);
					}
				}
			}
			if (style.apbg(RecordFlag.BottomBorder) && !style.apbq().aazn(BorderSide2.Bottom).bbbj(result.apbq().aazn(BorderSide2.Bottom)))
			{
				result.apbq().aazn(BorderSide2.Bottom).bbbk(style.apbq().aazn(BorderSide2.Bottom).bbbj());
				result.apbq().aazn(BorderSide2.Bottom).bbbf.gzm(style.apbq().aazn(BorderSide2.Bottom).bbbf);
				if (row < 1048575 && updateNeighbors)
				{
					CellValue8 neighbor = Workbook.agpy(row + 1, column);
					if (neighbor != null && neighbor.HasRecord())
					{
						CellStyle5 neighborStyle = neighbor.ube();
						BorderSide side = style.apbq().aazn(BorderSide2.Bottom);
						neighborStyle.apbq().aazn(BorderSide2.Top).bbbk(side.bbbj());
						if (side.bbbj() != 0)
						{
							neighborStyle.apbq().aazn(BorderSide2.Top).bbbf.gzm(side.bbbf);
						}
						neighbor.Locate(neighborStyle);
					}
				}
			}
			if (style.apbg(RecordFlag.LeftBorder) && !style.apbq().aazn(BorderSide2.Left).bbbj(result.apbq().aazn(BorderSide2.Left)))
			{
				result.apbq().aazn(BorderSide2.Left).bbbk(style.apbq().aazn(BorderSide2.Left).bbbj());
				result.apbq().aazn(BorderSide2.Left).bbbf.gzm(style.apbq().aazn(BorderSide2.Left).bbbf);
				if (column > 0 && updateNeighbors)
				{
					CellValue8 neighbor = Workbook.agpy(row, column - 1);
					if (neighbor != null && neighbor.HasRecord())
					{
						CellStyle5 neighborStyle = neighbor.ube();
						BorderSide side = style.apbq().aazn(BorderSide2.Left);
						neighborStyle.apbq().aazn(BorderSide2.Right).bbbk(side.bbbj());
						if (side.bbbj() != 0)
						{
							neighborStyle.apbq().aazn(BorderSide2.Right).bbbf.gzm(side.bbbf);
						}
						neighbor.Locate(neighborStyle);
					}
				}
			}
			if (style.apbg(RecordFlag.RightBorder) && !style.apbq().aazn(BorderSide2.Right).bbbj(result.apbq().aazn(BorderSide2.Right)))
			{
				result.apbq().aazn(BorderSide2.Right).bbbk(style.apbq().aazn(BorderSide2.Right).bbbj());
				result.apbq().aazn(BorderSide2.Right).bbbf.gzm(style.apbq().aazn(BorderSide2.Right).bbbf);
				if (column < 16383 && updateNeighbors)
				{
					CellValue8 neighbor = Workbook.agpy(row, column + 1);
					if (neighbor != null && neighbor.HasRecord())
					{
						CellStyle5 neighborStyle = neighbor.ube();
						BorderSide side = style.apbq().aazn(BorderSide2.Right);
						neighborStyle.apbq().aazn(BorderSide2.Left).bbbk(side.bbbj());
						if (side.bbbj() != 0)
						{
							neighborStyle.apbq().aazn(BorderSide2.Left).bbbf.gzm(side.bbbf);
						}
						neighbor.Locate(neighborStyle);
					}
				}
			}
			// Diagonal sides are copied onto result only and never touch a neighbor.
			if (style.apbg(RecordFlag.DiagonalUpBorder))
			{
				result.apbq().aazn(BorderSide2.DiagonalUp).bbbk(style.apbq().aazn(BorderSide2.DiagonalUp).bbbj());
				result.apbq().aazn(BorderSide2.DiagonalUp).bbbf.gzm(style.apbq().aazn(BorderSide2.DiagonalUp).bbbf);
			}
			if (style.apbg(RecordFlag.DiagonalDownBorder))
			{
				result.apbq().aazn(BorderSide2.DiagonalDown).bbbk(style.apbq().aazn(BorderSide2.DiagonalDown).bbbj());
				result.apbq().aazn(BorderSide2.DiagonalDown).bbbf.gzm(style.apbq().aazn(BorderSide2.DiagonalDown).bbbf);
			}
		}
		// Both apcc() and the NumberFormat flag are required; apbt then reads apcx() from result
		// after apbg has set it.
		if (style.apcc() && style.apbg(RecordFlag.NumberFormat))
		{
			result.apbg(style.apcs(), style.apcw());
			result.apbt(result.apcx());
		}
		if (style.apcg())
		{
			// apcg(true) is set whenever the group check passes, even if none of the three fill
			// flags are present.
			result.apcg(true);
			if (style.apbg(RecordFlag.FillPattern))
			{
				result.apbj(style.apbo());
			}
			if (style.apbg(RecordFlag.FillForegroundColor))
			{
				result.apap.gzm(style.apap);
				// The color is copied with gzm and its flag set on result with apbj, as for the
				// font color above.
				result.apbj(RecordFlag.FillForegroundColor);
			}
			if (style.apbg(RecordFlag.FillBackgroundColor))
			{
				result.apao.gzm(style.apao);
				result.apbj(RecordFlag.FillBackgroundColor);
			}
		}
		if (style.apch())
		{
			if (style.apbg(RecordFlag.Locked))
			{
				result.apbq(style.apct());
			}
			if (style.apbg(RecordFlag.Hidden))
			{
				result.apcx(style.apbg());
			}
		}
		// Only the merged result reaches aayr; the incoming style is not stored.
		CompareResult = Workbook.agqu().tea().aayr(result);
	}

	/// <summary>
	/// Passes style, the cell's current style and format to NameValidator2.bbjf, then takes
	/// CompareResult from current, not from style. A null style gives -1, and no neighbor borders
	/// are touched.
	/// </summary>
	public virtual void Lookup(CellStyle5 style, CellFormat4 format)
	{
		if (style == null)
		{
			CompareResult = -1;
			return;
		}
		if (style.apbr() == null)
		{
			// As in Seek and Locate, a style whose apbr() is null gets apbj before use.
			style.apbj(Workbook.agqu());
		}
		CellStyle5 current = ube();
		NameValidator2.bbjf(style, current, format);
		CompareResult = Workbook.agqu().tea().aayr(current);
	}
}
