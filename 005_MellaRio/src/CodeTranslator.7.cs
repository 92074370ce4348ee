/*
 * Converts between text keys and formatting, page-setup and token enum values, and registers font
 * records in a workbook so that equal fonts are stored only once. The string-to-enum lookups build
 * a static dictionary in LookupTables on first use and reuse it afterwards; each maps the text to
 * a table index and then switches that index to an enum value. The enum-to-text methods switch
 * straight to a decoded string. Most lookups throw FormulaException with error code 6 on input
 * they do not know, while the two IsRecognized methods return false instead. AppendNewItem fills a
 * new FontInfo4 from a FontFormat and passes it to AppendItems, which either finds an equal font
 * already in the workbook list or appends this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.DataValidation;

internal partial class CodeTranslator
{
  /// <summary>
  /// Null input and any string missing from the table fall through to the FormulaException at the
  /// end.
  /// </summary>
  internal static CellFormatKind ResolveKind(string A_0)
  {
    // The table is built only on the first call and reused after that, so later calls do only a
    // dictionary lookup; the key strings are decoded from their byte arrays once.
    if (LookupTables.bcsc == null)
      LookupTables.bcsc = new Dictionary<string, int>(12)
      {
        {
          ((object) new byte[4]{ (byte) 56, (byte) 216, (byte) 141, (byte) 66 }).anjf(),
          0
        },
        {
          ((object) new byte[4]{ (byte) 217, (byte) 18, (byte) 135, (byte) 189 }).anjf(),
          1
        },
        {
          ((object) new byte[4]{ (byte) 70, (byte) 94, (byte) 8, (byte) 239 }).anjf(),
          2
        },
        {
          ((object) new byte[4]{ (byte) 115, (byte) 218, (byte) 140, (byte) 176 }).anjf(),
          3
        },
        {
          ((object) new byte[4]{ (byte) 84, (byte) 240, (byte) 95, (byte) 223 }).anjf(),
          4
        },
        {
          ((object) new byte[4]{ (byte) 23, (byte) 198, (byte) 163, (byte) 219 }).anjf(),
          5
        },
        {
          ((object) new byte[4]{ (byte) 57, (byte) 142, (byte) 9, (byte) 239 }).anjf(),
          6
        },
        {
          ((object) new byte[4]{ (byte) 35, (byte) 197, (byte) 1, (byte) 176 }).anjf(),
          7
        },
        {
          ((object) new byte[4]{ (byte) 102, (byte) 94, (byte) 242, (byte) 237 }).anjf(),
          8
        },
        {
          ((object) new byte[4]{ (byte) 91, (byte) 196, (byte) 10, (byte) 189 }).anjf(),
          9
        },
        {
          ((object) new byte[4]{ (byte) 58, (byte) 153, (byte) 249, (byte) 238 }).anjf(),
          10
        },
        {
          ((object) new byte[4]{ (byte) 84, (byte) 234, (byte) 30, (byte) 150 }).anjf(),
          11
        }
      };
    int num;
    if (A_0 != null && LookupTables.bcsc.TryGetValue(A_0, out num))
    {
      // The table index is not the enum value: index 0 gives kind 2 and index 7 gives kind 0, for
      // example, so adding a key means updating both the dictionary and this switch.
      switch (num)
      {
        case 0:
          return (CellFormatKind) 2;
        case 1:
          return (CellFormatKind) 8;
        case 2:
          return (CellFormatKind) 3;
        case 3:
          return (CellFormatKind) 10;
        case 4:
          return (CellFormatKind) 5;
        case 5:
          return (CellFormatKind) 4;
        case 6:
          return (CellFormatKind) 6;
        case 7:
          return (CellFormatKind) 0;
        case 8:
          return (CellFormatKind) 9;
        case 9:
          return (CellFormatKind) 7;
        case 10:
          return (CellFormatKind) 1;
        case 11:
          return (CellFormatKind) 11;
      }
    }
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 114, (byte) 79, (byte) 110, (byte) 104 }).anjf());
  }

  /// <summary>
  /// Returns the value taken from the existing equal entry when one is found; otherwise A_0 is
  /// appended to the list and the new list count is returned.
  /// </summary>
  internal static int AppendItems(FontInfo4 A_0, Workbook2 A_1)
  {
    FontInfo4 fontInfo4 = (FontInfo4) null;
    ArrayList arrayList = A_1.tch();
    // Linear search in list order, so the first entry for which xqp reports a match wins, even if
    // later entries also match.
    for (int index = 0; index < arrayList.Count; ++index)
    {
      fontInfo4 = (FontInfo4) arrayList[index];
      if (fontInfo4.xqp(A_0))
        return fontInfo4.xqm();
    }
    // The value given to the new entry skips one number once more than three fonts exist: with 3
    // fonts it gets 3 and the method returns 4, with 4 fonts it gets 5 and returns 5.
    if (arrayList.Count > 3)
      A_0.xqm(arrayList.Count + 1);
    else
      A_0.xqm(arrayList.Count);
    // The font is added to the workbook's own list, so the workbook keeps it and later calls can
    // match against it.
    arrayList.Add((object) A_0);
    return arrayList.Count;
  }

  internal static int AppendNewItem(FontFormat A_0, Workbook2 A_1)
  {
    // A new FontInfo4 tied to this workbook, with null and false passed to its constructor, is
    // filled by WriteTo and then removed again as a duplicate or stored by AppendItems.
    FontInfo4 A_0_1 = new FontInfo4(A_1, (object) null, false);
    A_0.WriteTo(A_0_1);
    return CodeTranslator.AppendItems(A_0_1, A_1);
  }

  /// <summary>
  /// Only page-setup values 0 to 3 have text; any other value throws FormulaException with error
  /// code 6.
  /// </summary>
  internal static string GetResultKindText(PageSetupKind2 A_0)
  {
    switch (A_0)
    {
      case (PageSetupKind2) 0:
        return ((object) new byte[4]{ (byte) 173, (byte) 162, (byte) 34, (byte) 1 }).anjf();
      case (PageSetupKind2) 1:
        return ((object) new byte[4]{ (byte) 115, (byte) 96, (byte) 4, (byte) 25 }).anjf();
      case (PageSetupKind2) 2:
        return ((object) new byte[4]{ (byte) 234, (byte) 185, (byte) 117, (byte) 231 }).anjf();
      case (PageSetupKind2) 3:
        return ((object) new byte[4]{ (byte) 68, (byte) 129, (byte) 161, (byte) 188 }).anjf();
    }
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 114, (byte) 118, (byte) 21, (byte) 176 }).anjf());
  }

  /// <summary>
  /// Compares with the string == operator, so matching is ordinal and case-sensitive; input that
  /// matches none of the strings throws.
  /// </summary>
  internal static PageSetupKind2 ParseResultKind(string A_0)
  {
    if (A_0 == ((object) new byte[4]{ (byte) 42, (byte) 88, (byte) 191, (byte) 90 }).anjf())
      return (PageSetupKind2) 0;
    if (A_0 == ((object) new byte[4]{ (byte) 200, (byte) 104, (byte) 28, (byte) 213 }).anjf())
      return (PageSetupKind2) 1;
    if (A_0 == ((object) new byte[4]{ (byte) 117, (byte) 65, (byte) 216, (byte) 246 }).anjf())
      return (PageSetupKind2) 2;
    if (A_0 == ((object) new byte[4]{ (byte) 132, (byte) 169, (byte) 160, (byte) 188 }).anjf())
      return (PageSetupKind2) 3;
    // A fifth string, produced by RecordTableEnumerator.b, also maps to value 0, so value 0
    // accepts two spellings while GetResultKindText writes only one of them.
    if (A_0 == RecordTableEnumerator.b("", 8))
      return (PageSetupKind2) 0;
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 82, (byte) 9, (byte) 239, (byte) 119 }).anjf());
  }

  /// <summary>
  /// Accepts every token kind and ignores its argument.
  /// </summary>
  internal static bool IsSimpleOperator(TokenKind5 A_0) => true;

  /// <summary>
  /// Returns true for an empty collection. While IsSimpleOperator returns true for every kind, the
  /// loop never returns early, and akux is still called on each item.
  /// </summary>
  internal static bool AllOperatorsSimple(WorkbookContext2 A_0)
  {
    StyleCollection styleCollection = A_0.rpy();
    for (int index = 0; index < styleCollection.Count; ++index)
    {
      CellData cellData = styleCollection.ItemAt(index);
      if (!CodeTranslator.IsSimpleOperator(cellData.akux()))
        return false;
    }
    return true;
  }

  /// <summary>
  /// A membership test: all 16 table indices return true, so the switch adds nothing beyond whether
  /// the key exists. Null or unknown text returns false and never throws.
  /// </summary>
  internal static bool IsRecognizedName(string A_0)
  {
    // Built once on first call and kept in LookupTables, separate from the table used by
    // IsRecognizedSymbol.
    if (LookupTables.bcsd == null)
      LookupTables.bcsd = new Dictionary<string, int>(16)
      {
        {
          ((object) new byte[4]{ (byte) 185, (byte) 120, (byte) 138, (byte) 65 }).anjf(),
          0
        },
        {
          ((object) new byte[4]{ (byte) 142, (byte) 29, (byte) 178, (byte) 207 }).anjf(),
          1
        },
        {
          ((object) new byte[4]{ (byte) 4, (byte) 74, (byte) 107, (byte) 196 }).anjf(),
          2
        },
        {
          ((object) new byte[4]{ (byte) 142, (byte) 60, (byte) 40, (byte) 185 }).anjf(),
          3
        },
        {
          ((object) new byte[4]{ (byte) 54, (byte) 78, (byte) 54, (byte) 150 }).anjf(),
          4
        },
        {
          ((object) new byte[4]{ (byte) 153, (byte) 48, (byte) 174, (byte) 124 }).anjf(),
          5
        },
        {
          ((object) new byte[4]{ (byte) 116, (byte) 216, (byte) 45, (byte) 213 }).anjf(),
          6
        },
        {
          ((object) new byte[4]{ (byte) 175, (byte) 199, (byte) 82, (byte) 244 }).anjf(),
          7
        },
        {
          ((object) new byte[4]{ (byte) 155, (byte) 1, (byte) 108, (byte) 177 }).anjf(),
          8
        },
        {
          ((object) new byte[4]{ (byte) 181, (byte) 25, (byte) 204, (byte) 175 }).anjf(),
          9
        },
        {
          ((object) new byte[4]{ (byte) 51, (byte) 120, (byte) 108, (byte) 200 }).anjf(),
          10
        },
        {
          ((object) new byte[4]{ (byte) 41, (byte) 114, (byte) 248, (byte) 200 }).anjf(),
          11
        },
        {
          ((object) new byte[4]{ (byte) 149, (byte) 159, (byte) 108, (byte) 181 }).anjf(),
          12
        },
        {
          ((object) new byte[4]{ (byte) 150, (byte) 175, (byte) 114, (byte) 181 }).anjf(),
          13
        },
        {
          ((object) new byte[4]{ (byte) 248, (byte) 36, (byte) 39, (byte) 217 }).anjf(),
          14
        },
        {
          ((object) new byte[4]{ (byte) 142, (byte) 99, (byte) 113, (byte) 188 }).anjf(),
          15
        }
      };
    int num;
    if (A_0 != null && LookupTables.bcsd.TryGetValue(A_0, out num))
    {
      switch (num)
      {
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
          return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Same pattern as IsRecognizedName but with its own 16-key table: a present key gives true, and
  /// null or an unknown key gives false.
  /// </summary>
  internal static bool IsRecognizedSymbol(string A_0)
  {
    if (LookupTables.bcse == null)
      LookupTables.bcse = new Dictionary<string, int>(16)
      {
        {
          ((object) new byte[4]{ (byte) 217, (byte) 30, (byte) 3, (byte) 14 }).anjf(),
          0
        },
        {
          ((object) new byte[4]{ (byte) 182, (byte) 94, (byte) 165, (byte) 67 }).anjf(),
          1
        },
        {
          ((object) new byte[4]{ (byte) 201, (byte) 101, (byte) 48, (byte) 167 }).anjf(),
          2
        },
        {
          ((object) new byte[4]{ (byte) 182, (byte) 122, (byte) 253, (byte) 69 }).anjf(),
          3
        },
        {
          ((object) new byte[4]{ (byte) 137, (byte) 68, (byte) 252, (byte) 242 }).anjf(),
          4
        },
        {
          ((object) new byte[4]{ (byte) 223, (byte) 116, (byte) 55, (byte) 131 }).anjf(),
          5
        },
        {
          ((object) new byte[4]{ (byte) 50, (byte) 10, (byte) 253, (byte) 246 }).anjf(),
          6
        },
        {
          ((object) new byte[4]{ (byte) 242, (byte) 53, (byte) 49, (byte) 131 }).anjf(),
          7
        },
        {
          ((object) new byte[4]{ (byte) 245, (byte) 199, (byte) 79, (byte) 70 }).anjf(),
          8
        },
        {
          ((object) new byte[4]{ (byte) 219, (byte) 51, (byte) 96, (byte) 131 }).anjf(),
          9
        },
        {
          ((object) new byte[4]{ (byte) 159, (byte) 36, (byte) 78, (byte) 67 }).anjf(),
          10
        },
        {
          ((object) new byte[4]{ (byte) 143, (byte) 104, (byte) 182, (byte) 64 }).anjf(),
          11
        },
        {
          ((object) new byte[4]{ (byte) 236, (byte) 125, (byte) 167, (byte) 244 }).anjf(),
          12
        },
        {
          ((object) new byte[4]{ (byte) 236, (byte) 90, (byte) 113, (byte) 159 }).anjf(),
          13
        },
        {
          ((object) new byte[4]{ (byte) 154, (byte) 157, (byte) 44, (byte) 178 }).anjf(),
          14
        },
        {
          ((object) new byte[4]{ (byte) 206, (byte) 82, (byte) 221, (byte) 95 }).anjf(),
          15
        }
      };
    int num;
    if (A_0 != null && LookupTables.bcse.TryGetValue(A_0, out num))
    {
      switch (num)
      {
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
          return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Covers token kinds 60 to 64 only; any other kind throws FormulaException with error code 6.
  /// </summary>
  internal static string GetOperatorText(TokenKind5 A_0)
  {
    switch (A_0)
    {
      case (TokenKind5) 60:
        return ((object) new byte[4]{ (byte) 253, (byte) 182, (byte) 109, (byte) 110 }).anjf();
      case (TokenKind5) 61:
        return ((object) new byte[4]{ (byte) 59, (byte) 95, (byte) 82, (byte) 195 }).anjf();
      case (TokenKind5) 62:
        return ((object) new byte[4]{ (byte) 38, (byte) 13, (byte) 55, (byte) 80 }).anjf();
      case (TokenKind5) 63:
        return ((object) new byte[4]{ (byte) 99, (byte) 79, (byte) 244, (byte) 93 }).anjf();
      case (TokenKind5) 64:
        return ((object) new byte[4]{ (byte) 79, (byte) 208, (byte) 133, (byte) 189 }).anjf();
    }
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 229, (byte) 136, (byte) 99, (byte) 60 }).anjf());
  }

  /// <summary>
  /// Mirrors GetOperatorText through a six-key table built on first call; null or unknown text
  /// throws.
  /// </summary>
  internal static TokenKind5 ParseOperator(string A_0)
  {
    if (LookupTables.bcsf == null)
      LookupTables.bcsf = new Dictionary<string, int>(6)
      {
        {
          ((object) new byte[4]{ (byte) 82, (byte) 45, (byte) 227, (byte) 35 }).anjf(),
          0
        },
        {
          ((object) new byte[4]{ (byte) 211, (byte) 118, (byte) 221, (byte) 101 }).anjf(),
          1
        },
        {
          ((object) new byte[4]{ (byte) 146, (byte) 148, (byte) 158, (byte) 100 }).anjf(),
          2
        },
        {
          ((object) new byte[4]{ (byte) 200, (byte) 47, (byte) 27, (byte) 101 }).anjf(),
          3
        },
        {
          ((object) new byte[4]{ (byte) 254, (byte) 31, (byte) 155, (byte) 4 }).anjf(),
          4
        },
        {
          ((object) new byte[4]{ (byte) 236, (byte) 118, (byte) 152, (byte) 185 }).anjf(),
          5
        }
      };
    int num;
    if (A_0 != null && LookupTables.bcsf.TryGetValue(A_0, out num))
    {
      // Indices 2 and 3 map to kinds 63 and 62, the reverse of their table order. The sixth key,
      // index 5, has no case, so it reaches the throw just like an unknown string.
      switch (num)
      {
        case 0:
          return (TokenKind5) 60;
        case 1:
          return (TokenKind5) 61;
        case 2:
          return (TokenKind5) 63;
        case 3:
          return (TokenKind5) 62;
        case 4:
          return (TokenKind5) 64;
      }
    }
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 93, (byte) 125, (byte) 224, (byte) 31 }).anjf());
  }

  /// <summary>
  /// True only for token kinds 57, 58 and 59, the same set that GetSeparatorText and ParseSeparator
  /// handle.
  /// </summary>
  internal static bool IsSeparatorOperator(TokenKind5 A_0)
  {
    if (A_0 != (TokenKind5) 57 && A_0 != (TokenKind5) 58 && A_0 != (TokenKind5) 59)
      return false;
    return true;
  }

  /// <summary>
  /// Kinds outside 57 to 59 throw, so calling IsSeparatorOperator first avoids the exception.
  /// </summary>
  internal static string GetSeparatorText(TokenKind5 A_0)
  {
    switch (A_0)
    {
      case (TokenKind5) 57:
        return ((object) new byte[4]{ (byte) 95, (byte) 217, (byte) 7, (byte) 196 }).anjf();
      case (TokenKind5) 58:
        return ((object) new byte[4]{ (byte) 20, (byte) 117, (byte) 79, (byte) 70 }).anjf();
      case (TokenKind5) 59:
        return ((object) new byte[4]{ (byte) 20, (byte) 40, (byte) 187, (byte) 36 }).anjf();
    }
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 24, (byte) 187, (byte) 150, (byte) 143 }).anjf());
  }

  /// <summary>
  /// Uses ordinal == comparisons in order and returns the first match; any other text, including
  /// null unless a decoded key is itself null, throws FormulaException.
  /// </summary>
  internal static TokenKind5 ParseSeparator(string A_0)
  {
    if (A_0 == ((object) new byte[4]{ (byte) 114, (byte) 53, (byte) 228, (byte) 227 }).anjf())
      return (TokenKind5) 57;
    if (A_0 == ((object) new byte[4]{ (byte) 187, (byte) 122, (byte) 138, (byte) 67 }).anjf())
      return (TokenKind5) 58;
    if (A_0 == ((object) new byte[4]{ (byte) 54, (byte) 174, (byte) 208, (byte) 124 }).anjf())
      return (TokenKind5) 59;
    throw new FormulaException((ErrorCode3) 6, ((object) new byte[4]{ (byte) 25, (byte) 7, (byte) 224, (byte) 229 }).anjf());
  }
}
