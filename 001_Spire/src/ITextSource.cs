// ITextSource: written from its callers (ShapeTreeLayout in ShapeTreeLayout.cs, ShapeLayoutElement,
// GroupedShapeBuilder, SmartArtNode.2, and the connection steps of spr2782.cs): a point of a diagram's data model as
// the layout code sees it: its model id (ModelId, also agzg() and agyu, which the connections and the shape search
// read), its type (Kind), the point it was laid out under (Parent), and the settings its layout algorithm read
// (Settings). NodeData, the point, implements it.
internal interface ITextSource
{
    string ModelId { get; }

    string agyu { get; }

    string agzg();

    NodeDirection Kind { get; }

    ITextSource Parent { get; set; }

    ShapeSettings Settings { get; set; }
}
