/*
 * Carries one integer margin, 100 unless read otherwise, between this object and an attribute of a
 * named child element.
 */
using Spire.Presentation.Collections;

internal class MarginSettings
{
	#region Constants

	internal static string MarginElementName = TextLineFormatCollection.b("", 19);

	#endregion

	#region Fields

	internal int Margin = 100;

	#endregion

	#region Methods

	internal void ReadMargin (XmlElementNode element)
	{
		element = element.SelectSingleNode(MarginElementName, element.NamespaceURI);
		// If the attribute is missing, the fallback 100 applies, matching the field's initializer.
		this.Margin = element.GetAttribute(TextLineFormatCollection.b("", 2), "", 100);
	}

	internal void WriteMargin (XmlElementNode element)
	{
		element = element.AppendElement(MarginElementName, element.NamespaceURI);
		element.SetAttribute(TextLineFormatCollection.b("", 14), "", this.Margin, 100);
	}

	#endregion
}
