using System;
using System.Xml;
using System.IO;
using System.Drawing;

internal partial class DrawingSerializer
{
	/// <summary>
	/// Writes one element whose attributes come from the tile settings. Each offset is written only
	/// when it is nonzero and is multiplied by 12700, so an offset of 1 becomes "12700". Each scale
	/// is likewise written only when nonzero and is multiplied by 1000, so a scale of 2 becomes
	/// "2000". The flip and alignment attributes are always written.
	/// </summary>
	private static void WritePicTile(XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.PicTile A_1)
	{
		string text;
		string text2;
		A_0.WriteStartElement("srcRect", "srcRect");
		if (A_1.OffsetX != 0.0)
		{
			int offsetX = (int)A_1.OffsetX * 12700;
			A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), offsetX.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (A_1.OffsetY != 0.0)
		{
			int offsetY = (int)A_1.OffsetY * 12700;
			A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), offsetY.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (A_1.ScaleX != 0.0)
		{
			int scaleX = (int)A_1.ScaleX * 1000;
			A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), scaleX.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (A_1.ScaleY != 0.0)
		{
			int scaleY = (int)A_1.ScaleY * 1000;
			A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), scaleY.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		// None and any value not listed share the default branch, so text is always assigned
		// before it is written below.
		switch (A_1.TileFlipMode)
		{
		case MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.Horizonal:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.Vertical:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.Both:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.None:
		default:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		}
		// Unlike the offsets and scales, the flip attribute is written even when the mode is None.
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), text);
		// Any alignment value not listed here falls back to "t", so text2 always holds a value
		// before it is written.
		switch (A_1.RectAlignmentType)
		{
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Bottom:
			text2 = "b";
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.BottomLeft:
			text2 = "b";
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.BottomRight:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Center:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Left:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Right:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Top:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.TopLeft:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		case MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.TopRight:
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			break;
		default:
			text2 = "t";
			break;
		}
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), text2);
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Opens srcRect and then fillRect inside it. Each edge is written only when nonzero and is
	/// multiplied by 1000, so a Left of 5 becomes l="5000". The two closing calls at the end close
	/// fillRect first and then srcRect, so srcRect holds nothing but the fillRect.
	/// </summary>
	private static void WritePicStretch(XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.PicStretch A_1)
	{
		A_0.WriteStartElement("a", "srcRect");
		A_0.WriteStartElement("a", "fillRect");
		if (A_1.Left != 0.0)
		{
			A_0.WriteAttributeString("l", ((int)A_1.Left * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (A_1.Top != 0.0)
		{
			A_0.WriteAttributeString("t", ((int)A_1.Top * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (A_1.Right != 0.0)
		{
			A_0.WriteAttributeString("r", ((int)A_1.Right * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (A_1.Bottom != 0.0)
		{
			A_0.WriteAttributeString("b", ((int)A_1.Bottom * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		A_0.WriteEndElement();
		A_0.WriteEndElement();
	}

	/// <summary>
	/// All four arguments are required, and the checks run before any fill data is read.
	/// </summary>
	private static void WriteShapeFill(XmlWriter A_0, MellaRio.Core.IShapeFill A_1, ChartContext A_2, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		Image image;
		MellaRio.GradientTextureType texture = A_1.Texture;
		// A user-defined texture uses the picture stored on the fill. Every other texture is
		// rebuilt from a built-in resource.
		if (texture == MellaRio.GradientTextureType.UserDefined)
		{
			image = A_1.Picture;
		}
		else
		{
			// The resource name is "SparkleStone" followed by the texture's integer enum value.
			byte[] resData = MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.GetResData("SparkleStone" + (int)texture);
			// The first 25 bytes of the resource are skipped. If the resource is shorter than 25
			// bytes, the array length is negative and this allocation throws OverflowException.
			byte[] array = new byte[resData.Length - 25];
			Array.Copy(resData, 25, array, 0, array.Length);
			MemoryStream memoryStream = new MemoryStream();
			// The header is produced from the whole resource array, and then the remaining bytes
			// are appended after it in the same stream.
			MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.WriteImageHeader(memoryStream, resData);
			memoryStream.Write(array, 0, array.Length);
			image = ImageHelper.FromStream(memoryStream);
		}
		// The image goes to WriteImageFill together with the context and relations, whichever
		// branch produced it.
		WriteImageFill(A_0, image, A_2, A_3, A_1);
	}

	private static void WriteGradientFill(XmlWriter A_0, MellaRio.Core.IShapeFill A_1, MellaRio.Core.IWorkbook A_2)
	{
		// The direct cast throws InvalidCastException if the fill is not an XlsShapeFill.
		MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill xlsShapeFill = (MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill)A_1;
		MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops = xlsShapeFill.GradientStops;
		MellaRio.Core.Spreadsheet.Shapes.GradientStops preservedGradient = xlsShapeFill.PreservedGradient;
		GradientWriter gradientWriter = new GradientWriter();
		bool flag = false;
		// Sets flag when any preserved stop has a Position above 10000. A null preserved gradient
		// ends the loop at once.
		for (int num = 0; preservedGradient != null && num < preservedGradient.Count; num++)
		{
			if (preservedGradient[num].Position > 10000)
			{
				flag = true;
			}
		}
		// The preserved stops replace the current ones in two cases. The first is when there are
		// no current stops and the fill does not support gradients. The second is when preserved
		// stops exist and one of them is above 10000. For example, if the current stops exist and
		// a preserved stop sits at 12000, the preserved set is written.
		if (gradientStops == null && !(A_1 as ShapeFillBase).IsGradientSupported)
		{
			gradientStops = preservedGradient;
		}
		else if (preservedGradient != null && flag)
		{
			gradientStops = preservedGradient;
		}
		gradientWriter.WriteGradientStops(A_0, gradientStops, A_2);
	}

	private void CheckTextArea(XmlWriter A_0, MellaRio.Core.IChartTextArea A_1)
	{
		// This method throws every time, whatever arguments it receives.
		throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// The writer and the workbook are required, but a null text area makes the method return
	/// without writing anything.
	/// </summary>
	private static void WriteChartTextArea(XmlWriter A_0, MellaRio.Core.IChartTextArea A_1, MellaRio.Core.IWorkbook A_2, double A_3)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (A_2 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (A_1 == null)
		{
			return;
		}
		// The nesting is ln, then the rotation element, then an empty fillRef, then effectRef
		// wrapping fontRef. The three closing calls at the end close fontRef, effectRef and ln in
		// that order.
		A_0.WriteStartElement("a", "ln");
		WriteTextRotation(A_0, A_1);
		A_0.WriteStartElement("a", "fillRef");
		A_0.WriteEndElement();
		A_0.WriteStartElement("a", "effectRef");
		A_0.WriteStartElement("a", "fontRef");
		// The text area must also implement IFont, or this cast throws InvalidCastException. The
		// last argument is passed through unchanged.
		WriteFontElement(A_0, (MellaRio.Core.IFont)A_1, "a", A_2, A_3);
		A_0.WriteEndElement();
		A_0.WriteEndElement();
		A_0.WriteEndElement();
	}

	internal static void WriteDataLabels(XmlWriter A_0, MellaRio.Core.IChartTextArea A_1, MellaRio.Core.IWorkbook A_2, double A_3)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
		// Everything written here goes inside a c:tx element, which is closed after either branch.
		A_0.WriteStartElement("c", "tx");
		bool flag = false;
		// Formula-based content is detected in two ways: a chart text area whose IsFormula is set,
		// or data labels whose HasFormula is set. Such content goes to WriteTextAreaContent, and
		// any other text is written as a full text element with the "a" prefix.
		if (A_1 is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea && (A_1 as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).IsFormula)
		{
			flag = true;
		}
		else if (A_1 is MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels && (A_1 as MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels).HasFormula)
		{
			flag = true;
		}
		if (flag)
		{
			WriteTextAreaContent(A_0, A_1);
		}
		else
		{
			WriteChartTextElement(A_0, A_1, A_2, "a", A_3);
		}
		A_0.WriteEndElement();
	}

	public static void WriteChartTextElement(XmlWriter A_0, MellaRio.Core.IChartTextArea A_1, MellaRio.Core.IWorkbook A_2, string A_3, double A_4)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		// The element prefix comes from the caller. The order inside it is rotation, then an empty
		// run, then the text lines.
		A_0.WriteStartElement(A_3, "title");
		WriteTextRotation(A_0, A_1);
		WriteEmptyRun(A_0, A_1);
		WriteTextLines(A_0, A_1, A_2, A_4);
		A_0.WriteEndElement();
	}

	public static void WriteTextRotation(XmlWriter A_0, MellaRio.Core.IChartTextArea A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (A_1 == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		// The object must implement IChartTextArea2. Otherwise the as-cast gives null and the next
		// line throws NullReferenceException.
		IChartTextArea2 textArea = A_1 as IChartTextArea2;
		if (textArea.HasTextRotation)
		{
			// The angle is multiplied by 60000, so 45 becomes rot="2700000". Without text
			// rotation, the element is written with no rot attribute.
			int num = textArea.TextRotationAngle * 60000;
			A_0.WriteAttributeString("rot", num.ToString());
		}
		A_0.WriteEndElement();
	}
}
