/*
 * Stores typed values in an XML document and reads them back. AppendValue writes one property
 * element per value and stores the value's .NET type through the local name of its child element.
 * ReadValue dispatches on that local name to parse the text back into the matching type. Both
 * handle the same six types: string, bool, int, float, double and DateTime. WriteHeader starts a
 * fresh document with a declaration and a root element. A static registry, handed out by Lookup,
 * maps the XmlTimingNode tag to its class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
internal partial class XmlValueWriter : global::XmlPart
{
	
	/// <summary>
	/// Runs once per process and registers a single default mapping, the first XmlTimingNode tag
	/// name, which Lookup shares with every instance.
	/// </summary>
	static XmlValueWriter()
	{
		
		XmlValueWriter.mappingTable = new global::ElementConstructorRegistry(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9));
		XmlValueWriter.mappingTable.RegisterDefault(global::XmlTimingNode.TagNames[0], typeof(global::XmlTimingNode));
	}

	internal XmlValueWriter(global::PresentationPackage package) : base(package)
	{
		
		// Starts empty. Children reads this list.
		this.nodeList = new ArrayList();
	}
	internal global::ElementNode[] Children()
	{
		// ToArray with a type copies the list into a typed array, so callers can change the array
		// without touching nodeList. An empty list gives a zero-length array, and any item that is
		// not an ElementNode makes it throw InvalidCastException.
		return (global::ElementNode[])this.nodeList.ToArray(typeof(global::ElementNode));
	}
	internal void Flush()
	{
		
		global::ElementNode root = this.hs();
		root.bbh();
	}
	/// <summary>
	/// Call this on an empty document. Both nodes are inserted with a null reference child, which
	/// appends them at the end, so the declaration comes first only if nothing precedes it.
	/// XmlDocument also allows only one document element, so a second call throws.
	/// </summary>
	internal void WriteHeader()
	{
		
		this.InsertBefore(this.CreateXmlDeclaration(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1)), null);
		XmlElement xmlElement = this.hp().CreateElement("", global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), this);
		this.InsertBefore(xmlElement, null);
		xmlElement.SetAttribute(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 1));
	}
	/// <summary>
	/// Creates one property element under the root and records the id and name as attributes.
	/// XmlConvert.ToString formats the id independently of culture. The type checks then run in
	/// order and the first match writes the value child. Any other type, including null, long or
	/// decimal, leaves the property with attributes but no value child.
	/// </summary>
	internal void AppendValue(int id, string name, object value)
	{
		
		global::ElementNode root = this.hs();
		global::ElementNode property = root.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
		property.SetAttribute(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
		property.SetAttribute(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::System.Xml.XmlConvert.ToString(id));
		property.SetAttribute(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), name);
		if (value is string)
		{
			property.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)).InnerText = (string)value;
			return;
		}
		if (value is bool)
		{
			global::ElementNode element = property.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
			// Only the first of these two constants is read back as true by ReadValue; any other
			// text becomes false.
			element.InnerText = (bool)value ? global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6) : global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
			return;
		}
		if (value is int)
		{
			int num = (int)value;
			property.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)).InnerText = num.ToString();
			return;
		}
		if (value is float)
		{
			float num2 = (float)value;
			// The invariant culture keeps '.' as the decimal separator: 1.5f is written as "1.5"
			// even under a culture that uses a comma, so ReadValue's invariant float.Parse reads
			// it back.
			property.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)).InnerText = num2.ToString(System.Globalization.CultureInfo.InvariantCulture);
			return;
		}
		if (value is double)
		{
			double num3 = (double)value;
			property.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)).InnerText = num3.ToString(System.Globalization.CultureInfo.InvariantCulture);
			return;
		}
		if (value is DateTime)
		{
			property.__n7902699be42c8a8e46fbbb45(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 6)).InnerText = global::CorePropertiesDocument.__n5feceb66ffc86f38d952786c((DateTime)value);
		}
	}
	/// <summary>
	/// Returns the value of one attribute of the node, selected by a name constant.
	/// </summary>
	internal string GetTypeName(global::ElementNode node)
	{
		return node.Attributes[global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19)].Value;
	}
	/// <summary>
	/// Dispatches on the local name of the first child node only. The result starts as an empty
	/// string, so an unrecognized local name returns "" rather than null.
	/// </summary>
	internal object ReadValue(global::ElementNode node)
	{
		string value = node.Attributes[global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19)].Value;
		object result = "";
		XmlNode xmlNode = node.ChildNodes[0];
		string localName;
		if ((localName = xmlNode.LocalName) != null)
		{
			// Built lazily on the first call and kept in a static field of AttributeLookup, so
			// later calls reuse the same six-entry table.
			if (global::AttributeLookup.aaov == null)
			{
				Dictionary<string, int> lookup = new Dictionary<string, int>(6);
				lookup.Add(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 0);
				lookup.Add(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 1);
				lookup.Add(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 2);
				lookup.Add(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 3);
				lookup.Add(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 4);
				lookup.Add(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 5);
				global::AttributeLookup.aaov = lookup;
			}
			int num;
			if (global::AttributeLookup.aaov.TryGetValue(localName, out num))
			{
				switch (num)
				{
				case 0:
					result = xmlNode.InnerText;
					break;
				case 1:
					// Parses with the current culture, then AdjustToUniversal converts the parsed
					// time to UTC before it is returned.
					result = global::System.DateTime.Parse(xmlNode.InnerText, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
					break;
				case 2:
					result = (xmlNode.InnerText == global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
					break;
				case 3:
					// int.Parse throws FormatException for non-numeric text and OverflowException
					// for values outside the Int32 range.
					result = int.Parse(xmlNode.InnerText);
					break;
				case 4:
					result = float.Parse(xmlNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case 5:
					result = double.Parse(xmlNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
					break;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the static registry, so every instance resolves tag names through the same mapping.
	/// </summary>
	protected override global::ElementConstructorRegistry Lookup()
	{
		return global::XmlValueWriter.mappingTable;
	}
}
