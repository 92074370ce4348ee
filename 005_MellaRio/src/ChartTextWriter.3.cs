internal partial class ChartTextWriter
{
	/// <summary>
	/// Shared row data read by WriteRowElement and WriteRowValues; it must be set before either is
	/// called, and every row they are given needs at least three non-null entries, since columns 0
	/// to 2 are read and Equals is called on each.
	/// </summary>
	internal static string[][] ValueTable;

	/// <summary>
	/// Writes one element for the row, mapping columns 0, 1 and 2 to the Username, RoleDescription
	/// and DatabaseUser attributes and skipping any column that equals the empty string; for
	/// example, row {"ann", "", "dbo"} gets only Username and DatabaseUser, and a rowNum outside
	/// the table throws IndexOutOfRangeException.
	/// </summary>
	internal static void WriteRowElement(System.Xml.XmlWriter xmlWrite, int rowNum)
	{
		xmlWrite.WriteStartElement("", "");
		if (!ValueTable[rowNum][0].Equals(""))
		{
			xmlWrite.WriteAttributeString("Username", ValueTable[rowNum][0].ToString());
		}
		if (!ValueTable[rowNum][1].Equals(""))
		{
			xmlWrite.WriteAttributeString("RoleDescription", ValueTable[rowNum][1].ToString());
		}
		if (!ValueTable[rowNum][2].Equals(""))
		{
			xmlWrite.WriteAttributeString("DatabaseUser", ValueTable[rowNum][2].ToString());
		}
		xmlWrite.WriteEndElement();
	}

	/// <summary>
	/// Follows the same steps as WriteRowElement, adding each of columns 0 to 2 as an attribute
	/// inside one element only when it is not the empty string.
	/// </summary>
	internal static void WriteRowValues(System.Xml.XmlWriter xmlWrite, int rowNum)
	{
		xmlWrite.WriteStartElement("", "");
		if (!ValueTable[rowNum][0].Equals(""))
		{
			xmlWrite.WriteAttributeString("", ValueTable[rowNum][0].ToString());
		}
		if (!ValueTable[rowNum][1].Equals(""))
		{
			xmlWrite.WriteAttributeString("", ValueTable[rowNum][1].ToString());
		}
		if (!ValueTable[rowNum][2].Equals(""))
		{
			xmlWrite.WriteAttributeString("", ValueTable[rowNum][2].ToString());
		}
		xmlWrite.WriteEndElement();
	}

	/// <summary>
	/// Picks the writer for the fill by its FillType: colour and pattern fills need only the
	/// workbook from GetWorkbook, while picture and texture fills take the serializer and relations
	/// as well. A null fill writes nothing, and a FillType not listed here also writes nothing.
	/// </summary>
	internal static void WriteShapeFill(System.Xml.XmlWriter xmlWrite, FillFormat drawObj, WorkbookSerializer book, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection drawRelations)
	{
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		if (drawObj == null)
		{
			return;
		}
		switch (drawObj.FillType)
		{
		case MellaRio.ShapeFillType.SolidColor:
			// Transparency becomes opacity here, so a fill with Transparency 0.25 passes 0.75.
			WriteColorWithAlpha(xmlWrite, drawObj.GetForeColorObject(), false, book.GetWorkbook(), 1f - drawObj.Transparency);
			break;
		case MellaRio.ShapeFillType.Gradient:
			WriteGradientFill(xmlWrite, drawObj, book.GetWorkbook());
			break;
		case MellaRio.ShapeFillType.Picture:
			WritePictureFill(xmlWrite, drawObj.Picture, book, drawRelations, drawObj);
			break;
		case MellaRio.ShapeFillType.Texture:
			WriteTextureFill(xmlWrite, drawObj, book, drawRelations);
			break;
		case MellaRio.ShapeFillType.Pattern:
			WriteGradientPattern(xmlWrite, drawObj.GetForeColorObject(), false, drawObj.GetBackColorObject(), false, drawObj.Pattern, book.GetWorkbook());
			break;
		case MellaRio.ShapeFillType.NoFill:
			// NoFill still writes an empty element, unlike a null fill, which writes nothing at
			// all.
			xmlWrite.WriteElementString("", "", string.Empty);
			break;
		}
	}

	/// <summary>
	/// Checks the writer before textArea, so a null writer is reported first. Inside the element,
	/// the order is: text (only when HasText), layout, text properties, fill and border, then the
	/// body only for the Default paragraph type.
	/// </summary>
	public static void WriteChartTextArea(System.Xml.XmlWriter xmlWrite, MellaRio.Core.IChartTextArea textArea, MellaRio.Core.Spreadsheet.XlsWorkbook book, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, double transparent)
	{
		MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea xlsChartTextArea = null;
		WorkbookSerializer dataHolderN = null;
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		if (textArea != null)
		{
			// textArea must be an XlsChartTextArea, because ParagraphType is later read from this
			// cast result with no null check; book must also be non-null for DataHolder.
			xlsChartTextArea = (textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea);
			dataHolderN = book.DataHolder;
			xmlWrite.WriteStartElement("", "");
			if (textArea.HasText)
			{
				WriteChartText(xmlWrite, textArea, book, transparent);
			}
			WriteLayoutStream(xmlWrite, textArea);
			WriteTextAreaProperties(xmlWrite, textArea);
			WriteChartFillBorderData(xmlWrite, textArea.FrameFormat, dataHolderN, relations, false, false);
			if (xlsChartTextArea.ParagraphType == MellaRio.ChartParagraphType.Default)
			{
				WriteTextAreaBody(xmlWrite, textArea, book, transparent);
			}
			xmlWrite.WriteEndElement();
			return;
		}
		throw new System.ArgumentNullException("textArea");
	}

	/// <summary>
	/// Passes the empty string as WriteNamedElement's namespace argument.
	/// </summary>
	public static void WriteStringElement(System.Xml.XmlWriter xmlWrite, string tag, string value)
	{
		WriteNamedElement(xmlWrite, tag, "", value);
	}

	/// <summary>
	/// attributeName goes to XmlWriter.WriteStartElement as its namespace argument. The writer, tag
	/// and value are all checked before anything is written, so a null value leaves the output
	/// untouched.
	/// </summary>
	public static void WriteNamedElement(System.Xml.XmlWriter xmlWrite, string tag, string attributeName, string value)
	{
		if (xmlWrite != null)
		{
			if (tag == null)
			{
				throw new System.ArgumentNullException("");
			}
			if (value != null)
			{
				xmlWrite.WriteStartElement(tag, attributeName);
				xmlWrite.WriteAttributeString("", value);
				xmlWrite.WriteEndElement();
				return;
			}
			throw new System.ArgumentNullException("value");
		}
		throw new System.ArgumentNullException("xmlWrite");
	}

	public static void WriteBooleanElement(System.Xml.XmlWriter xmlWrite, string tag, bool value)
	{
		string value2 = null;
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		if (tag == null)
		{
			throw new System.ArgumentNullException("");
		}
		xmlWrite.WriteStartElement(tag, "");
		// true is written as "1"; false is written as the literal in the other branch.
		value2 = value ? "1" : "";
		xmlWrite.WriteAttributeString("", value2);
		xmlWrite.WriteEndElement();
	}

	/// <summary>
	/// Any border that is not an XlsChartBorder reaches the five-argument overload as null, because
	/// of the as cast.
	/// </summary>
	public static void WriteChartBorder(System.Xml.XmlWriter xmlWrite, MellaRio.Core.IChartBorder border, MellaRio.Core.IWorkbook book)
	{
		MellaRio.Core.Spreadsheet.Charts.XlsChartBorder xmlBorder = border as MellaRio.Core.Spreadsheet.Charts.XlsChartBorder;
		WriteChartBorder(xmlWrite, xmlBorder, false, book, false);
	}

	/// <summary>
	/// A non-empty gradient selects a two-colour output, with the given colour as the start, a new
	/// OColor built from DefaultColors.GradientEndColor as the end, and one touched flag for both.
	/// Otherwise a single colour is written. alpha is then always written as a named element, so a
	/// null alpha throws only after the colour output.
	/// </summary>
	public static void WriteNamedColor(System.Xml.XmlWriter xmlWrite, System.Drawing.Color color, bool touched, string alpha, string gradient, MellaRio.Core.IWorkbook book, double transparent)
	{
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		if (gradient != null && gradient.Length != 0)
		{
			MellaRio.OColor deepCopy = new MellaRio.OColor(DefaultColors.GradientEndColor);
			// The gradient string is passed into WriteColorPair's alpha parameter, which rejects
			// an empty value; the check on the enclosing if keeps empty values out.
			WriteColorPair(xmlWrite, (MellaRio.OColor)color, touched, deepCopy, touched, gradient, book, transparent);
		}
		else
		{
			WriteColorWithAlpha(xmlWrite, (MellaRio.OColor)color, touched, book, transparent);
		}
		WriteNamedElement(xmlWrite, "", "", alpha);
	}

	/// <summary>
	/// A null or empty alpha throws ArgumentOutOfRangeException before any output is written. Each
	/// colour gets its own child element only when its touched flag is false, and both use the same
	/// transparent value.
	/// </summary>
	public static void WriteColorPair(System.Xml.XmlWriter xmlWrite, MellaRio.OColor color, bool touched, MellaRio.OColor endColor, bool endTouched, string alpha, MellaRio.Core.IWorkbook book, double transparent)
	{
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		if (alpha == null || alpha.Length == 0)
		{
			throw new System.ArgumentOutOfRangeException("");
		}
		xmlWrite.WriteStartElement("", "");
		xmlWrite.WriteAttributeString("", alpha);
		if (!touched)
		{
			xmlWrite.WriteStartElement("", "");
			WriteColorOpacity(xmlWrite, color.GetRgbColor(book), transparent);
			xmlWrite.WriteEndElement();
		}
		if (!endTouched)
		{
			xmlWrite.WriteStartElement("", "");
			WriteColorOpacity(xmlWrite, endColor.GetRgbColor(book), transparent);
			xmlWrite.WriteEndElement();
		}
		xmlWrite.WriteEndElement();
	}

	public static void WriteGradientPattern(System.Xml.XmlWriter xmlWrite, MellaRio.OColor color, bool touched, MellaRio.OColor endColor, bool endTouched, MellaRio.GradientPatternType pattern, MellaRio.Core.IWorkbook book)
	{
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		xmlWrite.WriteStartElement("", "");
		// The pattern is converted by numeric cast, so the name written depends on the two enums
		// sharing values; a value with no matching member gives ToString its number instead.
		MellaRio.XLSXGradientPattern xLSXGradientPattern = (MellaRio.XLSXGradientPattern)pattern;
		xmlWrite.WriteAttributeString("", xLSXGradientPattern.ToString());
		if (!touched)
		{
			xmlWrite.WriteStartElement("", "");
			// Pattern colours go through WriteColor, so no fill transparency is applied to them.
			WriteColor(xmlWrite, color.GetRgbColor(book));
			xmlWrite.WriteEndElement();
		}
		if (!endTouched)
		{
			xmlWrite.WriteStartElement("", "");
			WriteColor(xmlWrite, endColor.GetRgbColor(book));
			xmlWrite.WriteEndElement();
		}
		xmlWrite.WriteEndElement();
	}

	public static void WriteColorWithAlpha(System.Xml.XmlWriter xmlWrite, MellaRio.OColor color, bool touched, MellaRio.Core.IWorkbook book, double transparent)
	{
		WriteColorValue(xmlWrite, color, touched, book, transparent, false);
	}

	public static void WriteColorValue(System.Xml.XmlWriter xmlWrite, MellaRio.OColor color, bool touched, MellaRio.Core.IWorkbook book, double transparent, bool colorNone)
	{
		if (xmlWrite == null)
		{
			throw new System.ArgumentNullException("xmlWrite");
		}
		// Nothing is written for the empty colour or for an indexed colour whose value is 65; a
		// touched colour also writes nothing.
		if (color == (MellaRio.OColor)DefaultColors.EmptyColor)
		{
			return;
		}
		if (color.ColorType == MellaRio.ColorType.Indexed && color.Value == 65)
		{
			return;
		}
		if (!touched)
		{
			xmlWrite.WriteStartElement("", "");
			WriteColorOpacity(xmlWrite, color.GetRgbColor(book), transparent);
			xmlWrite.WriteEndElement();
		}
	}

	public static void WriteColor(System.Xml.XmlWriter xmlWrite, System.Drawing.Color color)
	{
		// Passes -1.0 where the other callers pass a transparency value.
		WriteColorOpacity(xmlWrite, color, -1.0);
	}

	public static void WritePaletteColor(System.Xml.XmlWriter xmlWrite, MellaRio.ExcelColors color, MellaRio.Core.IWorkbook book)
	{
		// The colour is looked up in book's palette, so book must be non-null.
		WriteColorOpacity(xmlWrite, book.GetPaletteColor(color), -1.0);
	}
}
