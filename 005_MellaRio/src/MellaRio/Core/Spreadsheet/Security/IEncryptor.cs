using System;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Security
{
	/// <summary>Encrypts record data in place as it is written; the stream position keys the cipher.</summary>
	[CLSCompliant(false)]
	internal interface IEncryptor
	{
		void Encrypt(DataProvider data, int offset, int length, long streamPosition);

		void Encrypt(byte[] data, int offset, int length, long streamPosition);
	}
}
