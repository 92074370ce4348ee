/*
 * Reserves room for a docked element of a given size plus spacing, either by shrinking the passed
 * bounds or by moving offset fields on the LayoutContext. Which one happens depends on the shape's
 * tte code, on the axis, and on a context test that is repeated in each branch. When that test
 * holds, the space is recorded in rcx, rcz, rcy or rda and bounds is left alone. Code 3 goes to
 * ArrangeSlots, which places a clamped value along the bounds extent and trims by how much the
 * padded size overflows that position.
 */
using System.Drawing;

internal partial struct AxisLayout
{
	private static void ArrangeDock(LayoutContext layout, RenderContext render, sprᤲ shape, Size size, int spacing, ref Rectangle bounds, bool horizontal, bool option)
	{
		if (horizontal)
		{
			switch (shape.tte)
			{
			// Code 0 reserves nothing on either axis.
			case 0:
				return;
			case 1:
				if (!layout.ᝄ().ᜢ() && (layout.__n01485efd6a05ab365aec7ee8().ᜋ() || layout.__ne22aa5195d3e052c35b9387e()))
				{
					if (!layout.ᜠ())
					{
						layout.rcx -= size.Width + spacing;
						layout.rcz += size.Width + spacing;
						return;
					}
					// When ᜠ() is true, only the part of size plus spacing beyond the width from
					// ᜈ().ᜆ() is taken. With width 40, spacing 4 and reserved 30, the shift is 14.
					// A reserved width of 44 or more changes nothing.
					Size reserved = layout.ᜈ().ᜆ();
					if (size.Width + spacing > reserved.Width)
					{
						layout.rcx -= size.Width + spacing - reserved.Width;
						layout.rcz += size.Width + spacing - reserved.Width;
					}
					return;
				}
				if (!layout.ᜠ())
				{
					// Moving X and cutting Width by the same amount keeps the right edge fixed.
					bounds.X += size.Width + spacing;
					bounds.Width -= size.Width + spacing;
					return;
				}
				Size occupied = layout.ᜈ().ᜆ();
				if (size.Width + spacing > occupied.Width)
				{
					bounds.X += size.Width + spacing - occupied.Width;
					bounds.Width -= size.Width + spacing - occupied.Width;
				}
				return;
			case 2:
				if (!layout.ᝄ().ᜢ() && (layout.__n01485efd6a05ab365aec7ee8().ᜋ() || layout.__ne22aa5195d3e052c35b9387e()))
				{
					layout.rcz += size.Width + spacing;
					return;
				}
				// Only Width shrinks here, so the left edge stays put.
				bounds.Width -= size.Width + spacing;
				return;
			case 3:
				ArrangeSlots(IndexMath.ᜀ(shape), ref bounds, horizontal, size, spacing);
				return;
			default:
				return;
			}
		}

		// Setting tte to 0 here makes the vertical switch below return without reserving space.
		if (layout.ᜠ() && shape.ᜉ() != NodeKind.ᜂ)
		{
			shape.tte = 0;
			shape.ᜁ(BorderStyles.ᜂ);
			shape.ᜀ(BorderStyles.ᜂ);
			spacing = 0;
		}
		switch (shape.tte)
		{
		case 0:
			return;
		case 1:
			if (!layout.ᝄ().ᜢ() && (layout.__n01485efd6a05ab365aec7ee8().ᜋ() || layout.__ne22aa5195d3e052c35b9387e()))
			{
				layout.rda += size.Height + spacing;
				// The Y of ᜈ().wil moves in step with rda.
				layout.ᜈ().wil.Y += size.Height + spacing;
				return;
			}
			bounds.Height -= size.Height + spacing;
			return;
		case 2:
			if (!layout.ᝄ().ᜢ() && (layout.__n01485efd6a05ab365aec7ee8().ᜋ() || layout.__ne22aa5195d3e052c35b9387e()))
			{
				if (layout.ᜠ() && shape.ᜉ() == NodeKind.ᜂ)
				{
					layout.rcy -= size.Height + spacing;
					// Kind ᜂ under ᜠ() also reserves ColumnWidth on top of size and spacing.
					layout.rda += size.Height + spacing + ColumnWidth;
					return;
				}
				layout.rcy -= size.Height + spacing;
				layout.rda += size.Height + spacing;
				return;
			}
			if (layout.ᜠ() && shape.ᜉ() == NodeKind.ᜂ)
			{
				bounds.Y += size.Height + spacing;
				bounds.Height -= size.Height + spacing + ColumnWidth;
				return;
			}
			bounds.Y += size.Height + spacing;
			bounds.Height -= size.Height + spacing;
			return;
		case 3:
			if (!layout.ᝄ().ᜢ() && (layout.__n01485efd6a05ab365aec7ee8().ᜋ() || layout.__ne22aa5195d3e052c35b9387e()))
			{
				if (layout.ᜠ() && shape.ᜉ() == NodeKind.ᜂ)
				{
					layout.rda += ColumnWidth;
					return;
				}
				ArrangeSlots(IndexMath.ᜀ(shape), ref bounds, horizontal, size, spacing);
				return;
			}
			if (layout.ᜠ() && shape.ᜉ() == NodeKind.ᜂ)
			{
				bounds.Height -= ColumnWidth;
				return;
			}
			ArrangeSlots(IndexMath.ᜀ(shape), ref bounds, horizontal, size, spacing);
			return;
		default:
			return;
		}
	}

