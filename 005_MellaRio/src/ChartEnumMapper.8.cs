/*
 * Converts values back and forth between pairs of enumerations for cell styles, text effects, page
 * order, axis kind, data source kind and subtotal kind, plus one conversion from raw ushort bit
 * flags. Each method is a static switch with no shared state, so the methods can be called in any
 * order and from any thread. Every method sets a fallback result before its switch, and any input
 * without a case returns that fallback. Most pairs are inverses for the values they list. The
 * fallbacks make some round trips lossy, because an unknown input and a real value can come out
 * the same.
 */
using MellaRio;

internal partial class ChartEnumMapper
{
	/// <summary>
	/// Returns the style named for a column code, covering Code0 through Code11 and Code15 through
	/// Code53; any other value becomes Normal.
	/// </summary>
	internal static BuiltInStyles ToBuiltInStyle(ColumnIndex code)
	{
		// The fallback here and in the default branch is the same as the result for Code0, so a
		// caller cannot tell an unmapped code from a real Normal code.
		BuiltInStyles result = BuiltInStyles.Normal;
		switch (code)
		{
		case ColumnIndex.Code0:
			result = BuiltInStyles.Normal;
			break;
		case ColumnIndex.Code1:
			result = BuiltInStyles.RowLevel_;
			break;
		case ColumnIndex.Code2:
			result = BuiltInStyles.ColLevel_;
			break;
		case ColumnIndex.Code3:
			result = BuiltInStyles.Comma;
			break;
		case ColumnIndex.Code4:
			result = BuiltInStyles.Currency;
			break;
		case ColumnIndex.Code5:
			result = BuiltInStyles.Percent;
			break;
		case ColumnIndex.Code6:
			result = BuiltInStyles.Comma0;
			break;
		case ColumnIndex.Code7:
			result = BuiltInStyles.Currency0;
			break;
		case ColumnIndex.Code8:
			result = BuiltInStyles.Hyperlink;
			break;
		case ColumnIndex.Code9:
			result = BuiltInStyles.FollowedHyperlink;
			break;
		case ColumnIndex.Code10:
			result = BuiltInStyles.Note;
			break;
		case ColumnIndex.Code11:
			result = BuiltInStyles.WarningText;
			break;
		// The position of the default label among the cases does not affect matching in C#; it is
		// only taken when no case label equals the input.
		default:
			result = BuiltInStyles.Normal;
			break;
		case ColumnIndex.Code15:
			result = BuiltInStyles.Title;
			break;
		case ColumnIndex.Code16:
			result = BuiltInStyles.Heading1;
			break;
		case ColumnIndex.Code17:
			result = BuiltInStyles.Heading2;
			break;
		case ColumnIndex.Code18:
			result = BuiltInStyles.Heading3;
			break;
		case ColumnIndex.Code19:
			result = BuiltInStyles.Heading4;
			break;
		case ColumnIndex.Code20:
			result = BuiltInStyles.Input;
			break;
		case ColumnIndex.Code21:
			result = BuiltInStyles.Output;
			break;
		case ColumnIndex.Code22:
			result = BuiltInStyles.Calculation;
			break;
		case ColumnIndex.Code23:
			result = BuiltInStyles.CheckCell;
			break;
		case ColumnIndex.Code24:
			result = BuiltInStyles.LinkedCell;
			break;
		case ColumnIndex.Code25:
			result = BuiltInStyles.Total;
			break;
		case ColumnIndex.Code26:
			result = BuiltInStyles.Good;
			break;
		case ColumnIndex.Code27:
			result = BuiltInStyles.Bad;
			break;
		case ColumnIndex.Code28:
			result = BuiltInStyles.Neutral;
			break;
		case ColumnIndex.Code29:
			result = BuiltInStyles.Accent1;
			break;
		case ColumnIndex.Code30:
			result = BuiltInStyles.Accent1_20;
			break;
		case ColumnIndex.Code31:
			result = BuiltInStyles.Accent1_40;
			break;
		case ColumnIndex.Code32:
			result = BuiltInStyles.Accent1_60;
			break;
		case ColumnIndex.Code33:
			result = BuiltInStyles.Accent2;
			break;
		case ColumnIndex.Code34:
			result = BuiltInStyles.Accent2_20;
			break;
		case ColumnIndex.Code35:
			result = BuiltInStyles.Accent2_40;
			break;
		case ColumnIndex.Code36:
			result = BuiltInStyles.Accent2_60;
			break;
		case ColumnIndex.Code37:
			result = BuiltInStyles.Accent3;
			break;
		case ColumnIndex.Code38:
			result = BuiltInStyles.Accent3_20;
			break;
		case ColumnIndex.Code39:
			result = BuiltInStyles.Accent3_40;
			break;
		case ColumnIndex.Code40:
			result = BuiltInStyles.Accent3_60;
			break;
		case ColumnIndex.Code41:
			result = BuiltInStyles.Accent4;
			break;
		case ColumnIndex.Code42:
			result = BuiltInStyles.Accent4_20;
			break;
		case ColumnIndex.Code43:
			result = BuiltInStyles.Accent4_40;
			break;
		case ColumnIndex.Code44:
			result = BuiltInStyles.Accent4_60;
			break;
		case ColumnIndex.Code45:
			result = BuiltInStyles.Accent5;
			break;
		case ColumnIndex.Code46:
			result = BuiltInStyles.Accent5_20;
			break;
		case ColumnIndex.Code47:
			result = BuiltInStyles.Accent5_40;
			break;
		case ColumnIndex.Code48:
			result = BuiltInStyles.Accent5_60;
			break;
		case ColumnIndex.Code49:
			result = BuiltInStyles.Accent6;
			break;
		case ColumnIndex.Code50:
			result = BuiltInStyles.Accent6_20;
			break;
		case ColumnIndex.Code51:
			result = BuiltInStyles.Accent6_40;
			break;
		case ColumnIndex.Code52:
			result = BuiltInStyles.Accent6_60;
			break;
		case ColumnIndex.Code53:
			result = BuiltInStyles.ExplanatoryText;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToBuiltInStyle: each style it produces maps back to the code it came from, for
	/// example Title goes to Code15 and back to Title.
	/// </summary>
	internal static ColumnIndex ToBuiltInStyleCode(BuiltInStyles style)
	{
		ColumnIndex result = ColumnIndex.Code0;
		switch (style)
		{
		case BuiltInStyles.Normal:
			result = ColumnIndex.Code0;
			break;
		case BuiltInStyles.RowLevel_:
			result = ColumnIndex.Code1;
			break;
		case BuiltInStyles.ColLevel_:
			result = ColumnIndex.Code2;
			break;
		case BuiltInStyles.Comma:
			result = ColumnIndex.Code3;
			break;
		case BuiltInStyles.Currency:
			result = ColumnIndex.Code4;
			break;
		case BuiltInStyles.Percent:
			result = ColumnIndex.Code5;
			break;
		case BuiltInStyles.Comma0:
			result = ColumnIndex.Code6;
			break;
		case BuiltInStyles.Currency0:
			result = ColumnIndex.Code7;
			break;
		case BuiltInStyles.Hyperlink:
			result = ColumnIndex.Code8;
			break;
		case BuiltInStyles.FollowedHyperlink:
			result = ColumnIndex.Code9;
			break;
		case BuiltInStyles.Note:
			result = ColumnIndex.Code10;
			break;
		case BuiltInStyles.WarningText:
			result = ColumnIndex.Code11;
			break;
		// Any style without a case becomes Code0, the same code as Normal, so such a style comes
		// back as Normal after a round trip through ToBuiltInStyle.
		default:
			result = ColumnIndex.Code0;
			break;
		case BuiltInStyles.Title:
			result = ColumnIndex.Code15;
			break;
		case BuiltInStyles.Heading1:
			result = ColumnIndex.Code16;
			break;
		case BuiltInStyles.Heading2:
			result = ColumnIndex.Code17;
			break;
		case BuiltInStyles.Heading3:
			result = ColumnIndex.Code18;
			break;
		case BuiltInStyles.Heading4:
			result = ColumnIndex.Code19;
			break;
		case BuiltInStyles.Input:
			result = ColumnIndex.Code20;
			break;
		case BuiltInStyles.Output:
			result = ColumnIndex.Code21;
			break;
		case BuiltInStyles.Calculation:
			result = ColumnIndex.Code22;
			break;
		case BuiltInStyles.CheckCell:
			result = ColumnIndex.Code23;
			break;
		case BuiltInStyles.LinkedCell:
			result = ColumnIndex.Code24;
			break;
		case BuiltInStyles.Total:
			result = ColumnIndex.Code25;
			break;
		case BuiltInStyles.Good:
			result = ColumnIndex.Code26;
			break;
		case BuiltInStyles.Bad:
			result = ColumnIndex.Code27;
			break;
		case BuiltInStyles.Neutral:
			result = ColumnIndex.Code28;
			break;
		case BuiltInStyles.Accent1:
			result = ColumnIndex.Code29;
			break;
		case BuiltInStyles.Accent1_20:
			result = ColumnIndex.Code30;
			break;
		case BuiltInStyles.Accent1_40:
			result = ColumnIndex.Code31;
			break;
		case BuiltInStyles.Accent1_60:
			result = ColumnIndex.Code32;
			break;
		case BuiltInStyles.Accent2:
			result = ColumnIndex.Code33;
			break;
		case BuiltInStyles.Accent2_20:
			result = ColumnIndex.Code34;
			break;
		case BuiltInStyles.Accent2_40:
			result = ColumnIndex.Code35;
			break;
		case BuiltInStyles.Accent2_60:
			result = ColumnIndex.Code36;
			break;
		case BuiltInStyles.Accent3:
			result = ColumnIndex.Code37;
			break;
		case BuiltInStyles.Accent3_20:
			result = ColumnIndex.Code38;
			break;
		case BuiltInStyles.Accent3_40:
			result = ColumnIndex.Code39;
			break;
		case BuiltInStyles.Accent3_60:
			result = ColumnIndex.Code40;
			break;
		case BuiltInStyles.Accent4:
			result = ColumnIndex.Code41;
			break;
		case BuiltInStyles.Accent4_20:
			result = ColumnIndex.Code42;
			break;
		case BuiltInStyles.Accent4_40:
			result = ColumnIndex.Code43;
			break;
		case BuiltInStyles.Accent4_60:
			result = ColumnIndex.Code44;
			break;
		case BuiltInStyles.Accent5:
			result = ColumnIndex.Code45;
			break;
		case BuiltInStyles.Accent5_20:
			result = ColumnIndex.Code46;
			break;
		case BuiltInStyles.Accent5_40:
			result = ColumnIndex.Code47;
			break;
		case BuiltInStyles.Accent5_60:
			result = ColumnIndex.Code48;
			break;
		case BuiltInStyles.Accent6:
			result = ColumnIndex.Code49;
			break;
		case BuiltInStyles.Accent6_20:
			result = ColumnIndex.Code50;
			break;
		case BuiltInStyles.Accent6_40:
			result = ColumnIndex.Code51;
			break;
		case BuiltInStyles.Accent6_60:
			result = ColumnIndex.Code52;
			break;
		case BuiltInStyles.ExplanatoryText:
			result = ColumnIndex.Code53;
			break;
		}
		return result;
	}

	/// <summary>
	/// Shifts the numbering by one, because const_N maps to TextEffect(N+1); for example, const_4
	/// gives TextEffect5 and const_29 gives TextEffect30.
	/// </summary>
	internal static PresetTextEffect ToPresetTextEffect(TextEffectCode code)
	{
		PresetTextEffect result = PresetTextEffect.TextEffect1;
		switch (code)
		{
		// Unmatched codes fall back to TextEffect1, the same result as const_0.
		default:
			result = PresetTextEffect.TextEffect1;
			break;
		case TextEffectCode.const_0:
			result = PresetTextEffect.TextEffect1;
			break;
		case TextEffectCode.const_1:
			result = PresetTextEffect.TextEffect2;
			break;
		case TextEffectCode.const_2:
			result = PresetTextEffect.TextEffect3;
			break;
		case TextEffectCode.const_3:
			result = PresetTextEffect.TextEffect4;
			break;
		case TextEffectCode.const_4:
			result = PresetTextEffect.TextEffect5;
			break;
		case TextEffectCode.const_5:
			result = PresetTextEffect.TextEffect6;
			break;
		case TextEffectCode.const_6:
			result = PresetTextEffect.TextEffect7;
			break;
		case TextEffectCode.const_7:
			result = PresetTextEffect.TextEffect8;
			break;
		case TextEffectCode.const_8:
			result = PresetTextEffect.TextEffect9;
			break;
		case TextEffectCode.const_9:
			result = PresetTextEffect.TextEffect10;
			break;
		case TextEffectCode.const_10:
			result = PresetTextEffect.TextEffect11;
			break;
		case TextEffectCode.const_11:
			result = PresetTextEffect.TextEffect12;
			break;
		case TextEffectCode.const_12:
			result = PresetTextEffect.TextEffect13;
			break;
		case TextEffectCode.const_13:
			result = PresetTextEffect.TextEffect14;
			break;
		case TextEffectCode.const_14:
			result = PresetTextEffect.TextEffect15;
			break;
		case TextEffectCode.const_15:
			result = PresetTextEffect.TextEffect16;
			break;
		case TextEffectCode.const_16:
			result = PresetTextEffect.TextEffect17;
			break;
		case TextEffectCode.const_17:
			result = PresetTextEffect.TextEffect18;
			break;
		case TextEffectCode.const_18:
			result = PresetTextEffect.TextEffect19;
			break;
		case TextEffectCode.const_19:
			result = PresetTextEffect.TextEffect20;
			break;
		case TextEffectCode.const_20:
			result = PresetTextEffect.TextEffect21;
			break;
		case TextEffectCode.const_21:
			result = PresetTextEffect.TextEffect22;
			break;
		case TextEffectCode.const_22:
			result = PresetTextEffect.TextEffect23;
			break;
		case TextEffectCode.const_23:
			result = PresetTextEffect.TextEffect24;
			break;
		case TextEffectCode.const_24:
			result = PresetTextEffect.TextEffect25;
			break;
		case TextEffectCode.const_25:
			result = PresetTextEffect.TextEffect26;
			break;
		case TextEffectCode.const_26:
			result = PresetTextEffect.TextEffect27;
			break;
		case TextEffectCode.const_27:
			result = PresetTextEffect.TextEffect28;
			break;
		case TextEffectCode.const_28:
			result = PresetTextEffect.TextEffect29;
			break;
		case TextEffectCode.const_29:
			result = PresetTextEffect.TextEffect30;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPresetTextEffect, subtracting one from the number, so TextEffect5 gives
	/// const_4. Any effect without a case gives const_0, the same as TextEffect1.
	/// </summary>
	internal static TextEffectCode ToTextEffectCode(PresetTextEffect effect)
	{
		TextEffectCode result = TextEffectCode.const_0;
		switch (effect)
		{
		default:
			result = TextEffectCode.const_0;
			break;
		case PresetTextEffect.TextEffect1:
			result = TextEffectCode.const_0;
			break;
		case PresetTextEffect.TextEffect2:
			result = TextEffectCode.const_1;
			break;
		case PresetTextEffect.TextEffect3:
			result = TextEffectCode.const_2;
			break;
		case PresetTextEffect.TextEffect4:
			result = TextEffectCode.const_3;
			break;
		case PresetTextEffect.TextEffect5:
			result = TextEffectCode.const_4;
			break;
		case PresetTextEffect.TextEffect6:
			result = TextEffectCode.const_5;
			break;
		case PresetTextEffect.TextEffect7:
			result = TextEffectCode.const_6;
			break;
		case PresetTextEffect.TextEffect8:
			result = TextEffectCode.const_7;
			break;
		case PresetTextEffect.TextEffect9:
			result = TextEffectCode.const_8;
			break;
		case PresetTextEffect.TextEffect10:
			result = TextEffectCode.const_9;
			break;
		case PresetTextEffect.TextEffect11:
			result = TextEffectCode.const_10;
			break;
		case PresetTextEffect.TextEffect12:
			result = TextEffectCode.const_11;
			break;
		case PresetTextEffect.TextEffect13:
			result = TextEffectCode.const_12;
			break;
		case PresetTextEffect.TextEffect14:
			result = TextEffectCode.const_13;
			break;
		case PresetTextEffect.TextEffect15:
			result = TextEffectCode.const_14;
			break;
		case PresetTextEffect.TextEffect16:
			result = TextEffectCode.const_15;
			break;
		case PresetTextEffect.TextEffect17:
			result = TextEffectCode.const_16;
			break;
		case PresetTextEffect.TextEffect18:
			result = TextEffectCode.const_17;
			break;
		case PresetTextEffect.TextEffect19:
			result = TextEffectCode.const_18;
			break;
		case PresetTextEffect.TextEffect20:
			result = TextEffectCode.const_19;
			break;
		case PresetTextEffect.TextEffect21:
			result = TextEffectCode.const_20;
			break;
		case PresetTextEffect.TextEffect22:
			result = TextEffectCode.const_21;
			break;
		case PresetTextEffect.TextEffect23:
			result = TextEffectCode.const_22;
			break;
		case PresetTextEffect.TextEffect24:
			result = TextEffectCode.const_23;
			break;
		case PresetTextEffect.TextEffect25:
			result = TextEffectCode.const_24;
			break;
		case PresetTextEffect.TextEffect26:
			result = TextEffectCode.const_25;
			break;
		case PresetTextEffect.TextEffect27:
			result = TextEffectCode.const_26;
			break;
		case PresetTextEffect.TextEffect28:
			result = TextEffectCode.const_27;
			break;
		case PresetTextEffect.TextEffect29:
			result = TextEffectCode.const_28;
			break;
		case PresetTextEffect.TextEffect30:
			result = TextEffectCode.const_29;
			break;
		}
		return result;
	}

	/// <summary>
	/// Only two order codes are handled, and any other OrderKind value becomes DownThenOver.
	/// </summary>
	internal static PagesOrderType ToPagesOrderType(OrderKind order)
	{
		PagesOrderType result = PagesOrderType.DownThenOver;
		switch (order)
		{
		case OrderKind.OverThenDown2:
			result = PagesOrderType.OverThenDown;
			break;
		case OrderKind.DownThenOver2:
			result = PagesOrderType.DownThenOver;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPagesOrderType; any PagesOrderType other than the two listed falls back to
	/// DownThenOver2.
	/// </summary>
	internal static OrderKind ToPagesOrderCode(PagesOrderType order)
	{
		OrderKind result = OrderKind.DownThenOver2;
		switch (order)
		{
		case PagesOrderType.OverThenDown:
			result = OrderKind.OverThenDown2;
			break;
		case PagesOrderType.DownThenOver:
			result = OrderKind.DownThenOver2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps ReportAxis to None, RowAxis to Row, and const_2 through const_4 to Column, Page and
	/// Data in that order.
	/// </summary>
	internal static AxisTypes ToAxisType(AxisTypeCode axis)
	{
		// None is both the fallback and the result for ReportAxis, so an unknown axis code reads
		// the same as ReportAxis.
		AxisTypes result = AxisTypes.None;
		switch (axis)
		{
		case AxisTypeCode.ReportAxis:
			result = AxisTypes.None;
			break;
		case AxisTypeCode.RowAxis:
			result = AxisTypes.Row;
			break;
		case AxisTypeCode.const_2:
			result = AxisTypes.Column;
			break;
		case AxisTypeCode.const_3:
			result = AxisTypes.Page;
			break;
		case AxisTypeCode.const_4:
			result = AxisTypes.Data;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToAxisType; an unlisted AxisTypes value gives ReportAxis, the same code as None.
	/// </summary>
	internal static AxisTypeCode ToAxisTypeCode(AxisTypes axis)
	{
		AxisTypeCode result = AxisTypeCode.ReportAxis;
		switch (axis)
		{
		case AxisTypes.None:
			result = AxisTypeCode.ReportAxis;
			break;
		case AxisTypes.Row:
			result = AxisTypeCode.RowAxis;
			break;
		case AxisTypes.Column:
			result = AxisTypeCode.const_2;
			break;
		case AxisTypes.Page:
			result = AxisTypeCode.const_3;
			break;
		case AxisTypes.Data:
			result = AxisTypeCode.const_4;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps const_0 to Worksheet, const_1 to ExternalData, const_2 to Consolidation and const_3 to
	/// ScenarioPivotTable. The order of the case labels has no effect on matching.
	/// </summary>
	internal static DataSourceType ToDataSourceType(DataSourceCode source)
	{
		// Worksheet is the fallback as well as the result for const_0.
		DataSourceType result = DataSourceType.Worksheet;
		switch (source)
		{
		case DataSourceCode.const_3:
			result = DataSourceType.ScenarioPivotTable;
			break;
		case DataSourceCode.const_0:
			result = DataSourceType.Worksheet;
			break;
		case DataSourceCode.const_1:
			result = DataSourceType.ExternalData;
			break;
		case DataSourceCode.const_2:
			result = DataSourceType.Consolidation;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToDataSourceType; any unlisted source type gives const_0, the same code as
	/// Worksheet.
	/// </summary>
	internal static DataSourceCode ToDataSourceCode(DataSourceType source)
	{
		DataSourceCode result = DataSourceCode.const_0;
		switch (source)
		{
		case DataSourceType.ScenarioPivotTable:
			result = DataSourceCode.const_3;
			break;
		case DataSourceType.Worksheet:
			result = DataSourceCode.const_0;
			break;
		case DataSourceType.ExternalData:
			result = DataSourceCode.const_1;
			break;
		case DataSourceType.Consolidation:
			result = DataSourceCode.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads a ushort that holds exactly one bit, or zero, and returns the subtotal kind for that
	/// value: 0 None, 1 Default, 2 Sum, 4 Counta, 8 Average, 16 Max, 32 Min, 64 Product, 128 Count,
	/// 256 Stdev, 512 Stdevp, 1024 Var, 2048 Varp.
	/// </summary>
	internal static SubtotalTypes ToSubtotalTypeFromFlags(ushort flags)
	{
		// Any value that is not one of those thirteen gives Default. This includes values with
		// several bits set, so flags 6 (Sum and Counta together) returns Default, not either kind.
		SubtotalTypes result = SubtotalTypes.Default;
		// The nested range checks only split the search into bands at 16, 64 and 256. Each band's
		// switch lists just the values inside it, so the result is the same as one flat switch
		// would give.
		if (flags <= 64)
		{
			if (flags <= 16)
			{
				switch (flags)
				{
				// Reached for 3, 5, 6, 7 and the other values up to 15 that are not single bits,
				// as well as values that are not exact matches within this band.
				default:
					return result;
				case 16:
					result = SubtotalTypes.Max;
					return result;
				case 0:
					result = SubtotalTypes.None;
					return result;
				case 1:
					result = SubtotalTypes.Default;
					return result;
				case 2:
					result = SubtotalTypes.Sum;
					return result;
				case 4:
					result = SubtotalTypes.Counta;
					return result;
				case 8:
					result = SubtotalTypes.Average;
					return result;
				}
			}
			else
			{
				// Values 17 through 64 other than 32 and 64 skip both cases and fall through to
				// the final return with Default.
				switch (flags)
				{
				case 64:
					result = SubtotalTypes.Product;
					return result;
				case 32:
					result = SubtotalTypes.Min;
					return result;
				}
			}
		}
		else if (flags <= 256)
		{
			switch (flags)
			{
			case 256:
				result = SubtotalTypes.Stdev;
				return result;
			case 128:
				result = SubtotalTypes.Count;
				return result;
			}
		}
		else
		{
			// Values above 2048, and values between 257 and 2047 that are not single bits, leave
			// the result at Default.
			switch (flags)
			{
			case 2048:
				result = SubtotalTypes.Varp;
				break;
			case 1024:
				result = SubtotalTypes.Var;
				break;
			case 512:
				result = SubtotalTypes.Stdevp;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Maps each subtotal kind to a sequential item code: None const_0, Default const_1, Sum
	/// const_2, Counta const_3, Average const_4, Max const_5, Min const_6, Product const_7, Count
	/// const_8, Stdev const_9, Stdevp const_10, Var const_11, Varp const_12.
	/// </summary>
	internal static PivotItemKind ToSubtotalTypeCode(SubtotalTypes type)
	{
		// Unmatched kinds return const_1, the same code as Default.
		PivotItemKind result = PivotItemKind.const_1;
		// Branches on the numeric value of the enum in the same bands as ToSubtotalTypeFromFlags.
		// A member only matches if its numeric value lies in the band whose switch holds its case,
		// so the enum values and these bands must stay in step.
		if ((int)type <= 64)
		{
			if ((int)type <= 16)
			{
				switch (type)
				{
				// A kind whose numeric value is 16 or less but has no case here returns the
				// const_1 fallback.
				default:
					return result;
				case SubtotalTypes.Max:
					result = PivotItemKind.const_5;
					return result;
				case SubtotalTypes.None:
					result = PivotItemKind.const_0;
					return result;
				case SubtotalTypes.Default:
					result = PivotItemKind.const_1;
					return result;
				case SubtotalTypes.Sum:
					result = PivotItemKind.const_2;
					return result;
				case SubtotalTypes.Counta:
					result = PivotItemKind.const_3;
					return result;
				case SubtotalTypes.Average:
					result = PivotItemKind.const_4;
					return result;
				}
			}
			else
			{
				switch (type)
				{
				case SubtotalTypes.Product:
					result = PivotItemKind.const_7;
					return result;
				case SubtotalTypes.Min:
					result = PivotItemKind.const_6;
					return result;
				}
			}
		}
		else if ((int)type <= 256)
		{
			switch (type)
			{
			case SubtotalTypes.Stdev:
				result = PivotItemKind.const_9;
				return result;
			case SubtotalTypes.Count:
				result = PivotItemKind.const_8;
				return result;
			}
		}
		else
		{
			switch (type)
			{
			case SubtotalTypes.Varp:
				result = PivotItemKind.const_12;
				break;
			case SubtotalTypes.Var:
				result = PivotItemKind.const_11;
				break;
			case SubtotalTypes.Stdevp:
				result = PivotItemKind.const_10;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Maps function codes const_0 through const_10 to Sum, Count, Average, Max, Min, Product,
	/// Counta, Stdev, Stdevp, Var and Varp in that order. No code produces None or Default.
	/// </summary>
	internal static SubtotalTypes ToSubtotalTypeFromFunction(DisplayMode3 function)
	{
		// Sum is both the fallback and the result for const_0, so an unknown function code reads
		// as Sum.
		SubtotalTypes result = SubtotalTypes.Sum;
		switch (function)
		{
		case DisplayMode3.const_0:
			result = SubtotalTypes.Sum;
			break;
		case DisplayMode3.const_1:
			result = SubtotalTypes.Count;
			break;
		case DisplayMode3.const_2:
			result = SubtotalTypes.Average;
			break;
		case DisplayMode3.const_3:
			result = SubtotalTypes.Max;
			break;
		case DisplayMode3.const_4:
			result = SubtotalTypes.Min;
			break;
		case DisplayMode3.const_5:
			result = SubtotalTypes.Product;
			break;
		case DisplayMode3.const_6:
			result = SubtotalTypes.Counta;
			break;
		case DisplayMode3.const_7:
			result = SubtotalTypes.Stdev;
			break;
		case DisplayMode3.const_8:
			result = SubtotalTypes.Stdevp;
			break;
		case DisplayMode3.const_9:
			result = SubtotalTypes.Var;
			break;
		case DisplayMode3.const_10:
			result = SubtotalTypes.Varp;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToSubtotalTypeFromFunction for the eleven kinds it produces. None, Default and
	/// any other unlisted kind give const_0, so they come back as Sum after a round trip.
	/// </summary>
	internal static DisplayMode3 ToSubtotalFunctionCode(SubtotalTypes type)
	{
		DisplayMode3 result = DisplayMode3.const_0;
		// These bands differ from those in ToSubtotalTypeCode. Sum and Counta only match at a
		// numeric value of 4 or less, Min, Max and Average only from 5 to 32, Stdev, Count and
		// Product only from 33 to 256, and Varp, Var and Stdevp only above 256.
		if ((int)type <= 32)
		{
			// Every path in this inner switch returns, so the switch below it runs only for
			// numeric values from 5 through 32.
			if ((int)type <= 4)
			{
				switch (type)
				{
				default:
					return result;
				case SubtotalTypes.Counta:
					result = DisplayMode3.const_6;
					return result;
				case SubtotalTypes.Sum:
					result = DisplayMode3.const_0;
					return result;
				}
			}
			// A kind in the 5 to 32 band other than these three keeps the const_0 fallback.
			switch (type)
			{
			case SubtotalTypes.Min:
				result = DisplayMode3.const_4;
				break;
			case SubtotalTypes.Max:
				result = DisplayMode3.const_3;
				break;
			case SubtotalTypes.Average:
				result = DisplayMode3.const_2;
				break;
			}
		}
		else if ((int)type <= 256)
		{
			// A kind from 33 to 256 other than these three skips every return here and reaches the
			// final return with const_0.
			switch (type)
			{
			case SubtotalTypes.Stdev:
				result = DisplayMode3.const_7;
				return result;
			case SubtotalTypes.Count:
				result = DisplayMode3.const_1;
				return result;
			case SubtotalTypes.Product:
				result = DisplayMode3.const_5;
				return result;
			}
		}
		else
		{
			// Above 256, only these three kinds are mapped, and anything else keeps const_0.
			switch (type)
			{
			case SubtotalTypes.Varp:
				result = DisplayMode3.const_10;
				break;
			case SubtotalTypes.Var:
				result = DisplayMode3.const_9;
				break;
			case SubtotalTypes.Stdevp:
				result = DisplayMode3.const_8;
				break;
			}
		}
		return result;
	}
}
