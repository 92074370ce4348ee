// (The static tables of GeometryXmlWriter, the class its other pieces declare in the global namespace.)
	using Spire.Presentation.Collections;
	using System;
	using System.Xml;
	using Spire.Presentation;

	internal partial class GeometryXmlWriter
	{
		/// <summary>
		/// Holds the static tables that GeometryXmlWriter shares across its pieces, plus
		/// FormatReference, which turns one packed long reference into the text for it. Most tables
		/// are built once, when the type is initialized, from strings returned by
		/// TextLineFormatCollection.b. FormatReference reads LabelNames directly and takes the
		/// formula, adjust and name arrays from its caller. This first table is a private two-entry
		/// string array.
		/// </summary>
		private static readonly string[] PairNames = new string[2] {TextLineFormatCollection.b("其", 0), TextLineFormatCollection.b("他", 0)};
		/// <summary>
		/// A single shared zero-length array, so callers that have no paths can return it instead
		/// of allocating a new empty array each time.
		/// </summary>
		internal static readonly CellItem[] EmptyPaths = new CellItem[0];
		/// <summary>
		/// Built once at type initialization by passing 1 and a long array of b(…, 0) results to
		/// NamedIndexList. Some literals appear at more than one position, so entries are told
		/// apart by position, not by text.
		/// </summary>
		internal static readonly NamedIndexList MainNameTable = new NamedIndexList(1, new string[] {TextLineFormatCollection.b("七", 0), TextLineFormatCollection.b("\x30ed}", 0), TextLineFormatCollection.b("\x30ed>", 0), TextLineFormatCollection.b("\x30ed\x18", 0), TextLineFormatCollection.b("\x30ed\x14", 0), TextLineFormatCollection.b("\x30ed", 0), TextLineFormatCollection.b("\x30ed\x7f", 0), TextLineFormatCollection.b("\x30ed{", 0), TextLineFormatCollection.b("\x30ed\x15", 0), TextLineFormatCollection.b("\x30ed\x11", 0), TextLineFormatCollection.b("７", 0), TextLineFormatCollection.b("ｾ0", 0), TextLineFormatCollection.b("ｾ \x01", 0), TextLineFormatCollection.b("ｾ$\x01", 0), TextLineFormatCollection.b("ｾ\x06\x01", 0), TextLineFormatCollection.b("ｾ\x07\x01", 0), TextLineFormatCollection.b("ｾ\x15\x01", 0), TextLineFormatCollection.b("ｾ\x11\x01", 0), TextLineFormatCollection.b("ｾ\x1c\x01", 0), TextLineFormatCollection.b("ｾ\x18\x01", 0), TextLineFormatCollection.b("ｾ#\x01", 0), TextLineFormatCollection.b("ｾ\x7f\x01", 0), TextLineFormatCollection.b("ｾ~\x01", 0), TextLineFormatCollection.b("ｾ\"\x01", 0), TextLineFormatCollection.b("ｾ\x1e\x01", 0), TextLineFormatCollection.b("ｾ*\x01", 0), TextLineFormatCollection.b("ｾ+\x01", 0), TextLineFormatCollection.b("ｾ1\x01", 0), TextLineFormatCollection.b("ｾ~", 0), TextLineFormatCollection.b("ｾ0", 0), TextLineFormatCollection.b("ｾ4", 0), TextLineFormatCollection.b("ｾ5", 0), TextLineFormatCollection.b("ｾ;", 0), TextLineFormatCollection.b("ｾ9", 0), TextLineFormatCollection.b("７", 0), TextLineFormatCollection.b("ｾ~", 0), TextLineFormatCollection.b("ｾ~", 0), TextLineFormatCollection.b("ｾ&", 0), TextLineFormatCollection.b("ｾ$", 0), TextLineFormatCollection.b("ｾ/", 0), TextLineFormatCollection.b("ｾ+", 0), TextLineFormatCollection.b("ｾ6", 0), TextLineFormatCollection.b("ｾ2", 0), TextLineFormatCollection.b("ｾ«", 0), TextLineFormatCollection.b("ｾª", 0), TextLineFormatCollection.b("ｾ¨", 0), TextLineFormatCollection.b("ｾ\x12", 0), TextLineFormatCollection.b("ｾ6", 0), TextLineFormatCollection.b("ｾ>", 0), TextLineFormatCollection.b("ｾ.", 0), TextLineFormatCollection.b("ｾ*", 0), TextLineFormatCollection.b("ｾ%", 0), TextLineFormatCollection.b("ｾ!", 0), TextLineFormatCollection.b("ｾ\x1c", 0), TextLineFormatCollection.b("ｾò", 0), TextLineFormatCollection.b("ｾ8", 0), TextLineFormatCollection.b("ｾ<", 0), TextLineFormatCollection.b("ｾ:", 0), TextLineFormatCollection.b("ｾ>", 0), TextLineFormatCollection.b("ｾ$", 0), TextLineFormatCollection.b("ｾ0", 0), TextLineFormatCollection.b("ｾ,", 0), TextLineFormatCollection.b("ｾó", 0), TextLineFormatCollection.b("ｾ·", 0), TextLineFormatCollection.b("ｾ²", 0), TextLineFormatCollection.b("ｾ3", 0), TextLineFormatCollection.b("ｾº", 0), TextLineFormatCollection.b("ｾ¤", 0), TextLineFormatCollection.b("ｾ³", 0), TextLineFormatCollection.b("ｾ¯", 0), TextLineFormatCollection.b("ｾé", 0), TextLineFormatCollection.b("ｾï", 0), TextLineFormatCollection.b("ｾñ", 0), TextLineFormatCollection.b("ｾé", 0), TextLineFormatCollection.b("ｾá", 0), TextLineFormatCollection.b("ｾï", 0), TextLineFormatCollection.b("ｾà", 0), TextLineFormatCollection.b("ｾá", 0), TextLineFormatCollection.b("ｾì", 0), TextLineFormatCollection.b("ｾë", 0), TextLineFormatCollection.b("ｾë", 0), TextLineFormatCollection.b("ｾ¾", 0), TextLineFormatCollection.b("ｾ±", 0), TextLineFormatCollection.b("ｾ½", 0), TextLineFormatCollection.b("ｾ¶", 0), TextLineFormatCollection.b("ｾÕ", 0), TextLineFormatCollection.b("ｾÔ", 0), TextLineFormatCollection.b("ｾ×", 0), TextLineFormatCollection.b("ｾÕ", 0), TextLineFormatCollection.b("ｾÎ", 0), TextLineFormatCollection.b("ｾÐ", 0), TextLineFormatCollection.b("ｾÇ", 0), TextLineFormatCollection.b("ｾÓ", 0), TextLineFormatCollection.b("ｾÒ", 0), TextLineFormatCollection.b("ｾÏ", 0), TextLineFormatCollection.b("ｾÐ", 0), TextLineFormatCollection.b("ｾÏ", 0), TextLineFormatCollection.b("ｾÌ", 0), TextLineFormatCollection.b("ｾç", 0), TextLineFormatCollection.b("ｾê", 0), TextLineFormatCollection.b("ｾç", 0), TextLineFormatCollection.b("ｾâ", 0), TextLineFormatCollection.b("ｾï", 0), TextLineFormatCollection.b("ｾç", 0), TextLineFormatCollection.b("ｾá", 0), TextLineFormatCollection.b("ｾí", 0), TextLineFormatCollection.b("ｾë", 0), TextLineFormatCollection.b("ｾí", 0), TextLineFormatCollection.b("ｾï", 0), TextLineFormatCollection.b("ｾë", 0), TextLineFormatCollection.b("ｾï", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾì", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾì", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ¼", 0), TextLineFormatCollection.b("ｾ¥", 0), TextLineFormatCollection.b("ｾ¹", 0), TextLineFormatCollection.b("ｾ²", 0), TextLineFormatCollection.b("ｾÃ", 0), TextLineFormatCollection.b("ｾÂ", 0), TextLineFormatCollection.b("ｾÊ", 0), TextLineFormatCollection.b("ｾÂ", 0), TextLineFormatCollection.b("ｾ»", 0), TextLineFormatCollection.b("ｾ½", 0), TextLineFormatCollection.b("ｾ¶", 0), TextLineFormatCollection.b("ｾÀ", 0), TextLineFormatCollection.b("ｾ¿", 0), TextLineFormatCollection.b("ｾ¼", 0), TextLineFormatCollection.b("ｾ½", 0), TextLineFormatCollection.b("ｾ¼", 0), TextLineFormatCollection.b("ｾ¹", 0), TextLineFormatCollection.b("ｾÔ", 0), TextLineFormatCollection.b("ｾ×", 0), TextLineFormatCollection.b("ｾÔ", 0), TextLineFormatCollection.b("ｾÏ", 0), TextLineFormatCollection.b("ｾÜ", 0), TextLineFormatCollection.b("ｾÔ", 0), TextLineFormatCollection.b("ｾÎ", 0), TextLineFormatCollection.b("ｾÚ", 0), TextLineFormatCollection.b("ｾØ", 0), TextLineFormatCollection.b("ｾÚ", 0), TextLineFormatCollection.b("ｾÜ", 0), TextLineFormatCollection.b("ｾØ", 0), TextLineFormatCollection.b("ｾÜ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾÙ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾÙ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾÉ", 0), TextLineFormatCollection.b("ｾÂ", 0), TextLineFormatCollection.b("ｾÆ", 0), TextLineFormatCollection.b("ｾ¿", 0), TextLineFormatCollection.b("ｾå", 0), TextLineFormatCollection.b("ｾä", 0), TextLineFormatCollection.b("ｾì", 0), TextLineFormatCollection.b("ｾä", 0), TextLineFormatCollection.b("ｾÈ", 0), TextLineFormatCollection.b("ｾÊ", 0), TextLineFormatCollection.b("ｾÃ", 0), TextLineFormatCollection.b("ｾÍ", 0), TextLineFormatCollection.b("ｾÌ", 0), TextLineFormatCollection.b("ｾÉ", 0), TextLineFormatCollection.b("ｾÊ", 0), TextLineFormatCollection.b("ｾÉ", 0), TextLineFormatCollection.b("ｾÆ", 0), TextLineFormatCollection.b("ｾ¡", 0), TextLineFormatCollection.b("ｾ¤", 0), TextLineFormatCollection.b("ｾ¡", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ§", 0), TextLineFormatCollection.b("ｾ¡", 0), TextLineFormatCollection.b("ｾ", 0), TextLineFormatCollection.b("ｾ¥", 0), TextLineFormatCollection.b("ｾ£", 0), TextLineFormatCollection.b("ｾ¥", 0), TextLineFormatCollection.b("ｾ§", 0), TextLineFormatCollection.b("ｾ£", 0), TextLineFormatCollection.b("ｾ§", 0), TextLineFormatCollection.b("ｾò", 0), TextLineFormatCollection.b("ｾ¥", 0)});
		/// <summary>
		/// A second private two-entry string array, built the same way as PairNames.
		/// </summary>
		private static readonly string[] AltPairNames = new string[2] {TextLineFormatCollection.b("只", 0), TextLineFormatCollection.b("五", 0)};
		/// <summary>
		/// An eleven-entry string table, each entry the b(…, 0) result for a one-character literal.
		/// </summary>
		internal static readonly string[] ElementNames2 = new string[11] {TextLineFormatCollection.b("．", 0), TextLineFormatCollection.b("，", 0), TextLineFormatCollection.b("、", 0), TextLineFormatCollection.b(",", 0), TextLineFormatCollection.b("!", 0), TextLineFormatCollection.b(";",
			 0), TextLineFormatCollection.b("%", 0), TextLineFormatCollection.b("?", 0), TextLineFormatCollection.b("。", 0), TextLineFormatCollection.b(")", 0), TextLineFormatCollection.b("]", 0)};
		/// <summary>
		/// Laid out as fifteen alternating pairs. Even positions hold the ints 0 through 13 and
		/// then 16. Odd positions hold the paired value: the first seven are boxed ints and the
		/// last eight are ByteCode values. The field is not readonly, so the array reference itself
		/// can be reassigned.
		/// </summary>
		internal static object[] KindMap = new object[30] {
		0,
		1,
		1,
		0,
		2,
		2,
		3,
		4,
		4,
		9,
		5,
		8,
		6,
		3,
		7,
		(ByteCode)10,
		8,
		(ByteCode)5,
		9,
		(ByteCode)13,
		10,
		(ByteCode)7,
		11,
		(ByteCode)6,
		12,
		(ByteCode)12,
		13,
		(ByteCode)14,
		16,
		(ByteCode)15
	};
		/// <summary>
		/// Exactly eleven entries, matching the eleven references from -27273042329601 down to
		/// -27273042329611 that FormatReference maps into this array by position.
		/// </summary>
		internal static readonly string[] LabelNames = new string[11] {TextLineFormatCollection.b("四", 0), TextLineFormatCollection.b("｜", 0), TextLineFormatCollection.b("°", 0), TextLineFormatCollection.b("１", 0), TextLineFormatCollection.b("}", 0), TextLineFormatCollection.b("万", 0), TextLineFormatCollection.b("十",
			 0), TextLineFormatCollection.b("싸", 0), TextLineFormatCollection.b("갴", 0), TextLineFormatCollection.b("쁀", 0), TextLineFormatCollection.b("씸", 0)};
		/// <summary>
		/// Pairs ByteFlag 0 through 5, in order, with NoFill, Shape, Lighten, LightenLess, Darken
		/// and DarkenLess through an EnumConverter. Both lists must stay in the same order, because
		/// each ByteFlag is matched to the fill source that follows it.
		/// </summary>
		private static readonly EnumConverter FillSourceMap = new EnumConverter(new Enum[12] {(ByteFlag)0, ShapeElementFillSource.NoFill, (ByteFlag)1, ShapeElementFillSource.Shape, (ByteFlag)2, ShapeElementFillSource.Lighten, (ByteFlag)3, ShapeElementFillSource.LightenLess, (ByteFlag)4, ShapeElementFillSource.Darken, (ByteFlag)5, ShapeElementFillSource.DarkenLess});
		/// <summary>
		/// Chooses the output by the range the reference falls in. Values from -27273042329600 to
		/// 27273042316900 are written as plain integers. Values above that range select an entry of
		/// adjusts, and long.MaxValue gives an empty result. The eleven values just below the range
		/// select a LabelNames entry. Anything lower selects a formula in formulas, and the output
		/// is that formula's position in names. An index past the end of adjusts, LabelNames or
		/// formulas throws IndexOutOfRangeException.
		/// </summary>
		internal static string FormatReference(long reference, PackedField[] formulas, Spire.Presentation.ShapeAdjust[] adjusts, string[] names)
	{
		// This test separates the two negative bands below -27273042329600 from everything else,
		// which is why the literal-integer band is reached only after the upper bound is also
		// checked.
		if (reference >= -27273042329600L)
		{
			// Values above 27273042316900 are treated as references to adjusts rather than as
			// numbers.
			if (reference > 27273042316900L)
			{
				// long.MaxValue is tested first so that it yields an empty string; indexing
				// adjusts with it would go far out of range.
				if (reference == long.MaxValue)
				{
					return "";
				}
				// The offset is one-based. For example, 27273042316901 gives adjusts[0] and
				// 27273042316903 gives adjusts[2]. The bzr text is appended to a prefix returned
				// by b with argument 7.
				return $"{TextLineFormatCollection.b("", 7)}{adjusts[reference - 27273042316900L - 1].bzr}";
			}
			// Any value inside the band, such as -5 or 120, is written as its own integer text by
			// XmlConvert.
			return XmlConvert.ToString(reference);
		}
		// Together with the first test, this confines this branch to exactly -27273042329601
		// through -27273042329611.
		if (reference > -27273042329612L)
		{
			// The subtraction maps the band onto indexes 0 to 10. For example, -27273042329601
			// gives LabelNames[0] and -27273042329605 gives LabelNames[4].
			return LabelNames[-27273042329601L - reference];
		}
		// Zero-based from -27273042329612: that value gives formulas[0], and -27273042329615 gives
		// formulas[3]. The output is not the formula's name but its index in names, after the same
		// b(…, 7) prefix. If the name is not found, Array.IndexOf returns -1 and "-1" is appended.
		return $"{TextLineFormatCollection.b("", 7)}{Array.IndexOf(names, formulas[-27273042329612L - reference].Name())}";
	}
	}