	internal static void ArrangeSlots(sprᤲ shape, ref Rectangle bounds, bool horizontal, Size size, int spacing)
	{
		// Both axes are padded by spacing before the overflow checks.
		Size padded = sprữ.ᜁ(size);
		LayoutContext context = shape.ttt();
		padded.Width += spacing;
		padded.Height += spacing;
		float extent = horizontal ? bounds.Width : bounds.Height;

		double value;
		// When ᜍ() is true, value, maximum and minimum each pass through ᜅ before clamping.
		if (shape.ᜍ())
		{
			value = shape.ᜅ(shape.__nf49f21b85715087a7275ff65());
		}
		else
		{
			value = shape.__nf49f21b85715087a7275ff65();
		}
		double maximum;
		if (shape.ᜍ())
		{
			maximum = shape.ᜅ(shape.__n353581f5e56762bc03effb33());
		}
		else
		{
			maximum = shape.__n353581f5e56762bc03effb33();
		}
		double minimum;
		if (shape.ᜍ())
		{
			minimum = shape.ᜅ(shape.__n9ba8e90e2376b82eff7294a5());
		}
		else
		{
			minimum = shape.__n9ba8e90e2376b82eff7294a5();
		}

		// ContentKind2.ᜁ forces value to maximum. The value is then clamped into [minimum,
		// maximum].
		if (shape.ᜃ() == ContentKind2.ᜁ)
		{
			value = maximum;
		}
		if (value > maximum)
		{
			value = maximum;
		}
		if (value < minimum)
		{
			value = minimum;
		}
		// With minimum 0, maximum 100, value 25 and extent 200, position is 50.
		float position = (float)((value - minimum) / (maximum - minimum) * extent);

		if (horizontal)
		{
			Rectangle original = sprữ.ᜁ(bounds);
			// Each pass restarts from the original bounds. After a pass, position is rescaled by
			// the new width over the original width, so the next pass checks overflow against the
			// trimmed rectangle. Context fields change only when pass equals 1, the final pass.
			for (int pass = 2; pass > 0; pass--)
			{
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				// With padded width 60 and position 50, overflow is 10. A zero or negative result
				// leaves bounds unchanged.
				int overflow = (int)(padded.Width - position);
				if (overflow > 0)
				{
					if (context.ᝄ().ᜢ())
					{
						// ᜐ() picks which edge is trimmed: true cuts only Width, false also moves
						// X.
						if (shape.ᜐ())
						{
							bounds.Width -= overflow;
						}
						else
						{
							bounds.X += overflow;
							bounds.Width -= overflow;
						}
					}
					else if (pass == 1 && shape.ᜐ())
					{
						context.rcz += overflow;
					}
					else if (pass == 1)
					{
						context.rcx -= overflow;
						context.rcz += overflow;
					}
				}
				position = bounds.Width * position / original.Width;
			}
		}
		else
		{
			Rectangle original = sprữ.ᜁ(bounds);
			for (int pass = 2; pass > 0; pass--)
			{
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				// This mirrors the horizontal loop, but here ᜐ() true moves Y and ᜐ() false cuts
				// only Height.
				int overflow = (int)(padded.Height - position);
				if (overflow > 0)
				{
					if (context.ᝄ().ᜢ())
					{
						if (shape.ᜐ())
						{
							bounds.Y += overflow;
							bounds.Height -= overflow;
						}
						else
						{
							bounds.Height -= overflow;
						}
					}
					else if (pass == 1 && shape.ᜐ())
					{
						context.rcy -= overflow;
						context.rda += overflow;
					}
					else if (pass == 1)
					{
						context.rda += overflow;
					}
				}
				position = bounds.Height * position / original.Height;
			}
		}
	}
}
