/*
 * Translates between the library's public enum types and internal enum codes for
 * conditional-format value kinds, icon sets, workbook versions, shape resizing, text rotation,
 * comment alignment, check state, line, dash and arrow styles, selection mode, fills and
 * gradients. Each method is a static switch that uses no fields, so calls can happen in any order
 * and share no state. Most methods come in pairs, and most public values survive a trip to the
 * internal code and back. Some pairs lose information because several inputs collapse onto one
 * result. Inputs that a switch does not name fall back to a fixed result instead of throwing.
 */
using MellaRio;
using System;
using System.Runtime.CompilerServices;
using MellaRio.Core;
using Image = System.Drawing.Image;
using Pen = System.Drawing.Pen;

internal partial class ChartEnumMapper
{
	/// <summary>
	/// Maps the public conditional-format value type to its internal kind code. None and any value
	/// the switch does not name both give const_6, so an unrecognized input cannot be told apart
	/// from None in the result.
	/// </summary>
	internal static ConditionValueKind ToConditionValueKind(ConditionValueType valueType)
	{
		// Every path through the switch assigns result, including the default label, so this
		// initializer never reaches the return. The same holds in each method below whose switch
		// has a default label.
		ConditionValueKind result = ConditionValueKind.const_6;
		switch (valueType)
		{
		default:
			result = ConditionValueKind.const_6;
			break;
		case ConditionValueType.None:
			result = ConditionValueKind.const_6;
			break;
		case ConditionValueType.Number:
			result = ConditionValueKind.const_3;
			break;
		case ConditionValueType.Min:
			result = ConditionValueKind.const_2;
			break;
		case ConditionValueType.Max:
			result = ConditionValueKind.const_1;
			break;
		case ConditionValueType.Percent:
			result = ConditionValueKind.const_4;
			break;
		case ConditionValueType.Formula:
			result = ConditionValueKind.const_0;
			break;
		case ConditionValueType.Percentile:
			result = ConditionValueKind.const_5;
			break;
		}
		return result;
	}

