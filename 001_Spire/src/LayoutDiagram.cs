// The diagram a SmartArt layout algorithm lays out (LayoutBase.eig()) and its quick style (tyz), written from their
// caller (ShapeAutoFitter: with the moderate-effect style a child's default horizontal alignment is centred).
internal class LayoutDiagram
{
    public DiagramQuickStyle Style = new DiagramQuickStyle();

    public DiagramQuickStyle tyz()
    {
        return Style;
    }
}

internal class DiagramQuickStyle
{
    public Spire.Presentation.Diagrams.SmartArtStyleType Type = Spire.Presentation.Diagrams.SmartArtStyleType.SimpleFill;

    public Spire.Presentation.Diagrams.SmartArtStyleType __n7902699be42c8a8e46fbbb45()
    {
        return Type;
    }
}
