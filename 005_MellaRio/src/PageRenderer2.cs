internal partial class PageRenderer2
{
	/// <summary>
	/// Picks one of two layout paths from rog().tby().afof(). True runs ApplyWorksheetLayout and
	/// false runs ApplyPrimaryLayout; flag is passed on to whichever one runs.
	/// </summary>
	internal void Apply(SheetContext2 context, bool flag)
	{
		if (context.rog().tby().afof())
		{
			ApplyWorksheetLayout(context, flag);
			return;
		}
		ApplyPrimaryLayout(context, flag);
	}

	private void ApplyPrimaryLayout(SheetContext2 context, bool flag)
	{
		// The scope is disposed in the outer finally, so it is released even on the early return
		// when abmw yields no layout.
		DisposableScope scope = new DisposableScope(null);
		try
		{
			LayoutContext layout = null;
			try
			{
				// Every later step reads this layout. A null result ends the method before
				// anything is written to context.
				layout = scope.abmw(context);
				if (layout == null)
				{
					return;
				}
				System.Drawing.Rectangle outer = layout.__n4fc82b26aecb47d2868c4efb();
				System.Drawing.Rectangle inner = layout.ahbi().ComputeScaledArea();
				// ahbo() decides whether ror() gets the inner or the outer rectangle here. The
				// abad call that follows always receives the inner one.
				if (layout.ahbo())
				{
					context.ror().__n4e07408562bedb8b60ce05c1(inner.X, inner.Y, inner.Width, inner.Height);
				}
				else
				{
					context.ror().__n4e07408562bedb8b60ce05c1(outer.X, outer.Y, outer.Width, outer.Height);
				}
				context.ror().abad(inner.X, inner.Y, inner.Width, inner.Height);
				System.Drawing.Rectangle plotArea = layout.ahbg().avcm().ComputeScaledArea();
				BinaryWriter2 writer = context.rnt();
				writer.__n4e07408562bedb8b60ce05c1(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
				// ApplyAxes runs before the per-axis ApplyFormat calls below. Where a later call
				// writes the same member, such as twt, the later value is the one kept.
				ApplyAxes(context, layout);
				ApplyFormat(context.rou(), (ElementReader)layout.ahbj());
				ApplyFormat(context.rot(), layout.__ne7f6c011776e8db7cd330b54(), layout.__n7a61b53701befdae0eeeffae());
				ApplyFormat(context.rov(), (ElementReader)layout.ahbk());
				ApplyFormat(context.rox(), layout.__n7902699be42c8a8e46fbbb45(), layout.__n7a61b53701befdae0eeeffae());
				TextElement2 title = context.roq();
				if (title != null)
				{
					// Text is copied only when adww() is true and the layout text is non-empty.
					// The copy comes before the adws() check, so a title that receives text here
					// is also positioned below.
					if (title.adww() && layout.__n3d914f9348c9cc0ff8a79716().__nd4735e3a265e16eee03f5971() != "")
					{
						title.adwt(layout.__n3d914f9348c9cc0ff8a79716().__nd4735e3a265e16eee03f5971());
					}
					if (title.adws() != null && title.adws() != "")
					{
						// The title gets the unscaled default area through rjw and the scaled area
						// through the four-argument call. The two single-argument calls then
						// repeat the scaled X and Y.
						System.Drawing.Rectangle defaultArea = layout.ahbm().kjc().ComputeDefaultArea();
						title.rjw(defaultArea.X, defaultArea.Y, defaultArea.Width, defaultArea.Height);
						System.Drawing.Rectangle scaledArea = layout.ahbm().kjc().ComputeScaledArea();
						title.__n4e07408562bedb8b60ce05c1(scaledArea.X, scaledArea.Y, scaledArea.Width, scaledArea.Height);
						title.__n4e07408562bedb8b60ce05c1(scaledArea.X);
						title.rjw(scaledArea.Y);
					}
				}
				// Chart data is applied last, after the rectangles, axes and title are set.
				ApplyChartData(context.roo(), layout.ahbh());
			}
			finally
			{
				// Runs when the body finishes, returns early or throws after layout was assigned.
				// When abmw returned null there is nothing to release here.
				if (layout != null)
				{
					if (layout.__n5feceb66ffc86f38d952786c() != null)
					{
						layout.__n5feceb66ffc86f38d952786c().__n624b60c58c9d8bfb6ff1886c();
					}
				}
			}
		}
		finally
		{
			if (scope != null)
			{
				((System.IDisposable)scope).Dispose();
			}
		}
	}

	/// <summary>
	/// Gives each of the four axis entries of context its matching range from layout, in the order
	/// rot, rox, rou, rov.
	/// </summary>
	private void ApplyAxes(SheetContext2 context, LayoutContext layout)
	{
		ApplyFormat(context.rot(), layout.__n4a44dc15364204a80fe80e90());
		ApplyFormat(context.rox(), layout.ahbd());
		ApplyFormat(context.rou(), layout.ahbj());
		ApplyFormat(context.rov(), layout.ahbk());
	}

	private void ApplyFormat(CellData2 data, AxisRange range)
	{
		// twt is set before the text check, so the axis gets this value even when it has no text
		// element.
		data.twt(UnitConverter2.kjq(range.oyt()));
		TextElement2 text = data.txl();
		if (text == null)
		{
			return;
		}
		// Text is copied only when adww() is true and the range's text is non-empty; positioning
		// below depends on the text being non-empty after this step.
		if (text.adww() && range.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
		{
			text.adwt(range.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());
		}
		if (text.adws() != null && text.adws() != "")
		{
			// The default bounds are rescaled with integer arithmetic, which truncates. X and
			// Width are divided by __nd4735e3a265e16eee03f5971() and Y and Height by
			// __nc6f3ac57944a531490cd3990(). Example: X = 500 with divisor 3000 gives 2000000 /
			// 3000 = 666.
			System.Drawing.Rectangle rectangle = range.oyy().kjc().defaultBounds;
			rectangle.X = rectangle.X * 4000 / range.oyr().__nd4735e3a265e16eee03f5971();
			rectangle.Y = rectangle.Y * 4000 / range.oyr().__nc6f3ac57944a531490cd3990();
			rectangle.Width = rectangle.Width * 4000 / range.oyr().__nd4735e3a265e16eee03f5971();
			rectangle.Height = rectangle.Height * 4000 / range.oyr().__nc6f3ac57944a531490cd3990();
			text.rjw(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			// The scaled area is taken as computed by ComputeScaledArea, without the division
			// above.
			System.Drawing.Rectangle rectangle2 = range.oyy().kjc().ComputeScaledArea();
			text.__n4e07408562bedb8b60ce05c1(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
			text.__n4e07408562bedb8b60ce05c1(rectangle2.X);
			text.rjw(rectangle2.Y);
		}
	}

	/// <summary>
	/// Follows the same steps as ApplyPrimaryLayout but reads a Worksheet3 from abmx. It adds
	/// plot-area metrics, axis text and element formatting after the layout rectangles are set.
	/// </summary>
	private void ApplyWorksheetLayout(SheetContext2 context, bool flag)
	{
		DisposableScope scope = new DisposableScope(null);
		try
		{
			Worksheet3 sheet = null;
			try
			{
				sheet = scope.abmx(context);
				if (sheet == null)
				{
					return;
				}
				System.Drawing.Rectangle outer = sheet.alej();
				System.Drawing.Rectangle inner = sheet.aldr().hjv();
				if (sheet.alea())
				{
					context.ror().__n4e07408562bedb8b60ce05c1(inner.X, inner.Y, inner.Width, inner.Height);
				}
				else
				{
					context.ror().__n4e07408562bedb8b60ce05c1(outer.X, outer.Y, outer.Width, outer.Height);
				}
				context.ror().abad(inner.X, inner.Y, inner.Width, inner.Height);
				System.Drawing.Rectangle plotArea = sheet.aldp().rwx().hjv();
				BinaryWriter2 writer = context.rnt();
				writer.__n4e07408562bedb8b60ce05c1(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
				ApplyFormat(context.rou(), (ElementReader)sheet.alds());
				ApplyFormat(context.rot(), sheet.__ne7f6c011776e8db7cd330b54(), sheet.__n7a61b53701befdae0eeeffae());
				ApplyFormat(context.rov(), (ElementReader)sheet.aldt());
				ApplyFormat(context.rox(), sheet.__n96061e92f58e4bdcdee73df3(), sheet.__n7a61b53701befdae0eeeffae());
				// ApplyPlotArea does nothing unless sheet.alea() is true, the same flag that chose
				// the inner rectangle above.
				ApplyPlotArea(context, sheet);
				TextElement2 title = context.roq();
				if (title != null)
				{
					if (title.adww() && sheet.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971() != "")
					{
						title.adwt(sheet.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971());
					}
					if (title.adws() != null && title.adws() != "")
					{
						System.Drawing.Rectangle defaultArea = sheet.aldv().alag().hjw();
						title.rjw(defaultArea.X, defaultArea.Y, defaultArea.Width, defaultArea.Height);
						System.Drawing.Rectangle scaledArea = sheet.aldv().alag().hjv();
						title.__n4e07408562bedb8b60ce05c1(scaledArea.X, scaledArea.Y, scaledArea.Width, scaledArea.Height);
					}
				}
				// Axis text is placed after the title, one call per axis in the same order as
				// ApplyAxes.
				ApplyAxisText(context.rot(), sheet.__n3fdba35f04dc8c462986c992());
				ApplyAxisText(context.rox(), sheet.aldm());
				ApplyAxisText(context.rou(), sheet.alds());
				ApplyAxisText(context.rov(), sheet.aldt());
				// Element formatting runs last, so its border, fill and series settings are
				// written after all positions.
				ApplyElementFormatting(context, sheet);
			}
			finally
			{
				if (sheet != null)
				{
					if (sheet.__n5feceb66ffc86f38d952786c() != null)
					{
						sheet.__n5feceb66ffc86f38d952786c().__n624b60c58c9d8bfb6ff1886c();
					}
				}
			}
		}
		finally
		{
			if (scope != null)
			{
				((System.IDisposable)scope).Dispose();
			}
		}
	}

	/// <summary>
	/// Works like ApplyFormat(CellData2, AxisRange), but it sets no twt and makes no single-value
	/// calls. It returns at once when the axis has no text element.
	/// </summary>
	private void ApplyAxisText(CellData2 data, AxisScale scale)
	{
		TextElement2 text = data.txl();
		if (text == null)
		{
			return;
		}
		if (text.adww() && scale.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
		{
			text.adwt(scale.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());
		}
		if (text.adws() != null && text.adws() != "")
		{
			// Integer rescale that truncates. X and Width are divided by
			// arts().__nd4735e3a265e16eee03f5971() and Y and Height by
			// arts().__n4e07408562bedb8b60ce05c1().
			System.Drawing.Rectangle rectangle = scale.arty().alag().hix;
			rectangle.X = rectangle.X * 4000 / scale.arts().__nd4735e3a265e16eee03f5971();
			rectangle.Y = rectangle.Y * 4000 / scale.arts().__n4e07408562bedb8b60ce05c1();
			rectangle.Width = rectangle.Width * 4000 / scale.arts().__nd4735e3a265e16eee03f5971();
			rectangle.Height = rectangle.Height * 4000 / scale.arts().__n4e07408562bedb8b60ce05c1();
			text.rjw(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			System.Drawing.Rectangle rectangle2 = scale.arty().alag().hjv();
			text.__n4e07408562bedb8b60ce05c1(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
		}
	}

	/// <summary>
	/// The reader's __n4e07408562bedb8b60ce05c1() value gates txb. txb is copied when data.tyc() is
	/// 0 or that value is 1, and then only if data.tyb() is true.
	/// </summary>
	private void ApplyFormat(CellData2 data, ElementReader reader, bool flag)
	{
		if ((int)data.tyc() == 0 || reader.__n4e07408562bedb8b60ce05c1() == (Alignment3)1)
		{
			if (data.tyb())
			{
				data.txb(reader.__n535fa30d7e25dd8a49f15367());
			}
		}
		data.twt(reader.__n8527a891e224136950ff32ca());
		data.twz((object)reader.__nb17ef6d19c7a5b1ee83b907c());
		// For any value other than 0, the alignments mapped through ToAlignment are also written.
		if (reader.__n4e07408562bedb8b60ce05c1() != (Alignment3)0)
		{
			data.twz(ToAlignment(reader.__ne629fa6598d732768f7c726b()));
			data.txc(ToAlignment(reader.__nd4735e3a265e16eee03f5971()));
		}
		data.txl(reader.__n4ec9599fc203d176a301536c());
		data.txc((object)reader.__nf5ca38f748a1d6eaf726b8a4());
		// Checked again after the plain twt copy above, so for a non-zero value twt ends with the
		// mapped alignment.
		if (reader.__n4e07408562bedb8b60ce05c1() != (Alignment3)0)
		{
			data.twt(ToAlignment(reader.__n9400f1b21cb527d7fa3d3eab()));
		}
	}

	/// <summary>
	/// txh is always copied. Each of the other four members is copied only when data's matching
	/// flag (txe, txf, txc, twx) is true.
	/// </summary>
	private void ApplyFormat(CellData2 data, ElementReader reader)
	{
		data.txh(reader.__n19581e27de7ced00ff1ce50b());
		if (data.txe())
		{
			data.twt(reader.__n8527a891e224136950ff32ca());
		}
		if (data.txf())
		{
			data.twz((object)reader.__nb17ef6d19c7a5b1ee83b907c());
		}
		if (data.txc())
		{
			data.txl(reader.__n4ec9599fc203d176a301536c());
		}
		if (data.twx())
		{
			data.txc((object)reader.__nf5ca38f748a1d6eaf726b8a4());
		}
	}

	/// <summary>
	/// An index at or past Count gives null without a search. Otherwise the element at position
	/// index is returned directly when its __n5feceb66ffc86f38d952786c() equals index, and a range
	/// search runs when it does not.
	/// </summary>
	private DataSeries FindSeries(SeriesList seriesList, int index)
	{
		if (index >= seriesList.Count)
		{
			return null;
		}
		DataSeries series = seriesList.ovd(index);
		if (series.__n5feceb66ffc86f38d952786c() != index)
		{
			return FindSeries(seriesList, index, 0, seriesList.Count - 1);
		}
		return series;
	}

	/// <summary>
	/// Recursive search over positions low through high, comparing index with agwm(). It relies on
	/// the entries being in ascending order of agwm(), and returns null when no entry matches.
	/// </summary>
	private DataSeries FindSeries(SeriesList seriesList, int index, int low, int high)
	{
		switch (high - low)
		{
		case 0:
		{
			DataSeries single = seriesList.ovd(low);
			if (index != single.agwm())
			{
				return null;
			}
			return single;
		}
		case 1:
		{
			DataSeries lowSeries = seriesList.ovd(low);
			DataSeries highSeries = seriesList.ovd(high);
			if (index == lowSeries.agwm())
			{
				return lowSeries;
			}
			if (index == highSeries.agwm())
			{
				return highSeries;
			}
			return null;
		}
		default:
		{
			// Both ends are checked before the middle, so each recursive range leaves them out.
			// Example: low 0, high 6, middle 3; an index above agwm() at 3 and below the one at 6
			// searches 4 through 5.
			DataSeries first = seriesList.ovd(low);
			DataSeries last = seriesList.ovd(high);
			if (index > last.agwm())
			{
				return null;
			}
			if (index == last.agwm())
			{
				return last;
			}
			if (index <= first.agwm())
			{
				return index == first.agwm() ? first : null;
			}
			int middle = (high + low) / 2;
			DataSeries middleSeries = seriesList.ovd(middle);
			if (index > middleSeries.agwm())
			{
				// When middle sits next to high, no position lies strictly between them, and high
				// is already ruled out, so the result is null.
				if (high - middle != 1)
				{
					return FindSeries(seriesList, index, middle + 1, high - 1);
				}
				return null;
			}
			if (index == middleSeries.agwm())
			{
				return middleSeries;
			}
			// The same holds below the middle: low is already ruled out, so adjacent positions
			// leave nothing to search.
			if (middle - low != 1)
			{
				return FindSeries(seriesList, index, low + 1, middle - 1);
			}
			return null;
		}
		}
	}

	/// <summary>
	/// Scales each coordinate by 4000 over the cells' dimension in float, then rounds to nearest by
	/// adding 0.5 before the cast. Example: X = 2 with divisor 3000 gives 2.667 + 0.5 = 3.17, so 3.
	/// </summary>
	private System.Drawing.Rectangle ToChartUnits(System.Drawing.Rectangle bounds, CellList cells)
	{
		System.Drawing.Rectangle result = System.Drawing.Rectangle.Empty;
		result.X = (int)(bounds.X * 4000f / cells.__nd4735e3a265e16eee03f5971() + 0.5);
		result.Y = (int)(bounds.Y * 4000f / cells.__n4e07408562bedb8b60ce05c1() + 0.5);
		result.Width = (int)(bounds.Width * 4000f / cells.__nd4735e3a265e16eee03f5971() + 0.5);
		result.Height = (int)(bounds.Height * 4000f / cells.__n4e07408562bedb8b60ce05c1() + 0.5);
		return result;
	}

	private void ApplyPlotArea(SheetContext2 context, Worksheet3 sheet)
	{
		if (!sheet.alea())
		{
			return;
		}
		// Each model value is scaled by 4000 over the sheet's width-side or height-side divisor
		// and rounded by adding 0.5.
		ElementModel model = context.rpq();
		LayoutMetrics metrics = sheet.aldw();
		model.orb((int)(metrics.agtq() * 4000f / sheet.__nd4735e3a265e16eee03f5971() + 0.5));
		// The vertical value is agtm minus half of agtp, then scaled. Example: agtm 100, agtp 40,
		// divisor 1000 gives (100 - 20) * 4 + 0.5 = 320.5, so 320.
		model.ord((int)((metrics.agtm() - metrics.agtp() / 2f) * 4000f / sheet.__n4e07408562bedb8b60ce05c1() + 0.5));
		model.ore((int)(metrics.agtn() * 4000f / sheet.__nd4735e3a265e16eee03f5971() + 0.5));
		model.orc((int)(metrics.agtp() * 4000f / sheet.__n4e07408562bedb8b60ce05c1() + 0.5));
		model.ora((int)(metrics.agto() * 4000f / sheet.__nd4735e3a265e16eee03f5971() + 0.5));
	}

	/// <summary>
	/// Maps 2 to 1 and 3 to 2; every other value maps to 0.
	/// </summary>
	private AlignmentKind4 ToAlignment(ScaleInfo scale)
	{
		switch (scale)
		{
		case (ScaleInfo)2:
			return (AlignmentKind4)1;
		case (ScaleInfo)3:
			return (AlignmentKind4)2;
		default:
			return (AlignmentKind4)0;
		}
	}

	internal void Apply(SheetContext2 context)
	{
		// RenderMode 1 goes to the frame layout; every other value goes to ApplyDefaultLayout.
		if (context.rqs() == (RenderMode)1)
		{
			ApplyFrameLayout(context);
			return;
		}
		ApplyDefaultLayout(context);
	}

	private void ApplyFrameLayout(SheetContext2 context)
	{
		DisposableScope scope = new DisposableScope(null);
		try
		{
			// abmn is set before abmx is called, so it is in place for that call.
			scope.abmn = true;
			Worksheet3 sheet = null;
			try
			{
				sheet = scope.abmx(context);
				if (sheet == null)
				{
					return;
				}
				ApplyElementFormatting(context, sheet);
				// Only when aldr().__n4fc82b26aecb47d2868c4efb() is false and
				// sheet.__n535fa30d7e25dd8a49f15367() is true: rop's text is cleared and its
				// bounds set to zero. ror then takes the outer bounds from alej() and, through
				// abad, the inner area from aldr().
				if (!sheet.aldr().__n4fc82b26aecb47d2868c4efb() && sheet.__n535fa30d7e25dd8a49f15367())
				{
					context.rop().adwt("");
					context.rop().__n4e07408562bedb8b60ce05c1(0, 0, 0, 0);
					System.Drawing.Rectangle bounds = sheet.alej();
					context.ror().__n4e07408562bedb8b60ce05c1(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					bounds = sheet.aldr().hjv();
					context.ror().abad(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				}
			}
			finally
			{
				if (sheet != null)
				{
					if (sheet.__n5feceb66ffc86f38d952786c() != null)
					{
						sheet.__n5feceb66ffc86f38d952786c().__n624b60c58c9d8bfb6ff1886c();
					}
				}
			}
		}
		finally
		{
			if (scope != null)
			{
				((System.IDisposable)scope).Dispose();
			}
		}
	}

	private void ApplyElementFormatting(SheetContext2 context, Worksheet3 sheet)
	{
		if (sheet == null)
		{
			return;
		}
		// Evaluated once, before the formatting calls; the check at the end uses this stored
		// value.
		bool filtered = CellFilter.ammp(context.rom());
		ApplyFormat((BorderStyle3)context.ros(), sheet.aldn(), context);
		ApplyFormat((BorderStyle3)context.ror(), sheet.aldr(), context);
		ApplyFormat((BorderStyle3)context.rnt(), sheet.aldp().rwx(), context);
		if (context.roq() != null)
		{
			// The title's border and fill are formatted only when roq() exists.
			ApplyFormat((BorderStyle3)context.rop(), sheet.aldv().alag(), context);
		}
		ApplyFormat(context.rot(), sheet.__n3fdba35f04dc8c462986c992());
		ApplyFormat(context.rox(), sheet.aldm());
		ApplyFormat(context.rou(), sheet.alds());
		ApplyFormat(context.rov(), sheet.aldt());
		ApplySeriesFormatting(context.roo(), sheet.aldq(), sheet);
		if (!filtered)
		{
			return;
		}
		// Runs after ror's border was formatted above. If its rjq() still reports oqi() of 0, it
		// is given oqf((BooleanKind)1).
		if ((int)context.ror().rjq().oqi() == 0)
		{
			context.ror().rjq().oqf((BooleanKind)1);
		}
		ApplyFormat((CellFontInfo)context.rpq(), sheet.aldx().agtk());
		ApplyFormat(context.rpq().oqs(), sheet.aldx().agtj(), context);
		ApplyFormat((CellFontInfo)context.rpn(), sheet.__nef2d127de37b942baad06145().bbhj());
		ApplyFormat(context.rpn().oqs(), sheet.__nef2d127de37b942baad06145().bbhi(), context);
	}

	private void ApplyFormat(BorderStyle3 style, BorderModel border, SheetContext2 context)
	{
		ApplyFormat(style.rjq(), border.hjm());
		ApplyFormat(style.rjo(), border.hjn(), context);
	}

	/// <summary>
	/// Does nothing when font.oqi() is non-zero. For element kinds 8, 9, 10, 12 and 13, the color
	/// model is reset and font is left alone. Otherwise a non-empty color is copied to font, and an
	/// empty one resets the model.
	/// </summary>
	private void ApplyFormat(CellFontInfo font, ColorModel color)
	{
		if ((int)font.oqi() != 0)
		{
			return;
		}
		switch (color.albd())
		{
		case (ElementKind)8:
		case (ElementKind)9:
		case (ElementKind)10:
		case (ElementKind)12:
		case (ElementKind)13:
			color.__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
			return;
		}
		System.Drawing.Color value = color.__n6b86b273ff34fce19d6b804e();
		if (!value.IsEmpty)
		{
			font.oqh(color.__n6b86b273ff34fce19d6b804e());
			return;
		}
		color.__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
	}

	/// <summary>
	/// Acts only when item.arfa() is 0. An empty color sets ColorKind 2 and stops; otherwise the
	/// color is copied. Unless arfc() is true, a non-zero ArrowsView value is then converted: 3
	/// with tdw() 96 gives 3 * 72 / 96 = 2.25.
	/// </summary>
	private void ApplyFormat(ItemBase item, LineFormat line, SheetContext2 context)
	{
		if ((int)item.arfa() != 0)
		{
			return;
		}
		System.Drawing.Color color = line.LineColor();
		if (color.IsEmpty)
		{
			item.ared((ColorKind)2);
			return;
		}
		item.ared(line.LineColor());
		if (item.arfc())
		{
			return;
		}
		if (line.ArrowsView().__n5feceb66ffc86f38d952786c() != 0.0)
		{
			item.aret(line.ArrowsView().__n5feceb66ffc86f38d952786c() * 72.0 / context.rog().tdw());
		}
	}

	/// <summary>
	/// aghr is set only when aghp() is 0; the two nested formats are applied either way.
	/// </summary>
	private void ApplyFormat(CellDisplayStyle style, PaddingModel padding)
	{
		if ((int)style.aghp() == 0)
		{
			style.aghr(UnitConverter2.kjq(padding.__n4e07408562bedb8b60ce05c1()));
		}
		ApplyFormat(style.agho(), padding.aevn());
		ApplyFormat(style.aghn(), padding.aevo(), style.aghq());
	}

	/// <summary>
	/// Does nothing when the scale's flag is false. Each border is formatted only if its element
	/// exists, and it then gets oqf(1) when oqi() is still 0.
	/// </summary>
	private void ApplyFormat(CellData2 data, AxisScale scale)
	{
		if (!scale.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		if (data.txl() != null)
		{
			ApplyFormat((BorderStyle3)data.tyh(), scale.arty().alag(), data.twr());
			if ((int)data.tyh().rjq().oqi() == 0)
			{
				data.tyh().rjq().oqf((BooleanKind)1);
			}
		}
		if (data.txb() != null)
		{
			ApplyFormat((BorderStyle3)data.tyf(), scale.artm().arpo(), data.twr());
			if ((int)data.tyf().rjq().oqi() == 0)
			{
				data.tyf().rjq().oqf((BooleanKind)1);
			}
		}
		ApplyFormat(data.txm(), scale.artu(), data.twr());
		ApplyFormat(data.tyo(), scale.artv(), data.twr());
		ApplyFormat(data.typ(), scale.artv(), data.twr());
	}

	/// <summary>
	/// For each cell, the series is looked up by cell.Index(); cells without a matching series are
	/// skipped.
	/// </summary>
	private void ApplySeriesFormatting(CellCollection cells, SeriesList seriesList, Worksheet3 sheet)
	{
		for (int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			DataSeries series = FindSeries(seriesList, cell.Index());
			if (series == null)
			{
				continue;
			}
			cell.auhz(series.__n19581e27de7ced00ff1ce50b());
			// Series-level formats are skipped when CellFilter.ammq accepts the cell's ValueState;
			// the point loop still runs.
			if (!CellFilter.ammq(cell.ValueState()))
			{
				ApplyFormat(cell.auhw(), series.agvy());
				ApplyFormat(cell.StyleInfo2(), series.agvx(), cells.akro());
				ApplyFormat(cell.DisplayStyle(), series.agvz());
			}
			// The count comes from __n4fc82b26aecb47d2868c4efb() and the points from agwb(). A
			// null point or missing run at j skips only that j.
			for (int j = 0; j < series.__n4fc82b26aecb47d2868c4efb().Count; j++)
			{
				DataPoint point = series.agwb().hik(j);
				Cell3 run = cell.RichText().kfs(j);
				if (run == null || point == null)
				{
					continue;
				}
				run.abcp(point.__n4fc82b26aecb47d2868c4efb());
				run.abdd(point.__ne7f6c011776e8db7cd330b54());
				System.Drawing.RectangleF rectangleF = point.arrc();
				// Scaled by 4000 over agvt()'s dimensions, then truncated by the int cast rather
				// than rounded. Example: 1.9 becomes 1.
				float left = rectangleF.X * 4000f / series.agvt().__nd4735e3a265e16eee03f5971();
				rectangleF = point.arrc();
				float top = rectangleF.Y * 4000f / series.agvt().__n4e07408562bedb8b60ce05c1();
				rectangleF = point.arrc();
				float width = rectangleF.Width * 4000f / series.agvt().__nd4735e3a265e16eee03f5971();
				rectangleF = point.arrc();
				float height = rectangleF.Height * 4000f / series.agvt().__n4e07408562bedb8b60ce05c1();
				run.abdd((int)left, (int)top);
				run.abcp((int)width, (int)height);
				// Point formats apply when any of abcx, abcv or abcz is set, or when ammq accepts
				// the cell state.
				if (run.abcx() != null || run.abcv() != null || run.abcz() != null || CellFilter.ammq(cell.ValueState()))
				{
					ApplyFormat(run.abcw(), point.__nd4735e3a265e16eee03f5971());
					ApplyFormat(run.abcu(), point.arra(), cells.akro());
					ApplyFormat(run.abcy(), point.arqy());
				}
				if (point.arrb().auzm())
				{
					// Bounds always grow by FormatHelper.yaw at top and bottom, and at left and
					// right only when __nd4735e3a265e16eee03f5971() is true. Example: yaw 3, Y 10,
					// Height 20 gives Y 7, Height 26. Outer hix and inner hiw are both rounded
					// through ToChartUnits with sheet as divisor.
					System.Drawing.Rectangle bounds = point.arrb().auzl().hix;
					if (point.arrb().__nd4735e3a265e16eee03f5971())
					{
						bounds.X -= FormatHelper.yaw;
						bounds.Width += 2 * FormatHelper.yaw;
					}
					bounds.Y -= FormatHelper.yaw;
					bounds.Height += 2 * FormatHelper.yaw;
					System.Drawing.Rectangle scaled = ToChartUnits(bounds, (CellList)sheet);
					run.abdi().rjw(scaled.X, scaled.Y, scaled.Width, scaled.Height);
					System.Drawing.Rectangle inner = point.arrb().auzl().hiw;
					System.Drawing.Rectangle scaledInner = ToChartUnits(inner, (CellList)sheet);
					run.abdi().__n4e07408562bedb8b60ce05c1(scaledInner.X, scaledInner.Y, scaledInner.Width, scaledInner.Height);
				}
			}
			// Field k takes its frame from series.agwc(); a null frame leaves the field unchanged.
			for (int k = 0; k < cell.aujb().Count; k++)
			{
				FieldRun field = cell.aujb().hbl(k);
				FrameStyle frame = series.agwc().__n6b86b273ff34fce19d6b804e(k);
				if (frame != null)
				{
					ApplyFormat((ItemBase)field, frame.abif(), cells.akro());
				}
			}
		}
	}

	private void ApplyDefaultLayout(SheetContext2 context)
	{
	}

	private void ApplyFormat(BorderStyle3 style, ShapeLayout shape, SheetContext2 context)
	{
		ApplyFormat(style.rjq(), shape.Border2());
		ApplyFormat(style.rjo(), shape.Fill2(), context);
	}

	/// <summary>
	/// Same rule as the ColorModel overload, without the element-kind check.
	/// </summary>
	private void ApplyFormat(CellFontInfo font, CellBorder2 border)
	{
		if ((int)font.oqi() != 0)
		{
			return;
		}
		System.Drawing.Color color = border.__n4e07408562bedb8b60ce05c1();
		if (!color.IsEmpty)
		{
			font.oqh(border.__n4e07408562bedb8b60ce05c1());
			return;
		}
		border.__n5feceb66ffc86f38d952786c((AlignmentMode2)0);
	}

	/// <summary>
	/// Same steps as the LineFormat overload, with the color and converted value read from values.
	/// </summary>
	private void ApplyFormat(ItemBase item, ValueList values, SheetContext2 context)
	{
		if ((int)item.arfa() != 0)
		{
			return;
		}
		System.Drawing.Color color = values.__n5feceb66ffc86f38d952786c();
		if (color.IsEmpty)
		{
			item.ared((ColorKind)2);
			return;
		}
		item.ared(values.__n5feceb66ffc86f38d952786c());
		if (item.arfc())
		{
			return;
		}
		if (values.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() != 0.0)
		{
			item.aret(values.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() * 72.0 / context.rog().tdw());
		}
	}

	private void ApplyFormat(CellDisplayStyle style, MarginModel margin)
	{
		if ((int)style.aghp() == 0)
		{
			style.aghr(UnitConverter2.kjq(margin.__n4e07408562bedb8b60ce05c1()));
		}
		ApplyFormat(style.agho(), margin.kjn());
		ApplyFormat(style.aghn(), margin.kjo(), style.aghq());
	}

	/// <summary>
	/// Follows ApplySeriesFormatting but looks up ChartData through FindChartData. Series-level
	/// formats always apply, and point formats need one of the three run members to be set.
	/// </summary>
	private void ApplyChartData(CellCollection cells, SeriesCollection seriesCollection)
	{
		for (int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			ChartData data = FindChartData(seriesCollection, cell.Index());
			if (data == null)
			{
				continue;
			}
			cell.auhz(data.__n19581e27de7ced00ff1ce50b());
			ApplyFormat(cell.auhw(), data.mul());
			ApplyFormat(cell.StyleInfo2(), data.muk(), cells.akro());
			ApplyFormat(cell.DisplayStyle(), data.mum());
			for (int j = 0; j < data.muo().Count; j++)
			{
				DataPoint2 point = data.muo().owb(j);
				Cell3 run = cell.RichText().kfs(j);
				if (run == null || point == null)
				{
					continue;
				}
				run.abcp(point.__n4fc82b26aecb47d2868c4efb());
				run.abdd(point.__ne7f6c011776e8db7cd330b54());
				System.Drawing.RectangleF rectangleF = point.ydj();
				// Scaled by 4000 over mug()'s dimensions and truncated by the cast.
				float left = rectangleF.X * 4000f / data.mug().__nd4735e3a265e16eee03f5971();
				rectangleF = point.ydj();
				float top = rectangleF.Y * 4000f / data.mug().__nc6f3ac57944a531490cd3990();
				rectangleF = point.ydj();
				float width = rectangleF.Width * 4000f / data.mug().__nd4735e3a265e16eee03f5971();
				rectangleF = point.ydj();
				float height = rectangleF.Height * 4000f / data.mug().__nc6f3ac57944a531490cd3990();
				run.abdd((int)left, (int)top);
				run.abcp((int)width, (int)height);
				if (run.abcx() != null || run.abcv() != null || run.abcz() != null)
				{
					ApplyFormat(run.abcw(), point.__nd4735e3a265e16eee03f5971());
					ApplyFormat(run.abcu(), point.ydf(), cells.akro());
					ApplyFormat(run.abcy(), point.ydd());
				}
			}
		}
	}

	/// <summary>
	/// Same fast path as FindSeries, comparing __n5f9c4ab08cac7457e9111a30() with index before
	/// falling back to the range search.
	/// </summary>
	private ChartData FindChartData(SeriesCollection seriesCollection, int index)
	{
		if (index >= seriesCollection.Count)
		{
			return null;
		}
		ChartData data = seriesCollection.arxa(index);
		if (data.__n5f9c4ab08cac7457e9111a30() != index)
		{
			return FindChartData(seriesCollection, index, 0, seriesCollection.Count - 1);
		}
		return data;
	}

	/// <summary>
	/// Same range search as the FindSeries overload, keyed on muz() and relying on ascending muz()
	/// order.
	/// </summary>
	private ChartData FindChartData(SeriesCollection seriesCollection, int index, int low, int high)
	{
		switch (high - low)
		{
		case 0:
		{
			ChartData single = seriesCollection.arxa(low);
			if (index != single.muz())
			{
				return null;
			}
			return single;
		}
		case 1:
		{
			ChartData lowData = seriesCollection.arxa(low);
			ChartData highData = seriesCollection.arxa(high);
			if (index == lowData.muz())
			{
				return lowData;
			}
			if (index == highData.muz())
			{
				return highData;
			}
			return null;
		}
		default:
		{
			ChartData first = seriesCollection.arxa(low);
			ChartData last = seriesCollection.arxa(high);
			if (index > last.muz())
			{
				return null;
			}
			if (index == last.muz())
			{
				return last;
			}
			if (index <= first.muz())
			{
				return index == first.muz() ? first : null;
			}
			int middle = (high + low) / 2;
			ChartData middleData = seriesCollection.arxa(middle);
			if (index > middleData.muz())
			{
				if (high - middle != 1)
				{
					return FindChartData(seriesCollection, index, middle + 1, high - 1);
				}
				return null;
			}
			if (index == middleData.muz())
			{
				return middleData;
			}
			if (middle - low != 1)
			{
				return FindChartData(seriesCollection, index, low + 1, middle - 1);
			}
			return null;
		}
		}
	}
}
