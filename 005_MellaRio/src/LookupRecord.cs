/*
 * Writes a nine-byte packet with type code 3. Column2() fills bytes 0-3 and the cell's style index
 * fills bytes 4-7. Byte 8 takes a code chosen by looking up FormatValue() in a seven-entry table,
 * built on first use and cached in LookupTables.barf.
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

internal class LookupRecord:PacketBase{
// Constructors
internal LookupRecord():base(){
}
// Methods
internal void WriteLookup(Cell3 cell,Hashtable styleIndexes){
	hqq=3;
	hqp=new byte[9];
	Array.Copy(BitConverter.GetBytes(cell.Column2()),0,hqp,0,4);
	// A key missing from styleIndexes yields null, and the int cast then throws before any code
	// byte is written.
	int styleIndex=(int)styleIndexes[cell.ComputeIndex()];
	Array.Copy(BitConverter.GetBytes(styleIndex),0,hqp,4,4);
	string errorText=cell.FormatValue();
	// The header bytes are already in place, so an early return still leaves a full nine-byte
	// record with byte 8 at zero.
	if(errorText==null){
		return;
	}
	if(LookupTables.barf==null){
		Dictionary<string,int> errorCodes=new Dictionary<string,int>(7);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),0);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),1);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),2);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),3);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),4);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),5);
		errorCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",2),6);
		LookupTables.barf=errorCodes;
	}
	int errorIndex;
	// Text not in the table also returns with byte 8 left at zero.
	if(!LookupTables.barf.TryGetValue(errorText,out errorIndex)){
		return;
	}
	// Each table index maps to a fixed code; for example, index 3 writes 23 and index 6 writes 42.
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
