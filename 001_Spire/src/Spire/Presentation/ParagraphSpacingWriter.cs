/*
 * Holds one spacing value and names its node through one shared attribute name. ResetSpacing
 * writes zero under that node, and WriteSpacing writes Spacing.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	internal class ParagraphSpacingWriter
	{
		internal float Spacing;
		internal static string SpacingAttributeName;

		static ParagraphSpacingWriter()
		{
			// Set once at type load, so both methods use the same node name.
			SpacingAttributeName = TextLineFormatCollection.b("", 14);
		}

		internal void ResetSpacing(ElementNode element)
		{
			element = element.dcg(SpacingAttributeName, element.NamespaceURI);
			// Passes 0 and does not change the Spacing field.
			element.__n4b227777d4dd1fc61c6f884f(TextLineFormatCollection.b("", 18), "", 0f);
		}
		internal void WriteSpacing(ElementNode element)
		{
			element = element.dch(SpacingAttributeName, element.NamespaceURI);
			element.dcg(TextLineFormatCollection.b("", 8), "", Spacing, float.NaN);
		}
	}
}
