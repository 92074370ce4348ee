/// <summary>
/// Holds the type registry for a drawing part: a static constructor builds one TypeMap that links
/// XML prefixes and namespace keys to node classes, and GetRegistry gives that map to the base
/// part, so every instance resolves elements through it.
/// </summary>
internal class DiagramDrawingPart: ColorsPart
{
	public DiagramDrawingPart( ContextBase context ) : base( context ) {}

	internal const string DiagramDrawingNamespace = "http://schemas.microsoft.com/office/2007/relationships/diagramDrawing";
	internal const string DiagramNamespace = "http://schemas.microsoft.com/office/drawing/2008/diagram";
	internal const string DrawingMlNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	/// <summary>
	/// Static, so all instances share it; it is filled once, before first use.
	/// </summary>
	internal static TypeMap Registry;

	static DiagramDrawingPart()
	{
		Registry = new TypeMap( null );
		// The map is created with the "rel" prefix tied to XmlElementNode, and each Register call
		// below adds one more prefix.
		Registry = new TypeMap( "rel", typeof( XmlElementNode ) );
		Registry.Register( "dsp", NamespaceNode.NamespaceUri, typeof( NamespaceNode ) );
		Registry.Register( "dgm", ChartPartType.NamespaceUri, typeof( ChartPartType ) );
		Registry.Register( "a", ImagePartType.NamespaceUri, typeof( ImagePartType ) );
		Registry.Register( "p", MediaPartType.NamespaceUri, typeof( MediaPartType ) );
		Registry.Register( "c", BlipFillData.NamespaceUri, typeof( BlipFillData ) );
		Registry.Register( "cx", ChartExElement.ElementName, typeof( ChartExElement ) );
		Registry.Register( "cs", SlidePartType.NamespaceUri, typeof( SlidePartType ) );
		Registry.Register( "thm", LayoutPartType.NamespaceUri, typeof( LayoutPartType ) );
	}

	protected override TypeMap GetRegistry
	{
		get
		{
			return Registry;
		}
	}
}
