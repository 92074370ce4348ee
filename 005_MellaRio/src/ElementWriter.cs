/*
 * Turns typed .NET values into XML elements and attributes on top of XmlWriterCore, and skips
 * anything with no value so optional markup is left out. Element helpers write a start tag with a
 * single "val" attribute whose prefix is copied from the element name. Attribute helpers turn
 * ints, doubles, colours, dates and booleans into strings before calling WriteAttribute. How
 * booleans are spelled depends on two constructor flags: numeric "1"/"0" wins over "on"/"off",
 * which wins over "true"/"false". CopyXmlContent replays a separate XML stream onto the underlying
 * target, and a depth counter tracks nesting for callers that pair IncrementDepth with
 * DecrementDepth.
 */
using System;
using System.Drawing;

internal class ElementWriter : XmlWriterCore
{
	private readonly bool useOnOff;

	private readonly bool useNumeric;

	/// <summary>
	/// Nesting level, changed only through IncrementDepth and DecrementDepth; IsNested reports
	/// whether it is above zero.
	/// </summary>
	private int depth;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsNested()
	{
		return depth > 0;
	}

	/// <summary>
	/// Overload that leaves numeric booleans off, so attribute booleans use the on/off or
	/// true/false spelling.
	/// </summary>
	public ElementWriter(System.IO.Stream stream, System.Text.Encoding encoding, bool prettyPrint, bool onOff)
		: this(stream, encoding, prettyPrint, onOff, false)
	{
	}

	public ElementWriter(System.IO.Stream stream, System.Text.Encoding encoding, bool prettyPrint, bool onOff, bool numeric)
		: base(stream, encoding, prettyPrint)
	{
		useOnOff = onOff;
		useNumeric = numeric;
	}

	public ElementWriter(XmlTarget target, bool prettyPrint, bool onOff)
		: this(target, prettyPrint, onOff, false)
	{
	}

	public ElementWriter(XmlTarget target, bool prettyPrint, bool onOff, bool numeric)
		: base(target, prettyPrint)
	{
		useOnOff = onOff;
		useNumeric = numeric;
	}

	/// <summary>
	/// Picks an element writer by runtime type in this order: bool, string, int, Color, then
	/// anything else through ToString. A null value writes nothing.
	/// </summary>
	internal void WriteTypedValue(string name, object value)
	{
		if (value != null)
		{
			if (value is bool)
			{
				bool flag = (bool)value;
				WriteToggle(name, flag);
				return;
			}
			if (value is string)
			{
				string text = (string)value;
				WriteStringValue(name, text);
				return;
			}
			if (value is int)
			{
				int number = (int)value;
				WriteIntValue(name, number);
				return;
			}
			if (value is Color)
			{
				Color color = (Color)value;
				WriteColorValue(name, color);
				return;
			}
			string other = value.ToString();
			WriteStringValue(name, other);
		}
	}

	/// <summary>
	/// The value must be a boxed float, because the unboxing cast fails for any other type; null
	/// passes straight through. Convert.ToInt32 rounds halves to even, so 1.5f with factor 3 gives
	/// 4.5 and then 4.
	/// </summary>
	internal object ScaleValue(object value, float factor)
	{
		if (value == null)
		{
			return null;
		}
		return Convert.ToInt32((float)value * factor);
	}

	/// <summary>
	/// Writes the element with a val attribute carrying the name's prefix, so "w:jc" gets "w:val";
	/// a value that StringHelper.HasValue rejects produces no element.
	/// </summary>
	internal void WriteStringValue(string name, string value)
	{
		if (StringHelper.HasValue(value))
		{
			WriteStartElement(name);
			WriteAttribute(GetPrefix(name) + "val", value);
			WriteEndElement();
		}
	}

	/// <summary>
	/// Unlike WriteStringValue, only null is skipped, so an empty string still produces an element
	/// with an empty val.
	/// </summary>
	internal void WriteValueIfNotNull(string name, string value)
	{
		if (value != null)
		{
			WriteStartElement(name);
			WriteAttribute(GetPrefix(name) + "val", value);
			WriteEndElement();
		}
	}

