/*
 * Models a Continue record whose length and raw bytes are set from outside through SetLength and
 * SetData; it does nothing on ReadBody or WriteData, and its reported size is whatever SetLength
 * last stored.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Continue)]
internal class ContinueRecord : BiffRecord2, IBiffRecord2
{
	#region Properties

	override public bool IsBigRecord
	{
		get
		{
			return true;
		}
	}

	public void SetLength(int value)
	{
		m_iLength = value;
	}

	public void SetData(byte[] value)
	{
		fds = value;
	}

	#endregion

	#region Contructors

	public ContinueRecord()
	{
	}

	#endregion

	#region AncestorOverrides

	override public void ReadBody()
	{
		return;
	}
	override public void WriteData(ExcelVersion iVer)
	{
		return;
	}

	override public int GetRecordSize(ExcelVersion iVer)
	{
		return m_iLength;
	}

	#endregion
}
