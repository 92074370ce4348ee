/*
 * Converts a trendline kind between the XML tokens "exp", "linear", "log", "movingAvg", "poly" and
 * "power" and the PixelFormatKind members Item0 to Item5, in that order. SetKind (from a byte) and
 * ParseKind (from text) store only recognised values and call method_6(true) when they do.
 * ToXmlString writes the val attribute only when method_7() is true. The stored kind is written as
 * one byte in the binary form.
 */
using System.Runtime.CompilerServices;

internal class TrendlineType : ChartElement
{
	internal PixelFormatKind kind;

	internal TrendlineType()
	{
	}

	/// <summary>
	/// The enum is narrowed to a byte, so the binary form holds its underlying value.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_29(ElementIds.byte_309, (byte)kind);
		return class61_0.method_92();
	}

	/// <summary>
	/// Only the six listed members are accepted after casting the byte; any other value keeps kind
	/// and the flag as they were. Returns this so calls can be chained.
	/// </summary>
	internal TrendlineType SetKind(byte value)
	{
		switch ((PixelFormatKind)value)
		{
			case PixelFormatKind.Item0:
			{
				kind = PixelFormatKind.Item0;
				method_6(true);
				break;
			}
			case PixelFormatKind.Item1:
			{
				kind = PixelFormatKind.Item1;
				method_6(true);
				break;
			}
			case PixelFormatKind.Item2:
			{
				kind = PixelFormatKind.Item2;
				method_6(true);
				break;
			}
			case PixelFormatKind.Item3:
			{
				kind = PixelFormatKind.Item3;
				method_6(true);
				break;
			}
			case PixelFormatKind.Item4:
			{
				kind = PixelFormatKind.Item4;
				method_6(true);
				break;
			}
			case PixelFormatKind.Item5:
			{
				kind = PixelFormatKind.Item5;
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
	/// Tokens are compared exactly: "movingAvg" sets Item3, while "MovingAvg" or null calls
	/// method_6(false) and keeps the old kind. The method reports method_7().
	/// </summary>
	internal bool ParseKind(string text)
	{
		if ("exp" == text)
		{
			kind = PixelFormatKind.Item0;
			method_6(true);
		}
		else if ("linear" == text)
		{
			kind = PixelFormatKind.Item1;
			method_6(true);
		}
		else if ("log" == text)
		{
			kind = PixelFormatKind.Item2;
			method_6(true);
		}
		else if ("movingAvg" == text)
		{
			kind = PixelFormatKind.Item3;
			method_6(true);
		}
		else if ("poly" == text)
		{
			kind = PixelFormatKind.Item4;
			method_6(true);
		}
		else if ("power" == text)
		{
			kind = PixelFormatKind.Item5;
			method_6(true);
		}
		else
		{
			method_6(false);
		}
		return method_7();
	}

	/// <summary>
	/// Inverse of ParseKind: Item4 gives "poly", and an unlisted value gives an empty string.
	/// </summary>
	internal string FormatKind(PixelFormatKind value)
	{
		if (PixelFormatKind.Item0 == value)
		{
			return "exp";
		}
		if (PixelFormatKind.Item1 == value)
		{
			return "linear";
		}
		if (PixelFormatKind.Item2 == value)
		{
			return "log";
		}
		if (PixelFormatKind.Item3 == value)
		{
			return "movingAvg";
		}
		if (PixelFormatKind.Item4 == value)
		{
			return "poly";
		}
		if (PixelFormatKind.Item5 == value)
		{
			return "power";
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
			for (int i = 0; i < xmlAttributeCollections.Count; i++)
			{
				System.Xml.XmlAttribute item = xmlAttributeCollections[i];
				string value = item.Value;
				// Parsing happens only when a val attribute exists; without one, the previous kind
				// and flag remain.
				if (item.LocalName == "val")
				{
					ParseKind(value);
				}
			}
		}
	}

	/// <summary>
	/// With kind Item1 and the flag set, elementName "c:trendlineType" yields &lt;c:trendlineType
	/// val="linear"/&gt;. With the flag unset, the tag has no attribute.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(FormatKind(kind));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
