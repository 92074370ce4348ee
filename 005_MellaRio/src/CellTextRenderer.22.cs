/*
 * Draws the major and minor tick or grid lines for one axis of cell across bounds, turning axis
 * values into pixel offsets. It returns at once when MathHelper.adux rejects bounds, or when
 * neither the aqnc nor the __n4a44dc15364204a80fe80e90 line object reports afxj. Otherwise it
 * finds the value range and a pixels-per-unit scale, then runs a major pass with aqnc and a minor
 * pass with __n4a44dc15364204a80fe80e90, which is logarithmic or linear. Both passes draw through
 * afxi, and the same direction and edge rules apply to each.
 */
using System;
using System.Drawing;

internal partial struct CellTextRenderer
{
	internal static void DrawTicks(RenderContext context, CellContext2 cell, Rectangle bounds, bool swapAxes, CellFormat3 format)
	{
		if (MathHelper.adux(bounds))
		{
			return;
		}
		if (!cell.aqnc().afxj() && !cell.__n4a44dc15364204a80fe80e90().afxj())
		{
			return;
		}
		bool sideKind = cell.aqnj() == NodeKind2.Category || cell.aqnj() == NodeKind2.Series;
		// Lines run horizontally, with offsets taken along the height, when swapAxes matches
		// sideKind. For example, a Series axis with swapAxes true, or a value axis with swapAxes
		// false, gives horizontal lines.
		bool horizontal = swapAxes == sideKind;
		int length = horizontal ? bounds.Height : bounds.Width;
		double scale;
		bool isDate = cell.__n4e07408562bedb8b60ce05c1() == Orientation3.Time && sideKind;
		// When __n3fdba35f04dc8c462986c992 is set, max and majorUnit pass through aqnl, so later
		// offsets are computed on the transformed values.
		double max = cell.__n3fdba35f04dc8c462986c992() ? cell.aqnl(cell.__nb17ef6d19c7a5b1ee83b907c()) : cell.__nb17ef6d19c7a5b1ee83b907c();
		double majorUnit = cell.__n3fdba35f04dc8c462986c992() ? cell.aqnl(cell.__n8527a891e224136950ff32ca()) : cell.__n8527a891e224136950ff32ca();
		double min;
		double end;
		// Unless format.afwu is set, category and series axes are measured in whole slots. end and
		// min are truncated to int, and scale is the length divided by the slot count.
		if (!format.afwu() && sideKind)
		{
			end = (int)cell.__nb17ef6d19c7a5b1ee83b907c();
			min = (int)cell.__nf5ca38f748a1d6eaf726b8a4();
			bool inclusive = cell.aqni().akaz().__n5feceb66ffc86f38d952786c() || cell.aqni().__ne29c9c180c6279b0b02abd6a();
			int count;
			if (isDate)
			{
				if (inclusive)
				{
					count = GetDateDifference(cell.__nd4735e3a265e16eee03f5971(), (int)end, (int)min, cell.aqni().__n7a61b53701befdae0eeeffae()) + 1;
					// An inclusive date axis gets one extra slot, and max moves forward one
					// __ne629fa6598d732768f7c726b interval, so the major loop still reaches that
					// slot.
					max = AddDateInterval(cell.__nd4735e3a265e16eee03f5971(), cell.__ne629fa6598d732768f7c726b(), 1, (int)max, cell.aqni().__n7a61b53701befdae0eeeffae());
				}
				else
				{
					count = GetDateDifference(cell.__nd4735e3a265e16eee03f5971(), (int)end, (int)min, cell.aqni().__n7a61b53701befdae0eeeffae());
					if (count == 0)
					{
						count = 1;
					}
				}
			}
			else if (inclusive)
			{
				// For example, with min 1, end 5 and inclusive set, count is 5 and a height of 200
				// gives 40 px per slot. Without inclusive, count would be 4.
				count = (int)end - (int)min + 1;
				max++;
			}
			else
			{
				count = (int)end - (int)min;
				// A zero slot count is raised to 1 so that the division below has a divisor.
				if (count == 0)
				{
					count = 1;
				}
			}
			scale = (double)length / (double)count;
		}
		else
		{
			end = cell.__n3fdba35f04dc8c462986c992() ? cell.aqnl(cell.__nb17ef6d19c7a5b1ee83b907c()) : cell.__nb17ef6d19c7a5b1ee83b907c();
			min = cell.__n3fdba35f04dc8c462986c992() ? cell.aqnl(cell.__nf5ca38f748a1d6eaf726b8a4()) : cell.__nf5ca38f748a1d6eaf726b8a4();
			// With a length of 300, min 0 and end 100, scale is 3 px per unit.
			scale = length / (end - min);
		}

		// A positive majorUnit is required here; otherwise tick could never pass max.
		if (cell.aqnc().afxj() && majorUnit > 0d)
		{
			double tick = min;
			while (tick <= max)
			{
				double offset;
				if (isDate)
				{
					int days = GetDateDifference(cell.__nd4735e3a265e16eee03f5971(), (int)tick, (int)min, cell.aqni().__n7a61b53701befdae0eeeffae());
					offset = scale * days;
				}
				else
				{
					offset = scale * (tick - min);
				}
				// When hih().afxn() is true, the lines exactly at min and at max are left out of
				// the major pass.
				if (!cell.aqni().akbf().hih().afxn() || (tick != min && tick != max))
				{
					if (horizontal)
					{
						// When __n2c624232cdd221771294dfbb is set, offsets are measured from the
						// top or right edge. Otherwise they are measured from the bottom or left
						// edge.
						if (cell.__n2c624232cdd221771294dfbb())
						{
							cell.aqnc().afxi((float)bounds.X, (float)(bounds.Y + offset), (float)bounds.Right, (float)(bounds.Y + offset));
						}
						else
						{
							cell.aqnc().afxi((float)bounds.X, (float)(bounds.Bottom - offset), (float)bounds.Right, (float)(bounds.Bottom - offset));
						}
					}
					else if (cell.__n2c624232cdd221771294dfbb())
					{
						cell.aqnc().afxi((float)(bounds.Right - offset), (float)bounds.Y, (float)(bounds.Right - offset), (float)bounds.Bottom);
					}
					else
					{
						cell.aqnc().afxi((float)(bounds.X + offset), (float)bounds.Y, (float)(bounds.X + offset), (float)bounds.Bottom);
					}
				}
				// Date ticks advance by majorUnit intervals of __ne629fa6598d732768f7c726b.
				// Formatted or value axes advance through MathHelper.adut. Plain slot axes add
				// majorUnit times __nb7a56873cd771f2c446d369b.
				if (isDate)
				{
					tick = AddDateInterval(cell.__nd4735e3a265e16eee03f5971(), cell.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)tick, cell.aqni().__n7a61b53701befdae0eeeffae());
				}
				else if (format.afwu() || !sideKind)
				{
					tick = MathHelper.adut(tick, majorUnit);
				}
				else
				{
					tick += majorUnit * cell.__nb7a56873cd771f2c446d369b();
				}
			}
		}

