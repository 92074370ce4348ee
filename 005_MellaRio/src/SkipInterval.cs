/*
 * Holds an optional whole-number interval read from or written to a val attribute. It is used for
 * the axis tickLblSkip and tickMarkSkip elements. When no value is present, ToXml returns an empty
 * string, so the parent writes no element at all.
 */
using System.Drawing.Text;
using System.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class SkipInterval : ChartElement
{
	private long? value;

	internal SkipInterval()
	{
		// A new interval starts with no value, so ToXml writes nothing until a val is read or set.
		this.SetHasValue(false);
	}

	internal override byte[] GetBytes()
	{
		this.WriteInt64(ElementIds.SkipIntervalValue, this.value);
		return this.writer.ToArray();
	}

	/// <summary>
	/// The int is widened to long, and the has-value flag is raised. Returns this.
	/// </summary>
	internal SkipInterval SetValue(int interval)
	{
		this.SetHasValue(true);
		this.value = new long?((long)interval);
		return this;
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(xmlAttribute.Value))
			{
				this.SetHasValue(true);
				// long.Parse uses the current culture. It throws FormatException for non-numeric
				// text and OverflowException beyond the range of long.
				this.value = new long?(long.Parse(xmlAttribute.Value));
			}
		}
	}

	/// <summary>
	/// Builds into a fresh local StringBuilder instead of the inherited one. For example, value 3
	/// with c:tickLblSkip gives &lt;c:tickLblSkip val="3"/&gt;.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (this.HasValue())
		{
			stringBuilder.Append("<");
			stringBuilder.Append(elementName);
			stringBuilder.Append(" val=\"");
			stringBuilder.Append(this.value);
			stringBuilder.Append("\"");
			stringBuilder.Append("/>");
		}
		return stringBuilder.ToString();
	}
}
