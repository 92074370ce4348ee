/*
 * Converts scalar values to and from a tagged byte layout with an optional 4-byte length prefix.
 * It also walks a token stream and copies the display values of referenced cells from an external
 * workbook into a per-sheet cache. Encode writes the prefix, a tag byte and the payload, and
 * Decode and IsSegmentValid read the same tags back and check the payload length against the tag.
 * ReplayRecords advances by fixed or data-dependent widths and acts only on single-cell and area
 * reference tokens.
 */
using System;

internal partial class RecordPatcher
{
	//把值转换为字节数组
	internal static byte[] Encode(object value)
	{
		// Types other than Int16, Int32, Double, String and DateTime fall through and return null;
		// a null value throws when GetType is called on it.
		byte[] result = null;
		TypeCode typeCode=Type.GetTypeCode(value.GetType());
		switch(typeCode)
		{
			case TypeCode.Int16:
			{
				// Numeric layout: the little-endian prefix 9 in bytes 0-3 (only byte 0 is set),
				// tag 0x1f at byte 4, the double in bytes 5-12, and the last 4 bytes left zero.
				result=new byte[17];
				result[0]=0x09;
				result[4]=0x1f;
				Array.Copy(BitConverter.GetBytes((double)((short)value)),0,result,5,8);
				break;
			}
			case TypeCode.Int32:
			{
				result=new byte[17];
				result[0]=0x09;
				result[4]=0x1f;
				Array.Copy(BitConverter.GetBytes((double)((int)value)),0,result,5,8);
				break;
			}
			case TypeCode.Double:
			{
				result=new byte[17];
				result[0]=0x09;
				result[4]=0x1f;
				Array.Copy(BitConverter.GetBytes((double)value),0,result,5,8);
				break;
			}
			case TypeCode.String:
			{
				string text=(string)value;
				// For "ab" the array is 7+4+4=15 bytes with prefix 3+4=7, covering the tag, count
				// and characters; the trailing 4 bytes stay zero.
				result=new byte[7+2*text.Length+4];
				Array.Copy(BitConverter.GetBytes(3+2*text.Length),0,result,0,4);
				result[4]=0x17;
				Array.Copy(BitConverter.GetBytes((ushort)text.Length),0,result,5,2);
				Array.Copy(System.Text.UnicodeEncoding.Unicode.GetBytes((string)text),0,result,7,text.Length*2);
				break;
			}
			case TypeCode.DateTime:
			{
				result=new byte[17];
				result[0]=0x09;
				result[4]=0x1f;
				// Decode reads these 8 bytes back under tag 0x1f as a double, not as a DateTime.
				Array.Copy(BitConverter.GetBytes(DateConverter.avgo((DateTime)value,false)),0,result,5,8);
				break;
			}
		}
		return result;
	}


	internal static object Decode(byte[] data, int offset)
	{
		// Offset -1 means a 4-byte length prefix with the payload at index 4; any other offset
		// takes the whole array length as the payload length, so length checks pass only when the
		// segment fills the array.
		int length=data.Length;
		if(offset==-1)
		{
			length=BitConverter.ToInt32(data,0);
			offset=4;
		}
		// A zero prefix marks an empty segment and returns null before any tag byte is read.
		if(length==0)
		{
			return null;
		}
		byte tag=data[offset];
		switch(tag)
		{
			case 0x1e:
			{
				if(3==length)
				{
					return (int)BitConverter.ToUInt16(data,offset+1);
				}
				break;
			}
			case 0x17:
			{
				ushort charCount=BitConverter.ToUInt16(data,offset+1);
				// Length must equal the tag, the 2-byte count and 2 bytes per character; 2
				// characters need 7.
				if(charCount*2+3==length)
				{
					return System.Text.Encoding.Unicode.GetString(data,offset+3,2*charCount);
				}
				break;
			}
			case 0x1f:
			{
				if(9==length)
				{
					return BitConverter.ToDouble(data,offset+1);
				}
				break;
			}
		}
		// Unknown tags and length mismatches return null, the same as an empty segment.
		return null;
	}

	/// <summary>
	/// Applies Decode's length rules without building a value; excludeText rejects string segments
	/// whatever their length, and a zero length is not checked before the tag is read.
	/// </summary>
	internal static bool IsSegmentValid(byte[] data,int offset,bool excludeText)
	{
		int length=data.Length;
		if(offset==-1)
		{
			length=BitConverter.ToInt32(data,0);
			offset=4;
		}
		byte tag=data[offset];
		switch(tag)
		{
			case 0x17:
			{
				//是文本
				if(excludeText)
				{
					return false;
				}
				return BitConverter.ToUInt16(data,offset+1)*2+3==length;
			}
			case 0x1e:
			{
				return length==3;
			}
			case 0x1f:
			{
				return length==9;
			}
		}
		return false;
	}

