using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// ChartX_AlternateContent.
/// </summary>
internal class AlternateContent : ChartElement
{
	internal List<AlternateChoice> Choices;

	internal AlternateFallback Fallback;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal AlternateContent()
	{
		Choices = new List<AlternateChoice>();
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		this.vmethod_37<AlternateChoice>(ElementIds.byte_647, Choices);
		vmethod_36(ElementIds.byte_648, Fallback);

		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		// A node with no children returns before base loading, so an empty element takes nothing
		// from the base class.
		if (!node.HasChildNodes)
		{
			return;
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			string localName = childNode.LocalName;
			// Names are compared case-sensitively; every Choice is kept in order, while only the
			// last Fallback is kept.
			if ("Choice" == localName)
			{
				AlternateChoice choice = new AlternateChoice();
				choice.LoadFromXml(childNode);
				Choices.Add(choice);
			}
			else if ("Fallback" == localName)
			{
				Fallback = new AlternateFallback();
				Fallback.LoadFromXml(childNode);
			}
		}
	}

	/// <summary>
	/// Get AlternateContent as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");
		// Choices are written before the Fallback, which is the order the markup-compatibility
		// content needs.
		for (int i = 0; i < this.Choices.Count; i++)
		{
			AlternateChoice choice = this.Choices[i];
			if (choice != null)
			{
				this.stringBuilder_0.Append(choice.ToXml("mc:Choice"));
			}
		}
		if (this.Fallback != null)
		{
			this.stringBuilder_0.Append(this.Fallback.ToXml("mc:Fallback"));
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		return this.stringBuilder_0.ToString();
	}
}
