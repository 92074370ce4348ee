/*
 * Converts between strings and several enum types: ParameterCode, NumberFormat2, ChartMode and
 * ValueCategory. Each Describe method maps an enum value to a string through a switch, and each
 * case gets its text from RecordTableEnumerator.b. Each Parse method maps a string back to an enum
 * value in two steps. It first looks the string up in a Dictionary<string, int> on LookupTables,
 * then turns the int found into an enum member. Null and unknown strings fall back to one fixed
 * member per method. Each dictionary is built on the first call that needs it and then reused by
 * all later calls, so the shared static fields on LookupTables hold the only state.
 */
using System.Collections.Generic;

internal partial class CodeMapper
{
  /// <summary>
  /// Gets the string for a ParameterCode by switching over 27 listed members. Each branch, and the
  /// default, returns the result of RecordTableEnumerator.b with the same second argument, 11.
  /// </summary>
  internal static string DescribeReportOption(ParameterCode A_0)
  {
    switch (A_0)
    {
      case ParameterCode.bahzj:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baijm:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahjx:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baiin:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahmy:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahjy:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baiem:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baiho:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baiee:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahyf:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahdt:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahag:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baicx:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahia:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baibv:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahhs:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahex:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahca:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahzz:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahzi:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahzg:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahzr:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahzl:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahzv:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.baich:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bahyz:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ParameterCode.bailx:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      // Any ParameterCode not listed above, including values cast from ints outside the enum,
      // lands here, so the method always returns a string and never throws for an unlisted value.
      default:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }
  }

