/*
 * Turns a binary stream into typed record objects. A PackedHeader is built from the reader first,
 * and its Index picks which record class to create. The new record then reads its own body from
 * the same reader, using that header. The code-to-class table is a single switch, and codes it
 * does not list fall back to one of two generic classes chosen by the header's extended-kind flag.
 */
using System.IO;

internal class ElementFactory
{
    /// <summary>
    /// The header is built before the type is chosen and is passed to bxe afterwards, so the record
    /// body is read with the same header that decided its class.
    /// </summary>
    internal static RecordBase2 ReadElement(object parent, BinaryReader reader)
    {
        PackedHeader header = new PackedHeader(parent, reader);
        RecordBase2 element = ReadElement(header);
        element.bxe(header, reader);
        return element;
    }

    /// <summary>
    /// Creates an empty instance without touching any stream; the reading overload above is what
    /// fills it, through bxe.
    /// </summary>
    internal static RecordBase2 ReadElement(PackedHeader header)
    {
        // Index is cast directly, so any integer is accepted; a value outside the listed cases is
        // not rejected but reaches the fallback below.
        ElementCode code = (ElementCode)header.Index;
        switch (code)
        {
            case ElementCode.DggContainer:
                return new ResourceIndex();
            case ElementCode.BStoreContainer:
                return new ListRecord();
            case ElementCode.DgContainer:
                return new ShapeListCleaner();
            case ElementCode.SpgrContainer:
                return new ShapeContainer();
            case ElementCode.SpContainer:
                return new SlideTiming();
            case ElementCode.SolverContainer:
                return new DefaultPreset();
            case ElementCode.Dgg:
                return new EffectTable();
            case ElementCode.Bse:
                return new AnimatedPart();
            case ElementCode.Dg:
                return new OffsetRecord();
            case ElementCode.Spgr:
                return new BoundsRecord4();
            case ElementCode.Sp:
                return new FlaggedRecord2();
            case ElementCode.Opt:
                return new RecordList();
            case ElementCode.ClientTextbox:
                return new EmbeddedDataRecord();
            case ElementCode.ChildAnchor:
                return new BoundsRecord3();
            case ElementCode.ClientAnchor:
                return new BoundsRecord5();
            case ElementCode.ClientData:
                return new ChildListRecord();
            case ElementCode.ConnectorRule:
                return new BoundsRecord2();
            case ElementCode.ArcRule:
                return new IntPairRecord();
            // Grouped codes share one class, for example both BlipEmf and BlipWmf yield
            // MetafileObject, and BlipJpeg, BlipPng and BlipDib all yield ImageRecord.
            case ElementCode.BlipEmf:
            case ElementCode.BlipWmf:
                return new MetafileObject();
            case ElementCode.BlipPict:
                return new EmbeddedImageRecord();
            case ElementCode.BlipJpeg:
            case ElementCode.BlipPng:
            case ElementCode.BlipDib:
                return new ImageRecord();
            // RegroupItems gets the same BinaryPayload that an unlisted code without the
            // extended-kind flag gets.
            case ElementCode.RegroupItems:
                return new BinaryPayload();
            case ElementCode.TertiaryOpt:
                return new ShapeIdListRecord();
        }
        // Fallback for unlisted codes: an unknown Index with HasExtendedKind false gives
        // BinaryPayload, and with it true gives ComponentContainer.
        if (!header.HasExtendedKind)
            return new BinaryPayload();
        return new ComponentContainer();
    }
}
