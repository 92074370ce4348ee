/*
 * Static helpers for a spreadsheet library. They convert between pixel and character widths and
 * between paper codes and sizes in inches, detect a file's format from the first eight bytes of a
 * stream and its extension, and parse and format A1 cell references. They also recognise numeric,
 * currency and date text, copy style properties under a set of flags, and check row and column
 * limits. The format detectors read the header with a BinaryReader and then seek back;
 * DetectTextEncoding instead rewinds the stream to offset 0. The extension tables are built on
 * first use and cached in static LookupTables fields, and most other members stand alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class containing utility methods.
/// </summary>
internal class WorkbookHelper
{
	/// <summary>
	/// Centimeters in one inch.
	/// </summary>
	internal const double CentimetersPerInch = 2.5399999618530273;

	/// <summary>
	/// Converts pixels to size in character.
	/// </summary>
	/// <param name="pixels">Pixels length.</param>
	/// <param name="wb">Workbook instance</param>
	/// <returns>Size in character.</returns>
	internal static double ToCharacterWidth(double pixels, SheetCollection2 wb)
	{
		// Worked example: if wb.ria() gives 7, wb.rhz() 256 and wb.rib() 5, 64 pixels is not below
		// 12, so the padding term (int)(7*256/256d+0.5)=7 is subtracted, 57*100/7+0.5 truncates to
		// 814 and the result is 8.14.
		int charWidth = wb.ria();
		int padding = wb.rhz();
		int margin = wb.rib();
		double length = pixels;
		// Below one character plus margin the result is a plain unrounded fraction, e.g. 6 pixels
		// with the values above gives 6/12 = 0.5.
		if (length < charWidth + margin)
		{
			return 1d * length / (charWidth + margin);
		}
		// The casts truncate, so after the +0.5 on the hundredths the result carries at most two
		// decimals.
		return (int)((int)(length - (int)(charWidth * padding / 256d + 0.5)) * 100d / charWidth + 0.5) / 100d;
	}

	/// <summary>
	/// Converts characters to the size is pixels.
	/// </summary>
	/// <param name="characters">Size in characters.</param>
	/// <param name="wb">Workbook instance.</param>
	/// <returns>Size in the pixels.</returns>
	internal static int ToPixelWidth(double characters, SheetCollection2 wb)
	{
		// A value of exactly 1 takes the proportional branch; above 1 the character part and the
		// padding term are each rounded, then added, e.g. 8.14 with the example values gives 57 +
		// 7 = 64 pixels.
		if (characters > 1d)
		{
			int num2 = (int)(characters * wb.ria() + 0.5);
			int num3 = (int)(wb.ria() * wb.rhz() / 256d + 0.5);
			return num2 + num3;
		}
		// The divisor here is wb.ria() plus the padding term, so 0.5 characters with the example
		// values gives (int)(0.5*14+0.5) = 7 pixels.
		return (int)(characters * (wb.ria() + (int)(wb.ria() * wb.rhz() / 256d + 0.5)) + 0.5);
	}

	/// <summary>
	/// Gets the paper size that fits the specified width and height in inches.
	/// </summary>
	/// <param name="width">Paper width.</param>
	/// <param name="height">Paper height.</param>
	/// <returns>Paper size.</returns>
	internal static PaperSize GetPaperSizeCode(double width, double height)
	{
		// Widths are tested in ascending order, so each band runs from the previous bound up to
		// this one, and only a few bands also look at height. Example: 8.5 x 11 passes the 8.48
		// test, stops at 8.58 and, with height under 11.5, gives code 1, which GetPaperDimensions
		// maps back to 8.5 x 11.
		if (width < 3.8) return (PaperSize)38;
		if (width < 3.9) return height < 8d ? (PaperSize)37 : (PaperSize)19;
		if (width < 4d) return (PaperSize)43;
		if (width < 4.3) return (PaperSize)20;
		if (width < 4.45) return height < 8.9 ? (PaperSize)27 : (PaperSize)36;
		if (width < 4.49) return height < 7.5 ? (PaperSize)31 : (PaperSize)32;
		if (width < 4.65) return (PaperSize)21;
		if (width < 4.9) return (PaperSize)22;
		if (width < 5.25) return (PaperSize)23;
		if (width < 5.7) return (PaperSize)6;
		if (width < 6d) return (PaperSize)11;
		if (width < 6.8) return (PaperSize)28;
		if (width < 7.3) return (PaperSize)13;
		if (width < 7.9) return (PaperSize)7;
		if (width < 8.36) return (PaperSize)9;
		if (width < 8.48) return (PaperSize)15;
		if (width < 8.58)
		{
			if (height < 11.5) return (PaperSize)1;
			if (height < 12.5) return (PaperSize)40;
			return height < 13.5 ? (PaperSize)14 : (PaperSize)5;
		}
		if (width < 8.85) return (PaperSize)47;
		if (width < 9.01) return (PaperSize)44;
		if (width < 9.4) return (PaperSize)30;
		if (width < 9.9) return (PaperSize)12;
		if (width < 10.5) return height < 12.5 ? (PaperSize)45 : (PaperSize)16;
		if (width < 11.4) return (PaperSize)17;
		if (width < 12.2) return (PaperSize)8;
		if (width < 13.7) return (PaperSize)29;
		if (width < 14.9) return (PaperSize)39;
		if (width < 16d) return (PaperSize)46;
		// Widths of 16 inches or more fall back to code 9, the same code as the 7.9 to 8.36 band.
		return (PaperSize)9;
	}

	/// <summary>
	/// Gets width and height in inches of the paper used by the format.
	/// </summary>
	/// <param name="format">Page format.</param>
	/// <param name="width">Paper width.</param>
	/// <param name="height">Paper height.</param>
	internal static void GetPaperDimensions(CellFormat format, out double width, out double height)
	{
		// Codes 24 to 26 leave both values at zero, so callers get 0 x 0 for them.
		width = 0d;
		height = 0d;
		// Sizes are in inches; the metric ones are rounded to two decimals, e.g. code 9 gives
		// Math.Round(8.2677..., 2) = 8.27 by 11.69.
		switch (format.tzl())
		{
			case (PaperSize)1:
				width = 8.5;
				height = 11d;
				break;
			case (PaperSize)2:
				width = 8.5;
				height = 11d;
				break;
			case (PaperSize)3:
				width = 11d;
				height = 17d;
				break;
			case (PaperSize)4:
				width = 17d;
				height = 11d;
				break;
			case (PaperSize)5:
				width = 8.5;
				height = 14d;
				break;
			case (PaperSize)6:
				width = 5.5;
				height = 8.5;
				break;
			case (PaperSize)7:
				width = 7.5;
				height = 10.5;
				break;
			case (PaperSize)8:
				width = Math.Round(11.692913385826772, 2);
				height = Math.Round(16.535433070866144, 2);
				break;
			case (PaperSize)9:
				width = Math.Round(8.267716535433072, 2);
				height = Math.Round(11.692913385826772, 2);
				break;
			case (PaperSize)10:
				width = Math.Round(8.267716535433072, 2);
				height = Math.Round(11.692913385826772, 2);
				break;
			case (PaperSize)11:
				width = Math.Round(5.826771653543307, 2);
				height = Math.Round(8.267716535433072, 2);
				break;
			case (PaperSize)12:
				width = Math.Round(9.84251968503937, 2);
				height = Math.Round(13.937007874015748, 2);
				break;
			case (PaperSize)13:
				width = Math.Round(7.165354330708662, 2);
				height = Math.Round(10.118110236220472, 2);
				break;
			case (PaperSize)14:
				width = 8.5;
				height = 13d;
				break;
			case (PaperSize)15:
				width = Math.Round(8.46456692913386, 2);
				height = Math.Round(10.826771653543307, 2);
				break;
			case (PaperSize)16:
				width = 10d;
				height = 14d;
				break;
			case (PaperSize)17:
				width = 11d;
				height = 17d;
				break;
			case (PaperSize)18:
				width = 8.5;
				height = 11d;
				break;
			case (PaperSize)19:
				width = 3.875;
				height = 8.875;
				break;
			case (PaperSize)20:
				width = 4.125;
				height = 9.5;
				break;
			case (PaperSize)21:
				width = 4.5;
				height = 10.375;
				break;
			case (PaperSize)22:
				width = 4.75;
				height = 11d;
				break;
			case (PaperSize)23:
				width = 5d;
				height = 11.5;
				break;
			case (PaperSize)24:
			case (PaperSize)25:
			case (PaperSize)26:
				break;
			case (PaperSize)27:
				width = Math.Round(4.330708661417323, 2);
				height = Math.Round(8.661417322834646, 2);
				break;
			case (PaperSize)28:
				width = Math.Round(6.377952755905512, 2);
				height = Math.Round(9.015748031496063, 2);
				break;
			case (PaperSize)29:
				width = Math.Round(12.755905511811024, 2);
				height = Math.Round(18.031496062992126, 2);
				break;
			case (PaperSize)30:
				width = Math.Round(9.015748031496063, 2);
				height = Math.Round(12.755905511811024, 2);
				break;
			case (PaperSize)31:
				width = Math.Round(4.488188976377953, 2);
				height = Math.Round(6.377952755905512, 2);
				break;
			case (PaperSize)32:
				width = Math.Round(4.488188976377953, 2);
				height = Math.Round(9.015748031496063, 2);
				break;
			case (PaperSize)33:
				width = Math.Round(9.84251968503937, 2);
				height = Math.Round(13.89763779527559, 2);
				break;
			case (PaperSize)34:
				width = Math.Round(6.929133858267717, 2);
				height = Math.Round(9.84251968503937, 2);
				break;
			case (PaperSize)35:
				width = Math.Round(6.929133858267717, 2);
				height = Math.Round(4.921259842519685, 2);
				break;
			case (PaperSize)36:
				width = Math.Round(4.330708661417323, 2);
				height = Math.Round(9.05511811023622, 2);
				break;
			case (PaperSize)37:
				width = 3.875;
				height = 7.5;
				break;
			case (PaperSize)38:
				width = 3.625;
				height = 6.5;
				break;
			case (PaperSize)39:
				width = 14.875;
				height = 11d;
				break;
			case (PaperSize)40:
				width = 8.5;
				height = 12d;
				break;
			case (PaperSize)41:
				width = 8.5;
				height = 13d;
				break;
			// Any code not listed, including 0 and values above 41, gets the same 8.27 x 11.69 as
			// code 9.
			default:
				width = Math.Round(8.267716535433072, 2);
				height = Math.Round(11.692913385826772, 2);
				break;
		}
		// When format.uau() is 0 the pair is swapped, so code 1 then yields 11 x 8.5; any other
		// value keeps the table's order.
		if ((int)format.uau() == 0)
		{
			double temp = width;
			width = height;
			height = temp;
		}
	}

	/// <summary>
	/// Sets properties of range.
	/// </summary>
	/// <param name="range"></param>
	/// <param name="value"></param>
	/// <param name="isNumberOrDateTime"></param>
	/// <param name="formula"></param>
	/// <param name="isFormulaText"></param>
	internal static void SetCellValue(CellRecord2 range, object value, bool isNumberOrDateTime, string formula, bool isFormulaText)
	{
		// A null value leaves the cell untouched, including its number format.
		if (value == null)
		{
			return;
		}
		// Only string values flagged as formula text go through the two-argument sdt overload with
		// true; every other value is stored with seb.
		if (isFormulaText && value is string)
		{
			range.sdt((string)value, true);
		}
		else
		{
			range.seb(value);
		}
		// The format is applied after the value is set, and only for numbers or dates with a
		// non-empty format string; the style is read with sez, changed with amit and written back
		// with sdt.
		if (isNumberOrDateTime && formula != null && formula != "")
		{
			PropertyBag2 style = range.sez();
			style.amit(formula);
			range.sdt(style);
		}
	}

	/// <summary>
	/// Copies stream data including headers to another one.
	/// </summary>
	/// <param name="source">Source stream.</param>
	/// <param name="dest">Destinating stream.</param>
	internal static void CopyStream(Stream source, Stream dest)
	{
		// Copying starts at the source's current position, not its beginning, and dest receives
		// the bytes at its own current position.
		long position = source.Position;
		byte[] buffer = new byte[4096];
		int count;
		// Reads 4096-byte chunks until Read returns 0, so short reads are handled.
		while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			dest.Write(buffer, 0, count);
		}
		// Both streams must be seekable: dest is rewound so the caller can read it from the start,
		// and source is put back where it was.
		dest.Seek(0L, SeekOrigin.Begin);
		source.Seek(position, SeekOrigin.Begin);
	}

	/// <summary>
	/// Gets the file format that corresponds to the data kind.
	/// </summary>
	/// <param name="kind">Data kind.</param>
	/// <returns>File format.</returns>
	internal static WorkbookFileFormat ToFileFormat(DataKind kind)
	{
		// Kinds 1, 5, 11, 14, 15 and 16 map to the format with the same number; every other kind,
		// including unknown values, becomes format 6.
		switch (kind)
		{
			case (DataKind)1:
				return (WorkbookFileFormat)1;
			case (DataKind)5:
				return (WorkbookFileFormat)5;
			case (DataKind)11:
				return (WorkbookFileFormat)11;
			case (DataKind)14:
				return (WorkbookFileFormat)14;
			case (DataKind)15:
				return (WorkbookFileFormat)15;
			case (DataKind)16:
				return (WorkbookFileFormat)16;
			default:
				return (WorkbookFileFormat)6;
		}
	}

	/// <summary>
	/// Checks whether input stream has xlsx pack format.
	/// </summary>
	/// <param name="stream">Input stream to check.</param>
	/// <returns>True if stream has xlsx format.</returns>
	internal static bool IsZipStream(Stream stream)
	{
		// The reader is not disposed, because disposing a BinaryReader closes the stream it wraps.
		BinaryReader val = new BinaryReader(stream);
		// ReadInt32 reads four bytes little-endian and throws EndOfStreamException on a shorter
		// stream.
		int num = val.ReadInt32();
		// Seeking back restores the caller's position, so the stream must be seekable.
		stream.Seek(-4L, SeekOrigin.Current);
		// This is the same four-byte value that DetectFileFormat and DetectFormatKind compare with
		// the low 32 bits of their header.
		return num == 67324752;
	}

	/// <summary>
	/// Gets workbook file format.
	/// </summary>
	/// <param name="fileName">Source file name.</param>
	/// <param name="stream">Source stream.</param>
	/// <param name="hasXlsxFormat"></param>
	/// <param name="parseMethod"></param>
	/// <returns></returns>
	internal static WorkbookFileFormat DetectFileFormat(string fileName, Stream stream, out bool hasXlsxFormat, out int parseMethod)
	{
		// hasXlsxFormat ends up true whenever content or extension gave a match; it stays false
		// only when the fallback 6 is returned without any match.
		hasXlsxFormat = false;
		WorkbookFileFormat result = (WorkbookFileFormat)6;
		BinaryReader val = new BinaryReader(stream);
		// The first eight bytes are read as one little-endian long; a stream shorter than eight
		// bytes throws here, while DetectFormatKind handles it by extension.
		long num = val.ReadInt64();
		// parseMethod is the low 16 bits, i.e. the first two bytes of the stream read as a
		// little-endian value.
		parseMethod = (int)(num & 65535L);
		stream.Seek(-8L, SeekOrigin.Current);
		// A full eight-byte match with the value IsOleCompoundFile checks gives format 5 without
		// looking at the extension.
		if (num == -2226271756974174256L)
		{
			hasXlsxFormat = true;
			result = (WorkbookFileFormat)5;
		}
		else if ((num & 4294967295L) == 67324752L)
		{
			// Only the low four bytes are compared; the extension then picks a finer format, and
			// an unknown or missing extension keeps 6.
			hasXlsxFormat = true;
			result = (WorkbookFileFormat)6;
			if (fileName != null)
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					string key = extension.ToLower();
					// The seven-entry table is built on the first call and cached in
					// LookupTables.badr; lookups use the lower-cased extension.
					if (LookupTables.badr == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
						dictionary.Add(RecordTableEnumerator.b("", 1), 0);
						dictionary.Add(RecordTableEnumerator.b("", 1), 1);
						dictionary.Add(RecordTableEnumerator.b("", 1), 2);
						dictionary.Add(RecordTableEnumerator.b("", 1), 3);
						dictionary.Add(RecordTableEnumerator.b("", 1), 4);
						dictionary.Add(RecordTableEnumerator.b("", 1), 5);
						dictionary.Add(RecordTableEnumerator.b("", 1), 6);
						LookupTables.badr = dictionary;
					}
					int value;
					if (LookupTables.badr.TryGetValue(key, out value))
					{
						// Table values 5 and 6 share format 14, and value 0 gives 6, the same as
						// no match.
						switch (value)
						{
							case 0:
								result = (WorkbookFileFormat)6;
								break;
							case 1:
								result = (WorkbookFileFormat)7;
								break;
							case 2:
								result = (WorkbookFileFormat)8;
								break;
							case 3:
								result = (WorkbookFileFormat)9;
								break;
							case 4:
								result = (WorkbookFileFormat)16;
								break;
							case 5:
							case 6:
								result = (WorkbookFileFormat)14;
								break;
						}
					}
				}
			}
		}
		else if (DetectTextEncoding(stream, val, num) == 1)
		{
			// Only text kind 1 counts here; kinds 2 and 3 leave the result at 6. Either way
			// DetectTextEncoding has already rewound the stream to offset 0.
			hasXlsxFormat = true;
			result = (WorkbookFileFormat)15;
		}
		// The extension fallback runs only when the content gave no match; two extensions return
		// formats 1 and 11 at once, both setting hasXlsxFormat.
		if (!hasXlsxFormat && fileName != null)
		{
			string extension = Path.GetExtension(fileName);
			if (extension != null)
			{
				string text = extension.ToLower();
				if (text == RecordTableEnumerator.b("", 1))
				{
					hasXlsxFormat = true;
					return (WorkbookFileFormat)1;
				}
				if (text == RecordTableEnumerator.b("", 1))
				{
					hasXlsxFormat = true;
					return (WorkbookFileFormat)11;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Gets workbook file format.
	/// </summary>
	/// <param name="fileName">Source file name.</param>
	/// <param name="stream">Source stream.</param>
	/// <param name="hasXlsxFormat"></param>
	/// <param name="parseMethod"></param>
	/// <returns></returns>
	internal static DataKind DetectFormatKind(string fileName, Stream stream, out bool hasXlsxFormat, out int parseMethod)
	{
		// Same detection as DetectFileFormat but returning a DataKind; it also handles streams
		// under eight bytes and maps all three text kinds.
		hasXlsxFormat = false;
		DataKind result = (DataKind)6;
		// A stream under eight bytes is not read at all: the kind comes only from the extension
		// and parseMethod is 0.
		if (stream.Length < 8L)
		{
			parseMethod = 0;
			// Path.GetExtension returns null for a null path, so a null fileName ends here with
			// kind 6 and hasXlsxFormat false.
			string shortExtension = Path.GetExtension(fileName);
			if (shortExtension == null)
			{
				return result;
			}
			string shortKey = shortExtension.ToLower();
			// Fourteen extensions, built once and cached in LookupTables.bads; several share a
			// kind, e.g. table values 1 to 4 all give 6, and 10 and 11 both give 12.
			if (LookupTables.bads == null)
			{
				Dictionary<string, int> dictionary2 = new Dictionary<string, int>(14);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 0);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 1);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 2);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 3);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 4);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 5);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 6);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 7);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 8);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 9);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 10);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 11);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 12);
				dictionary2.Add(RecordTableEnumerator.b("", 14), 13);
				LookupTables.bads = dictionary2;
			}
			int shortIndex;
			// An extension missing from the table returns kind 6 with hasXlsxFormat still false.
			if (!LookupTables.bads.TryGetValue(shortKey, out shortIndex))
			{
				return result;
			}
			switch (shortIndex)
			{
				case 0:
					hasXlsxFormat = true;
					result = (DataKind)5;
					break;
				case 1:
				case 2:
				case 3:
				case 4:
					hasXlsxFormat = true;
					result = (DataKind)6;
					break;
				case 5:
					hasXlsxFormat = true;
					result = (DataKind)15;
					break;
				case 6:
					hasXlsxFormat = true;
					result = (DataKind)16;
					break;
				case 7:
					hasXlsxFormat = true;
					result = (DataKind)11;
					break;
				case 8:
					hasXlsxFormat = true;
					result = (DataKind)1;
					break;
				case 9:
					hasXlsxFormat = true;
					result = (DataKind)14;
					break;
				case 10:
				case 11:
					hasXlsxFormat = true;
					result = (DataKind)12;
					break;
				case 12:
				case 13:
					hasXlsxFormat = true;
					result = (DataKind)13;
					break;
			}
			return result;
		}
		BinaryReader val = new BinaryReader(stream);
		// From here on the steps mirror DetectFileFormat: read eight bytes, keep the low 16 bits
		// as parseMethod, then seek back.
		long num2 = val.ReadInt64();
		parseMethod = (int)(num2 & 65535L);
		stream.Seek(-8L, SeekOrigin.Current);
		if (num2 == -2226271756974174256L)
		{
			hasXlsxFormat = true;
			result = (DataKind)5;
		}
		else if ((num2 & 4294967295L) == 67324752L)
		{
			hasXlsxFormat = true;
			result = (DataKind)6;
			if (fileName != null)
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					string key = extension.ToLower();
					// A separate seven-entry table cached in LookupTables.badt; values 0 to 3 all
					// give 6, and 5 and 6 give 14.
					if (LookupTables.badt == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
						dictionary.Add(RecordTableEnumerator.b("", 14), 0);
						dictionary.Add(RecordTableEnumerator.b("", 14), 1);
						dictionary.Add(RecordTableEnumerator.b("", 14), 2);
						dictionary.Add(RecordTableEnumerator.b("", 14), 3);
						dictionary.Add(RecordTableEnumerator.b("", 14), 4);
						dictionary.Add(RecordTableEnumerator.b("", 14), 5);
						dictionary.Add(RecordTableEnumerator.b("", 14), 6);
						LookupTables.badt = dictionary;
					}
					int index;
					if (LookupTables.badt.TryGetValue(key, out index))
					{
						switch (index)
						{
							case 0:
							case 1:
							case 2:
							case 3:
								result = (DataKind)6;
								break;
							case 4:
								result = (DataKind)16;
								break;
							case 5:
							case 6:
								result = (DataKind)14;
								break;
						}
					}
				}
			}
		}
		else
		{
			// All three text kinds are used here: 1 gives 15, 2 gives 12 and 3 gives 13, while -1
			// leaves kind 6.
			switch (DetectTextEncoding(stream, val, num2))
			{
				case 1:
					hasXlsxFormat = true;
					result = (DataKind)15;
					break;
				case 2:
					hasXlsxFormat = true;
					result = (DataKind)12;
					break;
				case 3:
					hasXlsxFormat = true;
					result = (DataKind)13;
					break;
			}
		}
		// Six extension checks run in order and the first match returns; two pairs of them share
		// kinds 13 and 12.
		if (!hasXlsxFormat && fileName != null)
		{
			string extension = Path.GetExtension(fileName);
			if (extension != null)
			{
				string text2 = extension.ToLower();
				if (text2 == RecordTableEnumerator.b("", 14))
				{
					hasXlsxFormat = true;
					return (DataKind)1;
				}
				if (text2 == RecordTableEnumerator.b("", 14))
				{
					hasXlsxFormat = true;
					return (DataKind)11;
				}
				if (text2 == RecordTableEnumerator.b("", 14))
				{
					hasXlsxFormat = true;
					return (DataKind)13;
				}
				if (text2 == RecordTableEnumerator.b("", 14))
				{
					hasXlsxFormat = true;
					return (DataKind)13;
				}
				if (text2 == RecordTableEnumerator.b("", 14))
				{
					hasXlsxFormat = true;
					return (DataKind)12;
				}
				if (text2 == RecordTableEnumerator.b("", 14))
				{
					hasXlsxFormat = true;
					return (DataKind)12;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Gets the cell address in A1 notation.
	/// </summary>
	/// <param name="row">Zero-based row index.</param>
	/// <param name="column">Column index.</param>
	/// <param name="isRowAbsolute">Whether the row part is absolute.</param>
	/// <param name="isColumnAbsolute">Whether the column part is absolute.</param>
	/// <returns>The cell address.</returns>
	internal static string FormatCellAddress(int row, int column, bool isRowAbsolute, bool isColumnAbsolute)
	{
		// row comes in zero-based and is printed one-based, so row 4 prints as 5.
		row++;
		StringBuilder stringBuilder = new StringBuilder();
		// The column's '$' goes before the letters and the row's before the digits, e.g. both
		// absolute with row 4 gives "$" + letters + "$5".
		if (isColumnAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(DateConverter2.ToColumnLetters(column));
		if (isRowAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(row.ToString());
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Detects the markup text format of the stream.
	/// </summary>
	/// <param name="stream">Input stream.</param>
	/// <param name="br">BinaryReader to parse.</param>
	/// <param name="headerFormat">First bytes of the stream.</param>
	/// <returns>Detected text kind, or -1.</returns>
	internal static int DetectTextEncoding(Stream stream, BinaryReader br, long headerFormat)
	{
		// headerFormat holds the first eight bytes little-endian, so its lowest byte is the
		// stream's first byte. Each skip below shifts it right and moves the stream forward by the
		// same count, keeping the two in step, so the caller must leave the stream at the start of
		// those bytes.
		int unicode = 0;
		// A three-byte prefix is stepped over without changing the reader's encoding.
		if ((headerFormat & 16777215L) == 12565487L)
		{
			stream.Seek(3L, SeekOrigin.Current);
			headerFormat >>= 24;
		}
		else if ((headerFormat & 65535L) == 65279L || (headerFormat & 65535L) == 65534L)
		{
			// For either two-byte marker, br is replaced by a reader using Encoding.Unicode, and
			// unicode=1 tells StreamText.akkf to read two-byte characters.
			br = new BinaryReader(stream, Encoding.Unicode);
			stream.Seek(2L, SeekOrigin.Current);
			unicode = 1;
			headerFormat >>= 16;
		}
		// Bytes 10 and 13 at the front are skipped one at a time; only bytes still within the
		// eight already read can be examined this way.
		while ((headerFormat & 255L) == 10L || (headerFormat & 255L) == 13L)
		{
			headerFormat >>= 8;
			stream.Seek(1L, SeekOrigin.Current);
		}
		// Byte 60 starts a five-character read; the lower-cased text is compared with three
		// strings in order, and the third needs nine more characters before the final comparison.
		if ((headerFormat & 255L) == 60L)
		{
			string b = StreamText.akkf(br, 5, unicode > 0).ToLower();
			if (b.Equals(RecordTableEnumerator.b("", 2)))
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return 1;
			}
			if (b.Equals(RecordTableEnumerator.b("", 2)))
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return 2;
			}
			if (b.Equals(RecordTableEnumerator.b("", 2)))
			{
				b += StreamText.akkf(br, 9, unicode > 0).ToLower();
				if (b == RecordTableEnumerator.b("", 2))
				{
					stream.Seek(0L, SeekOrigin.Begin);
					return 2;
				}
			}
		}
		// The two byte tests exclude each other, so this four-character read happens only when the
		// first remaining byte is 77.
		if ((headerFormat & 255L) == 77L)
		{
			string b2 = StreamText.akkf(br, 4, unicode > 0).ToLower();
			if (b2.Equals(RecordTableEnumerator.b("", 2)))
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return 3;
			}
		}
		// Every exit, match or not, seeks to offset 0 rather than to the caller's earlier
		// position.
		stream.Seek(0L, SeekOrigin.Begin);
		return -1;
	}

	/// <summary>
	/// Gets the identifier of the package kind.
	/// </summary>
	/// <param name="kind">Package kind.</param>
	/// <returns>Package identifier.</returns>
	internal static Guid GetPackageGuid(PackageKind kind)
	{
		// Kinds 1, 2, 3 and 5 each parse a GUID from a string, and new Guid throws FormatException
		// if the string is not in GUID form; every other kind returns SheetCollection2.rdq.
		switch (kind)
		{
			case (PackageKind)1:
				return new Guid(RecordTableEnumerator.b("", 16));
			case (PackageKind)2:
				return new Guid(RecordTableEnumerator.b("", 16));
			case (PackageKind)3:
				return new Guid(RecordTableEnumerator.b("", 16));
			case (PackageKind)5:
				return new Guid(RecordTableEnumerator.b("", 16));
			default:
				return SheetCollection2.rdq;
		}
	}

	/// <summary>
	/// Gets the package kind stored in the compound file.
	/// </summary>
	/// <param name="file">Compound file.</param>
	/// <returns>Package kind.</returns>
	internal static PackageKind ResolvePackageKind(CompoundFile2 file)
	{
		// Probes run in a fixed order and the first hit wins, so a file holding several of these
		// entries gets the kind of the earliest probe.
		if (file.kfk().ucp(RecordTableEnumerator.b("", 2)) != null)
		{
			return (PackageKind)0;
		}
		if (file.kfk().ucp(RecordTableEnumerator.b("", 2)) != null)
		{
			return (PackageKind)2;
		}
		if (file.kfk().ucp(RecordTableEnumerator.b("", 2)) != null)
		{
			return (PackageKind)1;
		}
		if (file.kfk().ucp(RecordTableEnumerator.b("", 2)) != null)
		{
			return (PackageKind)4;
		}
		// Three different tests lead to kind 5: an entry found through uco, a class id equal to a
		// parsed GUID, or a key starting with a given prefix.
		if (file.kfk().uco(RecordTableEnumerator.b("", 2)) != null)
		{
			return (PackageKind)5;
		}
		Guid classId = file.kfk().uco();
		if (classId.CompareTo(new Guid(RecordTableEnumerator.b("", 2))) == 0)
		{
			return (PackageKind)5;
		}
		// The manual loop disposes the enumerator in finally when it is IDisposable, as foreach
		// would, including on the early return.
		IEnumerator enumerator = file.kfk().Keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				string name = (string)enumerator.Current;
				if (name.StartsWith(RecordTableEnumerator.b("", 2)))
				{
					return (PackageKind)5;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Kind 10 is the result when no probe matches.
		return (PackageKind)10;
	}

	/// <summary>
	/// Checks whether the data starts with the compound file signature.
	/// </summary>
	/// <param name="data">Data to check.</param>
	/// <returns>True if data is a compound file.</returns>
	internal static bool IsOleCompoundFile(byte[] data)
	{
		// Null or fewer than eight bytes gives false rather than an exception.
		if (data == null || data.Length < 8)
		{
			return false;
		}
		// The first eight bytes are compared with the same value DetectFileFormat uses to choose
		// format 5.
		long signature = BitConverter.ToInt64(data, 0);
		return signature == -2226271756974174256L;
	}

	/// <summary>
	/// Checks whether the property is absent.
	/// </summary>
	internal static bool IsPropertyMissing(PropertyLookup lookup)
	{
		// A single ucp lookup, where null means absent.
		return lookup.ucp(RecordTableEnumerator.b("", 0)) == null;
	}

	/// <summary>
	/// Checks whether the property is present.
	/// </summary>
	internal static bool HasProperty(PropertyLookup lookup)
	{
		// A single ucp lookup with a different name than IsPropertyMissing, where non-null means
		// present.
		return lookup.ucp(RecordTableEnumerator.b("", 8)) != null;
	}

	/// <summary>
	/// Gets the bytes of the text, one byte per character when all characters fit in one byte.
	/// </summary>
	/// <param name="text">Text to convert.</param>
	/// <returns>Text bytes, or null for empty text.</returns>
	internal static byte[] ExtractLowBytes(string text)
	{
		// Both null and empty text give null, not an empty array.
		if (text == null || text == "")
		{
			return null;
		}
		bool isSingleByte = true;
		// Encoding.Unicode yields little-endian UTF-16, so each character's high byte sits at an
		// odd index.
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		for (int i = 0; i < bytes.Length / 2; i++)
		{
			if (bytes[2 * i + 1] != 0)
			{
				isSingleByte = false;
				break;
			}
		}
		// If any character is above 255 the full two-byte form is returned, twice as many bytes as
		// characters.
		if (!isSingleByte)
		{
			return bytes;
		}
		// Otherwise only the low bytes are kept, e.g. "Ab" gives {65, 0, 98, 0} and then {65, 98}.
		byte[] result = new byte[bytes.Length / 2];
		for (int j = 0; j < bytes.Length / 2; j++)
		{
			result[j] = bytes[2 * j];
		}
		return result;
	}

	/// <summary>
	/// Tests the whole text, ignoring case, against the pattern from RecordTableEnumerator.b("",
	/// 12); Regex.IsMatch throws ArgumentNullException for null text.
	/// </summary>
	internal static bool MatchesPattern(string text)
	{
		string pattern = RecordTableEnumerator.b("", 12);
		return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// True when the pattern from RecordTableEnumerator.b("", 11) matches anywhere in the text,
	/// compared case-sensitively.
	/// </summary>
	internal static bool ContainsRegexMatch(string text)
	{
		Match match = Regex.Match(text, RecordTableEnumerator.b("", 11));
		if (match.Success)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks whether the text is a plain numeric literal.
	/// </summary>
	internal static bool IsNumericLiteral(string text)
	{
		// Unlike IsNumber this neither trims nor uses culture: only ASCII digits, one leading
		// sign, one '.' and one exponent pass, e.g. "-12.5E+3" is true while "1.2.3" and " 1" are
		// false.
		if (text == null || text == "")
		{
			return false;
		}
		int pointCount = 0;
		int exponentCount = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			switch (ch)
			{
				case '+':
				case '-':
					// A sign is allowed only first and not alone; a sign right after an exponent
					// never reaches here because the E case steps over it.
					if (i != 0 || text.Length == 1)
					{
						return false;
					}
					break;
				case '.':
					pointCount++;
					if (pointCount > 1 || text.Length == 1)
					{
						return false;
					}
					break;
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					break;
				case 'E':
				case 'e':
					if (exponentCount > 0)
					{
						return false;
					}
					exponentCount++;
					// The exponent may not start or end the text, so "e5" and "1e" are false; a
					// sign after it advances i so it is not treated as misplaced.
					if (i == 0 || i + 1 == text.Length)
					{
						return false;
					}
					char next = text[i + 1];
					if (next == '+' || next == '-')
					{
						i++;
					}
					break;
				default:
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Checks whether the text is a number in the current culture.
	/// </summary>
	public static bool IsNumber(string text)
	{
		// Leading and trailing white space is trimmed; white space inside the text still fails.
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int separatorCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		// The decimal separator comes from CultureProvider.aogc() and the group separator below
		// from CultureInfo.CurrentCulture; only the first character of each is used, and '.' is
		// also accepted as a decimal point.
		char decimalSeparator = CultureProvider.aogc().NumberFormat.NumberDecimalSeparator[0];
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch >= '0' && ch <= '9')
			{
				hasDigit = true;
				continue;
			}
			if (ch == decimalSeparator || ch == '.')
			{
				separatorCount++;
				if (separatorCount > 1 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (ch == '+' || ch == '-')
			{
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			// An exponent must follow some character and be followed by a digit, or by a sign and
			// then a digit; i skips that next character, so "2e5" and "2E-5" pass while "2e" and
			// "2e+" fail.
			if (ch == 'E' || ch == 'e')
			{
				if (text.Length == 1 || i == 0 || i + 1 >= text.Length)
				{
					return false;
				}
				char next = text[i + 1];
				if (next == '+' || next == '-')
				{
					if (i + 2 >= text.Length || !char.IsDigit(text[i + 2]))
					{
						return false;
					}
				}
				else if (next < '0' || next > '9')
				{
					return false;
				}
				exponentCount++;
				if (exponentCount > 1)
				{
					return false;
				}
				i++;
				continue;
			}
			// Any other character must be the group separator, placed before any decimal separator
			// and followed by three digits; with ',' grouping and '.' decimal, "1,234.5" passes
			// while "1,23" and "1.234,5" fail.
			if (separatorCount != 0 || ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
			{
				return false;
			}
			if (i + 3 >= text.Length)
			{
				return false;
			}
			for (int j = 0; j < 3; j++)
			{
				if (!char.IsDigit(text[i + 1 + j]))
				{
					return false;
				}
			}
			// Skips the three digits; the loop's own increment then moves past the last of them.
			i += 3;
		}
		// Returns hasDigit, so text made only of signs and separators, such as "+.", fails.
		return hasDigit;
	}

	/// <summary>
	/// Checks whether the text is a number that may contain group separators.
	/// </summary>
	internal static bool IsNumberWithSeparators(string text)
	{
		// A looser form of IsNumber: group separators may appear anywhere and any number of times,
		// '.' counts only when it is the culture's decimal or group separator, and the exponent
		// must be an upper-case E followed by a sign.
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int separatorCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		char decimalSeparator = CultureProvider.aogc().NumberFormat.NumberDecimalSeparator[0];
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch >= '0' && ch <= '9')
			{
				hasDigit = true;
				continue;
			}
			if (ch == decimalSeparator)
			{
				separatorCount++;
				if (separatorCount > 1 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (ch == '+' || ch == '-')
			{
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			// E needs at least two characters after it, the next one being a sign, so "1E+5"
			// passes while "1E5" and "1e+5" fail.
			if (ch == 'E')
			{
				if (text.Length == 1 || i == 0 || i > text.Length - 3)
				{
					return false;
				}
				if (text[i + 1] != '+' && text[i + 1] != '-')
				{
					return false;
				}
				exponentCount++;
				if (exponentCount > 1)
				{
					return false;
				}
				i++;
				continue;
			}
			// There is no three-digit rule, so with ',' as group separator "1,2,3" is accepted.
			if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
			{
				return false;
			}
		}
		return hasDigit;
	}

	/// <summary>
	/// Checks whether the text contains a character that needs quoting.
	/// </summary>
	public static bool ContainsSpecialCharacter(string text)
	{
		// Any listed character returns true at once; text without one is then judged by
		// IsValidA1Reference, so text that looks like a cell reference also counts. Null text
		// throws NullReferenceException here.
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
				case ' ':
				case '!':
				case '#':
				case '$':
				case '%':
				case '&':
				case '\'':
				case '(':
				case ')':
				case '+':
				case ',':
				case '-':
				case '.':
				case '<':
				case '=':
				case '>':
				case '@':
				case '\\':
				case '{':
				case '|':
				case '}':
				case '~':
					return true;
			}
		}
		return IsValidA1Reference(text);
	}

	/// <summary>
	/// Checks whether the text contains a sheet separator character.
	/// </summary>
	public static bool ContainsSheetSeparator(string text)
	{
		// A smaller set that includes brackets; as above, text without any of them still returns
		// true if it looks like a cell reference.
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
				case '!':
				case '+':
				case '-':
				case '[':
				case ']':
					return true;
			}
		}
		return IsValidA1Reference(text);
	}

	/// <summary>
	/// Checks whether the text looks like a cell reference.
	/// </summary>
	public static bool IsValidA1Reference(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		// Every occurrence of the string from RecordTableEnumerator.b("", 6) is removed and the
		// text upper-cased before the checks.
		text = text.Replace(RecordTableEnumerator.b("", 6), "");
		text = text.ToUpper();
		if (text.Length == 1)
		{
			// A single character counts when it is a letter from A to Z or a digit.
			return (text[0] >= 'A' && text[0] <= 'Z') || (text[0] >= '0' && text[0] <= '9');
		}
		if (char.IsLetter(text, 1))
		{
			// Two leading letters form a column number that must not exceed 255, e.g. "IV" gives
			// (73-64)*26+86-65 = 255 and passes, while "IW" gives 256 and fails; a third
			// character, if any, must be a digit.
			uint columnIndex = (text[0] - 64u) * 26u + text[1] - 65u;
			if (columnIndex > 255u)
			{
				return false;
			}
			return text.Length == 2 || char.IsDigit(text, 2);
		}
		// A digit in second place is enough, e.g. "A1x" passes; the first character is not
		// checked.
		if (char.IsDigit(text, 1))
		{
			return true;
		}
		// Otherwise only a '=' in second place counts.
		return text[1] == '=';
	}

	/// <summary>
	/// Copies the selected style properties.
	/// </summary>
	/// <param name="source">Source properties.</param>
	/// <param name="destination">Destination properties.</param>
	/// <param name="flags">Properties to copy.</param>
	internal static void CopyProperties(PropertyBag2 source, PropertyBag2 destination, PropertyFlags flags)
	{
		// When adpu() is set, flags is replaced by a new PropertyFlags with a fixed set of
		// thirteen setters on, and the caller's object is left unchanged; adqi is among them, so
		// the whole font is copied below.
		if (flags.adpu())
		{
			flags = new PropertyFlags();
			flags.adpx(true);
			flags.adpu(true);
			flags.adqg(true);
			flags.adpy(true);
			flags.adqs(true);
			flags.adqt(true);
			flags.adqj(true);
			flags.adql(true);
			flags.adqu(true);
			flags.adqn(true);
			flags.adqi(true);
			flags.adqa(true);
			flags.adqv(true);
		}
		// adpw copies every border at once; otherwise each of six flags copies one edge (1, 2, 4,
		// 8, 16 or 32), setting the destination's ayea from the source's aydz and its aydz from
		// the source's ayeb.
		if (flags.adpw())
		{
			destination.amip().yrw(source.amip());
		}
		else
		{
			if (flags.adpy())
			{
				destination.amip().yrw((BorderEdge)1).ayea(source.amip().yrw((BorderEdge)1).aydz());
				destination.amip().yrw((BorderEdge)1).aydz(source.amip().yrw((BorderEdge)1).ayeb());
			}
			if (flags.adpx())
			{
				destination.amip().yrw((BorderEdge)2).ayea(source.amip().yrw((BorderEdge)2).aydz());
				destination.amip().yrw((BorderEdge)2).aydz(source.amip().yrw((BorderEdge)2).ayeb());
			}
			if (flags.adqa())
			{
				destination.amip().yrw((BorderEdge)4).ayea(source.amip().yrw((BorderEdge)4).aydz());
				destination.amip().yrw((BorderEdge)4).aydz(source.amip().yrw((BorderEdge)4).ayeb());
			}
			if (flags.adqc())
			{
				destination.amip().yrw((BorderEdge)8).ayea(source.amip().yrw((BorderEdge)8).aydz());
				destination.amip().yrw((BorderEdge)8).aydz(source.amip().yrw((BorderEdge)8).ayeb());
			}
			if (flags.adqe())
			{
				destination.amip().yrw((BorderEdge)16).ayea(source.amip().yrw((BorderEdge)16).aydz());
				destination.amip().yrw((BorderEdge)16).aydz(source.amip().yrw((BorderEdge)16).ayeb());
			}
			if (flags.adqg())
			{
				destination.amip().yrw((BorderEdge)32).ayea(source.amip().yrw((BorderEdge)32).aydz());
				destination.amip().yrw((BorderEdge)32).aydz(source.amip().yrw((BorderEdge)32).ayeb());
			}
		}
		// adqi copies the font object as a whole; otherwise each flag copies one font value.
		if (flags.adqi())
		{
			destination.amjk().vit(source.amjk());
		}
		else
		{
			if (flags.adqn())
			{
				destination.amjk().vja(source.amjk().viz());
			}
			if (flags.adql())
			{
				destination.amjk().vit(source.amjk().vjq());
			}
			if (flags.adqk())
			{
				destination.amjk().viy(source.amjk().vix());
			}
			if (flags.adqj())
			{
				destination.amjk().vit(source.amjk().viy(), source.amjk().vju());
			}
			if (flags.adpz())
			{
				destination.amjk().vir(source.amjk().vjf());
			}
			if (flags.adpv())
			{
				destination.amjk().vja(source.amjk().vjn());
			}
			if (flags.adqo())
			{
				destination.amjk().viz(source.amjk().vjd());
			}
			if (flags.adqb())
			{
				destination.amjk().vit(source.amjk().vjj());
			}
		}
		// The number format is copied as a string when the source's amjs() is non-empty, and
		// otherwise through amig with amjq().
		if (flags.adqm())
		{
			if (source.amjs() == null || source.amjs() == "")
			{
				destination.amig(source.amjq());
			}
			else
			{
				destination.amit(source.amjs());
			}
		}
		// Some flags call the same destination setter (amik for adqf, adqt and adqp; amit for adqm
		// and adqh; amih for adqq and adqp), so when several are set the one applied last wins.
		if (flags.adqq())
		{
			destination.amih(source.amjo());
		}
		if (flags.adqf())
		{
			destination.amik(source.amjn());
		}
		if (flags.adqd())
		{
			destination.amin(source.amji());
		}
		if (flags.adqh())
		{
			destination.amit(source.amjl());
		}
		if (flags.adqu())
		{
			destination.amjb(source.amjp());
		}
		if (flags.adqv())
		{
			destination.amiw(source.amjv());
		}
		if (flags.adqt())
		{
			destination.amik(source.amjw());
		}
		if (flags.adqp())
		{
			destination.amik(source.amis());
			destination.amih(source.amir());
			destination.amik(source.amio());
		}
		if (flags.adqs())
		{
			destination.amjm(source.amjr());
		}
		if (flags.adqr())
		{
			destination.amjc(source.amik());
		}
	}

	/// <summary>
	/// Copies the selected font properties to the annotation.
	/// </summary>
	/// <param name="source">Source properties.</param>
	/// <param name="target">Target annotation.</param>
	/// <param name="flags">Properties to copy.</param>
	internal static void CopyFlaggedProperties(PropertyBag2 source, Annotation target, PropertyFlags flags)
	{
		// With adqi or adpu the whole font goes to the annotation and nothing else is copied;
		// otherwise each flag copies one font value, much as in the font part of CopyProperties.
		if (flags.adqi() || flags.adpu())
		{
			target.vit(source.amjk());
			return;
		}
		if (flags.adqn())
		{
			target.vja(source.amjk().viz());
		}
		if (flags.adql())
		{
			target.vit(source.amjk().vjq());
		}
		if (flags.adqk())
		{
			target.viy(source.amjk().vix());
		}
		if (flags.adqj())
		{
			target.vit(source.amjk().viy());
		}
		if (flags.adpz())
		{
			target.vir(source.amjk().vjf());
		}
		if (flags.adpv())
		{
			target.vja(source.amjk().vjn());
		}
		if (flags.adqo())
		{
			target.viz(source.amjk().vjd());
		}
		if (flags.adqb())
		{
			target.vit(source.amjk().vjj());
		}
	}

	/// <summary>
	/// Row indexes are zero-based and valid from 0 to 1048575, i.e. 1,048,576 rows; anything else
	/// throws ArgumentException.
	/// </summary>
	internal static void ValidateRowIndex(int row)
	{
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
	}

	/// <summary>
	/// Column indexes are zero-based and valid from 0 to 16383, i.e. 16,384 columns.
	/// </summary>
	internal static void ValidateColumnIndex(int column)
	{
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 2));
		}
	}

	/// <summary>
	/// Same limits as ValidateRowIndex and ValidateColumnIndex, with the row checked first; both
	/// failures throw with the same message.
	/// </summary>
	internal static void ValidateCellIndex(int row, int column)
	{
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 7));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 7));
		}
	}

	/// <summary>
	/// Each bound is checked against the limits, and the last row and column may not come before
	/// the first; equal values are allowed, so (0,0,0,0) passes and (5,0,4,0) throws.
	/// </summary>
	internal static void ValidateRectangle(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (firstRow < 0 || firstRow > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		if (firstColumn < 0 || firstColumn > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		if (lastRow < 0 || lastRow > 1048575 || lastRow < firstRow)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		if (lastColumn < 0 || lastColumn > 16383 || lastColumn < firstColumn)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
	}

	/// <summary>
	/// The row half of ValidateRectangle: first row checked before last, with last below first
	/// rejected.
	/// </summary>
	internal static void ValidateRowRange(int firstRow, int lastRow)
	{
		if (firstRow < 0 || firstRow > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 4));
		}
		if (lastRow < 0 || lastRow > 1048575 || lastRow < firstRow)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 4));
		}
	}

	/// <summary>
	/// The column half of ValidateRectangle, in the same order.
	/// </summary>
	internal static void ValidateColumnRange(int firstColumn, int lastColumn)
	{
		if (firstColumn < 0 || firstColumn > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 19));
		}
		if (lastColumn < 0 || lastColumn > 16383 || lastColumn < firstColumn)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 19));
		}
	}

	/// <summary>
	/// Gets the stored byte length of the text.
	/// </summary>
	internal static int GetStringByteLength(string text)
	{
		// Null counts as 0 bytes, while empty text gives 1.
		if (text == null)
		{
			return 0;
		}
		// IsUnicodeText is true when every character fits in one byte, so this branch counts one
		// byte per character; either way one byte is added, e.g. "abc" gives 4 and "€uro" gives 9.
		if (IsUnicodeText(text))
		{
			return text.Length + 1;
		}
		return text.Length * 2 + 1;
	}

	/// <summary>
	/// Checks whether every character of the text fits in one byte.
	/// </summary>
	internal static bool IsUnicodeText(string text)
	{
		// Null and empty text count as fitting in one byte.
		if (text == null || text == "")
		{
			return true;
		}
		// As in ExtractLowBytes, a non-zero byte at an odd index of the UTF-16 form means a
		// character above 255.
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		for (int i = 0; i < bytes.Length / 2; i++)
		{
			if (bytes[2 * i + 1] != 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Splits a reference into sheet name and address.
	/// </summary>
	/// <param name="reference">Reference text.</param>
	/// <returns>Sheet name and address.</returns>
	internal static string[] SplitSheetReference(string reference)
	{
		// result[0] stays null when no sheet part is found, and result[1] then holds the whole
		// reference without its leading '='; an empty reference throws at reference[0].
		string[] result = new string[2];
		if (reference[0] == '=')
		{
			reference = reference.Substring(1);
		}
		result[1] = reference;
		// The split point is the index of the first match of the pattern from
		// RecordTableEnumerator.b("", 16); the one character there is dropped and both sides are
		// trimmed.
		Regex regex = new Regex(RecordTableEnumerator.b("", 16));
		Match match = regex.Match(reference);
		if (match.Success)
		{
			string sheetName = reference.Substring(0, match.Index).Trim();
			// A sheet name wrapped in single quotes is unquoted, and quotes with nothing between
			// them throw SpreadsheetException with code 15.
			if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
				if (sheetName == "")
				{
					throw new SpreadsheetException((ErrorCode)15, RecordTableEnumerator.b("", 16));
				}
			}
			result[0] = sheetName;
			result[1] = reference.Substring(match.Index + 1).Trim();
		}
		return result;
	}

	/// <summary>
	/// Parses a cell reference or a defined name.
	/// </summary>
	internal static object ParseCellReference(SheetCollection2 workbook, int sheetIndex, char[] reference)
	{
		// Resolution order: a literal cell or range first, then a defined name through
		// workbook.rfn().oul for the given sheet, then each sheet in index order, where the first
		// whose roy finds the name supplies the bounds; null when all fail.
		object result = ParseRangeReference(reference);
		if (result == null)
		{
			result = workbook.rfn().oul(new string(reference), sheetIndex);
		}
		if (result != null)
		{
			return result;
		}
		string name = new string(reference);
		for (int i = 0; i < workbook.Count; i++)
		{
			// The bounds come from the found entry's owm, owp, own and owr.
			CellEntry2 entry = workbook.rgd(i).jwb().roy(name);
			if (entry != null)
			{
				return new CellRange2
				{
					FirstColumn = entry.owm(),
					LastColumn = entry.owp(),
					FirstRow = entry.own(),
					LastRow = entry.owr()
				};
			}
		}
		return null;
	}

	/// <summary>
	/// Parses a cell or range reference.
	/// </summary>
	internal static object ParseRangeReference(char[] chars)
	{
		// Scans the whole array; a second colon, or one at the very start or end, gives null.
		int last = chars.Length - 1;
		int start = 0;
		int colon = -1;
		for (int i = start; i <= last; i++)
		{
			if (chars[i] == ':')
			{
				if (colon != -1)
				{
					return null;
				}
				colon = i;
			}
		}
		if (colon == 0 || colon == last)
		{
			return null;
		}
		if (colon == -1)
		{
			// Without a colon the text must hold both a letter part and a digit part ('N' mode)
			// and yields a one-cell range.
			int[] cell = ParseCellPart(chars, start, last, 'N');
			if (cell == null)
			{
				return null;
			}
			return new CellRange2
			{
				FirstColumn = cell[0],
				FirstRow = cell[1],
				LastColumn = cell[0],
				LastRow = cell[1]
			};
		}
		// With a colon the left side is parsed in 'S' mode and the right in 'E' mode, so either
		// side may omit letters or digits and get default bounds.
		int[] first = ParseCellPart(chars, start, colon - 1, 'S');
		if (first == null)
		{
			return null;
		}
		int[] second = ParseCellPart(chars, colon + 1, last, 'E');
		if (second == null)
		{
			return null;
		}
		return new CellRange2
		{
			FirstColumn = first[0],
			FirstRow = (byte)first[1],
			LastColumn = second[0],
			LastRow = (byte)second[1]
		};
	}

	/// <summary>
	/// Returns two elements: element 1 from the letters and element 0 from the digits made
	/// zero-based, e.g. "B3" gives element 1 = 1 and element 0 = 2, and "AB" gives element 1 =
	/// (0+1)*26+1 = 27.
	/// </summary>
	private static int[] ParseCellPart(char[] chars, int start, int end, char mode)
	{
		int[] result = new int[2];
		result[0] = result[1] = -1;
		bool hasColumn = false;
		bool hasRow = false;
		int index = start;
		while (index <= end)
		{
			char ch = char.ToUpper(chars[index]);
			if (ch != '$' && !char.IsLetterOrDigit(ch))
			{
				return null;
			}
			// A '$' is skipped, but it may not end the part and must be followed by a letter or
			// digit.
			if (ch == '$')
			{
				if (index == end)
				{
					return null;
				}
				if (!char.IsLetter(chars[index + 1]) && !char.IsDigit(chars[index + 1]))
				{
					return null;
				}
			}
			else if (char.IsLetter(ch))
			{
				// At most two letters are read together; a third letter, or a second group of
				// letters, fails because hasColumn is already set.
				if (hasColumn)
				{
					return null;
				}
				hasColumn = true;
				result[1] = ch - 65;
				if (index != end && char.IsLetter(chars[index + 1]))
				{
					ch = char.ToUpper(chars[++index]);
					result[1] = (result[1] + 1) * 26 + ch - 65;
					if (result[1] > 16383)
					{
						return null;
					}
				}
			}
			else if (char.IsDigit(ch))
			{
				// Once digits start they must run to the end of the part, so any later character,
				// even '$', gives null; the check allows at most 1048576 as the one-based value.
				if (hasRow)
				{
					return null;
				}
				result[0] = ch - 48;
				hasRow = true;
				index++;
				while (index <= end)
				{
					ch = chars[index];
					if (!char.IsDigit(ch))
					{
						return null;
					}
					result[0] = result[0] * 10 + ch - 48;
					if (result[0] - 1 > 1048575)
					{
						return null;
					}
					index++;
				}
			}
			index++;
		}
		// The decrement makes the digits zero-based; with no digits the value becomes -2, which
		// 'S' and 'E' modes replace below.
		result[0]--;
		if (!hasRow && !hasColumn)
		{
			return null;
		}
		if (!(hasRow && hasColumn) && mode == 'N')
		{
			return null;
		}
		// 'S' fills a missing part with 0; 'E' fills missing digits with 65535 and missing letters
		// with 255.
		if (mode == 'S')
		{
			if (!hasRow)
			{
				result[0] = 0;
			}
			if (!hasColumn)
			{
				result[1] = 0;
			}
		}
		else if (mode == 'E')
		{
			if (!hasRow)
			{
				result[0] = 65535;
			}
			if (!hasColumn)
			{
				result[1] = 255;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the string from RecordTableEnumerator.b("", 2).
	/// </summary>
	internal static string GetDefaultText()
	{
		string text = RecordTableEnumerator.b("", 2);
		return text;
	}

	/// <summary>
	/// Parses a number, a currency amount or a date given as OLE automation date.
	/// </summary>
	internal static object ParseValue(string text)
	{
		// Plain numbers are tried first; double.Parse uses the current culture.
		if (IsNumber(text))
		{
			return double.Parse(text);
		}
		string number = null;
		char first = text[0];
		if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
		{
			number = text.Substring(1);
		}
		else if (text[text.Length - 1] == '\u20AC')
		{
			number = text.Substring(0, text.Length - 1);
		}
		if (number != null && IsNumber(number))
		{
			return double.Parse(number);
		}
		// A date is tried only when the pattern from RecordTableEnumerator.b("", 13) matches; a
		// parsed date comes back as its OLE Automation double, and text that DateTime.Parse
		// rejects gives null.
		string pattern = RecordTableEnumerator.b("", 13);
		if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
		{
			return null;
		}
		try
		{
			return DateTime.Parse(text).ToOADate();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Parses a number, a currency amount or a date; other text is returned as it is.
	/// </summary>
	internal static object ParseValueWithSuffix(string text, bool allowCurrency, out string suffix)
	{
		// suffix is always null on return.
		suffix = null;
		if (IsNumber(text))
		{
			return double.Parse(text);
		}
		// Currency symbols are considered only when allowCurrency is true; otherwise "$5" goes on
		// to the date test.
		if (allowCurrency)
		{
			string number = null;
			char first = text[0];
			if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
			{
				number = text.Substring(1);
			}
			else if (text[text.Length - 1] == '\u20AC')
			{
				number = text.Substring(0, text.Length - 1);
			}
			if (number != null && IsNumber(number))
			{
				return double.Parse(number);
			}
		}
		// Anything that is not a number, currency amount or parsable date comes back as the
		// original string, and dates are returned as DateTime rather than as a double.
		if (!Regex.IsMatch(text, DatePatterns.abpy, RegexOptions.IgnoreCase))
		{
			return text;
		}
		try
		{
			return DateTime.Parse(text);
		}
		catch
		{
			return text;
		}
	}

	/// <summary>
	/// Parses a number, a currency amount or a date; other text is returned as it is.
	/// </summary>
	internal static object ParseInputValue(string text, bool allowCurrency)
	{
		if (IsNumber(text))
		{
			// Text that IsNumber accepts but double.Parse rejects falls through to the currency
			// and date tests instead of throwing.
			try
			{
				return double.Parse(text);
			}
			catch
			{
			}
		}
		if (allowCurrency)
		{
			string number = null;
			char first = text[0];
			if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
			{
				number = text.Substring(1);
			}
			else if (text[text.Length - 1] == '\u20AC')
			{
				number = text.Substring(0, text.Length - 1);
			}
			if (number != null && IsNumber(number))
			{
				return double.Parse(number);
			}
		}
		// Same steps as ParseValueWithSuffix but with the date pattern from
		// RecordTableEnumerator.b("", 11).
		string pattern = RecordTableEnumerator.b("", 11);
		if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
		{
			return text;
		}
		try
		{
			return DateTime.Parse(text);
		}
		catch
		{
			return text;
		}
	}

	/// <summary>
	/// Builds an EncryptionInfo from the string from RecordTableEnumerator.b("", 13) and three new
	/// 16-byte arrays.
	/// </summary>
	internal static EncryptionInfo CreateEncryptionInfo()
	{
		byte[] salt = new byte[16];
		byte[] verifier = new byte[16];
		byte[] verifierHash = new byte[16];
		return new EncryptionInfo(RecordTableEnumerator.b("", 13), salt, verifier, verifierHash);
	}

	/// <summary>
	/// Checks whether a sheet with the name exists, ignoring case.
	/// </summary>
	internal static bool ContainsSheetName(SheetCollection2 sheets, string name)
	{
		// Both sides are upper-cased with the current culture, so the match ignores case; a null
		// name throws.
		name = name.ToUpper();
		for (int i = 0; i < sheets.Count; i++)
		{
			// Each sheet's name comes from rgd(i).jvj(), and the scan stops at the first match.
			if (sheets.rgd(i).jvj().ToUpper() == name)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the order of the direction.
	/// </summary>
	/// <param name="dir">Direction.</param>
	/// <returns></returns>
	internal static int MapAlignment(AlignmentKind dir)
	{
		// Ranks each kind for CompareAlignment: 0 gives 6, 1 gives 0, 2 gives 1, 3 gives 3, 4
		// gives 7, 5 gives 2, 6 gives 4, 7 gives 0 and 8 gives 5; kinds 1 and 7 and any unknown
		// kind share rank 0.
		switch (dir)
		{
			case (AlignmentKind)0:
				return 6;
			case (AlignmentKind)1:
				return 0;
			case (AlignmentKind)2:
				return 1;
			case (AlignmentKind)3:
				return 3;
			case (AlignmentKind)4:
				return 7;
			case (AlignmentKind)5:
				return 2;
			case (AlignmentKind)6:
				return 4;
			case (AlignmentKind)7:
				return 0;
			case (AlignmentKind)8:
				return 5;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Cell Comparer for row/column directions
	/// </summary>
	internal static int CompareAlignment(AlignmentKind first, AlignmentKind second)
	{
		// Compares ranks, not enum values, and returns -1, 0 or 1, e.g. kind 0 against kind 4
		// compares 6 with 7 and gives -1, while kinds 1 and 7 compare equal.
		int num = MapAlignment(first);
		int num2 = MapAlignment(second);
		if (num == num2)
		{
			return 0;
		}
		if (num > num2)
		{
			return 1;
		}
		return -1;
	}

	public WorkbookHelper()
	{
	}
}