		if (cell.__n3fdba35f04dc8c462986c992())
		{
			double logBase = cell.__n4ec9599fc203d176a301536c();
			int exponent = MathHelper.aduy(logBase);
			double step = cell.aqnl(logBase);
			// The minor pass stops here when its pen is off, the base is not positive or its log step
			// is not positive.
			if (!cell.__n4a44dc15364204a80fe80e90().afxj() || !(logBase > 0d) || !(step > 0d))
			{
				return;
			}
			// The decade loop runs one step past max. Each pass tries k from 1 to 10 with the
			// value k^exponent · 10^decade, taken through aqnl.
			for (double decade = min; decade <= max + step; decade = MathHelper.adut(decade, step))
			{
				for (int k = 1; k <= 10; k++)
				{
					double value = Math.Pow((double)k, (double)exponent) * Math.Pow(10d, decade);
					value = cell.aqnl(value);
					// k equal to 1 is drawn only in the first decade, and values above max are
					// skipped.
					if (k == 1 && decade != min)
					{
						continue;
					}
					if (!(value <= max))
					{
						continue;
					}
					double logOffset = scale * (value - min);
					if (horizontal)
					{
						if (cell.__n2c624232cdd221771294dfbb())
						{
							cell.__n4a44dc15364204a80fe80e90().afxi((float)bounds.X, (float)(bounds.Y + logOffset), (float)bounds.Right, (float)(bounds.Y + logOffset));
						}
						else
						{
							cell.__n4a44dc15364204a80fe80e90().afxi((float)bounds.X, (float)(bounds.Bottom - logOffset), (float)bounds.Right, (float)(bounds.Bottom - logOffset));
						}
					}
					else if (cell.__n2c624232cdd221771294dfbb())
					{
						cell.__n4a44dc15364204a80fe80e90().afxi((float)(bounds.Right - logOffset), (float)bounds.Y, (float)(bounds.Right - logOffset), (float)bounds.Bottom);
					}
					else
					{
						cell.__n4a44dc15364204a80fe80e90().afxi((float)(bounds.X + logOffset), (float)bounds.Y, (float)(bounds.X + logOffset), (float)bounds.Bottom);
					}
				}
			}
		}
		else
		{
			double minorUnit = cell.__n4ec9599fc203d176a301536c();
			if (!cell.__n4a44dc15364204a80fe80e90().afxj() || !(minorUnit > 0d))
			{
				return;
			}
			// dayStep holds the number of days in one major interval from min. Minor date lines
			// whose day count is a multiple of it sit on a major line, and they are not drawn
			// while the major pen is on.
			int dayStep = 0;
			if (isDate)
			{
				int nextMajor = AddDateInterval(cell.__nd4735e3a265e16eee03f5971(), cell.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)min, cell.aqni().__n7a61b53701befdae0eeeffae());
				dayStep = GetDateDifference(cell.__nd4735e3a265e16eee03f5971(), nextMajor, (int)min, cell.aqni().__n7a61b53701befdae0eeeffae());
			}
			double position = min;
			while (position <= max)
			{
				bool onMajor = false;
				double minorOffset;
				if (isDate)
				{
					int days = GetDateDifference(cell.__nd4735e3a265e16eee03f5971(), (int)position, (int)min, cell.aqni().__n7a61b53701befdae0eeeffae());
					minorOffset = scale * days;
					if (dayStep != 0 && days % dayStep == 0 && cell.aqnc().afxj())
					{
						onMajor = true;
					}
				}
				else
				{
					minorOffset = scale * (position - min);
					// On non-date axes, a minor position counts as lying on a major line when
					// MathHelper.aduy(position, min) divides evenly by majorUnit.
					if (MathHelper.aduy(position, min) % majorUnit == 0d && cell.aqnc().afxj())
					{
						onMajor = true;
					}
				}
				// In this pass the edge lines are dropped when hih().afxj() is true. The major
				// pass uses afxn for the same check.
				bool skipEdge = cell.aqni().akbf().hih().afxj() && (position == min || position == max);
				if (!skipEdge && !onMajor)
				{
					if (horizontal)
					{
						if (cell.__n2c624232cdd221771294dfbb())
						{
							cell.__n4a44dc15364204a80fe80e90().afxi((float)bounds.X, (float)(bounds.Y + minorOffset), (float)bounds.Right, (float)(bounds.Y + minorOffset));
						}
						else
						{
							cell.__n4a44dc15364204a80fe80e90().afxi((float)bounds.X, (float)(bounds.Bottom - minorOffset), (float)bounds.Right, (float)(bounds.Bottom - minorOffset));
						}
					}
					else if (cell.__n2c624232cdd221771294dfbb())
					{
						cell.__n4a44dc15364204a80fe80e90().afxi((float)(bounds.Right - minorOffset), (float)bounds.Y, (float)(bounds.Right - minorOffset), (float)bounds.Bottom);
					}
					else
					{
						cell.__n4a44dc15364204a80fe80e90().afxi((float)(bounds.X + minorOffset), (float)bounds.Y, (float)(bounds.X + minorOffset), (float)bounds.Bottom);
					}
				}
				if (isDate)
				{
					// Minor date positions advance by minorUnit intervals of
					// __n9400f1b21cb527d7fa3d3eab, not by the major interval unit.
					position = AddDateInterval(cell.__nd4735e3a265e16eee03f5971(), cell.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)position, cell.aqni().__n7a61b53701befdae0eeeffae());
				}
				else if (format.afwu() || !sideKind)
				{
					position = MathHelper.adut(position, minorUnit);
				}
				else
				{
					position += minorUnit * cell.__nb7a56873cd771f2c446d369b();
				}
			}
		}
	}
}
