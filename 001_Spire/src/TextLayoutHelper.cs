/*
 * Lays out and draws the text of chart data labels. MeasureCell and RenderCellBounds share one
 * pipeline: choose the category source from the axis, format the category, the scaled value and
 * the extra value, and join the parts the label turns on with a separator. MeasureCell returns the
 * size of that text, adding the legend key width when one is shown. RenderCellBounds clips the
 * target rectangle, draws the legend key and then the text through DrawRotatedText, turning the
 * colour red when a source-format check finds a negative number. FormatValue, IsDateFormat and
 * ToDateTime turn raw values, including serial day numbers, into strings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct TextLayoutHelper
{
	internal static int FormatVersion;

	/// <summary>
	/// Builds the same label text as RenderCellBounds without drawing it and returns its measured
	/// size. The text is measured within pIntWidth and half the plot area's height, so for a plot
	/// height of 400 the height limit is 200. The legend key size is computed only when the
	/// series-name part is shown, and it widens the result.
	/// </summary>
	internal static SizeF MeasureCell(RenderContext3 pSPRuntime, AxisScale2 pSPMol, ChartBuilder pSPMtd, int pIntChart, int pIntCategory, int pIntWidth)
	{
		int stringKey = 10;
		ChartSeries2 sPChart = pSPMtd.avlr(pIntChart);
		ChartModel sPCharts = sPChart.avkb();
		DataPoint sPCategory = sPChart.avkj().aeoa(pIntCategory);
		DataLabel label = sPCategory.amia();
		// A label failing this check gets zero size, and no lists are read.
		if (!label.__ne7f6c011776e8db7cd330b54())
		{
			return new SizeF(0f, 0f);
		}

		bool useItems;
		ArrayList keys;
		ArrayList items;
		// A nonzero axis kind reads the second pair of lists, and items may then come from a
		// separate list. Otherwise keys and items are the same list.
		if ((int)pSPMol.ahxr() != 0)
		{
			useItems = sPCharts.aggy().avlm;
			keys = sPCharts.aggy().avls();
			items = keys;
			if (!sPCharts.aggt().__n19581e27de7ced00ff1ce50b() && useItems)
			{
				items = sPCharts.aggy().avlr();
			}
		}
		else
		{
			useItems = sPCharts.aggy().avll;
			keys = sPCharts.aggy().avlq();
			items = keys;
		}

		string format = label.__n3fdba35f04dc8c462986c992();
		bool formatFlag = label.__ne629fa6598d732768f7c726b();
		bool useSourceFormat = label.__n8527a891e224136950ff32ca();
		string seriesName = sPChart.__n19581e27de7ced00ff1ce50b();
		string categoryText = "";

		// Scatter and bubble charts label the point's X value, not a category entry.
		if (IsXyChart(sPChart.__n7902699be42c8a8e46fbbb45()))
		{
			object xValue = sPCategory.__n4a44dc15364204a80fe80e90();
			categoryText = FormatValue(xValue, format, formatFlag);
			if (useSourceFormat)
			{
				categoryText = FormatValue(xValue, sPCategory.__n4fc82b26aecb47d2868c4efb(), sPCategory.__n6b51d431df5d7f141cbececc());
			}
		}
		else if (useItems)
		{
			// The index is checked against keys.Count, not items.Count. An index past the end
			// gives an empty format and a false flag.
			string itemFormat = pIntCategory < keys.Count ? ((ListItem)items[pIntCategory]).__nd4735e3a265e16eee03f5971() : "";
			bool itemFlag = pIntCategory < keys.Count && ((ListItem)items[pIntCategory]).__n6b86b273ff34fce19d6b804e();
			// With source formatting on, the category entry's own format replaces the label's
			// format, and that replaced format is also used for the value and extra text below.
			if (useSourceFormat)
			{
				format = itemFormat;
				formatFlag = itemFlag;
			}
			if (pIntCategory < keys.Count)
			{
				object key = ((ListItem)keys[pIntCategory]).__n5feceb66ffc86f38d952786c();
				int keyIndex = AxisLabelLayout.ConvertToInt(key, sPCharts.__n9f14025af0065b30e47e23eb());
				object item = ((ListItem)items[pIntCategory]).__n5feceb66ffc86f38d952786c();
				// A key that ConvertToInt maps to -1 gives empty category text, even though the
				// item exists.
				categoryText = keyIndex != -1 ? FormatValue(item, format, formatFlag) : "";
			}
			else
			{
				categoryText = "";
			}
		}
		else
		{
			// Without item lists, the axis's own label list is used, and an index past its end
			// gives empty text.
			categoryText = pIntCategory < pSPMol.ahxb.Count ? FormatValue(pSPMol.ahxb[pIntCategory], format, formatFlag) : "";
		}

		// The value is scaled by the root owner of the axis, either through its own mapping or by
		// a power of ten. For example, an exponent of 3 turns 2.5 into 2500.
		AxisScale2 owner = ChartLabelLayout.GetRootOwner(pSPMol);
		double value = sPCategory.__n3fdba35f04dc8c462986c992();
		if (owner.__ne7f6c011776e8db7cd330b54())
		{
			value = owner.ahxl(value);
		}
		else
		{
			value = value * Math.Pow(10d, (int)owner.ahxl().__n6b86b273ff34fce19d6b804e());
		}

		string valueText = FormatValue(value, format, formatFlag);
		if (useSourceFormat)
		{
			valueText = FormatValue(value, sPCategory.__ne629fa6598d732768f7c726b(), sPCategory.__nb17ef6d19c7a5b1ee83b907c());
		}
		// With source formatting on, the extra part is built from the scaled value and the point's
		// own format pair, not from the point's extra value.
		string extraText = FormatValue(sPCategory.__n4523540f1504cd17100c4835(), format, formatFlag);
		if (useSourceFormat)
		{
			extraText = FormatValue(value, sPCategory.__n4ec9599fc203d176a301536c(), sPCategory.__n9400f1b21cb527d7fa3d3eab());
		}

		string separator = GetKindName(label.__n19581e27de7ced00ff1ce50b());
		Font fontFormat = label.amgs().__nb7a56873cd771f2c446d369b();
		int angle = label.__n4a44dc15364204a80fe80e90();
		TextAlignment towardFirst = label.__n4fc82b26aecb47d2868c4efb();
		TextAlignment towardSecond = label.__n6b51d431df5d7f141cbececc();
		SizeF legendKeySize = new SizeF(0f, 0f);
		if (label.__nd4735e3a265e16eee03f5971())
		{
			legendKeySize = ChartLayout.fdr(pSPRuntime, sPCharts.__n19581e27de7ced00ff1ce50b());
		}

		// Explicit label text replaces the composed parts completely. Otherwise the parts are
		// added in a fixed order: series name, category, value, extra. A separator goes in only
		// once something is already in the text, so category "Q1" and value "5" give "Q1", the
		// separator, then "5".
		string text = "";
		if (label.__nb17ef6d19c7a5b1ee83b907c() != null)
		{
			text = label.__nb17ef6d19c7a5b1ee83b907c();
		}
		else
		{
			if (label.__nd4735e3a265e16eee03f5971())
			{
				text += seriesName;
			}
			if (label.__n6b86b273ff34fce19d6b804e())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.__nef2d127de37b942baad06145())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.__n7902699be42c8a8e46fbbb45())
			{
				if (text != "")
				{
					text += separator;
				}
				text += extraText;
			}
		}

		if (text != "" && text.Contains(TextLineFormatCollection.b("", stringKey)) && !text.Contains(TextLineFormatCollection.b("", stringKey)))
		{
			string replaced = text.Replace(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
			text = replaced;
			label.__n6b86b273ff34fce19d6b804e(replaced);
		}

		Rectangle plotArea = sPCharts.__n7902699be42c8a8e46fbbb45();
		SizeF maxSize = new SizeF(pIntWidth, plotArea.Height * 0.5f);
		// Measuring happens before the empty-text check, but empty text still returns a zero size.
		Size size = TextMeasurer2.aemq(pSPRuntime, text, angle, fontFormat, maxSize, towardFirst, towardSecond);
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}
		if (label.__nd4735e3a265e16eee03f5971())
		{
			return new SizeF(size.Width + legendKeySize.Width, size.Height);
		}
		return new SizeF(size.Width, size.Height);
	}

	/// <summary>
	/// Copies the integer rectangle into a float one and hands it to RenderCellBounds, which does
	/// all the work.
	/// </summary>
	internal static void RenderCell(RenderContext3 pSPRuntime, AxisScale2 pSPMol, ChartBuilder pSPMtd, int pIntChart, int pIntCategory, Rectangle pRectangle)
	{
		RectangleF bounds = new RectangleF(pRectangle.X, pRectangle.Y, pRectangle.Width, pRectangle.Height);
		RenderCellBounds(pSPRuntime, pSPMol, pSPMtd, pIntChart, pIntCategory, bounds);
	}

	/// <summary>
	/// Draws one data label into pRectangle. Before drawing, it may skip the label or shrink the
	/// rectangle, depending on the label's format flags. The text is built exactly as in
	/// MeasureCell. This method also records whether the category or value reads as negative under
	/// the source format, so it can switch the colour to red.
	/// </summary>
	internal static void RenderCellBounds(RenderContext3 pSPRuntime, AxisScale2 pSPMol, ChartBuilder pSPMtd, int pIntChart, int pIntCategory, RectangleF pRectangle)
	{
		ChartSeries2 sPChart = pSPMtd.avlr(pIntChart);
		ChartModel sPCharts = sPChart.avkb();
		DataPoint sPCategory = sPChart.avkj().aeoa(pIntCategory);
		DataLabel label = sPCategory.amia();
		// Copies a value from the series entry for this category onto the label before the
		// visibility check, so it is set even when nothing is drawn.
		label.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(sPChart.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(pIntCategory).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1());
		if (!label.__ne7f6c011776e8db7cd330b54())
		{
			return;
		}
		// With this format flag set, a label that starts left of zero is not drawn at all.
		if (label.amgs().__n19581e27de7ced00ff1ce50b() && pRectangle.X < 0f)
		{
			return;
		}
		if (label.amgs().__n4a44dc15364204a80fe80e90())
		{
			// A rectangle above the top is trimmed rather than dropped. For Y = -5 and height 20,
			// Y becomes 0 and height becomes 15. A rectangle whose bottom passes the chart's limit
			// is skipped instead.
			if (pRectangle.Y < 0f)
			{
				pRectangle.Height += pRectangle.Y;
				pRectangle.Y = 0f;
			}
			else if (pRectangle.Bottom > sPCharts.__nc6f3ac57944a531490cd3990())
			{
				return;
			}
		}
		// The chart may adjust the rectangle by reference, and every later position comes from the
		// adjusted value.
		sPCharts.aggs(ref pRectangle);

		bool useItems;
		ArrayList keys;
		ArrayList items;
		if ((int)pSPMol.ahxr() != 0)
		{
			useItems = sPCharts.aggy().avlm;
			keys = sPCharts.aggy().avls();
			items = keys;
			if (!sPCharts.aggt().__n19581e27de7ced00ff1ce50b() && useItems)
			{
				items = sPCharts.aggy().avlr();
			}
		}
		else
		{
			useItems = sPCharts.aggy().avll;
			keys = sPCharts.aggy().avlq();
			items = keys;
		}

		string format = label.__n3fdba35f04dc8c462986c992();
		bool formatFlag = label.__ne629fa6598d732768f7c726b();
		bool useSourceFormat = label.__n8527a891e224136950ff32ca();
		string seriesName = sPChart.__n19581e27de7ced00ff1ce50b();
		string categoryText = "";
		bool categoryNegative = false;

		if (IsXyChart(sPChart.__n7902699be42c8a8e46fbbb45()))
		{
			object xValue = sPCategory.__n4a44dc15364204a80fe80e90();
			categoryText = FormatValue(xValue, format, formatFlag);
			if (useSourceFormat)
			{
				categoryText = FormatValue(xValue, sPCategory.__n4fc82b26aecb47d2868c4efb(), sPCategory.__n6b51d431df5d7f141cbececc());
				// The negative check uses the point's own X format, matching the format used for
				// the text just above.
				categoryNegative = IsNumericText(xValue, sPCategory.__n4fc82b26aecb47d2868c4efb());
			}
		}
		else if (useItems)
		{
			string itemFormat = pIntCategory < keys.Count ? ((ListItem)items[pIntCategory]).__nd4735e3a265e16eee03f5971() : "";
			bool itemFlag = pIntCategory < keys.Count && ((ListItem)items[pIntCategory]).__n6b86b273ff34fce19d6b804e();
			if (useSourceFormat)
			{
				format = itemFormat;
				formatFlag = itemFlag;
			}
			if (pIntCategory < keys.Count)
			{
				object key = ((ListItem)keys[pIntCategory]).__n5feceb66ffc86f38d952786c();
				int keyIndex = AxisLabelLayout.ConvertToInt(key, sPCharts.__n9f14025af0065b30e47e23eb());
				object item = ((ListItem)items[pIntCategory]).__n5feceb66ffc86f38d952786c();
				categoryText = keyIndex != -1 ? FormatValue(item, format, formatFlag) : "";
				if (useSourceFormat)
				{
					// The check runs on the raw key, not on the item whose text is shown.
					categoryNegative = IsNumericText(key, format);
				}
			}
			else
			{
				categoryText = "";
			}
		}
		else
		{
			categoryText = pIntCategory < pSPMol.ahxb.Count ? FormatValue(pSPMol.ahxb[pIntCategory], format, formatFlag) : "";
			if (pIntCategory < pSPMol.ahxb.Count && useSourceFormat)
			{
				categoryNegative = IsNumericText(pSPMol.ahxb[pIntCategory], format);
			}
		}

		AxisScale2 owner = ChartLabelLayout.GetRootOwner(pSPMol);
		double value = sPCategory.__n3fdba35f04dc8c462986c992();
		if (owner.__ne7f6c011776e8db7cd330b54())
		{
			value = owner.ahxl(value);
		}
		else
		{
			value = value * Math.Pow(10d, (int)owner.ahxl().__n6b86b273ff34fce19d6b804e());
		}

		string valueText = FormatValue(value, format, formatFlag);
		bool valueNegative = false;
		if (useSourceFormat)
		{
			valueText = FormatValue(value, sPCategory.__ne629fa6598d732768f7c726b(), sPCategory.__nb17ef6d19c7a5b1ee83b907c());
			valueNegative = IsNumericText(value, sPCategory.__ne629fa6598d732768f7c726b());
		}
		string extraText = FormatValue(sPCategory.__n4523540f1504cd17100c4835(), format, formatFlag);
		if (useSourceFormat)
		{
			extraText = FormatValue(value, sPCategory.__n4ec9599fc203d176a301536c(), sPCategory.__n9400f1b21cb527d7fa3d3eab());
		}

		string separator = GetKindName(label.__n19581e27de7ced00ff1ce50b());
		Font font = label.amgs().__nb7a56873cd771f2c446d369b();
		Color color = label.amgs().__n4e07408562bedb8b60ce05c1();
		int angle = label.__n4a44dc15364204a80fe80e90();
		TextAlignment towardFirst = label.__n4fc82b26aecb47d2868c4efb();
		TextAlignment towardSecond = label.__n6b51d431df5d7f141cbececc();
		// Unlike MeasureCell, the key size is always fetched here, but it is used only when the
		// series-name part is shown.
		SizeF legendKeySize = ChartLayout.fdr(pSPRuntime, sPCharts.__n19581e27de7ced00ff1ce50b());
		// The rectangle is cut to integers here, so fractional positions are truncated before
		// drawing.
		int left = (int)pRectangle.X;
		int top = (int)pRectangle.Y;
		int width = (int)pRectangle.Width;
		int height = (int)pRectangle.Height;

		// The label's background colour is taken from the series entry for this category. A
		// non-empty colour clears the tcv flag before atij runs.
		label.amgs().__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c(sPChart.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(pIntCategory).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c());
		Color backColor = label.amgs().__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c();
		if (!backColor.IsEmpty)
		{
			label.amgs().athy().tcv = false;
		}
		label.amgs().atij();

		// When the series name is shown, the legend key is drawn at the rectangle's left edge, and
		// the text area is moved right and narrowed by the key's width.
		if (label.__nd4735e3a265e16eee03f5971())
		{
			RectangleF keyBounds = new RectangleF(pRectangle.X, pRectangle.Y, legendKeySize.Width, legendKeySize.Height);
			ChartLayout.fdq(pSPRuntime, keyBounds, sPChart);
			left += (int)legendKeySize.Width;
			width -= (int)legendKeySize.Width;
		}

		string text = "";
		if (label.__nb17ef6d19c7a5b1ee83b907c() != null)
		{
			text = label.__nb17ef6d19c7a5b1ee83b907c();
		}
		else
		{
			if (label.__nd4735e3a265e16eee03f5971())
			{
				text += seriesName;
			}
			if (label.__n6b86b273ff34fce19d6b804e())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.__nef2d127de37b942baad06145())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.__n7902699be42c8a8e46fbbb45())
			{
				if (text != "")
				{
					text += separator;
				}
				text += extraText;
			}
		}

		Rectangle tPRectangle = new Rectangle(left, top, width, height);
		// Red replaces the label's font colour whenever either negative check passed.
		if (categoryNegative || valueNegative)
		{
			color = Color.Red;
		}

		// The chart's current text rendering hint is saved and switched to anti-aliasing only when
		// both the chart and the label pass their checks. It is restored afterwards under the same
		// condition, so the hint is unchanged after the call.
		TextRenderingHint textRenderingHint = sPCharts.__n0b918943df0962bc7a1824c0().__ne629fa6598d732768f7c726b();
		bool antiAlias = sPCharts.aggu().athx().vcs() && label.amgs().athx().vcs();
		if (antiAlias)
		{
			sPCharts.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		DrawRotatedText(pSPRuntime, label, tPRectangle, text, angle, font, color, towardFirst, towardSecond);
		if (sPCharts.aggu().athx().vcs() && label.amgs().athx().vcs())
		{
			sPCharts.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
	}

	/// <summary>
	/// Returns the separator placed between label parts, chosen by the label's separator kind.
	/// Kinds without a case return an empty string, which joins the parts with nothing between
	/// them.
	/// </summary>
	internal static string GetKindName(PaperSize2 pEnmColor)
	{
		string text = "";
		switch (pEnmColor)
		{
		case PaperSize2.amag:
		case PaperSize2.amah:
			text = TextLineFormatCollection.b("", 15);
			break;
		case PaperSize2.amae:
			text = TextLineFormatCollection.b("", 15);
			break;
		case PaperSize2.aman:
			text = TextLineFormatCollection.b("", 15);
			break;
		case PaperSize2.amak:
			text = TextLineFormatCollection.b("", 15);
			break;
		case PaperSize2.amal:
			text = TextLineFormatCollection.b("", 15);
			break;
		}
		return text;
	}

	/// <summary>
	/// Returns run text chosen by the label's separator kind. For amag it tests a combination of
	/// shown parts: category and one other flag on, series name and value off. Kinds without a case
	/// return an empty string.
	/// </summary>
	internal static string GetRunText(DataLabel pSPMol)
	{
		string text = "";
		switch (pSPMol.__n19581e27de7ced00ff1ce50b())
		{
		case PaperSize2.amag:
			if (pSPMol.__n6b86b273ff34fce19d6b804e() && pSPMol.__n4b227777d4dd1fc61c6f884f() && !pSPMol.__nd4735e3a265e16eee03f5971() && !pSPMol.__nef2d127de37b942baad06145())
			{
				text = TextLineFormatCollection.b("", 16);
			}
			else
			{
				text = TextLineFormatCollection.b("", 16);
			}
			break;
		case PaperSize2.amae:
			text = TextLineFormatCollection.b("", 16);
			break;
		case PaperSize2.amah:
			text = TextLineFormatCollection.b("", 16);
			break;
		case PaperSize2.aman:
			text = TextLineFormatCollection.b("", 16);
			break;
		case PaperSize2.amak:
			text = TextLineFormatCollection.b("", 16);
			break;
		case PaperSize2.amal:
			text = TextLineFormatCollection.b("", 16);
			break;
		}
		return text;
	}

	/// <summary>
	/// Formats a value for label text. A null value gives an empty string, and a null format gives
	/// plain ToString. A Double or Int32 under a date-like format is treated as a serial day count,
	/// turned into a DateTime, and then formatted. Other values go to the formatter with the flag
	/// forced to false. Any exception is logged, and the method falls back to ToString.
	/// </summary>
	internal static string FormatValue(object pObject, string itemype, bool pBolValue)
	{
		if (pObject == null)
		{
			return "";
		}
		if (itemype == null)
		{
			return pObject.ToString();
		}
		string result = "";
		TypeCode typeCode = Type.GetTypeCode(pObject.GetType());
		try
		{
			if (IsDateFormat(itemype) && (typeCode == TypeCode.Double || typeCode == TypeCode.Int32))
			{
				// A boxed Int32 must be unboxed as int before it widens to double, since a direct
				// cast to double would throw.
				double days = typeCode == TypeCode.Int32 ? (int)pObject : (double)pObject;
				DateTime dateTime = ToDateTime(days);
				return DateFormatter.agds(dateTime, itemype, pBolValue);
			}
			result = DateFormatter.agds(pObject, itemype, false);
		}
		catch (Exception ex)
		{
			ErrorLogger.aepy(ex);
			result = pObject.ToString();
		}
		return result;
	}

	/// <summary>
	/// Returns red for a negative Double or Int32 whose lower-cased format contains the token after
	/// its first character. An IndexOf result of 0 does not count as a match. In every other case
	/// the given colour comes back unchanged.
	/// </summary>
	internal static Color ResolveColor(object pObject, string itemype, Color pSPClr)
	{
		if (itemype == null || itemype == "")
		{
			return pSPClr;
		}
		TypeCode typeCode = Type.GetTypeCode(pObject.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
		{
			return pSPClr;
		}
		if (itemype.ToLower().IndexOf(TextLineFormatCollection.b("", 17)) <= 0)
		{
			return pSPClr;
		}
		if (Convert.ToDouble(pObject) < 0.0)
		{
			return Color.Red;
		}
		return pSPClr;
	}

	/// <summary>
	/// Despite its name, returns true only for a negative Double or Int32 whose lower-cased format
	/// contains the token at a position past 0. An empty or null format, any other type, or a
	/// non-negative number gives false.
	/// </summary>
	internal static bool IsNumericText(object pObject, string itemype)
	{
		if (itemype == null || itemype == "")
		{
			return false;
		}
		TypeCode typeCode = Type.GetTypeCode(pObject.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
		{
			return false;
		}
		if (itemype.ToLower().IndexOf(TextLineFormatCollection.b("", 13)) <= 0)
		{
			return false;
		}
		return Convert.ToDouble(pObject) < 0.0;
	}

	/// <summary>
	/// Reports whether the format contains any of 32 date tokens. Each token is tested against the
	/// format as given and then in upper case, and the first hit returns true. The array is rebuilt
	/// on every call.
	/// </summary>
	private static bool IsDateFormat(string pStrMol)
	{
		string[] array = new string[32]
		{
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13),
			TextLineFormatCollection.b("", 13)
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (pStrMol.IndexOf(array[i]) != -1)
			{
				return true;
			}
			if (pStrMol.ToUpper().IndexOf(array[i]) != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Converts a spreadsheet-style serial day number to a DateTime, counting from 30 December 1899
	/// plus one second. Negative input returns the base date, and values past 2958465.99 are
	/// clamped to the last second of 9999.
	/// </summary>
	private static DateTime ToDateTime(double pNumberOfDays)
	{
		DateTime dateTime = new DateTime(1899, 12, 30, 0, 0, 1);
		double num = pNumberOfDays;
		if (num < 0.0)
		{
			return dateTime;
		}
		if (num > 2958465.99)
		{
			return new DateTime(9999, 12, 31, 23, 59, 59);
		}
		// Serials below 60 are moved forward one day so that early serials land on the right
		// dates. Serial 1 becomes base plus 2 days, which is 1 January 1900, while serial 61 stays
		// base plus 61, which is 1 March 1900.
		if (num < 60.0)
		{
			num += 1.0;
		}
		return dateTime + TimeSpan.FromDays(num);
	}

	/// <summary>
	/// Only the exact Scatter and Bubble values count. Bubble3D and the connected scatter variants
	/// return false.
	/// </summary>
	internal static bool IsXyChart(ChartType_Chart chartType)
	{
		return chartType == ChartType_Chart.Scatter || chartType == ChartType_Chart.Bubble;
	}

	/// <summary>
	/// Maps a chart type to its default label position. Bar, column, cone, cylinder and pyramid
	/// shapes give OutsideEnd; line, scatter and bubble give Right; pie variants give BestFit.
	/// Every other type gives Center.
	/// </summary>
	internal static LabelPosition2 GetChartGroup(ChartType_Chart pChType)
	{
		switch (pChType)
		{
		case ChartType_Chart.Bar:
		case ChartType_Chart.Bar3DClustered:
		case ChartType_Chart.Column:
		case ChartType_Chart.Column3D:
		case ChartType_Chart.Column3DClustered:
		case ChartType_Chart.Cone:
		case ChartType_Chart.ConicalBar:
		case ChartType_Chart.ConicalColumn3D:
		case ChartType_Chart.Cylinder:
		case ChartType_Chart.CylindricalBar:
		case ChartType_Chart.CylindricalColumn3D:
		case ChartType_Chart.Pyramid:
		case ChartType_Chart.PyramidBar:
		case ChartType_Chart.PyramidColumn3D:
			return LabelPosition2.OutsideEnd;
		case ChartType_Chart.Bubble:
		case ChartType_Chart.Bubble3D:
		case ChartType_Chart.Line:
		case ChartType_Chart.LineStacked:
		case ChartType_Chart.Line100PercentStacked:
		case ChartType_Chart.LineWithDataMarkers:
		case ChartType_Chart.LineStackedWithDataMarkers:
		case ChartType_Chart.Line100PercentStackedWithDataMarkers:
		case ChartType_Chart.Line3D:
		case ChartType_Chart.Scatter:
		case ChartType_Chart.ScatterConnectedByCurvesWithDataMarker:
		case ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker:
		case ChartType_Chart.ScatterConnectedByLinesWithDataMarker:
		case ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker:
			return LabelPosition2.Right;
		case ChartType_Chart.Pie:
		case ChartType_Chart.Pie3D:
		case ChartType_Chart.PiePie:
		case ChartType_Chart.PieExploded:
		case ChartType_Chart.Pie3DExploded:
		case ChartType_Chart.PieBar:
			return LabelPosition2.BestFit;
		default:
			return LabelPosition2.Center;
		}
	}

	/// <summary>
	/// Draws text in a rectangle at the given angle, using the same anti-aliasing save-and-restore
	/// pattern as RenderCellBounds. An angle of 0 draws straight into the rectangle.
	/// </summary>
	public static void DrawRotatedText(RenderContext3 sprRuntime, DataLabel sprChartSeriesElement, Rectangle rectangle, string cellValue, int angle, Font font, Color color, TextAlignment align, TextAlignment valign)
	{
		bool flag = false;
		TextRenderingHint textRenderingHint = sprRuntime.__ne629fa6598d732768f7c726b();
		if (sprChartSeriesElement.amgs().athv().aggu().athx().vcs() && sprChartSeriesElement.amgs().athx().vcs())
		{
			flag = true;
			sprRuntime.__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer2.aemo(align);
		stringFormat.LineAlignment = TextMeasurer2.aemo(valign);
		int num = Math.Abs(angle);
		if (num == 0)
		{
			sprRuntime.__n5feceb66ffc86f38d952786c(cellValue, font, new SolidBrush(color), rectangle, stringFormat);
		}
		else if (num == 90)
		{
			sprRuntime.__n4e07408562bedb8b60ce05c1((float)(rectangle.Left + rectangle.Width / 2), (float)(rectangle.Top + rectangle.Height / 2));
			sprRuntime.__n5feceb66ffc86f38d952786c((float)angle);
			rectangle = new Rectangle(-rectangle.Height / 2, -rectangle.Width / 2, rectangle.Height, rectangle.Width);
			sprRuntime.__n5feceb66ffc86f38d952786c(cellValue, font, new SolidBrush(color), rectangle, stringFormat);
			sprRuntime.__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			// Any other angle measures the text on one line, limited to the rectangle's diagonal.
			// It rotates by the negated angle, unlike the 90-degree case, and draws the measured
			// box centred on the rectangle's centre. A 30 by 40 cell gives a 50-pixel limit.
			double diagonal = Math.Sqrt(Math.Pow(rectangle.Width, 2d) + Math.Pow(rectangle.Height, 2d));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = sprRuntime.__n5feceb66ffc86f38d952786c(cellValue, font, (int)diagonal, stringFormat);
			sprRuntime.__n4e07408562bedb8b60ce05c1((float)(rectangle.Left + rectangle.Width / 2), (float)(rectangle.Top + rectangle.Height / 2));
			sprRuntime.__n5feceb66ffc86f38d952786c((float)(-angle));
			RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
			sprRuntime.__n5feceb66ffc86f38d952786c(cellValue, font, new SolidBrush(color), textBounds, stringFormat);
			sprRuntime.__n4e07408562bedb8b60ce05c1();
		}
		if (flag)
		{
			sprRuntime.__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
	}

	/// <summary>
	/// The static constructor sets FormatVersion before any static member of the type is first
	/// used.
	/// </summary>
	static TextLayoutHelper()
	{
		FormatVersion = 3;
	}
}
