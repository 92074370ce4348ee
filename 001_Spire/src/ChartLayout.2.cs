/*
 * Lays out a chart whose plot sits on a projected floor, then draws it. Layout checks the series
 * and fixes angles and axis defaults. It then cuts a working Rectangle down step by step for the
 * title, legend, axis titles, data table and axis labels. After most cuts it calls hp.ᜀ with the
 * new bounds, and later steps then read floor points through GetFloorOutline and its wrappers.
 * Draw runs Layout first, then paints the plot area, the series by chart type, the labels, the
 * titles, the data table and the legend, in that order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct ChartLayout
{
	/// <summary>
	/// Inset applied on all four sides when Layout builds its first working rectangle.
	/// </summary>
	private static int OuterMargin;
	private static int ElementSpacing;
	/// <summary>
	/// Used as the per-side shrink before axis fitting and as the clearance around axis titles and
	/// the data table.
	/// </summary>
	private static int TitleGap;

	/// <summary>
	/// The two akw values are read once, when the type is initialized; TitleGap is a fixed 2.
	/// </summary>
	static ChartLayout()
	{
		OuterMargin = akw.nln;
		ElementSpacing = akw.nlo;
		TitleGap = 2;
	}

	/// <summary>
	/// Changes chart state in a fixed order. bounds starts as the full chart minus OuterMargin and
	/// moves inward, except in the non-inset plot-area branch, where it is replaced by the plot
	/// area's own position.
	/// </summary>
	internal static void Layout(r chart)
	{
		vx graphics = chart.__nf49f21b85715087a7275ff65();
		chart.__nf49f21b85715087a7275ff65().__ndaa8f60f065c43639695d66b();
		cly seriesList = chart.dto();
		// Nothing is laid out when there are no series or when akw.ᜁ over dto().ᜎ() yields 0; Draw
		// repeats this test after calling Layout, so it stops too.
		if (chart.dto().Count == 0 || akw.ᜁ((IList)chart.dto().ᜎ()) == 0)
		{
			return;
		}
		// Each flag is set only when the matching list is non-empty; this code never sets them
		// back to false.
		if (chart.__n844e20388dd97f9e974f1348().ᜀ().Count > 0)
		{
			chart.dto().zqf = true;
		}
		if (chart.__n844e20388dd97f9e974f1348().ᜁ().Count > 0)
		{
			chart.dto().zqg = true;
		}
		chart.dto().ᜁ(akw.ᜂ(chart.dto().ᜃ()));
		chart.dto().ᜀ(akw.ᜂ(chart.dto().ᜍ()));
		chart.dto().ᜀ(akw.ᜁ(chart.dto().ᜃ()));
		chart.dto().ᜁ(akw.ᜁ(chart.dto().ᜍ()));
		// akw.ᜉ reports a problem as a message; any non-empty string aborts with an
		// ArgumentException before any bounds are computed.
		string error = akw.ᜉ(chart);
		if (error != "")
		{
			throw new ArgumentException(error);
		}

		// Both run before horizontal and showSeriesAxis are computed, so their changes are in
		// place for every step below.
		PreparePieChart(chart);
		ApplyStackedDefaults(chart);
		sprⲳ.ᜀ(chart.dtm(), chart.ᜐ(), chart.dto(), chart.dto().ᜁ(0));
		bool horizontal = akw.ᜄ(chart.__nc88af6188d74664f0fe4e959());
		bool showSeriesAxis = hp.ᜀ(chart);
		// Horizontal types keep both angles in 0..44. Because rotation is then at most 44,
		// rotation / 45 is 0, and horizontal layouts always use the quadrant 0 corner order in the
		// floor helpers.
		if (horizontal)
		{
			if (chart.__nf49f21b85715087a7275ff65() < 0)
			{
				chart.ᜋ(0);
			}
			if (chart.__nf49f21b85715087a7275ff65() > 44)
			{
				chart.ᜋ(44);
			}
			if (chart.__n8e460346e8391531988bbcb9() < 0)
			{
				chart.ᜀ(0);
			}
			if (chart.__n8e460346e8391531988bbcb9() > 44)
			{
				chart.ᜀ(44);
			}
		}
		// A hidden series axis gets an empty title text and ᜄ(false) before any title step runs.
		if (!showSeriesAxis)
		{
			chart.ᜑ().ᜦ().ᜀ("");
			chart.ᜑ().ᜄ(false);
		}

		int spacing = akw.nlo;
		// For example, a 600x400 chart with margin 10 gives (10, 10, 580, 380). Only Height is
		// clamped at 0 below, so a chart narrower than twice the margin keeps a negative Width.
		Rectangle bounds = new Rectangle(OuterMargin, OuterMargin, chart.__n9d088a6996e792cf3545a42f() - OuterMargin * 2, chart.ᜤ() - OuterMargin * 2);
		if (bounds.Height < 0)
		{
			bounds.Height = 0;
		}

		if (chart.ᜩ().ᜂ())
		{
			// The title may use up to 80% of the working area each way and is centered on the full
			// chart width. For example, chart width 600 and title width 200 give X = 200. Its
			// height plus spacing is then cut from the top of bounds.
			SizeF maxTitleSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			Size titleSize = akv.ᜀ(graphics, chart.ᜩ(), maxTitleSize);
			chart.ᜩ().ᜀ().yxu.X = (chart.__n9d088a6996e792cf3545a42f() - titleSize.Width) / 2;
			chart.ᜩ().ᜀ().yxu.Y = OuterMargin;
			chart.ᜩ().ᜀ().yxu.Size = titleSize;
			bounds.Y += titleSize.Height + spacing;
			bounds.Height -= titleSize.Height + spacing;
		}

		// The in-plot flag is stored on dtn() so that Draw later takes the same legend path. Pie
		// types and in-plot legends use the first-series overload, all others the plain one; both
		// shrink bounds by ref.
		bool legendInPlot = sprⲗ.ᜀ(chart);
		chart.dtn().wrc = legendInPlot;
		akw.ᜇ(chart);
		if (chart.ᜡ())
		{
			if (chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜰ || chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜭ || legendInPlot)
			{
				czk firstSeries = (czk)chart.dto().ᜆ()[0];
				sprⲗ.ᜀ(graphics, chart.dtn(), firstSeries, ref bounds);
			}
			else
			{
				akw.ᜅ(chart);
				sprⲗ.ᜀ(graphics, chart.dtn(), ref bounds);
			}
		}

		spr⃗.ᜀ(chart, ref bounds);
		// The plot area takes the remaining bounds first. The branch below then either derives the
		// chart rectangle from it or replaces bounds with the plot area's own stored position.
		chart.ᜌ().yxu = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		if (chart.ᜌ().__n7e6de8310002e8a3b1672ab1())
		{
			// The inset rectangle starts inset up and left of bounds and scales its size by the
			// chart size. For example, width 300, inset 10 and chart width 500 give 300 * (1 -
			// 20/500) = 288.
			int inset = akw.nlp;
			chart.ᜀ(new Rectangle(bounds.X - inset, bounds.Y - inset, sprⲳ.ᜄ(bounds.Width * (1f - 2f * inset / chart.__n9d088a6996e792cf3545a42f())), sprⲳ.ᜄ(bounds.Height * (1f - 2f * inset / chart.ᜤ()))));
		}
		else
		{
			chart.ᜀ(chart.ᜌ().ᜍ());
			// Keeps each position-plus-extent pair within 4000 by lowering the first term. For
			// example, 3900 + 200 exceeds the limit, so 4000 - 200 = 3800 is passed to ᜆ.
			if (chart.ᜌ().__ne22aa5195d3e052c35b9387e() + chart.ᜌ().__n956e6de7a9f35b6174829277() > 4000)
			{
				chart.ᜌ().ᜆ(4000 - chart.ᜌ().__n956e6de7a9f35b6174829277());
			}
			if (chart.ᜌ().__n9ba8e90e2376b82eff7294a5() + chart.ᜌ().__n844e20388dd97f9e974f1348() > 4000)
			{
				chart.ᜌ().ᜁ(4000 - chart.ᜌ().__n844e20388dd97f9e974f1348());
			}
			bounds.X = chart.ᜌ().yyg();
			bounds.Y = chart.ᜌ().yyh();
			bounds.Width = chart.ᜌ().ᜅ();
			bounds.Height = chart.ᜌ().yyf();
			// The plot area position moves 5 right and down, then Width and Height are clipped so
			// that 5 remains free at the chart's right and bottom edges.
			bounds.X += 5;
			bounds.Y += 5;
			if (bounds.Right + 5 > chart.__n9d088a6996e792cf3545a42f())
			{
				bounds.Width = chart.__n9d088a6996e792cf3545a42f() - 5 - bounds.X;
			}
			if (bounds.Bottom + 5 > chart.ᜤ())
			{
				bounds.Height = chart.ᜤ() - 5 - bounds.Y;
			}
			// The two pie types run bounds through spr⃗.ᜀ and rebuild the chart rectangle with the
			// same inset scaling as the branch above.
			if (chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜭ || chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜰ)
			{
				spr⃗.ᜀ(ref bounds, chart, 0);
				int inset = akw.nlp;
				chart.ᜀ(new Rectangle(bounds.X - inset, bounds.Y - inset, sprⲳ.ᜄ(bounds.Width * (1f - 2f * inset / chart.__n9d088a6996e792cf3545a42f())), sprⲳ.ᜄ(bounds.Height * (1f - 2f * inset / chart.ᜤ()))));
			}
			chart.ᜌ().yxu = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		// The float chart rectangle and the plot area both receive the final bounds of whichever
		// branch ran.
		chart.ᜀ(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		chart.ᜌ().yxu = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		double maximum;
		double minimum;
		akw.ᜁ((IList)seriesList.ᜎ(), out maximum, out minimum, chart.ᜐ());
		// The four automatic flags and the min/max are captured before the value-axis pass. The
		// horizontal rescale and the label-count retry further down restart from these same
		// inputs.
		bool autoMajorUnit = chart.ᜐ().__n956e6de7a9f35b6174829277();
		bool autoMinorUnit = chart.ᜐ().__n7e6de8310002e8a3b1672ab1();
		bool autoMinimum = chart.ᜐ().__n844e20388dd97f9e974f1348();
		bool autoMaximum = chart.ᜐ().__n31947bfb9e0da96472aaac41();
		double savedMinimum = minimum;
		double savedMaximum = maximum;
		akw.ᜁ(graphics, chart.ᜐ(), minimum, maximum, chart.ᜐ().lah, chart.__nc88af6188d74664f0fe4e959(), bounds, horizontal, seriesList.ᜁ(0));
		akw.ᜀ(graphics, chart.dtm(), chart.dtm().lah, bounds, chart.__nc88af6188d74664f0fe4e959(), seriesList, horizontal);
		if (showSeriesAxis)
		{
			FillSeriesAxisLabels(chart);
		}

		// Every side shrinks by TitleGap, so width 580 becomes 576. outerBounds keeps this
		// rectangle for LayoutAxisTitle's left-edge test.
		bounds.X += TitleGap;
		bounds.Y += TitleGap;
		bounds.Width -= 2 * TitleGap;
		bounds.Height -= 2 * TitleGap;
		hp.ᜀ(chart, bounds, horizontal);
		hr.ᜀ(chart);
		Rectangle outerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Most later steps first check sprⲳ.ᜂ(bounds) and are skipped once it is true. The titles
		// are laid out in this order: category, value, series.
		if (!sprⲳ.ᜂ(bounds) && chart.dtm().ᜦ().ᜂ() && chart.dtm().ᜡ())
		{
			LayoutAxisTitle(graphics, chart.dtm(), outerBounds, ref bounds, horizontal);
		}
		if (!sprⲳ.ᜂ(bounds) && chart.ᜐ().ᜦ().ᜂ() && chart.ᜐ().ᜡ())
		{
			LayoutAxisTitle(graphics, chart.ᜐ(), outerBounds, ref bounds, horizontal);
		}
		if (!sprⲳ.ᜂ(bounds) && showSeriesAxis && chart.ᜑ().ᜦ().ᜂ() && chart.ᜑ().ᜡ())
		{
			LayoutSeriesAxisTitle(graphics, chart.ᜑ(), ref bounds);
		}

		// Rotation divided by 45: 100 gives 2, a side quadrant, and 200 gives 4, a front one.
		// Values 0..8 fall in exactly one of IsFrontQuadrant or IsSideQuadrant; any other value
		// matches neither, so no table cut happens.
		int quadrant = chart.__n8e460346e8391531988bbcb9() / 45;
		if (!sprⲳ.ᜂ(bounds) && chart.__n7e6de8310002e8a3b1672ab1())
		{
			akw.ᜆ(chart);
			Size headerSize = spr᪳.ᜁ(graphics, chart.ᜎ(), bounds);
			chart.ᜎ().ᜀ(headerSize);
			int rowsHeight = spr᪳.ᜀ(graphics, chart.ᜎ(), bounds);
			chart.ᜎ().ᜀ(rowsHeight);
			int tableHeight = headerSize.Height + rowsHeight;
			chart.ᜎ().tly.Height = tableHeight;
			// A table is flat when the vertical angle is 0 or below, or the chart is horizontal. A
			// flat or side-quadrant table sits right under bounds, offset by the row header width.
			// A tilted front-quadrant table only reserves space here and is placed on the floor
			// corners at the end of Layout.
			bool flat = chart.__nf49f21b85715087a7275ff65() <= 0 || horizontal;
			if (!flat && IsFrontQuadrant(quadrant))
			{
				bounds.Height -= tableHeight + TitleGap;
				bounds.X += headerSize.Width;
				bounds.Width -= headerSize.Width;
				// Bounds shift right by the header width. DetachCategoryLabels passes ara.ᜃ to the
				// axis, and the category label step below is skipped when the axis reports ara.ᜃ.
				DetachCategoryLabels(chart.dtm());
			}
			else if (flat || IsSideQuadrant(quadrant))
			{
				bounds.Height -= tableHeight;
				chart.ᜎ().tly.X = bounds.X + headerSize.Width;
				chart.ᜎ().tly.Y = bounds.Bottom;
				chart.ᜎ().tly.Width = bounds.Width - headerSize.Width;
			}
			hp.ᜀ(chart, bounds, horizontal);
		}

		// Freezes the area before the label cuts; ExcludeOverflow and the horizontal category
		// check measure against this, not against the shrinking bounds.
		Rectangle plotBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int labelOffset = chart.dto().ᜏ();
		Size seriesLabelSize = hr.ᜀ(graphics, chart.ᜑ(), bounds, seriesList.Count, false, seriesList.ᜁ(0));
		int seriesTickSpacing = chart.ᜑ().ᜆ().ᜄ();
		// Series labels trim bounds only when their measured rectangle is non-empty and positive
		// in both dimensions; hp.ᜀ then gets horizontal forced to false.
		if (!sprⲳ.ᜂ(bounds) && chart.ᜑ().__n6235e2d6b703075f237d6e78() != ara.ᜃ && chart.ᜑ().ᜡ() && showSeriesAxis)
		{
			Rectangle labelBounds = hr.ᜀ(graphics, chart.ᜑ(), labelOffset, horizontal);
			if (!labelBounds.IsEmpty && labelBounds.Width > 0 && labelBounds.Height > 0)
			{
				ExcludeOverflow(ref bounds, plotBounds, labelBounds, spacing);
			}
			hp.ᜀ(chart, bounds, false);
		}

		Size valueLabelSize = hr.ᜁ(graphics, chart.ᜐ(), seriesList.ᜁ(0), horizontal);
		if (!sprⲳ.ᜂ(bounds) && chart.ᜐ().__n6235e2d6b703075f237d6e78() != ara.ᜃ && chart.ᜐ().ᜡ())
		{
			if (horizontal)
			{
				PointF[] corners = GetFloorCorners(chart);
				int labelHeight = valueLabelSize.Height;
				// Only the shortfall below the first floor corner is cut. For example, bottom 300,
				// corner Y 290 and label height 14 leave a space of 10, so the height drops by 4.
				if (bounds.Bottom - (int)corners[0].Y < labelHeight)
				{
					bounds.Height = bounds.Height - labelHeight + (bounds.Bottom - (int)corners[0].Y);
				}
			}
			else
			{
				PointF corner = GetFloorCorner(chart);
				// A floor corner left of the center X (ᜬ().ᜇ(), the same center GetFloorOutline
				// uses) puts the labels on the left. There the value title's width is charged
				// against the gap, and any shortfall costs the full label width, not just the
				// missing part.
				if (corner.X < chart.ᜬ().ᜇ())
				{
					int space = (int)(corner.X - bounds.X);
					space -= chart.ᜐ().ᜦ().ᜀ().yxu.Size.Width;
					if (space < valueLabelSize.Width)
					{
						bounds.X += valueLabelSize.Width;
						bounds.Width -= valueLabelSize.Width;
					}
				}
				else
				{
					int space = (int)(bounds.Right - corner.X);
					if (space < valueLabelSize.Width)
					{
						bounds.Width -= valueLabelSize.Width;
					}
				}
				// With a negative vertical angle, half a label height is reserved at the top when
				// the floor top is within half a label of the Y of chart.dtr(); otherwise half a
				// label is reserved at the bottom when the corner is that close to its bottom.
				if (chart.__nf49f21b85715087a7275ff65() < 0)
				{
					float top = corner.Y - chart.ᜬ().ᜀ();
					RectangleF floorBounds = chart.dtr();
					if (top - floorBounds.Y < valueLabelSize.Height / 2)
					{
						bounds.Y += valueLabelSize.Height / 2;
						bounds.Height -= valueLabelSize.Height / 2;
					}
				}
				else
				{
					RectangleF floorBounds = chart.dtr();
					if (floorBounds.Bottom - corner.Y < valueLabelSize.Height / 2)
					{
						bounds.Height -= valueLabelSize.Height / 2;
					}
				}
			}
			hp.ᜀ(chart, bounds, horizontal);
		}

		// Reruns the value-axis setup from the saved min/max and ᜬ().ᜋ() (GetFloorOutline's
		// front-quadrant length), then measures the labels again; no sprⲳ.ᜂ guard applies here.
		if (horizontal && autoMajorUnit)
		{
			akw.ᜀ(chart.ᜐ(), savedMinimum, savedMaximum, chart.__nc88af6188d74664f0fe4e959(), chart.ᜬ().ᜋ(), horizontal, seriesList.ᜁ(0), autoMinimum, autoMaximum, autoMajorUnit);
			hr.ᜁ(graphics, chart.ᜐ(), seriesList.ᜁ(0), horizontal);
		}

		Size categoryLabelSize = hr.ᜀ(graphics, chart.dtm(), bounds, labelOffset, horizontal, seriesList.ᜁ(0));
		int categoryTickSpacing = chart.dtm().ᜆ().ᜄ();
		// One extra multiple of the spacing is added per entry of dto().ᜉ(): spacing 5 with 2
		// entries becomes 5 + 5 * 2 = 15.
		if (chart.dto().ᜉ() != null)
		{
			categoryTickSpacing += categoryTickSpacing * chart.dto().ᜉ().Length;
		}
		if (!sprⲳ.ᜂ(bounds) && chart.dtm().__n6235e2d6b703075f237d6e78() != ara.ᜃ && chart.dtm().ᜡ())
		{
			if (horizontal)
			{
				PointF corner = GetFloorCorner(chart);
				int required = categoryLabelSize.Width + categoryTickSpacing;
				// Measured from the frozen plotBounds left edge to the floor corner; when short,
				// the whole label width plus tick spacing is cut from the left.
				int available = (int)(corner.X - plotBounds.X);
				if (available < required)
				{
					bounds.X += required;
					bounds.Width -= required;
				}
			}
			else
			{
				Rectangle labelBounds = hr.ᜀ(graphics, chart.dtm(), labelOffset, horizontal);
				if (!labelBounds.IsEmpty && labelBounds.Width > 0 && labelBounds.Height > 0)
				{
					ExcludeOverflow(ref bounds, plotBounds, labelBounds, spacing);
				}
			}
			hp.ᜀ(chart, bounds, horizontal);
		}

		// The table rows are measured again against the smaller bounds, and only growth is
		// handled. For example, stored 40 and new 52 take 12 more off bounds, and a flat or side
		// table moves up 12 so it stays at the bottom.
		if (!sprⲳ.ᜂ(bounds) && chart.__n7e6de8310002e8a3b1672ab1())
		{
			int tableHeight = spr᪳.ᜀ(graphics, chart.ᜎ(), bounds);
			if (tableHeight > chart.ᜎ().ᜅ())
			{
				int growth = tableHeight - chart.ᜎ().ᜅ();
				chart.ᜎ().ᜀ(tableHeight);
				chart.ᜎ().tly.Height += growth;
				bool flat = chart.__nf49f21b85715087a7275ff65() <= 0 || horizontal;
				if (!flat && IsFrontQuadrant(quadrant))
				{
					bounds.Height -= growth + TitleGap;
					DetachCategoryLabels(chart.dtm());
				}
				else if (flat || IsSideQuadrant(quadrant))
				{
					bounds.Height -= growth;
					chart.ᜎ().tly.Y -= growth;
				}
				hp.ᜀ(chart, bounds, horizontal);
			}
		}

		if (!sprⲳ.ᜂ(bounds) && chart.ᜐ().ᜡ())
		{
			int labelCount = akw.ᜁ(graphics, chart.ᜐ(), horizontal, chart.dto().ᜁ(0), bounds);
			int maxLabelCount = horizontal ? sprⲳ.ᜆ(chart.ᜬ().ᜋ()) : sprⲳ.ᜆ(chart.ᜬ().ᜀ());
			// Retries when akw.ᜁ gave more labels than the limit from sprⲳ.ᜆ and the axis holds
			// more than 3 entries. The limit comes from ᜬ().ᜋ() when horizontal and from ᜬ().ᜀ()
			// otherwise, and a limit of 0 disables the retry. The retry clears the labels,
			// restores the four saved flags and reruns on the current bounds with the first
			// series' ᜮ() as the type.
			if (autoMajorUnit && chart.ᜐ().lah.Count > 3 && labelCount > maxLabelCount && maxLabelCount != 0)
			{
				chart.ᜐ().lah.Clear();
				chart.ᜐ().ᜃ(autoMajorUnit);
				chart.ᜐ().ᜅ(autoMinorUnit);
				chart.ᜐ().ᜀ(autoMinimum);
				chart.ᜐ().ᜁ(autoMaximum);
				akw.ᜁ(graphics, chart.ᜐ(), minimum, maximum, chart.ᜐ().lah, chart.dto().ᜁ(0).ᜮ(), bounds, horizontal, chart.dto().ᜁ(0));
			}
		}

		// Titles are positioned only after every cut, using the label sizes and tick spacing
		// measured above.
		if (!sprⲳ.ᜂ(bounds) && chart.dtm().ᜦ().ᜂ() && chart.dtm().ᜡ())
		{
			PositionAxisTitle(chart.dtm(), bounds, horizontal, valueLabelSize, categoryLabelSize, categoryTickSpacing);
		}
		if (!sprⲳ.ᜂ(bounds) && chart.ᜐ().ᜦ().ᜂ() && chart.ᜐ().ᜡ())
		{
			PositionAxisTitle(chart.ᜐ(), bounds, horizontal, valueLabelSize, categoryLabelSize, categoryTickSpacing);
		}

		if (!sprⲳ.ᜂ(bounds) && chart.ᜑ().ᜦ().ᜂ() && chart.ᜑ().ᜡ())
		{
			// The width allowance includes tick spacing unless the series labels report ara.ᜃ.
			Size labelSize = seriesLabelSize;
			if (chart.ᜑ().__n6235e2d6b703075f237d6e78() != ara.ᜃ)
			{
				labelSize.Width += seriesTickSpacing;
			}
			PointF[] edge = GetFloorFrontEdge(chart);
			// A level front edge centers the title under its midpoint, and only for a non-negative
			// vertical angle.
			if (edge[0].Y == edge[1].Y)
			{
				if (chart.__nf49f21b85715087a7275ff65() >= 0)
				{
					chart.ᜑ().ᜦ().ᜀ().yxu.X = (int)((edge[0].X + edge[1].X) / 2f - chart.ᜑ().ᜦ().ᜀ().yxu.Width / 2);
				}
			}
			else
			{
				// Quadrants 0, 4 and 8 place the title right of the edge midpoint and 3 and 7 left
				// of it; in 1, 2, 5 and 6 X is kept and only Y is set.
				switch (quadrant)
				{
				case 0:
				case 4:
				case 8:
					chart.ᜑ().ᜦ().ᜀ().yxu.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f + GetProjectedWidth(chart, labelSize));
					break;
				case 3:
				case 7:
					chart.ᜑ().ᜦ().ᜀ().yxu.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f - chart.ᜑ().ᜦ().ᜀ().yxu.Width - GetProjectedWidth(chart, labelSize));
					break;
				}
				chart.ᜑ().ᜦ().ᜀ().yxu.Y = (int)(Math.Abs(edge[0].Y + edge[1].Y) / 2f);
			}
		}

		// The table aligns with the leftmost of the first two floor corners and spans their
		// distance; corners at X 175 and 375 give X 175, width 200.
		if (!sprⲳ.ᜂ(bounds) && chart.__n7e6de8310002e8a3b1672ab1() && !horizontal)
		{
			PointF[] corners = GetFloorCorners(chart);
			if (chart.__nf49f21b85715087a7275ff65() > 0 && IsFrontQuadrant(quadrant))
			{
				int index = corners[0].X < corners[1].X ? 0 : 1;
				chart.ᜎ().tly.X = (int)corners[index].X;
				chart.ᜎ().tly.Y = (int)corners[index].Y;
				chart.ᜎ().tly.Width = (int)Math.Abs(corners[1].X - corners[0].X);
			}
		}
	}

	/// <summary>
	/// Always calls Layout first, so every draw recomputes all positions; the empty-series test
	/// below then stops drawing as well.
	/// </summary>
	internal static void Draw(r chart)
	{
		Layout(chart);
		vx graphics = chart.__nf49f21b85715087a7275ff65();
		TextRenderingHint originalHint = chart.__nf49f21b85715087a7275ff65().__ndaa8f60f065c43639695d66b();
		cly seriesList = chart.dto();
		if (chart.dto().Count == 0 || akw.ᜁ((IList)chart.dto().ᜎ()) == 0)
		{
			return;
		}

		bool horizontal = akw.ᜄ(chart.__nc88af6188d74664f0fe4e959());
		chart.ᜌ().yyk();
		int labelOffset = chart.dto().ᜏ();
		// valueScale is used only by the clustered column case; depthScale feeds the czi renderers
		// and several sprᠤ ones.
		float valueScale = akw.ᜀ(chart.ᜐ(), (int)chart.ᜬ().ᜂ(), (int)chart.ᜬ().ᜋ(), horizontal);
		double valueAxisRotation = chart.ᜐ().__n8e460346e8391531988bbcb9();
		float depthScale = akw.ᜀ(chart.ᜐ(), (int)(chart.ᜬ().ᜁ() - chart.ᜬ().ᜀ()), (int)chart.ᜬ().ᜀ(), horizontal);
		akw.ᜀ(chart.dtm(), (int)(chart.ᜬ().ᜁ() - chart.ᜬ().ᜀ()), (int)chart.ᜬ().ᜀ(), horizontal, chart.dto());
		akw.ᜀ(chart.dtm(), (int)chart.ᜬ().ᜂ(), (int)chart.ᜬ().ᜋ(), horizontal, chart.dto());
		czk firstSeries = (czk)chart.dto().ᜆ()[0];
		if (firstSeries.ᜭ())
		{
			chart.ᜌ().yyi();
		}
		else
		{
			bkd.ᜀ(graphics, chart.ᜌ());
		}

		Rectangle plotBounds = chart.ᜌ().yxt;
		// Every series format and every point format receive the plot area's width and height
		// before any series is rendered.
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			sprᩀ seriesFormat = seriesList.ᜁ(seriesIndex).ᝆ();
			seriesFormat.ᜂ().ᜄ(chart.ᜌ().yxt.Width);
			seriesFormat.ᜂ().ᜀ(chart.ᜌ().yxt.Height);
			for (int pointIndex = 0; pointIndex < seriesList.ᜀ(seriesIndex).ᜋ().Count; pointIndex++)
			{
				sprᩀ pointFormat = seriesList.ᜁ(seriesIndex).ᜐ().ᜁ(pointIndex).vrz();
				pointFormat.ᜂ().ᜄ(chart.ᜌ().yxt.Width);
				pointFormat.ᜂ().ᜀ(chart.ᜌ().yxt.Height);
			}
		}

		hp.ᜀ(graphics, chart, horizontal);
		// Series are skipped when the plot area's yyk() is true; chart types with no case below
		// draw no series.
		if (!chart.ᜌ().yyk())
		{
			switch (chart.__nc88af6188d74664f0fe4e959())
			{
			case sprᰊ.ᜃ:
				czi.ᜀ(graphics, chart, depthScale, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ᜄ:
				czi.ᜀ(graphics, chart, depthScale, valueAxisRotation, labelOffset, false);
				break;
			case sprᰊ.ᜅ:
				czi.ᜀ(graphics, chart, depthScale, valueAxisRotation, labelOffset, true);
				break;
			case sprᰊ.ᜉ:
			case sprᰊ.ColumnClusteredB:
			case sprᰊ.ᜟ:
			case sprᰊ.ColumnClusteredD:
				dhq.ᜀ(graphics, chart, valueScale, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ᜊ:
			case sprᰊ.ColumnStackedB:
			case sprᰊ.ᜠ:
			case sprᰊ.ColumnStackedD:
				dhq.ᜁ(graphics, chart, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ᜋ:
			case sprᰊ.ColumnPercentStackedB:
			case sprᰊ.ᜡ:
			case sprᰊ.ColumnPercentStackedD:
				dhq.ᜀ(graphics, chart, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ᜑ:
			case sprᰊ.Column3DB:
			case sprᰊ.ᜢ:
			case sprᰊ.Column3DD:
				sprᠤ.ᜁ(graphics, chart, depthScale, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ShapeClusteredA:
			case sprᰊ.ShapeClusteredB:
			case sprᰊ.ShapeClusteredC:
			case sprᰊ.ShapeClusteredD:
				sprᠤ.ᜂ(graphics, chart, depthScale, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ShapeStackedA:
			case sprᰊ.ShapeStackedB:
			case sprᰊ.ShapeStackedC:
			case sprᰊ.ShapeStackedD:
				sprᠤ.ᜁ(graphics, chart, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ShapePercentStackedA:
			case sprᰊ.ShapePercentStackedB:
			case sprᰊ.ShapePercentStackedC:
			case sprᰊ.ShapePercentStackedD:
				sprᠤ.ᜀ(graphics, chart, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ᜫ:
				sprᠤ.ᜀ(graphics, chart, depthScale, valueAxisRotation, labelOffset);
				break;
			case sprᰊ.ᜭ:
			case sprᰊ.ᜰ:
				spr⃗.ᜀ(graphics, chart);
				break;
			}
		}

		// Anti-aliased text is on only while the axis labels are drawn, when both flags are set,
		// and the hint saved at the start is restored right after; the table and legend repeat
		// this pattern with their own flags.
		if (chart.ᜏ().yye().ᜁ() && chart.ᜌ().yye().ᜁ())
		{
			graphics.ᜀ(TextRenderingHint.AntiAlias);
		}
		if (chart.ᜐ().ᜡ())
		{
			if (horizontal)
			{
				hr.ᜃ(graphics, chart.ᜐ());
			}
			else
			{
				hr.ᜅ(graphics, chart.ᜐ());
			}
		}
		if (chart.dtm().ᜡ())
		{
			if (horizontal)
			{
				hr.ᜀ(graphics, chart.dtm(), labelOffset, plotBounds);
			}
			else
			{
				hr.ᜀ(graphics, chart.dtm(), labelOffset, plotBounds, horizontal);
			}
		}
		if (chart.ᜑ().ᜡ())
		{
			hr.ᜀ(graphics, chart.ᜑ());
		}
		if (chart.ᜏ().yye().ᜁ() && chart.ᜌ().yye().ᜁ())
		{
			graphics.ᜀ(originalHint);
		}

		// Drawn in this order: value, category and series titles, then the chart title.
		if (chart.ᜐ().ᜦ().ᜂ() && chart.ᜐ().ᜡ())
		{
			DrawAxisTitle(chart, graphics, chart.ᜐ());
		}
		if (chart.dtm().ᜦ().ᜂ() && chart.dtm().ᜡ())
		{
			DrawAxisTitle(chart, graphics, chart.dtm());
		}
		if (chart.ᜑ().ᜦ().ᜂ() && chart.ᜑ().ᜡ())
		{
			DrawAxisTitle(chart, graphics, chart.ᜑ());
		}
		if (chart.ᜩ().ᜂ())
		{
			akv.ᜀ(chart, chart.ᜩ());
		}

		if (chart.__n7e6de8310002e8a3b1672ab1())
		{
			if (chart.ᜏ().yye().ᜁ() && chart.ᜌ().yye().ᜁ())
			{
				graphics.ᜀ(TextRenderingHint.AntiAlias);
			}
			// The data table is put back directly under the plot area at its width, replacing the
			// position Layout chose.
			chart.ᜎ().tly.X = chart.ᜌ().yxt.X;
			chart.ᜎ().tly.Y = chart.ᜌ().yxt.Bottom;
			chart.ᜎ().tly.Width = chart.ᜌ().yxt.Width;
			spr᪳.ᜀ(graphics, chart.ᜎ(), horizontal);
			if (chart.ᜏ().yye().ᜁ() && chart.ᜌ().yye().ᜁ())
			{
				graphics.ᜀ(originalHint);
			}
		}

		// Without a legend drawing ends here; otherwise the path chosen in Layout through
		// dtn().wrc is repeated.
		if (!chart.ᜡ())
		{
			return;
		}
		if (chart.ᜏ().yye().ᜁ() && chart.dtn().ᜁ().yye().ᜁ())
		{
			graphics.ᜀ(TextRenderingHint.AntiAlias);
		}
		if (chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜰ || chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜭ || chart.dtn().wrc)
		{
			sprⲗ.ᜅ(graphics, chart.dtn(), firstSeries);
		}
		else
		{
			sprⲗ.ᜀ(graphics, chart.dtn(), horizontal, firstSeries);
		}
		if (chart.ᜏ().yye().ᜁ() && chart.dtn().ᜁ().yye().ᜁ())
		{
			graphics.ᜀ(originalHint);
		}
	}

	/// <summary>
	/// Acts only on the two pie types ᜭ and ᜰ. It turns off chart.ᜂ and both axes' ᜄ, empties both
	/// axis titles and passes sprᴰ.ᜀ to four axis settings. It then clamps the vertical angle to
	/// 1..90, so 0 becomes 1 and 120 becomes 90.
	/// </summary>
	private static void PreparePieChart(r chart)
	{
		sprᰊ type = chart.__nc88af6188d74664f0fe4e959();
		if (type != sprᰊ.ᜭ && type != sprᰊ.ᜰ)
		{
			return;
		}
		// The chart-wide settings sit inside the per-series loop, so they are applied once per
		// series; with no series they would not run, but Layout has already returned in that case.
		foreach (czk series in chart.dto())
		{
			if (series.ᜃ())
			{
				series.ᜃ(true);
			}
			chart.ᜂ(false);
			chart.dtm().ᜄ(false);
			chart.dtm().ᜦ().ᜀ("");
			chart.ᜐ().ᜄ(false);
			chart.ᜐ().ᜦ().ᜀ("");
			chart.dtm().ᜁ().ᜀ(sprᴰ.ᜀ);
			chart.dtm().ᜉ().ᜀ(sprᴰ.ᜀ);
			chart.ᜐ().ᜁ().ᜀ(sprᴰ.ᜀ);
			chart.ᜐ().ᜉ().ᜀ(sprᴰ.ᜀ);
		}
		if (chart.__nf49f21b85715087a7275ff65() < 1)
		{
			chart.ᜋ(1);
		}
		if (chart.__nf49f21b85715087a7275ff65() > 90)
		{
			chart.ᜋ(90);
		}
	}

	/// <summary>
	/// Covers rotations 0..44, 180..224 and 360..404 (quadrants 0, 4, 8) and 135..179, 315..359
	/// (quadrants 3, 7).
	/// </summary>
	private static bool IsFrontQuadrant(int quadrant)
	{
		return quadrant == 0 || quadrant == 3 || quadrant == 4 || quadrant == 7 || quadrant == 8;
	}

	/// <summary>
	/// Covers rotations 45..134 and 225..314.
	/// </summary>
	private static bool IsSideQuadrant(int quadrant)
	{
		return quadrant == 1 || quadrant == 2 || quadrant == 5 || quadrant == 6;
	}

	/// <summary>
	/// Builds the floor as four points around (ᜬ().ᜇ(), ᜬ().ᜁ()). Front quadrants take ᜋ as length
	/// and ᜄ as depth; other quadrants swap them. The corner order changes per quadrant, so callers
	/// use the reordering wrappers below.
	/// </summary>
	private static PointF[] GetFloorOutline(r chart, out int quadrant)
	{
		PointF center = new PointF(chart.ᜬ().ᜇ(), chart.ᜬ().ᜁ());
		// Folds rotation into 0..45: 60 gives 90 - 60 = 30, 130 gives 40, 45 stays 45.
		int angle = chart.__n8e460346e8391531988bbcb9() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		quadrant = chart.__n8e460346e8391531988bbcb9() / 45;
		float length;
		float depth;
		if (IsFrontQuadrant(quadrant))
		{
			length = chart.ᜬ().ᜋ();
			depth = chart.ᜬ().ᜄ();
		}
		else
		{
			length = chart.ᜬ().ᜄ();
			depth = chart.ᜬ().ᜋ();
		}
		float depthX = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float depthY = depth * (float)Math.Sin(chart.__nf49f21b85715087a7275ff65() * Math.PI / 180d);
		// Quadrant 0 example with length 200, depth 100, both angles 30 and center (300, 200):
		// depthX = depthY = 50 and halfSpan = 125. The X values are 175, 375, 425, 225 and the Y
		// values 225, 225, 175, 175, so the projected width of 250 is centered.
		float halfSpan = (length + depthX) / 2f;
		PointF[] corners = new PointF[4];
		switch (quadrant)
		{
		case 0:
		case 8:
			corners[0].X = center.X - halfSpan;
			corners[1].X = corners[0].X + length;
			corners[2].X = corners[1].X + depthX;
			corners[3].X = corners[0].X + depthX;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - depthY;
			corners[3].Y = corners[2].Y;
			break;
		case 1:
			corners[0].X = center.X - halfSpan;
			corners[1].X = corners[0].X + depthX;
			corners[2].X = corners[1].X + length;
			corners[3].X = corners[0].X + length;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y + depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 2:
			corners[1].X = center.X - halfSpan;
			corners[0].X = corners[1].X + depthX;
			corners[2].X = corners[1].X + length;
			corners[3].X = corners[0].X + length;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y + depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 3:
			corners[1].X = center.X - halfSpan;
			corners[0].X = corners[1].X + length;
			corners[2].X = corners[1].X + depthX;
			corners[3].X = corners[2].X + length;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + depthY;
			corners[3].Y = corners[2].Y;
			break;
		case 4:
			corners[0].X = center.X + halfSpan;
			corners[1].X = corners[0].X - length;
			corners[2].X = corners[1].X - depthX;
			corners[3].X = corners[2].X + length;
			corners[0].Y = center.Y - depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + depthY;
			corners[3].Y = corners[2].Y;
			break;
		case 5:
			corners[0].X = center.X + halfSpan;
			corners[1].X = corners[0].X - depthX;
			corners[2].X = corners[1].X - length;
			corners[3].X = corners[0].X - length;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y - depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 6:
			corners[1].X = center.X + halfSpan;
			corners[0].X = corners[1].X - depthX;
			corners[2].X = corners[1].X - length;
			corners[3].X = corners[0].X - length;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y - depthY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 7:
			corners[1].X = center.X + halfSpan;
			corners[0].X = corners[1].X - length;
			corners[2].X = corners[1].X - depthX;
			corners[3].X = corners[2].X - length;
			corners[0].Y = center.Y + depthY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - depthY;
			corners[3].Y = corners[2].Y;
			break;
		// A rotation outside 0..404 has no case here; the wrappers then return zero points or
		// PointF.Empty.
		default:
			return null;
		}
		return corners;
	}

	/// <summary>
	/// Returns one edge as [0],[1] and the opposite edge as [2],[3]. Quadrants 2..5 take outline
	/// points 3, 2, 0, 1; the others take 0, 1, 3, 2. In the quadrant 0 example, [0] and [1] share
	/// Y 225, which is the level-edge test used by callers.
	/// </summary>
	internal static PointF[] GetFloorCorners(r chart)
	{
		int quadrant;
		PointF[] corners = GetFloorOutline(chart, out quadrant);
		PointF[] result = new PointF[4];
		if (corners == null)
		{
			return result;
		}
		if (quadrant >= 2 && quadrant <= 5)
		{
			result[0] = corners[3];
			result[1] = corners[2];
			result[2] = corners[0];
			result[3] = corners[1];
		}
		else
		{
			result[0] = corners[0];
			result[1] = corners[1];
			result[2] = corners[3];
			result[3] = corners[2];
		}
		return result;
	}

	/// <summary>
	/// Takes outline points 0 and 3 for quadrants 4..7, and 1 and 2 otherwise; a null outline
	/// yields two zero points.
	/// </summary>
	internal static PointF[] GetFloorFrontEdge(r chart)
	{
		int quadrant;
		PointF[] corners = GetFloorOutline(chart, out quadrant);
		PointF[] result = new PointF[2];
		if (corners == null)
		{
			return result;
		}
		if (quadrant >= 4 && quadrant <= 7)
		{
			result[0] = corners[0];
			result[1] = corners[3];
		}
		else
		{
			result[0] = corners[1];
			result[1] = corners[2];
		}
		return result;
	}

	/// <summary>
	/// Returns one outline point per quadrant. Callers compare its X with the center X to choose a
	/// side; in the quadrant 0 example, point 0 at X 175 lies left of center 300.
	/// </summary>
	internal static PointF GetFloorCorner(r chart)
	{
		int quadrant;
		PointF[] corners = GetFloorOutline(chart, out quadrant);
		if (corners == null)
		{
			return PointF.Empty;
		}
		switch (quadrant)
		{
		case 1:
		case 4:
			return corners[2];
		case 2:
		case 7:
			return corners[1];
		case 3:
		case 6:
			return corners[3];
		default:
			return corners[0];
		}
	}

	/// <summary>
	/// Uses the same yyk() guard on the owning chart's plot area that Draw applies before rendering
	/// series.
	/// </summary>
	private static void DrawAxisTitle(r chart, vx graphics, ol axis)
	{
		if (axis.ᜈ().ᜌ().yyk())
		{
			return;
		}
		akv.ᜀ(chart, axis.ᜦ());
	}

	/// <summary>
	/// Returns the width plus the depth projected by the folded rotation, with width and height
	/// swapped outside front quadrants. At rotation 90 the folded angle is 0 and the quadrant is a
	/// side one, so a 40x20 size gives 20.
	/// </summary>
	private static int GetProjectedWidth(r chart, Size size)
	{
		int angle = chart.__n8e460346e8391531988bbcb9() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int width;
		int depth;
		if (IsFrontQuadrant(chart.__n8e460346e8391531988bbcb9() / 45))
		{
			width = size.Width;
			depth = size.Height;
		}
		else
		{
			width = size.Height;
			depth = size.Width;
		}
		int projectedDepth = (int)(depth * Math.Sin(angle * Math.PI / 180d));
		return width + projectedDepth;
	}

	/// <summary>
	/// Sizes an axis title and cuts room for it. The axis kind that PositionAxisTitle pairs with
	/// value label sizes flips orientation, so in a vertical chart that axis takes the
	/// beside-the-floor branch.
	/// </summary>
	private static void LayoutAxisTitle(vx graphics, ol axis, Rectangle outerBounds, ref Rectangle bounds, bool horizontal)
	{
		bool originalHorizontal = horizontal;
		Size titleSize = Size.Empty;
		r chart = axis.ᜈ();
		if (axis.ᜑ() == sprᵱ.ᜁ)
		{
			horizontal = !horizontal;
		}
		if (horizontal)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			titleSize = akv.ᜀ(chart.__nf49f21b85715087a7275ff65(), axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			// The left gap is measured from outerBounds and only shifts bounds. On the right the
			// title is also pinned to the right edge and centered vertically. When no gap is
			// short, only the size is set and PositionAxisTitle places the title later.
			PointF corner = GetFloorCorner(chart);
			if (corner.X < chart.ᜬ().ᜇ())
			{
				if ((int)(corner.X - outerBounds.X) < titleSize.Width)
				{
					bounds.X += titleSize.Width;
					bounds.Width -= titleSize.Width;
				}
			}
			else if ((int)(bounds.Right - corner.X) < titleSize.Width)
			{
				axis.ᜦ().ᜀ().yxu.X = bounds.Right - titleSize.Width;
				axis.ᜦ().ᜀ().yxu.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
				bounds.Width -= titleSize.Width;
			}
			hp.ᜀ(chart, bounds, horizontal);
			return;
		}

		PointF[] corners = GetFloorCorners(chart);
		// The title goes at the bottom with TitleGap clearance. Only the part not already free
		// below the first corner is cut: title 16, gap 2 and space 10 cut 8. This case returns
		// without calling hp.ᜀ.
		if (chart.__nf49f21b85715087a7275ff65() == 0)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = akv.ᜀ(graphics, axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			axis.ᜦ().ᜀ().yxu.Y = bounds.Bottom - titleSize.Height - TitleGap;
			int space = bounds.Bottom - (int)corners[0].Y;
			if (space < titleSize.Height + TitleGap)
			{
				bounds.Height -= titleSize.Height + TitleGap - space;
			}
			return;
		}
		// A negative angle empties the title text and reserves nothing.
		if (chart.__nf49f21b85715087a7275ff65() <= 0)
		{
			axis.ᜦ().ᜀ("");
			return;
		}

		// On a level edge the title sits at the bottom of bounds for horizontal charts, and 4 gaps
		// above outerBounds' bottom otherwise.
		if (corners[0].Y == corners[1].Y)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = akv.ᜀ(graphics, axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			if (originalHorizontal)
			{
				axis.ᜦ().ᜀ().yxu.Y = bounds.Bottom - titleSize.Height - TitleGap;
			}
			else
			{
				axis.ᜦ().ᜀ().yxu.Y = outerBounds.Bottom - titleSize.Height - TitleGap * 4;
			}
			int space = bounds.Bottom - (int)corners[0].Y;
			if (space < titleSize.Height + TitleGap)
			{
				bounds.Height -= titleSize.Height + TitleGap - space;
			}
		}
		else
		{
			// On a slanted edge the title is limited to 30% of bounds. Quadrants 1 and 5 need its
			// width left of the edge midpoint, and 2 and 6 right of it; only the overflow is cut.
			SizeF maxSize = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = akv.ᜀ(graphics, axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			// The cast comes before the halving, so the sum is truncated and then divided as an
			// integer: 175.6 + 375 becomes 550, and the midpoint 275.
			int edgeCenterX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
			switch (chart.__n8e460346e8391531988bbcb9() / 45)
			{
			case 1:
			case 5:
				if (edgeCenterX - bounds.X < titleSize.Width)
				{
					int shift = titleSize.Width - (edgeCenterX - bounds.X);
					bounds.X += shift;
					bounds.Width -= shift;
				}
				break;
			case 2:
			case 6:
				if (bounds.Right - edgeCenterX < titleSize.Width)
				{
					int overflow = titleSize.Width - (bounds.Right - edgeCenterX);
					bounds.Width -= overflow;
				}
				break;
			}
			int edgeCenterY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
			if (bounds.Bottom - edgeCenterY < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + TitleGap - (bounds.Bottom - edgeCenterY);
			}
		}
		hp.ᜀ(chart, bounds, horizontal);
	}

	/// <summary>
	/// Follows LayoutAxisTitle but measures against GetFloorFrontEdge. Quadrants 0, 4 and 8 clear
	/// on the right, and 3 and 7 on the left. A negative angle empties the title and returns before
	/// hp.ᜀ, which otherwise gets horizontal as false.
	/// </summary>
	private static void LayoutSeriesAxisTitle(vx graphics, ol axis, ref Rectangle bounds)
	{
		Size titleSize = Size.Empty;
		r chart = axis.ᜈ();
		PointF[] edge = GetFloorFrontEdge(chart);
		if (chart.__nf49f21b85715087a7275ff65() == 0)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = akv.ᜀ(graphics, axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			axis.ᜦ().ᜀ().yxu.Y = bounds.Bottom - titleSize.Height - TitleGap;
			int space = bounds.Bottom - (int)edge[0].Y;
			if (space < titleSize.Height + TitleGap)
			{
				bounds.Height -= titleSize.Height + TitleGap - space;
			}
		}
		if (chart.__nf49f21b85715087a7275ff65() < 0)
		{
			axis.ᜦ().ᜀ("");
			return;
		}

		if (edge[0].Y == edge[1].Y)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = akv.ᜀ(graphics, axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			axis.ᜦ().ᜀ().yxu.Y = bounds.Bottom - titleSize.Height - TitleGap;
			int space = bounds.Bottom - (int)edge[0].Y;
			if (space < titleSize.Height + TitleGap)
			{
				bounds.Height -= titleSize.Height + TitleGap - space;
			}
		}
		else
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = akv.ᜀ(graphics, axis.ᜦ(), maxSize);
			axis.ᜦ().ᜀ().yxu.Size = titleSize;
			int edgeCenterX = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
			switch (chart.__n8e460346e8391531988bbcb9() / 45)
			{
			case 0:
			case 4:
			case 8:
				if (bounds.Right - edgeCenterX < titleSize.Width)
				{
					int overflow = titleSize.Width - (bounds.Right - edgeCenterX);
					bounds.Width -= overflow;
				}
				break;
			case 3:
			case 7:
				if (edgeCenterX - bounds.X < titleSize.Width)
				{
					int shift = titleSize.Width - (edgeCenterX - bounds.X);
					bounds.X += shift;
					bounds.Width -= shift;
				}
				break;
			}
			int edgeCenterY = (int)Math.Abs(edge[0].Y + edge[1].Y) / 2;
			if (bounds.Bottom - edgeCenterY < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + TitleGap - (bounds.Bottom - edgeCenterY);
			}
		}
		hp.ᜀ(chart, bounds, false);
	}

	/// <summary>
	/// Places a title already sized by LayoutAxisTitle. The value-axis kind uses the value label
	/// size and flips orientation; the others use the category label size plus tick spacing unless
	/// the labels report ara.ᜃ.
	/// </summary>
	private static void PositionAxisTitle(ol axis, Rectangle bounds, bool horizontal, Size valueLabelSize, Size categoryLabelSize, int categoryTickSpacing)
	{
		bool besideAxis = horizontal;
		Size labelSize = Size.Empty;
		r chart = axis.ᜈ();
		if (axis.ᜑ() == sprᵱ.ᜁ)
		{
			labelSize = valueLabelSize;
			besideAxis = !horizontal;
		}
		else
		{
			labelSize = categoryLabelSize;
			if (axis.__n6235e2d6b703075f237d6e78() != ara.ᜃ)
			{
				labelSize.Width += categoryTickSpacing;
			}
		}

		// On the left, the title goes past the labels and is centered on the corner raised by half
		// of ᜬ().ᜀ(). On the right it is placed only if it fits; otherwise the earlier position
		// stays.
		if (besideAxis)
		{
			Size titleSize = axis.ᜦ().ᜀ().yxu.Size;
			PointF corner = GetFloorCorner(chart);
			if (corner.X < chart.ᜬ().ᜇ())
			{
				axis.ᜦ().ᜀ().yxu.X = axis.__n6235e2d6b703075f237d6e78() == ara.ᜃ ? (int)(corner.X - titleSize.Width) : (int)(corner.X - labelSize.Width - titleSize.Width);
				axis.ᜦ().ᜀ().yxu.Y = (int)(corner.Y - chart.ᜬ().ᜀ() / 2f - titleSize.Height / 2);
				return;
			}
			if ((int)(bounds.Right - corner.X) >= titleSize.Width)
			{
				axis.ᜦ().ᜀ().yxu.X = axis.__n6235e2d6b703075f237d6e78() == ara.ᜃ ? (int)corner.X : (int)(corner.X + labelSize.Width);
				axis.ᜦ().ᜀ().yxu.Y = (int)(corner.Y - chart.ᜬ().ᜀ() / 2f - titleSize.Height / 2);
			}
			return;
		}

		PointF[] corners = GetFloorCorners(chart);
		// On a level edge the title is centered on the midpoint only when the vertical angle is
		// non-negative; Y keeps its earlier value.
		if (corners[0].Y == corners[1].Y)
		{
			if (chart.__nf49f21b85715087a7275ff65() >= 0)
			{
				axis.ᜦ().ᜀ().yxu.X = (int)((corners[0].X + corners[1].X) / 2f - axis.ᜦ().ᜀ().yxu.Width / 2);
			}
			return;
		}

		int rotation = chart.__n8e460346e8391531988bbcb9();
		// Rotations 45..89 and 225..269 put the title left of the edge midpoint, pushed out by the
		// projected label width; all other rotations put it right.
		bool onLeft = (rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270);
		if (onLeft)
		{
			axis.ᜦ().ᜀ().yxu.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.ᜦ().ᜀ().yxu.Width - GetProjectedWidth(chart, labelSize));
		}
		else
		{
			axis.ᜦ().ᜀ().yxu.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetProjectedWidth(chart, labelSize));
		}
		axis.ᜦ().ᜀ().yxu.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Trims bounds by however far the labels reach past plotBounds inset by margin. For example,
	/// plot right 500, margin 5 and labels right 510 reduce the width by 15. Left and top overflow
	/// also move the origin.
	/// </summary>
	private static void ExcludeOverflow(ref Rectangle bounds, Rectangle plotBounds, Rectangle labelBounds, int margin)
	{
		if (labelBounds.Right > plotBounds.Right - margin)
		{
			bounds.Width -= labelBounds.Right - (plotBounds.Right - margin);
		}
		if (labelBounds.Bottom > plotBounds.Bottom - margin)
		{
			bounds.Height -= labelBounds.Bottom - (plotBounds.Bottom - margin);
		}
		if (labelBounds.X < plotBounds.X + margin)
		{
			int shift = plotBounds.X + margin - labelBounds.X;
			bounds.X += shift;
			bounds.Width -= shift;
		}
		if (labelBounds.Y < plotBounds.Y + margin)
		{
			int shift = plotBounds.Y + margin - labelBounds.Y;
			bounds.Y += shift;
			bounds.Height -= shift;
		}
	}

	/// <summary>
	/// Layout calls this for a tilted front-quadrant data table, so the later category label step
	/// skips this axis.
	/// </summary>
	private static void DetachCategoryLabels(ol axis)
	{
		axis.ᜀ(ara.ᜃ);
		axis.ᜀ(byt.ᜂ);
		axis.ᜁ(byt.ᜂ);
	}

	/// <summary>
	/// Rebuilds lah from each series' ᝂ() in order, then passes 0 and the series count to ᜃ and ᜀ:
	/// 3 series give 0 and 3. ᜆ is set to half of ᜇ() after ᜄ receives
	/// __n72e339a6c48df2d7f70e5ceb().
	/// </summary>
	private static void FillSeriesAxisLabels(r chart)
	{
		ol axis = chart.ᜑ();
		ArrayList labels = chart.ᜑ().lah;
		labels.Clear();
		IList series = chart.dto().ᜆ();
		for (int i = 0; i < series.Count; i++)
		{
			czk item = (czk)series[i];
			labels.Add(item.ᝂ());
		}
		axis.ᜃ(0d);
		axis.ᜀ((double)series.Count);
		axis.ᜄ((double)axis.__n72e339a6c48df2d7f70e5ceb());
		axis.ᜆ(axis.ᜇ() / 2d);
	}

	/// <summary>
	/// Types ᜄ and ᜅ, which Draw renders through czi.ᜀ with false and true, get ᜍ(20) before any
	/// bounds are computed.
	/// </summary>
	private static void ApplyStackedDefaults(r chart)
	{
		if (chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜄ || chart.__nc88af6188d74664f0fe4e959() == sprᰊ.ᜅ)
		{
			chart.ᜍ(20);
		}
	}
}
