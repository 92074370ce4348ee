/*
 * Defines a part whose Registry returns one TypeMap shared by all instances and built once in the
 * static constructor. Load passes ᜈ() to the layout object's Save and only then runs the base
 * load, while Unload just defers to the base.
 */
using Spire.Presentation.Collections;

internal class FunnelLayoutPart : ColorsPart
{
	internal const string DiagramNamespace = "http://schemas.openxmlformats.org/drawingml/2006/diagram";

	internal const string MainNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	internal const string LayoutUri = "urn:microsoft.com/office/officeart/2005/8/layout/funnel1";

	internal const string DiagramLayoutRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/diagramLayout";

	internal static TypeMap PartRegistry;

	internal ColorsDefinitionPart layout = new ColorsDefinitionPart();

	static FunnelLayoutPart()
	{
		// The map is created with XmlElementNode and then given three more entries, each added
		// with the same first argument that the constructor received.
		PartRegistry = new TypeMap(TextLineFormatCollection.b("੾", 10), typeof(XmlElementNode));
		PartRegistry.ᜀ(TextLineFormatCollection.b("੾", 10), sprᾔ.ᜀ[0], typeof(sprᢶ));
		PartRegistry.ᜀ(TextLineFormatCollection.b("੾", 10), SlidePartType.uze, typeof(SlidePartType));
		PartRegistry.ᜀ(TextLineFormatCollection.b("੾", 10), BlipFillData.ᜁ, typeof(BlipFillData));
	}

	public FunnelLayoutPart(ContextBase context)
		: base(context)
	{
	}

	protected override TypeMap Registry()
	{
		return PartRegistry;
	}

	internal override void Load()
	{
		// layout.Save receives ᜈ() before base.Load() runs, so swapping these two calls changes
		// the state that base.Load() starts from.
		layout.Save(ᜈ());
		base.Load();
	}

	internal override void Unload()
	{
		base.Unload();
	}
}
