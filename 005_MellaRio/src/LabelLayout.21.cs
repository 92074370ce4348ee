/*
 * Draws the major and minor grid lines of a chart axis across a plot rectangle. DrawGrid first
 * picks the line direction and pixel length from the axis position and the isVertical flag. It
 * then derives a pixels-per-unit scale, either from a continuous min-to-max range or from a count
 * of category or date units. Next it walks values from the minimum to the last value, turns each
 * into a pixel offset, and passes the line endpoints to the arul drawer for major lines and the
 * arum drawer for minor lines. Minor lines follow either a per-decade multiplier pattern, when
 * __ne7f6c011776e8db7cd330b54 is set, or a fixed step that skips positions already taken by major
 * lines.
 */
using System;
using System.Drawing;


internal partial struct LabelLayout {
	internal static void DrawGrid(RenderContext context, Canvas2 canvas, Rectangle bounds, bool isVertical, Series2 series) {
		// Nothing is drawn when aevq rejects the bounds, or when neither the major nor the minor
		// drawer passes agyb.
		if (MathHelper.aevq(bounds)) {
			return;
		}
		if (!canvas.arul().agyb() && !canvas.arum().agyb()) {
			return;
		}

		// Only Bottom and Top count as horizontal. When this matches isVertical, lines run across
		// the rectangle and offsets are measured along its height; otherwise they run down and
		// offsets are measured along its width.
		bool horizontal= (int)canvas.aruj() == (int)DisplayMode.Bottom || canvas.aruj() == DisplayMode.Top;
		bool horizontalLines= isVertical == horizontal;

		int length;
		if (horizontalLines) {
			length= bounds.Height;
		} else {
			length= bounds.Width;
		}

		double scale;
		bool isDate= canvas.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date && horizontal;

		double lastValue;
		// When __ne7f6c011776e8db7cd330b54 is set, each range value passes through aruh first, so
		// every offset below is computed in that transformed space.
		if (canvas.__ne7f6c011776e8db7cd330b54()) {
			lastValue= canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c());
		} else {
			lastValue= canvas.__nb17ef6d19c7a5b1ee83b907c();
		}

		double majorUnit;
		if (canvas.__ne7f6c011776e8db7cd330b54()) {
			majorUnit= canvas.aruh(canvas.__n8527a891e224136950ff32ca());
		} else {
			majorUnit= canvas.__n8527a891e224136950ff32ca();
		}

