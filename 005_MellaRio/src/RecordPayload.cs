/*
 * A BIFF Continue record whose length and raw bytes are supplied from outside instead of being
 * computed. Prepare and UpdateVersion do nothing, and GetRecordLength returns whatever SetLength
 * last stored.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute2(TBIFFRecord.Continue)]
[CLSCompliant(false)]
internal class RecordPayload : BiffRecordBase, IRecordPayload
{
	#region Class Member Declarations
	public override bool Continue
	{
		get
		{
			return true;
		}
	}

	public void SetLength(int length)
	{
		this.m_iLength = length;
	}

	public void SetCustomData(byte[] customData)
	{
		this.data = customData;
	}

	public RecordPayload()
	{
	}

	public override void Prepare()
	{
	}

	public override void UpdateVersion(ExcelVersion version)
	{
	}

	public override int GetRecordLength(ExcelVersion version)
	{
		return this.m_iLength;
	}
	#endregion
}
