/*
 * Serializes one cell into the packet buffer hqp and sets hqq to a type code chosen by the cell's
 * value category. Bytes 0-3 take Column2(), bytes 4-7 take the cell's style index, and the value
 * starts at byte 8. A flag byte sits at the offset just after the value, and the BuildBinaryRecord
 * bytes are copied two bytes after that flag.
 */
using System.Runtime.ConstrainedExecution;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Text;
using System;
using System.Collections;
using System.Data.Common;
using System.Xml.XPath;

internal partial class CellRecord6:PacketBase{
// Constructors
internal CellRecord6():base(){
}
// Methods
internal void WriteCell(Cell3 cell,Hashtable styleIndexes){
	int offset=0;
	byte[] formula=cell.BuildBinaryRecord();
	int formulaLength=formula.Length;
	object value=cell.GetValue();
	ValueKind5 kind=cell.CurrentValueCategory();
	// Each case sizes hqp as 8 header bytes, plus the value bytes, plus 2, plus the formula
	// length, and leaves offset just past the value. For example, Boolean gives 8+1+2 = 11 bytes
	// plus the formula.
	switch(kind){
	case ValueKind5.Boolean:
		hqq=10;
		hqp=new byte[11+formulaLength];
		if((bool)value){
			hqp[8]=1;
		}
		offset=9;
		break;
	case ValueKind5.Number:
	case ValueKind5.DateTime:
		hqq=9;
		hqp=new byte[18+formulaLength];
		double number=cell.NumericValue();
		// The 8-byte double fills bytes 8-15, so offset is 16, and 16+2 gives the 18 used in the
		// size.
		Array.Copy(BitConverter.GetBytes(number),0,hqp,8,8);
		offset=16;
		break;
	case ValueKind5.Error:
		hqq=11;
		hqp=new byte[11+formulaLength];
		string errorText=(string)value;
		if(errorText!=null){
			// The error-text table is built on first use and cached in the shared
			// LookupTables.bare, so later cells reuse it; Add throws if two keys are equal.
			if(LookupTables.bare==null){
				Dictionary<string,int> errorCodes=new Dictionary<string,int>(7);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),0);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),1);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),2);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),3);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),4);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),5);
				errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1),6);
				LookupTables.bare=errorCodes;
			}
			int errorIndex;
			// Text not found in the table leaves byte 8 at zero, the same as index 0.
			if(LookupTables.bare.TryGetValue(errorText,out errorIndex)){
				switch(errorIndex){
				case 0:hqp[8]=0;break;
				case 1:hqp[8]=7;break;
				case 2:hqp[8]=15;break;
				case 3:hqp[8]=23;break;
				case 4:hqp[8]=29;break;
				case 5:hqp[8]=36;break;
				case 6:hqp[8]=42;break;
				}
			}
		}
		offset=9;
		break;
	case ValueKind5.String:
	case ValueKind5.RichText:
		hqq=8;
		string text=(string)value;
		// Null text is written as empty, giving a 14-byte buffer plus the formula.
		if(text==null){
			text="";
		}
		// Two bytes are reserved per character; atyn advances offset by reference, so the flag and
		// formula land after the written text.
		hqp=new byte[14+text.Length*2+formulaLength];
		offset=8;
		ByteWriter.atyn(hqp,ref offset,text);
		break;
	}
	Array.Copy(BitConverter.GetBytes(cell.Column2()),0,hqp,0,4);
	// The Hashtable indexer returns null for a missing key, and unboxing null throws.
	int styleIndex=(int)styleIndexes[cell.ComputeIndex()];
	Array.Copy(BitConverter.GetBytes(styleIndex),0,hqp,4,4);
	if(cell.tpj().afpv().srt().aemp().yui()){
		hqp[offset]=2;
	}
	// The formula is copied from offset+2, which is the two bytes every size above reserves.
	Array.Copy(formula,0,hqp,offset+2,formula.Length);
}
}