	/// <summary>
	/// Converts an internal icon-set code, const_0 to const_21, to the public icon-set type. Both
	/// const_20 and any unlisted code give IconSetType.None. ToIconSetKind sends None and any
	/// unlisted type back to const_20, so None stays None across a round trip.
	/// </summary>
	internal static IconSetType ToIconSetType(IconSetKind iconSetKind)
	{
		IconSetType result = IconSetType.None;
		// Codes do not follow the size grouping of the public names: const_17 to const_19 hold
		// ThreeStars, FiveBoxes and ThreeTriangles after the five-icon sets. A new set therefore
		// needs an explicit case in both switches and cannot be inferred from its position.
		switch (iconSetKind)
		{
		default:
			result = IconSetType.None;
			break;
		case IconSetKind.const_0:
			result = IconSetType.ThreeArrows;
			break;
		case IconSetKind.const_1:
			result = IconSetType.ThreeArrowsGray;
			break;
		case IconSetKind.const_2:
			result = IconSetType.ThreeFlags;
			break;
		case IconSetKind.const_3:
			result = IconSetType.ThreeSigns;
			break;
		case IconSetKind.const_4:
			result = IconSetType.ThreeSymbols;
			break;
		case IconSetKind.const_5:
			result = IconSetType.ThreeSymbols2;
			break;
		case IconSetKind.const_6:
			result = IconSetType.ThreeTrafficLights1;
			break;
		case IconSetKind.const_7:
			result = IconSetType.ThreeTrafficLights2;
			break;
		case IconSetKind.const_8:
			result = IconSetType.FourArrows;
			break;
		case IconSetKind.const_9:
			result = IconSetType.FourArrowsGray;
			break;
		case IconSetKind.const_10:
			result = IconSetType.FourRating;
			break;
		case IconSetKind.const_11:
			result = IconSetType.FourRedToBlack;
			break;
		case IconSetKind.const_12:
			result = IconSetType.FourTrafficLights;
			break;
		case IconSetKind.const_13:
			result = IconSetType.FiveArrows;
			break;
		case IconSetKind.const_14:
			result = IconSetType.FiveArrowsGray;
			break;
		case IconSetKind.const_15:
			result = IconSetType.FiveQuarters;
			break;
		case IconSetKind.const_16:
			result = IconSetType.FiveRating;
			break;
		case IconSetKind.const_17:
			result = IconSetType.ThreeStars;
			break;
		case IconSetKind.const_18:
			result = IconSetType.FiveBoxes;
			break;
		case IconSetKind.const_19:
			result = IconSetType.ThreeTriangles;
			break;
		case IconSetKind.const_20:
			result = IconSetType.None;
			break;
		case IconSetKind.const_21:
			result = IconSetType.CustomSet;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToIconSetType: each type named here returns the code that ToIconSetType turns
	/// back into the same type. For example, ThreeTrafficLights2 gives const_7, and const_7 gives
	/// ThreeTrafficLights2.
	/// </summary>
	internal static IconSetKind ToIconSetKind(IconSetType iconSetType)
	{
		// const_20 is both the fallback and the code for IconSetType.None.
		IconSetKind result = IconSetKind.const_20;
		switch (iconSetType)
		{
		default:
			result = IconSetKind.const_20;
			break;
		case IconSetType.ThreeArrows:
			result = IconSetKind.const_0;
			break;
		case IconSetType.ThreeArrowsGray:
			result = IconSetKind.const_1;
			break;
		case IconSetType.ThreeFlags:
			result = IconSetKind.const_2;
			break;
		case IconSetType.ThreeTrafficLights1:
			result = IconSetKind.const_6;
			break;
		case IconSetType.ThreeTrafficLights2:
			result = IconSetKind.const_7;
			break;
		case IconSetType.ThreeSigns:
			result = IconSetKind.const_3;
			break;
		case IconSetType.ThreeSymbols:
			result = IconSetKind.const_4;
			break;
		case IconSetType.ThreeSymbols2:
			result = IconSetKind.const_5;
			break;
		case IconSetType.ThreeTriangles:
			result = IconSetKind.const_19;
			break;
		case IconSetType.ThreeStars:
			result = IconSetKind.const_17;
			break;
		case IconSetType.FiveBoxes:
			result = IconSetKind.const_18;
			break;
		case IconSetType.FourArrows:
			result = IconSetKind.const_8;
			break;
		case IconSetType.FourArrowsGray:
			result = IconSetKind.const_9;
			break;
		case IconSetType.FourRedToBlack:
			result = IconSetKind.const_11;
			break;
		case IconSetType.FourRating:
			result = IconSetKind.const_10;
			break;
		case IconSetType.FourTrafficLights:
			result = IconSetKind.const_12;
			break;
		case IconSetType.FiveArrows:
			result = IconSetKind.const_13;
			break;
		case IconSetType.FiveArrowsGray:
			result = IconSetKind.const_14;
			break;
		case IconSetType.FiveRating:
			result = IconSetKind.const_16;
			break;
		case IconSetType.FiveQuarters:
			result = IconSetKind.const_15;
			break;
		case IconSetType.None:
			result = IconSetKind.const_20;
			break;
		case IconSetType.CustomSet:
			result = IconSetKind.const_21;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps the eight ChartLayoutMode codes const_0 to const_7 one to one onto ExcelVersion values,
	/// in the order Xlsb2007, Xlsb2010, ODS, Version97to2003 and then the four later versions.
	/// </summary>
	internal static ExcelVersion ToExcelVersion(ChartLayoutMode versionKind)
	{
		// There is no default label, so this initializer is what an unlisted code returns:
		// Version97to2003, the same version that const_3 gives.
		ExcelVersion result = ExcelVersion.Version97to2003;
		switch (versionKind)
		{
		case ChartLayoutMode.const_0:
			result = ExcelVersion.Xlsb2007;
			break;
		case ChartLayoutMode.const_1:
			result = ExcelVersion.Xlsb2010;
			break;
		case ChartLayoutMode.const_2:
			result = ExcelVersion.ODS;
			break;
		case ChartLayoutMode.const_3:
			result = ExcelVersion.Version97to2003;
			break;
		case ChartLayoutMode.const_4:
			result = ExcelVersion.Version2007;
			break;
		case ChartLayoutMode.const_5:
			result = ExcelVersion.Version2010;
			break;
		case ChartLayoutMode.const_6:
			result = ExcelVersion.Version2013;
			break;
		case ChartLayoutMode.const_7:
			result = ExcelVersion.Version2016;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToExcelVersion. An ExcelVersion not named here gives const_3, which
	/// ToExcelVersion turns into Version97to2003, so such a value comes back as Version97to2003
	/// after a round trip.
	/// </summary>
	internal static ChartLayoutMode ToExcelVersionKind(ExcelVersion excelVersion)
	{
		ChartLayoutMode result = ChartLayoutMode.const_3;
		switch (excelVersion)
		{
		case ExcelVersion.Xlsb2007:
			result = ChartLayoutMode.const_0;
			break;
		case ExcelVersion.Xlsb2010:
			result = ChartLayoutMode.const_1;
			break;
		case ExcelVersion.ODS:
			result = ChartLayoutMode.const_2;
			break;
		case ExcelVersion.Version97to2003:
			result = ChartLayoutMode.const_3;
			break;
		case ExcelVersion.Version2007:
			result = ChartLayoutMode.const_4;
			break;
		case ExcelVersion.Version2010:
			result = ChartLayoutMode.const_5;
			break;
		case ExcelVersion.Version2013:
			result = ChartLayoutMode.const_6;
			break;
		case ExcelVersion.Version2016:
			result = ChartLayoutMode.const_7;
			break;
		}
		return result;
	}

	/// <summary>
	/// Code0 gives free floating, Code1 gives move without resizing, and Code2 gives move and
	/// resize. Any other code keeps the MoveAndResize initializer, the same result as Code2.
	/// ToResizeBehaveKind also sends unlisted types to Code2, so both directions share one
	/// fallback.
	/// </summary>
	internal static ResizeBehaveType ToResizeBehaveType(BorderStyle7 resizeKind)
	{
		ResizeBehaveType result = ResizeBehaveType.MoveAndResize;
		switch (resizeKind)
		{
		case BorderStyle7.Code0:
			result = ResizeBehaveType.FreeFloating;
			break;
		case BorderStyle7.Code1:
			result = ResizeBehaveType.MoveNotResize;
			break;
		case BorderStyle7.Code2:
			result = ResizeBehaveType.MoveAndResize;
			break;
		}
		return result;
	}

	internal static BorderStyle7 ToResizeBehaveKind(ResizeBehaveType resizeBehaveType)
	{
		BorderStyle7 result = BorderStyle7.Code2;
		switch (resizeBehaveType)
		{
		case ResizeBehaveType.FreeFloating:
			result = BorderStyle7.Code0;
			break;
		case ResizeBehaveType.MoveNotResize:
			result = BorderStyle7.Code1;
			break;
		case ResizeBehaveType.MoveAndResize:
			result = BorderStyle7.Code2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps PriorityLevel4 Value0 to Value3 onto text rotation. An unlisted value keeps
	/// LeftToRight, the same result as Value2, which is also the fallback of ToTextRotationKind, so
	/// the two defaults agree.
	/// </summary>
	internal static TextRotationType ToTextRotationType(PriorityLevel4 rotationKind)
	{
		TextRotationType result = TextRotationType.LeftToRight;
		switch (rotationKind)
		{
		case PriorityLevel4.Value0:
			result = TextRotationType.Clockwise;
			break;
		case PriorityLevel4.Value1:
			result = TextRotationType.CounterClockwise;
			break;
		case PriorityLevel4.Value2:
			result = TextRotationType.LeftToRight;
			break;
		case PriorityLevel4.Value3:
			result = TextRotationType.TopToBottom;
			break;
		}
		return result;
	}

	internal static PriorityLevel4 ToTextRotationKind(TextRotationType textRotationType)
	{
		PriorityLevel4 result = PriorityLevel4.Value2;
		switch (textRotationType)
		{
		case TextRotationType.LeftToRight:
			result = PriorityLevel4.Value2;
			break;
		case TextRotationType.TopToBottom:
			result = PriorityLevel4.Value3;
			break;
		case TextRotationType.CounterClockwise:
			result = PriorityLevel4.Value1;
			break;
		case TextRotationType.Clockwise:
			result = PriorityLevel4.Value0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads the horizontal meaning of a CellAlignment code, an enum that ToCommentVAlignType also
	/// reads for the vertical axis. const_1, const_3 and const_6 have cases on both axes. const_7
	/// and const_8 have cases only here. Any code without a case, such as const_0 or const_9, skips
	/// every label and returns the Left initializer.
	/// </summary>
	internal static CommentHAlignType ToCommentHAlignType(CellAlignment alignment)
	{
		CommentHAlignType result = CommentHAlignType.Left;
		switch (alignment)
		{
		case CellAlignment.const_1:
			result = CommentHAlignType.Center;
			break;
		case CellAlignment.const_3:
			result = CommentHAlignType.Distributed;
			break;
		case CellAlignment.const_6:
			result = CommentHAlignType.Justified;
			break;
		case CellAlignment.const_7:
			result = CommentHAlignType.Left;
			break;
		case CellAlignment.const_8:
			result = CommentHAlignType.Right;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToCommentHAlignType. An unlisted type returns const_7, which ToCommentHAlignType
	/// reads back as Left.
	/// </summary>
	internal static CellAlignment ToCommentHAlignKind(CommentHAlignType commentHAlignType)
	{
		CellAlignment result = CellAlignment.const_7;
		switch (commentHAlignType)
		{
		case CommentHAlignType.Left:
			result = CellAlignment.const_7;
			break;
		case CommentHAlignType.Center:
			result = CellAlignment.const_1;
			break;
		case CommentHAlignType.Right:
			result = CellAlignment.const_8;
			break;
		case CommentHAlignType.Justified:
			result = CellAlignment.const_6;
			break;
		case CommentHAlignType.Distributed:
			result = CellAlignment.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads the vertical meaning of a CellAlignment code. const_0 gives Bottom and const_9 gives
	/// Top. const_2, const_4, const_5 and every other unlisted code also end with the Top
	/// initializer, so anything that is not bottom, center, distributed or justify comes out as
	/// Top.
	/// </summary>
	internal static CommentVAlignType ToCommentVAlignType(CellAlignment alignment)
	{
		CommentVAlignType result = CommentVAlignType.Top;
		switch (alignment)
		{
		default:
			// For any code other than const_9 this branch returns Top early, and for const_9 it
			// assigns Top, so both paths give the same value. For example, const_7, which the
			// horizontal mapping reads as Left, lands here and yields Top.
			if (alignment != CellAlignment.const_9)
			{
				return result;
			}
			result = CommentVAlignType.Top;
			break;
		case CellAlignment.const_0:
			result = CommentVAlignType.Bottom;
			break;
		case CellAlignment.const_1:
			result = CommentVAlignType.Center;
			break;
		case CellAlignment.const_3:
			result = CommentVAlignType.Distributed;
			break;
		case CellAlignment.const_6:
			result = CommentVAlignType.Justify;
			break;
		// These three codes have an empty case, so they leave the switch with the initial Top.
		case CellAlignment.const_2:
		case CellAlignment.const_4:
		case CellAlignment.const_5:
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToCommentVAlignType. Top maps to const_9 rather than the const_7 initializer, so
	/// a vertical Top written here reads back as Top. An unlisted type returns const_7, which
	/// ToCommentVAlignType reads as Top through its default branch and ToCommentHAlignType would
	/// read as Left.
	/// </summary>
	internal static CellAlignment ToCommentVAlignKind(CommentVAlignType commentVAlignType)
	{
		CellAlignment result = CellAlignment.const_7;
		switch (commentVAlignType)
		{
		case CommentVAlignType.Top:
			result = CellAlignment.const_9;
			break;
		case CommentVAlignType.Center:
			result = CellAlignment.const_1;
			break;
		case CommentVAlignType.Bottom:
			result = CellAlignment.const_0;
			break;
		case CommentVAlignType.Justify:
			result = CellAlignment.const_6;
			break;
		case CommentVAlignType.Distributed:
			result = CellAlignment.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Code0 gives Unchecked, Code1 gives Checked and Code2 gives Mixed. An unlisted code keeps
	/// Checked, which matches the Code1 fallback of ToCheckStateKind.
	/// </summary>
	internal static CheckState ToCheckState(SortOrder4 checkKind)
	{
		CheckState result = CheckState.Checked;
		switch (checkKind)
		{
		case SortOrder4.Code0:
			result = CheckState.Unchecked;
			break;
		case SortOrder4.Code1:
			result = CheckState.Checked;
			break;
		case SortOrder4.Code2:
			result = CheckState.Mixed;
			break;
		}
		return result;
	}

	internal static SortOrder4 ToCheckStateKind(CheckState checkState)
	{
		SortOrder4 result = SortOrder4.Code1;
		switch (checkState)
		{
		case CheckState.Unchecked:
			result = SortOrder4.Code0;
			break;
		case CheckState.Checked:
			result = SortOrder4.Code1;
			break;
		case CheckState.Mixed:
			result = SortOrder4.Code2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps TimeUnit4 codes to compound line styles. Code1 is thick-between-thin and Code4 is
	/// thin-thin, so a new style must be added to both switches together. An unlisted code gives
	/// LineSingle, the same as Code0.
	/// </summary>
	internal static ShapeLineStyleType ToShapeLineStyleType(TimeUnit4 lineStyleKind)
	{
		ShapeLineStyleType result = ShapeLineStyleType.LineSingle;
		switch (lineStyleKind)
		{
		case TimeUnit4.Code0:
			result = ShapeLineStyleType.LineSingle;
			break;
		case TimeUnit4.Code1:
			result = ShapeLineStyleType.LineThickBetweenThin;
			break;
		case TimeUnit4.Code2:
			result = ShapeLineStyleType.LineThinThick;
			break;
		case TimeUnit4.Code3:
			result = ShapeLineStyleType.LineThickThin;
			break;
		case TimeUnit4.Code4:
			result = ShapeLineStyleType.LineThinThin;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToShapeLineStyleType. LineSingle and any unlisted style both give Code0.
	/// </summary>
	internal static TimeUnit4 ToShapeLineStyleKind(ShapeLineStyleType shapeLineStyleType)
	{
		TimeUnit4 result = TimeUnit4.Code0;
		switch (shapeLineStyleType)
		{
		case ShapeLineStyleType.LineSingle:
			result = TimeUnit4.Code0;
			break;
		case ShapeLineStyleType.LineThinThin:
			result = TimeUnit4.Code4;
			break;
		case ShapeLineStyleType.LineThinThick:
			result = TimeUnit4.Code2;
			break;
		case ShapeLineStyleType.LineThickThin:
			result = TimeUnit4.Code3;
			break;
		case ShapeLineStyleType.LineThickBetweenThin:
			result = TimeUnit4.Code1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps DashType codes to dash styles. Solid is const_6, not const_0, and it is also the
	/// fallback for unlisted codes. ToShapeDashLineStyleKind falls back to const_6 as well, so an
	/// unknown style reads back as Solid.
	/// </summary>
	internal static ShapeDashLineStyleType ToShapeDashLineStyleType(DashType dashType)
	{
		ShapeDashLineStyleType result = ShapeDashLineStyleType.Solid;
		switch (dashType)
		{
		case DashType.const_0:
			result = ShapeDashLineStyleType.Dashed;
			break;
		case DashType.const_1:
			result = ShapeDashLineStyleType.DashDot;
			break;
		case DashType.const_2:
			result = ShapeDashLineStyleType.DashDotDot;
			break;
		case DashType.const_3:
			result = ShapeDashLineStyleType.MediumDashed;
			break;
		case DashType.const_4:
			result = ShapeDashLineStyleType.MediumDashDot;
			break;
		case DashType.const_5:
			result = ShapeDashLineStyleType.DottedRound;
			break;
		case DashType.const_6:
			result = ShapeDashLineStyleType.Solid;
			break;
		case DashType.const_7:
			result = ShapeDashLineStyleType.Dotted;
			break;
		}
		return result;
	}

	/// <summary>
	/// The cases are in a different order from the forward method, but the pairs match. For
	/// example, Dotted gives const_7 and const_7 gives Dotted.
	/// </summary>
	internal static DashType ToShapeDashLineStyleKind(ShapeDashLineStyleType shapeDashLineStyleType)
	{
		DashType result = DashType.const_6;
		switch (shapeDashLineStyleType)
		{
		case ShapeDashLineStyleType.Solid:
			result = DashType.const_6;
			break;
		case ShapeDashLineStyleType.DottedRound:
			result = DashType.const_5;
			break;
		case ShapeDashLineStyleType.Dotted:
			result = DashType.const_7;
			break;
		case ShapeDashLineStyleType.Dashed:
			result = DashType.const_0;
			break;
		case ShapeDashLineStyleType.MediumDashed:
			result = DashType.const_3;
			break;
		case ShapeDashLineStyleType.DashDot:
			result = DashType.const_1;
			break;
		case ShapeDashLineStyleType.MediumDashDot:
			result = DashType.const_4;
			break;
		case ShapeDashLineStyleType.DashDotDot:
			result = DashType.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Code0 gives a narrow arrow head, Code1 medium and Code2 wide. Unlisted codes here and
	/// unlisted widths in ToShapeArrowWidthKind both settle on medium.
	/// </summary>
	internal static ShapeArrowWidthType ToShapeArrowWidthType(ZoomLevel5 arrowWidthKind)
	{
		ShapeArrowWidthType result = ShapeArrowWidthType.ArrowHeadMedium;
		switch (arrowWidthKind)
		{
		case ZoomLevel5.Code0:
			result = ShapeArrowWidthType.ArrowHeadNarrow;
			break;
		case ZoomLevel5.Code1:
			result = ShapeArrowWidthType.ArrowHeadMedium;
			break;
		case ZoomLevel5.Code2:
			result = ShapeArrowWidthType.ArrowHeadWide;
			break;
		}
		return result;
	}

	internal static ZoomLevel5 ToShapeArrowWidthKind(ShapeArrowWidthType shapeArrowWidthType)
	{
		ZoomLevel5 result = ZoomLevel5.Code1;
		switch (shapeArrowWidthType)
		{
		case ShapeArrowWidthType.ArrowHeadNarrow:
			result = ZoomLevel5.Code0;
			break;
		case ShapeArrowWidthType.ArrowHeadMedium:
			result = ZoomLevel5.Code1;
			break;
		case ShapeArrowWidthType.ArrowHeadWide:
			result = ZoomLevel5.Code2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Here an unlisted code keeps the ArrowHeadLong initializer, while ToShapeArrowLengthKind
	/// falls back to Code1, which is medium. So an unlisted code does not come back to itself: it
	/// becomes ArrowHeadLong and then Code2.
	/// </summary>
	internal static ShapeArrowLengthType ToShapeArrowLengthType(ReadWriteKind arrowLengthKind)
	{
		ShapeArrowLengthType result = ShapeArrowLengthType.ArrowHeadLong;
		switch (arrowLengthKind)
		{
		case ReadWriteKind.Code0:
			result = ShapeArrowLengthType.ArrowHeadShort;
			break;
		case ReadWriteKind.Code1:
			result = ShapeArrowLengthType.ArrowHeadMedium;
			break;
		case ReadWriteKind.Code2:
			result = ShapeArrowLengthType.ArrowHeadLong;
			break;
		}
		return result;
	}

	/// <summary>
	/// An unlisted length type returns Code1, which ToShapeArrowLengthType turns into
	/// ArrowHeadMedium.
	/// </summary>
	internal static ReadWriteKind ToShapeArrowLengthKind(ShapeArrowLengthType shapeArrowLengthType)
	{
		ReadWriteKind result = ReadWriteKind.Code1;
		switch (shapeArrowLengthType)
		{
		case ShapeArrowLengthType.ArrowHeadShort:
			result = ReadWriteKind.Code0;
			break;
		case ShapeArrowLengthType.ArrowHeadMedium:
			result = ReadWriteKind.Code1;
			break;
		case ShapeArrowLengthType.ArrowHeadLong:
			result = ReadWriteKind.Code2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Code0 gives no arrow and Code5 the plain arrow, with open, stealth, diamond and oval as
	/// Code1 to Code4. Unlisted codes give LineNoArrow, and the Code0 fallback of
	/// ToShapeArrowStyleKind maps back to the same style.
	/// </summary>
	internal static ShapeArrowStyleType ToShapeArrowStyleType(ColorTone arrowStyleKind)
	{
		ShapeArrowStyleType result = ShapeArrowStyleType.LineNoArrow;
		switch (arrowStyleKind)
		{
		case ColorTone.Code0:
			result = ShapeArrowStyleType.LineNoArrow;
			break;
		case ColorTone.Code1:
			result = ShapeArrowStyleType.LineArrowOpen;
			break;
		case ColorTone.Code2:
			result = ShapeArrowStyleType.LineArrowStealth;
			break;
		case ColorTone.Code3:
			result = ShapeArrowStyleType.LineArrowDiamond;
			break;
		case ColorTone.Code4:
			result = ShapeArrowStyleType.LineArrowOval;
			break;
		case ColorTone.Code5:
			result = ShapeArrowStyleType.LineArrow;
			break;
		}
		return result;
	}

	internal static ColorTone ToShapeArrowStyleKind(ShapeArrowStyleType shapeArrowStyleType)
	{
		ColorTone result = ColorTone.Code0;
		switch (shapeArrowStyleType)
		{
		case ShapeArrowStyleType.LineNoArrow:
			result = ColorTone.Code0;
			break;
		case ShapeArrowStyleType.LineArrow:
			result = ColorTone.Code5;
			break;
		case ShapeArrowStyleType.LineArrowStealth:
			result = ColorTone.Code2;
			break;
		case ShapeArrowStyleType.LineArrowDiamond:
			result = ColorTone.Code3;
			break;
		case ShapeArrowStyleType.LineArrowOval:
			result = ColorTone.Code4;
			break;
		case ShapeArrowStyleType.LineArrowOpen:
			result = ColorTone.Code1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Code0 to Code2 map to Single, Multi and Extend in that order. Single is the fallback in both
	/// directions.
	/// </summary>
	internal static SelectionType ToSelectionType(ThemeKind3 selectionKind)
	{
		SelectionType result = SelectionType.Single;
		switch (selectionKind)
		{
		case ThemeKind3.Code0:
			result = SelectionType.Single;
			break;
		case ThemeKind3.Code1:
			result = SelectionType.Multi;
			break;
		case ThemeKind3.Code2:
			result = SelectionType.Extend;
			break;
		}
		return result;
	}

	internal static ThemeKind3 ToSelectionKind(SelectionType selectionType)
	{
		ThemeKind3 result = ThemeKind3.Code0;
		switch (selectionType)
		{
		case SelectionType.Single:
			result = ThemeKind3.Code0;
			break;
		case SelectionType.Multi:
			result = ThemeKind3.Code1;
			break;
		case SelectionType.Extend:
			result = ThemeKind3.Code2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Both const_0 and const_1 give NoFill. Every code outside const_0 to const_5 gives
	/// UnknownGradient, because the default label overwrites the NoFill initializer.
	/// </summary>
	internal static ShapeFillType ToShapeFillType(FillKind2 fillKind)
	{
		ShapeFillType result = ShapeFillType.NoFill;
		switch (fillKind)
		{
		default:
			result = ShapeFillType.UnknownGradient;
			break;
		case FillKind2.const_0:
			result = ShapeFillType.NoFill;
			break;
		case FillKind2.const_1:
			result = ShapeFillType.NoFill;
			break;
		case FillKind2.const_2:
			result = ShapeFillType.SolidColor;
			break;
		case FillKind2.const_3:
			result = ShapeFillType.Gradient;
			break;
		case FillKind2.const_4:
			result = ShapeFillType.Texture;
			break;
		case FillKind2.const_5:
			result = ShapeFillType.Pattern;
			break;
		}
		return result;
	}

	/// <summary>
	/// This reverse mapping is not one to one. Texture and Picture both give const_4, which
	/// ToShapeFillType reads as Texture, so a Picture fill comes back as Texture. NoFill gives
	/// const_1, while UnknownGradient and other unlisted types give const_0, and both codes read
	/// back as NoFill.
	/// </summary>
	internal static FillKind2 ToShapeFillKind(ShapeFillType shapeFillType)
	{
		FillKind2 result = FillKind2.const_0;
		switch (shapeFillType)
		{
		case ShapeFillType.SolidColor:
			result = FillKind2.const_2;
			break;
		case ShapeFillType.Pattern:
			result = FillKind2.const_5;
			break;
		case ShapeFillType.Texture:
		case ShapeFillType.Picture:
			result = FillKind2.const_4;
			break;
		// The default label sits among the cases, but its position does not matter: a switch takes
		// it only when no case label equals the value.
		default:
			result = FillKind2.const_0;
			break;
		case ShapeFillType.Gradient:
			result = FillKind2.const_3;
			break;
		case ShapeFillType.NoFill:
			result = FillKind2.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Turns a variant number into a shading variant; only 1 to 4 are recognized. Zero, negatives
	/// and anything above 4 give ShadingVariants1, so ToGradientVariantsNumber then returns 1
	/// instead of the original number. For example, 7 becomes ShadingVariants1 and then 1.
	/// </summary>
	internal static GradientVariantsType ToGradientVariantsType(int variant)
	{
		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		switch (variant)
		{
		default:
			result = GradientVariantsType.ShadingVariants1;
			break;
		case 1:
			result = GradientVariantsType.ShadingVariants1;
			break;
		case 2:
			result = GradientVariantsType.ShadingVariants2;
			break;
		case 3:
			result = GradientVariantsType.ShadingVariants3;
			break;
		case 4:
			result = GradientVariantsType.ShadingVariants4;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToGradientVariantsType, returning 1 to 4. An unlisted type also gives 1.
	/// </summary>
	internal static int ToGradientVariantsNumber(GradientVariantsType gradientVariantsType)
	{
		int result = 1;
		switch (gradientVariantsType)
		{
		default:
			result = 1;
			break;
		case GradientVariantsType.ShadingVariants1:
			result = 1;
			break;
		case GradientVariantsType.ShadingVariants2:
			result = 2;
			break;
		case GradientVariantsType.ShadingVariants3:
			result = 3;
			break;
		case GradientVariantsType.ShadingVariants4:
			result = 4;
			break;
		}
		return result;
	}

	/// <summary>
	/// const_1 gives one color, const_2 a preset and const_3 two colors. Any other code yields
	/// OneColor, the same as const_1.
	/// </summary>
	internal static GradientColorType ToGradientColorType(ColorKind colorKind)
	{
		GradientColorType result = GradientColorType.OneColor;
		switch (colorKind)
		{
		default:
			result = GradientColorType.OneColor;
			break;
		case ColorKind.const_1:
			result = GradientColorType.OneColor;
			break;
		case ColorKind.const_2:
			result = GradientColorType.Preset;
			break;
		case ColorKind.const_3:
			result = GradientColorType.TwoColor;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToGradientColorType. TwoColor is const_3 and Preset is const_2, the opposite of
	/// their order in this switch. An unlisted type gives const_1.
	/// </summary>
	internal static ColorKind ToGradientColorKind(GradientColorType gradientColorType)
	{
		ColorKind result = ColorKind.const_1;
		switch (gradientColorType)
		{
		default:
			result = ColorKind.const_1;
			break;
		case GradientColorType.OneColor:
			result = ColorKind.const_1;
			break;
		case GradientColorType.TwoColor:
			result = ColorKind.const_3;
			break;
		case GradientColorType.Preset:
			result = ColorKind.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps the internal texture codes const_0 to const_23 to preset textures, in alphabetical
	/// order of the public names. Any other code is treated as a user-defined texture, so a new
	/// texture needs its own case here or it reads as UserDefined.
	/// </summary>
	internal static GradientTextureType ToGradientTextureType(GradientTextureKind textureKind)
	{
		GradientTextureType result = GradientTextureType.UserDefined;
		switch (textureKind)
		{
		default:
			result = GradientTextureType.UserDefined;
			break;
		case GradientTextureKind.const_0:
			result = GradientTextureType.BlueTissuePaper;
			break;
		case GradientTextureKind.const_1:
			result = GradientTextureType.Bouquet;
			break;
		case GradientTextureKind.const_2:
			result = GradientTextureType.BrownMarble;
			break;
		case GradientTextureKind.const_3:
			result = GradientTextureType.Canvas;
			break;
		case GradientTextureKind.const_4:
			result = GradientTextureType.Cork;
			break;
		case GradientTextureKind.const_5:
			result = GradientTextureType.Denim;
			break;
		case GradientTextureKind.const_6:
			result = GradientTextureType.FishFossil;
			break;
		case GradientTextureKind.const_7:
			result = GradientTextureType.Granite;
			break;
		case GradientTextureKind.const_8:
			result = GradientTextureType.GreenMarble;
			break;
		case GradientTextureKind.const_9:
			result = GradientTextureType.MediumWood;
			break;
		case GradientTextureKind.const_10:
			result = GradientTextureType.Newsprint;
			break;
		case GradientTextureKind.const_11:
			result = GradientTextureType.Oak;
			break;
		case GradientTextureKind.const_12:
			result = GradientTextureType.PaperBag;
			break;
		case GradientTextureKind.const_13:
			result = GradientTextureType.Papyrus;
			break;
		case GradientTextureKind.const_14:
			result = GradientTextureType.Parchment;
			break;
		case GradientTextureKind.const_15:
			result = GradientTextureType.PinkTissuePaper;
			break;
		case GradientTextureKind.const_16:
			result = GradientTextureType.PurpleMesh;
			break;
		case GradientTextureKind.const_17:
			result = GradientTextureType.Recycled_Paper;
			break;
		case GradientTextureKind.const_18:
			result = GradientTextureType.Sand;
			break;
		case GradientTextureKind.const_19:
			result = GradientTextureType.Stationery;
			break;
		case GradientTextureKind.const_20:
			result = GradientTextureType.Walnut;
			break;
		case GradientTextureKind.const_21:
			result = GradientTextureType.WaterDroplets;
			break;
		case GradientTextureKind.const_22:
			result = GradientTextureType.WhiteMarble;
			break;
		case GradientTextureKind.const_23:
			result = GradientTextureType.WovenMat;
			break;
		}
		return result;
	}
}
