/*
 * Reads and writes an element that carries two string attributes and at most one child, either an
 * hlinkClick element or a second kind whose name is looked up. ReadAttributes runs before the
 * children are read. It skips attributes with a particular prefix or a null resolved name, then
 * returns the reader to the element so ReadXml can test IsEmptyElement and descend. The child is
 * held in a ChildElement wrapper tagged with its name, and WriteXml uses that tag to choose which
 * typed payload to serialize. ResolveChild, exposed through ChildResolver, creates an empty child
 * by name and refuses if one already exists.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal partial class RunProperties : XmlElementBase2
{
	private string refId;
	private string imageId;
	private ChildElement childElement;
	private ChildElement.ElementHandler childResolver;

	protected override void ReadXml(XmlReader reader)
	{
		bool skipped = false;
		string strXmlElement = null;
		string strElementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
			return;
		while (true)
		{
			if (!skipped || reader.EOF)
			{
				if (!reader.Read())
					return;
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
				return;
			skipped = false;
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			strXmlElement = reader.LocalName;
			// Each recognized child overwrites childElement, so only the last one read is kept.
			if (strXmlElement == "hlinkClick")
				childElement = ChildElement.ᜀ<FillStyle3>("hlinkClick", new FillStyle3(reader));
			else if (strXmlElement == TextLineFormatCollection.b("", 6))
				childElement = ChildElement.ᜀ<OutlineStyle>(TextLineFormatCollection.b("", 6), new OutlineStyle(reader));
			else
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		string strName = null;
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", 7))
				continue;

			strName = ᜂ(reader);
			// Attributes whose resolved name is null are ignored.
			if (strName == null)
				continue;
			if (strName == TextLineFormatCollection.b("", 7))
			{
				refId = reader.Value;
				continue;
			}
			if (strName == TextLineFormatCollection.b("", 7))
			{
				imageId = reader.Value;
				continue;
			}
		}
		// After MoveToNextAttribute the reader sits on an attribute node. It must go back to the
		// element before IsEmptyElement and Read are used in ReadXml.
		reader.MoveToElement();
	}

	public RunProperties(XmlReader reader) : base(reader)
	{
	}

	public RunProperties()
	{
	}

	protected override void OnReset()
	{
	}

	protected override void InitializeHandlers()
	{
		childResolver = new ChildElement.ElementHandler(ResolveChild);
	}

	protected override void CreateChildren()
	{
	}

	public override void WriteXml(string localname, XmlWriter writer, string qname)
	{
		string strName = null;
		writer.WriteStartElement(localname, qname, null);
		// refId is written unconditionally, while imageId is left out when it is null.
		writer.WriteAttributeString(TextLineFormatCollection.b("", 16), refId);
		if (imageId != null)
			writer.WriteAttributeString(TextLineFormatCollection.b("", 16), imageId);
		if (childElement != null)
		{
			// A wrapper with a null name tag produces no child output, only the start and end
			// tags.
			strName = childElement.ᜂ();
			if (strName != null)
			{
				if (strName == TextLineFormatCollection.b("", 16))
					childElement.ᜁ<FillStyle3>().WriteXml(TextLineFormatCollection.b("", 16), writer, childElement.ᜂ());
				else if (strName == TextLineFormatCollection.b("", 16))
					childElement.ᜁ<OutlineStyle>().WriteXml(TextLineFormatCollection.b("", 16), writer, childElement.ᜂ());
			}
		}
		writer.WriteEndElement();
	}

	public ChildElement.ElementHandler ChildResolver
	{
		get { return childResolver; }
	}

	private ChildElement ResolveChild(string name)
	{
		// Only one child may exist. A second request throws, and an unrecognized name throws with
		// the name appended to the message.
		if (childElement != null)
			throw new Exception(TextLineFormatCollection.b("", 1));
		if (name == TextLineFormatCollection.b("", 1))
			childElement = ChildElement.ᜀ<FillStyle3>(TextLineFormatCollection.b("", 1), new FillStyle3());
		else if (name == TextLineFormatCollection.b("", 1))
			childElement = ChildElement.ᜀ<OutlineStyle>(TextLineFormatCollection.b("", 1), new OutlineStyle());
		else
			throw new Exception(TextLineFormatCollection.b("", 1) + name);
		return childElement;
	}

	public string Identifier
	{
		get { return refId; }
		set { refId = value; }
	}

	public string Description
	{
		get { return imageId; }
		set { imageId = value; }
	}

	public ChildElement ChildElement
	{
		get { return childElement; }
		// Assigning here bypasses the one-child check that ResolveChild enforces.
		set { childElement = value; }
	}

	public delegate void ValueNodeLoaded(RunProperties properties);

	public delegate void ValueNodeSaved(RunProperties properties);

	public delegate RunProperties ValueNodeCreator();
}
