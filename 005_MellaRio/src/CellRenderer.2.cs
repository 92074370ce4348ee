/*
 * Lays out and paints the text of one table cell, plus an optional icon, from the row's styles,
 * the cell's own format and either the cell values or value lists on the renderer and styles.
 * MeasureCell and DrawCellInBounds build the text by the same steps: pick the value text, scale
 * and format the number, format the secondary value, then join the enabled parts with a separator
 * unless the format supplies fixed text. MeasureCell only returns a size. DrawCellInBounds also
 * computes and stores a frame rectangle, draws the icon, can swap in a per-column row label,
 * colours negative values red and hands off to DrawRotatedText. The rendering hint is switched to
 * anti-aliasing around drawing and put back afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct CellRenderer
{
	/// <summary>
	/// Padding in pixels that DrawCellInBounds adds to the top and bottom of the frame, and to the
	/// left and right when the icon flag is on. The static constructor sets it to 2.
	/// </summary>
	internal static int Margin;

	/// <summary>
	/// Works out the size the cell text would take without drawing it, capped at maxWidth and at
	/// half the height of the styles rectangle. The text is built the same way as in
	/// DrawCellInBounds, so both methods must be changed together.
	/// </summary>
	internal static SizeF MeasureCell(ShapeContext graphics, spr678 renderer, spr3057 table, int rowIndex, int columnIndex, int maxWidth)
	{
		spr3127 row = table.ona(rowIndex);
		CellRegionStyles styles = row.afwa();
		spr5866 cell = row.afwi().hhp(columnIndex);
		spr3081 format = cell.aqlc();
		// A cleared format flag means nothing is shown, so the size is zero.
		if (!format.__n6b86b273ff34fce19d6b804e())
		{
			return new SizeF(0f, 0f);
		}
		bool useDisplayValues;
		ArrayList values;
		ArrayList displayValues;
		if (renderer.aqnv() != 0)
		{
			useDisplayValues = styles.akbq().omt;
			values = styles.akbq().omz();
			displayValues = values;
			if (!styles.akbm().__n19581e27de7ced00ff1ce50b() && useDisplayValues)
			{
				displayValues = styles.akbq().onc();
			}
		}
		else
		{
			useDisplayValues = styles.akbq().oms;
			values = styles.akbq().omx();
			displayValues = values;
		}
		string numberFormat = format.__n6b51d431df5d7f141cbececc();
		bool formatFlag = format.__n8527a891e224136950ff32ca();
		bool useCellFormat = format.__n3fdba35f04dc8c462986c992();
		string prefix = row.__n19581e27de7ced00ff1ce50b();
		string valueText = "";
		// Rows of the two kinds IsVerticalAlignment accepts format the cell's own value. Other
		// rows read from the renderer's list, or from the styles lists when display values are on.
		if (IsVerticalAlignment(row.afwu()))
		{
			object value = cell.__n4fc82b26aecb47d2868c4efb();
			valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), value, numberFormat, formatFlag);
			if (useCellFormat)
			{
				valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), value, cell.__n6b51d431df5d7f141cbececc(), cell.__n3fdba35f04dc8c462986c992());
			}
		}
		else if (!useDisplayValues)
		{
			// A column index past the end of the renderer's list leaves the value text empty and
			// does not throw.
			if (columnIndex < renderer.aqmz.Count)
			{
				valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), renderer.aqmz[columnIndex], numberFormat, formatFlag);
			}
		}
		else
		{
			string displayFormat = "";
			bool displayFlag = false;
			// The range check uses the length of values, yet the same index is read from
			// displayValues, which can be a different list.
			if (columnIndex < values.Count)
			{
				displayFormat = ((spr2262)displayValues[columnIndex]).__nd4735e3a265e16eee03f5971();
				displayFlag = ((spr2262)displayValues[columnIndex]).__n6b86b273ff34fce19d6b804e();
			}
			if (useCellFormat)
			{
				// With cell formatting on, the display item's format and flag replace the
				// format-wide ones for the value text here.
				numberFormat = displayFormat;
				formatFlag = displayFlag;
			}
			if (columnIndex < values.Count)
			{
				object rawValue = ((spr2262)values[columnIndex]).__n5feceb66ffc86f38d952786c();
				int position = spr1964.awyr(rawValue, styles.__n7a61b53701befdae0eeeffae());
				object displayValue = ((spr2262)displayValues[columnIndex]).__n5feceb66ffc86f38d952786c();
				// The display value is formatted only when spr1964.awyr places the raw value in
				// the styles collection. A result of -1 leaves the value text empty.
				if (position != -1)
				{
					valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), displayValue, numberFormat, formatFlag);
				}
			}
		}
		spr678 numberContext = spr3462.ude(renderer);
		double number = cell.__n8527a891e224136950ff32ca();
		// The number is either converted by the context, or scaled by ten to the power of the
		// context's integer setting. For example, with a setting of 3, 2.5 becomes 2500.
		if (numberContext.__n3fdba35f04dc8c462986c992())
		{
			number = numberContext.aqny(number);
		}
		else
		{
			number = number * Math.Pow(10.0, (int)numberContext.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
		}
		string numberText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), number, numberFormat, formatFlag);
		if (useCellFormat)
		{
			numberText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), number, cell.__n4523540f1504cd17100c4835(), cell.__n4ec9599fc203d176a301536c());
		}
		string secondaryText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), cell.__n9400f1b21cb527d7fa3d3eab(), numberFormat, formatFlag);
		if (useCellFormat)
		{
			secondaryText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), cell.__n9400f1b21cb527d7fa3d3eab(), cell.__nf5ca38f748a1d6eaf726b8a4(), cell.__n6f4b6612125fb3a0daecd279());
		}
		string separator = FormatAlignmentText(format.__n6b51d431df5d7f141cbececc());
		Font font = format.atst().__n670671cd97404156226e5079();
		int angle = format.__n19581e27de7ced00ff1ce50b();
		spr80 horizontalAlignment = format.__n4a44dc15364204a80fe80e90();
		spr80 verticalAlignment = format.__n4fc82b26aecb47d2868c4efb();
		SizeF iconSize = new SizeF(0f, 0f);
		if (format.__n8527a891e224136950ff32ca())
		{
			iconSize = new SizeF((float)format.atsw(), (float)format.atsy());
		}
		string text = "";
		// A non-null fixed text from the format replaces the composed text completely.
		if (format.__ne629fa6598d732768f7c726b() != null)
		{
			text = format.__ne629fa6598d732768f7c726b();
		}
		else
		{
			if (format.__nef2d127de37b942baad06145())
			{
				text += prefix;
			}
			if (format.__n535fa30d7e25dd8a49f15367())
			{
				// A separator goes in whenever some text already exists, even when the part being
				// added is empty. For example, prefix "A", empty value text and number "5" give A,
				// separator, separator, 5.
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (format.__n4b227777d4dd1fc61c6f884f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += numberText;
			}
			if (format.__ne7f6c011776e8db7cd330b54())
			{
				if (text != "")
				{
					text += separator;
				}
				text += secondaryText;
			}
		}
		float width = maxWidth;
		Rectangle bounds = styles.akci();
		SizeF maxSize = new SizeF(width, bounds.Height * 0.5f);
		// The size is measured before the empty check, so even empty text goes through the
		// measuring call.
		Size size = spr6062.afsz(graphics, text, angle, font, maxSize, horizontalAlignment, verticalAlignment);
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}
		if (!format.__n8527a891e224136950ff32ca())
		{
			return new SizeF(size.Width, size.Height);
		}
		// The icon's width is added beside the text. Height comes from the text alone.
		return new SizeF(size.Width + iconSize.Width, size.Height);
	}

	static CellRenderer()
	{
		Margin = 2;
	}

	/// <summary>
	/// Converts integer bounds to float bounds and delegates to DrawCellInBounds.
	/// </summary>
	internal static void DrawCell(ShapeContext graphics, spr678 renderer, spr3057 table, int rowIndex, int columnIndex, Rectangle bounds)
	{
		RectangleF left = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		DrawCellInBounds(graphics, renderer, table, rowIndex, columnIndex, left);
	}

	/// <summary>
	/// Draws one cell's text, and any icon, inside bounds. The method also writes the frame
	/// rectangle into the format's state object (atst().hib), and ShouldDrawIcon later reads that
	/// rectangle.
	/// </summary>
	internal static void DrawCellInBounds(ShapeContext graphics, spr678 renderer, spr3057 table, int rowIndex, int columnIndex, RectangleF bounds)
	{
		spr3127 row = table.ona(rowIndex);
		CellRegionStyles styles = row.afwa();
		spr5866 cell = row.afwi().hhp(columnIndex);
		spr3081 format = cell.aqlc();
		// A cell whose format flag is off is still drawn when the row has a label list, because
		// those labels can supply the text.
		if (!format.__n6b86b273ff34fce19d6b804e() && row.__n5f9c4ab08cac7457e9111a30() == null)
		{
			return;
		}
		// The styles object may adjust the bounds before any coordinates are taken from them.
		styles.akbk(ref bounds);
		bool useDisplayValues;
		ArrayList values;
		ArrayList displayValues;
		if (renderer.aqnv() != 0)
		{
			useDisplayValues = styles.akbq().omt;
			values = styles.akbq().omz();
			displayValues = values;
			if (!styles.akbm().__n19581e27de7ced00ff1ce50b() && useDisplayValues)
			{
				displayValues = styles.akbq().onc();
			}
		}
		else
		{
			useDisplayValues = styles.akbq().oms;
			values = styles.akbq().omx();
			displayValues = values;
		}
		string numberFormat = format.__n6b51d431df5d7f141cbececc();
		bool formatFlag = format.__n8527a891e224136950ff32ca();
		bool useCellFormat = format.__n3fdba35f04dc8c462986c992();
		string prefix = row.__n19581e27de7ced00ff1ce50b();
		string valueText = "";
		bool highlightValue = false;
		if (IsVerticalAlignment(row.afwu()))
		{
			object value = cell.__n4fc82b26aecb47d2868c4efb();
			valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), value, numberFormat, formatFlag);
			if (useCellFormat)
			{
				valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), value, cell.__n6b51d431df5d7f141cbececc(), cell.__n3fdba35f04dc8c462986c992());
				// A value is marked for red only when the cell format is in use and
				// HasNumericValue finds a negative number with a matching format.
				highlightValue = HasNumericValue(value, cell.__n6b51d431df5d7f141cbececc());
			}
		}
		else if (!useDisplayValues)
		{
			if (columnIndex < renderer.aqmz.Count)
			{
				valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), renderer.aqmz[columnIndex], numberFormat, formatFlag);
				if (useCellFormat)
				{
					// In this branch the format-wide format string is tested, not the cell's own.
					highlightValue = HasNumericValue(renderer.aqmz[columnIndex], numberFormat);
				}
			}
		}
		else
		{
			string displayFormat = "";
			bool displayFlag = false;
			if (columnIndex < values.Count)
			{
				displayFormat = ((spr2262)displayValues[columnIndex]).__nd4735e3a265e16eee03f5971();
				displayFlag = ((spr2262)displayValues[columnIndex]).__n6b86b273ff34fce19d6b804e();
			}
			if (useCellFormat)
			{
				numberFormat = displayFormat;
				formatFlag = displayFlag;
			}
			if (columnIndex < values.Count)
			{
				object rawValue = ((spr2262)values[columnIndex]).__n5feceb66ffc86f38d952786c();
				int position = spr1964.awyr(rawValue, styles.__n7a61b53701befdae0eeeffae());
				object displayValue = ((spr2262)displayValues[columnIndex]).__n5feceb66ffc86f38d952786c();
				if (position != -1)
				{
					valueText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), displayValue, numberFormat, formatFlag);
				}
				if (useCellFormat)
				{
					// The raw value is tested here even when a different display value was
					// formatted.
					highlightValue = HasNumericValue(rawValue, numberFormat);
				}
			}
		}
		spr678 numberContext = spr3462.ude(renderer);
		double number = cell.__n8527a891e224136950ff32ca();
		if (numberContext.__n3fdba35f04dc8c462986c992())
		{
			number = numberContext.aqny(number);
		}
		else
		{
			number = number * Math.Pow(10.0, (int)numberContext.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
		}
		string numberText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), number, numberFormat, formatFlag);
		bool highlightNumber = false;
		if (useCellFormat)
		{
			numberText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), number, cell.__n4523540f1504cd17100c4835(), cell.__n4ec9599fc203d176a301536c());
			highlightNumber = HasNumericValue(number, cell.__n4523540f1504cd17100c4835());
		}
		string secondaryText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), cell.__n9400f1b21cb527d7fa3d3eab(), numberFormat, formatFlag);
		if (useCellFormat)
		{
			secondaryText = FormatValue(styles.__n3d914f9348c9cc0ff8a79716(), cell.__n9400f1b21cb527d7fa3d3eab(), cell.__nf5ca38f748a1d6eaf726b8a4(), cell.__n6f4b6612125fb3a0daecd279());
		}
		string separator = FormatAlignmentText(format.__n6b51d431df5d7f141cbececc());
		Font font = format.atst().__n670671cd97404156226e5079();
		Color color = format.atst().__n4e07408562bedb8b60ce05c1();
		int angle = format.__n19581e27de7ced00ff1ce50b();
		spr80 horizontalAlignment = format.__n4a44dc15364204a80fe80e90();
		spr80 verticalAlignment = format.__n4fc82b26aecb47d2868c4efb();
		// The icon size is read unconditionally here and is only used when the icon flag is on.
		SizeF iconSize = new SizeF((float)format.atsw(), (float)format.atsy());
		int x = (int)bounds.X;
		int y = (int)bounds.Y;
		int width = (int)bounds.Width;
		int height = (int)bounds.Height;
		// With the icon flag on, the frame grows by Margin on all four sides; otherwise it grows
		// only vertically. For example, bounds (10,20,50,12) with Margin 2 and the flag on give a
		// frame of (8,18,54,16).
		int frameX = format.__n8527a891e224136950ff32ca() ? x - Margin : x;
		int frameY = y - Margin;
		int frameWidth = format.__n8527a891e224136950ff32ca() ? width + 2 * Margin : width;
		int frameHeight = height + 2 * Margin;
		format.atst().hib = new Rectangle(frameX, frameY, frameWidth, frameHeight);
		// The frame is passed on to the two state objects only when it has a positive width and
		// height.
		if (format.atst().hib.Width > 0 && format.atst().hib.Height > 0)
		{
			format.atst().hir().__n5feceb66ffc86f38d952786c(format.atst().hib);
			format.atst().his().afxv(format.atst().hib);
		}
		// Adds any shift the calls above made to the stored frame. If the frame is left as
		// assigned, both offsets are zero.
		x += format.atst().hib.X - frameX;
		y += format.atst().hib.Y - frameY;
		if (format.__n8527a891e224136950ff32ca())
		{
			// The icon sits at the top-left of the cell bounds. The text area then starts after
			// the icon and is narrowed by its width.
			RectangleF iconBounds = new RectangleF(bounds.X, bounds.Y, iconSize.Width, iconSize.Height);
			spr6588.awyg(graphics, iconBounds, row);
			x += (int)iconSize.Width;
			width -= (int)iconSize.Width;
		}
		string text = "";
		if (format.__ne629fa6598d732768f7c726b() != null)
		{
			text = format.__ne629fa6598d732768f7c726b();
		}
		else
		{
			if (format.__nef2d127de37b942baad06145())
			{
				text += prefix;
			}
			if (format.__n535fa30d7e25dd8a49f15367())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (format.__n4b227777d4dd1fc61c6f884f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += numberText;
			}
			if (format.__ne7f6c011776e8db7cd330b54())
			{
				if (text != "")
				{
					text += separator;
				}
				text += secondaryText;
			}
		}
		// A row label exists for this column. It replaces blank text, text with no fixed format
		// text, or text wrapped in square brackets. In every other case the label is put in front
		// of the text with the separator between them.
		if (row.__n5f9c4ab08cac7457e9111a30() != null && row.__n5f9c4ab08cac7457e9111a30().Count > columnIndex)
		{
			if (text.Trim() == "" || string.IsNullOrEmpty(format.__ne629fa6598d732768f7c726b()) || (text.IndexOf('[') == 0 && text.IndexOf(']') == text.Length - 1))
			{
				text = row.__n5f9c4ab08cac7457e9111a30()[columnIndex];
			}
			else
			{
				text = string.Concat(row.__n5f9c4ab08cac7457e9111a30()[columnIndex], separator, text);
			}
			SizeF textSize = graphics.__n5feceb66ffc86f38d952786c(text, font);
			int previousWidth = width;
			int previousHeight = height;
			// The box is resized to the measured text plus one pixel and kept centred on the old
			// box. For example, a width of 40 and a measured width of 59.3 give a width of 60, and
			// x moves left by 10. Rows of kind Kind6 keep their left edge.
			width = (int)textSize.Width + 1;
			height = (int)textSize.Height + 1;
			if (row.__n8527a891e224136950ff32ca() != ComparisonOperator.Kind6)
			{
				x -= (width - previousWidth) / 2;
			}
			y -= (height - previousHeight) / 2;
		}
		Rectangle textBounds = new Rectangle(x, y, width, height);
		// A red highlight from either the value or the number overrides the format's colour.
		if (highlightValue || highlightNumber)
		{
			color = Color.Red;
		}
		TextRenderingHint textRenderingHint = styles.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
		if (styles.akbn().hir().ajze() && format.atst().hir().ajze())
		{
			styles.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		DrawRotatedText(graphics, format, textBounds, text, angle, font, color, horizontalAlignment, verticalAlignment);
		if (row.__nb7a56873cd771f2c446d369b())
		{
			// Only rows with the flag set and styles of kind Kind6, Kind7 or Kind8 get the extra
			// icon, drawn over the final text bounds.
			if (row.afwa().__n6b51d431df5d7f141cbececc() == ComparisonOperator.Kind6 || row.afwa().__n6b51d431df5d7f141cbececc() == ComparisonOperator.Kind8 || row.afwa().__n6b51d431df5d7f141cbececc() == ComparisonOperator.Kind7)
			{
				if (ShouldDrawIcon(textBounds, row, cell))
				{
					spr4649.atrg(cell, textBounds, graphics);
				}
			}
		}
		if (styles.akbn().hir().ajze() && format.atst().hir().ajze())
		{
			styles.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
	}

	/// <summary>
	/// Decides whether the extra icon is drawn. For styles of a kind other than Kind6, or for cells
	/// not placed as Number, the answer is always true. Otherwise it is true only when the stored
	/// frame (hib) is more than 5 pixels right of and more than 5 pixels below the second rectangle
	/// (hic).
	/// </summary>
	private static bool ShouldDrawIcon(Rectangle bounds, spr3127 row, spr5866 cell)
	{
		if (row.afwa().__n6b51d431df5d7f141cbececc() != ComparisonOperator.Kind6)
		{
			return true;
		}
		if (cell.__n670671cd97404156226e5079().__n7902699be42c8a8e46fbbb45() != LabelPosition.Number)
		{
			return true;
		}
		if (((spr3081)cell.__n670671cd97404156226e5079()).atst().hib.X - ((spr3081)cell.__n670671cd97404156226e5079()).atst().hic.X > 5)
		{
			if (((spr3081)cell.__n670671cd97404156226e5079()).atst().hib.Y - ((spr3081)cell.__n670671cd97404156226e5079()).atst().hic.Y > 5)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps the alignment to a fixed code string that both drawing methods use as the separator
	/// between text parts. Any alignment not listed gives an empty string. General and Center share
	/// a code.
	/// </summary>
	internal static string FormatAlignmentText(spr390 alignment)
	{
		string text = "";
		switch (alignment)
		{
		case spr390.Justify:
			text += "1";
			break;
		case spr390.Left:
			text += "7";
			break;
		case spr390.General:
		case spr390.Center:
			text += "16";
			break;
		case spr390.Right:
			text += "9";
			break;
		case spr390.Fill:
			text += "17";
			break;
		}
		return text;
	}

	/// <summary>
	/// Maps the format's alignment to a fixed code string. For General, the choice between two
	/// codes depends on four of the format's flags. Left and any unlisted alignment give an empty
	/// string.
	/// </summary>
	internal static string FormatCellText(spr3081 format)
	{
		string text = "";
		switch (format.__n6b51d431df5d7f141cbececc())
		{
		case spr390.General:
			if (format.__n535fa30d7e25dd8a49f15367() && format.__n4e07408562bedb8b60ce05c1() && !format.__nef2d127de37b942baad06145() && !format.__n4b227777d4dd1fc61c6f884f())
			{
				text += "4";
			}
			else
			{
				text += "11";
			}
			break;
		case spr390.Left:
			break;
		case spr390.Center:
			text += "7";
			break;
		case spr390.Right:
			text += "9";
			break;
		case spr390.Fill:
			text += "17";
			break;
		case spr390.Justify:
			text += "16";
			break;
		}
		return text;
	}

	/// <summary>
	/// Formats a value for display. A null value gives an empty string, and a null format gives the
	/// value's ToString. Int32 and Double values are first turned into dates by FromSerialDate when
	/// IsDateFormat accepts the format. Every other case passes the value unchanged to
	/// spr1310.adwn, and the flag parameter is not read.
	/// </summary>
	internal static string FormatValue(FormatSettings settings, object value, string format, bool flag)
	{
		if (value == null)
		{
			return "";
		}
		if (format == null)
		{
			return value.ToString();
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (IsDateFormat(format))
		{
			if (typeCode == TypeCode.Int32)
			{
				int num2 = (int)value;
				return spr1310.adwn(settings, FromSerialDate(num2), format);
			}
			if (typeCode == TypeCode.Double)
			{
				double num = (double)value;
				return spr1310.adwn(settings, FromSerialDate(num), format);
			}
		}
		return spr1310.adwn(settings, value, format);
	}

	/// <summary>
	/// Returns red only for a negative Int32 or Double whose format contains "red", ignoring case,
	/// at a position after the first character. Every other case returns defaultColor. The value is
	/// not null-checked once the format is non-empty.
	/// </summary>
	internal static Color ResolveColor(object value, string format, Color defaultColor)
	{
		if (format == null || format == "")
		{
			return defaultColor;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
		{
			return defaultColor;
		}
		if (format.ToLower().IndexOf("red") <= 0)
		{
			return defaultColor;
		}
		if (Convert.ToDouble(value) < 0.0)
		{
			return Color.Red;
		}
		return defaultColor;
	}

	/// <summary>
	/// Same test as ResolveColor, but looking for "@" and returning a bool. It is true only for a
	/// negative Int32 or Double with "@" after the first character of the format.
	/// </summary>
	internal static bool HasNumericValue(object value, string format)
	{
		if (format == null || format == "")
		{
			return false;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
		{
			return false;
		}
		if (format.ToLower().IndexOf("@") <= 0)
		{
			return false;
		}
		return Convert.ToDouble(value) < 0.0;
	}

	/// <summary>
	/// Returns true as soon as the format contains any listed token, either as written or after
	/// converting the format to upper case. Lower-case tokens such as "h" and "y" can only match
	/// the format as written, since the upper-cased format contains no lower-case letters.
	/// </summary>
	private static bool IsDateFormat(string format)
	{
		string[] array = new string[]
		{
			"E+",
			"h",
			"s",
			"y",
			"d",
			"A",
			"P",
			"M",
			"\\",
			"/",
			",",
			"0",
			"-",
			"S",
			"[",
			"]",
			"$",
			"#",
			"?",
			")",
			"(",
			"#0",
			"&",
			"\"",
			"%%",
			"000",
			"~",
			"0%",
			";",
			"x",
			"AM/PM",
			"Y"
		};
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			if (format.IndexOf(text) != -1 || format.ToUpper().IndexOf(text) != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns a day count into a date counted from 30 December 1899 at 00:00:01. Negative input
	/// returns that start date, and input above the limit returns the last second of year 9999.
	/// Counts below 60 get one extra day. For example, 1 becomes 1 January 1900, while 61 becomes 1
	/// March 1900.
	/// </summary>
	private static DateTime FromSerialDate(double serial)
	{
		DateTime dateTime = new DateTime(1899, 12, 30, 0, 0, 1);
		if (serial < 0.0)
		{
			return dateTime;
		}
		if (serial > 2958465.9999999851)
		{
			return new DateTime(9999, 12, 31, 23, 59, 59);
		}
		if (serial < 60.0)
		{
			serial += 1.0;
		}
		DateTime result = dateTime + TimeSpan.FromDays(serial);
		return result;
	}

	/// <summary>
	/// True only for Kind60 and Kind12. This is the test that makes the drawing methods read the
	/// cell's own value.
	/// </summary>
	internal static bool IsVerticalAlignment(ComparisonOperator kind)
	{
		if (kind == ComparisonOperator.Kind60 || kind == ComparisonOperator.Kind12)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Groups kinds into three label positions, Number, DateTime and Text. Any kind not listed
	/// falls back to Text.
	/// </summary>
	internal static LabelPosition GetAlignmentKind(ComparisonOperator kind)
	{
		switch (kind)
		{
		case ComparisonOperator.Kind6:
		case ComparisonOperator.Kind9:
		case ComparisonOperator.Kind14:
		case ComparisonOperator.Kind17:
		case ComparisonOperator.Kind18:
		case ComparisonOperator.Kind21:
		case ComparisonOperator.Kind24:
		case ComparisonOperator.Kind27:
		case ComparisonOperator.Kind28:
		case ComparisonOperator.Kind31:
		case ComparisonOperator.Kind34:
		case ComparisonOperator.Kind50:
		case ComparisonOperator.Kind53:
		case ComparisonOperator.Kind56:
			return LabelPosition.Number;
		case ComparisonOperator.Kind12:
		case ComparisonOperator.Kind13:
		case ComparisonOperator.Kind37:
		case ComparisonOperator.Kind38:
		case ComparisonOperator.Kind39:
		case ComparisonOperator.Kind40:
		case ComparisonOperator.Kind41:
		case ComparisonOperator.Kind42:
		case ComparisonOperator.Kind43:
		case ComparisonOperator.Kind60:
		case ComparisonOperator.Kind61:
		case ComparisonOperator.Kind62:
		case ComparisonOperator.Kind63:
		case ComparisonOperator.Kind64:
			return LabelPosition.DateTime;
		case ComparisonOperator.Kind44:
		case ComparisonOperator.Kind45:
		case ComparisonOperator.Kind46:
		case ComparisonOperator.Kind47:
		case ComparisonOperator.Kind48:
		case ComparisonOperator.Kind49:
			return LabelPosition.Number;
		default:
			return LabelPosition.Text;
		}
	}

	/// <summary>
	/// Draws text in bounds at an angle, using the two alignments for the text and line alignment.
	/// The current hint is saved and restored only when this method forced anti-aliasing.
	/// </summary>
	public static void DrawRotatedText(ShapeContext graphics, spr3081 format, Rectangle bounds, string text, int angle, Font font, Color color, spr80 horizontalAlignment, spr80 verticalAlignment)
	{
		bool flag = false;
		TextRenderingHint textRenderingHint = graphics.__n9400f1b21cb527d7fa3d3eab();
		if (format.atst().hip().akbn().hir().ajze() && format.atst().hir().ajze())
		{
			flag = true;
			graphics.__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = spr6062.afsy(horizontalAlignment);
		stringFormat.LineAlignment = spr6062.afsy(verticalAlignment);
		int num = Math.Abs(angle);
		// With no rotation the text is drawn straight into bounds and can wrap.
		if (num == 0)
		{
			graphics.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
		}
		else if (num == 90)
		{
			// For plus or minus 90 degrees, the origin moves to the box centre and is rotated by
			// the negated angle. The box is then redrawn around the origin with width and height
			// swapped, so the text fills the turned box.
			graphics.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			graphics.__n5feceb66ffc86f38d952786c((float)(-angle));
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			graphics.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			graphics.__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			// For other angles, the text is measured on one line against the box diagonal. For
			// example, a 30 by 40 box gives a width of 50. The text is then drawn in a rectangle
			// of that measured size centred on the rotated origin.
			double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = graphics.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
			graphics.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			graphics.__n5feceb66ffc86f38d952786c((float)(-angle));
			RectangleF descriptionRect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
			graphics.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), descriptionRect, stringFormat);
			graphics.__n4e07408562bedb8b60ce05c1();
		}
		if (flag)
		{
			graphics.__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
	}
}
