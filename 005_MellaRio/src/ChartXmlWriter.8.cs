/*
 * Writes chart fill and text formatting as XML through an XmlWriter, and each method closes the
 * elements it opens before it returns normally. Picture fills take an image from the fill itself
 * or build one from built-in texture resource bytes, then pass it to WriteBlipFill. Gradient fills
 * choose between the current and the preserved gradient stops and hand them to a gradient writer.
 * Text goes through WriteChartTextArea either as formula text or through WriteTextElement, which
 * writes rotation, an empty body element and then the paragraphs, in that order.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
	/// <summary>
	/// Writes two nested elements and adds an offset attribute for each side of the stretch
	/// rectangle. A side whose value is exactly zero gets no attribute at all.
	/// </summary>
	private static void WritePictureStretch(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.PicStretch stretch)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("\u00e8\u0098yzq", 7), RecordTableEnumerator.b("\u00e8\u0098ywy~", 7));
		writer.WriteStartElement(RecordTableEnumerator.b("\u00e8\u0098p\u007f}kzn\u007fx", 7), RecordTableEnumerator.b("\u00e8\u0098ywy~", 7));
		if (stretch.Left != 0.0)
		{
			// The cast to int happens before the multiplication by 1000, so the attribute is built
			// from the truncated side value.
			int left = (int)stretch.Left * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("ekm\u007fz", 7), left.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Top != 0.0)
		{
			int top = (int)stretch.Top * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("apiqw", 7), top.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Right != 0.0)
		{
			int right = (int)stretch.Right * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("hpi\u007fw", 7), right.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Bottom != 0.0)
		{
			int bottom = (int)stretch.Bottom * 1000;
			writer.WriteAttributeString(RecordTableEnumerator.b("\u00e9\u009byw", 7), bottom.ToString(CultureInfo.InvariantCulture));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Resolves the image for a picture or texture fill and delegates the XML output to
	/// WriteBlipFill. All four arguments are checked for null up front and throw
	/// ArgumentNullException.
	/// </summary>
	private static void WriteFillPicture(XmlWriter writer, MellaRio.Core.IShapeFill fill, ChartContext context, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		Image image = default(Image);
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (fill == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("gvlm", 1));
		}
		if (context == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("jzvk", 1));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("wkzy}tlh", 1));
		}
		MellaRio.GradientTextureType texture = fill.Texture;
		// A user-defined texture carries its own picture. Every other texture value is turned into
		// an index that selects an embedded resource.
		if (texture == MellaRio.GradientTextureType.UserDefined)
		{
			image = fill.Picture;
		}
		else
		{
			int textureIndex = (int)texture;
			byte[] resourceData = MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.GetResData(RecordTableEnumerator.b("", 1) + textureIndex.ToString());
			// The first 25 bytes of the resource are not copied into imageData. The full resource
			// array still goes to eea, which writes to the stream before the remaining bytes are
			// appended after it.
			byte[] imageData = new byte[resourceData.Length - 25];
			Array.Copy(resourceData, 25, imageData, 0, imageData.Length);
			MemoryStream stream = new MemoryStream();
			MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.eea(stream, resourceData);
			stream.Write(imageData, 0, imageData.Length);
			image = UnitConverter.vbn(stream);
		}
		WriteBlipFill(writer, image, context, relations, fill);
	}

	/// <summary>
	/// The cast requires the fill to be an XlsShapeFill, otherwise it throws InvalidCastException.
	/// Nothing is written when the fill has neither current nor preserved stops.
	/// </summary>
	private static void WriteGradientFill(XmlWriter writer, MellaRio.Core.IShapeFill fill, MellaRio.Core.IWorkbook workbook)
	{
		MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill shapeFill = (MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill)(object)fill;
		MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops = shapeFill.GradientStops;
		MellaRio.Core.Spreadsheet.Shapes.GradientStops preservedGradient = shapeFill.PreservedGradient;
		if (gradientStops == null && preservedGradient == null)
		{
			return;
		}
		GradientWriter2 gradientWriter = new GradientWriter2();
		bool hasLargePosition = false;
		if (preservedGradient != null)
		{
			// Flags the preserved gradient if any stop position exceeds 10000. For example, stops
			// at 0 and 100000 set the flag, while stops at 0 and 10000 do not.
			for (int index = 0; index < preservedGradient.Count; index++)
			{
				if (preservedGradient[index].Position > 10000)
				{
					hasLargePosition = true;
				}
			}
		}
		// Preserved stops replace the current ones in two cases: when no current stops exist and
		// the fill reports that gradients are unsupported, or when a preserved stop has a position
		// above 10000. Otherwise the current stops are written as they are.
		if (gradientStops == null && !(fill as IGradientFill).IsGradientSupported)
		{
			gradientStops = preservedGradient;
		}
		else if (preservedGradient != null && hasLargePosition)
		{
			gradientStops = preservedGradient;
		}
		gradientWriter.eug(writer, gradientStops, workbook);
	}

	/// <summary>
	/// Always throws, whatever the arguments, so any call to it ends the write with an exception.
	/// </summary>
	private void ThrowUnsupportedTextArea(XmlWriter writer, MellaRio.Core.IChartTextArea textArea)
	{
		throw new Exception(RecordTableEnumerator.b("J ;1;?<\u007f7;=y+u86ty!2*7}(%!yk{<wj", 13));
	}

	/// <summary>
	/// Unlike writer and workbook, a null text area is not an error here; the method simply writes
	/// nothing. The text area must also be usable as an IFont, because it is cast for the font
	/// properties.
	/// </summary>
	private static void WriteTextAreaElement(XmlWriter writer, MellaRio.Core.IChartTextArea textArea, MellaRio.Core.IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (workbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("8,/w(& .- #\"5", 13));
		}
		if (textArea == null)
		{
			return;
		}
		// Opens four elements: the outer one, an empty sibling after the rotation, and two nested
		// ones around the font properties. The three closing calls at the end unwind the last
		// three, and the empty sibling closes right after it opens.
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		WriteTextRotation(writer, textArea);
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		WriteFontProperties(writer, (MellaRio.Core.IFont)textArea, RecordTableEnumerator.b("", 13), workbook, scale);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal static void WriteChartTextArea(XmlWriter writer, MellaRio.Core.IChartTextArea textArea, MellaRio.Core.IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("}j`wuja", 9));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("~iAZLVHUC[", 9));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("~ksv", 9), RecordTableEnumerator.b("~ks|{", 9));
		bool isFormula = false;
		// A text area counts as formula-driven when it is an XlsChartTextArea with IsFormula set,
		// or XlsChartDataLabels with HasFormula set. Formula text takes a separate path from rich
		// text.
		if (textArea is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea && (textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).IsFormula)
		{
			isFormula = true;
		}
		else if (textArea is MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels && (textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels).HasFormula)
		{
			isFormula = true;
		}
		if (isFormula)
		{
			WriteTextAreaText(writer, textArea);
		}
		else
		{
			WriteTextElement(writer, textArea, workbook, RecordTableEnumerator.b("`J`jb}*gL", 9), scale);
		}
		writer.WriteEndElement();
	}

	public static void WriteTextElement(XmlWriter writer, MellaRio.Core.IChartTextArea textArea, MellaRio.Core.IWorkbook workbook, string elementName, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("H^H|soxQm\u007frl", 0));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		// Emits the children in a fixed order: rotation, then the empty body element, then the
		// paragraphs.
		writer.WriteStartElement(elementName, RecordTableEnumerator.b("RK[mfh\u0081{sq\u007f", 0));
		WriteTextRotation(writer, textArea);
		WriteEmptyTextBody(writer, textArea);
		WriteTextParagraphs(writer, textArea, workbook, scale);
		writer.WriteEndElement();
	}

	public static void WriteTextRotation(XmlWriter writer, MellaRio.Core.IChartTextArea textArea)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(":KzU:C@UDG\">B:BE,DIxYT`TVzdde;e\b;|", 5));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("j okbjV<Q&L-N?-<U91WHuM;9K`^fxkpVby~zzU6U=CxE\u007f_]R+", 5));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
		// The area is read through ChartTextArea2 to reach its rotation data.
		ChartTextArea2 chartTextArea = (object)textArea as ChartTextArea2;
		if (chartTextArea.HasTextRotation)
		{
			// The angle is scaled by 60000 before writing, so 45 becomes 2700000. The value is
			// formatted with the current culture, since ToString is called without an invariant
			// culture.
			int rotation = chartTextArea.TextRotationAngle * 60000;
			writer.WriteAttributeString(RecordTableEnumerator.b("j:}4`6Z7p0a-k", 5), rotation.ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a single empty element; the text area argument is only null-checked.
	/// </summary>
	private static void WriteEmptyTextBody(XmlWriter writer, MellaRio.Core.IChartTextArea textArea)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("tassfa;rHd~r$cufgs)hrafiy/q`trpzvf3f:eH{ming>bc\u007f;f>", 3));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("tassfa;rHd~r$cufgs)hrafiy/q`trpzvf3f:eH{ming>bc\u007f;f>", 3));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("tassfa;rHd~r$cufgs)hrafiy/q`trpzvf3f:eH{ming>bc\u007f;f>", 3), RecordTableEnumerator.b("tassfa;rHd~r$cufgs)hrafiy/q`trpzvf3f:eH{ming>bc\u007f;f>", 3));
		writer.WriteEndElement();
	}

	private static void WriteTextParagraphs(XmlWriter writer, MellaRio.Core.IChartTextArea textArea, MellaRio.Core.IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("`t{~qqyX<[VF,EKHAS$}[~cdTiEawmu{~:^xMSsuyuzoPiXDh}Cl^]bbi", 9));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea xlsChartTextArea = (object)textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea;
		// Formatted runs take priority over plain text. When the run array is non-empty,
		// WriteChartText writes the whole body and the method returns early, which also skips the
		// no-parse item below.
		if (xlsChartTextArea != null && xlsChartTextArea.ChartAlRuns != null && xlsChartTextArea.ChartAlRuns.aswf() != null && xlsChartTextArea.ChartAlRuns.aswf().Length > 0)
		{
			WriteChartText(writer, textArea, workbook, scale);
			return;
		}
		if (!string.IsNullOrEmpty(textArea.Text))
		{
			string text = textArea.Text;
			// Each newline-separated piece becomes its own run, so "Q1\nSales" produces two runs.
			// A "\r\n" ending leaves the '\r' on the first piece.
			string[] lines = text.Split(new char[] { '\n' });
			for (int index = 0; index < lines.Length; index++)
			{
				WriteTextRun(writer, textArea, lines[index], workbook, scale);
			}
		}
		// Extra preserved content is written only for ChartTextArea2 instances whose NoParseItem
		// map contains this key. It is written after any plain-text runs.
		if (textArea is ChartTextArea2 && (textArea as ChartTextArea2).NoParseItem.ContainsKey(RecordTableEnumerator.b("`kzymql", 9)))
		{
			WriteNoParseItem(writer, textArea);
		}
	}
}
