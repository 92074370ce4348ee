/// <summary>
/// Builds a second fixed GeometryXmlWriter from constant tables on every call, with an empty shape
/// adjust array and null in place of cell items. Twenty-three packed fields and four adjust items
/// are passed with four paths, and the large negative constants, named in the comments below by
/// their last three digits, recur across all of them. The first path holds a rectangle plus an
/// outline of lines and four arcs, the second repeats that outline alone under ByteFlag.Darken, the
/// third runs a related outline under ByteFlag.None, and the last redraws the rectangle with both
/// booleans true. The two LinkItems passed to the writer are opposite corners of that rectangle.
/// </summary>
internal class ShapeGeometryPresetTwo {
    public static GeometryXmlWriter CreateAlternateGeometry() {
        PackedField[] fields;
        GeometryXmlWriter.AdjustItem[] adjustItems;
        GeometryPath[] paths;
        ByteKind[] firstKinds, secondKinds, thirdKinds, fourthKinds;
        // Key for every b call that supplies the fields' first arguments; it is 15 here, not the
        // 18 used in ShapeGeometryPresetOne.
        int stringKey = 15;
        // A zero-length array rather than null, while the cell items are passed to the writer as
        // null.
        Spire.Presentation.ShapeAdjust[] shapeAdjusts = new Spire.Presentation.ShapeAdjust[0];
        // The first five entries work on the constants ending 604, 606, 607 and 612. A block of
        // MultiplyDivide entries takes the constant ending 617 with the pairs 7,8, 3,4, 5,8, 3,8
        // and 1,4, and a later one with 1,8. AddSubtract entries pair the constants ending 613 and
        // 615 with those ending 618 to 622. The list closes with the same three MultiplyDivide
        // entries, marked true, that end ShapeGeometryPresetOne's fields.
        fields = new PackedField[23]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329604, 3, 8, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329607, 0, -27273042329612, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329607, -27273042329612, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329606, 0, -27273042329612, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329606, -27273042329612, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329604, 3, 4, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329617, 7, 8, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329617, 3, 4, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329617, 5, 8, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329617, 3, 8, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329617, 1, 4, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329613, -27273042329619, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329613, -27273042329620, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329613, -27273042329622, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329615, -27273042329618, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329615, -27273042329619, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329615, -27273042329620, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329615, -27273042329621, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329615, -27273042329622, 0, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329617, 1, 8, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329601, 1, 4, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329601, 1, 2, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329601, 3, 4, true)
        };
        PackedField[] fieldList = fields;
        // Only the first item has 0 as third argument; the other three use the constants ending
        // 632, 633 and 634, and 632 and 633 also appear among the arc values below.
        adjustItems = new GeometryXmlWriter.AdjustItem[4]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610, -27273042329607, 0),
            new GeometryXmlWriter.AdjustItem(-27273042329606, -27273042329611, -27273042329632),
            new GeometryXmlWriter.AdjustItem(-27273042329608, -27273042329607, -27273042329633),
            new GeometryXmlWriter.AdjustItem(-27273042329606, -27273042329609, -27273042329634)
        };
        GeometryXmlWriter.AdjustItem[] adjustItemList = adjustItems;
        // Each coordinate array holds two longs per MoveTo or LineTo, four per ArcTo and none for
        // Close, which fixes every array length below.
        paths = new GeometryPath[4];
        GeometryPath[] firstTarget = paths;
        int firstIndex = 0;
        // A closed rectangle of five commands followed by a sixteen-command outline of lines and
        // four arcs; those sixteen commands form the whole command list of the second path.
        firstKinds = new ByteKind[21]
        {
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.Close
        };
        // Worked count: the rectangle takes 4 × 2 = 8 values, the outline has eleven MoveTo or
        // LineTo points for 22 more, and four arcs take 4 × 4 = 16, giving 46. Each arc's four
        // values open with a repeated pair (631,631 or 621,621), and the last two arcs carry
        // -5400000 as their fourth value.
        firstTarget[firstIndex] = new GeometryPath(firstKinds, new long[46]
        {
            -27273042329608,
            -27273042329609,
            -27273042329610,
            -27273042329609,
            -27273042329610,
            -27273042329611,
            -27273042329608,
            -27273042329611,
            -27273042329616,
            -27273042329625,
            -27273042329627,
            -27273042329613,
            -27273042329606,
            -27273042329625,
            -27273042329628,
            -27273042329625,
            -27273042329628,
            -27273042329624,
            -27273042329631,
            -27273042329631,
            0,
            -27273042329632,
            -27273042329629,
            -27273042329623,
            -27273042329631,
            -27273042329631,
            -27273042329632,
            -27273042329632,
            -27273042329630,
            -27273042329625,
            -27273042329615,
            -27273042329625,
            -27273042329615,
            -27273042329624,
            -27273042329621,
            -27273042329621,
            -27273042329633,
            -5400000,
            -27273042329606,
            -27273042329614,
            -27273042329621,
            -27273042329621,
            -27273042329632,
            -5400000,
            -27273042329626,
            -27273042329625
        }, 0, 0, ByteFlag.Normal, false, false);
        GeometryPath[] secondTarget = paths;
        int secondIndex = 1;
        // The same sixteen commands as commands 5 to 20 of the first path.
        secondKinds = new ByteKind[16]
        {
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.Close
        };
        // These 38 values equal values 8 to 45 of the first path, so this path repeats that
        // outline without the rectangle; any change to the outline must be made in both arrays to
        // keep them matching.
        secondTarget[secondIndex] = new GeometryPath(secondKinds, new long[38]
        {
            -27273042329616,
            -27273042329625,
            -27273042329627,
            -27273042329613,
            -27273042329606,
            -27273042329625,
            -27273042329628,
            -27273042329625,
            -27273042329628,
            -27273042329624,
            -27273042329631,
            -27273042329631,
            0,
            -27273042329632,
            -27273042329629,
            -27273042329623,
            -27273042329631,
            -27273042329631,
            -27273042329632,
            -27273042329632,
            -27273042329630,
            -27273042329625,
            -27273042329615,
            -27273042329625,
            -27273042329615,
            -27273042329624,
            -27273042329621,
            -27273042329621,
            -27273042329633,
            -5400000,
            -27273042329606,
            -27273042329614,
            -27273042329621,
            -27273042329621,
            -27273042329632,
            -5400000,
            -27273042329626,
            -27273042329625
        }, 0, 0, ByteFlag.Darken, false, false);
        GeometryPath[] thirdTarget = paths;
        int thirdIndex = 2;
        // Again sixteen commands with four arcs, but in a different order from the second path:
        // two lines before the first arc, and a run of three lines after the second and after the
        // fourth arc.
        thirdKinds = new ByteKind[16]
        {
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.ArcTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close
        };
        // Also 11 × 2 + 4 × 4 = 38 values; it starts at the second path's first point (616,625)
        // and ends on its second point (627,613), and it is the only outline here with
        // ByteFlag.None and true as first boolean.
        thirdTarget[thirdIndex] = new GeometryPath(thirdKinds, new long[38]
        {
            -27273042329616,
            -27273042329625,
            -27273042329626,
            -27273042329625,
            -27273042329626,
            -27273042329624,
            -27273042329621,
            -27273042329621,
            0,
            -27273042329632,
            -27273042329629,
            -27273042329614,
            -27273042329621,
            -27273042329621,
            -27273042329632,
            -27273042329632,
            -27273042329615,
            -27273042329625,
            -27273042329630,
            -27273042329625,
            -27273042329630,
            -27273042329624,
            -27273042329631,
            -27273042329631,
            -27273042329633,
            -5400000,
            -27273042329606,
            -27273042329623,
            -27273042329631,
            -27273042329631,
            -27273042329632,
            -5400000,
            -27273042329628,
            -27273042329625,
            -27273042329606,
            -27273042329625,
            -27273042329627,
            -27273042329613
        }, 0, 0, ByteFlag.None, true, false);
        GeometryPath[] fourthTarget = paths;
        int fourthIndex = 3;
        fourthKinds = new ByteKind[5] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // The same rectangle as the first path's opening five commands, redrawn with ByteFlag.None
        // and both booleans true, a combination no other path in either preset uses.
        fourthTarget[fourthIndex] = new GeometryPath(fourthKinds, new long[8] { -27273042329608, -27273042329609, -27273042329610, -27273042329609, -27273042329610, -27273042329611, -27273042329608, -27273042329611 }, 0, 0, ByteFlag.None, true, true);
        // The LinkItems (608,609) and (610,611) are opposite corners of that rectangle, so moving
        // it means updating these arguments too.
        return new GeometryXmlWriter(shapeAdjusts, fieldList, adjustItemList, (GeometryXmlWriter.CellItem[])null, paths, new GeometryXmlWriter.LinkItem(-27273042329608, -27273042329609), new GeometryXmlWriter.LinkItem(-27273042329610, -27273042329611));
    }
}
