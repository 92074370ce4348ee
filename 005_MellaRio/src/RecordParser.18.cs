internal partial class RecordParser
{
  /// <summary>
  /// Walks a byte stream of tokens from pos up to end and rewrites, in place, the cell references
  /// on rows range.nwh to range.ᜁ that fall at or beyond range.ᜂ. The first byte of each token sets
  /// how many bytes it takes, and an unknown token or one cut off by end stops the whole scan.
  /// </summary>
  internal static void RewriteRecords(CellRange4 range,int count,Worksheet2 context,bool adjustLocal,byte[] data,int pos,int end)
  {
    // A pos of -1 means data starts with its own two-byte token length. For a stored length of 10,
    // tokens run from byte 2 up to byte 12.
    if(pos==-1)
    {
      pos=2;
      end=System.BitConverter.ToUInt16(data,0)+pos;
    }
    // Clamping end stops a stored length larger than the buffer from reading past it.
    if(end>data.Length)
      end=data.Length;
    while(pos<end)
    {
      byte token=data[pos];
      switch(token)
      {
        // Fixed-size tokens that hold no reference are skipped without a bounds check, because the
        // loop ends as soon as pos reaches end.
        case 1:
          pos+=5;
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
        // Byte 1 holds the character count and byte 2 a flag. A nonzero flag means two bytes per
        // character, so a count of 5 skips 13 bytes; otherwise it skips 8.
        case 23:
        {
          if(pos+3>end)
            return;
          byte length=data[pos+1];
          if(data[pos+2]!=0)
            pos+=(ushort)(length*2+3);
          else
            pos+=(ushort)(length+3);
          break;
        }
        case 25:
        {
          if(pos+4>end)
            return;
          byte attribute=data[pos+1];
          // Attribute 4 carries a two-byte count and count + 1 two-byte offsets, 2 * count + 6
          // bytes in all. Every other attribute takes 4 bytes.
          if(attribute==4)
          {
            // For example, a count of 3 skips 12 bytes.
            ushort size=System.BitConverter.ToUInt16(data,pos+2);
            pos+=2*size+6;
          }
          else
            pos+=4;
          break;
        }
        case 28:
        case 29:
          pos+=2;
          break;
        case 30:
        case 33:
        case 65:
        case 97:
          pos+=3;
          break;
        case 31:
          pos+=9;
          break;
        case 32:
        case 64:
        case 96:
          pos+=8;
          break;
        case 34:
        case 66:
        case 98:
          pos+=4;
          break;
        case 35:
        case 67:
        case 99:
          pos+=5;
          break;
        case 36:
        case 68:
        case 100:
        {
          // The whole 5-byte token must fit before end; otherwise the scan stops and the rest of
          // the stream is left unchanged.
          if(pos+5>end)
            return;
          // Local references change only when adjustLocal is set, while the sheet-qualified cases
          // below ignore that flag.
          if(adjustLocal)
          {
            int row=System.BitConverter.ToUInt16(data,pos+1);
            int col=data[pos+3];
            // For a row in the band, a column past range.ᜃ moves left by count; with range.ᜂ 3,
            // range.ᜃ 5 and count 3, column 8 becomes 5. A column from range.ᜂ to range.ᜃ has its
            // token code raised by 6, and a column below range.ᜂ stays as it is.
            if(row>=range.nwh&&row<=range.ᜁ)
            {
              if(col>range.ᜃ)
              {
                col-=count;
                data[pos+3]=(byte)col;
              }
              else if(col>=range.ᜂ)
                data[pos]=(byte)(data[pos]+6);
            }
          }
          pos+=5;
          break;
        }
        case 37:
        case 43:
        case 69:
        case 75:
        case 101:
        case 107:
        {
          if(pos+9>end)
            return;
          if(adjustLocal)
          {
            int firstRow=System.BitConverter.ToUInt16(data,pos+1);
            int firstCol=data[pos+5];
            int lastRow=System.BitConverter.ToUInt16(data,pos+3);
            int lastCol=data[pos+7];
            bool updated,removed;
            // ClipByRow decides from the area's corners whether the area is dropped or reshaped.
            CellRange4 clipped=ClipByRow(range,count,firstRow,firstCol,lastRow,lastCol,out updated,out removed);
            if(removed)
            {
              // An area already in error form keeps its code.
              if((data[pos]&0x1F)==5)
                data[pos]=(byte)(data[pos]+6);
            }
            else if(updated)
            {
              // Rows are written back only when they changed, but both columns are always
              // rewritten from the clipped range, each as a single byte.
              if(firstRow!=clipped.nwh)
                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.nwh),0,data,pos+1,2);
              if(lastRow!=clipped.ᜁ)
                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.ᜁ),0,data,pos+3,2);
              data[pos+5]=(byte)clipped.ᜂ;
              data[pos+7]=(byte)clipped.ᜃ;
            }
          }
          pos+=9;
          break;
        }
        case 38:
        case 39:
        case 70:
        case 71:
        case 102:
        case 103:
        case 40:
        case 72:
        case 104:
          pos+=7;
          break;
        case 41:
        case 73:
        case 105:
          pos+=3;
          break;
        case 42:
        case 44:
        case 74:
        case 76:
        case 106:
        case 108:
          pos+=5;
          break;
        case 45:
        case 77:
        case 109:
          pos+=9;
          break;
        case 57:
        case 89:
        case 121:
          pos+=7;
          break;
        case 58:
        case 90:
        case 122:
        {
          if(pos+7>end)
            return;
          int sheet=System.BitConverter.ToUInt16(data,pos+1);
          // Only references whose sheet index resolves through context to the same value as
          // context.gwu() are changed; all others are just skipped.
          if(context.ᜯ().ᜋ().ᜂ(sheet)==context.gwu())
          {
            int row=System.BitConverter.ToUInt16(data,pos+3);
            int col=data[pos+5];
            // Unlike the local case, a column inside the band raises the code by 2, not 6.
            if(row>=range.nwh&&row<=range.ᜁ&&col>=range.ᜂ)
            {
              if(col<=range.ᜃ)
                data[pos]=(byte)(data[pos]+2);
              else
              {
                col-=count;
                data[pos+5]=(byte)col;
              }
            }
          }
          pos+=7;
          break;
        }
        case 59:
        case 91:
        case 123:
        {
          if(pos+11>end)
            return;
          int sheet=System.BitConverter.ToUInt16(data,pos+1);
          // This form keeps its rows at pos+3 and pos+5 and its columns at pos+7 and pos+9, two
          // bytes further on than the local area form.
          if(context.ᜯ().ᜋ().ᜂ(sheet)==context.gwu())
          {
            int firstRow=System.BitConverter.ToUInt16(data,pos+3);
            int firstCol=data[pos+7];
            int lastRow=System.BitConverter.ToUInt16(data,pos+5);
            int lastCol=data[pos+9];
            bool updated,removed;
            CellRange4 clipped=ClipByRow(range,count,firstRow,firstCol,lastRow,lastCol,out updated,out removed);
            // A removed area here always has its code raised by 2, with no check of its current
            // code.
            if(removed)
              data[pos]=(byte)(data[pos]+2);
            else if(updated)
            {
              if(firstRow!=clipped.nwh)
                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.nwh),0,data,pos+3,2);
              if(lastRow!=clipped.ᜁ)
                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.ᜁ),0,data,pos+5,2);
              data[pos+7]=(byte)clipped.ᜂ;
              data[pos+9]=(byte)clipped.ᜃ;
            }
          }
          pos+=11;
          break;
        }
        case 60:
        case 92:
        case 124:
          pos+=7;
          break;
        case 61:
        case 93:
        case 125:
          pos+=11;
          break;
        // An unknown token ends the scan, since its length is unknown.
        default:
          return;
      }
    }
  }
}
