/*
 * Maps one boolean attribute of an element node onto Enabled, with false passed as the fallback
 * when reading, and handles it before the base class handles its own attributes.
 */
using Spire.Presentation.Collections;

internal class BooleanAttributeElement : ElementBase2
{
	internal bool Enabled;

	internal override void ReadAttributes(ElementNode element)
	{
		int count = 5;
		this.Enabled = element.AttributeValue(Spire.Presentation.Collections.TextLineFormatCollection.b(28920,count), "" , false);
		base.ReadAttributes(element);
	}

	internal override void WriteAttributes(ElementNode element)
	{
		int count = 11;
		element.WriteAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b(28920,count), "", this.Enabled, false);
		base.WriteAttributes(element);
	}
}
