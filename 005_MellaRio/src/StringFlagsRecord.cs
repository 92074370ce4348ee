/*
 * Builds a packet with type code 513 in the constructor. Byte 0 holds bits 0x1, 0x2, 0x4 and 0x8
 * from qjb, qjc, qjd and qii.
 */
using System.Runtime.ConstrainedExecution;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Data.Common;
using System.Xml.XPath;

internal class StringFlagsRecord:PacketBase{
// Constructors
internal StringFlagsRecord(BlockGroup group):base(){
	hqq=513;
	// The size is six bytes plus two per character of qhm; a five-character string gives 16 bytes.
	int size=6;
	if(group.qhm()!=null){
		size+=group.qhm().Length*2;
	}
	hqp=new byte[size];
	byte flags=(byte)0x0;
	if(group.qjb()){
		flags|=(byte)0x1;
	}
	if(group.qjc()){
		flags|=(byte)0x2;
	}
	if(group.qjd()){
		flags|=(byte)0x4;
	}
	if(group.qii()){
		flags|=(byte)0x8;
	}
	hqp[0]=flags;
	// The string is written from byte 2, and a null string leaves those bytes zero.
	int offset=2;
	if(group.qhm()!=null){
		ByteWriter.atyn(hqp,ref offset,group.qhm());
	}
}
}