  /// <summary>
  /// Turns a string into a NumberFormat2. The string is mapped to an index from 0 to 7 through the
  /// shared LookupTables.bbhr dictionary, and the index is then mapped to an enum member. Null and
  /// unrecognised input both yield Format5.
  /// </summary>
  internal static NumberFormat2 ParseNumberFormat(string A_0)
  {
    int index;
    // The null check has to come before TryGetValue, because Dictionary.TryGetValue throws
    // ArgumentNullException for a null key.
    if (A_0 == null)
      return NumberFormat2.Format5;
    // Lazy initialisation: the table is built only when the static field is still null, so only
    // the first call pays for building it, and every later call reads the same instance.
    if (LookupTables.bbhr == null)
    {
      // The capacity of 8 matches the eight entries added. Each key is mapped to its position, 0
      // through 7, and the switch below depends on those positions, so reordering or inserting
      // entries here changes which format each string yields.
      LookupTables.bbhr = new Dictionary<string, int>(8)
      {
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          0
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          1
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          2
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          3
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          4
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          5
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          6
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
          7
        }
      };
    }
    // The lookup uses the dictionary's default comparer, which for string keys is ordinal and
    // case-sensitive, so the input must match a key exactly.
    if (LookupTables.bbhr.TryGetValue(A_0, out index))
    {
      // The index is translated to the enum member by position, not by value. For example, a
      // string stored with index 3 gives Format3, but one stored with index 0 gives Format6, and
      // one with index 6 gives Format0.
      switch (index)
      {
        case 0:
          return NumberFormat2.Format6;
        case 1:
          return NumberFormat2.Format5;
        case 2:
          return NumberFormat2.Format7;
        case 3:
          return NumberFormat2.Format3;
        case 4:
          return NumberFormat2.Format4;
        case 5:
          return NumberFormat2.Format1;
        case 6:
          return NumberFormat2.Format0;
        case 7:
          return NumberFormat2.Format2;
      }
    }
    // Reached when the string is not a key in the table, or when an index has no case above.
    // Format5 is also what index 1 yields, so the result alone does not tell a caller whether the
    // input matched.
    return NumberFormat2.Format5;
  }

  /// <summary>
  /// Returns the string for a NumberFormat2. The eight cases cover Format0 through Format7, which
  /// are the same eight members ParseNumberFormat can produce, and each calls
  /// RecordTableEnumerator.b with 8 as the second argument.
  /// </summary>
  internal static string DescribeNumberFormat(NumberFormat2 A_0)
  {
    switch (A_0)
    {
      case NumberFormat2.Format1:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format5:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format3:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format2:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format4:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format6:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format7:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      case NumberFormat2.Format0:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
    }
    // Fallback for NumberFormat2 values outside the listed cases, such as an int cast to the enum.
    // It keeps the method total, so it never throws.
    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
  }

  /// <summary>
  /// Turns a string into a ChartMode by the same two-step lookup as ParseNumberFormat, using the
  /// shared LookupTables.bbhs table of fifteen entries, indexed 0 to 14. Null and unknown strings
  /// yield Mode14.
  /// </summary>
  internal static ChartMode ParseChartMode(string A_0)
  {
    int index;
    // This early return keeps null away from TryGetValue, which would otherwise throw.
    if (A_0 == null)
      return ChartMode.Mode14;
    // Builds the table once, on first use, and stores it in a static field shared by all callers.
    if (LookupTables.bbhs == null)
    {
      // The capacity of 15 matches the entries, with indices 0 to 14. Each entry's position is its
      // index, and the switch below turns that index into a ChartMode.
      LookupTables.bbhs = new Dictionary<string, int>(15)
      {
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          0
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          1
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          2
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          3
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          4
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          5
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          6
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          7
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          8
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          9
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          10
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          11
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          12
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          13
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
          14
        }
      };
    }
    // A string that is absent from the table skips the switch and falls through to the default
    // below.
    if (LookupTables.bbhs.TryGetValue(A_0, out index))
    {
      // The index-to-mode mapping is not in order. For example, index 0 gives Mode3, index 10
      // gives Mode1, and index 12 gives Mode0. Index 7 gives Mode14, the same value as the
      // fallback for unknown input.
      switch (index)
      {
        case 0:
          return ChartMode.Mode3;
        case 1:
          return ChartMode.Mode5;
        case 2:
          return ChartMode.Mode4;
        case 3:
          return ChartMode.Mode6;
        case 4:
          return ChartMode.Mode7;
        case 5:
          return ChartMode.Mode9;
        case 6:
          return ChartMode.Mode8;
        case 7:
          return ChartMode.Mode14;
        case 8:
          return ChartMode.Mode13;
        case 9:
          return ChartMode.Mode10;
        case 10:
          return ChartMode.Mode1;
        case 11:
          return ChartMode.Mode11;
        case 12:
          return ChartMode.Mode0;
        case 13:
          return ChartMode.Mode2;
        case 14:
          return ChartMode.Mode12;
      }
    }
    // The fallback for null or unmatched strings is the same member that index 7 produces.
    return ChartMode.Mode14;
  }

  /// <summary>
  /// Returns the string for a ChartMode. The fifteen cases cover Mode0 through Mode14, which are
  /// all the members ParseChartMode can return. Each case calls RecordTableEnumerator.b with 11 as
  /// the second argument.
  /// </summary>
  internal static string DescribeChartMode(ChartMode A_0)
  {
    switch (A_0)
    {
      case ChartMode.Mode10:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode9:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode11:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode1:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode13:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode2:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode7:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode4:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode12:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode3:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode5:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode14:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode6:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode8:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
      case ChartMode.Mode0:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }
    // A value not matched by any case still returns a string here instead of throwing.
    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
  }

  /// <summary>
  /// Turns a string into a ValueCategory through the shared LookupTables.bbht table of twelve
  /// entries, indexed 0 to 11, then maps that index to a category. Null and unknown input yield
  /// Category3.
  /// </summary>
  internal static ValueCategory ParseValueCategory(string A_0)
  {
    int index;
    // The null guard is needed because TryGetValue rejects a null key with an exception.
    if (A_0 == null)
      return ValueCategory.Category3;
    // Lazy, one-time construction. After the first call the static field is non-null, so this
    // block is skipped and the same dictionary is reused.
    if (LookupTables.bbht == null)
    {
      // The capacity of 12 equals the number of entries. The positions 0 to 11 are the indices
      // that the switch below maps to categories, so the order of the entries matters.
      LookupTables.bbht = new Dictionary<string, int>(12)
      {
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          0
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          1
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          2
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          3
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          4
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          5
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          6
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          7
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          8
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          9
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          10
        },
        {
          MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
          11
        }
      };
    }
    // The match must be exact and case-sensitive, because the dictionary uses the default string
    // comparer.
    if (LookupTables.bbht.TryGetValue(A_0, out index))
    {
      // The mapping is by position. For example, index 0 gives Category9, index 4 gives Category1,
      // and index 11 gives Category2. Index 1 gives Category3, which is the same value as the
      // fallback.
      switch (index)
      {
        case 0:
          return ValueCategory.Category9;
        case 1:
          return ValueCategory.Category3;
        case 2:
          return ValueCategory.Category11;
        case 3:
          return ValueCategory.Category6;
        case 4:
          return ValueCategory.Category1;
        case 5:
          return ValueCategory.Category12;
        case 6:
          return ValueCategory.Category4;
        case 7:
          return ValueCategory.Category5;
        case 8:
          return ValueCategory.Category7;
        case 9:
          return ValueCategory.Category10;
        case 10:
          return ValueCategory.Category8;
        case 11:
          return ValueCategory.Category2;
      }
    }
    // The fallback for null and unknown strings is Category3, the same member that index 1 yields.
    return ValueCategory.Category3;
  }

  /// <summary>
  /// Returns the string for a ValueCategory. The twelve cases cover Category1 through Category12,
  /// the full set ParseValueCategory can return, and each calls RecordTableEnumerator.b with 7 as
  /// the second argument.
  /// </summary>
  internal static string DescribeValueCategory(ValueCategory A_0)
  {
    switch (A_0)
    {
      case ValueCategory.Category1:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category7:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category2:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category3:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category4:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category5:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category6:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category9:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category10:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category11:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category12:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      case ValueCategory.Category8:
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
    }
    // Any ValueCategory outside the listed cases, such as a member with no case above or a cast
    // integer, is handled here, so the method always returns a string.
    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
  }
}
