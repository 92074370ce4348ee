/*
 * Converts an error-bar type between the XML tokens "both", "minus" and "plus" and the ScaleMode
 * values Item0, Item1 and Item2. Parsing or setting a recognised value stores it and calls
 * method_6(true). ToXmlString consults method_7() to decide whether to write the val attribute at
 * all. The stored value is also written as a single byte for the binary form.
 */
using System.Runtime.CompilerServices;

internal class ErrorBarType2 : ChartElement
{
	internal ScaleMode barType;

	internal ErrorBarType2()
	{
	}

	internal override byte[] ToBinary()
	{
		vmethod_29(ElementIds.byte_328, (byte)barType);
		return class61_0.method_92();
	}

	/// <summary>
	/// Casts the byte to ScaleMode. Only the three listed members are accepted, and any other byte
	/// leaves barType and the flag untouched. Returns this so calls can be chained.
	/// </summary>
	internal ErrorBarType2 SetBarType(byte value)
	{
		switch ((ScaleMode)value)
		{
			case ScaleMode.Item0:
			{
				barType = ScaleMode.Item0;
				method_6(true);
				break;
			}
			case ScaleMode.Item1:
			{
				barType = ScaleMode.Item1;
				method_6(true);
				break;
			}
			case ScaleMode.Item2:
			{
				barType = ScaleMode.Item2;
				method_6(true);
				break;
			}
			default:
			{
				break;
			}
		}

		return this;
	}

	/// <summary>
	/// "minus" stores Item1 and calls method_6(true). Unknown or null text calls method_6(false)
	/// and keeps the previous barType. The return value is method_7(), the same check ToXmlString
	/// uses.
	/// </summary>
	internal bool ParseBarType(string text)
	{
		if ("both" == text)
		{
			barType = ScaleMode.Item0;
			method_6(true);
		}
		else if ("minus" == text)
		{
			barType = ScaleMode.Item1;
			method_6(true);
		}
		else if ("plus" == text)
		{
			barType = ScaleMode.Item2;
			method_6(true);
		}
		else
		{
			method_6(false);
		}
		return method_7();
	}

	/// <summary>
	/// Exact inverse of ParseBarType for the three members: FormatBarType(Item2) returns "plus".
	/// Any other value yields an empty string.
	/// </summary>
	internal string FormatBarType(ScaleMode value)
	{
		if (ScaleMode.Item0 == value)
		{
			return "both";
		}
		if (ScaleMode.Item1 == value)
		{
			return "minus";
		}
		if (ScaleMode.Item2 == value)
		{
			return "plus";
		}
		return string.Empty;
	}

	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		System.Xml.XmlAttributeCollection attributes = node.Attributes;
		if (attributes != null)
		{
			System.Xml.XmlAttributeCollection xmlAttributeCollections = attributes;
			// If the val attribute is missing, ParseBarType is never called, so barType and the
			// flag keep whatever they held before.
			for (int i = 0; i < xmlAttributeCollections.Count; i++)
			{
				System.Xml.XmlAttribute item = xmlAttributeCollections[i];
				string value = item.Value;
				if (item.LocalName == "val")
				{
					ParseBarType(value);
				}
			}
		}
	}

	/// <summary>
	/// Produces a self-closing tag. With method_7() true and barType Item0, elementName
	/// "c:errBarType" gives &lt;c:errBarType val="both"/&gt;; otherwise the tag has no attribute.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(FormatBarType(barType));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
