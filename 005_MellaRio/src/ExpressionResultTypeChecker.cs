/*
 * Computes results for several formula operations by walking wt token trees: it joins child values
 * into text, counts the values in a single argument, returns a one-based row or column number,
 * searches a token chain for a given string, and turns a token's raw byte encoding into a
 * four-element index array. Child tokens come from ᜃ() and their values from ឫ, called with the
 * same cell position. Whenever ឫ yields a bfg value, that value is returned unchanged instead of a
 * computed result.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal partial class ExpressionResultTypeChecker
{
  /// <summary>
  /// Appends the value of each child, in order, to one builder. Null values add nothing, so
  /// children whose values are 2.5, null and "x" give "2.5x". The first bfg value ends the loop and
  /// is returned, and any text built so far is dropped.
  /// </summary>
  private object ConcatenateParameterValues(wt token, abs cellPosition)
  {
    object cellValue;
    TypeCode typeCode;
    StringBuilder stringBuilder = new StringBuilder();
    int i = 0;
    while (i < token.ᜃ().Count)
    {
      wt t = (wt) token.ᜃ()[i];
      cellValue = ឫ(t, cellPosition);
      if (cellValue != null)
      {
        if (cellValue is bfg)
        {
          return cellValue;
        }
        typeCode = Type.GetTypeCode(cellValue.GetType());
        if (typeCode == TypeCode.Boolean)
        {
          if ((bool) cellValue)
          {
            stringBuilder.Append(RecordTableEnumerator.b("", 7));
          }
          else
          {
            stringBuilder.Append(RecordTableEnumerator.b("", 7));
          }
        }
        else if (typeCode == TypeCode.DateTime)
        {
          // Dates are joined as their bpo.ᜀ number, not as date text, and Append(double) formats
          // that number with the current culture.
          double num = bpo.ᜀ((DateTime) cellValue, mpo.ᜧ().mcx());
          stringBuilder.Append(num);
        }
        else if (typeCode == TypeCode.String)
        {
          stringBuilder.Append(cellValue.ToString());
        }
        else
        {
          stringBuilder.Append(cellValue.ToString());
        }
      }
      i++;
    }
    return stringBuilder.ToString();
  }

  /// <summary>
  /// The search starts at the token's ᜅ() successor, not the token itself, and follows ᜅ() until a
  /// token's ᜀ() matches or the chain reaches null, which gives false.
  /// </summary>
  private bool HasParameterWithText(wt token)
  {
    wt refToken = token.ᜅ();
    bool found = false;
    while (refToken != null && !found)
    {
      string stringValue = refToken.ᜀ();
      if (stringValue != null && stringValue == RecordTableEnumerator.b("", 7))
      {
        found = true;
      }
      else
      {
        refToken = refToken.ᜅ();
      }
    }
    return found;
  }

  /// <summary>
  /// Exactly one child is required; none, a null list or two or more children throw xl.
  /// </summary>
  private object CalculateValueCount(wt token, abs cellPosition)
  {
    if (token.ᜃ() == null || token.ᜃ().Count != 1)
    {
      throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 4) + cellPosition.kch().ous().ᜮ() + RecordTableEnumerator.b("", 4) + cellPosition.ᝀ());
    }
    wt refToken = (wt) token.ᜃ()[0];
    byte[] byteData = refToken.ᜁ();
    if (byteData != null && byteData.Length > 1)
    {
      // When the child's bytes are longer than one byte and begin with 30 or 31, the result is 1
      // without evaluating the child.
      switch (byteData[0])
      {
        case 30:
        case 31:
          {
            return 1D;
          }
      }
    }
    object value = ឫ(refToken, cellPosition);
    if (value is bfg)
    {
      return value;
    }
    if (value is Array)
    {
      Array valueArray = (Array) value;
      // Array.Length counts every element across all dimensions, so a 2×3 array gives 6.
      return (double) valueArray.Length;
    }
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    if (typeCode == TypeCode.Double)
    {
      return value;
    }
    return bfg.ᜈ;
  }

  /// <summary>
  /// With no children the result comes from cellPosition: 1 when it is null, otherwise the
  /// zero-based kci() or ᜧ() plus one, so kci() of 4 gives 5.
  /// </summary>
  private object CalculateRowOrColumnNumber(wt token, abs cellPosition)
  {
    if (token.ᜃ() == null || token.ᜃ().Count == 0)
    {
      if (cellPosition == null)
      {
        return 1D;
      }
      if (token.ᜀ() == RecordTableEnumerator.b("", 12))
      {
        return (double) (cellPosition.kci() + 1);
      }
      return (double) (cellPosition.ᜧ() + 1);
    }
    if (token.ᜃ().Count > 1)
    {
      throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 12) + cellPosition.kch().ous().ᜮ() + RecordTableEnumerator.b("", 12) + cellPosition.ᝀ());
    }
    wt refToken = (wt) token.ᜃ()[0];
    byte[] byteData = refToken.ᜁ();
    if (byteData != null)
    {
      // Children whose bytes begin with 23, 29, 30 or 31 are rejected with the same xl as too many
      // children.
      switch (byteData[0])
      {
        case 23:
        case 29:
        case 30:
        case 31:
          {
            throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 12) + cellPosition.kch().ous().ᜮ() + RecordTableEnumerator.b("", 12) + cellPosition.ᝀ());
          }
      }
    }
    object value = ឫ(refToken, cellPosition);
    if (value is bfg)
    {
      return value;
    }
    // Doubles are checked before arrays here, and an array is returned whole rather than as a
    // count.
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    if (typeCode == TypeCode.Double)
    {
      return value;
    }
    if (value is Array)
    {
      return value;
    }
    return bfg.ᜈ;
  }

  /// <summary>
  /// Decodes the token's bytes by their first byte. Each case lists three codes spaced 32 apart and
  /// fills the same four slots: two values from the bytes or a name's range, then firstSheetIndex
  /// and lastSheetIndex.
  /// </summary>
  private int[] GetReferenceIndexes(wt token, abs cellPosition)
  {
    int[] indexes = null;
    int lastSheetIndex = 0;
    int firstSheetIndex;
    int rowIndex = 0;
    int columnIndex = 0;
    int externalIndex;
    if (cellPosition != null)
    {
      lastSheetIndex = cellPosition.kch().ous().gwm();
    }
    firstSheetIndex = mpo.oku().juo();
    if (cellPosition != null)
    {
      rowIndex = cellPosition.kci();
      columnIndex = cellPosition.ᜧ();
    }

    byte[] rawValue = token.ᜁ();
    switch (rawValue[0])
    {
      case 35:
      case 67:
      case 99:
      {
        // The stored name index is one-based, so a UInt16 of 3 at offset 1 selects entry 2.
        int nameIndex = BitConverter.ToUInt16(rawValue, 1) - 1;
        ajv name = mpo.oku().ᜇ().ᜁ(nameIndex);
        lr range = name.mjv();
        if (range == null)
        {
          return null;
        }
        // Here the last slot comes from the name's own range rather than from cellPosition.
        indexes = new int[] {
          range.ᜊ(),
          range.ᜉ(),
          firstSheetIndex,
          range.ᜇ().gwm()
        };
        break;
      }
      case 36:
      case 68:
      case 100:
      {
        indexes = new int[] {
          BitConverter.ToUInt16(rawValue, 1),
          rawValue[3],
          firstSheetIndex,
          lastSheetIndex
        };
        break;
      }
      case 37:
      case 69:
      case 101:
      {
        // Same layout as the previous case except that the second value is read from byte 5, so
        // bytes 3 and 4 are skipped.
        indexes = new int[] {
          BitConverter.ToUInt16(rawValue, 1),
          rawValue[5],
          firstSheetIndex,
          lastSheetIndex
        };
        break;
      }
      case 44:
      case 76:
      case 108:
      {
        // The current row and column are passed to bsd, and they stay 0 when cellPosition is null.
        indexes = new int[] {
          bsd.ᜁ(rawValue, 1, rowIndex, rawValue[4]),
          bsd.ᜀ(rawValue, 3, columnIndex, rawValue[4]),
          firstSheetIndex,
          lastSheetIndex
        };
        break;
      }
      case 45:
      case 77:
      case 109:
      {
        indexes = new int[] {
          bsd.ᜁ(rawValue, 1, rowIndex, rawValue[6]),
          bsd.ᜀ(rawValue, 5, columnIndex, rawValue[6]),
          firstSheetIndex,
          lastSheetIndex
        };
        break;
      }
      case 58:
      case 90:
      case 122:
      {
        // The UInt16 at offset 1 replaces both sheet defaults through mpo.oku().ᜋ(), which moves
        // the remaining values to offset 3 and byte 5.
        externalIndex = BitConverter.ToUInt16(rawValue, 1);
        firstSheetIndex = mpo.oku().ᜋ().ᜃ(externalIndex);
        lastSheetIndex = mpo.oku().ᜋ().ᜂ(externalIndex);
        indexes = new int[] {
          BitConverter.ToUInt16(rawValue, 3),
          rawValue[5],
          firstSheetIndex,
          lastSheetIndex
        };
        break;
      }
      case 59:
      case 91:
      case 123:
      {
        externalIndex = BitConverter.ToUInt16(rawValue, 1);
        firstSheetIndex = mpo.oku().ᜋ().ᜃ(externalIndex);
        lastSheetIndex = mpo.oku().ᜋ().ᜂ(externalIndex);
        indexes = new int[] {
          BitConverter.ToUInt16(rawValue, 3),
          rawValue[7],
          firstSheetIndex,
          lastSheetIndex
        };
        break;
      }
    }

    // Null when the first byte matches no case.
    return indexes;
  }
}
