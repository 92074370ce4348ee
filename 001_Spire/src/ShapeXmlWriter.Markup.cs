/*
 * Builds markup for a shape: some methods append escaped attribute text into StringBuilder
 * buffers, while others write stroke, fill and text-run attributes through the shared xmlWriter.
 * State is shared across calls: currentStyle is the baseline for style and color differences,
 * nextId numbers generated ids, transformHelper and groupStarted decide whether a transform
 * element gets opened, and textPending, pendingLines and pendingText hold buffered text until
 * Finish. Finish writes the line buffer before the text buffer and only then clears currentStyle,
 * because WriteStateNode reads that style for every element it writes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Converter.Entity;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
	/// <summary>
	/// Writes only the properties that differ from currentStyle, so currentStyle must be set before
	/// the call.
	/// </summary>
	private void WriteStyle(StringBuilder builder, TextStyle2 style)
	{
		if (currentStyle.FontFamily() != style.FontFamily())
		{
			AppendNamedValue(builder, "", style.FontFamily());
		}
		if (currentStyle.IsBold() != style.IsBold())
		{
			AppendNamedValue(builder, "", style.IsBold() ? "" : "");
		}
		if (currentStyle.IsItalic() != style.IsItalic())
		{
			AppendNamedValue(builder, "", style.IsItalic() ? "" : "");
		}
		if (currentStyle.IsUnderline() != style.IsUnderline())
		{
			AppendNamedValue(builder, "", style.IsUnderline() ? "" : "");
		}
		if (currentStyle.FontSize() != style.FontSize())
		{
			AppendNamedValue(builder, "", XmlConvert.ToString(style.FontSize()) + "");
		}
	}

	private void WriteColor(StringBuilder builder, Color color)
	{
		// Masking with 0xFFFFFF compares RGB while ignoring alpha, and alpha is checked
		// separately. For example, 0x80FF0000 against 0xFFFF0000 writes only the alpha value.
		if ((color.ToArgb() & 0xFFFFFF) != (currentStyle.FontColor().ToArgb() & 0xFFFFFF))
		{
			AppendNamedValue(builder, "srgbClr", FormatRgb(color));
		}
		if (color.A != currentStyle.FontColor().A)
		{
			AppendNamedValue(builder, "sys", FormatAlpha(color));
		}
	}

	private static void AppendPair(StringBuilder builder, float x, float y)
	{
		AppendFloatAttribute(builder, "x", x);
		AppendFloatAttribute(builder, "y", y);
	}

	private static void AppendValue(StringBuilder builder, float value)
	{
		AppendFloatAttribute(builder, "dir", value);
	}

	/// <summary>
	/// Uses the counter and then advances it, so nextId 4 yields "_4" and leaves 5 for the next
	/// call.
	/// </summary>
	private string GenerateId(StringBuilder builder)
	{
		string text = "_" + nextId++;
		AppendNamedValue(builder, "id", text);
		return text;
	}

	/// <summary>
	/// Prefixes a space and wraps the value in double quotes, escaping characters one at a time.
	/// </summary>
	private static void AppendNamedValue(StringBuilder builder, string name, string value)
	{
		builder.AppendFormat(" {0}=\"", name);
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			switch (c)
			{
			case '"':
				builder.Append("");
				break;
			case '&':
				builder.Append("&amp;");
				break;
			case '\'':
				builder.Append("");
				break;
			case '<':
				builder.Append("&lt;");
				break;
			case '>':
				builder.Append("&gt;");
				break;
			default:
				builder.Append(c);
				break;
			}
		}
		builder.Append('"');
	}

	private static void AppendFloatAttribute(StringBuilder builder, string name, float value)
	{
		builder.AppendFormat(" {0}=\"{1}\"", name, XmlConvert.ToString(value));
	}

	/// <summary>
	/// Uses the same format as AppendFloatAttribute but is an instance method.
	/// </summary>
	private void AppendIntAttribute(StringBuilder builder, string name, int value)
	{
		builder.AppendFormat(" {0}=\"{1}\"", name, XmlConvert.ToString(value));
	}

	/// <summary>
	/// Copies plain runs in bulk with IndexOfAny and then escapes any consecutive special
	/// characters. For "a&lt;&amp;b", it copies "a", writes "&amp;lt;&amp;amp;", stops at 'b', and
	/// copies "b" once IndexOfAny returns -1.
	/// </summary>
	private static void AppendEscapedText(StringBuilder builder, string text)
	{
		char[] array = new char[3]
		{
			'&',
			'<',
			'>'
		};
		int i = 0;
		while (i < text.Length)
		{
			int next = text.IndexOfAny(array, i);
			if (next < 0)
			{
				next = text.Length;
			}
			if (next > i)
			{
				builder.Append(text, i, next - i);
			}
			i = next;
			bool escaping = true;
			while (escaping && i < text.Length)
			{
				switch (text[i])
				{
					case '&':
					{
						builder.Append("&amp;");
						i++;
						break;
					}
					case '<':
					{
						builder.Append("&lt;");
						i++;
						break;
					}
					case '>':
					{
						builder.Append("&gt;");
						i++;
						break;
					}
					default:
					{
						escaping = false;
						break;
					}
				}
			}
		}
	}

	protected override TransformMatrix Snapshot
	{
		get
		{
			return base.Snapshot;
		}
		// Rebuilding transformHelper here lets WriteElementStart see the newest transform.
		set
		{
			base.Snapshot = value;
			transformHelper = new ColorNameHelper(TransformConverter.ToMatrix(value));
		}
	}

	private void WriteElementStart()
	{
		// Opens the element at most once and only for a non-identity transform, because
		// groupStarted blocks a second start.
		if (!groupStarted && !transformHelper.IsIdentity())
		{
			xmlWriter.WriteStartElement("a14");
			xmlWriter.WriteAttributeString("mod", transformHelper.FormatTransformCompact());
			groupStarted = true;
		}
	}

	private void WriteShape(LineFormat2 line, ShapeFill fill)
	{
		this.WriteShapeBody(line, false, fill);
	}

	private void WriteShapeBody(LineFormat2 line, bool skipMarkers, ShapeFill fill)
	{
		if (line != null && line.HasLine())
		{
			// Scales the line width, and a zero result falls back to 6.
			float width = (float)line.Width() * scale;
			if (Math.Abs(width) <= float.Epsilon)
			{
				width = 6f;
			}
			// The as cast yields null for a non-array entry, which skips the dash attribute.
			float[] pattern = dashPatterns[line.DashStyleCode()] as float[];
			if (line.CapStyle() != LineCapStyle.Round)
			{
				if (pattern != null && pattern.Length > 0)
				{
					// Each dash length is multiplied by the width, so pattern {4,3} at width 2
					// gives "8,6".
					StringBuilder dashes = new StringBuilder(XmlConvert.ToString(pattern[0] * width));
					for (int i = 1; i < pattern.Length; i++)
					{
						dashes.Append(',' + XmlConvert.ToString(pattern[i] * width));
					}
					xmlWriter.WriteAttributeString("ref", dashes.ToString());
				}
			}
			else
			{
				if (pattern != null && pattern.Length > 0)
				{
					// Round caps shorten the first entry by 1 and then alternate +1 and -1.
					// Pattern {4,3,1,3} at width 2 gives "6,8,0,8".
					StringBuilder dashes = new StringBuilder(XmlConvert.ToString((pattern[0] - 1f) * width));
					int sign = 1;
					for (int i = 1; i < pattern.Length; i++)
					{
						dashes.Append(',' + XmlConvert.ToString((pattern[i] + sign) * width));
						sign = -sign;
					}
					xmlWriter.WriteAttributeString("ref", dashes.ToString());
				}
				xmlWriter.WriteAttributeString("lim", "");
			}
			float markerSize;
			if (!skipMarkers && line.BeginType() != LineEndKind.None)
			{
				string beginKey = this.GetOrAddColorKey(line.BeginType(), line.BeginLength(), line.BeginWidth(), true, line.Color(), out markerSize);
				xmlWriter.WriteAttributeString("init", FormatUrl(beginKey));
			}
			if (!skipMarkers && line.EndType() != LineEndKind.None)
			{
				string endKey = this.GetOrAddColorKey(line.EndType(), line.EndLength(), line.EndWidth(), false, line.Color(), out markerSize);
				xmlWriter.WriteAttributeString("val", FormatUrl(endKey));
			}
			xmlWriter.WriteAttributeString("", XmlConvert.ToString(width));
			if (line.HasFill)
			{
				this.WriteFill(line.Fill, "", "");
			}
			else
			{
				xmlWriter.WriteAttributeString("", FormatRgb(line.Color()));
			}
		}
		// The shape's own fill is written whether or not a stroke exists.
		this.WriteFill(fill, "", "");
	}

	private void WriteFill(ShapeFill fill, string colorAttribute, string opacityAttribute)
	{
		// A null fill and FillType.None both produce "none".
		if (fill == null || fill.FillType() == FillType.None)
		{
			xmlWriter.WriteAttributeString(colorAttribute, "none");
			return;
		}
		string value;
		switch (fill.FillType())
		{
		case FillType.Gradient:
			value = this.WriteShapeGeometry(fill);
			break;
		case FillType.Texture:
			value = this.TextureCacheKey(fill);
			break;
		case FillType.Pattern:
			value = this.BuildFillCacheKey(fill);
			break;
		case FillType.Picture:
			value = this.PictureCacheKey(fill);
			break;
		default:
			// Solid and other colors write RGB, and opacity is added only when alpha is below 255.
			xmlWriter.WriteAttributeString(colorAttribute, FormatRgb(fill.FillColor()));
			if (fill.FillColor().A < 255)
			{
				xmlWriter.WriteAttributeString(opacityAttribute, FormatAlpha(fill.FillColor()));
			}
			return;
		}
		// Gradient, texture, pattern and picture fills are referenced by the key their helper
		// returned.
		xmlWriter.WriteAttributeString(colorAttribute, FormatUrl(value));
	}

	private void Finish()
	{
		FlushPending();
		if (textPending)
		{
			textPending = false;
			// The buffers are written while currentStyle is still set, since WriteStateNode reads
			// it.
			this.WriteStateNode(pendingLines);
			pendingLines = null;
			this.WriteStateNode(pendingText);
			pendingText = null;
			currentStyle = null;
			return;
		}
	}

	private void WriteStateNode(StringBuilder builder)
	{
		// An empty buffer writes no element at all.
		if (builder.Length == 0)
		{
			return;
		}
		xmlWriter.WriteStartElement("clr");
		xmlWriter.WriteAttributeString("lName", currentStyle.FontFamily());
		if (currentStyle.IsBold())
		{
			xmlWriter.WriteAttributeString("mod", "");
		}
		if (currentStyle.IsItalic())
		{
			xmlWriter.WriteAttributeString("", "");
		}
		if (currentStyle.IsUnderline())
		{
			xmlWriter.WriteAttributeString("", "");
		}
		xmlWriter.WriteAttributeString("pos", XmlConvert.ToString(currentStyle.FontSize()) + "");
		xmlWriter.WriteAttributeString("val", FormatRgb(currentStyle.FontColor()));
		Color color = currentStyle.FontColor();
		if (color.A < 255)
		{
			xmlWriter.WriteAttributeString("a", FormatAlpha(currentStyle.FontColor()));
		}
		// Switching to Formatting.None keeps indentation out of the raw run. Indented formatting
		// is restored afterwards.
		xmlWriter.Formatting = Formatting.None;
		xmlWriter.WriteString("");
		// The buffer is inserted as-is, so it must already hold escaped markup.
		xmlWriter.WriteRaw(builder.ToString());
		xmlWriter.Formatting = Formatting.Indented;
		xmlWriter.WriteEndElement();
	}

	private static string FormatRgb(Color color)
	{
		StringBuilder stringBuilder = new StringBuilder(8);
		// Produces six uppercase hex digits without alpha, so R=255, G=128, B=0 gives "FF8000".
		stringBuilder.AppendFormat("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
		return stringBuilder.ToString();
	}

	private static string FormatAlpha(Color color)
	{
		// Converts alpha to a fraction rounded to two decimals. A=128 gives 50.196+0.5, truncated
		// to 50, which yields 0.5.
		return XmlConvert.ToString((int)((double)(int)color.A / 255.0 * 100.0 + 0.5) / 100f);
	}

	private static string FormatUrl(string id)
	{
		return "fmla=\"" + id + ')';
	}

	private static string FormatRounded(float value)
	{
		// Adding 0.5 and truncating rounds 2.5 up to 3, but -2.7 becomes -2 because truncation
		// goes toward zero.
		return XmlConvert.ToString((int)(value + 0.5));
	}
}
