/*
 * Holds a bar direction as one of two EndianMode members and converts it between the XML tokens
 * bar and col, the enum, and a single byte for the binary form.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

internal class BarDirection : ChartElement
{
	internal EndianMode Value;

	internal BarDirection() : base()
	{
	}

	internal override byte[] ToBinary()
	{
		this.vmethod_29(ElementIds.byte_419, new byte?((byte)this.Value));
		return base.class61_0.method_92();
	}

	/// <summary>
	/// Only the exact, case-sensitive tokens are accepted. Any other text, including null or empty,
	/// leaves Value unchanged and calls method_6(false), and the method returns whatever method_7
	/// then reports.
	/// </summary>
	internal bool TryParseValue(string text)
	{
		base.method_6(true);
		if ("bar" == text)
		{
			this.Value = EndianMode.Item0;
		}
		else if ("col" == text)
		{
			this.Value = EndianMode.Item1;
		}
		else
		{
			base.method_6(false);
		}
		return base.method_7();
	}

	internal string ToAttributeValue(EndianMode direction)
	{
		if (direction == EndianMode.Item0)
		{
			return "bar";
		}
		if (EndianMode.Item1 == direction)
		{
			return "col";
		}
		return string.Empty;
	}

	internal override void ReadXml(XmlNode node)
	{
		base.vmethod_7(node);
		XmlAttributeCollection attributes = node.Attributes;
		foreach (XmlAttribute attribute in attributes)
		{
			string value = attribute.Value;
			string localName = attribute.LocalName;
			if (localName == "val")
			{
				this.TryParseValue(value);
			}
		}
	}

	internal override string ToXmlString(string elementName)
	{
		base.stringBuilder_0.Append("<");
		base.stringBuilder_0.Append(elementName);
		if (base.method_7())
		{
			base.stringBuilder_0.Append(" val=\"");
			base.stringBuilder_0.Append(this.ToAttributeValue(this.Value));
			base.stringBuilder_0.Append("\"");
		}
		base.stringBuilder_0.Append("/>");
		return base.stringBuilder_0.ToString();
	}

	/// <summary>
	/// This reverses ToBinary's byte cast. For example, col becomes Item1, is written as
	/// (byte)Item1, and comes back here as Item1. A byte that matches neither member changes
	/// nothing, and the method returns this so the call can be chained.
	/// </summary>
	internal BarDirection SetFromByte(byte value)
	{
		EndianMode kind = (EndianMode)value;
		switch (kind)
		{
		case EndianMode.Item0:
			this.Value = EndianMode.Item0;
			base.method_6(true);
			break;
		default:
			if (kind == EndianMode.Item1)
			{
				this.Value = EndianMode.Item1;
				base.method_6(true);
			}
			break;
		}
		return this;
	}
}
