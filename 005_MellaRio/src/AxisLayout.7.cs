/*
 * Reserves room for a docked axis scale's labels, either by shrinking the caller's bounds
 * rectangle or by growing the sheet's plot offset and extra-size fields. ArrangeDockedChild picks
 * the adjustment from the orientation and the scale's DockPosition, and in some cases hands off to
 * ArrangeDockedRemainder for the linked scale. When the secondary axis is hidden and the primary
 * axis is visible or a plot area exists, the sheet fields change; otherwise bounds does. Both
 * methods change bounds and sheet state in place.
 */
using System.Drawing;

internal partial struct AxisLayout
{
	/// <summary>
	/// Positions 1 and 2 take label size plus spacing from the start or end side, and position 3
	/// defers to the crossing-based calculation; any other position reserves nothing.
	/// </summary>
	private static void ArrangeDockedChild(Worksheet3 sheet, RenderContext context, AxisScale scale, Size size, int spacing, ref Rectangle bounds, bool horizontal, bool redraw)
	{
		if(horizontal)
		{
			switch(scale.DockPosition)
			{
				case 1:
				{
					if(!sheet.GetSecondaryAxis().IsVisible() && (sheet.GetPrimaryAxis().IsVisible() || sheet.HasPlotArea()))
					{
						// With a fixed plot area only the excess over the plot width is reserved:
						// width 40 plus spacing 5 against plot width 30 moves 15.
						if(sheet.HasFixedPlotArea())
						{
							Size plotSize = sheet.GetPlotArea().GetSize();
							if(size.Width + spacing > plotSize.Width)
							{
								// The offset moves left by exactly what the extra width gains, so
								// the far edge stays put.
								sheet.PlotOffsetX -= size.Width + spacing - plotSize.Width;
								sheet.PlotExtraWidth += size.Width + spacing - plotSize.Width;
							}
						}
						else
						{
							sheet.PlotOffsetX -= size.Width + spacing;
							sheet.PlotExtraWidth += size.Width + spacing;
						}

						return;
					}

					if(sheet.HasFixedPlotArea())
					{
						Size plotSize = sheet.GetPlotArea().GetSize();
						if(size.Width + spacing > plotSize.Width)
						{
							bounds.X += size.Width + spacing - plotSize.Width;
							bounds.Width -= size.Width + spacing - plotSize.Width;
						}
					}
					else
					{
						bounds.X += size.Width + spacing;
						bounds.Width -= size.Width + spacing;
					}

					return;
				}
				case 2:
				{
					if(!sheet.GetSecondaryAxis().IsVisible() && (sheet.GetPrimaryAxis().IsVisible() || sheet.HasPlotArea()))
					{
						sheet.PlotExtraWidth += size.Width + spacing;
						return;
					}

					bounds.Width -= size.Width + spacing;
					return;
				}
				case 3:
				{
					ArrangeDockedRemainder(ChartRenderer.GetLinkedScale(scale), ref bounds, horizontal, size, spacing);
					return;
				}
				default:
				{
					return;
				}
			}
		}

		// Resetting DockPosition to 0 sends the switch below to its default branch, so nothing is
		// reserved for this scale.
		if(sheet.HasFixedPlotArea() && scale.GetAlignment() != Alignment3.Docked)
		{
			scale.DockPosition = 0;
			scale.SetLabelMode(AlignMode2.Auto);
			scale.SetAlignMode(AlignMode2.Auto);
			spacing = 0;
		}

		switch(scale.DockPosition)
		{
			case 1:
			{
				if(!sheet.GetSecondaryAxis().IsVisible() && (sheet.GetPrimaryAxis().IsVisible() || sheet.HasPlotArea()))
				{
					sheet.PlotExtraHeight += size.Height + spacing;
					// The plot area is pushed down by the same amount the extra height grows.
					sheet.GetPlotArea().Location.Y += size.Height + spacing;
					return;
				}

				bounds.Height -= size.Height + spacing;
				return;
			}
			case 2:
			{
				if(!sheet.GetSecondaryAxis().IsVisible() && (sheet.GetPrimaryAxis().IsVisible() || sheet.HasPlotArea()))
				{
					// A docked scale on a fixed plot area also adds DockSpacing to the reserved
					// height.
					if(sheet.HasFixedPlotArea() && scale.GetAlignment() == Alignment3.Docked)
					{
						sheet.PlotOffsetY -= size.Height + spacing;
						sheet.PlotExtraHeight += size.Height + spacing + DockSpacing;
					}
					else
					{
						sheet.PlotOffsetY -= size.Height + spacing;
						sheet.PlotExtraHeight += size.Height + spacing;
					}

					return;
				}

				if(sheet.HasFixedPlotArea() && scale.GetAlignment() == Alignment3.Docked)
				{
					bounds.Y += size.Height + spacing;
					bounds.Height -= size.Height + spacing + DockSpacing;
				}
				else
				{
					bounds.Y += size.Height + spacing;
					bounds.Height -= size.Height + spacing;
				}

				return;
			}
			case 3:
			{
				if(!sheet.GetSecondaryAxis().IsVisible() && (sheet.GetPrimaryAxis().IsVisible() || sheet.HasPlotArea()))
				{
					// For a docked scale on a fixed plot area only DockSpacing is reserved, not
					// the label height.
					if(sheet.HasFixedPlotArea() && scale.GetAlignment() == Alignment3.Docked)
					{
						sheet.PlotExtraHeight += DockSpacing;
					}
					else
					{
						ArrangeDockedRemainder(ChartRenderer.GetLinkedScale(scale), ref bounds, horizontal, size, spacing);
					}

					return;
				}

				if(sheet.HasFixedPlotArea() && scale.GetAlignment() == Alignment3.Docked)
				{
					bounds.Height -= DockSpacing;
				}
				else
				{
					ArrangeDockedRemainder(ChartRenderer.GetLinkedScale(scale), ref bounds, horizontal, size, spacing);
				}

				return;
			}
			default:
			{
				return;
			}
		}
	}

