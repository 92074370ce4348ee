/*
 * Holds a bar shape chosen from cone, coneToMax, box, cylinder, pyramid and pyramidToMax, stored
 * as six FrameRate members. The methods convert it between the XML val token, the enum and a
 * one-byte binary value.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

internal class ChartShape : ChartElement
{
	internal FrameRate Value;

	internal ChartShape() : base()
	{
	}

	internal override byte[] ToBinary()
	{
		this.vmethod_29(ElementIds.byte_435, new byte?((byte)this.Value));
		return base.class61_0.method_92();
	}

	/// <summary>
	/// The byte is cast to FrameRate and kept only if it equals one of the six members, in which
	/// case method_6(true) is also called. Any other byte leaves the object unchanged. The method
	/// returns this either way.
	/// </summary>
	internal ChartShape SetFromByte(byte value)
	{
		FrameRate kind = (FrameRate)value;
		switch (kind)
		{
		case FrameRate.Item0:
			this.Value = FrameRate.Item0;
			base.method_6(true);
			break;
		default:
			if (kind == FrameRate.Item1)
			{
				this.Value = FrameRate.Item1;
				base.method_6(true);
			}
			else if (kind == FrameRate.Item2)
			{
				this.Value = FrameRate.Item2;
				base.method_6(true);
			}
			else if (kind == FrameRate.Item3)
			{
				this.Value = FrameRate.Item3;
				base.method_6(true);
			}
			else if (kind == FrameRate.Item4)
			{
				this.Value = FrameRate.Item4;
				base.method_6(true);
			}
			else if (kind == FrameRate.Item5)
			{
				this.Value = FrameRate.Item5;
				base.method_6(true);
			}
			break;
		}
		return this;
	}

	/// <summary>
	/// For example, "pyramid" sets Item4 and leaves the earlier method_6(true) in place. "sphere"
	/// matches nothing, so Value keeps its previous member and method_6(false) follows.
	/// </summary>
	internal bool TryParseValue(string text)
	{
		base.method_6(true);
		if ("cone" == text)
		{
			this.Value = FrameRate.Item0;
		}
		else if ("coneToMax" == text)
		{
			this.Value = FrameRate.Item1;
		}
		else if ("box" == text)
		{
			this.Value = FrameRate.Item2;
		}
		else if ("cylinder" == text)
		{
			this.Value = FrameRate.Item3;
		}
		else if ("pyramid" == text)
		{
			this.Value = FrameRate.Item4;
		}
		else if ("pyramidToMax" == text)
		{
			this.Value = FrameRate.Item5;
		}
		else
		{
			base.method_6(false);
		}
		return base.method_7();
	}

	/// <summary>
	/// This is the inverse of TryParseValue. A member outside the six returns an empty string.
	/// </summary>
	internal string ToAttributeValue(FrameRate shape)
	{
		if (shape == FrameRate.Item0)
		{
			return "cone";
		}
		if (FrameRate.Item1 == shape)
		{
			return "coneToMax";
		}
		if (FrameRate.Item2 == shape)
		{
			return "box";
		}
		if (FrameRate.Item3 == shape)
		{
			return "cylinder";
		}
		if (FrameRate.Item4 == shape)
		{
			return "pyramid";
		}
		if (FrameRate.Item5 == shape)
		{
			return "pyramidToMax";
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

	/// <summary>
	/// val is written only when method_7 holds. Otherwise a bare self-closing element is produced.
	/// </summary>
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
}
