using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>What the BIFF writer asks of anything it stores as a record.</summary>
	[CLSCompliant(false)]
	internal interface IRecordStorage
	{
		TBIFFRecord TypeCode { get; }

		int RecordCode { get; }

		bool NeedDataArray { get; }

		long StreamPos { get; set; }

		int GetStoreSize(ExcelVersion version);

		int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition);
	}
}
