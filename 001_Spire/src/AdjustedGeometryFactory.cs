/// <summary>
/// Builds one GeometryXmlWriter entirely from literal tables: eight ShapeAdjust entries, eleven
/// PackedField guides, four connection items, four CellItem handles, three paths and two LinkItem
/// values. Nothing is computed at run time. The tables refer to each other only by repeating the
/// same long values, so a value has to be edited everywhere it appears. Each handle's last two
/// values reappear as a point of the third path, and its two positive values are ones the guides
/// carry as second operands. Every name comes from TextLineFormatCollection.b with one key shared
/// by the whole method.
/// </summary>
internal class AdjustedGeometryFactory
{
   /// <summary>
   /// Builds new arrays on every call, so each returned writer gets its own set of tables rather
   /// than one shared between callers.
   /// </summary>
   public static GeometryXmlWriter CreateAdjustedGeometry()
   {
      // Used by all nineteen name lookups below (eight adjusts and eleven guides), so changing it
      // changes every name in the method together.
      int key = 4;
      // Positive values sit at even positions and negative values at odd positions. The first and
      // third entries are both 18750, and the fourth and sixth are both -16667.
      Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
      {
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 18750L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), -8333L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 18750L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), -16667L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 100000L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), -16667L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 112963L),
         new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), -8333L)
      };
      // The first eight guides all have 100000 as their third operand. Their first operands
      // alternate between values ending in 603 and 602, and their second operands run from
      // 27273042316901 to 27273042316908, one per guide. The last three share one first operand,
      // have second and third operands 1 and 4, 1 and 2, and 3 and 4, and are the only entries
      // with a true flag.
      PackedField[] guides = new PackedField[]
      {
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, 27273042316905L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, 27273042316906L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, 27273042316907L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, 27273042316908L, 100000L, false),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
         new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
      };
      // The first item has 0 as its third value. The other three end in 620, 621 and 622, values
      // that appear nowhere else in this method. The first two values mix those ending in 606 and
      // 607 with the outline values ending in 608 to 611.
      GeometryXmlWriter.AdjustItem[] connections = new GeometryXmlWriter.AdjustItem[]
      {
         new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
         new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329620L),
         new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329621L),
         new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329622L)
      };
      // Every handle starts with false and repeats -2147483647 and 2147483647 after each of its
      // two positive values. Those positive values are guide second operands taken in swapped
      // pairs: handle one lists 27273042316902 and then 27273042316901. The closing pair, for
      // example the values ending in 613 and 612, is one point of the third path.
      GeometryXmlWriter.CellItem[] handles = new GeometryXmlWriter.CellItem[]
      {
         new GeometryXmlWriter.CellItem(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
         new GeometryXmlWriter.CellItem(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L),
         new GeometryXmlWriter.CellItem(false, 27273042316906L, -2147483647L, 2147483647L, 27273042316905L, -2147483647L, 2147483647L, -27273042329617L, -27273042329616L),
         new GeometryXmlWriter.CellItem(false, 27273042316908L, -2147483647L, 2147483647L, 27273042316907L, -2147483647L, 2147483647L, -27273042329619L, -27273042329618L)
      };
      // Counting the arrays shows MoveTo and LineTo each take two values and Close none. The
      // closed outline (ByteFlag.Normal) has four points and eight values, the single segment from
      // the values ending in 613 and 609 to those ending in 613 and 611 has four, and the open
      // polyline has eight. That polyline visits the four handle points in handle order.
      GeometryPath[] paths = new GeometryPath[]
      {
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
         }, 0L, 0L, ByteFlag.Normal, false, false),
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.LineTo
         }, new long[]
         {
            -27273042329613L, -27273042329609L,
            -27273042329613L, -27273042329611L
         }, 0L, 0L, ByteFlag.None, true, false),
         new GeometryPath(new ByteKind[]
         {
            ByteKind.MoveTo,
            ByteKind.LineTo,
            ByteKind.LineTo,
            ByteKind.LineTo
         }, new long[]
         {
            -27273042329613L, -27273042329612L,
            -27273042329615L, -27273042329614L,
            -27273042329617L, -27273042329616L,
            -27273042329619L, -27273042329618L
         }, 0L, 0L, ByteFlag.None, true, false)
      };
      // The two LinkItems repeat the outline's first point (values ending in 608 and 609) and its
      // third point (values ending in 610 and 611).
      return new GeometryXmlWriter(adjusts, guides, connections, handles, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
   }

   public AdjustedGeometryFactory()
   {
   }
}
