/// <summary>
/// Builds a fixed geometry description. Its one static method creates and returns a new
/// GeometryXmlWriter whose contents are all literal constants, so each call gives a separate writer
/// holding identical data. The writer receives, in order, two adjust values, a list of packed
/// fields, adjust items, cell items, one path and two link items. The same large long values recur
/// across several of these lists, so an edit to one occurrence may need matching edits elsewhere.
/// </summary>
internal class RightArrowGeometry {
    /// <summary>
    /// Takes no input and keeps no state. Nothing is cached, so every call builds the whole object
    /// graph again.
    /// </summary>
    public static GeometryXmlWriter CreateGeometry() {
    	// Arguments follow the constructor's order: two ShapeAdjust entries both set to 50000,
    	// fourteen PackedField entries (the last four have their final flag set to true and small
    	// operands 1 to 4), four AdjustItem entries, two CellItem entries that each hold
    	// long.MaxValue in three slots, one GeometryPath and two LinkItem entries. The path holds
    	// eight ByteKind values and fourteen longs. That is seven pairs, one for each of the seven
    	// kinds before the closing 0.
    	return new GeometryXmlWriter(
    		new Spire.Presentation.ShapeAdjust[] {
    			new Spire.Presentation.ShapeAdjust("", 50000L), new Spire.Presentation.ShapeAdjust(
    			"", 50000L)}, new PackedField[]{
    			new PackedField("", (ByteCode)0, 100000L, -27273042329602L, -27273042329604L, false),
    			new PackedField("", (ByteCode)11, 0L, 27273042316901L, 100000L, false),
    			new PackedField("", (ByteCode)11, 0L, 27273042316902L, -27273042329612L, false),
    			new PackedField("", (ByteCode)0, -27273042329604L, -27273042329614L, 100000L, false),
    			new PackedField("", (ByteCode)1, -27273042329610L, 0L, -27273042329615L, false),
    			new PackedField("", (ByteCode)0, -27273042329603L, -27273042329613L, 200000L, false),
    			new PackedField("", (ByteCode)1, -27273042329607L, 0L, -27273042329617L, false),
    			new PackedField("", (ByteCode)1, -27273042329607L, -27273042329617L, 0L, false),
    			new PackedField("", (ByteCode)0, -27273042329618L, -27273042329615L, -27273042329622L, false),
    			new PackedField("", (ByteCode)1, -27273042329616L, -27273042329620L, 0L, false),
    			new PackedField("", (ByteCode)0, -27273042329603L, 1L, 2L, true),
    			new PackedField("", (ByteCode)0, -27273042329601L, 3L, 4L, true),
    			new PackedField("", (ByteCode)0, -27273042329601L, 1L, 2L, true),
    			new PackedField("", (ByteCode)0, -27273042329601L, 1L, 4L, true)}, new GeometryXmlWriter.AdjustItem[] { new GeometryXmlWriter.AdjustItem
    		(-27273042329616L, -27273042329609L, -27273042329623L), new GeometryXmlWriter.AdjustItem(-27273042329608L
    		, -27273042329607L, -27273042329624L), new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329611L
    		, -27273042329625L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)}, 
    		new GeometryXmlWriter.CellItem[] { new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue
    		, 27273042316901L, 0L, 
    		100000L, -27273042329608L, -27273042329618L
    		), new GeometryXmlWriter.CellItem(false, 27273042316902L, 
    		0L, -27273042329612L, long.MaxValue, long.MaxValue
    		, long.MaxValue, -27273042329616L, -27273042329609L
    		)}, new GeometryPath[] { new GeometryPath(new ByteKind[]{(ByteKind)1, (ByteKind)2, 
    		(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)0}, new long
    		[]{-27273042329608L, -27273042329618L, 
    		-27273042329616L, -27273042329618L, 
    		-27273042329616L, -27273042329609L, -27273042329610L
    		, -27273042329607L, -27273042329616L
    		, -27273042329611L, -27273042329616L
    		, -27273042329619L, -27273042329608L
    		, -27273042329619L}, 0L, 
    		0L, (ByteFlag)1, true, true)}, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329618L
    		), new GeometryXmlWriter.LinkItem(-27273042329621L, -27273042329619L));
    }
}
