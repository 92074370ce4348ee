/*
 * Passes each child reader in ᜂ the result that element.ᜇ returns for that child's own ehf name.
 */
using Spire.Presentation.Collections;

internal class DrawingElementReader : sprᶧ
{
	internal const string DrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	public DrawingElementReader()
	{
		ehf = TextLineFormatCollection.b("", 7);
	}

	internal override void ᜀ(af element)
	{
		foreach (sprᶧ child in ᜂ)
		{
			string name = child.ehf;
			child.ᜀ(element.ᜇ(name, TextLineFormatCollection.b("", 1)));
		}
	}
}
