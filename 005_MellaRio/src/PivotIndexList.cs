using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the pivot index list record.
/// </summary>
[RecordType(TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal class PivotIndexList : BiffDataRecord
{
	private byte[] data;

	#region CONSTRUCTORS

	/// <summary>
	/// Creates a new instance of PivotIndexList class with the default parameters
	/// </summary>
	public PivotIndexList() : base()
	{
	}

    /// <summary>
    /// Creates a new instance of PivotIndexList class from a stream
    /// </summary>
    /// <param name="iStreamPos">Source stream</param>
    public PivotIndexList(Stream iStreamPos, out int preservationLength)
        : base(iStreamPos, out preservationLength)
	{
	}

    /// <summary>
    /// Creates a new instance of PivotIndexList class with the specified parameters
    /// </summary>
	public PivotIndexList(Int32 num)
		: base(num)
	{
    }
	#endregion

	#region PROPERTIES

	/// <summary>
    /// Gets or sets byte[]
	/// </summary>
    public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(SR.GetString(SR.ArgumentNull_Array));
			data = value;
		}
	}
	#endregion

	#region METHODS public

    /// <summary>
    /// Copies the record data into the internal buffer
    /// </summary>
	public override void CopyFromBuffer()
	{
		data = new byte[m_iLength];
		Array.Copy(RecordData, 0, data, 0, m_iLength);
	}

    /// <summary> 
    /// Writes the internal buffer to the record data
    /// </summary>
    public override void WriteTo(ExcelVersion version)
	{
		bool bOld = AutoGrowData;
		AutoGrowData = true;
		m_iLength = data.Length;
		CloneDataTo(0, data, 0, m_iLength);
		AutoGrowData = bOld;
	}
	#endregion
}
