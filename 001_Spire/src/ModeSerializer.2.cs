/*
 * Reads and writes one enum-valued attribute of a child element named RootElementName, converting
 * between ModeKind and attribute text through the ModeNames map. Mode holds ModeKind.Default until
 * Deserialize assigns the value that was read.
 */
using Spire.Presentation.Collections;
internal partial class ModeSerializer
{
internal static string RootElementName;
internal ModeKind Mode = ModeKind.Default;
internal static readonly EnumNameMap ModeNames;
internal void Deserialize(MarkupElement element)
{
	// The attribute is read from the child, not the passed element, so callers pass the parent
	// element.
	element = element.FindChild(RootElementName, element.NamespaceURI);
	Mode = (ModeKind)element.ReadEnumAttribute(ModeNames, Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 3), "", 2);
}
internal void Serialize(MarkupElement element)
{
	// Each call adds a new child, so calling Serialize twice on one parent writes two elements.
	element = element.AddChild(RootElementName, element.NamespaceURI);
	element.WriteEnumAttribute(ModeNames, Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 11), "", (int)Mode);
}
static ModeSerializer()
{
	RootElementName = Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 9);
	ModeNames = new EnumNameMap(new string[]
			{
				Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 9),
				Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 9),
				Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 9)
			});
}
}
