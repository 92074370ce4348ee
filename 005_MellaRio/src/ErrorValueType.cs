/*
 * Converts an error-bar value type between five XML tokens ("cust", "fixedVal", "percentage",
 * "stdDev", "stdErr") and the StretchMode members Item0 to Item4, in that order. Parsing, setting
 * from a byte and formatting all use the same one-to-one mapping, and a recognised value calls
 * method_6(true). ToXmlString writes the val attribute only when method_7() is true. ToBinary
 * stores the value as a byte under its own ElementIds tag.
 */
using System.Runtime.CompilerServices;

internal class ErrorValueType : ChartElement
{
	internal StretchMode valueType;

	internal ErrorValueType()
	{
	}

	/// <summary>
	/// The enum is cast to byte, so the binary form holds only its underlying numeric value.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_29(ElementIds.byte_329, (byte)valueType);
		return class61_0.method_92();
	}

	/// <summary>
	/// Accepts only the five listed StretchMode members after the cast; any other byte leaves
	/// valueType and the flag unchanged. Returns this for chaining.
	/// </summary>
	internal ErrorValueType SetValueType(byte value)
	{
		switch ((StretchMode)value)
		{
			case StretchMode.Item0:
			{
				valueType = StretchMode.Item0;
				method_6(true);
				break;
			}
			case StretchMode.Item1:
			{
				valueType = StretchMode.Item1;
				method_6(true);
				break;
			}
			case StretchMode.Item2:
			{
				valueType = StretchMode.Item2;
				method_6(true);
				break;
			}
			case StretchMode.Item3:
			{
				valueType = StretchMode.Item3;
				method_6(true);
				break;
			}
			case StretchMode.Item4:
			{
				valueType = StretchMode.Item4;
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
	/// The tokens are tested in sequence, and "stdDev" maps to Item3. An unmatched or null string
	/// calls method_6(false) without touching valueType, and the method returns method_7().
	/// </summary>
	internal bool ParseValueType(string text)
	{
		if ("cust" == text)
		{
			valueType = StretchMode.Item0;
			method_6(true);
		}
		else if ("fixedVal" == text)
		{
			valueType = StretchMode.Item1;
			method_6(true);
		}
		else if ("percentage" == text)
		{
			valueType = StretchMode.Item2;
			method_6(true);
		}
		else if ("stdDev" == text)
		{
			valueType = StretchMode.Item3;
			method_6(true);
		}
		else if ("stdErr" == text)
		{
			valueType = StretchMode.Item4;
			method_6(true);
		}
		else
		{
			method_6(false);
		}
		return method_7();
	}

	/// <summary>
	/// Reverses the parse mapping, for example Item4 gives "stdErr". An unlisted value gives an
	/// empty string, which ToXmlString would write as val="".
	/// </summary>
	internal string FormatValueType(StretchMode value)
	{
		if (StretchMode.Item0 == value)
		{
			return "cust";
		}
		if (StretchMode.Item1 == value)
		{
			return "fixedVal";
		}
		if (StretchMode.Item2 == value)
		{
			return "percentage";
		}
		if (StretchMode.Item3 == value)
		{
			return "stdDev";
		}
		if (StretchMode.Item4 == value)
		{
			return "stdErr";
		}
		return string.Empty;
	}

	/// <summary>
	/// The val attribute is parsed whenever present. A bad token therefore calls method_6(false),
	/// and ToXmlString then omits val.
	/// </summary>
	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		System.Xml.XmlAttributeCollection attributes = node.Attributes;
		if (attributes != null)
		{
			System.Xml.XmlAttributeCollection xmlAttributeCollections = attributes;
			for (int i = 0; i < xmlAttributeCollections.Count; i++)
			{
				System.Xml.XmlAttribute item = xmlAttributeCollections[i];
				string value = item.Value;
				if (item.LocalName == "val")
				{
					ParseValueType(value);
				}
			}
		}
	}

	/// <summary>
	/// For valueType Item2 with the flag set, elementName "c:errValType" gives &lt;c:errValType
	/// val="percentage"/&gt;.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(FormatValueType(valueType));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
