/*
 * Converts between text names and the enum values CellState2, ValueKind3, DataType2 and
 * BorderStyle7, and builds keys for images from a name, an index and an image format. The larger
 * parsers build a Dictionary from name to case index on their first call, keep it in a static
 * LookupTables field, and then turn the index into an enum value through a switch. The smaller
 * parsers compare the string directly. Each name parser and each enum formatter throws
 * FormulaException with ErrorCode3 value 6 on input it does not match, rather than returning a
 * default.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing.Imaging;

internal partial class CodeMapper
{
	/// <summary>
	/// The lookup is an exact, case-sensitive match on the whole string. A null name skips the
	/// lookup and reaches the throw at the end.
	/// </summary>
	internal static CellState2 ParseTokenKind(string name)
	{
		string text;
		if ((text = name) != null)
		{
			// The table is built only when the field is still null and is reused on later calls.
			// The capacity of 14 equals the number of entries added.
			if (LookupTables.bbgh == null)
			{
				LookupTables.bbgh = new Dictionary<string, int>(14)
				{
					{
						spr4892.ambe(924697930),
						0
					},
					{
						spr4892.ambg(1136313098),
						1
					},
					{
						spr4892.ambf(1764350066),
						2
					},
					{
						spr4892.ambh(541875530),
						3
					},
					{
						spr4892.ambg(1717204332),
						4
					},
					{
						spr4892.ambf(2322671179),
						5
					},
					{
						spr4892.ambe(1229868440),
						6
					},
					{
						spr4892.ambe(1074086769),
						7
					},
					{
						spr4892.ambf(1670276382),
						8
					},
					{
						spr4892.ambf(1853012444),
						9
					},
					{
						spr4892.ambf(924446418),
						10
					},
					{
						spr4892.ambg(407906775),
						11
					},
					{
						spr4892.ambh(1890274219),
						12
					},
					{
						spr4892.ambh(1802732068),
						13
					}
				};
			}
			if (LookupTables.bbgh.TryGetValue(text, out var value))
			{
				// The dictionary index is not the enum value; the switch reorders it. For example,
				// index 0 returns CellState2 value 9, index 10 returns 0 and index 13 returns 1,
				// so each of the fourteen values from 0 to 13 comes out exactly once.
				switch (value)
				{
				case 0:
					return (CellState2)9;
				case 1:
					return (CellState2)11;
				case 2:
					return (CellState2)3;
				case 3:
					return (CellState2)4;
				case 4:
					return (CellState2)6;
				case 5:
					return (CellState2)7;
				case 6:
					return (CellState2)2;
				case 7:
					return (CellState2)10;
				case 8:
					return (CellState2)12;
				case 9:
					return (CellState2)8;
				case 10:
					return (CellState2)0;
				case 11:
					return (CellState2)13;
				case 12:
					return (CellState2)5;
				case 13:
					return (CellState2)1;
				}
			}
		}
		// Reached for a null name and for any name not in the table.
		throw new FormulaException((ErrorCode3)6, spr4892.ambc(951742528));
	}

	/// <summary>
	/// Handles only ValueKind3 values 1 through 8, which are the same eight values ParseFieldKind
	/// can return. Value 0, value 9 and any other value throw.
	/// </summary>
	internal static string FieldKindToString(ValueKind3 kind)
	{
		switch (kind)
		{
		case (ValueKind3)1:
			return spr4892.ambi(1331805777);
		case (ValueKind3)3:
			return spr4892.ambg(1421739106);
		case (ValueKind3)7:
			return spr4892.ambh(1455127939);
		case (ValueKind3)4:
			return spr4892.ambh(1753087348);
		case (ValueKind3)2:
			return spr4892.ambe(212224822);
		case (ValueKind3)5:
			return spr4892.ambf(38364286);
		case (ValueKind3)6:
			return spr4892.ambe(929171316);
		case (ValueKind3)8:
			return spr4892.ambf(1768217179);
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambi(1538502500));
	}

	internal static ValueKind3 ParseFieldKind(string name)
	{
		string text;
		// The name is lowercased with the current culture before the lookup, so the cached keys
		// are compared against the lowercased text.
		if ((text = name.ToLower()) != null)
		{
			if (LookupTables.bbgi == null)
			{
				LookupTables.bbgi = new Dictionary<string, int>(8)
				{
					{
						spr4892.ambj(313257405),
						0
					},
					{
						spr4892.ambh(1688140781),
						1
					},
					{
						spr4892.ambi(2117449268),
						2
					},
					{
						spr4892.ambj(1335531373),
						3
					},
					{
						spr4892.ambf(1714396956),
						4
					},
					{
						spr4892.ambh(928489263),
						5
					},
					{
						spr4892.ambh(586803526),
						6
					},
					{
						spr4892.ambg(1529144169),
						7
					}
				};
			}
			if (LookupTables.bbgi.TryGetValue(text, out var result))
			{
				// Maps the index to a ValueKind3 value. For example, index 0 gives 5 and index 2
				// gives 1, so every value from 1 to 8 is produced once.
				switch (result)
				{
				case 0:
					return (ValueKind3)5;
				case 1:
					return (ValueKind3)7;
				case 2:
					return (ValueKind3)1;
				case 3:
					return (ValueKind3)8;
				case 4:
					return (ValueKind3)6;
				case 5:
					return (ValueKind3)2;
				case 6:
					return (ValueKind3)3;
				case 7:
					return (ValueKind3)4;
				}
			}
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambc(315399864));
	}

	/// <summary>
	/// Covers ValueKind3 values 0, 1, 3, 6 and 9, the same five values ParseDirection2 returns.
	/// Every other value throws.
	/// </summary>
	internal static string FieldKindToLabel(ValueKind3 kind)
	{
		switch (kind)
		{
		case (ValueKind3)0:
			return spr4892.ambd(2031014125);
		case (ValueKind3)1:
			return spr4892.ambc(1108830694);
		case (ValueKind3)3:
			return spr4892.ambf(1278727894);
		case (ValueKind3)6:
			return spr4892.ambf(1513995429);
		case (ValueKind3)9:
			return spr4892.ambe(46621821);
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambj(2039591175));
	}

	/// <summary>
	/// The string == operator gives ordinal, case-sensitive matching. The five names map to
	/// ValueKind3 values 9, 1, 0, 6 and 3.
	/// </summary>
	internal static ValueKind3 ParseDirection2(string name)
	{
		string text;
		if ((text = name) != null)
		{
			if (text == spr4892.ambg(402115873))
			{
				return (ValueKind3)9;
			}
			if (text == spr4892.ambi(1213342689))
			{
				return (ValueKind3)1;
			}
			if (text == spr4892.ambh(1630274458))
			{
				return (ValueKind3)0;
			}
			if (text == spr4892.ambc(887120634))
			{
				return (ValueKind3)6;
			}
			if (text == spr4892.ambe(1942067315))
			{
				return (ValueKind3)3;
			}
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambe(1755265335));
	}

	/// <summary>
	/// Reads one named attribute of the reader's current element. A missing attribute yields 0. A
	/// present value, even an empty one, goes to ParseInvariantInt.
	/// </summary>
	internal static int ReadAttributeInt(XmlTextReader reader)
	{
		string attribute = reader.GetAttribute(spr4892.ambf(2099585357));
		if (attribute != null)
		{
			return ParseInvariantInt(attribute);
		}
		return 0;
	}

	/// <summary>
	/// Three names map to BorderStyle7 values 0, 2 and 1. Any other name, or null, throws.
	/// </summary>
	internal static BorderStyle7 ParseBorderStyle(string name)
	{
		string text;
		if ((text = name) != null)
		{
			if (text == spr4892.ambh(925945469))
			{
				return (BorderStyle7)0;
			}
			if (text == spr4892.ambi(1470923658))
			{
				return (BorderStyle7)2;
			}
			if (text == spr4892.ambg(1184539027))
			{
				return (BorderStyle7)1;
			}
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambf(1353795900));
	}

	internal static DataType2 ParseDataType(string name)
	{
		string text;
		if ((text = name) != null)
		{
			if (LookupTables.bbgj == null)
			{
				// Same cached pattern as the other lookup tables, with eleven entries.
				LookupTables.bbgj = new Dictionary<string, int>(11)
				{
					{
						spr4892.ambf(1306061178),
						0
					},
					{
						spr4892.ambc(792764528),
						1
					},
					{
						spr4892.ambi(919802969),
						2
					},
					{
						spr4892.ambf(639036116),
						3
					},
					{
						spr4892.ambf(1589967877),
						4
					},
					{
						spr4892.ambg(1937900266),
						5
					},
					{
						spr4892.ambd(1067872184),
						6
					},
					{
						spr4892.ambg(1505657825),
						7
					},
					{
						spr4892.ambf(1835339056),
						8
					},
					{
						spr4892.ambg(1197895517),
						9
					},
					{
						spr4892.ambi(1839126805),
						10
					}
				};
			}
			if (LookupTables.bbgj.TryGetValue(text, out var value))
			{
				// Reorders the index into a DataType2 value. For example, index 2 gives 0 and
				// index 8 gives 4, covering values 0 through 10 once each.
				switch (value)
				{
				case 0:
					return (DataType2)2;
				case 1:
					return (DataType2)1;
				case 2:
					return (DataType2)0;
				case 3:
					return (DataType2)3;
				case 4:
					return (DataType2)5;
				case 5:
					return (DataType2)6;
				case 6:
					return (DataType2)7;
				case 7:
					return (DataType2)8;
				case 8:
					return (DataType2)4;
				case 9:
					return (DataType2)10;
				case 10:
					return (DataType2)9;
				}
			}
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambh(2110732041));
	}

	/// <summary>
	/// Has a case for each of the eleven DataType2 values that ParseDataType can return, so a
	/// parsed value always formats without throwing.
	/// </summary>
	internal static string DataTypeToString(DataType2 type)
	{
		switch (type)
		{
		case (DataType2)1:
			return spr4892.ambf(1467240139);
		case (DataType2)2:
			return spr4892.ambf(1164676664);
		case (DataType2)7:
			return spr4892.ambc(1715250885);
		case (DataType2)5:
			return spr4892.ambi(1904006744);
		case (DataType2)8:
			return spr4892.ambi(858846989);
		case (DataType2)9:
			return spr4892.ambe(1305990048);
		case (DataType2)0:
			return spr4892.ambh(1521033883);
		case (DataType2)3:
			return spr4892.ambh(928185474);
		case (DataType2)6:
			return spr4892.ambc(1905974355);
		case (DataType2)10:
			return spr4892.ambg(1567024198);
		case (DataType2)4:
			return spr4892.ambe(195621361);
		}
		throw new FormulaException((ErrorCode3)6, spr4892.ambd(1288460517));
	}

	/// <summary>
	/// Joins the sanitized name, the index in decimal and the text that amch returns for the
	/// format. For example, index 3 places "3" directly after the sanitized name.
	/// </summary>
	internal static string BuildImageKey(string name, int index, ImageFormat format)
	{
		return SanitizeFileName(name) + index + amch(format);
	}

	internal static string SanitizeFileName(string name)
	{
		// The eight Replace calls run in sequence, each one on the result of the one before. A
		// later step can therefore alter text that an earlier step inserted, which makes the order
		// of the calls significant.
		return name.Replace(spr4892.amci(335390), spr4892.amdc(446297)).Replace(spr4892.amdb(146762), spr4892.amdb(477066)).Replace(spr4892.amda(683002), spr4892.amda(1069857))
			.Replace(spr4892.amdg(2139164), spr4892.amcy(897309))
			.Replace(spr4892.amcx(338274), spr4892.amdb(455214))
			.Replace(spr4892.amdb(828131), spr4892.amda(2070674))
			.Replace(spr4892.amci(621393), spr4892.amdc(1152537))
			.Replace(spr4892.amda(1967181), spr4892.amcx(999711));
	}
}
