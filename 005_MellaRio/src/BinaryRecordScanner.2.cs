/*
 * Scans a byte buffer of variable-length tokens, each identified by its first byte, and rewrites
 * one kind of token into a shorter form. CountChunks walks the tokens using a fixed size per id
 * and counts those with id 24 followed by 25. RewriteBuffer calls it first, and when the count is
 * nonzero builds a new buffer 3 bytes shorter per counted token. It copies every other token
 * unchanged and replaces each counted 14-byte token with an 11-byte one built from the sheet's
 * table data. Both methods use the same size table, treat a start of -1 as a 2-byte length prefix
 * at the buffer's start, and stop at the first id they have no case for.
 */
using System;

internal partial class BinaryRecordScanner{
/// <summary>
/// Counts 14-byte tokens (id 24, subtype 25) from pos to end, where pos must fall on a token
/// boundary. On an id with no size case it returns the count reached so far, so tokens after that
/// id are never counted.
/// </summary>
internal static int CountChunks(byte[] buff, int pos, int end)
{
   int cnt = 0;

   // A start of -1 selects the length-prefixed layout: bytes 0-1 hold the token length and tokens
   // begin at offset 2, so a prefix of 30 scans offsets 2 through 31.
   if (pos == -1)
   {
       pos = 2;
       end = pos + BitConverter.ToUInt16(buff, 0);
   }

   while (pos < end)
   {
       switch (buff[pos])
       {
           case 1: case 35: case 36: case 42: case 44:
           case 67: case 68: case 74: case 76:
           case 99: case 100: case 106: case 108:
               pos += 5;
               break;
           case 3: case 4: case 5: case 6: case 7: case 8:
           case 9: case 10: case 11: case 12: case 13: case 14:
           case 15: case 16: case 17: case 18: case 19: case 20:
           case 21: case 22:
               pos++;
               break;
           case 23:
               // The byte after the id is an item count and the next byte a flag: with the flag
               // set each item takes 2 bytes, so 5 items span 13 bytes; with it clear they span 8.
               byte options = buff[pos + 1];
               if (buff[pos + 2] != 0)
               {
                   pos += (ushort)(options * 2 + 3);
               }
               else
               {
                   pos += (ushort)(options + 3);
               }
               break;
           case 24:
               // Only subtype 25 is counted; RewriteBuffer shrinks this token from 14 to 11 bytes,
               // which is why each count costs 3 bytes there.
               if (buff[pos + 1] == 25)
               {
                   cnt++;
                   pos += 14;
               }
               else if (buff[pos + 1] == 29)
               {
                   pos += 6;
               }
               else
               {
                   pos++;
               }
               break;
           case 25:
               // Subtype 4 carries a 2-byte count and count + 1 two-byte offsets, so the token
               // is 2 * count + 6 bytes. Every other subtype is 4 bytes.
               byte b = buff[pos + 1];
               if (b == 4)
               {
                   ushort len = BitConverter.ToUInt16(buff, pos + 2);
                   pos += len * 2 + 6;
               }
               else
               {
                   pos += 4;
               }
               break;
           case 28: case 29:
               pos += 2;
               break;
           case 30: case 33: case 41: case 65: case 73: case 97: case 105:
               pos += 3;
               break;
           case 31: case 37: case 43: case 45: case 69: case 75:
           case 77: case 101: case 107: case 109:
               pos += 9;
               break;
           case 32: case 64: case 96:
               pos += 8;
               break;
           case 34: case 66: case 98:
               pos += 4;
               break;
           case 38: case 39: case 70: case 71: case 102: case 103:
           case 40: case 57: case 58: case 60: case 72: case 89:
           case 90: case 92: case 104: case 121: case 122: case 124:
               pos += 7;
               break;
           case 59: case 61: case 91: case 93: case 123: case 125:
               pos += 11;
               break;
           default:
               return cnt;
       }
   }

   return cnt;
}

/// <summary>
/// Returns buff itself when CountChunks finds nothing to rewrite, otherwise a new array; beg and
/// end follow the CountChunks convention.
/// </summary>
internal static byte[] RewriteBuffer(byte [] buff, int beg, int end, SheetModel sheet)
{
   int ls = CountChunks(buff, beg, end);
   if (ls != 0)
   {
       int pos = beg;
       // Each rewritten token is 3 bytes shorter, so 2 such tokens in a 100-byte buffer give 94
       // bytes.
       byte[] new_buff = new byte[buff.Length - ls * 3];
       int index = 0;

       if (pos == -1)
       {
           pos = 2;
           int len = BitConverter.ToUInt16(buff, 0);
           end = pos + len;
           index = 2;
           // The prefix gets the shrunk length, e.g. 40 with 2 tokens becomes 34, and the bytes
           // after the token range move to offset 34 + 2 = 36. Only the first two bytes of the
           // integer's BitConverter form are copied.
           int newLen = (short)(len - ls * 3);
           Array.Copy(BitConverter.GetBytes(newLen), 0, new_buff, 0, 2);
           if (end <= buff.Length)
           {
               Array.Copy(buff, end, new_buff, newLen + 2, buff.Length - end);
           }
       }
       else
       {
           // Bytes before beg are copied unchanged and bytes after end shift left by 3 per counted
           // token; tokens are then written from index onward.
           index = pos;
           Array.Copy(buff, 0, new_buff, 0, pos);
           if (end <= buff.Length)
           {
               Array.Copy(buff, end, new_buff, end - ls * 3, buff.Length - end);
           }
       }

       // The 3-byte template is id 0x5B followed by the sheet's position in the workbook reference
       // list as a 16-bit value. It is copied into every rewritten token before the id byte is
       // adjusted.
       int sheetRef = sheet.GetWorkbook().GetReferences().FindIndex(sheet.GetWorkbook().GetLocalBookIndex(), sheet.GetIndex());
       byte[] areaRef = new byte[3];
       areaRef[0] = 0x5B;
       Array.Copy(BitConverter.GetBytes((ushort)sheetRef), 0, areaRef, 1, 2);

       while (pos < end)
       {
        switch (buff[pos])
        {
          case 1: case 35: case 36: case 42: case 44:
          case 67: case 68: case 74: case 76:
          case 99: case 100: case 106: case 108:
              Array.Copy(buff, pos, new_buff, index, 5);
              index += 5;
              pos += 5;
              break;
          case 3: case 4: case 5: case 6: case 7: case 8:
          case 9: case 10: case 11: case 12: case 13: case 14:
          case 15: case 16: case 17: case 18: case 19: case 20:
          case 21: case 22:
              new_buff[index++] = buff[pos++];
              break;
          case 23:
              byte options = buff[pos + 1];
              if (buff[pos + 2] != 0)
              {
                  Array.Copy(buff, pos, new_buff, index, options * 2 + 3);
                  index += options * 2 + 3;
                  pos += (ushort)(options * 2 + 3);
              }
              else
              {
                  Array.Copy(buff, pos, new_buff, index, options + 3);
                  index += options + 3;
                  pos += (ushort)(options + 3);
              }
              break;
          case 24:
              if (buff[pos + 1] == 25)
              {
                  // Relative to the id byte, the source token holds flags at offset 5, the table
                  // id at offset 6 and the column index at offset 10.
                  int tableId = BitConverter.ToInt32(buff, pos + 6);
                  int column = BitConverter.ToUInt16(buff, pos + 10);
                  RecordGroup table = sheet.GetTables().FindById(tableId);
                  if (table != null && column < table.GetColumns().Count)
                  {
                      Array.Copy(areaRef, 0, new_buff, index, 3);
                      // The flags choose the output id: 0x08 gives 0x7B, otherwise 0x04 gives
                      // 0x5B, otherwise 0x3B. These three ids, and 0x3D below, are all in the
                      // 11-byte group, so the output can be scanned with the same size table.
                      if ((buff[pos + 5] & 0x08) != 0)
                      {
                          new_buff[index] = 0x7B;
                      }
                      else if ((buff[pos + 5] & 0x04) != 0)
                      {
                          new_buff[index] = 0x5B;
                      }
                      else
                      {
                          new_buff[index] = 0x3B;
                      }

                      // A table on rows 4 to 20 with a header row and a totals row yields rows 5
                      // to 19. The same column goes to offsets 7 and 9, while offsets 8 and 10
                      // keep the zero from allocation.
                      int col = table.GetFirstColumn() + column;
                      int firstRow = table.GetFirstRow();
                      if (table.GetHeaderRowCount() > 0)
                      {
                          firstRow++;
                      }
                      int lastRow = table.GetLastRow();
                      if (table.HasTotalsRow())
                      {
                          lastRow--;
                      }

                      Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, new_buff, index + 3, 2);
                      Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, new_buff, index + 5, 2);
                      new_buff[index + 7] = (byte)col;
                      new_buff[index + 9] = (byte)col;
                  }
                  else
                  {
                      // An unknown table or out-of-range column still takes 11 bytes. Only the id
                      // 0x3D is written and the other 10 bytes stay zero, so output offsets match
                      // the size computed earlier.
                      new_buff[index] = 0x3D;
                  }
                  // Input advances 14 bytes and output 11; that 3-byte gap per token is what the
                  // allocation subtracted.
                  index += 11;
                  pos += 14;
              }
              else if (buff[pos + 1] == 29)
              {
                  Array.Copy(buff, pos, new_buff, index, 6);
                  index += 6;
                  pos += 6;
              }
              else
              {
                  new_buff[index++] = buff[pos++];
              }
              break;
          case 25:
              byte b = buff[pos + 1];
              if (b == 4)
              {
                  ushort size = BitConverter.ToUInt16(buff, pos + 2);
                  Array.Copy(buff, pos, new_buff, index, size * 2 + 6);
                  index += size * 2 + 6;
                  pos += size * 2 + 6;
              }
              else
              {
                  Array.Copy(buff, pos, new_buff, index, 4);
                  index += 4;
                  pos += 4;
              }
              break;
          case 26: case 27:
              // Ids 26 and 27 end the rewrite after their single byte is copied. CountChunks has
              // no case for them and stops there too, so no counted token lies past this point.
              new_buff[index++] = buff[pos++];
              return new_buff;
          case 28: case 29:
              Array.Copy(buff, pos, new_buff, index, 2);
              index += 2;
              pos += 2;
              break;
          case 30: case 33: case 41: case 65: case 73: case 97: case 105:
              Array.Copy(buff, pos, new_buff, index, 3);
              index += 3;
              pos += 3;
              break;
          case 31: case 37: case 43: case 45: case 69: case 75:
          case 77: case 101: case 107: case 109:
              Array.Copy(buff, pos, new_buff, index, 9);
              index += 9;
              pos += 9;
              break;
          case 32: case 64: case 96:
              Array.Copy(buff, pos, new_buff, index, 8);
              index += 8;
              pos += 8;
              break;
          case 34: case 66: case 98:
              Array.Copy(buff, pos, new_buff, index, 4);
              index += 4;
              pos += 4;
              break;
          case 38: case 39: case 70: case 71: case 102: case 103:
          case 40: case 57: case 58: case 60: case 72: case 89:
          case 90: case 92: case 104: case 121: case 122: case 124:
              Array.Copy(buff, pos, new_buff, index, 7);
              index += 7;
              pos += 7;
              break;
          case 59: case 61: case 91: case 93: case 123: case 125:
              Array.Copy(buff, pos, new_buff, index, 11);
              index += 11;
              pos += 11;
              break;
          default:
              // An unrecognised id returns the array as built so far, at the same place where
              // CountChunks stopped counting.
              return new_buff;
        }

       }
       return new_buff;
    }
    else
    {
       return buff;
    }
}
}