	/// <summary>
	/// Walks tokens from start to end; start -1 reads a 4-byte prefix and sets end to 4 plus that
	/// length. Each token byte selects a fixed width, a width read from the data, or a reference
	/// handler.
	/// </summary>
	internal static void ReplayRecords(byte[] data,int start,int end,Workbook2 sourceBook,Workbook2 externalBook,int bookIndex,FilePath cache,bool shortForm)
	{
		int refIndex=0;
		int bookRef=0;
		int pos=start;
		if(pos==-1)
		{
			pos=4;
			end=pos+BitConverter.ToInt32(data,0);
		}
		int firstRow=0;
		int firstCol=0;
		int lastRow=0;
		int lastCol=0;
		int sheet=0;
		RecordTable3 table=null;
		Cell4 cell=null;
		while(pos<end)
		{
			byte token=data[pos];
			switch(token)
			{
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
				{
					pos=pos+1;
					break;
				}
				case 28:
				case 29:
				{
					pos=pos+2;
					break;
				}
				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
				{
					pos=pos+3;
					break;
				}
				case 34:
				case 66:
				case 98:
				{
					pos=pos+4;
					break;
				}
				case 35:
				case 67:
				case 99:
				{
					pos=pos+5;
					break;
				}
				case 1:
				case 2:
				case 36:
				case 68:
				case 100:
				case 38:
				case 39:
				case 40:
				case 70:
				case 71:
				case 72:
				case 102:
				case 103:
				case 104:
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
				case 57:
				case 89:
				case 121:
				{
					pos=pos+7;
					break;
				}
				case 31:
				case 60:
				case 92:
				case 124:
				{
					pos=pos+9;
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
				{
					pos=pos+13;
					break;
				}
				case 32:
				case 64:
				case 96:
				{
					pos=pos+15;
					break;
				}
				case 23:
				{
					int charCount=BitConverter.ToUInt16(data,pos+1);
					// Step covers the tag, 2-byte count and 2 bytes per character, e.g. 5
					// characters give 13; the ushort cast wraps steps above 65535.
					pos=pos+(ushort)(charCount*2+3);
					break;
				}
				case 24:
				{
					// The following byte picks the width: 25 gives 14, 29 gives 6, anything else
					// consumes only this byte.
					if(data[pos+1]==25)
					{
						pos=pos+14;
					}
					else if(data[pos+1]==29)
					{
						pos=pos+6;
					}
					else
					{
						pos=pos+1;
					}
					break;
				}
				case 25:
				{
					byte attrType=data[pos+1];
					// Only attribute type 4 carries a 16-bit count, and the step is twice that
					// count plus 6 bytes; every other attribute type is 4 bytes.
					if(attrType==4)
					{
						ushort skip=BitConverter.ToUInt16(data,pos+2);
						pos=pos+2*skip+6;
					}
					else
					{
						pos=pos+4;
					}
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					bool found=true;
					// Short form reads the sheet index directly, a 16-bit row at +5 and an 8-bit
					// column at +7; long form maps a 16-bit index through sourceBook and accepts
					// it only when it resolves to bookIndex and an existing sheet.
					if(shortForm)
					{
						sheet=BitConverter.ToUInt16(data,pos+1);
						firstRow=BitConverter.ToUInt16(data,pos+5);
						firstCol=data[pos+7];
						found=sheet>=0&&sheet<externalBook.Count;
					}
					else
					{
						found=false;
						refIndex=BitConverter.ToUInt16(data,pos+1);
						bookRef=sourceBook.tds().mfa(refIndex);
						if(bookRef==bookIndex)
						{
							sheet=sourceBook.tds().mfc(refIndex);
							if(sheet>=0&&sheet<externalBook.Count)
							{
								firstRow=BitConverter.ToInt32(data,pos+3);
								firstCol=ValueCodec.ReadShortRef(data,pos+7);
								found=true;
							}
						}
					}
					if(found)
					{
						// Only an existing cell is copied, keyed in cache by sheet, row and
						// column.
						table=externalBook.tdj(sheet).loi();
						cell=table.agqt(firstRow,firstCol);
						if(cell!=null)
						{
							OrderedEntryList values=cache.GetOrCreateNode(sheet);
							values.SetValue(firstRow,firstCol,cell.GetDisplayValue());
						}
					}
					// The step is 9 in both forms, unlike the area case.
					pos=pos+9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					bool found=true;
					if(shortForm)
					{
						sheet=BitConverter.ToUInt16(data,pos+1);
						firstRow=BitConverter.ToUInt16(data,pos+5);
						lastRow=BitConverter.ToUInt16(data,pos+7);
						firstCol=data[pos+9];
						lastCol=data[pos+11];
						found=sheet>=0&&sheet<externalBook.Count;
					}
					else
					{
						found=false;
						refIndex=BitConverter.ToUInt16(data,pos+1);
						bookRef=sourceBook.tds().mfa(refIndex);
						if(bookRef==bookIndex)
						{
							sheet=sourceBook.tds().mfc(refIndex);
							if(sheet>=0&&sheet<externalBook.Count)
							{
								firstRow=BitConverter.ToInt32(data,pos+3);
								lastRow=BitConverter.ToInt32(data,pos+7);
								firstCol=ValueCodec.ReadShortRef(data,pos+11);
								lastCol=ValueCodec.ReadShortRef(data,pos+13);
								found=true;
							}
						}
					}
					if(found)
					{
						table=externalBook.tdj(sheet).loi();
						// Bounds are inclusive and absent rows or cells are skipped, so rows 2-4
						// by columns 1-2 visit at most six cells.
						for(int row=firstRow;row<=lastRow;row++)
						{
							CellRow rowData=table.agqu(row);
							if(rowData!=null)
							{
								for(int col=firstCol;col<=lastCol;col++)
								{
									cell=rowData.akdo(col);
									if(cell!=null)
									{
										OrderedEntryList values=cache.GetOrCreateNode(sheet);
										values.SetValue(row,col,cell.GetDisplayValue());
									}
								}
							}
						}
					}
					// Area tokens take 13 bytes in short form and 15 in long form, whether or not
					// the sheet was found.
					pos=pos+(shortForm?13:15);
					break;
				}
				case 61:
				case 93:
				case 125:
				{
					// Skipped with the same widths as area references, copying nothing.
					pos=pos+(shortForm?13:15);
					break;
				}
				default:
				{
					// An unrecognised token has no known width, so the walk stops instead of
					// reading later bytes at a wrong position.
					return;
				}
			}
		}
	}
}
