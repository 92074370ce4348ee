internal partial class ChartEnumMapper
{
	/// <summary>
	/// Maps each PatternKind member to a MellaRio fill pattern, and many members collapse onto
	/// None. Only const_1, const_2, const_3, const_7, const_8, const_9, const_10, const_13 through
	/// const_17, const_24 and const_25 get a non-None result. Everything else, including any
	/// undeclared integer cast to PatternKind, yields None. ToPatternKind below is the partial
	/// inverse, so a pattern kind that maps to None here cannot be recovered from the result.
	/// </summary>
	internal static MellaRio.ExcelPatternType ToExcelPatternType(PatternKind pattern)
	{
		MellaRio.ExcelPatternType result = MellaRio.ExcelPatternType.None;
		switch (pattern)
		{
		// The default label sits first, but in C# that has no effect: it runs only when no case
		// label matches, whatever its position. It catches values outside the declared members.
		default:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_0:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_1:
			result = MellaRio.ExcelPatternType.Solid;
			break;
		// Percent05 and Percent10 have no case in ToPatternKind, so they fall to its default. For
		// example, const_2 becomes Percent05 here and then const_50 on the way back.
		case PatternKind.const_2:
			result = MellaRio.ExcelPatternType.Percent05;
			break;
		case PatternKind.const_3:
			result = MellaRio.ExcelPatternType.Percent10;
			break;
		case PatternKind.const_4:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_5:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_6:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_7:
			result = MellaRio.ExcelPatternType.Percent50;
			break;
		// Percent60 is also missing from ToPatternKind, so const_8 comes back as const_50 after a
		// round trip.
		case PatternKind.const_8:
			result = MellaRio.ExcelPatternType.Percent60;
			break;
		// const_9 and const_10 both produce Percent70. ToPatternKind sends Percent70 back to
		// const_10, so const_9 does not survive a round trip.
		case PatternKind.const_9:
			result = MellaRio.ExcelPatternType.Percent70;
			break;
		case PatternKind.const_10:
			result = MellaRio.ExcelPatternType.Percent70;
			break;
		case PatternKind.const_11:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_12:
			result = MellaRio.ExcelPatternType.None;
			break;
		// const_13 through const_17 map to a run of shaded and diagonal patterns. Each of these
		// has a matching case in ToPatternKind, so these five round-trip unchanged.
		case PatternKind.const_13:
			result = MellaRio.ExcelPatternType.Percent25;
			break;
		case PatternKind.const_14:
			result = MellaRio.ExcelPatternType.LightDownwardDiagonal;
			break;
		case PatternKind.const_15:
			result = MellaRio.ExcelPatternType.LightUpwardDiagonal;
			break;
		case PatternKind.const_16:
			result = MellaRio.ExcelPatternType.DarkDownwardDiagonal;
			break;
		case PatternKind.const_17:
			result = MellaRio.ExcelPatternType.DarkUpwardDiagonal;
			break;
		case PatternKind.const_18:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_19:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_20:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_21:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_22:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_23:
			result = MellaRio.ExcelPatternType.None;
			break;
		// const_24 and const_25 are the only members above const_17 with a non-None result. Note
		// that const_24 is vertical and const_25 is horizontal, and the reverse mapping keeps that
		// pairing.
		case PatternKind.const_24:
			result = MellaRio.ExcelPatternType.DarkVertical;
			break;
		case PatternKind.const_25:
			result = MellaRio.ExcelPatternType.DarkHorizontal;
			break;
		case PatternKind.const_26:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_27:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_28:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_29:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_30:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_31:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_32:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_33:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_34:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_35:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_36:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_37:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_38:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_39:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_40:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_41:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_42:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_43:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_44:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_45:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_46:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_47:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_48:
			result = MellaRio.ExcelPatternType.None;
			break;
		case PatternKind.const_49:
			result = MellaRio.ExcelPatternType.None;
			break;
		// const_50 maps to None here, yet it is also what ToPatternKind returns for unmatched
		// patterns. So an unrecognised pattern that comes back in ends up as None, not as a
		// distinct value.
		case PatternKind.const_50:
			result = MellaRio.ExcelPatternType.None;
			break;
		}
		return result;
	}

	/// <summary>
	/// Converts a MellaRio fill pattern back to PatternKind. Only eleven pattern types have
	/// explicit cases, and every other value, such as Percent05, Percent10 or Percent60, yields
	/// const_50.
	/// </summary>
	internal static PatternKind ToPatternKind(MellaRio.ExcelPatternType patternType)
	{
		// const_50 is the fallback for any pattern type without its own case. The default branch
		// below assigns the same value, so both paths agree.
		PatternKind result = PatternKind.const_50;
		switch (patternType)
		{
		// None maps to const_0, not const_50. A pattern of None therefore round-trips through
		// ToExcelPatternType as None, even though many other kinds also produced None.
		case MellaRio.ExcelPatternType.None:
			result = PatternKind.const_0;
			break;
		case MellaRio.ExcelPatternType.Solid:
			result = PatternKind.const_1;
			break;
		case MellaRio.ExcelPatternType.Percent50:
			result = PatternKind.const_7;
			break;
		// Percent70 is chosen as const_10 rather than const_9, although ToExcelPatternType maps
		// both of those kinds to Percent70.
		case MellaRio.ExcelPatternType.Percent70:
			result = PatternKind.const_10;
			break;
		case MellaRio.ExcelPatternType.Percent25:
			result = PatternKind.const_13;
			break;
		case MellaRio.ExcelPatternType.DarkHorizontal:
			result = PatternKind.const_25;
			break;
		case MellaRio.ExcelPatternType.DarkVertical:
			result = PatternKind.const_24;
			break;
		case MellaRio.ExcelPatternType.DarkDownwardDiagonal:
			result = PatternKind.const_16;
			break;
		case MellaRio.ExcelPatternType.DarkUpwardDiagonal:
			result = PatternKind.const_17;
			break;
		// This default sits in the middle of the case list. C# still evaluates it only after no
		// case label matches, so the two Light diagonal cases after it are reached normally.
		default:
			result = PatternKind.const_50;
			break;
		case MellaRio.ExcelPatternType.LightDownwardDiagonal:
			result = PatternKind.const_14;
			break;
		case MellaRio.ExcelPatternType.LightUpwardDiagonal:
			result = PatternKind.const_15;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps TrendKind to a MellaRio trendline type one-to-one for const_0 through const_5. Any
	/// other value, including an undeclared integer cast to TrendKind, becomes Linear.
	/// </summary>
	internal static MellaRio.TrendLineType ToTrendLineType(TrendKind trend)
	{
		MellaRio.TrendLineType result = MellaRio.TrendLineType.Linear;
		switch (trend)
		{
		default:
			result = MellaRio.TrendLineType.Linear;
			break;
		// const_0 is Exponential and const_1 is Linear, so the numbering does not follow the order
		// of the target names. Check both tables together when adding a member.
		case TrendKind.const_0:
			result = MellaRio.TrendLineType.Exponential;
			break;
		case TrendKind.const_1:
			result = MellaRio.TrendLineType.Linear;
			break;
		case TrendKind.const_2:
			result = MellaRio.TrendLineType.Logarithmic;
			break;
		case TrendKind.const_3:
			result = MellaRio.TrendLineType.Moving_Average;
			break;
		case TrendKind.const_4:
			result = MellaRio.TrendLineType.Polynomial;
			break;
		case TrendKind.const_5:
			result = MellaRio.TrendLineType.Power;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToTrendLineType. All six target types have a case, so each of const_0 through
	/// const_5 round-trips unchanged. Any undeclared TrendLineType value becomes const_1, the same
	/// kind that Linear maps to.
	/// </summary>
	internal static TrendKind ToTrendKind(MellaRio.TrendLineType trendLineType)
	{
		TrendKind result = TrendKind.const_1;
		switch (trendLineType)
		{
		default:
			result = TrendKind.const_1;
			break;
		case MellaRio.TrendLineType.Polynomial:
			result = TrendKind.const_4;
			break;
		case MellaRio.TrendLineType.Exponential:
			result = TrendKind.const_0;
			break;
		case MellaRio.TrendLineType.Logarithmic:
			result = TrendKind.const_2;
			break;
		case MellaRio.TrendLineType.Power:
			result = TrendKind.const_5;
			break;
		case MellaRio.TrendLineType.Moving_Average:
			result = TrendKind.const_3;
			break;
		case MellaRio.TrendLineType.Linear:
			result = TrendKind.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Translates LabelPositionKind to a MellaRio data-label position. const_0 through const_9 each
	/// get a distinct position. Any other value falls to Automatic, which no const member produces
	/// directly.
	/// </summary>
	internal static MellaRio.DataLabelPositionType ToDataLabelPositionType(LabelPositionKind position)
	{
		MellaRio.DataLabelPositionType result = MellaRio.DataLabelPositionType.Automatic;
		switch (position)
		{
		// Automatic is reachable only through this default. ToLabelPositionKind has no Automatic
		// case, so an Automatic position cannot be carried back unchanged.
		default:
			result = MellaRio.DataLabelPositionType.Automatic;
			break;
		case LabelPositionKind.const_0:
			result = MellaRio.DataLabelPositionType.Center;
			break;
		case LabelPositionKind.const_1:
			result = MellaRio.DataLabelPositionType.OutsideBase;
			break;
		case LabelPositionKind.const_2:
			result = MellaRio.DataLabelPositionType.Inside;
			break;
		case LabelPositionKind.const_3:
			result = MellaRio.DataLabelPositionType.Outside;
			break;
		case LabelPositionKind.const_4:
			result = MellaRio.DataLabelPositionType.Above;
			break;
		case LabelPositionKind.const_5:
			result = MellaRio.DataLabelPositionType.Below;
			break;
		case LabelPositionKind.const_6:
			result = MellaRio.DataLabelPositionType.Left;
			break;
		case LabelPositionKind.const_7:
			result = MellaRio.DataLabelPositionType.Right;
			break;
		case LabelPositionKind.const_8:
			result = MellaRio.DataLabelPositionType.BestFit;
			break;
		case LabelPositionKind.const_9:
			result = MellaRio.DataLabelPositionType.Moved;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToDataLabelPositionType. Its fallback is const_4, the same kind that Above maps
	/// to, not a separate automatic kind.
	/// </summary>
	internal static LabelPositionKind ToLabelPositionKind(MellaRio.DataLabelPositionType positionType)
	{
		LabelPositionKind result = LabelPositionKind.const_4;
		switch (positionType)
		{
		// Automatic lands here, along with any undeclared value. For example, Automatic becomes
		// const_4 here, and then Above in ToDataLabelPositionType, so an automatic label position
		// comes back as Above after a round trip.
		default:
			result = LabelPositionKind.const_4;
			break;
		case MellaRio.DataLabelPositionType.Outside:
			result = LabelPositionKind.const_3;
			break;
		case MellaRio.DataLabelPositionType.Inside:
			result = LabelPositionKind.const_2;
			break;
		case MellaRio.DataLabelPositionType.Center:
			result = LabelPositionKind.const_0;
			break;
		case MellaRio.DataLabelPositionType.OutsideBase:
			result = LabelPositionKind.const_1;
			break;
		case MellaRio.DataLabelPositionType.Above:
			result = LabelPositionKind.const_4;
			break;
		case MellaRio.DataLabelPositionType.Below:
			result = LabelPositionKind.const_5;
			break;
		case MellaRio.DataLabelPositionType.Left:
			result = LabelPositionKind.const_6;
			break;
		case MellaRio.DataLabelPositionType.Right:
			result = LabelPositionKind.const_7;
			break;
		case MellaRio.DataLabelPositionType.BestFit:
			result = LabelPositionKind.const_8;
			break;
		case MellaRio.DataLabelPositionType.Moved:
			result = LabelPositionKind.const_9;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps MarkerKind2 to a MellaRio chart marker. const_0 through const_11 each map to a distinct
	/// marker, with const_5 giving None. Any value outside those members also gives None.
	/// </summary>
	internal static MellaRio.ChartMarkerType ToChartMarkerType(MarkerKind2 marker)
	{
		MellaRio.ChartMarkerType result = MellaRio.ChartMarkerType.None;
		switch (marker)
		{
		default:
			result = MellaRio.ChartMarkerType.None;
			break;
		case MarkerKind2.const_0:
			result = MellaRio.ChartMarkerType.Picture;
			break;
		case MarkerKind2.const_1:
			result = MellaRio.ChartMarkerType.Circle;
			break;
		case MarkerKind2.const_2:
			result = MellaRio.ChartMarkerType.StandardDeviation;
			break;
		case MarkerKind2.const_3:
			result = MellaRio.ChartMarkerType.Diamond;
			break;
		case MarkerKind2.const_4:
			result = MellaRio.ChartMarkerType.DowJones;
			break;
		// const_5 and the default both yield None. ToMarkerKind sends None back to const_5, so an
		// out-of-range input returns as const_5 after a round trip.
		case MarkerKind2.const_5:
			result = MellaRio.ChartMarkerType.None;
			break;
		case MarkerKind2.const_6:
			result = MellaRio.ChartMarkerType.PlusSign;
			break;
		case MarkerKind2.const_7:
			result = MellaRio.ChartMarkerType.Square;
			break;
		case MarkerKind2.const_8:
			result = MellaRio.ChartMarkerType.Star;
			break;
		case MarkerKind2.const_9:
			result = MellaRio.ChartMarkerType.Triangle;
			break;
		case MarkerKind2.const_10:
			result = MellaRio.ChartMarkerType.X;
			break;
		// Auto is listed last, under const_11, and Picture first, under const_0. The target order
		// here does not follow the numeric order of the source members.
		case MarkerKind2.const_11:
			result = MellaRio.ChartMarkerType.Auto;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToChartMarkerType. Each of the twelve marker types it lists maps back to the kind
	/// that produced it, so const_0 through const_11 round-trip unchanged. Anything unlisted
	/// becomes const_5.
	/// </summary>
	internal static MarkerKind2 ToMarkerKind(MellaRio.ChartMarkerType markerType)
	{
		MarkerKind2 result = MarkerKind2.const_5;
		switch (markerType)
		{
		default:
			result = MarkerKind2.const_5;
			break;
		case MellaRio.ChartMarkerType.None:
			result = MarkerKind2.const_5;
			break;
		case MellaRio.ChartMarkerType.Square:
			result = MarkerKind2.const_7;
			break;
		case MellaRio.ChartMarkerType.Diamond:
			result = MarkerKind2.const_3;
			break;
		case MellaRio.ChartMarkerType.Triangle:
			result = MarkerKind2.const_9;
			break;
		case MellaRio.ChartMarkerType.X:
			result = MarkerKind2.const_10;
			break;
		case MellaRio.ChartMarkerType.Star:
			result = MarkerKind2.const_8;
			break;
		case MellaRio.ChartMarkerType.DowJones:
			result = MarkerKind2.const_4;
			break;
		case MellaRio.ChartMarkerType.StandardDeviation:
			result = MarkerKind2.const_2;
			break;
		case MellaRio.ChartMarkerType.Circle:
			result = MarkerKind2.const_1;
			break;
		case MellaRio.ChartMarkerType.PlusSign:
			result = MarkerKind2.const_6;
			break;
		case MellaRio.ChartMarkerType.Auto:
			result = MarkerKind2.const_11;
			break;
		case MellaRio.ChartMarkerType.Picture:
			result = MarkerKind2.const_0;
			break;
		}
		return result;
	}

	/// <summary>
	/// This switch has no default. Any BubbleSizeKind other than const_0 or const_1 keeps the
	/// initial Area, so the first assignment decides the fallback.
	/// </summary>
	internal static MellaRio.BubbleSizeType ToBubbleSizeType(BubbleSizeKind bubbleSize)
	{
		// Area is both the fallback and the value for const_0. Changing this initial value changes
		// what undeclared inputs produce.
		MellaRio.BubbleSizeType result = MellaRio.BubbleSizeType.Area;
		switch (bubbleSize)
		{
		case BubbleSizeKind.const_1:
			result = MellaRio.BubbleSizeType.Width;
			break;
		case BubbleSizeKind.const_0:
			result = MellaRio.BubbleSizeType.Area;
			break;
		}
		return result;
	}

	/// <summary>
	/// Mirrors ToBubbleSizeType with no default branch. Width maps to const_1, and everything else,
	/// including Area, ends at const_0 through the initial assignment or the explicit case.
	/// </summary>
	internal static BubbleSizeKind ToBubbleSizeKind(MellaRio.BubbleSizeType bubbleSizeType)
	{
		BubbleSizeKind result = BubbleSizeKind.const_0;
		switch (bubbleSizeType)
		{
		case MellaRio.BubbleSizeType.Width:
			result = BubbleSizeKind.const_1;
			break;
		case MellaRio.BubbleSizeType.Area:
			result = BubbleSizeKind.const_0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps SplitKind to a MellaRio split type. const_0 through const_2 get Position, Value and
	/// Percent. const_3 and any other value both end at Custom.
	/// </summary>
	internal static MellaRio.SplitType ToSplitType(SplitKind split)
	{
		MellaRio.SplitType result = MellaRio.SplitType.Custom;
		switch (split)
		{
		default:
			result = MellaRio.SplitType.Custom;
			break;
		case SplitKind.const_0:
			result = MellaRio.SplitType.Position;
			break;
		case SplitKind.const_1:
			result = MellaRio.SplitType.Value;
			break;
		case SplitKind.const_2:
			result = MellaRio.SplitType.Percent;
			break;
		case SplitKind.const_3:
			result = MellaRio.SplitType.Custom;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToSplitType. Custom and any undeclared SplitType value both become const_3, so
	/// the four named members round-trip unchanged.
	/// </summary>
	internal static SplitKind ToSplitKind(MellaRio.SplitType splitType)
	{
		SplitKind result = SplitKind.const_3;
		switch (splitType)
		{
		default:
			result = SplitKind.const_3;
			break;
		case MellaRio.SplitType.Position:
			result = SplitKind.const_0;
			break;
		case MellaRio.SplitType.Value:
			result = SplitKind.const_1;
			break;
		case MellaRio.SplitType.Percent:
			result = SplitKind.const_2;
			break;
		case MellaRio.SplitType.Custom:
			result = SplitKind.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Despite the parameter type AutoColorKind, the result is a line weight. The case labels are
	/// not in numeric order: const_0 is Hairline, const_2 is Narrow, const_1 is Medium and const_3
	/// is Wide. Any other value becomes Hairline.
	/// </summary>
	internal static MellaRio.ChartLineWeightType ToChartLineWeightType(AutoColorKind lineWeight)
	{
		MellaRio.ChartLineWeightType result = MellaRio.ChartLineWeightType.Hairline;
		switch (lineWeight)
		{
		default:
			result = MellaRio.ChartLineWeightType.Hairline;
			break;
		case AutoColorKind.const_0:
			result = MellaRio.ChartLineWeightType.Hairline;
			break;
		// Narrow comes from const_2 and Medium from const_1. The numbering does not follow
		// increasing thickness, so check these labels rather than assuming order when extending
		// the mapping.
		case AutoColorKind.const_2:
			result = MellaRio.ChartLineWeightType.Narrow;
			break;
		case AutoColorKind.const_1:
			result = MellaRio.ChartLineWeightType.Medium;
			break;
		case AutoColorKind.const_3:
			result = MellaRio.ChartLineWeightType.Wide;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToChartLineWeightType. Hairline has no case of its own and reaches const_0
	/// through the default, which is also the fallback for undeclared values. The four weights
	/// therefore round-trip unchanged.
	/// </summary>
	internal static AutoColorKind ToLineWeightKind(MellaRio.ChartLineWeightType lineWeightType)
	{
		AutoColorKind result = AutoColorKind.const_0;
		switch (lineWeightType)
		{
		default:
			result = AutoColorKind.const_0;
			break;
		case MellaRio.ChartLineWeightType.Narrow:
			result = AutoColorKind.const_2;
			break;
		case MellaRio.ChartLineWeightType.Medium:
			result = AutoColorKind.const_1;
			break;
		case MellaRio.ChartLineWeightType.Wide:
			result = AutoColorKind.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps SparklineKind to a sparkline type. There is no default, so a value outside const_0 to
	/// const_2 keeps the initial Stacked, the same result as const_2.
	/// </summary>
	internal static MellaRio.SparklineType ToSparklineType(SparklineKind sparkline)
	{
		MellaRio.SparklineType result = MellaRio.SparklineType.Stacked;
		switch (sparkline)
		{
		case SparklineKind.const_0:
			result = MellaRio.SparklineType.Line;
			break;
		case SparklineKind.const_1:
			result = MellaRio.SparklineType.Column;
			break;
		case SparklineKind.const_2:
			result = MellaRio.SparklineType.Stacked;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToSparklineType with no default. Unmatched values keep const_2, matching the
	/// forward method's fallback to Stacked.
	/// </summary>
	internal static SparklineKind ToSparklineKind(MellaRio.SparklineType sparklineType)
	{
		SparklineKind result = SparklineKind.const_2;
		switch (sparklineType)
		{
		case MellaRio.SparklineType.Stacked:
			result = SparklineKind.const_2;
			break;
		case MellaRio.SparklineType.Column:
			result = SparklineKind.const_1;
			break;
		case MellaRio.SparklineType.Line:
			result = SparklineKind.const_0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps SparklineAxisKind to the vertical-axis mode, with the target type spelled
	/// SpartlineVerticalAxisType. Without a default, unmatched inputs keep Automatic, the same
	/// result as const_0.
	/// </summary>
	internal static MellaRio.SpartlineVerticalAxisType ToSparklineVerticalAxisType(SparklineAxisKind axis)
	{
		MellaRio.SpartlineVerticalAxisType result = MellaRio.SpartlineVerticalAxisType.Automatic;
		switch (axis)
		{
		case SparklineAxisKind.const_0:
			result = MellaRio.SpartlineVerticalAxisType.Automatic;
			break;
		case SparklineAxisKind.const_1:
			result = MellaRio.SpartlineVerticalAxisType.Same;
			break;
		case SparklineAxisKind.const_2:
			result = MellaRio.SpartlineVerticalAxisType.Custom;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToSparklineVerticalAxisType. Unmatched axis types keep const_0, so they come back
	/// as Automatic after a round trip.
	/// </summary>
	internal static SparklineAxisKind ToSparklineAxisKind(MellaRio.SpartlineVerticalAxisType axisType)
	{
		SparklineAxisKind result = SparklineAxisKind.const_0;
		switch (axisType)
		{
		case MellaRio.SpartlineVerticalAxisType.Automatic:
			result = SparklineAxisKind.const_0;
			break;
		case MellaRio.SpartlineVerticalAxisType.Same:
			result = SparklineAxisKind.const_1;
			break;
		case MellaRio.SpartlineVerticalAxisType.Custom:
			result = SparklineAxisKind.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps EmptyCellsKind to how a sparkline treats empty cells. const_0, const_1 and const_2 give
	/// Gaps, Zero and Line. Any other value stays at the initial Gaps.
	/// </summary>
	internal static MellaRio.SparklineEmptyCells ToSparklineEmptyCells(EmptyCellsKind emptyCells)
	{
		MellaRio.SparklineEmptyCells result = MellaRio.SparklineEmptyCells.Gaps;
		switch (emptyCells)
		{
		case EmptyCellsKind.const_0:
			result = MellaRio.SparklineEmptyCells.Gaps;
			break;
		case EmptyCellsKind.const_1:
			result = MellaRio.SparklineEmptyCells.Zero;
			break;
		case EmptyCellsKind.const_2:
			result = MellaRio.SparklineEmptyCells.Line;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToSparklineEmptyCells. Unmatched values keep const_0, which maps forward to Gaps,
	/// so the fallback matches the forward method's fallback.
	/// </summary>
	internal static EmptyCellsKind ToEmptyCellsKind(MellaRio.SparklineEmptyCells emptyCells)
	{
		EmptyCellsKind result = EmptyCellsKind.const_0;
		switch (emptyCells)
		{
		case MellaRio.SparklineEmptyCells.Gaps:
			result = EmptyCellsKind.const_0;
			break;
		case MellaRio.SparklineEmptyCells.Zero:
			result = EmptyCellsKind.const_1;
			break;
		case MellaRio.SparklineEmptyCells.Line:
			result = EmptyCellsKind.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps ShapeKind4 to a MellaRio shape type, with no default branch. const_20 has no case here,
	/// so it and any undeclared value keep the initial Unknown.
	/// </summary>
	internal static MellaRio.ExcelShapeType ToExcelShapeType(ShapeKind4 shape)
	{
		MellaRio.ExcelShapeType result = MellaRio.ExcelShapeType.Unknown;
		switch (shape)
		{
		// const_0 through const_18 follow one another without gaps. The members above const_18 are
		// handled separately below.
		case ShapeKind4.const_0:
			result = MellaRio.ExcelShapeType.Group;
			break;
		case ShapeKind4.const_1:
			result = MellaRio.ExcelShapeType.Line;
			break;
		case ShapeKind4.const_2:
			result = MellaRio.ExcelShapeType.Rectangle;
			break;
		case ShapeKind4.const_3:
			result = MellaRio.ExcelShapeType.Oval;
			break;
		case ShapeKind4.const_4:
			result = MellaRio.ExcelShapeType.Arc;
			break;
		case ShapeKind4.const_5:
			result = MellaRio.ExcelShapeType.Chart;
			break;
		case ShapeKind4.const_6:
			result = MellaRio.ExcelShapeType.TextBox;
			break;
		case ShapeKind4.const_7:
			result = MellaRio.ExcelShapeType.Button;
			break;
		case ShapeKind4.const_8:
			result = MellaRio.ExcelShapeType.Picture;
			break;
		case ShapeKind4.const_9:
			result = MellaRio.ExcelShapeType.Polygon;
			break;
		case ShapeKind4.const_10:
			result = MellaRio.ExcelShapeType.CheckBox;
			break;
		case ShapeKind4.const_11:
			result = MellaRio.ExcelShapeType.RadioButton;
			break;
		case ShapeKind4.const_12:
			result = MellaRio.ExcelShapeType.Label;
			break;
		case ShapeKind4.const_13:
			result = MellaRio.ExcelShapeType.DialogBox;
			break;
		case ShapeKind4.const_14:
			result = MellaRio.ExcelShapeType.Spinner;
			break;
		case ShapeKind4.const_15:
			result = MellaRio.ExcelShapeType.ScrollBar;
			break;
		case ShapeKind4.const_16:
			result = MellaRio.ExcelShapeType.ListBox;
			break;
		case ShapeKind4.const_17:
			result = MellaRio.ExcelShapeType.GroupBox;
			break;
		case ShapeKind4.const_18:
			result = MellaRio.ExcelShapeType.ComboBox;
			break;
		// The cases after const_18 are out of numeric order, and const_20 is skipped. A const_20
		// input becomes Unknown, which ToShapeKind turns into const_23, so that member does not
		// round-trip.
		case ShapeKind4.const_21:
			result = MellaRio.ExcelShapeType.EmbeddedOLEObject;
			break;
		case ShapeKind4.const_19:
			result = MellaRio.ExcelShapeType.Comment;
			break;
		// const_23 maps to Unknown explicitly, and Unknown maps back to const_23. This makes
		// const_23 the one kind that represents every unrecognised shape in both directions.
		case ShapeKind4.const_23:
			result = MellaRio.ExcelShapeType.Unknown;
			break;
		case ShapeKind4.const_22:
			result = MellaRio.ExcelShapeType.CellsDrawing;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToExcelShapeType. Every shape type it lists returns the kind that produced it.
	/// Shape types it does not list keep const_23 through the initial assignment, since the switch
	/// has no default.
	/// </summary>
	internal static ShapeKind4 ToShapeKind(MellaRio.ExcelShapeType shapeType)
	{
		ShapeKind4 result = ShapeKind4.const_23;
		switch (shapeType)
		{
		case MellaRio.ExcelShapeType.Group:
			result = ShapeKind4.const_0;
			break;
		case MellaRio.ExcelShapeType.CheckBox:
			result = ShapeKind4.const_10;
			break;
		case MellaRio.ExcelShapeType.RadioButton:
			result = ShapeKind4.const_11;
			break;
		case MellaRio.ExcelShapeType.DialogBox:
			result = ShapeKind4.const_13;
			break;
		case MellaRio.ExcelShapeType.Label:
			result = ShapeKind4.const_12;
			break;
		case MellaRio.ExcelShapeType.Spinner:
			result = ShapeKind4.const_14;
			break;
		case MellaRio.ExcelShapeType.ScrollBar:
			result = ShapeKind4.const_15;
			break;
		case MellaRio.ExcelShapeType.Button:
			result = ShapeKind4.const_7;
			break;
		case MellaRio.ExcelShapeType.ListBox:
			result = ShapeKind4.const_16;
			break;
		case MellaRio.ExcelShapeType.GroupBox:
			result = ShapeKind4.const_17;
			break;
		case MellaRio.ExcelShapeType.ComboBox:
			result = ShapeKind4.const_18;
			break;
		case MellaRio.ExcelShapeType.Picture:
			result = ShapeKind4.const_8;
			break;
		case MellaRio.ExcelShapeType.Polygon:
			result = ShapeKind4.const_9;
			break;
		case MellaRio.ExcelShapeType.Rectangle:
			result = ShapeKind4.const_2;
			break;
		case MellaRio.ExcelShapeType.Arc:
			result = ShapeKind4.const_4;
			break;
		case MellaRio.ExcelShapeType.Unknown:
			result = ShapeKind4.const_23;
			break;
		case MellaRio.ExcelShapeType.Line:
			result = ShapeKind4.const_1;
			break;
		case MellaRio.ExcelShapeType.Oval:
			result = ShapeKind4.const_3;
			break;
		case MellaRio.ExcelShapeType.Chart:
			result = ShapeKind4.const_5;
			break;
		case MellaRio.ExcelShapeType.TextBox:
			result = ShapeKind4.const_6;
			break;
		case MellaRio.ExcelShapeType.EmbeddedOLEObject:
			result = ShapeKind4.const_21;
			break;
		case MellaRio.ExcelShapeType.Comment:
			result = ShapeKind4.const_19;
			break;
		case MellaRio.ExcelShapeType.CellsDrawing:
			result = ShapeKind4.const_22;
			break;
		}
		return result;
	}
}
