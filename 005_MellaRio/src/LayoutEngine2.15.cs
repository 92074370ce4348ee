internal partial class LayoutEngine2 {
	/// <summary>
	/// Only the ref parameter majorUnit comes back to the caller; newMin and newMax are worked out
	/// here just to count how many steps of majorUnit the extended range would span. Mode 1 extends
	/// only the lower end downward from maxValue, mode 2 extends only the upper end upward from
	/// minValue, and any other mode extends both ends outward from zero.
	/// </summary>
	internal static void ComputeAxisRange(ValueAxis axis, double minValue, double maxValue, ref double majorUnit, int mode, double dataMax, double dataMin, bool autoMax, bool autoMin, bool forceRounding) {
		double newMin = minValue;
		double newMax = maxValue;
		bool keepZero = IsCarriageOrTab(axis.opx().__n6b51d431df5d7f141cbececc()) && axis.zalnenor();
		IsDelimiterToken(axis.opx());
		double step = majorUnit;
		int digits = MathUtil.awzx(step);
		if (mode == 1) {
			double current = maxValue;
			if (axis.__n670671cd97404156226e5079()) {
				// The loop keeps the last rounded value seen before the condition fails, so newMin
				// ends at the final point reached by stepping current with MathUtil.awzx.
				while (current >= minValue || minValue - current < majorUnit) {
					current = MathUtil.awzr(current, digits);
					newMin = current;
					current = MathUtil.awzx(current, step);
				}
				if ((forceRounding || IsDelimiterToken(axis.opx())) && newMin <= MathUtil.awzx(dataMin, step) && newMin != 0d && autoMin) {
					newMin = MathUtil.awzr(newMin, step);
				}
				// The ratio 0.9523809523809523 is 20/21. If the data would fill more than that
				// share of the span down to newMin, the bound moves out by one more majorUnit. For
				// example, a data span of 96 over a range span of 100 gives 0.96, which moves the
				// bound.
				if ((newMin != 0d || keepZero) && !(MathUtil.awzx(dataMin, newMin) > majorUnit) && (dataMin - maxValue) / (newMin - maxValue) > 0.9523809523809523) {
					newMin = MathUtil.awzr(newMin - majorUnit, digits);
				}
			} else {
				newMin = axis.__nf5ca38f748a1d6eaf726b8a4();
			}
		} else if (mode == 2) {
			double current = minValue;
			if (axis.__n59e19706d51d39f66711c265()) {
				// This mirrors the lower-bound loop, stepping current with MathUtil.awzr and
				// keeping the last rounded value as newMax.
				while (current <= maxValue || current < maxValue + majorUnit) {
					current = MathUtil.awzr(current, digits);
					newMax = current;
					current = MathUtil.awzr(current, step);
				}
				if ((forceRounding || IsDelimiterToken(axis.opx())) && newMax >= dataMax + majorUnit && newMax != 0d && autoMax) {
					newMax = MathUtil.awzx(newMax, step);
				}
				if ((newMax != 0d || keepZero) && !(MathUtil.awzx(newMax, dataMax) > majorUnit) && (dataMax - minValue) / (newMax - minValue) > 0.9523809523809523) {
					newMax = MathUtil.awzr(newMax + majorUnit, digits);
				}
			} else {
				newMax = axis.__nb17ef6d19c7a5b1ee83b907c();
			}
		} else {
			double current = 0d;
			if (axis.__n670671cd97404156226e5079()) {
				while (current >= minValue || minValue - current < majorUnit) {
					current = MathUtil.awzr(current, digits);
					newMin = current;
					current = MathUtil.awzx(current, step);
				}
				if ((forceRounding || IsDelimiterToken(axis.opx())) && newMin <= MathUtil.awzx(dataMin, step) && newMin != 0d && autoMin) {
					newMin = MathUtil.awzr(newMin, step);
				}
				// Unlike modes 1 and 2, this test ignores keepZero, so a zero bound here is never
				// pushed out by one more unit.
				if (newMin != 0d && !(MathUtil.awzx(dataMin, newMin) > majorUnit) && (dataMin - maxValue) / (newMin - maxValue) > 0.9523809523809523) {
					newMin = MathUtil.awzr(newMin - majorUnit, digits);
				}
			} else {
				newMin = axis.__nf5ca38f748a1d6eaf726b8a4();
			}
			current = 0d;
			if (axis.__n59e19706d51d39f66711c265()) {
				while (current <= maxValue || current < maxValue + majorUnit) {
					current = MathUtil.awzr(current, digits);
					newMax = current;
					current = MathUtil.awzr(current, step);
				}
				if ((forceRounding || IsDelimiterToken(axis.opx())) && newMax >= dataMax + majorUnit && newMax != 0d && autoMax) {
					newMax = MathUtil.awzx(newMax, step);
				}
				if (newMax != 0d && !(MathUtil.awzx(newMax, dataMax) > majorUnit) && (dataMax - minValue) / (newMax - minValue) > 0.9523809523809523) {
					newMax = MathUtil.awzr(newMax + majorUnit, digits);
				}
			} else {
				newMax = axis.__nb17ef6d19c7a5b1ee83b907c();
			}
		}
		double previousUnit = majorUnit;
		// With newMin 0, newMax 100 and majorUnit 10, tickCount is 10. That reaches the limit of
		// 10 but not the limit of 11.
		double tickCount = (newMax - newMin) / majorUnit;
		int limit;
		if (IsCarriageOrTab(axis.opx().__n6b51d431df5d7f141cbececc())) {
			limit = 10;
		} else {
			limit = 11;
		}
		if (tickCount >= limit) {
			ScaleUpToUnit(ref majorUnit);
			return;
		}
		ScaleDownToUnit(ref majorUnit);
		// If the smaller unit would make the span more than ten units long, the original unit is
		// restored. For example, a span of 100 with a new unit of 5 is 20 units, so 10 is put
		// back.
		if (newMax - newMin > 10d * majorUnit) {
			majorUnit = previousUnit;
		}
	}

	/// <summary>
	/// This exits without change for category axes or when there are two ticks or fewer. Otherwise
	/// it picks a mode from the auto flags and the end ticks, lets AdjustAxisBounds tune majorUnit
	/// against the plot length, and then writes the end ticks and the unit back to the axis.
	/// </summary>
	internal static void ApplyAxisSettings(ValueAxis axis, double maxValue, double minValue, ElementKind2 kind, float plotLength, bool autoScale, DataSeries series, bool autoMax, bool autoMin, bool applyRounding) {
		axis.opx();
		System.Collections.ArrayList ticks;
		ticks = axis.opc;
		if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.Category) {
			return;
		}
		if (ticks.Count <= 2) {
			return;
		}
		double upper = maxValue;
		double lower = minValue;
		// A range that is zero at both ends is widened to 0..1, and both auto flags are turned
		// off. This keeps the steps below from treating 1 and 0 as computed bounds.
		if (maxValue == minValue && maxValue == 0d) {
			axis.opr(1d);
			maxValue = 1d;
			upper = 1d;
			axis.__n4e07408562bedb8b60ce05c1(0d);
			autoMax = false;
			autoMin = false;
		}
		if (!autoScale || !applyRounding) {
			return;
		}
		bool isPercent = IsDelimiter(kind);
		if (isPercent) {
			if (maxValue == 100d && autoMax) {
				axis.opr(100d);
			}
			if (minValue == -100d && autoMin) {
				axis.__n4e07408562bedb8b60ce05c1(-100d);
			}
		}
		// The code treats the tick list as ordered from high to low: the last entry is taken as
		// the lowest and the first as the highest.
		double lowestTick = (double)axis.opc[axis.opc.Count - 1];
		double highestTick = (double)axis.opc[0];
		int mode;
		// When both ends are automatic, a highest tick of zero wins over a lowest tick of zero,
		// because it is checked last. Any case other than "only min automatic" falls to mode 2,
		// including both flags off.
		if (autoMax && autoMin) {
			mode = 3;
			if (lowestTick == 0d) {
				mode = 2;
			}
			if (highestTick == 0d) {
				mode = 1;
			}
		} else if (!autoMax && autoMin) {
			mode = 1;
		} else {
			mode = 2;
		}
		double majorUnit = axis.__n8527a891e224136950ff32ca();
		AdjustAxisBounds(ref majorUnit, axis, series, plotLength, mode, lowestTick, highestTick, upper, lower, autoMax, autoMin, isPercent);
		// The same list is passed into the rebuild, and reading both ends below needs at least two
		// entries.
		if (ticks.Count < 2) {
			return;
		}
		axis.opr((double)ticks[0]);
		axis.__n4e07408562bedb8b60ce05c1((double)ticks[ticks.Count - 1]);
		axis.__n4b227777d4dd1fc61c6f884f(majorUnit);
		if (axis.__n624b60c58c9d8bfb6ff1886c()) {
			// The second unit becomes one fifth of the major unit read back from the axis; for
			// example, 20 gives 4.
			axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca() / 5d);
		}
	}

	/// <summary>
	/// The space between neighbouring ticks is compared with the label size. A ratio above 9 tries
	/// a smaller unit, and a ratio below 3 takes a larger one, rebuilds the ticks and calls this
	/// method again. The recursion stops once the ratio is no longer below 3 or two ticks or fewer
	/// remain, and majorUnit carries the final unit back through ref.
	/// </summary>
	private static void AdjustAxisBounds(ref double majorUnit, ValueAxis axis, DataSeries series, float plotLength, int mode, double lowestTick, double highestTick, double maxValue, double minValue, bool autoMax, bool autoMin, bool isPercent) {
		ChartModel chart = axis.opx();
		System.Collections.ArrayList ticks = axis.opc;
		if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.Category) {
			return;
		}
		if (ticks.Count <= 2) {
			return;
		}
		float labelSize = axis.__ne7f6c011776e8db7cd330b54().hkn();
		// For example, a plot length of 300 across 11 ticks gives 10 intervals of 30. With a label
		// size of 12, the ratio is 2.5, which takes the scale-up branch.
		float spacing = plotLength / (axis.opc.Count - 1);
		if (spacing / labelSize > 9f && (IsDelimiterToken(chart) || !autoMax || !autoMin)) {
			ScaleDownToUnit(ref majorUnit);
			// If the finer unit would split the current tick span into more than eleven steps, the
			// unit is scaled back up and the ticks are left as they are.
			if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11d * majorUnit) {
				ScaleUpToUnit(ref majorUnit);
				return;
			}
			BuildAxisTicks2(axis, mode, majorUnit, lowestTick, highestTick, ticks, maxValue, minValue, autoMax, autoMin, isPercent);
			return;
		}
		if (spacing / labelSize < 3f) {
			ScaleUpToUnit(ref majorUnit);
			double unit = majorUnit;
			BuildAxisTicks2(axis, mode, unit, lowestTick, highestTick, ticks, maxValue, minValue, autoMax, autoMin, isPercent);
			AdjustAxisBounds(ref majorUnit, axis, series, plotLength, mode, lowestTick, highestTick, maxValue, minValue, autoMax, autoMin, isPercent);
		}
	}

	/// <summary>
	/// The result is the smallest measured width among all tick labels, not the largest. With no
	/// ticks, the initial value comes back.
	/// </summary>
	private static float MeasureLabelWidth(ValueAxis axis, DataSeries series, float plotLength) {
		ElementKind2 kind = series.mnn();
		CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
		DataPoint3 point = series.mnb().ong(0);
		string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linked = point != null && point.__n4ec9599fc203d176a301536c();
		bool useSourceFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null) {
			useSourceFormat = true;
		}
		float minWidth = 2147483647;
		for (int index = 0; index < axis.opc.Count; index++) {
			double value = (double)axis.opc[index];
			// For percent kinds, each value is divided by 100 and the source format is dropped.
			if (IsDelimiter(kind)) {
				value /= 100d;
				numberFormat = "";
			}
			value *= System.Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			string text;
			// Formatting goes through TextFormatter with the first data point's format only when
			// the style flag is set and that point exists; otherwise DashPainter.FormatCellValue
			// formats the value.
			if (useSourceFormat) {
				text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), value, numberFormat, linked);
			} else {
				text = DashPainter.FormatCellValue(axis, value);
			}
			System.Drawing.Size bounds = new System.Drawing.Size(axis.opx().__nd4735e3a265e16eee03f5971(), axis.opx().__n4e07408562bedb8b60ce05c1());
			System.Drawing.Size measured = TextMeasurer.mkc(axis.opx().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), bounds, TextAlignment.Center, TextAlignment.Center);
			if (measured.Width < minWidth) {
				minWidth = measured.Width;
			}
		}
		return minWidth;
	}
}
