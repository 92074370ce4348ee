/*
 * Fills a packet with type code 649 from a ListRecordData.
 */
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Text;
using System;
using System.Data.Common;
using System.Xml.XPath;

internal class ListRecord:PacketBase{
// Constructors
internal ListRecord():base(){
}
// Methods
internal void WriteList(ListRecordData data){
	// The size is 8 bytes plus 16 per azrj entry; three entries give 56. azrk fills bytes 0-3, and
	// atyn writes azrj from byte 4.
	hqq=649;int size=8+data.azrj.Count*16;hqp=new byte[size];Array.Copy(BitConverter.GetBytes(data.azrk),0,hqp,0,4);ByteWriter.atyn(data.azrj,hqp,4);
}
}
