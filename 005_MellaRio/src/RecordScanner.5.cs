internal partial class RecordScanner
{
  /// <summary>
  /// Walks a length-prefixed token stream in place, stepping over each token by its fixed or
  /// encoded size. It rewrites the 16-bit index that follows tokens 57, 58 and 59 and their
  /// 89/90/91 and 121/122/123 forms. An index found in indexMap is replaced by its mapped value. An
  /// unmapped index is left alone when keepUnmapped is true and otherwise overwritten with
  /// newIndex. Lookups use boxed int keys, so the map must hold int keys and int values.
  /// </summary>
  internal static void Relocate(System.Collections.Hashtable indexMap, bool keepUnmapped, int newIndex, int pos, int end, byte[] data)
  {
    int index = 0;
    // A pos of -1 means the whole buffer: the first four bytes hold the stream length, so a stored
    // length of 10 makes the walk cover bytes 4 through 13.
    if (pos == -1)
    {
      pos = 4;
      end = pos + System.BitConverter.ToInt32(data, 0);
    }
    // Each case must advance pos by exactly the token's size, including its leading byte; a wrong
    // size misaligns every later token.
    while (pos < end)
    {
      byte token = data[pos];
      switch (token)
      {
        case 1:
        case 2:
        case 36:
        case 68:
        case 100:
        case 38:
        case 39:
        case 70:
        case 71:
        case 102:
        case 103:
        case 40:
        case 72:
        case 104:
        case 42:
        case 74:
        case 106:
        case 44:
        case 76:
        case 108:
          pos += 7;
          break;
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
        case 16:
        case 17:
        case 18:
        case 19:
        case 20:
        case 21:
        case 22:
          // Tokens 3 to 22 are a single byte with no operands.
          pos++;
          break;
        case 23:
        {
          // Token 23 carries a 16-bit count followed by count two-byte values, so a count of 3
          // advances 1 + 2 + 6 = 9 bytes.
          int count = System.BitConverter.ToUInt16(data, pos + 1);
          pos += count * 2 + 3;
          break;
        }
        case 25:
        {
          byte attribute = data[pos + 1];
          // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
          // + 6 bytes in all; every other attribute is a fixed 4 bytes.
          if (attribute == 4)
          {
            ushort length = System.BitConverter.ToUInt16(data, pos + 2);
            pos += length * 2 + 6;
          }
          else
          {
            pos += 4;
          }
          break;
        }
        case 28:
        case 29:
          pos += 2;
          break;
        case 30:
        case 33:
        case 65:
        case 97:
        case 41:
        case 73:
        case 105:
          pos += 3;
          break;
        case 34:
        case 66:
        case 98:
          pos += 4;
          break;
        case 35:
        case 67:
        case 99:
          pos += 5;
          break;
        case 31:
        case 60:
        case 92:
        case 124:
          pos += 9;
          break;
        case 37:
        case 69:
        case 101:
        case 43:
        case 75:
        case 107:
        case 45:
        case 77:
        case 109:
          pos += 13;
          break;
        case 32:
        case 64:
        case 96:
        case 61:
        case 93:
        case 125:
          pos += 15;
          break;
        case 57:
        case 89:
        case 121:
          // The index sits right after the token byte and is read and written with BitConverter,
          // so it follows the platform's byte order.
          index = System.BitConverter.ToUInt16(data, pos + 1);
          if (indexMap[index] != null)
          {
            index = (int)indexMap[index];
            // Writing it back as ushort keeps only the low 16 bits of the mapped value.
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          else if (!keepUnmapped)
          {
            index = newIndex;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          // These tokens are 7 bytes long whether or not their index changed; the 58 and 59 groups
          // below are 9 and 15 bytes.
          pos += 7;
          break;
        case 58:
        case 90:
        case 122:
          index = System.BitConverter.ToUInt16(data, pos + 1);
          if (indexMap[index] != null)
          {
            index = (int)indexMap[index];
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          else if (!keepUnmapped)
          {
            index = newIndex;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          pos += 9;
          break;
        case 59:
        case 91:
        case 123:
          index = System.BitConverter.ToUInt16(data, pos + 1);
          if (indexMap[index] != null)
          {
            index = (int)indexMap[index];
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          else if (!keepUnmapped)
          {
            index = newIndex;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          pos += 15;
          break;
        default:
          // An unrecognised token ends the walk without error, leaving the rest of the stream
          // untouched.
          return;
      }
    }
  }

  /// <summary>
  /// Walks the same token layout as Relocate and rewrites sheet and name indices so the stream can
  /// be used from targetSheet. When the two sheets belong to different contexts, it adds missing
  /// names to the target. Returns true once end is reached, and false as soon as a reference cannot
  /// be carried over or a token is unknown. Bytes rewritten before a false result stay rewritten.
  /// Unlike Relocate, this method treats tokens 60/92/124 and 61/93/125 as indexed references, and
  /// token 31 is its only 9-byte skip.
  /// </summary>
  internal static bool IsSameAfterRemap(System.Collections.Hashtable sheetMap, System.Collections.Hashtable nameMap, SheetModel sourceSheet, SheetModel targetSheet, System.Collections.Hashtable extraMap, int defaultIndex, int pos, int end, byte[] data)
  {
    WorkbookContext2 sourceContext = sourceSheet.lho();
    WorkbookContext2 targetContext = targetSheet.lho();
    // Contexts are compared by reference; when they are the same, unmapped indices are kept as
    // stored and nothing is added to the target.
    bool crossWorkbook = !object.ReferenceEquals(sourceContext, targetContext);
    if (pos == -1)
    {
      pos = 4;
      end = pos + System.BitConverter.ToInt32(data, 0);
    }
    int index = 0;
    while (pos < end)
    {
      byte token = data[pos];
      switch (token)
      {
        case 1:
        case 2:
        case 36:
        case 68:
        case 100:
        case 38:
        case 39:
        case 70:
        case 71:
        case 102:
        case 103:
        case 40:
        case 72:
        case 104:
        case 42:
        case 74:
        case 106:
        case 44:
        case 76:
        case 108:
          pos += 7;
          break;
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
        case 16:
        case 17:
        case 18:
        case 19:
        case 20:
        case 21:
        case 22:
          pos++;
          break;
        case 23:
        {
          int count = System.BitConverter.ToUInt16(data, pos + 1);
          pos += count * 2 + 3;
          break;
        }
        case 25:
        {
          byte attribute = data[pos + 1];
          if (attribute == 4)
          {
            ushort length = System.BitConverter.ToUInt16(data, pos + 2);
            pos += length * 2 + 6;
          }
          else
          {
            pos += 4;
          }
          break;
        }
        case 28:
        case 29:
          pos += 2;
          break;
        case 30:
        case 33:
        case 65:
        case 97:
        case 41:
        case 73:
        case 105:
          pos += 3;
          break;
        case 31:
          pos += 9;
          break;
        case 32:
        case 64:
        case 96:
          pos += 15;
          break;
        case 34:
        case 66:
        case 98:
          pos += 4;
          break;
        case 35:
        case 67:
        case 99:
        {
          // Name indices are stored one-based: a stored 5 gives nameIndex 4, and a map entry 4 ->
          // 7 writes back 8.
          int nameIndex = System.BitConverter.ToUInt16(data, pos + 1) - 1;
          int newName = nameIndex + 1;
          // When there is no map entry and the workbook is the same, the stored index is written
          // back.
          if (nameMap[nameIndex] != null)
          {
            newName = (int)nameMap[nameIndex] + 1;
          }
          else if (crossWorkbook)
          {
            // In the cross-context, unmapped case, a source name whose zlc() is not -1 makes the
            // whole result false.
            CellRecord2 name = sourceContext.sth().qhr(nameIndex);
            if (name.zlc() != -1)
            {
              return false;
            }
            // The new name is added with targetSheet's ljz() value, or with -1 when qhp finds no
            // match for the name's zkq() in the target.
            int sheetIndex = targetSheet.ljz();
            if (targetContext.sth().qhp(name.zkq(), -1, false) == -1)
            {
              sheetIndex = -1;
            }
            int added = targetContext.sth().qhr(sheetIndex, name.zku());
            CellRecord2 addedName = targetContext.sth().qhr(added);
            // The added name takes its content from the source name through zkh.
            addedName.zkh(name);
            // Recording the pair sends later tokens that refer to the same source name down the
            // map branch, so the name is added only once per call.
            nameMap.Add(nameIndex, added);
            newName = added + 1;
          }
          System.Array.Copy(System.BitConverter.GetBytes((ushort)newName), 0, data, pos + 1, 2);
          pos += 5;
          break;
        }
        case 37:
        case 69:
        case 101:
        case 43:
        case 75:
        case 107:
        case 45:
        case 77:
        case 109:
          pos += 13;
          break;
        case 57:
        case 89:
        case 121:
          index = System.BitConverter.ToUInt16(data, pos + 1);
          if (sheetMap[index] != null)
          {
            index = (int)sheetMap[index];
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          else if (crossWorkbook)
          {
            // In this 7-byte group, an index whose lyl result equals the source context's suj()
            // cannot be carried over, and neither can one for which jwi returns -1; both end with
            // false.
            int mapped = sourceContext.suf().lyl(index);
            if (sourceContext.suj() == mapped)
            {
              return false;
            }
            index = ArrayHelper.jwi(index, sourceContext, targetContext, sheetMap, extraMap);
            if (index == -1)
            {
              return false;
            }
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          pos += 7;
          break;
        // For this 9-byte group and the 15-byte group below, a -1 from jwi does not fail the
        // stream; the index falls back to defaultIndex instead.
        case 58:
        case 60:
        case 90:
        case 92:
        case 122:
        case 124:
          index = System.BitConverter.ToUInt16(data, pos + 1);
          if (sheetMap[index] != null)
          {
            index = (int)sheetMap[index];
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          else if (crossWorkbook)
          {
            index = ArrayHelper.jwi(index, sourceContext, targetContext, sheetMap, extraMap);
            if (index == -1)
            {
              index = defaultIndex;
            }
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          pos += 9;
          break;
        case 59:
        case 61:
        case 91:
        case 93:
        case 123:
        case 125:
          index = System.BitConverter.ToUInt16(data, pos + 1);
          if (sheetMap[index] != null)
          {
            index = (int)sheetMap[index];
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          else if (crossWorkbook)
          {
            index = ArrayHelper.jwi(index, sourceContext, targetContext, sheetMap, extraMap);
            if (index == -1)
            {
              index = defaultIndex;
            }
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
          }
          pos += 15;
          break;
        default:
          // Unknown tokens make the result false rather than stopping silently as in Relocate.
          return false;
      }
    }
    // Reached only when every token up to end was stepped over or remapped.
    return true;
  }
}
