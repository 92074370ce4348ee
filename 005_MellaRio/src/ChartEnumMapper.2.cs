/*
 * Translates values one way and the other between pairs of enum types, each pair handled by a To
 * method and a From method. Almost every method assigns a fallback to a local, switches on the
 * input and overwrites the local only when a case matches, so an unlisted value quietly yields the
 * fallback instead of throwing. The two paper-size methods work differently: they cast by
 * underlying number and search the target enum's declared values. The methods are static, keep no
 * shared state and call no other method here, so any of them may be called alone and in any order.
 */
using System;
using MellaRio;

internal partial class ChartEnumMapper
{
	/// <summary>
	/// Each case compares the input for exact equality with a single IgnoreErrorFlags member, so
	/// any other value, such as one built by combining members, matches nothing and returns None.
	/// </summary>
	internal static IgnoreErrorType ToIgnoreErrorType(IgnoreErrorFlags flags)
	{
		// None is what any unmatched input returns, and no case sets it explicitly.
		IgnoreErrorType result = IgnoreErrorType.None;
		switch (flags)
		{
		case IgnoreErrorFlags.const_2:
			result = IgnoreErrorType.NumberAsText;
			break;
		case IgnoreErrorFlags.const_1:
			result = IgnoreErrorType.EmptyCellReferences;
			break;
		case IgnoreErrorFlags.const_0:
			result = IgnoreErrorType.EvaluateToError;
			break;
		case IgnoreErrorFlags.const_3:
			result = IgnoreErrorType.OmittedCells;
			break;
		case IgnoreErrorFlags.const_4:
			result = IgnoreErrorType.InconsistentFormula;
			break;
		case IgnoreErrorFlags.const_5:
			result = IgnoreErrorType.TextDate;
			break;
		case IgnoreErrorFlags.const_6:
			result = IgnoreErrorType.UnlockedFormulaCells;
			break;
		case IgnoreErrorFlags.const_7:
			result = IgnoreErrorType.All;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToIgnoreErrorType. For the seven specific kinds the pairing is the same one
	/// reversed, so a round trip through both methods returns the starting value for those.
	/// </summary>
	internal static IgnoreErrorFlags FromIgnoreErrorType(IgnoreErrorType ignoreErrorType)
	{
		// Fallback is const_7, the same flag that All maps to below, so an IgnoreErrorType with no
		// case here, None included, comes back as const_7.
		IgnoreErrorFlags result = IgnoreErrorFlags.const_7;
		switch (ignoreErrorType)
		{
		case IgnoreErrorType.NumberAsText:
			result = IgnoreErrorFlags.const_2;
			break;
		case IgnoreErrorType.EmptyCellReferences:
			result = IgnoreErrorFlags.const_1;
			break;
		case IgnoreErrorType.EvaluateToError:
			result = IgnoreErrorFlags.const_0;
			break;
		case IgnoreErrorType.OmittedCells:
			result = IgnoreErrorFlags.const_3;
			break;
		case IgnoreErrorType.InconsistentFormula:
			result = IgnoreErrorFlags.const_4;
			break;
		case IgnoreErrorType.TextDate:
			result = IgnoreErrorFlags.const_5;
			break;
		case IgnoreErrorType.UnlockedFormulaCells:
			result = IgnoreErrorFlags.const_6;
			break;
		case IgnoreErrorType.All:
			result = IgnoreErrorFlags.const_7;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps Value0, Value1 and Value2 to Context, LeftToRight and RightToLeft in that order.
	/// </summary>
	internal static ReadingOrderType ToReadingOrderType(ResultKind kind)
	{
		// Context is both the fallback and the Value0 result, so an unknown kind reads the same as
		// Value0.
		ReadingOrderType result = ReadingOrderType.Context;
		switch (kind)
		{
		case ResultKind.Value0:
			result = ReadingOrderType.Context;
			break;
		case ResultKind.Value1:
			result = ReadingOrderType.LeftToRight;
			break;
		case ResultKind.Value2:
			result = ReadingOrderType.RightToLeft;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToReadingOrderType for the three listed orders. Both methods fall back to the
	/// same pair (Context and Value0), so even an unlisted input ends on values that map back to
	/// each other.
	/// </summary>
	internal static ResultKind FromReadingOrderType(ReadingOrderType readingOrderType)
	{
		ResultKind result = ResultKind.Value0;
		switch (readingOrderType)
		{
		case ReadingOrderType.Context:
			result = ResultKind.Value0;
			break;
		case ReadingOrderType.LeftToRight:
			result = ResultKind.Value1;
			break;
		case ReadingOrderType.RightToLeft:
			result = ResultKind.Value2;
			break;
		}
		return result;
	}

	/// <summary>
	/// The six GradientStyle2 constants map to the six GradientStyleType members in a fixed
	/// pairing. For example const_0 becomes Diagonl_Down, and FromGradientStyleType turns
	/// Diagonl_Down back into const_0.
	/// </summary>
	internal static GradientStyleType ToGradientStyleType(GradientStyle2 style)
	{
		// Horizontal is the fallback and is also what const_4 maps to, so an unlisted style gives
		// the same result as const_4.
		GradientStyleType result = GradientStyleType.Horizontal;
		switch (style)
		{
		case GradientStyle2.const_0:
			result = GradientStyleType.Diagonl_Down;
			break;
		case GradientStyle2.const_1:
			result = GradientStyleType.Diagonl_Up;
			break;
		case GradientStyle2.const_2:
			result = GradientStyleType.From_Center;
			break;
		case GradientStyle2.const_3:
			result = GradientStyleType.From_Corner;
			break;
		case GradientStyle2.const_4:
			result = GradientStyleType.Horizontal;
			break;
		case GradientStyle2.const_5:
			result = GradientStyleType.Vertical;
			break;
		}
		return result;
	}

	/// <summary>
	/// The case labels are ordered by GradientStyleType member rather than by constant number.
	/// Order does not matter in a switch, and each pairing mirrors the one in ToGradientStyleType.
	/// </summary>
	internal static GradientStyle2 FromGradientStyleType(GradientStyleType gradientStyleType)
	{
		// const_4 is the fallback and is also the Horizontal result, keeping unknown input
		// consistent with the reverse method's fallback.
		GradientStyle2 result = GradientStyle2.const_4;
		switch (gradientStyleType)
		{
		case GradientStyleType.Horizontal:
			result = GradientStyle2.const_4;
			break;
		case GradientStyleType.Vertical:
			result = GradientStyle2.const_5;
			break;
		case GradientStyleType.Diagonl_Up:
			result = GradientStyle2.const_1;
			break;
		case GradientStyleType.Diagonl_Down:
			result = GradientStyle2.const_0;
			break;
		case GradientStyleType.From_Corner:
			result = GradientStyle2.const_3;
			break;
		case GradientStyleType.From_Center:
			result = GradientStyle2.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// MenuCommand.Code1 through Code18 each map to one pattern, from Solid through Percent05. Any
	/// other value, including Code0, falls through to None.
	/// </summary>
	internal static ExcelPatternType ToExcelPatternType(MenuCommand pattern)
	{
		// None has no case of its own. It is the result for Code0 and for any unlisted command.
		ExcelPatternType result = ExcelPatternType.None;
		switch (pattern)
		{
		case MenuCommand.Code1:
			result = ExcelPatternType.Solid;
			break;
		case MenuCommand.Code2:
			result = ExcelPatternType.Percent50;
			break;
		case MenuCommand.Code3:
			result = ExcelPatternType.Percent70;
			break;
		case MenuCommand.Code4:
			result = ExcelPatternType.Percent25;
			break;
		case MenuCommand.Code5:
			result = ExcelPatternType.DarkHorizontal;
			break;
		case MenuCommand.Code6:
			result = ExcelPatternType.DarkVertical;
			break;
		case MenuCommand.Code7:
			result = ExcelPatternType.DarkDownwardDiagonal;
			break;
		case MenuCommand.Code8:
			result = ExcelPatternType.DarkUpwardDiagonal;
			break;
		case MenuCommand.Code9:
			result = ExcelPatternType.ForwardDiagonal;
			break;
		case MenuCommand.Code10:
			result = ExcelPatternType.Percent75;
			break;
		case MenuCommand.Code11:
			result = ExcelPatternType.Horizontal;
			break;
		case MenuCommand.Code12:
			result = ExcelPatternType.Vertical;
			break;
		case MenuCommand.Code13:
			result = ExcelPatternType.LightDownwardDiagonal;
			break;
		case MenuCommand.Code14:
			result = ExcelPatternType.LightUpwardDiagonal;
			break;
		case MenuCommand.Code15:
			result = ExcelPatternType.Angle;
			break;
		case MenuCommand.Code16:
			result = ExcelPatternType.Percent60;
			break;
		case MenuCommand.Code17:
			result = ExcelPatternType.Percent10;
			break;
		case MenuCommand.Code18:
			result = ExcelPatternType.Percent05;
			break;
		}
		return result;
	}

	/// <summary>
	/// Mirror of ToExcelPatternType. The number in each CodeN tracks the order of the pattern
	/// cases, so Solid gives Code1 and Percent05 gives Code18.
	/// </summary>
	internal static MenuCommand FromExcelPatternType(ExcelPatternType excelPatternType)
	{
		// Code0 is returned for None and for any pattern with no case, which ToExcelPatternType
		// turns back into None, so the round trip holds for that case too.
		MenuCommand result = MenuCommand.Code0;
		switch (excelPatternType)
		{
		case ExcelPatternType.Solid:
			result = MenuCommand.Code1;
			break;
		case ExcelPatternType.Percent50:
			result = MenuCommand.Code2;
			break;
		case ExcelPatternType.Percent70:
			result = MenuCommand.Code3;
			break;
		case ExcelPatternType.Percent25:
			result = MenuCommand.Code4;
			break;
		case ExcelPatternType.DarkHorizontal:
			result = MenuCommand.Code5;
			break;
		case ExcelPatternType.DarkVertical:
			result = MenuCommand.Code6;
			break;
		case ExcelPatternType.DarkDownwardDiagonal:
			result = MenuCommand.Code7;
			break;
		case ExcelPatternType.DarkUpwardDiagonal:
			result = MenuCommand.Code8;
			break;
		case ExcelPatternType.ForwardDiagonal:
			result = MenuCommand.Code9;
			break;
		case ExcelPatternType.Percent75:
			result = MenuCommand.Code10;
			break;
		case ExcelPatternType.Horizontal:
			result = MenuCommand.Code11;
			break;
		case ExcelPatternType.Vertical:
			result = MenuCommand.Code12;
			break;
		case ExcelPatternType.LightDownwardDiagonal:
			result = MenuCommand.Code13;
			break;
		case ExcelPatternType.LightUpwardDiagonal:
			result = MenuCommand.Code14;
			break;
		case ExcelPatternType.Angle:
			result = MenuCommand.Code15;
			break;
		case ExcelPatternType.Percent60:
			result = MenuCommand.Code16;
			break;
		case ExcelPatternType.Percent10:
			result = MenuCommand.Code17;
			break;
		case ExcelPatternType.Percent05:
			result = MenuCommand.Code18;
			break;
		}
		return result;
	}

	/// <summary>
	/// Only the two listed kinds are translated. Anything else yields DownThenOver, the same result
	/// as DownThenOver2.
	/// </summary>
	internal static OrderType ToOrderType(OrderKind order)
	{
		OrderType result = OrderType.DownThenOver;
		switch (order)
		{
		case OrderKind.DownThenOver2:
			result = OrderType.DownThenOver;
			break;
		case OrderKind.OverThenDown2:
			result = OrderType.OverThenDown;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToOrderType, falling back to DownThenOver2 so an unknown order type reads as
	/// down-then-over in both directions.
	/// </summary>
	internal static OrderKind FromOrderType(OrderType orderType)
	{
		OrderKind result = OrderKind.DownThenOver2;
		switch (orderType)
		{
		case OrderType.DownThenOver:
			result = OrderKind.DownThenOver2;
			break;
		case OrderType.OverThenDown:
			result = OrderKind.OverThenDown2;
			break;
		}
		return result;
	}

	/// <summary>
	/// const_0 gives Landscape and const_1 gives Portrait. Landscape is also the fallback for any
	/// other value.
	/// </summary>
	internal static PageOrientationType ToPageOrientationType(PageOrientationKind orientation)
	{
		PageOrientationType result = PageOrientationType.Landscape;
		switch (orientation)
		{
		case PageOrientationKind.const_0:
			result = PageOrientationType.Landscape;
			break;
		case PageOrientationKind.const_1:
			result = PageOrientationType.Portrait;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToPageOrientationType. The fallback const_0 is the Landscape constant, so both
	/// directions default to landscape.
	/// </summary>
	internal static PageOrientationKind FromPageOrientationType(PageOrientationType pageOrientationType)
	{
		PageOrientationKind result = PageOrientationKind.const_0;
		switch (pageOrientationType)
		{
		case PageOrientationType.Landscape:
			result = PageOrientationKind.const_0;
			break;
		case PageOrientationType.Portrait:
			result = PageOrientationKind.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Unlike the switch-based mappers, this one relies on LineStyle3 and PaperSizeType sharing
	/// underlying numbers. The input is cast by number, and the result is accepted only if
	/// PaperSizeType declares a member with that number.
	/// </summary>
	internal static PaperSizeType ToPaperSizeType(LineStyle3 paperSize)
	{
		// Enum.GetValues lists every declared member, so the loop is a linear membership test. Its
		// cost grows with the number of paper sizes on each call.
		foreach (PaperSizeType value in Enum.GetValues(typeof(PaperSizeType)))
		{
			// Casting between enum types keeps the underlying number unchanged. For example, an
			// input whose value is 9 matches only a PaperSizeType member whose value is also 9.
			if (value == (PaperSizeType)paperSize)
			{
				return value;
			}
		}
		// Reached only when no declared PaperSizeType has the input's number. The numeric value
		// itself is then dropped in favour of PaperLetter.
		return PaperSizeType.PaperLetter;
	}

	/// <summary>
	/// Same numeric lookup as ToPaperSizeType in the other direction: a PaperSizeType converts to
	/// the LineStyle3 member with the same underlying number if one is declared.
	/// </summary>
	internal static LineStyle3 FromPaperSizeType(PaperSizeType paperSizeType)
	{
		// The search runs over LineStyle3 members this time, so a number declared in PaperSizeType
		// but not in LineStyle3 never matches.
		foreach (LineStyle3 value in Enum.GetValues(typeof(LineStyle3)))
		{
			if (value == (LineStyle3)paperSizeType)
			{
				return value;
			}
		}
		// Fallback for any number LineStyle3 does not declare.
		return LineStyle3.const_0;
	}

	/// <summary>
	/// const_0 gives InPlace, const_1 gives NoComments and const_2 gives SheetEnd. Any other value
	/// also yields NoComments, the same as const_1.
	/// </summary>
	internal static PrintCommentType ToPrintCommentType(FillPattern commentKind)
	{
		PrintCommentType result = PrintCommentType.NoComments;
		switch (commentKind)
		{
		case FillPattern.const_0:
			result = PrintCommentType.InPlace;
			break;
		case FillPattern.const_1:
			result = PrintCommentType.NoComments;
			break;
		case FillPattern.const_2:
			result = PrintCommentType.SheetEnd;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToPrintCommentType. Its fallback const_1 is the NoComments constant, so both
	/// directions default to printing no comments.
	/// </summary>
	internal static FillPattern FromPrintCommentType(PrintCommentType printCommentType)
	{
		FillPattern result = FillPattern.const_1;
		switch (printCommentType)
		{
		case PrintCommentType.InPlace:
			result = FillPattern.const_0;
			break;
		case PrintCommentType.NoComments:
			result = FillPattern.const_1;
			break;
		case PrintCommentType.SheetEnd:
			result = FillPattern.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Constants 0 to 3 give Blank, Dash, Displayed and NA in that order. NA is also the fallback,
	/// so an unlisted value is treated like const_3.
	/// </summary>
	internal static PrintErrorsType ToPrintErrorsType(GradientDirection errorsKind)
	{
		PrintErrorsType result = PrintErrorsType.NA;
		switch (errorsKind)
		{
		case GradientDirection.const_0:
			result = PrintErrorsType.Blank;
			break;
		case GradientDirection.const_1:
			result = PrintErrorsType.Dash;
			break;
		case GradientDirection.const_2:
			result = PrintErrorsType.Displayed;
			break;
		case GradientDirection.const_3:
			result = PrintErrorsType.NA;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToPrintErrorsType, with const_3 as the fallback, which ToPrintErrorsType turns
	/// back into NA.
	/// </summary>
	internal static GradientDirection FromPrintErrorsType(PrintErrorsType printErrorsType)
	{
		GradientDirection result = GradientDirection.const_3;
		switch (printErrorsType)
		{
		case PrintErrorsType.Displayed:
			result = GradientDirection.const_2;
			break;
		case PrintErrorsType.Blank:
			result = GradientDirection.const_0;
			break;
		case PrintErrorsType.Dash:
			result = GradientDirection.const_1;
			break;
		case PrintErrorsType.NA:
			result = GradientDirection.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// The constant numbers follow a fixed layout. 0 is None, 1 to 21 are Light1 to Light21, 22 to
	/// 49 are Medium1 to Medium28, 50 to 60 are Dark1 to Dark11 and 61 is Custom. So Medium n is
	/// const_(n+21), and Dark n is const_(n+49).
	/// </summary>
	internal static TableBuiltInStyles ToTableBuiltInStyles(NumberFormat4 style)
	{
		// Unlisted values return None, the same as const_0.
		TableBuiltInStyles result = TableBuiltInStyles.None;
		switch (style)
		{
		case NumberFormat4.const_0:
			result = TableBuiltInStyles.None;
			break;
		case NumberFormat4.const_1:
			result = TableBuiltInStyles.TableStyleLight1;
			break;
		case NumberFormat4.const_2:
			result = TableBuiltInStyles.TableStyleLight2;
			break;
		case NumberFormat4.const_3:
			result = TableBuiltInStyles.TableStyleLight3;
			break;
		case NumberFormat4.const_4:
			result = TableBuiltInStyles.TableStyleLight4;
			break;
		case NumberFormat4.const_5:
			result = TableBuiltInStyles.TableStyleLight5;
			break;
		case NumberFormat4.const_6:
			result = TableBuiltInStyles.TableStyleLight6;
			break;
		case NumberFormat4.const_7:
			result = TableBuiltInStyles.TableStyleLight7;
			break;
		case NumberFormat4.const_8:
			result = TableBuiltInStyles.TableStyleLight8;
			break;
		case NumberFormat4.const_9:
			result = TableBuiltInStyles.TableStyleLight9;
			break;
		case NumberFormat4.const_10:
			result = TableBuiltInStyles.TableStyleLight10;
			break;
		case NumberFormat4.const_11:
			result = TableBuiltInStyles.TableStyleLight11;
			break;
		case NumberFormat4.const_12:
			result = TableBuiltInStyles.TableStyleLight12;
			break;
		case NumberFormat4.const_13:
			result = TableBuiltInStyles.TableStyleLight13;
			break;
		case NumberFormat4.const_14:
			result = TableBuiltInStyles.TableStyleLight14;
			break;
		case NumberFormat4.const_15:
			result = TableBuiltInStyles.TableStyleLight15;
			break;
		case NumberFormat4.const_16:
			result = TableBuiltInStyles.TableStyleLight16;
			break;
		case NumberFormat4.const_17:
			result = TableBuiltInStyles.TableStyleLight17;
			break;
		case NumberFormat4.const_18:
			result = TableBuiltInStyles.TableStyleLight18;
			break;
		case NumberFormat4.const_19:
			result = TableBuiltInStyles.TableStyleLight19;
			break;
		case NumberFormat4.const_20:
			result = TableBuiltInStyles.TableStyleLight20;
			break;
		case NumberFormat4.const_21:
			result = TableBuiltInStyles.TableStyleLight21;
			break;
		// Medium numbering restarts here: const_22 is Medium1 because the 21 light styles take
		// constants 1 to 21.
		case NumberFormat4.const_22:
			result = TableBuiltInStyles.TableStyleMedium1;
			break;
		case NumberFormat4.const_23:
			result = TableBuiltInStyles.TableStyleMedium2;
			break;
		case NumberFormat4.const_24:
			result = TableBuiltInStyles.TableStyleMedium3;
			break;
		case NumberFormat4.const_25:
			result = TableBuiltInStyles.TableStyleMedium4;
			break;
		case NumberFormat4.const_26:
			result = TableBuiltInStyles.TableStyleMedium5;
			break;
		case NumberFormat4.const_27:
			result = TableBuiltInStyles.TableStyleMedium6;
			break;
		case NumberFormat4.const_28:
			result = TableBuiltInStyles.TableStyleMedium7;
			break;
		case NumberFormat4.const_29:
			result = TableBuiltInStyles.TableStyleMedium8;
			break;
		case NumberFormat4.const_30:
			result = TableBuiltInStyles.TableStyleMedium9;
			break;
		case NumberFormat4.const_31:
			result = TableBuiltInStyles.TableStyleMedium10;
			break;
		case NumberFormat4.const_32:
			result = TableBuiltInStyles.TableStyleMedium11;
			break;
		case NumberFormat4.const_33:
			result = TableBuiltInStyles.TableStyleMedium12;
			break;
		case NumberFormat4.const_34:
			result = TableBuiltInStyles.TableStyleMedium13;
			break;
		case NumberFormat4.const_35:
			result = TableBuiltInStyles.TableStyleMedium14;
			break;
		case NumberFormat4.const_36:
			result = TableBuiltInStyles.TableStyleMedium15;
			break;
		case NumberFormat4.const_37:
			result = TableBuiltInStyles.TableStyleMedium16;
			break;
		case NumberFormat4.const_38:
			result = TableBuiltInStyles.TableStyleMedium17;
			break;
		case NumberFormat4.const_39:
			result = TableBuiltInStyles.TableStyleMedium18;
			break;
		case NumberFormat4.const_40:
			result = TableBuiltInStyles.TableStyleMedium19;
			break;
		case NumberFormat4.const_41:
			result = TableBuiltInStyles.TableStyleMedium20;
			break;
		case NumberFormat4.const_42:
			result = TableBuiltInStyles.TableStyleMedium21;
			break;
		case NumberFormat4.const_43:
			result = TableBuiltInStyles.TableStyleMedium22;
			break;
		case NumberFormat4.const_44:
			result = TableBuiltInStyles.TableStyleMedium23;
			break;
		case NumberFormat4.const_45:
			result = TableBuiltInStyles.TableStyleMedium24;
			break;
		case NumberFormat4.const_46:
			result = TableBuiltInStyles.TableStyleMedium25;
			break;
		case NumberFormat4.const_47:
			result = TableBuiltInStyles.TableStyleMedium26;
			break;
		case NumberFormat4.const_48:
			result = TableBuiltInStyles.TableStyleMedium27;
			break;
		case NumberFormat4.const_49:
			result = TableBuiltInStyles.TableStyleMedium28;
			break;
		// Dark styles start at const_50, right after the 28 medium styles end at const_49. For
		// example Dark5 is const_54 (5 + 49).
		case NumberFormat4.const_50:
			result = TableBuiltInStyles.TableStyleDark1;
			break;
		case NumberFormat4.const_51:
			result = TableBuiltInStyles.TableStyleDark2;
			break;
		case NumberFormat4.const_52:
			result = TableBuiltInStyles.TableStyleDark3;
			break;
		case NumberFormat4.const_53:
			result = TableBuiltInStyles.TableStyleDark4;
			break;
		case NumberFormat4.const_54:
			result = TableBuiltInStyles.TableStyleDark5;
			break;
		case NumberFormat4.const_55:
			result = TableBuiltInStyles.TableStyleDark6;
			break;
		case NumberFormat4.const_56:
			result = TableBuiltInStyles.TableStyleDark7;
			break;
		case NumberFormat4.const_57:
			result = TableBuiltInStyles.TableStyleDark8;
			break;
		case NumberFormat4.const_58:
			result = TableBuiltInStyles.TableStyleDark9;
			break;
		case NumberFormat4.const_59:
			result = TableBuiltInStyles.TableStyleDark10;
			break;
		case NumberFormat4.const_60:
			result = TableBuiltInStyles.TableStyleDark11;
			break;
		// Custom is the last constant in this table, after the eleven dark styles.
		case NumberFormat4.const_61:
			result = TableBuiltInStyles.Custom;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToTableBuiltInStyles using the same layout. The cases are listed from the highest
	/// number down within each group, but each pairing matches the forward table. For example
	/// Medium9 gives const_30 and Dark11 gives const_60.
	/// </summary>
	internal static NumberFormat4 FromTableBuiltInStyles(TableBuiltInStyles tableBuiltInStyles)
	{
		// const_0 is both the None result and the fallback for any style without a case.
		NumberFormat4 result = NumberFormat4.const_0;
		switch (tableBuiltInStyles)
		{
		case TableBuiltInStyles.None:
			result = NumberFormat4.const_0;
			break;
		case TableBuiltInStyles.TableStyleMedium28:
			result = NumberFormat4.const_49;
			break;
		case TableBuiltInStyles.TableStyleMedium27:
			result = NumberFormat4.const_48;
			break;
		case TableBuiltInStyles.TableStyleMedium26:
			result = NumberFormat4.const_47;
			break;
		case TableBuiltInStyles.TableStyleMedium25:
			result = NumberFormat4.const_46;
			break;
		case TableBuiltInStyles.TableStyleMedium24:
			result = NumberFormat4.const_45;
			break;
		case TableBuiltInStyles.TableStyleMedium23:
			result = NumberFormat4.const_44;
			break;
		case TableBuiltInStyles.TableStyleMedium22:
			result = NumberFormat4.const_43;
			break;
		case TableBuiltInStyles.TableStyleMedium21:
			result = NumberFormat4.const_42;
			break;
		case TableBuiltInStyles.TableStyleMedium20:
			result = NumberFormat4.const_41;
			break;
		case TableBuiltInStyles.TableStyleMedium19:
			result = NumberFormat4.const_40;
			break;
		case TableBuiltInStyles.TableStyleMedium18:
			result = NumberFormat4.const_39;
			break;
		case TableBuiltInStyles.TableStyleMedium17:
			result = NumberFormat4.const_38;
			break;
		case TableBuiltInStyles.TableStyleMedium16:
			result = NumberFormat4.const_37;
			break;
		case TableBuiltInStyles.TableStyleMedium15:
			result = NumberFormat4.const_36;
			break;
		case TableBuiltInStyles.TableStyleMedium14:
			result = NumberFormat4.const_35;
			break;
		case TableBuiltInStyles.TableStyleMedium13:
			result = NumberFormat4.const_34;
			break;
		case TableBuiltInStyles.TableStyleMedium12:
			result = NumberFormat4.const_33;
			break;
		case TableBuiltInStyles.TableStyleMedium11:
			result = NumberFormat4.const_32;
			break;
		case TableBuiltInStyles.TableStyleMedium10:
			result = NumberFormat4.const_31;
			break;
		case TableBuiltInStyles.TableStyleMedium9:
			result = NumberFormat4.const_30;
			break;
		case TableBuiltInStyles.TableStyleMedium8:
			result = NumberFormat4.const_29;
			break;
		case TableBuiltInStyles.TableStyleMedium7:
			result = NumberFormat4.const_28;
			break;
		case TableBuiltInStyles.TableStyleMedium6:
			result = NumberFormat4.const_27;
			break;
		case TableBuiltInStyles.TableStyleMedium5:
			result = NumberFormat4.const_26;
			break;
		case TableBuiltInStyles.TableStyleMedium4:
			result = NumberFormat4.const_25;
			break;
		case TableBuiltInStyles.TableStyleMedium3:
			result = NumberFormat4.const_24;
			break;
		case TableBuiltInStyles.TableStyleMedium2:
			result = NumberFormat4.const_23;
			break;
		case TableBuiltInStyles.TableStyleMedium1:
			result = NumberFormat4.const_22;
			break;
		case TableBuiltInStyles.TableStyleLight21:
			result = NumberFormat4.const_21;
			break;
		case TableBuiltInStyles.TableStyleLight20:
			result = NumberFormat4.const_20;
			break;
		case TableBuiltInStyles.TableStyleLight19:
			result = NumberFormat4.const_19;
			break;
		case TableBuiltInStyles.TableStyleLight18:
			result = NumberFormat4.const_18;
			break;
		case TableBuiltInStyles.TableStyleLight17:
			result = NumberFormat4.const_17;
			break;
		case TableBuiltInStyles.TableStyleLight16:
			result = NumberFormat4.const_16;
			break;
		case TableBuiltInStyles.TableStyleLight15:
			result = NumberFormat4.const_15;
			break;
		case TableBuiltInStyles.TableStyleLight14:
			result = NumberFormat4.const_14;
			break;
		case TableBuiltInStyles.TableStyleLight13:
			result = NumberFormat4.const_13;
			break;
		case TableBuiltInStyles.TableStyleLight12:
			result = NumberFormat4.const_12;
			break;
		case TableBuiltInStyles.TableStyleLight11:
			result = NumberFormat4.const_11;
			break;
		case TableBuiltInStyles.TableStyleLight10:
			result = NumberFormat4.const_10;
			break;
		case TableBuiltInStyles.TableStyleLight9:
			result = NumberFormat4.const_9;
			break;
		case TableBuiltInStyles.TableStyleLight8:
			result = NumberFormat4.const_8;
			break;
		case TableBuiltInStyles.TableStyleLight7:
			result = NumberFormat4.const_7;
			break;
		case TableBuiltInStyles.TableStyleLight6:
			result = NumberFormat4.const_6;
			break;
		case TableBuiltInStyles.TableStyleLight5:
			result = NumberFormat4.const_5;
			break;
		case TableBuiltInStyles.TableStyleLight4:
			result = NumberFormat4.const_4;
			break;
		case TableBuiltInStyles.TableStyleLight3:
			result = NumberFormat4.const_3;
			break;
		case TableBuiltInStyles.TableStyleLight2:
			result = NumberFormat4.const_2;
			break;
		case TableBuiltInStyles.TableStyleLight1:
			result = NumberFormat4.const_1;
			break;
		case TableBuiltInStyles.TableStyleDark11:
			result = NumberFormat4.const_60;
			break;
		case TableBuiltInStyles.TableStyleDark10:
			result = NumberFormat4.const_59;
			break;
		case TableBuiltInStyles.TableStyleDark9:
			result = NumberFormat4.const_58;
			break;
		case TableBuiltInStyles.TableStyleDark8:
			result = NumberFormat4.const_57;
			break;
		case TableBuiltInStyles.TableStyleDark7:
			result = NumberFormat4.const_56;
			break;
		case TableBuiltInStyles.TableStyleDark6:
			result = NumberFormat4.const_55;
			break;
		case TableBuiltInStyles.TableStyleDark5:
			result = NumberFormat4.const_54;
			break;
		case TableBuiltInStyles.TableStyleDark4:
			result = NumberFormat4.const_53;
			break;
		case TableBuiltInStyles.TableStyleDark3:
			result = NumberFormat4.const_52;
			break;
		case TableBuiltInStyles.TableStyleDark2:
			result = NumberFormat4.const_51;
			break;
		case TableBuiltInStyles.TableStyleDark1:
			result = NumberFormat4.const_50;
			break;
		case TableBuiltInStyles.Custom:
			result = NumberFormat4.const_61;
			break;
		}
		return result;
	}

	/// <summary>
	/// Eight constants map onto six condition value types, so the mapping cannot be inverted one to
	/// one. Both const_1 and const_6 give Max, and both const_2 and const_7 give Min. Anything
	/// unlisted yields None.
	/// </summary>
	internal static ConditionValueType ToConditionValueType(ConditionValueKind valueKind)
	{
		// None has no case of its own and is returned only when the kind matches none of the eight
		// constants.
		ConditionValueType result = ConditionValueType.None;
		switch (valueKind)
		{
		case ConditionValueKind.const_0:
			result = ConditionValueType.Formula;
			break;
		case ConditionValueKind.const_1:
			result = ConditionValueType.Max;
			break;
		case ConditionValueKind.const_2:
			result = ConditionValueType.Min;
			break;
		case ConditionValueKind.const_3:
			result = ConditionValueType.Number;
			break;
		case ConditionValueKind.const_4:
			result = ConditionValueType.Percent;
			break;
		case ConditionValueKind.const_5:
			result = ConditionValueType.Percentile;
			break;
		// Second constant mapping to Max. Once converted, const_6 cannot be told apart from
		// const_1, and the same holds for const_7 and const_2 below.
		case ConditionValueKind.const_6:
			result = ConditionValueType.Max;
			break;
		case ConditionValueKind.const_7:
			result = ConditionValueType.Min;
			break;
		}
		return result;
	}
}
