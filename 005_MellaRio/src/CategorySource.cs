/*
 * Reads, writes and serialises a holder for five optional child parts: a multi-level string
 * reference, a numeric literal, a numeric reference, a string literal and a string reference.
 * LoadFromXml fills a field for each child element it recognises and leaves the rest null.
 * ToXmlString writes back only the non-null fields, in a fixed order and with the c: prefix.
 * ToBinary hands the same five fields, each paired with its own ElementIds tag, to the inherited
 * binary writer. Nothing in the class stops more than one of the five from being set at once.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class CategorySource : ChartElement
{
	internal MultiLevelStringReference MultiLevelStringRef;

	internal NumericLiteral NumericLiteral;

	internal NumericReference NumericReference;

	internal StringCache StringLiteralData;

	internal StringReference StringRef;

	internal CategorySource()
	{
	}

	/// <summary>
	/// Calls vmethod_36 once per field, in declaration order, with each field's own tag, whether or
	/// not the field is null; class61_0.method_92() then supplies the returned bytes.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_36(ElementIds.byte_342, MultiLevelStringRef);
		vmethod_36(ElementIds.byte_343, NumericLiteral);
		vmethod_36(ElementIds.byte_344, NumericReference);
		vmethod_36(ElementIds.byte_345, StringLiteralData);
		vmethod_36(ElementIds.byte_346, StringRef);
		return class61_0.method_92();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		// The base class processes the node first; only child elements are examined below.
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		if (childNodes != null)
		{
			XmlNodeList xmlNodeLists = childNodes;
			for (int i = 0; i < xmlNodeLists.Count; i++)
			{
				XmlNode item = xmlNodeLists[i];
				string localName = item.LocalName;
				// Children are matched by LocalName, so the incoming prefix is ignored. A repeated
				// child creates a new object that replaces the earlier one, so the last occurrence
				// wins.
				if (localName != null)
				{
					if (localName == "multiLvlStrRef")
					{
						MultiLevelStringRef = new MultiLevelStringReference();
						MultiLevelStringRef.LoadFromXml(item);
						continue;
					}
					else if (localName == "numLit")
					{
						NumericLiteral = new NumericLiteral();
						NumericLiteral.LoadFromXml(item);
						continue;
					}
					else if (localName == "numRef")
					{
						NumericReference = new NumericReference();
						NumericReference.LoadFromXml(item);
						continue;
					}
					else if (localName == "strLit")
					{
						// The string literal is read through StringCache.ReadXml, not LoadFromXml
						// as the other children are.
						StringLiteralData = new StringCache();
						StringLiteralData.ReadXml(item);
						continue;
					}
					else
					{
						if (localName == "strRef")
						{
							StringRef = new StringReference();
							StringRef.ReadXml(item);
							continue;
						}
						else
						{
							// Unrecognised child elements are skipped without error.
							continue;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Appends to the inherited stringBuilder_0 and returns its whole contents. If every field is
	/// null, the result is only the empty pair of tags, e.g. &lt;c:x&gt;&lt;/c:x&gt; for
	/// elementName "c:x".
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (MultiLevelStringRef != null)
		{
			stringBuilder_0.Append(MultiLevelStringRef.ToXmlString("c:multiLvlStrRef"));
		}
		if (NumericLiteral != null)
		{
			stringBuilder_0.Append(NumericLiteral.ToXmlString("c:numLit"));
		}
		if (NumericReference != null)
		{
			stringBuilder_0.Append(NumericReference.ToXmlString("c:numRef"));
		}
		if (StringLiteralData != null)
		{
			stringBuilder_0.Append(StringLiteralData.ToXml("c:strLit"));
		}
		if (StringRef != null)
		{
			stringBuilder_0.Append(StringRef.ToXml("c:strRef"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
