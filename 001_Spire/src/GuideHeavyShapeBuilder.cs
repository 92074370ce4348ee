/// <summary>
/// Builds a GeometryXmlWriter from a fixed geometry that has no ShapeAdjust defaults, no AdjustItem
/// entries and no CellItem entries. Its shape therefore rests entirely on thirty-four PackedField
/// entries, one GeometryPath and two LinkItem values. The adjust-default group is passed as an
/// empty array, while the AdjustItem and CellItem groups are passed as null, so the constructor
/// receives two different forms of "none". Every b call in the method passes 15.
/// </summary>
internal class GuideHeavyShapeBuilder
{
    /// <summary>
    /// Each call evaluates the whole expression again and returns a new writer; the method reads no
    /// fields or arguments. Codes 7 and 13 occur only as five adjacent pairs, code 7 first, and the
    /// two entries of each pair share their second operand. For example, (7, -27273042329643,
    /// 480000) is followed by (13, -27273042329644, 480000), and (7, -27273042329627,
    /// -27273042329619) is followed by (13, -27273042329627, -27273042329619). Code 10 appears
    /// twice, and each time it comes directly before a code-0 entry. Code 5 appears once, and the
    /// remaining entries use codes 0 and 1.
    /// </summary>
    public static GeometryXmlWriter BuildGuideOnlyGeometry()
    {
            // Only the last three PackedField entries carry flag: true, with operand pairs (1, 2),
            // (1, 4) and (1, 2). The path's eight kinds form two runs, each ending in the default
            // kind: the first is 1, 3, 2, 3 and the second is 1, 3. Its 18 values match two per
            // kind 1 or 2 and four per kind 3: 2 + 4 + 2 + 4 + 2 + 4 = 18. Adding or removing a
            // kind without inserting or removing that many values at the same place shifts every
            // later value. The final value, -21600000, is the only path value outside the large
            // negative series used elsewhere.
            return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[0], new PackedField[34]
            {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329604L, 1L, 20L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329643L, 0L, -27273042329612L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329644L, 0L, -27273042329612L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)7, -27273042329643L, 480000L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)13, -27273042329644L, 480000L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)5, -27273042329615L, -27273042329616L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329617L, 2L, 1L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329645L, 0L, -27273042329617L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329645L, -27273042329618L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329645L, 0L, -27273042329618L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329643L, 1L, 4L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329644L, 1L, 4L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)7, -27273042329644L, -27273042329619L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)13, -27273042329643L, -27273042329619L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)10, -27273042329624L, -27273042329625L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329643L, -27273042329644L, -27273042329626L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)7, -27273042329627L, -27273042329619L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)13, -27273042329627L, -27273042329619L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329606L, -27273042329628L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329644L, -27273042329629L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)7, -27273042329623L, -27273042329617L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)13, -27273042329622L, -27273042329617L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)10, -27273042329632L, -27273042329633L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329622L, -27273042329623L, -27273042329634L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)7, -27273042329635L, -27273042329617L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)13, -27273042329635L, -27273042329617L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329606L, -27273042329636L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329611L, 0L, -27273042329623L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329639L, -27273042329637L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)1, -27273042329643L, 0L, -27273042329613L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329645L, 2L, 1L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329602L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329603L, 1L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, flag: true)
            }, (GeometryXmlWriter.AdjustItem[])null, (GeometryXmlWriter.CellItem[])null, new GeometryPath[1]
            {
            new GeometryPath(new ByteKind[8]
            {
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)2,
            (ByteKind)3,
            default(ByteKind),
            (ByteKind)1,
            (ByteKind)3,
            default(ByteKind)
            }, new long[18]
            {
            -27273042329630L, -27273042329631L, -27273042329643L, -27273042329644L, -27273042329619L, -27273042329620L, -27273042329638L, -27273042329640L, -27273042329622L, -27273042329623L,
            -27273042329617L, -27273042329621L, -27273042329641L, -27273042329644L, -27273042329613L, -27273042329614L, -27273042329645L, -21600000L
            }, 0L, 0L, (ByteFlag)(byte)1, flag: true, flag2: true)
            }, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
