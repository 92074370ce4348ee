/*
 * Carries one integer scale, 100 unless read otherwise, to and from an attribute on a named child
 * element of the given node.
 */
using Spire.Presentation.Collections;

internal class ScaleSettings
{
	#region Constants

	internal static string ScaleElementName = TextLineFormatCollection.b("", 1);

	#endregion

	#region Fields

	internal int Scale = 100;

	#endregion

	#region Methods

	internal void ReadScale (XmlElementNode element)
	{
		element = element.SelectSingleNode(ScaleElementName, element.NamespaceURI);
		// A missing attribute yields the fallback 100, the same value the field starts with.
		this.Scale = element.GetAttribute(TextLineFormatCollection.b("", 11), "", 100);
	}

	internal void WriteScale (XmlElementNode element)
	{
		element = element.AppendElement(ScaleElementName, element.NamespaceURI);
		element.SetAttribute(TextLineFormatCollection.b("", 3), "", this.Scale, 100);
	}

	#endregion
}
