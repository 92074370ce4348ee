/*
 * Builds a 66-byte payload of kind 0x217 from a SheetOptions2. Bytes 0-1 take the first two bytes
 * of qlm() as a four-byte int, which on little-endian machines are its low 16 bits. Each of
 * sixteen distinct offsets, spaced four apart from 2 to 62, gets 1 from its own boolean getter.
 * Every other byte stays zero.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace MellaRio.Core.Spreadsheet.Collections
{
	class SecurityFlagsRecord : SerializableRecord
	{
		internal SecurityFlagsRecord( SheetOptions2 border )
		{
			base.Kind = 0x217;
			byte[] bytes = new byte[66];
			base.Payload = bytes;

			Array.Copy( BitConverter.GetBytes( (int) border.qlm() ), 0, bytes, 0, 2);
		    // Byte 2 is the only inverted flag, being set when qll() returns false.
		    if(!border.qll())
				bytes[2] = 0x01;
			if(border.qkm() )
				bytes[38] = 0x01;
			if(border.qkl() )
				bytes[42] = 0x01;
			if(border.qks() )
				bytes[54] = 0x01;
			if(border.qkw() )
				bytes[14] = 0x01;
			if(border.qkn() )
				bytes[22] = 0x01;
			if(border.qkr() )
				bytes[34] = 0x01;
			if(border.qlj() )
				bytes[58] = 0x01;
			if(border.qlp())
				bytes[10] = 0x01;
			if(border.qle())
				bytes[50]=0x01;
			if(border.qli())
				bytes[30]=0x01;
			if(border.qla())
				bytes[18]=0x01;
			if(border.qlf())
				bytes[26]=0x01;
			if(border.qlo())
				bytes[6]=0x01;
			if(border.qlb())
				bytes[46] = 0x01;
			if(border.qls())
				bytes[62] = 0x01;
		}
	}
}
