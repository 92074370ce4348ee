/*
 * Serializes chart text and shape fill details to XML through an XmlWriter, as part of a partial
 * ChartTextWriter class. WriteChartTextArea is the entry point for a text area: formula-backed
 * text goes to WriteChartText, and plain text goes through WriteTextElement. WriteTextElement
 * writes a rotation element, an empty properties element and then the paragraphs. WriteParagraphs
 * prefers rich text runs and otherwise writes one run per line of the plain text. The fill helpers
 * resolve a picture, stretch rectangle or gradient stop list and hand the real output to other
 * writers.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartTextWriter
{
	/// <summary>
	/// Writes two nested elements and adds an attribute to the inner one only for each side whose
	/// value is nonzero, so an all-zero stretch produces both elements with no attributes.
	/// </summary>
	private static void WriteStretchFillRect(XmlWriter writer, PicStretch stretch)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		if (stretch.Left != 0d)
		{
			int left = (int)stretch.Left * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), left.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Top != 0d)
		{
			int top = (int)stretch.Top * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), top.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Right != 0d)
		{
			int right = (int)stretch.Right * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), right.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Bottom != 0d)
		{
			int bottom = (int)stretch.Bottom * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), bottom.ToString(CultureInfo.InvariantCulture));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Resolves the image for a picture fill and passes it, with the fill, to the overload that
	/// takes an Image; each argument must be non-null.
	/// </summary>
	private static void WriteBlipFill(XmlWriter writer, IShapeFill fill, WorkbookSerializer serializer, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (fill == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (serializer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		Image image;
		GradientTextureType texture = fill.Texture;
		// A user-defined texture supplies its own picture; any other texture value loads a
		// built-in resource.
		if (texture == GradientTextureType.UserDefined)
		{
			image = fill.Picture;
		}
		else
		{
			// The resource key is a prefix plus the texture's numeric enum value, so texture value
			// 3 is looked up as the prefix followed by "3".
			string resourcePrefix = RecordTableEnumerator.b("", 1);
			int textureIndex = (int)texture;
			byte[] resourceData = XlsShapeFill.GetResData(resourcePrefix + textureIndex.ToString());
			// Only the bytes after the first 25 of the resource are copied as image data, so the
			// resource must be at least 25 bytes long or the array size is negative.
			byte[] imageData = new byte[resourceData.Length - 25];
			Array.Copy(resourceData, 25, imageData, 0, imageData.Length);
			MemoryStream stream = new MemoryStream();
			XlsShapeFill.ejt(stream, resourceData);
			stream.Write(imageData, 0, imageData.Length);
			image = UnitConverter.upy(stream);
		}
		WriteBlipFill(writer, image, serializer, relations, fill);
	}

	/// <summary>
	/// Chooses between the fill's current gradient stops and its preserved stops, then lets
	/// GradientFillWriter write the chosen list; the fill must be an XlsShapeFill.
	/// </summary>
	private static void WriteGradientFill(XmlWriter writer, IShapeFill fill, IWorkbook workbook)
	{
		XlsShapeFill shapeFill = (XlsShapeFill)fill;
		GradientStops stops = shapeFill.GradientStops;
		GradientStops preservedStops = shapeFill.PreservedGradient;
		// With neither list present nothing is written at all.
		if (stops == null && preservedStops == null)
		{
			return;
		}
		GradientFillWriter gradientWriter = new GradientFillWriter();
		bool hasPositionOutOfRange = false;
		if (preservedStops != null)
		{
			// Flags the preserved list if any stop position is above 10000, for example positions
			// 0 and 12000 set the flag.
			for (int i = 0; i < preservedStops.Count; i++)
			{
				if (preservedStops[i].Position > 10000)
				{
					hasPositionOutOfRange = true;
				}
			}
		}
		// Preserved stops replace the current ones when there are no current stops and the fill
		// reports gradients as unsupported, or when a preserved position was out of range; with no
		// current stops, gradient support and no out-of-range position, a null list is passed on.
		if (stops == null && !(fill as ShapeFill).IsGradientSupported)
		{
			stops = preservedStops;
		}
		else if (preservedStops != null && hasPositionOutOfRange)
		{
			stops = preservedStops;
		}
		gradientWriter.erg(writer, stops, workbook);
	}

	private void WriteUnsupportedElement(XmlWriter writer, IChartTextArea textArea)
	{
		throw new Exception(RecordTableEnumerator.b("", 11));
	}

	/// <summary>
	/// A null text area writes nothing, while a null writer or workbook throws; the text area must
	/// also implement IFont, because it is cast to IFont as the font source.
	/// </summary>
	private static void WriteTextBody(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (workbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (textArea == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		// Rotation is written as the first child of the outer element, ahead of the empty element
		// and the nested font elements.
		WriteTextRotation(writer, textArea);
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		WriteFont(writer, (IFont)textArea, RecordTableEnumerator.b("", 9), workbook, scale);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Both arguments must be non-null; the text is wrapped in one outer element whichever branch
	/// runs.
	/// </summary>
	internal static void WriteChartTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		bool isFormula = false;
		// A text area counts as formula-backed when it is an XlsChartTextArea with IsFormula set
		// or an XlsChartDataLabels with HasFormula set; any other type takes the plain-text path.
		if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).IsFormula)
		{
			isFormula = true;
		}
		else if (textArea is XlsChartDataLabels && (textArea as XlsChartDataLabels).HasFormula)
		{
			isFormula = true;
		}
		if (isFormula)
		{
			WriteChartText(writer, textArea);
		}
		else
		{
			WriteTextElement(writer, textArea, workbook, RecordTableEnumerator.b("", 18), scale);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The caller supplies the element name, so the same layout can be emitted under different
	/// tags; the three children are written in this fixed order.
	/// </summary>
	public static void WriteTextElement(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, string elementName, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		writer.WriteStartElement(elementName, RecordTableEnumerator.b("", 2));
		WriteTextRotation(writer, textArea);
		WriteEmptyTextProperties(writer, textArea);
		WriteParagraphs(writer, textArea, workbook, scale);
		writer.WriteEndElement();
	}

	public static void WriteTextRotation(XmlWriter writer, IChartTextArea textArea)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		ChartLayoutSource layoutSource = textArea as ChartLayoutSource;
		if (layoutSource.HasTextRotation)
		{
			// The stored angle is multiplied by 60000, so an angle of 45 is written as 2700000;
			// without HasTextRotation the element is written with no attribute.
			int rotation = layoutSource.TextRotationAngle * 60000;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), rotation.ToString());
		}
		writer.WriteEndElement();
	}

	private static void WriteEmptyTextProperties(XmlWriter writer, IChartTextArea textArea)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		writer.WriteEndElement();
	}

	private static void WriteParagraphs(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
		// Rich text runs take precedence whenever the run array exists and is non-empty, and the
		// early return also skips the plain-text and no-parse handling below.
		if (chartTextArea != null && chartTextArea.ChartAlRuns != null && chartTextArea.ChartAlRuns.arnz() != null && chartTextArea.ChartAlRuns.arnz().Length > 0)
		{
			WriteRichTextRuns(writer, textArea, workbook, scale);
			return;
		}
		if (!string.IsNullOrEmpty(textArea.Text))
		{
			// Each line between '\n' characters becomes its own run, so "a\nb" gives two runs and
			// a trailing newline in "a\n" adds an empty second run.
			string[] lines = textArea.Text.Split(new char[]
			{
				'\n'
			});
			int index = 0;
			int count = lines.Length;
			while (index < count)
			{
				WriteRichTextRun(writer, textArea, lines[index], workbook, scale);
				index++;
			}
		}
		// The stored no-parse item is written after the plain-text runs, and only when the text
		// area is a ChartLayoutSource whose NoParseItem map holds the looked-up key.
		if (textArea is ChartLayoutSource && (textArea as ChartLayoutSource).NoParseItem.ContainsKey(RecordTableEnumerator.b("", 13)))
		{
			WriteNoParseItem(writer, textArea);
		}
	}
}
