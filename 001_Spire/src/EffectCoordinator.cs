/*
 * Passes an XML part to a single shared ChartDocumentWriter, either handing over the part's root
 * element's children or loading the whole part.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

internal class EffectCoordinator
{
    internal void WriteShapes(XmlPart part)
    {
        ShapeCollection.ReadChildElements(part.GetRootElement());
    }

    internal void AddShape(XmlPart part)
    {
        ShapeCollection.LoadDocument(part);
    }

    /// <summary>
    /// Created with the coordinator and shared by both methods, so state loaded by one call stays
    /// visible to the next.
    /// </summary>
    internal ChartDocumentWriter ShapeCollection = new ChartDocumentWriter();

    public EffectCoordinator() : 
            base()
    {
    }
}
