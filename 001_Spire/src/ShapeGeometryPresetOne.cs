/// <summary>
/// Builds a fixed GeometryXmlWriter from constant tables on every call, with no input and no shared
/// state, so each caller gets freshly allocated arrays. One shape adjust, seven packed fields,
/// eight adjust items and one cell item are passed together with six GeometryPath entries. The
/// paths draw two rectangles, the four quadrilaterals that join their matching sides, and a last
/// path that retraces both rectangles and links their corners. The large negative constants, named
/// in the comments below by their last three digits, recur across fields, adjust items, coordinates
/// and the two LinkItem arguments, so a change to one usually has to be mirrored wherever it
/// appears.
/// </summary>
internal class ShapeGeometryPresetOne {
    public static GeometryXmlWriter CreateGeometry() {
        Spire.Presentation.ShapeAdjust[] shapeAdjusts;
        PackedField[] fields;
        GeometryXmlWriter.AdjustItem[] adjustItems;
        GeometryXmlWriter.CellItem[] cellItems;
        GeometryPath[] paths;
        ByteKind[] firstKinds, secondKinds, thirdKinds, fourthKinds, fifthKinds, sixthKinds;
        // Passed to every TextLineFormatCollection.b call below, so the shape adjust and all seven
        // fields get their first argument from the same call with the same key.
        int stringKey = 18;
        // The only ShapeAdjust of this preset, with 12500 as its value; it reaches the writer as
        // adjustList at the end.
        shapeAdjusts = new Spire.Presentation.ShapeAdjust[1] { new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 12500) };
        Spire.Presentation.ShapeAdjust[] adjustList = shapeAdjusts;
        // The Pin entry comes first, and its operands 0, the positive constant and 50000 reappear
        // in the cell item below. Middle entries use MultiplyDivide and AddSubtract on the
        // constants ending 604, 610, 611 and 613. The last three are MultiplyDivide entries that
        // share the first operand ending 601, differ only in the pairs 1,4 then 1,2 then 3,4, and
        // are the only ones with true as last argument; ShapeGeometryPresetTwo ends its field list
        // with the same three.
        fields = new PackedField[7] { new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.Pin, 0, 27273042316901, 50000, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329604, -27273042329612, 100000, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329610, 0, -27273042329613, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.AddSubtract, -27273042329611, 0, -27273042329613, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329601, 1, 4, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329601, 1, 2, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), ByteCode.MultiplyDivide, -27273042329601, 3, 4, true) };
        PackedField[] fieldList = fields;
        // Eight adjust items in four pairs: the first pair has 0 as third argument, and each later
        // pair shares a third argument (ending 616, 617, then 618) while its two entries differ in
        // one other operand.
        adjustItems = new GeometryXmlWriter.AdjustItem[8] { new GeometryXmlWriter.AdjustItem(-27273042329610, -27273042329607, 0), new GeometryXmlWriter.AdjustItem(-27273042329614, -27273042329607, 0), new GeometryXmlWriter.AdjustItem(-27273042329606, -27273042329611, -27273042329616), new GeometryXmlWriter.AdjustItem(-27273042329606, -27273042329615, -27273042329616), new GeometryXmlWriter.AdjustItem(-27273042329608, -27273042329607, -27273042329617), new GeometryXmlWriter.AdjustItem(-27273042329613, -27273042329607, -27273042329617), new GeometryXmlWriter.AdjustItem(-27273042329606, -27273042329609, -27273042329618), new GeometryXmlWriter.AdjustItem(-27273042329606, -27273042329613, -27273042329618) };
        GeometryXmlWriter.AdjustItem[] adjustItemList = adjustItems;
        // The single cell item repeats the Pin field's positive constant with 0 and 50000, fills
        // three slots with long.MaxValue and ends with the constants ending 613 and 609, which
        // also serve as path coordinates.
        cellItems = new GeometryXmlWriter.CellItem[1] { new GeometryXmlWriter.CellItem(false, 27273042316901, 0, 50000, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613, -27273042329609) };
        GeometryXmlWriter.CellItem[] cellItemList = cellItems;
        // Each coordinate array holds two longs per MoveTo or LineTo and none for Close, so a
        // four-corner path takes 4 × 2 = 8 values and the last path 16 × 2 = 32.
        paths = new GeometryPath[6];
        GeometryPath[] firstTarget = paths;
        int firstIndex = 0;
        firstKinds = new ByteKind[5] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // The first rectangle, with corners (613,613), (614,613), (614,615), (613,615); its
        // opposite corners (613,613) and (614,615) are the pairs passed as the two LinkItems at
        // the end.
        firstTarget[firstIndex] = new GeometryPath(firstKinds, new long[8] { -27273042329613, -27273042329613, -27273042329614, -27273042329613, -27273042329614, -27273042329615, -27273042329613, -27273042329615 }, 0, 0, ByteFlag.Normal, false, false);
        GeometryPath[] secondTarget = paths;
        int secondIndex = 1;
        secondKinds = new ByteKind[5] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // Paths two to five each join one side of the rectangle built from the constants ending
        // 608 to 611 with the matching side of the first rectangle; this one joins (608,609) and
        // (610,609) with (614,613) and (613,613) under LightenLess.
        secondTarget[secondIndex] = new GeometryPath(secondKinds, new long[8] { -27273042329608, -27273042329609, -27273042329610, -27273042329609, -27273042329614, -27273042329613, -27273042329613, -27273042329613 }, 0, 0, ByteFlag.LightenLess, false, false);
        GeometryPath[] thirdTarget = paths;
        int thirdIndex = 2;
        thirdKinds = new ByteKind[5] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // Joins (608,611) and (610,611) with (613,615) and (614,615) under DarkenLess.
        thirdTarget[thirdIndex] = new GeometryPath(thirdKinds, new long[8] { -27273042329608, -27273042329611, -27273042329613, -27273042329615, -27273042329614, -27273042329615, -27273042329610, -27273042329611 }, 0, 0, ByteFlag.DarkenLess, false, false);
        GeometryPath[] fourthTarget = paths;
        int fourthIndex = 3;
        fourthKinds = new ByteKind[5] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // Joins the 608 side, corners (608,609) and (608,611), with the 613 side of the first
        // rectangle under Lighten.
        fourthTarget[fourthIndex] = new GeometryPath(fourthKinds, new long[8] { -27273042329608, -27273042329609, -27273042329613, -27273042329613, -27273042329613, -27273042329615, -27273042329608, -27273042329611 }, 0, 0, ByteFlag.Lighten, false, false);
        GeometryPath[] fifthTarget = paths;
        int fifthIndex = 4;
        fifthKinds = new ByteKind[5] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // Joins the 610 side, corners (610,609) and (610,611), with the 614 side under Darken.
        fifthTarget[fifthIndex] = new GeometryPath(fifthKinds, new long[8] { -27273042329610, -27273042329609, -27273042329610, -27273042329611, -27273042329614, -27273042329615, -27273042329614, -27273042329613 }, 0, 0, ByteFlag.Darken, false, false);
        GeometryPath[] sixthTarget = paths;
        int sixthIndex = 5;
        // Eighteen commands: five for the 608 to 611 rectangle, five for the first rectangle, then
        // four separate MoveTo and LineTo pairs.
        sixthKinds = new ByteKind[18]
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
            ByteKind.Close,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.MoveTo,
            ByteKind.LineTo
        };
        // The last eight pairs are four segments, each from a corner of the 608 to 611 rectangle
        // to the matching corner of the first rectangle, such as (608,609) to (613,613) and
        // (610,611) to (614,615); this path alone here uses ByteFlag.None with true as its first
        // boolean.
        sixthTarget[sixthIndex] = new GeometryPath(sixthKinds, new long[32]
        {
            -27273042329608,
            -27273042329609,
            -27273042329610,
            -27273042329609,
            -27273042329610,
            -27273042329611,
            -27273042329608,
            -27273042329611,
            -27273042329613,
            -27273042329613,
            -27273042329614,
            -27273042329613,
            -27273042329614,
            -27273042329615,
            -27273042329613,
            -27273042329615,
            -27273042329608,
            -27273042329609,
            -27273042329613,
            -27273042329613,
            -27273042329608,
            -27273042329611,
            -27273042329613,
            -27273042329615,
            -27273042329610,
            -27273042329609,
            -27273042329614,
            -27273042329613,
            -27273042329610,
            -27273042329611,
            -27273042329614,
            -27273042329615
        }, 0, 0, ByteFlag.None, true, false);
        // The two LinkItems reuse the first rectangle's opposite corners, so moving that rectangle
        // means updating these arguments too.
        return new GeometryXmlWriter(adjustList, fieldList, adjustItemList, cellItemList, paths, new GeometryXmlWriter.LinkItem(-27273042329613, -27273042329613), new GeometryXmlWriter.LinkItem(-27273042329614, -27273042329615));
    }
}
