internal partial class Cell5
{
	/// <summary>
	/// Resolve sets CompareResult to -1 for a null style and then returns without using the
	/// workbook. Otherwise it first binds the style to the workbook's shared context, and only then
	/// passes it to aayc and stores the result. CopyElement uses it to update the records of
	/// neighbouring cells.
	/// </summary>
	internal void Resolve(CellStyle4 style)
	{
		if (style == null)
		{
			this.CompareResult = -1;
			return;
		}
		// A style is given the context only when apbb() returns null, so a style that is already
		// bound keeps its existing binding.
		if (style.apbb() == null)
		{
			style.apat(this.workbook.agqe());
		}
		this.CompareResult = this.workbook.agqe().tdl().aayc(style);
	}

	/// <summary>
	/// When applyToNeighbours is false, the whole call, including a null source, goes to
	/// MergeRecord. Otherwise it builds a new style from this cell's slot and copies the flagged
	/// properties from the source onto it. It may push border edges to adjacent cells, then stores
	/// aayc(target) in CompareResult.
	/// </summary>
	public virtual void CopyElement(CellStyle4 source, bool applyToNeighbours)
	{
		if (!applyToNeighbours)
		{
			this.MergeRecord(source);
			return;
		}
		// A null source on this path returns early and leaves CompareResult unchanged.
		if (source == null)
		{
			return;
		}
		SheetContext3 context = this.workbook.agqe();
		if (source.apbb() == null)
		{
			source.apat(context);
		}
		// The target is set up from the context and ComputeSlot(). Any property the source does
		// not flag keeps the value that setup gave it.
		CellStyle4 target = new CellStyle4(context);
		target.apat(context, this.ComputeSlot());

		// Each group check (apbp, apbo, apbn, apbm, apbq, apbr) guards a block. Inside a block, a
		// field is copied only when apaq returns true for its RecordKind. For example, a source
		// that flags only WrapText changes only that field on the target.
		if (source.apbp())
		{
			if (source.apaq(RecordKind.HorizontalAlignment))
			{
				target.apaq(source.apbz());
			}
			if (source.apaq(RecordKind.VerticalAlignment))
			{
				target.apat(source.apby());
			}
			if (source.apaq(RecordKind.WrapText))
			{
				target.apat(source.apbt());
			}
			if (source.apaq(RecordKind.Rotation))
			{
				target.apaq(source.apca());
			}
			if (source.apaq(RecordKind.Indent))
			{
				target.apbl(source.apbj());
			}
			if (source.apaq(RecordKind.ShrinkToFit))
			{
				target.apbn(source.apbw());
			}
			if (source.apaq(RecordKind.ReadingOrder))
			{
				target.apat(source.apci());
			}
		}

		if (source.apbo())
		{
			if (source.apaq(RecordKind.FontSize))
			{
				target.apbv().xpo(source.apbv().xpt());
			}
			if (source.apaq(RecordKind.FontColor))
			{
				// The target's FontColor flag is set explicitly before the colour is copied with
				// gyx. PatternColor and BackgroundColor use the same pair of calls, but set the
				// flag after the copy.
				target.apat(RecordKind.FontColor);
				target.apbv().xon.gyx(source.apbv().xon);
			}
			if (source.apaq(RecordKind.FontName))
			{
				target.apbv().xpc(source.apbv().xpb());
			}
			if (source.apaq(RecordKind.FontItalic))
			{
				target.apbv().xpf(source.apbv().xpq());
			}
			if (source.apaq(RecordKind.FontFamily))
			{
				target.apbv().xpc(source.apbv().xph());
			}
			if (source.apaq(RecordKind.FontScript))
			{
				// FontScript copies two values: xpp goes into xpq, and xpo goes into xpo.
				target.apbv().xpq(source.apbv().xpp());
				target.apbv().xpo(source.apbv().xpo());
			}
			if (source.apaq(RecordKind.FontBold))
			{
				target.apbv().xpf(source.apbv().xpv());
			}
			if (source.apaq(RecordKind.FontUnderline))
			{
				target.apbv().xpa(source.apbv().xpl());
			}
			if (source.apaq(RecordKind.FontStrikeout))
			{
				target.apbv().xpf(source.apbv().xps());
			}
			if (source.apaq(RecordKind.FontCharSet))
			{
				target.apbv().xpa(source.apbv().xpr());
			}
		}

		if (source.apbn())
		{
			// The neighbour setting is read once here, and all four edge blocks below use it.
			bool updateNeighbours = context.tby().afmz().zry();

			// An edge is copied only when it is flagged and bbar, called against the target's same
			// edge, returns false. When bbar returns true, neither the target nor the neighbour is
			// touched.
			if (source.apaq(RecordKind.TopBorder) && !source.apba().aayy(PropertyKind3.Top).bbar(target.apba().aayy(PropertyKind3.Top)))
			{
				target.apba().aayy(PropertyKind3.Top).bbas(source.apba().aayy(PropertyKind3.Top).bbar());
				target.apba().aayy(PropertyKind3.Top).bban.gyx(source.apba().aayy(PropertyKind3.Top).bban);
				// The Row > 0 test keeps agpi from being asked for row -1. For example, a Top edge
				// on cell (5,2) sets the Bottom edge of cell (4,2). That neighbour is skipped if
				// it is null or has no slot.
				if (this.Row > 0 && updateNeighbours)
				{
					Cell5 above = this.workbook.agpi(this.Row - 1, this.Column);
					if (above != null && above.HasSlot())
					{
						CellStyle4 aboveStyle = above.NewRecord();
						AttributeValue top = source.apba().aayy(PropertyKind3.Top);
						aboveStyle.apba().aayy(PropertyKind3.Bottom).bbas(top.bbar());
						// A zero edge value copies no bban colour, so setting the edge to 0 leaves
						// the neighbour's colour as it was.
						if (top.bbar() != 0)
						{
							aboveStyle.apba().aayy(PropertyKind3.Bottom).bban.gyx(top.bban);
						}
						// The neighbour's own CompareResult is recomputed through Resolve before
						// this cell's result is set.
						above.Resolve(aboveStyle);
					}
				}
			}

			if (source.apaq(RecordKind.BottomBorder) && !source.apba().aayy(PropertyKind3.Bottom).bbar(target.apba().aayy(PropertyKind3.Bottom)))
			{
				target.apba().aayy(PropertyKind3.Bottom).bbas(source.apba().aayy(PropertyKind3.Bottom).bbar());
				target.apba().aayy(PropertyKind3.Bottom).bban.gyx(source.apba().aayy(PropertyKind3.Bottom).bban);
				// This mirrors the Top case for the cell below: its Top edge receives this cell's
				// Bottom edge, with the row bound checked before Row + 1 is used.
				if (this.Row < 1048575 && updateNeighbours)
				{
					Cell5 below = this.workbook.agpi(this.Row + 1, this.Column);
					if (below != null && below.HasSlot())
					{
						CellStyle4 belowStyle = below.NewRecord();
						AttributeValue bottom = source.apba().aayy(PropertyKind3.Bottom);
						belowStyle.apba().aayy(PropertyKind3.Top).bbas(bottom.bbar());
						if (bottom.bbar() != 0)
						{
							belowStyle.apba().aayy(PropertyKind3.Top).bban.gyx(bottom.bban);
						}
						below.Resolve(belowStyle);
					}
				}
			}

			if (source.apaq(RecordKind.LeftBorder) && !source.apba().aayy(PropertyKind3.Left).bbar(target.apba().aayy(PropertyKind3.Left)))
			{
				target.apba().aayy(PropertyKind3.Left).bbas(source.apba().aayy(PropertyKind3.Left).bbar());
				target.apba().aayy(PropertyKind3.Left).bban.gyx(source.apba().aayy(PropertyKind3.Left).bban);
				// This mirrors the Top case sideways: the left neighbour's Right edge gets this
				// cell's Left edge, and only when Column is above 0.
				if (this.Column > 0 && updateNeighbours)
				{
					Cell5 left = this.workbook.agpi(this.Row, this.Column - 1);
					if (left != null && left.HasSlot())
					{
						CellStyle4 leftStyle = left.NewRecord();
						AttributeValue leftEdge = source.apba().aayy(PropertyKind3.Left);
						leftStyle.apba().aayy(PropertyKind3.Right).bbas(leftEdge.bbar());
						if (leftEdge.bbar() != 0)
						{
							leftStyle.apba().aayy(PropertyKind3.Right).bban.gyx(leftEdge.bban);
						}
						left.Resolve(leftStyle);
					}
				}
			}

			if (source.apaq(RecordKind.RightBorder) && !source.apba().aayy(PropertyKind3.Right).bbar(target.apba().aayy(PropertyKind3.Right)))
			{
				target.apba().aayy(PropertyKind3.Right).bbas(source.apba().aayy(PropertyKind3.Right).bbar());
				target.apba().aayy(PropertyKind3.Right).bban.gyx(source.apba().aayy(PropertyKind3.Right).bban);
				// The right neighbour's Left edge gets this cell's Right edge, and Column must be
				// below 16383.
				if (this.Column < 16383 && updateNeighbours)
				{
					Cell5 right = this.workbook.agpi(this.Row, this.Column + 1);
					if (right != null && right.HasSlot())
					{
						CellStyle4 rightStyle = right.NewRecord();
						AttributeValue rightEdge = source.apba().aayy(PropertyKind3.Right);
						rightStyle.apba().aayy(PropertyKind3.Left).bbas(rightEdge.bbar());
						if (rightEdge.bbar() != 0)
						{
							rightStyle.apba().aayy(PropertyKind3.Left).bban.gyx(rightEdge.bban);
						}
						right.Resolve(rightStyle);
					}
				}
			}

			// Diagonal edges are copied whenever they are flagged. They skip the bbar comparison
			// and never touch neighbouring cells.
			if (source.apaq(RecordKind.DiagonalUpBorder))
			{
				target.apba().aayy(PropertyKind3.DiagonalUp).bbas(source.apba().aayy(PropertyKind3.DiagonalUp).bbar());
				target.apba().aayy(PropertyKind3.DiagonalUp).bban.gyx(source.apba().aayy(PropertyKind3.DiagonalUp).bban);
			}
			if (source.apaq(RecordKind.DiagonalDownBorder))
			{
				target.apba().aayy(PropertyKind3.DiagonalDown).bbas(source.apba().aayy(PropertyKind3.DiagonalDown).bbar());
				target.apba().aayy(PropertyKind3.DiagonalDown).bban.gyx(source.apba().aayy(PropertyKind3.DiagonalDown).bban);
			}
		}

		// The number format needs both the apbm group and the NumberFormat flag. After apaq(apcc,
		// apcg), apbd is fed the target's own apch(), so the value depends on what the target
		// holds at that point.
		if (source.apbm() && source.apaq(RecordKind.NumberFormat))
		{
			target.apaq(source.apcc(), source.apcg());
			target.apbd(target.apch());
		}

		if (source.apbq())
		{
			// apbq(true) is set on the target whenever the source has this group, even if none of
			// the three fill kinds is flagged.
			target.apbq(true);
			if (source.apaq(RecordKind.FillPattern))
			{
				target.apat(source.apay());
			}
			if (source.apaq(RecordKind.PatternColor))
			{
				target.aozz.gyx(source.aozz);
				target.apat(RecordKind.PatternColor);
			}
			if (source.apaq(RecordKind.BackgroundColor))
			{
				target.aozy.gyx(source.aozy);
				target.apat(RecordKind.BackgroundColor);
			}
		}

		if (source.apbr())
		{
			if (source.apaq(RecordKind.Locked))
			{
				target.apba(source.apcd());
			}
			if (source.apaq(RecordKind.Hidden))
			{
				target.apch(source.apaq());
			}
		}

		// This runs after every copy and every neighbour Resolve, so this cell's result reflects
		// the finished target.
		this.CompareResult = this.workbook.agqe().tdl().aayc(target);
	}

	/// <summary>
	/// ResolveToSink handles null and binding the same way as Resolve. It then has TextHelper2.bbin
	/// fill a new result style from the input style and options, and that result, not the input,
	/// goes to aayc.
	/// </summary>
	public virtual void ResolveToSink(CellStyle4 style, ApplyOptions options)
	{
		if (style == null)
		{
			this.CompareResult = -1;
			return;
		}
		if (style.apbb() == null)
		{
			style.apat(this.workbook.agqe());
		}
		CellStyle4 result = __nc75cb66ae28d8ebc6eded002();
		TextHelper2.bbin(style, result, options);
		this.CompareResult = this.workbook.agqe().tdl().aayc(result);
	}
}
