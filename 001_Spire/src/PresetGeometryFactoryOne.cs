internal partial class PresetGeometryFactoryOne
{
    /// <summary>
    /// This Create method builds each table in a named local first and passes them all in one
    /// constructor call at the end, so each table can be read on its own. It takes no input, so its
    /// result is the same on every call, and nothing is cached between calls.
    /// </summary>
    public static GeometryXmlWriter Create()
    {
        // Three adjust entries with starting values 25000, 50000 and 12500. Of these literals,
        // only 25000 reappears in this method: it is the lower Pin operand of the second field and
        // the lower bound in the second cell item.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[3]
        {
			new Spire.Presentation.ShapeAdjust(" ", 25000L),
			new Spire.Presentation.ShapeAdjust("", 50000L),
			new Spire.Presentation.ShapeAdjust(" ", 12500L)
		};
        // Fifty-seven PackedField entries, mostly AddSubtract and MultiplyDivide, with a single
        // Maximum and a single AddDivide. Three entries use Pin: the first, second and seventh.
        // Each has a large positive constant as its middle operand, ending 901, 902 and 903, and
        // those same three constants are the ones the cell items carry. Only the last four entries
        // pass true as their final argument. All four are MultiplyDivide with the small constant
        // pairs (1, 8), (3, 4), (1, 2) and (1, 4) as their last two operands; the other
        // fifty-three pass false.
        PackedField[] fields = new PackedField[57]
        {
			new PackedField("", ByteCode.Pin, 0L, 27273042316901L, 100000L, false),
			new PackedField("", ByteCode.Pin, 25000L, 27273042316902L, 75000L, false),
			new PackedField("", ByteCode.AddSubtract, 100000L, 0L, -27273042329612L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329614L, 1L, 2L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329612L, 0L, -27273042329615L, false),
			new PackedField("", ByteCode.Maximum, 0L, -27273042329616L, 0L, false),
			new PackedField("", ByteCode.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329620L, -27273042329665L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329665L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false),
			new PackedField("", ByteCode.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329621L, 0L, -27273042329627L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329629L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329621L, 1L, 2L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329626L, -27273042329631L, 1L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329632L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329631L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329635L, 0L, -27273042329625L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329620L, 0L, -27273042329637L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329626L, -27273042329638L, 1L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329639L, -27273042329636L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329625L, -27273042329636L, -27273042329640L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329642L, -27273042329625L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329643L, -27273042329636L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329644L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329635L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329625L, 14L, 16L, false),
			new PackedField("", ByteCode.AddDivide, -27273042329647L, -27273042329646L, 2L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329648L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329639L, -27273042329646L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329650L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329640L, -27273042329646L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329652L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329620L, 1L, 2L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329626L, -27273042329654L, 1L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329655L, -27273042329646L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329656L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329654L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329644L, -27273042329646L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329659L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329629L, -27273042329636L, 0L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329661L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329635L, -27273042329635L, -27273042329661L, false),
			new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329663L, false),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, 1L, 8L, true),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
        // Four adjust items; only the last passes 0 as its third argument, as some adjust items in
        // the other factories do.
        GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[4]
        {
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329666L),
			new GeometryXmlWriter.AdjustItem(-27273042329665L, -27273042329649L, -27273042329667L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329646L, -27273042329668L),
			new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329649L, 0L)
		};
        // Three cell items, each starting with false and followed by two triples. In every item
        // exactly one triple is filled, and the other holds three long.MaxValue entries. The first
        // and third items fill the second triple with the constants ending 901 and 903. They use
        // the same outer operands as the Pin fields built on those constants: 0 and 100000 for the
        // first field, and the two negative constants of the seventh field for the third. The
        // second item fills the first triple with the constant ending 902, then 25000 and 100000.
        // Each item ends with two negative constants.
        GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[3]
        {
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329646L),
			new GeometryXmlWriter.CellItem(false, 27273042316902L, 25000L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L),
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329625L)
		};
        // Three paths. The first is one closed outline of a MoveTo, seven LineTo and six ArcTo
        // steps, and its 40 values fit two per MoveTo or LineTo and four per ArcTo (2 + 14 + 24).
        // The second, flagged DarkenLess, is a closed outline of one MoveTo, four LineTo and two
        // ArcTo steps over 18 values (2 + 8 + 8). The third starts with a closed outline of one
        // MoveTo, eight LineTo and six ArcTo steps (42 values). It then adds four separate
        // MoveTo/LineTo segments (16 values), for 58 in all. It alone uses ByteFlag.None and true
        // for the first trailing flag, while the other two pass false twice.
        GeometryPath[] paths = new GeometryPath[3]
        {
			new GeometryPath(
				new ByteKind[15]
				{
					ByteKind.MoveTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.Close
				},
				new long[40]
				{
					-27273042329608L, -27273042329611L, -27273042329631L, -27273042329633L, -27273042329621L, -27273042329630L, -27273042329620L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329623L, -27273042329641L, -27273042329622L, -27273042329630L, -27273042329634L, -27273042329633L, -27273042329610L, -27273042329611L, -27273042329624L, -27273042329649L, -27273042329610L, -27273042329635L, -27273042329658L, -27273042329657L, -27273042329623L, -27273042329651L, -27273042329623L, -27273042329653L, -27273042329606L, -27273042329660L, -27273042329620L, -27273042329653L, -27273042329620L, -27273042329651L, -27273042329654L, -27273042329657L, -27273042329608L, -27273042329635L, -27273042329665L, -27273042329649L
				},
				0L, 0L, ByteFlag.Normal, false, false),
			new GeometryPath(
				new ByteKind[8]
				{
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.Close
				},
				new long[18]
				{
					-27273042329621L, -27273042329662L, -27273042329621L, -27273042329630L, -27273042329620L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329623L, -27273042329641L, -27273042329622L, -27273042329630L, -27273042329622L, -27273042329662L, -27273042329606L, -27273042329664L, -27273042329621L, -27273042329662L
				},
				0L, 0L, ByteFlag.DarkenLess, false, false),
			new GeometryPath(
				new ByteKind[24]
				{
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.Close,
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.MoveTo,
					ByteKind.LineTo
				},
				new long[58]
				{
					-27273042329608L, -27273042329611L, -27273042329665L, -27273042329649L, -27273042329608L, -27273042329635L, -27273042329654L, -27273042329657L, -27273042329620L, -27273042329651L, -27273042329620L, -27273042329653L, -27273042329606L, -27273042329660L, -27273042329623L, -27273042329653L, -27273042329623L, -27273042329651L, -27273042329658L, -27273042329657L, -27273042329610L, -27273042329635L, -27273042329624L, -27273042329649L, -27273042329610L, -27273042329611L, -27273042329634L, -27273042329633L, -27273042329622L, -27273042329630L, -27273042329623L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329620L, -27273042329641L, -27273042329621L, -27273042329630L, -27273042329631L, -27273042329633L, -27273042329608L, -27273042329611L, -27273042329620L, -27273042329641L, -27273042329620L, -27273042329651L, -27273042329623L, -27273042329651L, -27273042329623L, -27273042329641L, -27273042329621L, -27273042329662L, -27273042329621L, -27273042329630L, -27273042329622L, -27273042329630L, -27273042329622L, -27273042329662L
				},
				0L, 0L, ByteFlag.None, true, false)
		};
        // Passes the five tables in their declared order, plus two link items. This is the only
        // factory here that supplies both adjust items and cell items; the others pass null for
        // one of the two.
        return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329620L, -27273042329653L), new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329646L));
    }
}
