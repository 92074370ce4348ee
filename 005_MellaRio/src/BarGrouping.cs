/*
 * Holds a bar grouping as one of four DigestKind members, with percentStacked, clustered, standard
 * and stacked as the XML tokens. Each member also has a one-byte binary form, and the methods
 * convert in every direction between the token, the enum and the byte.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

internal class BarGrouping : ChartElement
{
	internal DigestKind Value;

	internal BarGrouping() : base()
	{
	}

	internal override byte[] ToBinary()
	{
		this.vmethod_29(ElementIds.byte_420, new byte?((byte)this.Value));
		return base.class61_0.method_92();
	}

	/// <summary>
	/// A byte is accepted only if it casts to one of the four members. Any other byte leaves both
	/// Value and method_6 untouched. The method returns this so the call can be chained after
	/// construction.
	/// </summary>
	internal BarGrouping SetFromByte(byte value)
	{
		DigestKind kind = (DigestKind)value;
		switch (kind)
		{
		case DigestKind.Item0:
			this.Value = DigestKind.Item0;
			base.method_6(true);
			break;
		default:
			if (kind == DigestKind.Item1)
			{
				this.Value = DigestKind.Item1;
				base.method_6(true);
			}
			else if (kind == DigestKind.Item2)
			{
				this.Value = DigestKind.Item2;
				base.method_6(true);
			}
			else if (kind == DigestKind.Item3)
			{
				this.Value = DigestKind.Item3;
				base.method_6(true);
			}
			break;
		}
		return this;
	}

	/// <summary>
	/// Tokens are compared exactly. For example, "Stacked" matches nothing, so method_6(false) runs
	/// and Value keeps what it held before.
	/// </summary>
	internal bool TryParseValue(string text)
	{
		base.method_6(true);
		if ("percentStacked" == text)
		{
			this.Value = DigestKind.Item0;
		}
		else if ("clustered" == text)
		{
			this.Value = DigestKind.Item1;
		}
		else if ("standard" == text)
		{
			this.Value = DigestKind.Item2;
		}
		else if ("stacked" == text)
		{
			this.Value = DigestKind.Item3;
		}
		else
		{
			base.method_6(false);
		}
		return base.method_7();
	}

	internal string ToAttributeValue(DigestKind grouping)
	{
		if (grouping == DigestKind.Item0)
		{
			return "percentStacked";
		}
		if (DigestKind.Item1 == grouping)
		{
			return "clustered";
		}
		if (DigestKind.Item2 == grouping)
		{
			return "standard";
		}
		if (DigestKind.Item3 == grouping)
		{
			return "stacked";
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
	/// val is written only when method_7 holds. Otherwise the output is a bare self-closing element
	/// such as &lt;c:grouping/&gt;.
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
