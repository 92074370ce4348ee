internal partial class ChartBorderReader
{
	/// <summary>
	/// Runs once, before any member of the class is first used, and fills LinePatternMap. Each
	/// entry maps a pair of strings to a line pattern. Dictionary.Add throws on a key that is
	/// already present, so every pair added here must differ from the others or type initialisation
	/// fails. Dot, DashDot and DashDotDot are each added twice, under different pairs, so more than
	/// one key can resolve to the same pattern.
	/// </summary>
	static ChartBorderReader()
	{
		int key = 0;
		LinePatternMap = new System.Collections.Generic.Dictionary<System.Collections.Generic.KeyValuePair<string, string>, MellaRio.ChartLinePatternType>();
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.Solid);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.Dash);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.Dot);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.DashDot);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.DashDotDot);
		// The gray patterns fill both halves of the key pair. The dash and dot patterns above use
		// string.Empty as the second half, so a lookup has to supply the right second string as
		// well as the first.
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)), MellaRio.ChartLinePatternType.DarkGray);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)), MellaRio.ChartLinePatternType.MediumGray);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)), MellaRio.ChartLinePatternType.LightGray);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.Dot);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.DashDot);
		LinePatternMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty), MellaRio.ChartLinePatternType.DashDotDot);
	}

	/// <summary>
	/// Stores the workbook in a static field that every caller of this class shares. A later call
	/// replaces the value for all readers, not just one parse.
	/// </summary>
	public static void SetWorkbook(MellaRio.Core.Spreadsheet.XlsWorkbook workbook)
	{
		currentWorkbook = workbook;
	}

	/// <summary>
	/// Passes a null size, so ReadChartSize leaves the text area's existing Size as it is.
	/// </summary>
	public static void ReadChart(System.Xml.XmlReader reader, ChartTextArea2 textArea, ChartContext context, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		ReadChartContent(reader, textArea, context, relations, default(float?));
	}

	/// <summary>
	/// Consumes one whole container element. If it has children, it steps inside and hands each
	/// child to ReadChartFrame until the matching end tag. The last Read moves past that end tag,
	/// or past the self-closing element itself, so the reader is left on the next sibling. Each
	/// ReadChartFrame call has to move the reader forward, or this loop never reaches the end tag.
	/// </summary>
	public static void ReadChartContent(System.Xml.XmlReader reader, ChartTextArea2 textArea, ChartContext context, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, float? size)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (textArea == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (!reader.IsEmptyElement)
		{
			// Moves from the container's start tag onto its first child node.
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				ReadChartFrame(reader, textArea, relations, context, size);
			}
		}
		// Reached on both paths: it consumes either the container's end tag or the empty element
		// itself.
		reader.Read();
	}

	/// <summary>
	/// Handles one child node of the container by dispatching on its local name. Branches are tried
	/// from top to bottom, and the first name that matches handles the element. Each handled
	/// element is consumed, either by a reader method or by Skip.
	/// </summary>
	public static void ReadChartFrame(System.Xml.XmlReader reader, ChartTextArea2 textArea, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartContext context, float? size)
	{
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			// A non-element node is skipped, unless its local name equals one of these two names.
			// In that case the method returns without moving the reader and leaves the node to the
			// caller's loop.
			if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
				&& reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				reader.Skip();
			}
			return;
		}
		string name = reader.LocalName;
		if (name == null)
		{
			reader.Skip();
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			// The result of context.alnb() is passed where a WorksheetReader2 is expected, and it
			// carries through to the colour and font readers.
			ReadShapeFillBody(reader, textArea, context.alnb(), size);
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			// This element is not parsed here. The whole node is captured as a stream and kept on
			// the text area as its layout.
			System.IO.Stream layoutStream = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader);
			textArea.LayoutStream = layoutStream;
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			MellaRio.Core.IChartFrameFormat frameFormat = textArea.FrameFormat;
			// Wraps the text area's existing border, interior, fill, shadow and 3-D parts in an
			// adapter, so the fill reader writes into the live frame format. Each `as` cast yields
			// null for a part that is not the expected concrete type.
			ChartFrameFormat format = new ChartFrameFormatAdapter(frameFormat.Border as MellaRio.Core.Spreadsheet.Charts.XlsChartBorder, frameFormat.Interior as MellaRio.Core.Spreadsheet.Charts.XlsChartInterior, frameFormat.Fill as IGradientFill, frameFormat.Shadow, frameFormat.Format3D);
			ReadShapeFill(reader, format, context, relations);
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			((MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea)textArea).ParagraphType = MellaRio.ChartParagraphType.Default;
			// The paragraph type is reset to Default before the size is read. The optional float
			// size is widened to double and null stays null: 10.5f becomes 10.5.
			double? textSize = size.HasValue ? new double?((double)size.GetValueOrDefault()) : null;
			ReadChartSize(reader, textArea, context.alnb(), textSize);
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			// Kept as a raw stream, like the layout element. The cast to XlsChartTextArea throws
			// InvalidCastException if the text area is some other ChartTextArea2 implementation.
			System.IO.Stream overlayStream = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader);
			((MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea)textArea).OverlayStream = overlayStream;
			return;
		}
		// Skip consumes unrecognised elements together with all their descendants, so the caller's
		// loop resumes at the next sibling.
		reader.Skip();
	}

	/// <summary>
	/// The reader must be on the expected element, or an XmlException is thrown. The method reads
	/// forward node by node and stops at the first end tag or at either of two named nodes. It then
	/// applies the optional size and, if it stopped on the font node, reads the font before moving
	/// on to the closing node.
	/// </summary>
	private static void ReadChartSize(System.Xml.XmlReader reader, ChartTextArea2 textArea, WorksheetReader2 worksheetReader, double? size)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
		if (textArea == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement
			&& reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)
			&& reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			reader.Read();
		}
		// The override is applied after the scan and before the font is read. A null size leaves
		// the current Size unchanged.
		if (size.HasValue)
		{
			textArea.Size = size.Value;
		}
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			// No TextSettings are passed, so the run font is read only from the XML and the
			// worksheet reader.
			ReadRunFont(reader, textArea, worksheetReader, (MellaRio.Core.Spreadsheet.XmlReaders.TextSettings)null);
			// Moves node by node until it reaches the node with this name; the final Read below
			// then steps past it.
			while (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				reader.Read();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// The named attribute is required, and an XmlException with no message is thrown without it.
	/// The value is copied before AdvanceToContent, because reader.Value changes once the reader
	/// moves.
	/// </summary>
	public static string ReadAttributeValue(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		if (!reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
		{
			throw new System.Xml.XmlException();
		}
		string value = reader.Value;
		WorksheetReader2.AdvanceToContent(reader);
		return value;
	}

	public static bool ReadBooleanValue(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		string value = ReadAttributeValue(reader);
		// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after trimming whitespace. Any
		// other text throws FormatException.
		return System.Xml.XmlConvert.ToBoolean(value);
	}

	public static int ReadIntValue(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		string value = ReadAttributeValue(reader);
		// Parsed with invariant XML rules, not the current culture. "2147483648" throws
		// OverflowException, and "12.0" throws FormatException.
		return System.Xml.XmlConvert.ToInt32(value);
	}

	public static double ReadDoubleValue(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		string value = ReadAttributeValue(reader);
		// Uses XML number syntax, so "INF", "-INF" and "NaN" are accepted and a comma decimal
		// separator is rejected.
		return System.Xml.XmlConvert.ToDouble(value);
	}

	public static void ReadChartBorder(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border, WorksheetReader2 worksheetReader)
	{
		// Forwards with the flag argument set to false.
		ReadChartBorder(reader, border, false, worksheetReader);
	}

	public static void ReadShapeFill(System.Xml.XmlReader reader, MellaRio.Core.IShapeFill fill, WorksheetReader2 worksheetReader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		// The pattern comes from an optional attribute of the fill element, which must itself
		// carry the expected name.
		string patternName = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) ? reader.Value : null;
		// Enum.Parse is case-sensitive and throws ArgumentException for an unknown name. A missing
		// attribute falls back to value 28. The result is then cast numerically to
		// GradientPatternType, so the two enums' numeric values have to line up.
		MellaRio.XLSXGradientPattern pattern = patternName != null
			? (MellaRio.XLSXGradientPattern)System.Enum.Parse(typeof(MellaRio.XLSXGradientPattern), patternName, false)
			: (MellaRio.XLSXGradientPattern)28;
		fill.Pattern = (MellaRio.GradientPatternType)pattern;
		// Returns from the attribute to the element. IsEmptyElement is false on an attribute node,
		// so without this step a self-closing fill element would be treated as having children.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				int alpha;
				int tint;
				int shade;
				if (name == null)
				{
					reader.Skip();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					// Steps into the child so ReadStopColor starts on its colour element. The Read
					// after the call steps past the child's end tag. Alpha, tint and shade are
					// discarded, and only the colour is kept.
					reader.Read();
					System.Drawing.Color color = ReadStopColor(reader, out alpha, out tint, out shade, worksheetReader);
					fill.ForeColor = color;
					reader.Read();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					reader.Read();
					System.Drawing.Color color = ReadStopColor(reader, out alpha, out tint, out shade, worksheetReader);
					fill.BackColor = color;
					reader.Read();
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Each child with the expected name is read into the same colour object, and all other
	/// children are skipped. An empty element only gets the final Read.
	/// </summary>
	public static void ReadColorElement(System.Xml.XmlReader reader, WorksheetReader2 worksheetReader, MellaRio.OColor color)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				string name = reader.LocalName;
				if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
				{
					// This initial value never takes effect, because the out parameter is always
					// assigned inside ReadOColorIndexed.
					int alpha = 100000;
					ReadOColorIndexed(reader, worksheetReader, color, out alpha);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	public static void ReadInteriorColorIndex(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior, WorksheetReader2 worksheetReader, out int alpha)
	{
		if (interior == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
		// UseDefaultFormat is cleared only after the colour has been read. If the read throws, the
		// interior keeps its previous flag.
		ReadOColorIndexed(reader, worksheetReader, interior.ForegroundColorObject, out alpha);
		interior.UseDefaultFormat = false;
	}

	public static void ReadChartInterior(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior, WorksheetReader2 worksheetReader)
	{
		if (interior == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		int alpha;
		// Same read as ReadInteriorColorIndex, except that the alpha is discarded and
		// UseDefaultFormat is left untouched.
		ReadOColorIndexed(reader, worksheetReader, interior.ForegroundColorObject, out alpha);
	}

	internal static void ReadOColorDefault(System.Xml.XmlReader reader, WorksheetReader2 worksheetReader, MellaRio.OColor color)
	{
		int alpha = 100000;
		ReadOColorIndexed(reader, worksheetReader, color, out alpha);
	}

	/// <summary>
	/// Reads one colour element and its children. Each recognised child is parsed by a different
	/// helper, and the result is handed to the colour object through aka. Alpha is set to 100000
	/// before the children are read, so that value is returned unless a child reports its own. A
	/// later recognised child overrides the alpha from an earlier one.
	/// </summary>
	public static void ReadOColorIndexed(System.Xml.XmlReader reader, WorksheetReader2 worksheetReader, MellaRio.OColor color, out int alpha)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		alpha = 100000;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					// Non-element nodes such as whitespace are stepped over one at a time rather
					// than skipped as subtrees.
					reader.Read();
					continue;
				}
				string name = reader.LocalName;
				int tint;
				int shade;
				if (name == null)
				{
					reader.Skip();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					color.aka(ReadColorWithTransforms(reader, out alpha, out tint, out shade, worksheetReader));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					color.aka(ReadColorWithAlpha(reader, out alpha, worksheetReader));
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					color.aka(ReadColorTransform(reader, out alpha, worksheetReader));
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Consumes the colour element's end tag, or the element itself when it is self-closing.
		reader.Read();
	}

	
	private const string NullLiteral = "null";

	
	private const int DefaultScale = 100;

	
	private const int DefaultOffset = 0;

	
	private const int DefaultIndex = 0;

	
	private const int DefaultFlag = 0;

	
	/// <summary>
	/// Keyed by a pair of strings and filled only by the static constructor.
	/// </summary>
	private static System.Collections.Generic.Dictionary<System.Collections.Generic.KeyValuePair<string, string>, MellaRio.ChartLinePatternType> LinePatternMap;

	
	/// <summary>
	/// Set only through SetWorkbook and shared by all callers.
	/// </summary>
	private static MellaRio.Core.Spreadsheet.XlsWorkbook currentWorkbook;
}
