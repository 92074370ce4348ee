internal partial struct ChartLayout {
    /// <summary>
    /// Builds one rectangle per data point of a stacked bar series laid out along a date axis.
    /// Returns a list of object[4] entries holding the series number, the point index, the clipped
    /// rectangle and whether the bar extends to the right of originX. Zero-width bars are not
    /// passed to atqw and are left out of the result. If the series is missing from the area's bar
    /// series, an empty list is returned.
    /// </summary>
    private static System.Collections.ArrayList BuildStackedBarRects(RenderContext context, ChartArea area, CellFormat3 format, System.Drawing.Rectangle bounds, float originX)
    { var orientation = format.afwg();
	var kind = CellKind4.Bar;
	var calendar = area.akbe();
	CellContext2 dateAxis;
	CellContext2 valueAxis;
	int categoryCount;
	System.Collections.ArrayList categories;
	// The horizontal orientation takes its axes from akaz and akbg and its categories from omk;
	// the vertical one uses akba, akbh and omm.
	if (orientation == Orientation2.Horizontal) {
	    dateAxis = area.akaz();
	    valueAxis = area.akbg();
	    categoryCount = calendar.omn(Orientation2.Horizontal, kind);
	    categories = SeriesFactory.awyi(area.akbe().omk(), area.__n7a61b53701befdae0eeeffae());
	}
	else {
	    dateAxis = area.akba();
	    valueAxis = area.akbh();
	    categoryCount = calendar.omn(Orientation2.Vertical, kind);
	    categories = SeriesFactory.awyi(area.akbe().omm(), area.__n7a61b53701befdae0eeeffae());
	}
	// The format stores these as percentages, so 50 becomes 0.5.
	var overlapRatio = format.__n4ec9599fc203d176a301536c() / 100f;
	var gapRatio = format.__n4523540f1504cd17100c4835() / 100f;
	var result = new System.Collections.ArrayList();
	var pointCount = categories.Count;
	var dateUnit = dateAxis.__nd4735e3a265e16eee03f5971();
	var axisMin = (int)dateAxis.__nf5ca38f748a1d6eaf726b8a4();
	var axisMax = (int)dateAxis.__nb17ef6d19c7a5b1ee83b907c();
	int slotCount;
	// With either flag set, the count covers both ends of the range, giving difference plus one.
	// Otherwise the plain difference is used, raised to 1 when it is zero so slotHeight never
	// divides by zero.
	if (dateAxis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a()) {
	    slotCount = CellTextRenderer.GetDateDifference(dateUnit, axisMax, axisMin, area.__n7a61b53701befdae0eeeffae()) + 1;
	}
	else {
	    slotCount = CellTextRenderer.GetDateDifference(dateUnit, axisMax, axisMin, area.__n7a61b53701befdae0eeeffae());
	    if (slotCount == 0) {
		slotCount = 1;
	    }
	}
	var slotHeight = (double)bounds.Height / (double)slotCount;
	var segments = new System.Collections.ArrayList();
	for (var index = 0; index < pointCount; index++) {
	    var point = format.afvv().hhe(index);
	    // A slot holds categoryCount bars that overlap by overlapRatio of a bar, plus one gap of
	    // gapRatio. For example, slotHeight 60 with 3 bars, overlap 0 and gap 1.5 gives 60 / 4.5 ≈
	    // 13.3 per bar.
	    var barHeight = (float)(slotHeight / (categoryCount - overlapRatio * (categoryCount - 1) + gapRatio));
	    var overlapWidth = barHeight * overlapRatio;
	    var gapWidth = barHeight * gapRatio;
	    // Each category is parsed as an integer, moved to the start of its period and turned into
	    // a slot index counted from axisMin.
	    var period = int.Parse(categories[index].ToString());
	    period = CellTextRenderer.GetPeriodStart(dateUnit, period, area.__n7a61b53701befdae0eeeffae());
	    var slotIndex = CellTextRenderer.GetDateDifference(dateUnit, period, axisMin, area.__n7a61b53701befdae0eeeffae());
	    var slotOffset = (float)(slotHeight * slotIndex);
	    // Without either flag, the position moves back half a slot, matching the slot count that
	    // was computed without the extra one.
	    if (!dateAxis.__n5feceb66ffc86f38d952786c() && !area.__ne29c9c180c6279b0b02abd6a()) {
		slotOffset -= (float)(slotHeight / 2d);
	    }
	    float top;
	    // This flag decides whether slots are placed downward from bounds.Y or upward from the
	    // bottom edge. Half the gap pads the start of the slot.
	    if (dateAxis.__n2c624232cdd221771294dfbb()) {
		top = (float)(bounds.Y + slotOffset + gapWidth / 2f);
	    }
	    else {
		top = bounds.Y + bounds.Height - barHeight - slotOffset - gapWidth / 2f;
	    }
	    var seriesList = calendar.oml(orientation, new CellKind4[] { kind });
	    var seriesIndex = calendar.oml(format, orientation, new CellKind4[] { kind });
	    if (seriesIndex == -1) {
		return new System.Collections.ArrayList();
	    }
	    var seriesNumber = format.afwj();
	    // Each later series moves by one bar height minus the overlap. Series 2 with 10px bars and
	    // a 3px overlap starts 14px past series 0.
	    if (dateAxis.__n2c624232cdd221771294dfbb()) {
		top += seriesIndex * (barHeight - overlapWidth);
	    }
	    else {
		top -= seriesIndex * (barHeight - overlapWidth);
	    }
	    var segment = new System.Collections.ArrayList();
	    if (point != null) {
		var value = point.__n8527a891e224136950ff32ca();
		var stacked = value;
		// Only earlier series in seriesList are added. A non-negative value adds earlier positive
		// values, and a negative value adds earlier zero-or-negative ones. With earlier values 3
		// and -2 and a current value of 4, stacked is 7.
		if (value >= 0d) {
		    for (var other = 0; other < seriesIndex; other++) {
			var otherPoint = ((CellFormat3)seriesList[other]).afvv().hhe(index);
			if (otherPoint != null) {
			    var otherValue = otherPoint.__n8527a891e224136950ff32ca();
			    if (otherValue > 0d) {
				stacked += otherValue;
			    }
			}
		    }
		}
		else {
		    for (var other = 0; other < seriesIndex; other++) {
			var otherPoint = ((CellFormat3)seriesList[other]).afvv().hhe(index);
			if (otherPoint != null) {
			    var otherValue = otherPoint.__n8527a891e224136950ff32ca();
			    if (otherValue <= 0d) {
				stacked += otherValue;
			    }
			}
		    }
		}
		// Widths scale by the value axis range: a value of 5 on a 0..20 axis in 200px bounds gives
		// 50px. barWidth covers this point alone, while stackWidth is the running total that
		// includes it.
		var barWidth = (float)System.Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		var stackWidth = (float)System.Math.Abs(stacked) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		var isEmpty = false;
		if (barWidth == 0f) {
		    isEmpty = true;
		}
		var errorBars = format.afvp();
		var anchor = new System.Drawing.PointF(originX, top + barHeight / 2f);
		var plusValue = 0d;
		var minusValue = 0d;
		var plusLength = 0f;
		var minusLength = 0f;
		// Custom reads the per-point lists and uses 0 past their end. FixedValue uses one value
		// for both sides, and Percentage takes that value as a percent of |value|. Any other
		// alignment leaves both sides at 0.
		if (errorBars != null) {
		    switch (errorBars.__ne7f6c011776e8db7cd330b54()) {
		    case LabelAlignment.Custom:
			if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index) {
			    plusValue = errorBars.xgk(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
			}
			else {
			    plusValue = 0d;
			}
			if (errorBars.__nef2d127de37b942baad06145().Count > index) {
			    minusValue = errorBars.xgk(errorBars.__nef2d127de37b942baad06145()[index]);
			}
			else {
			    minusValue = 0d;
			}
			break;
		    case LabelAlignment.FixedValue:
			plusValue = errorBars.__nd4735e3a265e16eee03f5971();
			minusValue = plusValue;
			break;
		    case LabelAlignment.Percentage:
			plusValue = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
			minusValue = plusValue;
			break;
		    }
		    plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		    minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		    // The anchor moves from originX to the far end of the stack. The direction depends on
		    // the value axis flag and on the sign of value.
		    if (valueAxis.__n2c624232cdd221771294dfbb()) {
			if (value < 0d) {
			    anchor.X += stackWidth;
			}
			else {
			    anchor.X -= stackWidth;
			}
		    }
		    else {
			if (value < 0d) {
			    anchor.X -= stackWidth;
			}
			else {
			    anchor.X += stackWidth;
			}
		    }
		}
		if (errorBars != null) {
		    errorBars.xgk(anchor, plusLength, minusLength);
		}
		float left;
		// The bar is the outer part of the stack: the far end comes from stackWidth and barWidth
		// runs back toward originX. With originX 100, stackWidth 50 and barWidth 20, an unflagged
		// positive bar spans 130..150.
		if (valueAxis.__n2c624232cdd221771294dfbb()) {
		    if (value >= 0d) {
			left = originX - stackWidth;
		    }
		    else {
			left = originX + stackWidth - barWidth;
		    }
		}
		else {
		    if (value >= 0d) {
			left = originX + stackWidth - barWidth;
		    }
		    else {
			left = originX - stackWidth;
		    }
		}
		var rect = new System.Drawing.RectangleF(left, top, barWidth, barHeight);
		// The bar is clipped to the vertical bounds; the bottom check allows one pixel of
		// overshoot.
		if (rect.Y < bounds.Y)
		{
		    rect.Height -= bounds.Y - rect.Y;
		    rect.Y = (float)bounds.Y;
		}
		if (rect.Bottom > bounds.Bottom + 1)
		{
		    rect.Height -= rect.Bottom - bounds.Bottom;
		}
		// Bars lying fully outside horizontally are skipped. Otherwise only one side is clipped,
		// and the left side is checked first.
		if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
		{
		    if (rect.X < bounds.X)
		    {
			rect.Width -= bounds.X - rect.X;
			rect.X = (float)bounds.X;
		    }
		    else if (rect.Right > bounds.Right)
		    {
			rect.Width -= rect.Right - bounds.Right;
		    }
		    // Heavily clipped bars are dropped. With barHeight 13 the threshold is 4, so a clipped
		    // height of 3 or more still passes.
		    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
		    {
			if (!isEmpty) {
			    atqw(context, point, rect, originX, valueAxis);
			}
			var entry = new object[4];
			bool extendsRight;
			// A bar centred left of originX extends left. A zero-value bar follows the value axis
			// flag.
			if (rect.X + rect.Width / 2f < originX) {
			    extendsRight = false;
			}
			else if (value != 0d) {
			    extendsRight = true;
			}
			else if (valueAxis.__n2c624232cdd221771294dfbb()) {
			    extendsRight = false;
			}
			else {
			    extendsRight = true;
			}
			entry[0] = seriesNumber;
			entry[1] = index;
			entry[2] = rect;
			entry[3] = extendsRight;
			if (!isEmpty) {
			    result.Add(entry);
			}
			if (format.__nc6f3ac57944a531490cd3990()) {
			    segment.Add(rect);
			    segment.Add(extendsRight);
			}
		    }
		}
	    }
	    // DrawSegment runs after every point, even when segment is empty, and segments is passed
	    // by reference and shared across all points.
	    DrawSegment(context, format, ref segments, segment);
	}
	return result;
}
}