		double maxValue;
		double minValue;
		// Non-horizontal axes, and series where agxn holds, use a continuous scale of pixels per
		// value unit. Example: height 400, min 0 and max 200 give 2 pixels per unit.
		if (series.agxn() || !horizontal) {
			if (canvas.__ne7f6c011776e8db7cd330b54()) {
				maxValue= canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c());
			} else {
				maxValue= canvas.__nb17ef6d19c7a5b1ee83b907c();
			}
			if (canvas.__ne7f6c011776e8db7cd330b54()) {
				minValue= canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4());
			} else {
				minValue= canvas.__nf5ca38f748a1d6eaf726b8a4();
			}
			scale= length / (maxValue - minValue);
		} else {
			// Otherwise the range is counted in whole units, so the ends are truncated to int.
			maxValue= (int)canvas.__nb17ef6d19c7a5b1ee83b907c();
			minValue= (int)canvas.__nf5ca38f748a1d6eaf726b8a4();
			bool betweenCategories= canvas.arui().__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c() || canvas.arui().__ne29c9c180c6279b0b02abd6a();

			int unitCount;
			if (isDate) {
				if (betweenCategories) {
					// Date counts come from CalculateDateDifference in the unit given by
					// __n7a61b53701befdae0eeeffae. lastValue is moved one interval on by
					// AddDateInterval to match the extra slot.
					unitCount= CalculateDateDifference(canvas.__nd4735e3a265e16eee03f5971(), (int)maxValue, (int)minValue, canvas.arui().__n7a61b53701befdae0eeeffae()) + 1;
					lastValue= AddDateInterval(canvas.__nd4735e3a265e16eee03f5971(), canvas.__ne629fa6598d732768f7c726b(), 1, (int)lastValue, canvas.arui().__n7a61b53701befdae0eeeffae());
				} else {
					unitCount= CalculateDateDifference(canvas.__nd4735e3a265e16eee03f5971(), (int)maxValue, (int)minValue, canvas.arui().__n7a61b53701befdae0eeeffae());
					// A zero count is raised to 1 so the scale below never divides by zero.
					if (unitCount == 0) {
						unitCount= 1;
					}
				}
			} else {
				// An extra slot is counted and lastValue moves one unit on, so the loops reach the
				// far edge. Example: min 0 and max 4 give 5 slots, each 100 pixels wide for a
				// width of 500, and values run 0 to 5.
				if (betweenCategories) {
					unitCount= (int)maxValue - (int)minValue + 1;
					lastValue++;
				} else {
					unitCount= (int)maxValue - (int)minValue;
					if (unitCount == 0) {
						unitCount= 1;
					}
				}
			}
			scale= (double)length / (double)unitCount;
		}

		// Major lines run from minValue to lastValue inclusive. The majorUnit > 0 test keeps the
		// loop from starting with a zero or negative step.
		if (canvas.arul().agyb() && majorUnit > 0d) {
			double majorValue= minValue;
			while (majorValue <= lastValue) {
				double majorOffset;
				// Date offsets count whole date units from minValue instead of subtracting raw
				// values.
				if (isDate) {
					int majorUnits= CalculateDateDifference(canvas.__nd4735e3a265e16eee03f5971(), (int)majorValue, (int)minValue, canvas.arui().__n7a61b53701befdae0eeeffae());
					majorOffset= scale * majorUnits;
				} else {
					majorOffset= scale * (majorValue - minValue);
				}

				// When agyg is set, lines exactly at the first or last value are left out.
				bool skipEdge= canvas.arui().aleh().hkc().agyg() && (majorValue == minValue || majorValue == lastValue);
				if (!skipEdge) {
					if (horizontalLines) {
						// The __n73475cb40a568e8da8a045ce flag flips direction, so offsets grow
						// from the top instead of the bottom, or from the right instead of the
						// left.
						float lineY= canvas.__n73475cb40a568e8da8a045ce() ? (float)(bounds.Y + majorOffset) : (float)(bounds.Bottom - majorOffset);
						canvas.arul().__n5feceb66ffc86f38d952786c((float)bounds.X, lineY, (float)bounds.Right, lineY);
					} else {
						float lineX= canvas.__n73475cb40a568e8da8a045ce() ? (float)(bounds.Right - majorOffset) : (float)(bounds.X + majorOffset);
						canvas.arul().__n5feceb66ffc86f38d952786c(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
					}
				}

				// Date axes add majorUnit intervals of kind __ne629fa6598d732768f7c726b. Category
				// axes add majorUnit times __nb7a56873cd771f2c446d369b. Continuous axes take the
				// next value from MathHelper.aevm.
				if (isDate) {
					majorValue= AddDateInterval(canvas.__nd4735e3a265e16eee03f5971(), canvas.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)majorValue, canvas.arui().__n7a61b53701befdae0eeeffae());
				} else if (!series.agxn() && horizontal) {
					majorValue+= majorUnit * canvas.__nb7a56873cd771f2c446d369b();
				} else {
					majorValue= MathHelper.aevm(majorValue, majorUnit);
				}
			}
		}

		if (canvas.__ne7f6c011776e8db7cd330b54()) {
			double logBase= canvas.__n4ec9599fc203d176a301536c();
			int baseExponent= MathHelper.aevr(logBase);
			double decadeStep;
			if (canvas.__ne7f6c011776e8db7cd330b54()) {
				decadeStep= canvas.aruh(logBase);
			} else {
				decadeStep= logBase;
			}

			if (canvas.arum().agyb() && logBase > 0d && decadeStep > 0d) {
				double decade= minValue;
				// Each pass tries values of multiplier^baseExponent * 10^decade for multipliers 1
				// to 10, passed through aruh. The bound of lastValue plus one step lets a final
				// partial pass run.
				while (decade <= lastValue + decadeStep) {
					for (int multiplier= 1; multiplier <= 10; multiplier++) {
						double logValue= Math.Pow((double)multiplier, (double)baseExponent) * Math.Pow(10d, decade);
						logValue= canvas.aruh(logValue);
						// Multiplier 1 is drawn only in the first pass, and the logValue <=
						// lastValue test drops values past the end.
						if ((multiplier != 1 || decade == minValue) && logValue <= lastValue) {
							double logOffset= scale * (logValue - minValue);
							if (horizontalLines) {
								float lineY= canvas.__n73475cb40a568e8da8a045ce() ? (float)(bounds.Y + logOffset) : (float)(bounds.Bottom - logOffset);
								canvas.arum().__n5feceb66ffc86f38d952786c((float)bounds.X, lineY, (float)bounds.Right, lineY);
							} else {
								float lineX= canvas.__n73475cb40a568e8da8a045ce() ? (float)(bounds.Right - logOffset) : (float)(bounds.X + logOffset);
								canvas.arum().__n5feceb66ffc86f38d952786c(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
							}
						}
					}
					decade= MathHelper.aevm(decade, decadeStep);
				}
			}
		} else {
			double minorUnit= canvas.__n4ec9599fc203d176a301536c();
			if (canvas.arum().agyb() && minorUnit > 0d) {
				int majorSpan= 0;
				// For dates, majorSpan is the number of date units between minValue and the first
				// major value after it. It is used below to find minor values that land on a major
				// line.
				if (isDate) {
					int firstMajor= AddDateInterval(canvas.__nd4735e3a265e16eee03f5971(), canvas.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minValue, canvas.arui().__n7a61b53701befdae0eeeffae());
					majorSpan= CalculateDateDifference(canvas.__nd4735e3a265e16eee03f5971(), firstMajor, (int)minValue, canvas.arui().__n7a61b53701befdae0eeeffae());
				}

				double minorValue= minValue;
				while (minorValue <= lastValue) {
					bool onMajorLine= false;
					double minorOffset;
					if (isDate) {
						int minorUnits= CalculateDateDifference(canvas.__nd4735e3a265e16eee03f5971(), (int)minorValue, (int)minValue, canvas.arui().__n7a61b53701befdae0eeeffae());
						minorOffset= scale * minorUnits;
						// A minor position that is a multiple of the major spacing is skipped only
						// while major lines are drawn, so no line is drawn twice. Example:
						// majorSpan 7 hides minor units 0, 7 and 14.
						if (majorSpan != 0 && minorUnits % majorSpan == 0 && canvas.arul().agyb()) {
							onMajorLine= true;
						}
					} else {
						minorOffset= scale * (minorValue - minValue);
						if (MathHelper.aevr(minorValue, minValue) % majorUnit == 0d && canvas.arul().agyb()) {
							onMajorLine= true;
						}
					}

					// Unlike the major loop, edge skipping here is governed by agyb on the same
					// hkc object.
					bool skipEdge= canvas.arui().aleh().hkc().agyb() && (minorValue == minValue || minorValue == lastValue);
					if (!skipEdge && !onMajorLine) {
						if (horizontalLines) {
							float lineY= canvas.__n73475cb40a568e8da8a045ce() ? (float)(bounds.Y + minorOffset) : (float)(bounds.Bottom - minorOffset);
							canvas.arum().__n5feceb66ffc86f38d952786c((float)bounds.X, lineY, (float)bounds.Right, lineY);
						} else {
							float lineX= canvas.__n73475cb40a568e8da8a045ce() ? (float)(bounds.Right - minorOffset) : (float)(bounds.X + minorOffset);
							canvas.arum().__n5feceb66ffc86f38d952786c(lineX, (float)bounds.Y, lineX, (float)bounds.Bottom);
						}
					}

					if (isDate) {
						// Date minor steps use the interval kind from __n9400f1b21cb527d7fa3d3eab
						// instead of the major one.
						minorValue= AddDateInterval(canvas.__nd4735e3a265e16eee03f5971(), canvas.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)minorValue, canvas.arui().__n7a61b53701befdae0eeeffae());
					} else if (!series.agxn() && horizontal) {
						minorValue+= minorUnit * canvas.__nb7a56873cd771f2c446d369b();
					} else {
						minorValue= MathHelper.aevm(minorValue, minorUnit);
					}
				}
			}
		}
	}
}
