/*
 * Builds one GeometryXmlWriter from fixed tables: a single shape adjust value, a long list of
 * packed formula fields, four adjust items, one cell item, one path and two link items.
 * BuildLargeGeometry fills each array in turn and passes them to the GeometryXmlWriter constructor
 * in the same order they are declared. Every PackedField and the ShapeAdjust get their first
 * argument from TextLineFormatCollection.b, called with an empty string and the class's Key
 * constant; the fields get it through the two private Field overloads. No state is kept between
 * calls, and each call allocates fresh arrays.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class LargeGeometryFactory
{
    /// <summary>
    /// This is the second argument to TextLineFormatCollection.b for every name this class creates.
    /// SmallGeometryFactory passes 12 instead, so the two factories never call b with the same
    /// arguments.
    /// </summary>
    private const int Key = 1;

    /// <summary>
    /// The method is static and takes no input, so repeated calls return separate writers built
    /// from identical data.
    /// </summary>
    public static GeometryXmlWriter BuildLargeGeometry()
    {
        // The only adjust entry, with the value 37500. The small factory's single entry uses
        // 50000.
        ShapeAdjust[] s = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", Key), 37500L)
        };

        // Rows are positional, and their long literals recur in other rows and in the adjust items
        // and points below. When editing, keep rows and the literals they share in step.
        PackedField[] p = new PackedField[]
        {
            Field(ByteCode.Pin, 0L, 27273042316901L, 50000L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, 98079L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, 92388L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, 83147L, 100000L),
            Field(ByteCode.Cosine, -27273042329712L, 2700000L, 0L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, 55557L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, 38268L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, 19509L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, 98079L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, 92388L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, 83147L, 100000L),
            Field(ByteCode.Sine, -27273042329713L, 2700000L, 0L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, 55557L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, 38268L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, 19509L, 100000L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329613L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329614L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329615L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329616L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329617L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329618L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329619L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329619L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329618L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329617L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329616L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329615L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329614L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329613L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329620L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329621L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329622L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329623L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329624L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329625L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329626L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329626L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329625L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329624L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329623L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329622L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329621L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329620L, 0L),
            Field(ByteCode.MultiplyDivide, -27273042329712L, -27273042329612L, 50000L),
            Field(ByteCode.MultiplyDivide, -27273042329713L, -27273042329612L, 50000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 99518L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 95694L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 88192L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 77301L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 63439L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 47140L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 29028L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329655L, 9802L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 99518L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 95694L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 88192L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 77301L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 63439L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 47140L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 29028L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329656L, 9802L, 100000L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329657L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329658L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329659L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329660L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329661L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329662L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329663L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329664L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329664L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329663L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329662L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329661L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329660L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329659L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329658L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329657L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329665L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329666L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329667L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329668L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329669L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329670L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329671L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329672L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329672L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329671L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329670L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329669L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329668L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329667L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329666L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329665L, 0L),
            Field(ByteCode.Cosine, -27273042329655L, 2700000L, 0L),
            Field(ByteCode.Sine, -27273042329656L, 2700000L, 0L),
            Field(ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329705L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329706L),
            Field(ByteCode.AddSubtract, -27273042329606L, -27273042329705L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, -27273042329706L, 0L),
            Field(ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329656L),
            Field(ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            Field(ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            Field(ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            Field(ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            Field(ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            Field(ByteCode.MultiplyDivide, -27273042329604L, 1L, 2L, true)
        };

        // The first and third items share -27273042329606 as their first value, and the second and
        // fourth share -27273042329607 as their second value. Only the last item has 0 as its
        // third value.
        GeometryXmlWriter.AdjustItem[] b = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329714L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329715L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329716L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };

        // The single cell item has false as its flag and long.MaxValue in its first three long
        // positions, followed by 27273042316901 and 0. The small factory's cell item swaps these:
        // 27273042316901, 0 and 100000 come first, then three long.MaxValue values.
        GeometryXmlWriter.CellItem[] c = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329717L, -27273042329606L, -27273042329711L)
        };

        // The array is sized 65, but only indices 0 to 63 are assigned below, so index 64 keeps
        // the default value of ByteKind.
        ByteKind[] kinds = new ByteKind[65];
        kinds[0] = ByteKind.MoveTo;
        // Worked through, k runs from 1 to 63, which gives 63 LineTo entries after the single
        // MoveTo, 64 assigned entries in total.
        for (int k = 1; k < 64; k++)
        {
            kinds[k] = ByteKind.LineTo;
        }

        // The 128 values form 64 pairs, matching the 64 assigned entries of kinds. There are four
        // blocks of 16 pairs, and each block opens with the same two values as one of the four
        // adjust items. The leading values of the pairs in the fourth block retrace those of the
        // first block backwards, and the third block retraces the second.
        long[] points = new long[]
        {
            -27273042329608L, -27273042329607L,
            -27273042329673L, -27273042329696L, -27273042329627L, -27273042329647L,
            -27273042329674L, -27273042329695L, -27273042329628L, -27273042329646L,
            -27273042329675L, -27273042329694L, -27273042329629L, -27273042329645L,
            -27273042329676L, -27273042329693L, -27273042329630L, -27273042329644L,
            -27273042329677L, -27273042329692L, -27273042329631L, -27273042329643L,
            -27273042329678L, -27273042329691L, -27273042329632L, -27273042329642L,
            -27273042329679L, -27273042329690L, -27273042329633L, -27273042329641L,
            -27273042329680L, -27273042329689L,
            -27273042329606L, -27273042329609L,
            -27273042329681L, -27273042329689L, -27273042329634L, -27273042329641L,
            -27273042329682L, -27273042329690L, -27273042329635L, -27273042329642L,
            -27273042329683L, -27273042329691L, -27273042329636L, -27273042329643L,
            -27273042329684L, -27273042329692L, -27273042329637L, -27273042329644L,
            -27273042329685L, -27273042329693L, -27273042329638L, -27273042329645L,
            -27273042329686L, -27273042329694L, -27273042329639L, -27273042329646L,
            -27273042329687L, -27273042329695L, -27273042329640L, -27273042329647L,
            -27273042329688L, -27273042329696L,
            -27273042329610L, -27273042329607L,
            -27273042329688L, -27273042329697L, -27273042329640L, -27273042329648L,
            -27273042329687L, -27273042329698L, -27273042329639L, -27273042329649L,
            -27273042329686L, -27273042329699L, -27273042329638L, -27273042329650L,
            -27273042329685L, -27273042329700L, -27273042329637L, -27273042329651L,
            -27273042329684L, -27273042329701L, -27273042329636L, -27273042329652L,
            -27273042329683L, -27273042329702L, -27273042329635L, -27273042329653L,
            -27273042329682L, -27273042329703L, -27273042329634L, -27273042329654L,
            -27273042329681L, -27273042329704L,
            -27273042329606L, -27273042329611L,
            -27273042329680L, -27273042329704L, -27273042329633L, -27273042329654L,
            -27273042329679L, -27273042329703L, -27273042329632L, -27273042329653L,
            -27273042329678L, -27273042329702L, -27273042329631L, -27273042329652L,
            -27273042329677L, -27273042329701L, -27273042329630L, -27273042329651L,
            -27273042329676L, -27273042329700L, -27273042329629L, -27273042329650L,
            -27273042329675L, -27273042329699L, -27273042329628L, -27273042329649L,
            -27273042329674L, -27273042329698L, -27273042329627L, -27273042329648L,
            -27273042329673L, -27273042329697L
        };

        // The only path, built from kinds and points. Its other arguments, 0, 0, ByteFlag.Normal
        // and two true flags, match the small factory's path.
        GeometryPath[] pd = new GeometryPath[]
        {
            new GeometryPath(kinds, points, 0L, 0L, ByteFlag.Normal, true, true)
        };

        // The two link items use -27273042329707 to -27273042329710. Those four literals appear
        // nowhere else in this method.
        return new GeometryXmlWriter(s, p, b, c, pd,
            new GeometryXmlWriter.LinkItem(-27273042329707L, -27273042329708L),
            new GeometryXmlWriter.LinkItem(-27273042329709L, -27273042329710L));
    }

    /// <summary>
    /// This overload forwards with the flag set to false, which covers every row except the closing
    /// six.
    /// </summary>
    private static PackedField Field(ByteCode code, long first, long second, long third)
    {
        return Field(code, first, second, third, false);
    }

    /// <summary>
    /// TextLineFormatCollection.b("", Key) is evaluated again for each field, and every field and
    /// the ShapeAdjust use these same arguments.
    /// </summary>
    private static PackedField Field(ByteCode code, long first, long second, long third, bool flag)
    {
        return new PackedField(TextLineFormatCollection.b("", Key), code, first, second, third, flag);
    }
}
