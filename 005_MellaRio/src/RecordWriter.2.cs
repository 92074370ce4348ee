/*
 * Packs each item of a record list into its own 2-byte slot in one buffer.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class RecordWriter : RecordBase
{
	internal RecordWriter()
	{
		fxp(180);
	}

	/// <summary>
	/// Three items give a 6-byte buffer, with values at offsets 0, 2 and 4.
	/// </summary>
	internal void WriteRecords(RecordList2 A_0)
	{
		fxl((short)(A_0.Count() * 2));
		fxh = new byte[(int)fxk()];
		int num = 0;
		foreach (BlockNode item in A_0.Items)
		{
			Array.Copy(BitConverter.GetBytes((short)item.qmu()), 0, fxh, num, 2);
			num += 2;
		}
	}
}
