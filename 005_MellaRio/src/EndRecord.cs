/*
 * Describes a record with an empty body: the ExcelVersion overload sets the length to 0, the
 * parameterless override returns 0x0000, and WriteBody passes straight to the base helper fbj.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// End Record
/// </summary>
[BiffRecordTypeAttribute(TBIFFRecord.End)]
[CLSCompliant(false)]
internal class EndRecord : BiffRecordBase3
{
    [CLSCompliant(false)]
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 0x0000;
    }
	
	public EndRecord()
		:base()
	{
	}

    public EndRecord( System.IO.Stream iStream, out int iLength ) 
	    :base( iStream, out iLength )
    {
    }
	
	public EndRecord( int iDataLength )
		:base( iDataLength )
	{
	}

	public override void WriteBody()
	{
		fbj();
	}

    [CLSCompliant(false)]
    public override void __n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion version)
    {
        m_iLength = 0;
    }
}
