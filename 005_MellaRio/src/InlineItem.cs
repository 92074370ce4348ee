/*
 * Models inline text content with three parts: an abstract item holding a Text string; a wrapper
 * that picks a concrete item from an XML element's local name and forwards all output to it; and
 * concrete items for fields, line breaks and raw math markup. Each concrete item reads its own
 * XML, writes XML through the inherited stringBuilder_0, and writes a tagged binary block through
 * class61_0. RawContent keeps XML text and bytes as two cached forms and fills whichever is
 * missing through BinaryTextConverter.
 */
using System.Xml;

internal abstract class InlineItem : ChartElement
{
	internal string Text;

	internal virtual string GetText()
	{
		return Text;
	}

	internal virtual void SetText(string value)
	{
		Text = value;
	}

	protected InlineItem()
	{
	}

	protected InlineItem(string elementName)
		: base(elementName)
	{
	}

	protected InlineItem(string elementName, string elementNamespace)
		: base(elementName, elementNamespace)
	{
	}
}
internal class TextItem2 : InlineItem
{
	internal InlineItem Content;

	internal TextItem2()
	{
	}

	internal TextItem2(string elementName)
		: base(elementName)
	{
	}

	internal TextItem2(string elementName, string elementNamespace)
		: base(elementName, elementNamespace)
	{
	}

	internal void SetContent(InlineItem content)
	{
		Content = content;
	}

	internal InlineItem GetContent()
	{
		return Content;
	}

	internal override void ReadXml(XmlNode node)
	{
		// Only r, fld, br and m choose a new Content. For any other name, an existing Content is
		// kept and read again, and a null one stays null.
		switch (node.LocalName)
		{
		case "r":
			Content = new TextRun("w:r");
			break;
		case "fld":
			Content = new TextField("w:fld");
			break;
		case "br":
			Content = new LineBreak("w:br");
			break;
		case "m":
			Content = new RawContent("w:m");
			break;
		}
		if (Content != null)
		{
			Content.ReadXml(node);
		}
	}

	internal override byte[] ToBytes()
	{
		if (Content != null)
		{
			return Content.ToBytes();
		}
		// A wrapper with no recognised child yields an empty array here, and ToXml and
		// GetContentText yield empty strings.
		return new byte[0];
	}

	internal string GetContentText()
	{
		if (Content != null)
		{
			return Content.vmethod_5();
		}
		return "";
	}

	internal override string ToXml(string tagName)
	{
		if (Content != null)
		{
			return Content.ToXml(tagName);
		}
		return "";
	}
}
internal class TextField : TextItem2
{
	internal string FieldId;

	internal string FieldType;

	internal RunProperties RunProps;

	internal ParagraphProperties ParaProps;

	internal TextField()
	{
	}

	internal TextField(string elementName)
		: base(elementName)
	{
	}

	internal TextField(string elementName, string elementNamespace)
		: base(elementName, elementNamespace)
	{
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<a:").Append(tagName);
		// A null FieldId or FieldType appends nothing, so the attribute is still written, with an
		// empty value.
		stringBuilder_0.Append(" id=\"").Append(FieldId).Append("\"");
		stringBuilder_0.Append(" type=\"").Append(FieldType).Append("\" >");
		if (RunProps != null)
		{
			stringBuilder_0.Append(RunProps.ToXml("a:rPr"));
		}
		if (ParaProps != null)
		{
			stringBuilder_0.Append(ParaProps.ToXml("a:pPr"));
		}
		if (!string.IsNullOrEmpty(Text))
		{
			stringBuilder_0.Append("<a:t>");
			// Escape replaces markup characters such as < and & with entities, so the text cannot
			// break the surrounding element.
			stringBuilder_0.Append(System.Security.SecurityElement.Escape(Text));
			stringBuilder_0.Append("</a:t>");
		}
		stringBuilder_0.Append("</a:fld>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "id":
				FieldId = attribute.Value;
				break;
			case "type":
				FieldType = attribute.Value;
				break;
			}
		}
		// Children other than rPr, pPr and t are skipped, and a repeated child replaces the
		// earlier value.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "rPr":
				RunProps = new RunProperties();
				RunProps.ReadXml(childNode);
				break;
			case "pPr":
				ParaProps = new ParagraphProperties("a:pPr");
				ParaProps.LoadXml(childNode);
				break;
			case "t":
				Text = childNode.InnerText;
				break;
			}
		}
	}

	internal override string GetText()
	{
		return Text;
	}

	internal override byte[] ToBytes()
	{
		// Block tag 2 marks a field: the three strings sit between the two marker bytes, then the
		// run and paragraph properties follow as child entries 0 and 1.
		class61_0.BeginTaggedBlock(2);
		class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		class61_0.WriteOptionalTaggedUnicode(0, FieldId);
		class61_0.WriteOptionalTaggedUnicode(1, FieldType);
		class61_0.WriteOptionalTaggedUnicode(2, Text);
		class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		method_10(0, RunProps);
		method_10(1, ParaProps);
		class61_0.EndTaggedBlock();
		return class61_0.GetTrimmedBuffer();
	}
}
internal class LineBreak : TextItem2
{
	internal RunProperties RunProps;

