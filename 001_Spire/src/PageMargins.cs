/*
 * Keeps four float margins that round-trip through an XML element's attributes. ReadXml fills them
 * in ReadAttributes, then skips any child elements up to the element's end tag. WriteXml writes
 * back only the nonzero margins. In attributes, values are integers scaled by 1000, and ParseValue
 * and FormatValue convert between the two forms.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal partial class PageMargins : ElementBase
{
	private float left;
	private float top;
	private float right;
	private float bottom;

	public PageMargins(XmlReader reader)
		: base(reader)
	{
	}

	public PageMargins()
	{
	}

	public float Left
	{
		get { return left; }
		set { left = value; }
	}

	public float Top
	{
		get { return top; }
		set { top = value; }
	}

	public float Right
	{
		get { return right; }
		set { right = value; }
	}

	public float Bottom
	{
		get { return bottom; }
		set { bottom = value; }
	}

	protected override void ReadXml(XmlReader reader)
	{
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}

		bool skipped = false;
		while ((skipped && !reader.EOF) || reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				break;
			}

			skipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == TextLineFormatCollection.b("", 9))
			{
				continue;
			}

			string name = __nc2356069e9d1e79ca9243781(reader);
			if (name == null)
			{
				continue;
			}

			if (name == TextLineFormatCollection.b("", 9))
			{
				left = ParseValue(reader.Value);
			}
			else if (name == TextLineFormatCollection.b("", 9))
			{
				top = ParseValue(reader.Value);
			}
			else if (name == TextLineFormatCollection.b("", 9))
			{
				right = ParseValue(reader.Value);
			}
			else if (name == TextLineFormatCollection.b("", 9))
			{
				bottom = ParseValue(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// A value ending in '%' is parsed as a double with the sign stripped, so "25%" gives 25. Any
	/// other value is an integer divided by 1000, so "1500" gives 1.5. An empty string throws on
	/// the index lookup.
	/// </summary>
	private static float ParseValue(string value)
	{
		if (value[value.Length - 1] == '%')
		{
			return (float)XmlConvert.ToDouble(value.Substring(0, value.Length - 1));
		}
		return XmlConvert.ToInt32(value) / 1000f;
	}

	/// <summary>
	/// Scales by 1000 and rounds to the nearest integer, so 1.5 becomes "1500" and 0.0004 becomes
	/// "0". The percent form is never written back.
	/// </summary>
	private static string FormatValue(float value)
	{
		return XmlConvert.ToString((int)Math.Round((double)(value * 1000f)));
	}

	protected override void ResetValues()
	{
		left = 0f;
		top = 0f;
		right = 0f;
		bottom = 0f;
	}

	protected override void ResetState()
	{
	}

	protected override void ResetChildren()
	{
	}

	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		// Zero margins are left out, so reading the element back leaves them at 0.
		if (left != 0f)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 3), FormatValue(left));
		}
		if (top != 0f)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 3), FormatValue(top));
		}
		if (right != 0f)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 3), FormatValue(right));
		}
		if (bottom != 0f)
		{
			writer.WriteAttributeString(TextLineFormatCollection.b("", 3), FormatValue(bottom));
		}
		writer.WriteEndElement();
	}
}
