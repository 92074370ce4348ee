/// <summary>
/// Builds a GeometryXmlWriter from literal tables with no adjust entries and a null handle array,
/// and is the only factory here whose paths use ArcTo. Twenty-five guides are built mostly from
/// MultiplyDivide entries on one shared first operand and AddSubtract entries that combine their
/// results. Four connection items come with five paths, which draw the outline, two arcs and a
/// closed ten-point polyline under different ByteFlag values. Values repeat across guides,
/// connections, paths and LinkItems, so a changed entry has to be changed everywhere it appears.
/// </summary>
internal class LargeGeometryFactory2
{
   /// <summary>
   /// Every call builds new arrays, so each returned writer has its own tables. Adjusts are an
   /// empty array, and handles are passed as null.
   /// </summary>
   public static GeometryXmlWriter CreateLargeGeometry()
   {
      // Used by all twenty-five guide name lookups.
      int key = 11;
      // Empty rather than null, so the writer receives zero adjust entries.
      Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
      // The guides fall into groups. First come MultiplyDivide entries with 3 and 8 and with 3 and
      // 4 on the value ending in 604, plus two AddSubtract entries pairing the values ending in
      // 607 and 606 with the one ending in 612. Then come eight MultiplyDivide entries on the
      // value ending in 615, with operand pairs 1/32, 5/16, 3/8, 13/32, 19/32, 11/16, 13/16 and
      // 7/8. After them are five AddSubtract entries on the value ending in 613 and four on the
      // one ending in 614, all with second operands ending in 616 to 623, then a 3 and 32 entry
      // and the three true-flag entries.
      PackedField[] guides = new PackedField[]
      {
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329604L, 3L, 8L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329612L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329604L, 3L, 4L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 1L, 32L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 5L, 16L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 3L, 8L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 13L, 32L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 19L, 32L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 11L, 16L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 13L, 16L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 7L, 8L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329613L, -27273042329616L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329613L, -27273042329617L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329613L, -27273042329618L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329613L, -27273042329622L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329613L, -27273042329623L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329614L, -27273042329617L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329614L, -27273042329619L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329614L, -27273042329620L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329614L, -27273042329621L, 0L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 3L, 32L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
      };
      // The third values end in 634, 635 and 636. The last of these, -27273042329636, is also the
      // third value of every ArcTo below.
      GeometryXmlWriter.AdjustItem[] connections = new GeometryXmlWriter.AdjustItem[]
      {
         new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
         new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329634L),
         new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329635L),
         new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329636L)
      };
      // Counting shows MoveTo and LineTo take two values, ArcTo four and Close none: the first
      // path has five points and one arc, so 5×2+4 = 14 values. Each ArcTo starts with two equal
      // values (both ending in 612, or both ending in 633) and ends with -27273042329636 and
      // 21600000. Path two holds both arcs and the polyline under Darken. Path three holds the
      // second arc and the polyline traced the other way from the same start under Lighten. Path
      // four holds both arcs with path three's point order under None, and path five is the bare
      // outline.
      GeometryPath[] paths = new GeometryPath[]
      {
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close,
            ByteKind.MoveTo,
            ByteKind.ArcTo,
            ByteKind.Close
         }, new long[]
         {
            -27273042329608L, -27273042329609L,
            -27273042329610L, -27273042329609L,
            -27273042329610L, -27273042329611L,
            -27273042329608L, -27273042329611L,
            -27273042329606L, -27273042329613L,
            -27273042329612L, -27273042329612L, -27273042329636L, 21600000L
         }, 0L, 0L, ByteFlag.Normal, false, false),
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.ArcTo,
            ByteKind.Close,
            ByteKind.MoveTo,
            ByteKind.ArcTo,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close
         }, new long[]
         {
            -27273042329606L, -27273042329613L,
            -27273042329612L, -27273042329612L, -27273042329636L, 21600000L,
            -27273042329606L, -27273042329624L,
            -27273042329633L, -27273042329633L, -27273042329636L, 21600000L,
            -27273042329629L, -27273042329625L,
            -27273042329629L, -27273042329626L,
            -27273042329630L, -27273042329626L,
            -27273042329630L, -27273042329627L,
            -27273042329629L, -27273042329627L,
            -27273042329629L, -27273042329628L,
            -27273042329632L, -27273042329628L,
            -27273042329632L, -27273042329627L,
            -27273042329631L, -27273042329627L,
            -27273042329631L, -27273042329625L
         }, 0L, 0L, ByteFlag.Darken, false, false),
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.ArcTo,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close
         }, new long[]
         {
            -27273042329606L, -27273042329624L,
            -27273042329633L, -27273042329633L, -27273042329636L, 21600000L,
            -27273042329629L, -27273042329625L,
            -27273042329631L, -27273042329625L,
            -27273042329631L, -27273042329627L,
            -27273042329632L, -27273042329627L,
            -27273042329632L, -27273042329628L,
            -27273042329629L, -27273042329628L,
            -27273042329629L, -27273042329627L,
            -27273042329630L, -27273042329627L,
            -27273042329630L, -27273042329626L,
            -27273042329629L, -27273042329626L
         }, 0L, 0L, ByteFlag.Lighten, false, false),
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.ArcTo,
            ByteKind.Close,
            ByteKind.MoveTo,
            ByteKind.ArcTo,
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close
         }, new long[]
         {
            -27273042329606L, -27273042329613L,
            -27273042329612L, -27273042329612L, -27273042329636L, 21600000L,
            -27273042329606L, -27273042329624L,
            -27273042329633L, -27273042329633L, -27273042329636L, 21600000L,
            -27273042329629L, -27273042329625L,
            -27273042329631L, -27273042329625L,
            -27273042329631L, -27273042329627L,
            -27273042329632L, -27273042329627L,
            -27273042329632L, -27273042329628L,
            -27273042329629L, -27273042329628L,
            -27273042329629L, -27273042329627L,
            -27273042329630L, -27273042329627L,
            -27273042329630L, -27273042329626L,
            -27273042329629L, -27273042329626L
         }, 0L, 0L, ByteFlag.None, true, false),
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.Close
         }, new long[]
         {
            -27273042329608L, -27273042329609L,
            -27273042329610L, -27273042329609L,
            -27273042329610L, -27273042329611L,
            -27273042329608L, -27273042329611L
         }, 0L, 0L, ByteFlag.None, true, true)
      };
      // Both LinkItems repeat the outline's first and third points, and the cast gives the null
      // handle argument the CellItem[] type.
      return new GeometryXmlWriter(adjusts, guides, connections, (GeometryXmlWriter.CellItem[])null, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
   }

   public LargeGeometryFactory2()
   {
   }
}
