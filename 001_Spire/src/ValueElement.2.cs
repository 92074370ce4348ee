/*
 * Reads and writes one XML element that holds an optional ValueKind attribute and at most one
 * SoundEffect child. Parsing walks the attributes, then the child nodes up to the element's own
 * end tag, keeping only one recognised child name. Writing emits the attribute only when it is not
 * None, followed by the child. The two handler delegates bound in InitializeHandlers let outside
 * code create or replace the child through CreateChild and SetChild.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class ValueElement : XmlElementBase2
{
	public delegate ValueElement ItemFactory();
	public delegate void ItemHandler(ValueElement element);
	public delegate void ItemCallback(ValueElement element);

	public const ValueKind DefaultValue = ValueKind.None;

	private ValueKind valueKind;

	private SoundEffect child;

	private SoundEffect.SoundStartHandler changeHandler;

	private SoundEffect.SoundEndHandler saveHandler;

	protected override void ReadXml(XmlReader reader)
	{
		string text = reader.LocalName;
		ReadAttributes(reader);
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (!reader.EOF)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					if (localName == TextLineFormatCollection.DecodeString("", 16))
					{
						child = new SoundEffect(reader);
					}
					else
					{
						// Skip already moves past the unknown element and its whole subtree, so
						// the loop continues without the extra Read below.
						reader.Skip();
						continue;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == text)
				{
					// Stops at the end tag whose local name matches the start tag, so nested
					// elements with other names do not end the loop.
					break;
				}
				reader.Read();
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		if (!reader.MoveToFirstAttribute())
		{
			reader.MoveToElement();
			return;
		}
		do
		{
			// Attributes with this prefix are ignored, and so is any attribute for which
			// GetLocalName returns null.
			if (reader.Prefix == TextLineFormatCollection.DecodeString("", 13))
			{
				continue;
			}
			string text = GetLocalName(reader);
			if (text == null)
			{
				continue;
			}
			if (text == TextLineFormatCollection.DecodeString("", 13))
			{
				valueKind = ValueKindConverter.Parse(reader.Value);
			}
		}
		while (reader.MoveToNextAttribute());
		// Returns the reader to the element node so ReadXml can test IsEmptyElement and go on to
		// read the content.
		reader.MoveToElement();
	}

	public ValueElement(XmlReader reader)
		: base(reader)
	{
	}

	public ValueElement()
	{
	}

	protected override void ResetState()
	{
		valueKind = ValueKind.None;
	}

	protected override void InitializeHandlers()
	{
		changeHandler = CreateChild;
		saveHandler = SetChild;
	}

	protected override void PrepareDefaults()
	{
	}

	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		// None is the default value, so it is left out of the output instead of being written
		// explicitly.
		if (valueKind != ValueKind.None)
		{
			writer.WriteAttributeString(TextLineFormatCollection.DecodeString("", 18), ValueKindConverter.Format(valueKind));
		}
		if (child != null)
		{
			child.WriteXml(TextLineFormatCollection.DecodeString("", 18), writer, TextLineFormatCollection.DecodeString("", 18));
		}
		writer.WriteEndElement();
	}

	public SoundEffect.SoundStartHandler ChangeHandler()
	{
		return changeHandler;
	}

	public SoundEffect.SoundEndHandler SaveHandler()
	{
		return saveHandler;
	}

	private SoundEffect CreateChild()
	{
		// A second creation throws, so this path can create at most one child; SetChild replaces
		// the child without that check.
		if (child != null)
		{
			throw new Exception(TextLineFormatCollection.DecodeString("", 4));
		}
		child = new SoundEffect();
		return child;
	}

	private void SetChild(SoundEffect sound)
	{
		child = sound;
	}

	public ValueKind GetValue()
	{
		return valueKind;
	}

	public void SetValue(ValueKind newValue)
	{
		valueKind = newValue;
	}

	public SoundEffect Child()
	{
		return child;
	}
}
