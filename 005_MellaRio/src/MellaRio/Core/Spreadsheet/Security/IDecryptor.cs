using System;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Security
{
	/// <summary>Decrypts record data in place as it is read; the stream position keys the cipher.</summary>
	[CLSCompliant(false)]
	internal interface IDecryptor
	{
		void Decrypt(DataProvider data, int offset, int length, long streamPosition);

		void Decrypt(byte[] data, int offset, int length, long streamPosition);
	}
}
