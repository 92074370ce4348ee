using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Named format entry.
/// </summary>
internal class NamedFormatEntry : ChartElement
{
	internal string Name;

	internal IdValue FormatId;

	internal List<ExtensionList> Extensions;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal NamedFormatEntry()
	{
		Extensions = new List<ExtensionList>();
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		// Name is written as a string block before the id and the extension lists.
		vmethod_34(ElementIds.byte_641, Name);
		vmethod_36(ElementIds.byte_642, FormatId);
		this.vmethod_37<ExtensionList>(ElementIds.byte_643, Extensions);

		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlNode childNode in node)
		{
			string localName = childNode.LocalName;

			if (!(localName == "name"))
			{
				if (!(localName == "fmtId"))
				{
					if (localName == "extLst")
					{
						ExtensionList extension = new ExtensionList();
						extension.LoadFromXml(childNode);
						Extensions.Add(extension);
					}
				}
				else
				{
					FormatId = new IdValue();
					FormatId.LoadFromXml(childNode);
				}
			}
			else
			{
				// The name is taken from the val attribute of the name child; other attributes are
				// ignored.
				foreach (XmlAttribute attribute in childNode.Attributes)
				{
					string value = attribute.Value;
					if (attribute.LocalName == "val")
					{
						Name = value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Get named format entry as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");
		// Output reads the Name field filled by LoadFromXml.
		if (this.Name != null)
		{
			// A space or newline marks the element with xml:space preserve so the whitespace
			// survives a round trip.
			if (-1 != this.Name.IndexOf(' ') || -1 != this.Name.IndexOf('\n'))
			{
				this.stringBuilder_0.Append("<c:name xml:space=\"preserve\">");
			}
			else
			{
				this.stringBuilder_0.Append("<c:name>");
			}
			this.stringBuilder_0.Append(this.Name);
			this.stringBuilder_0.Append("</c:name>");
		}
		if (this.FormatId != null)
		{
			this.stringBuilder_0.Append(this.FormatId.ToXml("c:fmtId"));
		}
		// Several extLst children are kept and written back in load order, and null entries are
		// skipped.
		for (int i = 0; i < this.Extensions.Count; i++)
		{
			ExtensionList extension = this.Extensions[i];
			if (extension != null)
			{
				this.stringBuilder_0.Append(extension.ToXml("c:extLst"));
			}
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		return this.stringBuilder_0.ToString();
	}
}