	/// <summary>
	/// Throws instead of silently skipping when the value is missing.
	/// </summary>
	internal void WriteRequiredValue(string name, string value)
	{
		if (!StringHelper.HasValue(value))
		{
			throw new InvalidOperationException("Attempted to write a null or empty value, but it is required according to the schema.");
		}
		WriteStringValue(name, value);
	}

	internal void WriteColorValue(string name, Color color)
	{
		WriteStringValue(name, ColorHexFormatter.ToHex(color));
	}

	internal void WriteIntValue(string name, int value)
	{
		WriteStringValue(name, XmlConvertHelper.FormatInt(value));
	}

	/// <summary>
	/// Null or zero-length arrays write nothing.
	/// </summary>
	internal void WriteBytesValue(string name, byte[] bytes)
	{
		if (bytes != null && 0 < bytes.Length)
		{
			WriteStringValue(name, ColorHexFormatter.BytesToHex(bytes));
		}
	}

	/// <summary>
	/// Zero and negative numbers are skipped.
	/// </summary>
	internal void WriteIntIfPositive(string name, int value)
	{
		if (value > 0)
		{
			WriteStringValue(name, XmlConvertHelper.FormatInt(value));
		}
	}

	/// <summary>
	/// True becomes a bare empty element, while false is written out as val "off"; PartWriter
	/// overrides the false spelling.
	/// </summary>
	internal virtual void WriteToggle(string name, bool value)
	{
		if (value)
		{
			WriteEmptyElement(name);
		}
		else
		{
			WriteStringValue(name, "off");
		}
	}

	/// <summary>
	/// Writes only the true case; false leaves no element at all.
	/// </summary>
	internal void WriteTrueFlag(string name, bool value)
	{
		if (value)
		{
			WriteEmptyElement(name);
		}
	}

