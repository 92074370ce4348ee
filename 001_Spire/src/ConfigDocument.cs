/*
 * Builds and reads an XML document of named, typed values. A static type registry, created once
 * and shared by every instance, is handed to the base class through Registry. WriteDeclaration
 * adds the XML declaration and a root element. WriteValue appends a property element under the
 * root, carrying id and name attributes and one typed child whose text encodes the value.
 * ReadTypedValue picks the parser from that child's local name and rebuilds the value.
 */
using System;
using System.Xml;

using Spire.Presentation.Collections;


internal partial class ConfigDocument : IXmlContainer
{
	static ConfigDocument()
	{
        // Static, so every ConfigDocument shares this registry and its NamedElement registration.
        typeRegistry = new TypeRegistry(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));

        typeRegistry.Register(NamedElement.MatchNames[0], typeof(NamedElement));
    }

	internal ConfigDocument(AllowedFormatType format)
		: base(format)
	{
		elements = new System.Collections.ArrayList();
	}

	internal ElementNode[] Elements
	{
		get
		{
			// ToArray(Type) copies into a new typed array, so editing the result leaves the list
			// unchanged; a non-ElementNode item makes it throw InvalidCastException.
			return (ElementNode[])elements.ToArray(typeof(ElementNode));
		}
	}

	internal void Finish()
	{
		ElementNode root = RootElement();
		root.Complete();
	}

	internal void WriteDeclaration()
	{
		// InsertBefore with a null reference node appends to the end of the child list, so the
		// declaration comes before the root element inserted next.
		this.InsertBefore(CreateXmlDeclaration(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), Spire.Presentation.Collections.TextLineFormatCollection.b("", 19)), null);
		XmlElement xmlElement = this.GetRegistry().CreateElement("", Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), this);
		this.InsertBefore(xmlElement, null);
		xmlElement.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), Spire.Presentation.Collections.TextLineFormatCollection.b("", 19));
	}

	/// <summary>
	/// Only string, int, double, float, DateTime and bool get a value child; for any other type, or
	/// null, the property element keeps its attributes but has no children.
	/// </summary>
	internal void WriteValue(int id, string name, object value)
	{
		ElementNode root = RootElement();
		ElementNode property = root.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
		property.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
		// XmlConvert gives a culture-independent id, so 1234 is written as "1234" with no group
		// separators.
		property.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), global::System.Xml.XmlConvert.ToString(id));
		property.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), name);
		if (value is string)
		{
			property.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)).InnerText = 
				(string)value;
		}
		else if (value is int)
		{
			property.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)).InnerText = 
				((int)value).ToString();
		}
		else if (value is double)
		{
			// Invariant culture keeps '.' as the decimal separator, so 1.5 becomes "1.5" under any
			// current culture, which matches the invariant parse in ReadTypedValue.
			property.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)).InnerText = 
				((double)value).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
		else if (value is float)
		{
			property.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)).InnerText = 
				((float)value).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
		else if (value is DateTime)
		{
			property.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)).InnerText = 
				BulletEntry.FormatDate((global::System.DateTime)value);
		}
		else if (value is bool)
		{
			// The bool becomes one of two fixed strings; ReadTypedValue case 2 yields true only
			// when the text equals its single comparison string.
			property.AppendElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)).InnerText = 
				((bool)value) ? Spire.Presentation.Collections.TextLineFormatCollection.b("", 11) : Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);
		}
	}

	internal string ReadValue(ElementNode node)
	{
		// XmlAttributeCollection's indexer returns null for a missing name, so this throws
		// NullReferenceException when the attribute is absent.
		return node.Attributes[Spire.Presentation.Collections.TextLineFormatCollection.b("", 1)].Value;
	}

	internal object ReadTypedValue(ElementNode node)
	{
		string value = node.Attributes[Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)].Value;
		
		// Stays an empty string when the child's local name is not in the lookup table.
		object result = "";
		XmlNode xmlNode = node.ChildNodes[0];
		
		string localName;
		if ((localName = xmlNode.LocalName) != null)
		{
			// Built lazily on the first call and kept in a static field, so later calls and other
			// instances reuse it.
			if (LookupTables.StringIndexTable019 == null)
			{
				LookupTables.StringIndexTable019 = new global::System.Collections.Generic.Dictionary<string, int>(6)
				{
					{ Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), 0 },
					{ Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), 1 },
					{ Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), 2 },
					{ Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), 3 },
					{ Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), 4 },
					{ Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), 5 }
				};
			}
			if (LookupTables.StringIndexTable019.TryGetValue(localName, out int index))
			{
				
				switch (index)
				{
				case 0:
					result = xmlNode.InnerText;
					break;
				case 1:
					// Parsed with the current culture and shifted to UTC, so the result's Kind is
					// Utc.
					result = (global::System.DateTime.Parse(xmlNode.InnerText, global::System.Globalization.CultureInfo.CurrentCulture, global::System.Globalization.DateTimeStyles.AdjustToUniversal));
					break;
				case 2:
					result = (xmlNode.InnerText == Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
					break;
				case 3:
					// Parses with the current culture, which matches the culture-default
					// int.ToString() used in WriteValue.
					result = int.Parse(xmlNode.InnerText);
					break;
				case 4:
					result = float.Parse(xmlNode.InnerText, global::System.Globalization.CultureInfo.InvariantCulture);
					break;
				case 5:
					result = (double.Parse(xmlNode.InnerText, global::System.Globalization.CultureInfo.InvariantCulture));
					break;
				}
				
			}
		}
		
		return result;
	}

	protected override TypeRegistry Registry
	{
		get
		{
			return typeRegistry;
		}
	}
}
