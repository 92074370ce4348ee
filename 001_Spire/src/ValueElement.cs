/*
 * Reads one XML element's four attributes into a text string, an unsigned order, a boolean flag
 * and a color, and writes them back out. Child elements are never kept: each one is skipped with
 * its subtree until the element's end tag. WriteXml always writes text and order, but writes the
 * flag only when it is true and the color only when it differs from the static DefaultColor.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ValueElement : ElementReaderBase
{
	/// <summary>
	/// Set once in the static constructor from a converted string; WriteXml compares against it to
	/// decide whether to write the color attribute.
	/// </summary>
	private static readonly ColorValue2 DefaultColor;

	private string text;
	private uint order;
	private bool isEnabled;
	private ColorValue2 color;

	protected override void ReadContent(XmlReader reader)
	{
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The skipped flag stops an extra Read after Skip, which already moved the reader onto the
		// next node.
		bool skipped = false;
		while (true)
		{
			if (!skipped || reader.EOF)
			{
				if (!reader.Read())
				{
					return;
				}
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				return;
			}
			skipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		int stringKey = 17;
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", stringKey))
			{
				continue;
			}
			string attributeName = __nc2356069e9d1e79ca9243781(reader);
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == TextLineFormatCollection.b("", stringKey))
			{
				text = reader.Value;
			}
			else if (attributeName == TextLineFormatCollection.b("", stringKey))
			{
				// The value is parsed as a 64-bit integer and then cast to uint unchecked, so "-1"
				// becomes 4294967295 and "4294967296" becomes 0.
				order = (uint)XmlConvert.ToInt64(reader.Value);
			}
			else if (attributeName == TextLineFormatCollection.b("", stringKey))
			{
				isEnabled = XmlConvert.ToBoolean(reader.Value);
			}
			else if (attributeName == TextLineFormatCollection.b("", stringKey))
			{
				color = ValueConverter.auqz(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	public ValueElement(XmlReader reader)
		: base(reader)
	{
	}

	public ValueElement()
	{
	}

	/// <summary>
	/// These are the values WriteXml leaves out; text and order are not reset here.
	/// </summary>
	protected override void ResetState()
	{
		isEnabled = false;
		color = DefaultColor;
	}

	protected override void InitializeDefaults()
	{
	}

	protected override void InitializeChildren()
	{
	}

	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		int stringKey = 17;
		writer.WriteStartElement(prefix, localName, null);
		writer.WriteAttributeString(TextLineFormatCollection.b("", stringKey), text);
		writer.WriteAttributeString(TextLineFormatCollection.b("", stringKey), XmlConvert.ToString(order));
		// Because false is never written, an explicit false and a missing attribute read back the
		// same way.
		if (isEnabled)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", stringKey), isEnabled ? TextLineFormatCollection.b("", stringKey) : TextLineFormatCollection.b("", stringKey));
		}
		if (!(color == DefaultColor))
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", stringKey), ValueConverter.auqz(color));
		}
		writer.WriteEndElement();
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public uint Order
	{
		get { return order; }
		set { order = value; }
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	public ColorValue2 Color
	{
		get { return color; }
		set { color = value; }
	}

	static ValueElement()
	{
		int stringKey = 12;
		DefaultColor = ValueConverter.auqz(TextLineFormatCollection.b("", stringKey));
	}
}
