/*
 * Holds a sheet's version, flags, row and column counts, first and last row and column bounds and
 * name, and moves them to and from a stream as one length-prefixed block. WriteTo leaves a 4-byte
 * gap, writes the eight ints and then the name through BinaryIo, and seeks back to fill the gap
 * with the count of bytes after it. ReadFrom reads that count first and afterwards seeks past the
 * whole block, so the stream always ends at the block's end, even if the block holds more bytes
 * than the fields read.
 */
using System;
using System.IO;
#pragma warning disable 1591
namespace MellaRio.Core
{
	internal class SheetHeader
	{
		private int version;

		private int flags;

		private int rowCount;

		private int columnCount;

		private int firstRow;

		private int lastRow;

		private int firstColumn;

		private int lastColumn;

		private string name;

		public int GetVersion()
		{
			return version;
		}

		public void SetVersion(int A_0)
		{
			version = A_0;
		}

		public int GetFlags()
		{
			return flags;
		}

		public void SetFlags(int A_0)
		{
			flags = A_0;
		}

		public int GetRowCount()
		{
			return rowCount;
		}

		public void SetRowCount(int A_0)
		{
			rowCount = A_0;
		}

		public int GetColumnCount()
		{
			return columnCount;
		}

		public void SetColumnCount(int A_0)
		{
			columnCount = A_0;
		}

		public int GetFirstRow()
		{
			return firstRow;
		}

		public void SetFirstRow(int A_0)
		{
			firstRow = A_0;
		}

		public int GetLastRow()
		{
			return lastRow;
		}

		public void SetLastRow(int A_0)
		{
			lastRow = A_0;
		}

		public int GetFirstColumn()
		{
			return firstColumn;
		}

		public void SetFirstColumn(int A_0)
		{
			firstColumn = A_0;
		}

		public int GetLastColumn()
		{
			return lastColumn;
		}

		public void SetLastColumn(int A_0)
		{
			lastColumn = A_0;
		}

		public string GetName()
		{
			return name;
		}

		public void SetName(string A_0)
		{
			// Null or empty names are refused with ArgumentOutOfRangeException; the other setters
			// accept any value.
			if (A_0 == null || A_0.Length == 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			name = A_0;
		}

		public SheetHeader()
		{
		}

		public SheetHeader(Stream A_0)
		{
			ReadFrom(A_0);
		}

		public void ReadFrom(Stream A_0)
		{
			byte[] array = new byte[4];
			// Start of the block, kept so the stored length can locate its end.
			long position = A_0.Position;
			int num = BinaryIo.awmm(A_0, array);
			version = BinaryIo.awmm(A_0, array);
			flags = BinaryIo.awmm(A_0, array);
			rowCount = BinaryIo.awmm(A_0, array);
			columnCount = BinaryIo.awmm(A_0, array);
			firstRow = BinaryIo.awmm(A_0, array);
			lastRow = BinaryIo.awmm(A_0, array);
			firstColumn = BinaryIo.awmm(A_0, array);
			lastColumn = BinaryIo.awmm(A_0, array);
			name = BinaryIo.awmm(A_0);
			// Seeks by the stored length rather than staying where the last field read stopped.
			A_0.Position = position + num + 4;
		}

		public void WriteTo(Stream A_0)
		{
			long position = A_0.Position;
			// Skips the length prefix for now, so the stream must be seekable.
			A_0.Position += 4L;
			BinaryIo.awmm(A_0, version);
			BinaryIo.awmm(A_0, flags);
			BinaryIo.awmm(A_0, rowCount);
			BinaryIo.awmm(A_0, columnCount);
			BinaryIo.awmm(A_0, firstRow);
			BinaryIo.awmm(A_0, lastRow);
			BinaryIo.awmm(A_0, firstColumn);
			BinaryIo.awmm(A_0, lastColumn);
			BinaryIo.awmm(A_0, name);
			long position2 = A_0.Position;
			// Counts only the bytes after the prefix: a start of 100 and an end of 140 give 36,
			// and ReadFrom adds the 4 back to reach 140.
			int value = (int)(position2 - position) - 4;
			A_0.Position = position;
			BinaryIo.awmm(A_0, value);
			A_0.Position = position2;
		}
	}
}
#pragma warning restore 1591
