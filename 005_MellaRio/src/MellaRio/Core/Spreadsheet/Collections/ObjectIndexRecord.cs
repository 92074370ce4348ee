/*
 * Builds a payload of 32-bit integers in BitConverter's byte order. With a header it uses kind
 * 0x0007 and 12 bytes holding fidTable.ube(), the districtCode entry and fidTable.AsInt(). Without
 * one it uses kind 0x0012 and 8 bytes holding the last two. The constructor sets nothing, so Kind
 * and Payload are filled only once BuildPayload runs.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace MellaRio.Core.Spreadsheet.Collections
{
	class ObjectIndexRecord : SerializableRecord
	{
		internal ObjectIndexRecord()
		{

		}

		internal void BuildPayload(bool withHeader, Cell4 fidTable, Hashtable districtCode)
		{
			int start=0;
			if(withHeader)
			{
				base.Kind = 0x0007;
				base.Payload = new byte[12];
				Array.Copy(System.BitConverter.GetBytes(fidTable.ube()), 0, base.Payload, 0, 4);
				start = 4;
			}
			else
			{
                base.Kind = 0x0012;
				base.Payload = new byte[8];
			}
			// The table is keyed by ComputePosition(); a missing key yields null, and unboxing it
			// to int throws.
			int num = (int)districtCode[fidTable.ComputePosition()];
			Array.Copy(System.BitConverter.GetBytes(num), 0, base.Payload, start, 4);
			start = start + 4;
            Array.Copy(System.BitConverter.GetBytes(fidTable.AsInt()), 0, base.Payload, start, 4);
		}
	}
}
