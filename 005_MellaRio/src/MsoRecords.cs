namespace MellaRio.Core.Parser.Biff_Records.MsoDrawing
{
	/// <summary>
	/// Record types of the drawing (MSO) records: the type field of each record's header, as the
	/// drawing records, their attribute and the record factory name them.
	/// </summary>
	internal enum MsoRecords
	{
		msofbtDggContainer = 0xF000,
		msofbtBstoreContainer = 0xF001,
		msofbtDgContainer = 0xF002,
		msofbtSpgrContainer = 0xF003,
		msofbtSpContainer = 0xF004,
		msofbtDgg = 0xF006,
		msofbtBSE = 0xF007,
		msofbtDg = 0xF008,
		msofbtSpgr = 0xF009,
		msofbtSp = 0xF00A,
		msofbtOPT = 0xF00B,
		msofbtClientTextbox = 0xF00D,
		msofbtAnchor = 0xF00E,
		msofbtChildAnchor = 0xF00F,
		msofbtClientAnchor = 0xF010,
		msofbtClientData = 0xF011,
		msofbtBlipEMF = 0xF01A,
		msofbtBlipPNG = 0xF01E,
		msofbtRegroupItems = 0xF118,
		msofbtSplitMenuColors = 0xF11E,
		msoUnknown = 0xFFFF,
	}
}
