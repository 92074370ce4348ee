/*
 * Holds a pair of 64-bit values that are read from and written to an XML element's attributes.
 * ReadXml takes the values from attributes through ReadAttributes, then passes over any child
 * elements unread until the matching end tag. WriteXml emits one element carrying both values.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class IndexRange : ElementBase
{
	private long rangeStart;
	private long rangeEnd;

	public IndexRange(XmlReader reader)
		: base(reader)
	{
	}

	public IndexRange()
	{
	}

	public long RangeStart
	{
		get { return rangeStart; }
		set { rangeStart = value; }
	}

	public long RangeEnd
	{
		get { return rangeEnd; }
		set { rangeEnd = value; }
	}

	protected override void ReadXml(XmlReader reader)
	{
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}

		bool skipped = false;
		// After Skip the reader already sits on the next node, so Read is called only when the
		// last pass did not skip; otherwise that node would be passed over.
		while ((skipped && !reader.EOF) || reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				break;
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
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", 12))
			{
				continue;
			}

			string name = __nc2356069e9d1e79ca9243781(reader);
			if (name == null)
			{
				continue;
			}

			if (name == TextLineFormatCollection.b("", 12))
			{
				rangeStart = XmlConvert.ToInt64(reader.Value);
			}
			else if (name == TextLineFormatCollection.b("", 12))
			{
				rangeEnd = XmlConvert.ToInt64(reader.Value);
			}
		}
		// Moves the reader from the last attribute back to the element, so the IsEmptyElement
		// check and child loop in ReadXml see the element node.
		reader.MoveToElement();
	}

	protected override void ResetRange()
	{
	}

	protected override void ResetState()
	{
	}

	protected override void ResetChildren()
	{
	}

	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		// Both values are always written, even when zero.
		writer.WriteAttributeString(TextLineFormatCollection.b("", 8), XmlConvert.ToString(rangeStart));
		writer.WriteAttributeString(TextLineFormatCollection.b("", 8), XmlConvert.ToString(rangeEnd));
		writer.WriteEndElement();
	}
}