	/// <summary>
	/// Finds where the scale crosses along the bounds and reserves only the part of the label
	/// extent that reaches past that point.
	/// </summary>
	internal static void ArrangeDockedRemainder(AxisScale scale, ref Rectangle bounds, bool horizontal, Size size, int spacing)
	{
		Size extent = PathBounds.Copy(size);
		Worksheet3 sheet = scale.GetOwner();
		extent.Width += spacing;
		extent.Height += spacing;
		float length = horizontal ? bounds.Width : bounds.Height;
		// Logarithmic scales are compared in log space so the crossing fraction is linear along
		// the axis.
		double crossesAt = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetCrossesAt()) : scale.GetCrossesAt();
		double maximum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum();
		double minimum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMinimum()) : scale.GetMinimum();
		// The crossing is pinned to maximum in Maximum mode and otherwise clamped into [minimum,
		// maximum].
		if(scale.GetCrossMode() == Alignment2.Maximum)
		{
			crossesAt = maximum;
		}

		if(crossesAt > maximum)
		{
			crossesAt = maximum;
		}

		if(crossesAt < minimum)
		{
			crossesAt = minimum;
		}

		// Example: minimum 0, maximum 100, crossing 25 and length 200 give position 50.
		float position = (float)((crossesAt - minimum) / (maximum - minimum) * length);
		if(horizontal)
		{
			Rectangle original = PathBounds.Copy(bounds);
			// Bounds is restored from the copy on each of the two passes, so shrinking is not
			// compounded, and the sheet fields are only changed on the second pass, so they grow
			// once.
			for(int attempts = 2; attempts > 0; attempts--)
			{
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				// Example: extent width 60 against position 50 gives an overflow of 10.
				int overflow = (int)(extent.Width - position);
				if(overflow > 0)
				{
					if(sheet.GetSecondaryAxis().IsVisible())
					{
						if(scale.IsOppositeSide())
						{
							bounds.Width -= overflow;
						}
						else
						{
							bounds.X += overflow;
							bounds.Width -= overflow;
						}
					}
					else if(attempts == 1)
					{
						if(scale.IsOppositeSide())
						{
							sheet.PlotExtraWidth += overflow;
						}
						else
						{
							sheet.PlotOffsetX -= overflow;
							sheet.PlotExtraWidth += overflow;
						}
					}
				}

				// Rescales position to the narrowed width: 200 shrunk to 190 moves 50 to 47.5, so
				// the second pass finds overflow 12 after truncation.
				position = bounds.Width * position / original.Width;
			}

			return;
		}

		// The vertical pass mirrors the horizontal one, using heights and the Y offset.
		Rectangle start = PathBounds.Copy(bounds);
		for(int attempts = 2; attempts > 0; attempts--)
		{
			bounds = new Rectangle(start.X, start.Y, start.Width, start.Height);
			int overflow = (int)(extent.Height - position);
			if(overflow > 0)
			{
				if(sheet.GetSecondaryAxis().IsVisible())
				{
					if(scale.IsOppositeSide())
					{
						// On the opposite side the overflow is taken from the top edge.
						bounds.Y += overflow;
						bounds.Height -= overflow;
					}
					else
					{
						bounds.Height -= overflow;
					}
				}
				else if(attempts == 1)
				{
					if(scale.IsOppositeSide())
					{
						sheet.PlotOffsetY -= overflow;
						sheet.PlotExtraHeight += overflow;
					}
					else
					{
						sheet.PlotExtraHeight += overflow;
					}
				}
			}

			position = bounds.Height * position / start.Height;
		}
	}
}
