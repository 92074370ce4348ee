/*
 * Holds a label, a 14-byte header and a status word, where status 0 means active and any other
 * value means inactive.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class StreamEntry
{
	internal string label;

	internal byte[] header;

	internal ushort status;

	internal StreamEntry(string A_0)
	{
		label = A_0;
		status = 0;
		header = new byte[14]
		{
			0,
			0,
			1,
			0,
			1,
			0,
			0,
			0,
			0,
			0,
			2,
			0,
			16,
			0
		};
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal bool Active()
	{
		return status == 0;
	}

	/// <summary>
	/// Setting false stores 1, while reading treats only 0 as active.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    internal void Active(bool A_0)
	{
		if (A_0)
		{
			status = 0;
		}
		else
		{
			status = 1;
		}
	}

	internal StreamEntry()
	{
		label = "";
		status = 0;
		header = new byte[14]
		{
			0,
			0,
			1,
			0,
			1,
			0,
			0,
			0,
			0,
			0,
			2,
			0,
			16,
			0
		};
	}

	/// <summary>
	/// Gives this entry its own copy of the source header. If the source header is null, the
	/// current header is kept rather than cleared.
	/// </summary>
	internal void CopyFrom(StreamEntry A_0)
	{
		label = A_0.label;
		if (A_0.header != null)
		{
			header = new byte[A_0.header.Length];
			Array.Copy(A_0.header, 0, header, 0, header.Length);
		}
		status = A_0.status;
	}
}
