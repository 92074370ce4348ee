using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// ChartX_pivotFmts.
/// </summary>
internal class PivotFormatList : ChartElement
{
	internal List<SeriesData> Pivots;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal PivotFormatList()
	{
		Pivots = new List<SeriesData>();
	}


	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		this.vmethod_37<SeriesData>(ElementIds.byte_622, Pivots);

		// Returns the whole shared builder buffer, so the pivot list is written as one tagged list
		// under its own element id.
		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		SeriesData item;
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			// Only pivotFmt children are kept; any other child element is skipped, and each match
			// is appended in document order.
			if (xmlNode.LocalName == "pivotFmt")
			{
				item = new SeriesData();
				item.LoadFromXml(xmlNode);
				Pivots.Add(item);
			}
		}
	}

	/// <summary>
	/// Get pivot formats as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		// The shared builder is appended to, not cleared, so output follows whatever it already
		// holds.
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");
		for (int i = 0; i < this.Pivots.Count; i++)
		{
			SeriesData pivot = this.Pivots[i];
			// Null entries in the list are skipped instead of written as empty elements.
			if (pivot != null)
			{
				this.stringBuilder_0.Append(pivot.ToXml("c:pivotFmt"));
			}
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		return this.stringBuilder_0.ToString();
	}
}
