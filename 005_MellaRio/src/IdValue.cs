using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_fmbId.
/// </summary>
internal class IdValue : ChartElement
{
	internal int? Value;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal IdValue()
	{
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		class61_0.BeginTaggedBlock(ElementIds.byte_58);
		// Value must be set before this call; a null Value throws InvalidOperationException.
		class61_0.WriteInt32(Value.Value);
		class61_0.EndTaggedBlock();

		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string value = attribute.Value;
			// An empty or missing val leaves Value null and the element unmarked; int.Parse throws
			// on text that is not an integer.
			if (attribute.LocalName == "val" && !string.IsNullOrEmpty(value))
			{
				method_6(true);
				Value = int.Parse(value);
			}
		}
	}

	/// <summary>
	/// Get fmbId as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		// With no value only the bare element is written, for example a name with no val
		// attribute.
		if (this.Value.HasValue)
		{
			this.stringBuilder_0.Append(" val=\"");
			this.stringBuilder_0.Append(this.Value);
			this.stringBuilder_0.Append("\"");
		}
		this.stringBuilder_0.Append("/>");

		return this.stringBuilder_0.ToString();
	}
}
