/*
 * Holds five boolean flags of a chart element: chartObject, data, formatting, selection and
 * userInterface. LoadFromXml creates a BooleanValue for each matching child. ToXml writes the
 * flags that are set under "c:" tags in that fixed order. ToBytes writes each flag under its own
 * ElementIds tag, byte_636 through byte_640.
 */
using System;
using System.Xml;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// ChartX_chartSpace.
/// </summary>
internal class ChartInterfaceState : ChartElement
{
	internal BooleanValue ChartObject;

	internal BooleanValue Data;

	internal BooleanValue Formatting;

	internal BooleanValue Selection;

	internal BooleanValue UserInterface;

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_636, ChartObject);
		vmethod_36(ElementIds.byte_637, Data);
		vmethod_36(ElementIds.byte_638, Formatting);
		vmethod_36(ElementIds.byte_639, Selection);
		vmethod_36(ElementIds.byte_640, UserInterface);

		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		// Enumerating the node walks its child nodes. The nested negated comparisons act as a
		// switch on the local name: unknown names are skipped, and a repeated flag keeps only the
		// last one read.
		foreach (XmlNode childNode in node)
		{
			string localName = childNode.LocalName;
			if (!(localName == "chartObject"))
			{
				if (!(localName == "data"))
				{
					if (!(localName == "formatting"))
					{
						if (!(localName == "selection"))
						{
							if (localName == "userInterface")
							{
								UserInterface = new BooleanValue();
								UserInterface.LoadFromXml(childNode);
							}
						}
						else
						{
							Selection = new BooleanValue();
							Selection.LoadFromXml(childNode);
						}
					}
					else
					{
						Formatting = new BooleanValue();
						Formatting.LoadFromXml(childNode);
					}
				}
				else
				{
					Data = new BooleanValue();
					Data.LoadFromXml(childNode);
				}
			}
			else
			{
				ChartObject = new BooleanValue();
				ChartObject.LoadFromXml(childNode);
			}
		}
	}

	/// <summary>
	/// Get chart space as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		// A new StringBuilder is made on each call rather than using the inherited
		// stringBuilder_0, so the result holds only the markup built in this call. A flag left
		// null is omitted entirely.
		StringBuilder builder = new StringBuilder();
		builder.Append("<");
		builder.Append(name);
		builder.Append(">");
		if (ChartObject != null)
		{
			builder.Append(ChartObject.ToXml("c:chartObject"));
		}
		if (Data != null)
		{
			builder.Append(Data.ToXml("c:data"));
		}
		if (Formatting != null)
		{
			builder.Append(Formatting.ToXml("c:formatting"));
		}
		if (Selection != null)
		{
			builder.Append(Selection.ToXml("c:selection"));
		}
		if (UserInterface != null)
		{
			builder.Append(UserInterface.ToXml("c:userInterface"));
		}
		builder.Append("</");
		builder.Append(name);
		builder.Append(">");

		return builder.ToString();
	}
}
