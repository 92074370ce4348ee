namespace MellaRio.Core.Parser.Biff_Records.ObjRecords
{
	/// <summary>The kinds of the subrecords of a BIFF8 Obj record (the ft field, MS-XLS 2.5.344 onwards).</summary>
	internal enum TObjSubRecordType : ushort
	{
		ftEnd = 0x00,
		ftMacro = 0x04,
		ftButton = 0x05,
		ftGmo = 0x06,
		ftCf = 0x07,
		ftPioGrbit = 0x08,
		ftPictFmla = 0x09,
		ftCbls = 0x0A,
		ftRbo = 0x0B,
		ftSbs = 0x0C,
		ftNts = 0x0D,
		ftSbsFormula = 0x0E,
		ftGboData = 0x0F,
		ftEdoData = 0x10,
		ftRboData = 0x11,
		ftCblsData = 0x12,
		ftLbsData = 0x13,
		ftCblsFmla = 0x14,
		ftCmo = 0x15,
	}

	/// <summary>The object types of a BIFF8 Obj record's common data (ot, MS-XLS FtCmo).</summary>
	internal enum TObjType : ushort
	{
		otGroup = 0x00,
		otLine = 0x01,
		otRectangle = 0x02,
		otOval = 0x03,
		otArc = 0x04,
		otChart = 0x05,
		otText = 0x06,
		otButton = 0x07,
		otPicture = 0x08,
		otPolygon = 0x09,
		otReserved0 = 0x0A,
		otCheckBox = 0x0B,
		otOptionBtn = 0x0C,
		otEdit = 0x0D,
		otLabel = 0x0E,
		otDialog = 0x0F,
		otSpin = 0x10,
		otScrollBar = 0x11,
		otList = 0x12,
		otGroupBox = 0x13,
		otComboBox = 0x14,
		otComment = 0x19,
		otMSODrawing = 0x1E,
	}
}
