/*
 * Reads and writes an element that holds two optional ColorFormat children, one retained child
 * node and two enumerated values. The enumerated values are mapped through string tables built
 * once in the static constructor. Read overwrites every field from the node. Write emits a color
 * only when it is non-null and its ColorTypePptx is not dca.ᜀ, then appends the retained node and
 * writes both modes.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class TwoColorElement : pi
{
	internal ColorFormat FirstColor;

	internal ColorFormat SecondColor;

	internal XmlElementNode ExtraNode;

	private static readonly sprⅴ FirstModeValues;

	private static readonly sprⅴ SecondModeValues;

	internal bts FirstMode = bts.ᜀ;

	internal btt SecondMode = btt.ᜀ;

	static TwoColorElement()
	{
		FirstModeValues = new sprⅴ(new string[]
		{
			TextLineFormatCollection.b("", 19),
			TextLineFormatCollection.b("", 19)
		});
		SecondModeValues = new sprⅴ(new string[]
		{
			TextLineFormatCollection.b("", 19),
			TextLineFormatCollection.b("", 19)
		});
	}

	internal TwoColorElement()
	{
	}

	internal override void Read(XmlElementNode node)
	{
		this.ᜁ(node, TextLineFormatCollection.b("", 7), node.NamespaceURI);
		// Each color gets a new ColorFormat with a null slide before reading, so both fields are
		// non-null after Read.
		this.FirstColor = new ColorFormat((IActiveSlide)null);
		this.FirstColor.ᜁ(node, TextLineFormatCollection.b("", 7), node.NamespaceURI);
		this.SecondColor = new ColorFormat((IActiveSlide)null);
		this.SecondColor.ᜁ(node, TextLineFormatCollection.b("", 7), node.NamespaceURI);
		this.ExtraNode = node.ᜀ(TextLineFormatCollection.b("", 7), node.NamespaceURI);
		// Write uses the same tables with the casts reversed, so table order and enum values must
		// stay in step.
		this.FirstMode = (bts)node.ᜀ(FirstModeValues, TextLineFormatCollection.b("", 7), "", -1);
		this.SecondMode = (btt)node.ᜀ(SecondModeValues, TextLineFormatCollection.b("", 7), "", -1);
	}

	internal override void Write(XmlElementNode node)
	{
		this.ᜀ(node, TextLineFormatCollection.b("", 2), node.NamespaceURI);
		// A color whose type is dca.ᜀ is skipped just like a null one.
		if (this.FirstColor != null && this.FirstColor.ColorTypePptx != dca.ᜀ)
		{
			this.FirstColor.ᜀ(node.ᜇ(TextLineFormatCollection.b("", 2), node.NamespaceURI), null, true);
		}
		if (this.SecondColor != null && this.SecondColor.ColorTypePptx != dca.ᜀ)
		{
			this.SecondColor.ᜀ(node.ᜇ(TextLineFormatCollection.b("", 2), node.NamespaceURI), null, true);
		}
		if (this.ExtraNode != null)
		{
			// The retained child is written back after the two colors, which keeps that child
			// order on output.
			node.AppendChild(this.ExtraNode);
		}
		node.ᜀ(FirstModeValues, TextLineFormatCollection.b("", 2), "", (int)this.FirstMode, -1);
		node.ᜀ(SecondModeValues, TextLineFormatCollection.b("", 2), "", (int)this.SecondMode, -1);
	}
}