	internal void WriteIntIfChanged(string name, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			WriteIntValue(name, value);
		}
	}

	/// <summary>
	/// Opens, fills and closes the element in one call, or writes nothing when no value counts as
	/// present.
	/// </summary>
	internal void WriteOptionalElement(string name, params object[] pairs)
	{
		if (WriteStartElementIfAnyValue(name, pairs))
		{
			WriteEndElement();
		}
	}

	/// <summary>
	/// The pairs array alternates attribute name and value, and with an odd length the last entry
	/// is ignored by the integer division. The element opens if any value is non-null and not the
	/// empty string, so ("w:w", "", "w:type", "dxa") opens it. Each pair is then passed to
	/// WriteAttributeValue. When this returns true the caller must close the element.
	/// </summary>
	internal bool WriteStartElementIfAnyValue(string name, params object[] pairs)
	{
		int pairCount = pairs.Length / 2;
		bool hasValue = false;
		for (int i = 0; i < pairCount; i++)
		{
			object obj = pairs[i * 2 + 1];
			if (obj != null && (!(obj is string) || !((string)obj == "")))
			{
				hasValue = true;
			}
		}
		if (!hasValue)
		{
			return false;
		}
		WriteStartElement(name);
		for (int j = 0; j < pairCount; j++)
		{
			string attributeName = (string)pairs[j * 2];
			object attributeValue = pairs[j * 2 + 1];
			WriteAttributeValue(attributeName, attributeValue);
		}
		return true;
	}

	/// <summary>
	/// Skips null and any value that Equals the default, so equality follows the value's own
	/// Equals.
	/// </summary>
	internal void WriteIfDifferent(string name, object value, object defaultValue)
	{
		if (value != null && !value.Equals(defaultValue))
		{
			WriteFlexibleAttribute(name, value);
		}
	}

	/// <summary>
	/// Rewinds the stream first, so a stream already read to its end is still copied from the
	/// start. Element and attribute prefixes found in the target's namespace table are mapped to
	/// its URIs, and the rest keep the reader's URI. Node types other than elements, text,
	/// significant whitespace and end tags are dropped.
	/// </summary>
	internal void CopyXmlContent(System.IO.Stream stream)
	{
		stream.Position = 0L;
		System.Xml.XmlReader xmlReader = CharClassifier.CreateXmlReader(stream);
		while (xmlReader.Read())
		{
			switch (xmlReader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				if (Target().Namespaces().ContainsKey(xmlReader.Prefix))
				{
					Target().WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, Target().Namespaces()[xmlReader.Prefix]);
				}
				else
				{
					Target().WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
				}
				if (xmlReader.HasAttributes)
				{
					while (xmlReader.MoveToNextAttribute())
					{
						// Attributes with the xmlns prefix are namespace declarations and are not
						// copied as ordinary attributes.
						if (!(xmlReader.Prefix == "xmlns"))
						{
							if (Target().Namespaces().ContainsKey(xmlReader.Prefix))
							{
								Target().WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, Target().Namespaces()[xmlReader.Prefix], xmlReader.Value);
							}
							else
							{
								Target().WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
							}
						}
					}
				}
				// Moves back from the last attribute to the element so that IsEmptyElement
				// describes the element itself; an empty element yields no EndElement node, so it
				// is closed here.
				xmlReader.MoveToElement();
				if (xmlReader.IsEmptyElement)
				{
					Target().WriteEndElement();
				}
				break;
			case System.Xml.XmlNodeType.Text:
				Target().WriteString(xmlReader.Value);
				break;
			case System.Xml.XmlNodeType.SignificantWhitespace:
				Target().WriteWhitespace(xmlReader.Value);
				break;
			case System.Xml.XmlNodeType.EndElement:
				Target().WriteEndElement();
				break;
			}
		}
	}

	/// <summary>
	/// Spells booleans as "t"/"f" and formats colours through ColorHelper2; all other types fall
	/// back to WriteAttributeValue.
	/// </summary>
	internal void WriteFlexibleAttribute(string name, object value)
	{
		if (value is bool)
		{
			WriteNonEmptyAttribute(name, (!(bool)value) ? "f" : "t");
		}
		else if (value is Color)
		{
			WriteNonEmptyAttribute(name, ColorHelper2.ToVmlColor((Color)value));
		}
		else
		{
			WriteAttributeValue(name, value);
		}
	}

	/// <summary>
	/// Writes "t" or "f" only when the value differs from its default.
	/// </summary>
	internal void WriteBoolIfChanged(string name, bool value, bool defaultValue)
	{
		if (value != defaultValue)
		{
			WriteAttribute(name, value ? "t" : "f");
		}
	}

	/// <summary>
	/// A short is widened to int. Strings, colours, dates and other types through ToString go to
	/// WriteNonEmptyAttribute. Booleans follow the writer's boolean spelling.
	/// </summary>
	internal void WriteAttributeValue(string name, object value)
	{
		if (value != null)
		{
			if (value is string)
			{
				string text = (string)value;
				WriteNonEmptyAttribute(name, text);
			}
			else if (value is int)
			{
				int number = (int)value;
				WriteIntAttribute(name, number);
			}
			else if (value is short)
			{
				short shortNumber = (short)value;
				WriteIntAttribute(name, shortNumber);
			}
			else if (value is double)
			{
				double doubleNumber = (double)value;
				WriteDoubleAttribute(name, doubleNumber);
			}
			else if (value is bool)
			{
				bool flag = (bool)value;
				WriteBooleanAttribute(name, flag);
			}
			else if (value is Color)
			{
				Color color = (Color)value;
				WriteNonEmptyAttribute(name, ColorHexFormatter.ToHex(color));
			}
			else if (value is DateTime)
			{
				DateTime dateTime = (DateTime)value;
				WriteNonEmptyAttribute(name, XmlConvertHelper.FormatDateTime(dateTime));
			}
			else
			{
				string other = value.ToString();
				WriteNonEmptyAttribute(name, other);
			}
		}
	}

	/// <summary>
	/// If both value and default are null, nothing is written.
	/// </summary>
	internal void WriteValueOrDefault(string name, object value, object defaultValue)
	{
		if (value == null)
		{
			value = defaultValue;
		}
		WriteAttributeValue(name, value);
	}

	internal void WriteNonEmptyAttribute(string name, string value)
	{
		if (StringHelper.HasValue(value))
		{
			WriteAttribute(name, value);
		}
	}

	internal void WriteStringIfChanged(string name, string value, string defaultValue)
	{
		// String inequality compares content, so an equal string built elsewhere still counts as
		// unchanged.
		if (value != defaultValue)
		{
			WriteNonEmptyAttribute(name, value);
		}
	}

	internal void WriteColorAttribute(string name, Color color)
	{
		WriteAttribute(name, ColorHexFormatter.ToHex(color));
	}

	internal void WriteIntAttribute(string name, int value)
	{
		WriteAttribute(name, XmlConvertHelper.FormatInt(value));
	}

	/// <summary>
	/// Unlike WriteBytesValue, this does no null or length check.
	/// </summary>
	internal void WriteBytesAttribute(string name, byte[] bytes)
	{
		WriteAttribute(name, ColorHexFormatter.BytesToHex(bytes));
	}

	internal void WriteDoubleAttribute(string name, double value)
	{
		WriteAttribute(name, XmlConvertHelper.FormatDouble(value));
	}

	/// <summary>
	/// Numeric spelling takes priority over on/off when both flags are set.
	/// </summary>
	internal virtual void WriteBooleanAttribute(string name, bool value)
	{
		if (useNumeric)
		{
			WriteAttribute(name, value ? "1" : "0");
		}
		else if (useOnOff)
		{
			WriteAttribute(name, value ? "on" : "off");
		}
		else
		{
			WriteAttribute(name, value ? "true" : "false");
		}
	}

	/// <summary>
	/// Writes only true, using the same spelling priority as WriteBooleanAttribute.
	/// </summary>
	internal virtual void WriteFlagAttribute(string name, bool value)
	{
		if (value)
		{
			WriteAttribute(name, useNumeric ? "1" : (useOnOff ? "on" : "true"));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsStylesPart()
	{
		return false;
	}

	/// <summary>
	/// Turns false into null so that pair-based helpers such as WriteStartElementIfAnyValue treat
	/// it as absent.
	/// </summary>
	protected static object BoxIfTrue(bool value)
	{
		if (!value)
		{
			return null;
		}
		return value;
	}

	/// <summary>
	/// Returns the text up to and including the first colon: "w:b" gives "w:", while "b" or ":b"
	/// give an empty prefix.
	/// </summary>
	internal static string GetPrefix(string name)
	{
		int index = name.IndexOf(':');
		if (index <= 0)
		{
			return "";
		}
		return name.Substring(0, index + 1);
	}

	/// <summary>
	/// Writes the value as a width with type "dxa"; empty values write nothing.
	/// </summary>
	internal void WriteTwipsValue(string name, string value)
	{
		if (StringHelper.HasValue(value))
		{
			WriteWidthAndType(name, value, "dxa");
		}
	}

	protected void WriteWidthAndType(string name, string width, string type)
	{
		WriteOptionalElement(name, "w:w", width, "w:type", type);
	}

	/// <summary>
	/// The container opens when at least one side has a value, and each side is written separately
	/// so empty sides are left out.
	/// </summary>
	internal void WriteMarginsElement(string name, string top, string left, string bottom, string right)
	{
		if (StringHelper.HasValue(top) || StringHelper.HasValue(left) || StringHelper.HasValue(bottom) || StringHelper.HasValue(right))
		{
			WriteStartElement(name);
			WriteTwipsValue("w:top", top);
			WriteTwipsValue("w:left", left);
			WriteTwipsValue("w:bottom", bottom);
			WriteTwipsValue("w:right", right);
			WriteEndElement();
		}
	}

	/// <summary>
	/// Only trailing commas are trimmed: "1" and "" give "1", but "" and "2" give ",2".
	/// </summary>
	internal void WriteCoordinatePair(string name, string x, string y)
	{
		WriteNonEmptyAttribute(name, $"{x},{y}".TrimEnd(','));
	}

	/// <summary>
	/// Inner gaps stay: "1", "", "3" gives "1,,3", while "1", "", "" gives "1".
	/// </summary>
	internal void WriteCoordinateTriple(string name, string x, string y, string z)
	{
		WriteNonEmptyAttribute(name, $"{x},{y},{z}".TrimEnd(','));
	}

	internal void IncrementDepth()
	{
		depth++;
	}

	internal void DecrementDepth()
	{
		depth--;
	}
}