	internal LineBreak()
	{
	}

	internal LineBreak(string elementName)
		: base(elementName)
	{
	}

	internal LineBreak(string elementName, string elementNamespace)
		: base(elementName, elementNamespace)
	{
	}

	internal override void ReadXml(XmlNode node)
	{
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "rPr")
			{
				RunProps = new RunProperties();
				RunProps.ReadXml(childNode);
			}
		}
	}

	internal override string ToXml(string tagName)
	{
		// The element name is always a:br, whatever tagName is passed.
		stringBuilder_0.Append("<a:br>");
		if (RunProps != null)
		{
			stringBuilder_0.Append(RunProps.ToXml("a:rPr"));
		}
		stringBuilder_0.Append("</a:br>");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBytes()
	{
		// Block tag 3 marks a line break, with only the run properties as child 0.
		class61_0.BeginTaggedBlock(3);
		method_10(0, RunProps);
		class61_0.EndTaggedBlock();
		return class61_0.GetTrimmedBuffer();
	}
}
internal class RawContent : InlineItem
{
	internal byte[] Data;

	internal string Xml;

	private BinaryTextConverter converter;

	internal RawContent()
	{
	}

	internal RawContent(string elementName)
		: base(elementName)
	{
	}

	internal RawContent(string elementName, string elementNamespace)
		: base(elementName, elementNamespace)
	{
	}

	internal void SetData(byte[] data)
	{
		// Converts at once, so Xml stays matched to the new bytes.
		Data = data;
		converter = new BinaryTextConverter();
		Xml = converter.vmethod_3(Data);
	}

	internal override byte[] ToBytes()
	{
		// Cached bytes win; otherwise they are produced from Xml and kept.
		if (Data != null)
		{
			return Data;
		}
		converter = new BinaryTextConverter();
		Data = converter.vmethod_2(Xml);
		return Data;
	}

	internal override string ToXml(string tagName)
	{
		if (!string.IsNullOrEmpty(Xml))
		{
			// Only when Xml is null or empty are the bytes converted back to text.
			return WrapInMathContent(Xml);
		}
		converter = new BinaryTextConverter();
		Xml = converter.vmethod_3(Data);
		return WrapInMathContent(Xml);
	}

	internal override void ReadXml(XmlNode node)
	{
		// Bytes already set through SetData take precedence, so the node is then ignored.
		if (Data == null)
		{
			converter = new BinaryTextConverter();
			Xml = node.InnerXml;
			Data = converter.vmethod_2(Xml);
		}
	}

	private string WrapInMathContent(string content)
	{
		// The content goes inside an m:oMathPara under an mc:Choice that requires the a14
		// namespace, with an empty mc:Fallback.
		return "<mc:AlternateContent xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\"><mc:Choice xmlns:a14 =\"http://schemas.microsoft.com/office/drawing/2010/main\" Requires=\"a14\"><a14:m><m:oMathPara xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\">" + content + "</m:oMathPara></a14:m></mc:Choice><mc:Fallback></mc:Fallback></mc:AlternateContent>";
	}
}
