using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_tx.
/// </summary>
internal class StringValue2 : ChartElement
{
	private readonly byte blockMarker;

	internal string Value;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal StringValue2()
	{
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		vmethod_34(ElementIds.byte_646, Value);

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
			if (attribute.LocalName == "val")
			{
				// A present val attribute marks the element as set, even when its text is empty.
				method_6(true);
				Value = attribute.Value;
			}
		}
	}

	/// <summary>
	/// Get tx as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		// A null value omits the attribute, while an empty string still writes an empty val.
		if (this.Value != null)
		{
			this.stringBuilder_0.Append(" val=\"");
			this.stringBuilder_0.Append(string.IsNullOrEmpty(this.Value) ? "" : System.Security.SecurityElement.Escape(this.Value));
			this.stringBuilder_0.Append("\"");
		}
		this.stringBuilder_0.Append("/>");

		return this.stringBuilder_0.ToString();
	}

	internal void WriteValue(PacketBuffer buffer)
	{
		// The byte count is written after the marker, and the returned position is patched
		// afterwards with the length of what followed.
		int num = buffer.WriteByteMarker(this.blockMarker);
		buffer.WriteStringWithByteCount(this.Value);
		buffer.PatchOffset(num);
	}
}
