/*
 * Serializes a Hyperlink's flags and five border sides into a 51-byte packet whose type code 46 is
 * set by the constructor. Byte 0 takes bit 0x2 from msc and bit 0x1 from msb.
 */
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Data.Common;
using System.Xml.XPath;

internal class PageSetupRecord:PacketBase{
// Constructors
internal PageSetupRecord():base(){
hqq=46;
}
// Methods
internal void WritePageSettings(Hyperlink border){
	hqp=new byte[51];
	int flags=0;
	if(border.msc){
		flags|=(int)0x2;
	}
	if(border.msb){
		flags|=(int)0x1;
	}
	hqp[0]=(byte)flags;
	// Each side gets a ten-byte slot starting at 1, 11, 21, 31 or 41.
	WriteBorderSide(1,border.mru);
	WriteBorderSide(11,border.mrw);
	WriteBorderSide(21,border.mrv);
	WriteBorderSide(31,border.mrx);
	// The fifth slot is written only when either flag is set; otherwise its ten bytes stay zero.
	if(border.msc||border.msb){
		WriteBorderSide(41,border.mry);
	}
}
private void WriteBorderSide(int offset,FieldSettings side){
	hqp[offset]=(byte)SpreadsheetRecordMapper.BorderStyleCode(side.aokw);
	hqr(hqp,offset+2,side.aokv,64);
}
}
