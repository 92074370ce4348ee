// ChartElementSerializerBase: the shared children whose classes build only together with other classes (their
// subclasses read and write them). See ChartElementSerializerBase.cs.
internal abstract partial class ChartElementSerializerBase
{
    internal ShapeSerializer doz;
    internal AlignmentSerializer dpb;
    internal SpacingSerializer dpc;
    internal ChartLabelCollection dpd;
    internal SlideXmlSerializer dpg;
}
