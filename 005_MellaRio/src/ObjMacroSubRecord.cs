/*
 * Holds the token list of a macro sub-record and converts it to and from bytes. ReadData takes the
 * token byte count from the first two bytes, skips four more and parses that many bytes from
 * offset 6 into Ptg tokens through FormulaUtil.cij. WriteData writes the same layout: the token
 * byte count, four zero bytes, then the token bytes. GetSize gives the record size, and Clone
 * gives the copy its own token array.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shape;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using System.Runtime;


internal partial class ObjMacroSubRecord : ObjSubRecord, System.ICloneable
{
				public ObjMacroSubRecord() : base(TObjSubRecordType.ftMacro) {}

				[CLSCompliant(false)]
				public ObjMacroSubRecord(ushort length, byte[] data)
								: base(TObjSubRecordType.ftMacro, length, data) { }
								
								#region Properties
public Ptg[] Tokens
{
				get
												{
												return tokens;
				}
				set
												{
												tokens = value;
				}
}

				#endregion


				/// <summary>
				/// Offsets: bytes 0–1 hold the token byte count, bytes 2–5 are skipped unread, and
				/// the tokens start at byte 6.
				/// </summary>
				protected override void ReadData(byte[] array) {
int startIndex = 0;
int len;
int cchUnparsedFormula = BitConverter.ToUInt16(array, startIndex);
startIndex += 2;
startIndex += 4;



DataProvider provider = new ByteArrayDataProvider(array);


// Parsing always uses the 97–2003 token format; len receives a count from cij and is not used
// afterwards.
tokens = FormulaUtil.cij(provider, startIndex, cchUnparsedFormula, out len, ExcelVersion.Version97to2003);
}
			
			protected override void WriteData(DataProvider provider, int offset)
			{
						  // The count written first is the length of these encoded bytes, so
						  // ReadData reads back exactly this many bytes.
						  byte[] arr = FormulaUtil.cij(this.tokens, ExcelVersion.Version97to2003);

int length = arr.Length;
provider.WriteUInt16(offset, (ushort)length);
offset += 2;
// Fills the four bytes that ReadData skips.
provider.WriteInt32(offset, 0);
offset += 4;



provider.WriteBytes(offset, arr);
}

public override int GetSize(ExcelVersion version)
			{
				// Adds 10 bytes to the GetFormulaSize value, then rounds an odd total up to even,
				// e.g. 7 + 10 = 17 becomes 18.
				int tMacroSubRecordSize = ValidationRecord.GetFormulaSize(this.tokens, version, true) + 4 + 2 + 4;

if ((tMacroSubRecordSize % 2) != 0)
{
tMacroSubRecordSize++;
}

return tMacroSubRecordSize;
}



public override object Clone()
{
				   // base.Clone supplies the copy, and the next line then gives it the tokens
				   // value from ArrayCopier.ezz in place of the field it carried over.
				   ObjMacroSubRecord res = (ObjMacroSubRecord)base.Clone();
				   res.tokens = ArrayCopier.ezz(tokens);
				  return res;						
}
}
