/*
 * Holds one string taken from an attribute of an XML element and writes it back out. ReadXml
 * captures the element name and lets ReadAttributes pick the value. It then consumes the element's
 * content up to its own end tag, skipping child elements whole. WriteXml emits an element with
 * that string as its only attribute.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal partial class TextValueElement2 : ElementBase
{
	private string value;

	protected override void ReadXml(XmlReader reader)
	{
		string name = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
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
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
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
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", 11))
			{
				continue;
			}
			string attributeName = __nc2356069e9d1e79ca9243781(reader);
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == TextLineFormatCollection.b("", 11))
			{
				value = reader.Value;
			}
		}
		// Moving back to the element node is required because ReadXml tests IsEmptyElement and
		// reads the content only after this returns.
		reader.MoveToElement();
	}

	public TextValueElement2(XmlReader reader)
			: base(reader)
	{
	}

	public TextValueElement2()
	{
	}

	protected override void ResetDefaults()
	{
	}

	protected override void ResetState()
	{
	}

	protected override void InitializeState()
	{
	}

	public override void WriteXml(string localName, XmlWriter writer, string ns)
	{
		writer.WriteStartElement(localName, ns, (string)null);
		writer.WriteAttributeString(TextLineFormatCollection.b("", 2), value);
		writer.WriteEndElement();
	}

	public string Value
	{
		get { return value; }
		set { this.value = value; }
	}
}
