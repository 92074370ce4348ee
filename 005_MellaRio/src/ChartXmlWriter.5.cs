/*
 * Serializes chart formatting to XML through a caller-supplied XmlWriter: table rows from the
 * static Entries array, shape fills, chart text areas, and solid or patterned colors.
 * WriteShapeFill picks a writer by fill type. Color output funnels through WriteColorFill,
 * WriteColorChoice and WriteGradientPattern, which all reach WriteTintedColor or WriteColorValue.
 * Each method opens and closes its own elements, so callers must already have the enclosing
 * element open.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter
{
	#region XmlWriter Extended Methods

	/// <summary>
	/// Shared, mutable table read by WriteTableRow and WriteRowAttributes; each row must hold at
	/// least three strings, or those methods throw IndexOutOfRangeException, and a null cell throws
	/// when Equals is called on it.
	/// </summary>
	internal static string[][] Entries;

	/// <summary>
	/// Writes one empty element for row index and adds an attribute for each of the first three
	/// cells whose value differs from the compared constant, so cells equal to it produce no
	/// attribute.
	/// </summary>
	internal static void WriteTableRow(XmlWriter writer, int index)
	{
		writer.WriteStartElement(
			spr19093.spr04642.spr16815.Record,
			spr19093.spr04642.spr16815.Record);
		if (!Entries[index][0].Equals(spr19093.spr04642.spr16815.Record))
			writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, Entries[index][0].ToString());
		if (!Entries[index][1].Equals(spr19093.spr04642.spr16815.Record))
			writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, Entries[index][1].ToString());
		if (!Entries[index][2].Equals(spr19093.spr04642.spr16815.Record))
			writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, Entries[index][2].ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Produces the same output as WriteTableRow for the same index; both read Entries directly, so
	/// Entries must be filled before either is called.
	/// </summary>
	internal static void WriteRowAttributes(XmlWriter writer, int index)
	{
		writer.WriteStartElement(
			spr19093.spr04642.spr16815.Record,
			spr19093.spr04642.spr16815.Record);
		if (!Entries[index][0].Equals(spr19093.spr04642.spr16815.Record))
			writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, Entries[index][0].ToString());
		if (!Entries[index][1].Equals(spr19093.spr04642.spr16815.Record))
			writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, Entries[index][1].ToString());
		if (!Entries[index][2].Equals(spr19093.spr04642.spr16815.Record))
			writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, Entries[index][2].ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Dispatches on fill.FillType, and each case writes its output and returns; a null fill or an
	/// unlisted type writes nothing. Texture, Picture and Gradient cast fill to IShapeFill, which
	/// throws InvalidCastException if the object does not implement it.
	/// </summary>
	internal static void WriteShapeFill(XmlWriter writer, IGradientFill fill, ChartContext context, RelationsCollection relations)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		if (null == fill)
			return;

		switch (fill.FillType)
		{
			case ShapeFillType.SolidColor:
				// Alpha is the opaque share: a Transparency of 0.25 gives 1 - 0.25 = 0.75.
				WriteColorWithAlpha(
					writer,
					fill.ForeColorObject,
					false,
					context.GetWorkbook(),
					(double)(1 - fill.Transparency));
				return;

			case ShapeFillType.Pattern:
				WriteGradientPattern(
					writer,
					fill.ForeColorObject,
					false,
					fill.BackColorObject,
					false,
					fill.Pattern,
					context.GetWorkbook());
				return;

			case ShapeFillType.Texture:
				WriteFillPicture(writer, (IShapeFill)fill, context, relations);
				return;

			case ShapeFillType.Picture:
				WriteBlipFill(writer, fill.Picture, context, relations, (IShapeFill)fill);
				return;

			case ShapeFillType.Gradient:
				WriteGradientFill(writer, (IShapeFill)fill, context.GetWorkbook());
				return;

			case ShapeFillType.NoFill:
				// The only case that does not read context, so a null context is tolerated only
				// here.
				writer.WriteElementString(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record, string.Empty);
				return;
		}
	}

	#endregion

	#region Charts

	/// <summary>
	/// Requires a non-null workbook, because DataHolder is read before anything is written;
	/// textArea must also be an XlsChartTextArea, since the result of the as-cast is dereferenced.
	/// </summary>
	public static void WriteChartTextArea(XmlWriter writer, IChartTextArea textArea,
		XlsWorkbook workbook, RelationsCollection relations, double scale)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		if (null == textArea)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		var chartTextArea = textArea as XlsChartTextArea;

		var dataHolder = workbook.DataHolder;

		// The child elements appear in call order: optional text, layout, overlay, fill data, then
		// the optional text area element, all inside this one wrapper.
		writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);

		if (chartTextArea.HasText)
		{
			// Calls the four-argument overload, not this method, so there is no recursion.
			WriteChartTextArea(writer, textArea, workbook, scale);
		}

		WriteLayoutStream(writer, textArea);

		WriteOverlayStream(writer, textArea);

		WriteChartFillData(writer, textArea.FrameFormat, dataHolder, relations, false, false);

		if (chartTextArea.ParagraphType == ChartParagraphType.Default)
		{
			WriteTextAreaElement(writer, textArea, workbook, scale);
		}

		writer.WriteEndElement();
	}
	#endregion

	#region Helper methods
	/// <summary>
	/// Same as WriteAttributeElement, with the namespace fixed to the shared constant.
	/// </summary>
	public static void WriteElement(XmlWriter writer, string elementName, string value)
	{
		WriteAttributeElement(writer, elementName, spr19093.spr04642.spr16815.Record, value);
	}

	/// <summary>
	/// An empty value is accepted and written as an empty attribute; only a null value throws, and
	/// it does so before any element is started.
	/// </summary>
	public static void WriteAttributeElement(XmlWriter writer, string elementName, string namespaceUri, string value)
	{
		if (null == writer) throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);
		if (null == elementName) throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);
		if (null == value) throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		writer.WriteStartElement(elementName, namespaceUri);
		writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, value);
		writer.WriteEndElement();
	}

	public static void WriteOptionalElement(XmlWriter writer, string elementName, bool flag)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		if (null == elementName)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		// The flag only chooses which of two constants becomes the attribute value; the element
		// itself is always written.
		var value = flag ? spr19093.spr04642.spr16815.Record : spr19093.spr04642.spr16815.Record;

		writer.WriteStartElement(elementName, spr19093.spr04642.spr16815.Record);

		writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, value);

		writer.WriteEndElement();
	}

	public static void WriteChartBorder(XmlWriter writer, IChartBorder border, IWorkbook workbook)
	{
		// A border that is not an XlsChartBorder is passed on as null.
		WriteChartBorder(writer, border as XlsChartBorder, false, workbook, false);
	}

	public static void WriteColorElement(XmlWriter writer, Color color,
		bool isAutomatic, string value, string pattern, IWorkbook workbook, double alpha)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		// A null or empty pattern gives a plain color fill; any other pattern gives a pattern
		// choice with a default back color.
		if (pattern == null || pattern.Length == 0)
		{
			WriteColorWithAlpha(writer, (OColor)color, isAutomatic, workbook, alpha);
		}
		else
		{
			OColor oclrBackColor = new OColor(ColorConstants.DefaultColor);

			// isAutomatic is passed as both skip flags, so an automatic color omits the fore and
			// back color children.
			WriteColorChoice(writer, (OColor)color, isAutomatic, oclrBackColor, isAutomatic, pattern, workbook, alpha);
		}

		// Written after the color output, so a null value throws only once the color elements have
		// already gone to the writer.
		WriteAttributeElement(writer, spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record, value);
	}

	public static void WriteColorChoice(XmlWriter writer, OColor foreColor,
		bool skipForeColor, OColor backColor,
		bool skipBackColor, string pattern, IWorkbook workbook, double alpha)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		// Null and empty patterns both raise ArgumentOutOfRangeException rather than
		// ArgumentNullException.
		if (pattern == null)
			throw new ArgumentOutOfRangeException(spr19093.spr04642.spr16815.Record);

		if (pattern.Length == 0)
			throw new ArgumentOutOfRangeException(spr19093.spr04642.spr16815.Record);

		writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);
		writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, pattern);

		if (!skipForeColor)
		{
			writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);
			WriteTintedColor(writer, foreColor.ToColor(workbook), alpha);
			writer.WriteEndElement();
		}

		if (!skipBackColor)
		{
			writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);
			WriteTintedColor(writer, backColor.ToColor(workbook), alpha);
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	public static void WriteGradientPattern(XmlWriter writer, OColor foreColor,
		bool skipForeColor, OColor backColor,
		bool skipBackColor, GradientPatternType patternType, IWorkbook workbook)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);

		// The cast keeps the numeric value, so ToString writes the XLSXGradientPattern member
		// name; a value with no matching member is written as its number.
		XLSXGradientPattern xlsxPattern = (XLSXGradientPattern)patternType;

		writer.WriteAttributeString(spr19093.spr04642.spr16815.Record, xlsxPattern.ToString());

		if (!skipForeColor)
		{
			writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);
			WriteColorValue(writer, foreColor.ToColor(workbook));
			writer.WriteEndElement();
		}

		if (!skipBackColor)
		{
			writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);
			WriteColorValue(writer, backColor.ToColor(workbook));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	public static void WriteColorWithAlpha(XmlWriter writer, OColor color,
		bool skipColor, IWorkbook workbook, double alpha)
	{
		WriteColorFill(writer, color, skipColor, workbook, alpha, false);
	}

	/// <summary>
	/// Three early returns write nothing at all, not even the wrapper: the automatic color, an
	/// indexed color with value 65, and skipColor set. The checkAutomatic parameter is not read.
	/// </summary>
	public static void WriteColorFill(XmlWriter writer, OColor color, bool skipColor,
		IWorkbook workbook, double alpha, bool checkAutomatic)
	{
		if (null == writer)
			throw new ArgumentNullException(spr19093.spr04642.spr16815.Record);

		if (color == (OColor)ColorConstants.AutomaticColor)
			return;

		if (color.ColorType == ColorType.Indexed && color.Value == 65)
			return;

		if (skipColor)
			return;

		writer.WriteStartElement(spr19093.spr04642.spr16815.Record, spr19093.spr04642.spr16815.Record);
		WriteTintedColor(writer, color.ToColor(workbook), alpha);
		writer.WriteEndElement();
	}

	public static void WriteColorValue(XmlWriter writer, Color color)
	{
		// Passes -1 as alpha, the only path here that writes a color without a computed alpha.
		WriteTintedColor(writer, color, -1);
	}
	#endregion
}
