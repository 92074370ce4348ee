/*
 * Translates between file formats, export kinds, part kinds, extension strings and handler
 * objects, mostly through fixed switch tables. Extension lookups lowercase the input and look it
 * up in a lazily built dictionary kept on FunctionRegistry, which maps each key string to a small
 * integer index. A switch then turns that index into the result. GetFileFormat feeds CreateHandler
 * when a path is given without a format, and ToExportKind and CreateKindHandler form a parallel
 * path keyed by export kind. Each lookup falls back to a caller-supplied value, Unknown, Other,
 * null or a generic handler when nothing matches.
 */
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FileFormatMapper
{
	/// <summary>
	/// FormatA and FormatD both give KindF. Formats with no case here, such as FormatI, FormatO,
	/// Empty and Unknown, return the caller's fallback unchanged.
	/// </summary>
	internal static ExportKind ToExportKind(FileFormat format, ExportKind fallback)
	{
		switch (format)
		{
		case FileFormat.FormatA:
			return ExportKind.KindF;
		case FileFormat.FormatB:
			return ExportKind.KindA;
		case FileFormat.FormatC:
			return ExportKind.KindB;
		case FileFormat.FormatD:
			return ExportKind.KindF;
		case FileFormat.FormatE:
			return ExportKind.KindG;
		case FileFormat.FormatF:
			return ExportKind.KindH;
		case FileFormat.FormatG:
			return ExportKind.KindI;
		case FileFormat.FormatH:
			return ExportKind.KindK;
		case FileFormat.FormatJ:
			return ExportKind.KindM;
		case FileFormat.FormatK:
			return ExportKind.KindN;
		case FileFormat.FormatL:
			return ExportKind.KindO;
		case FileFormat.FormatM:
			return ExportKind.KindP;
		case FileFormat.FormatN:
			return ExportKind.KindQ;
		}
		return fallback;
	}

	internal static Handler CreateHandler(string path, FileFormat format, Handler handler)
	{
		// A format is only inferred from the path when the caller left it at its default value. An
		// explicitly passed format always wins over the extension.
		if (format == default(FileFormat) && path != null)
		{
			// Path.GetExtension returns an empty string for a path with no extension.
			// GetFileFormat turns that into Unknown, so the next check picks the generic handler.
			string text = Path.GetExtension(path);
			if (text != null)
			{
				format = GetFileFormat(text);
			}
		}
		// Both the untouched default and Unknown take the single-argument GenericHandler
		// constructor. That constructor is given no format, unlike the four-format case further
		// down.
		if (format == default(FileFormat) || format == FileFormat.Unknown)
		{
			return new GenericHandler(handler);
		}
		switch (format)
		{
		case FileFormat.FormatB:
		case FileFormat.FormatH:
			return new FormatHandler(format, handler);
		case FileFormat.FormatC:
			return new NullHandler(handler);
		case FileFormat.FormatD:
		case FileFormat.FormatE:
		case FileFormat.FormatF:
		case FileFormat.FormatG:
			return new GenericHandler(format, handler);
		case FileFormat.FormatK:
			return new ReaderHandler(handler);
		case FileFormat.FormatL:
			return new ExtensionHandler(handler);
		case FileFormat.FormatM:
			return new StreamHandler(handler);
		// EmptyHandler is built without the passed-in handler here, while CreateKindHandler passes
		// the handler to it for ExportKind.Empty.
		case FileFormat.Empty:
			return new EmptyHandler();
		}
		// FormatA, FormatI, FormatJ, FormatN and FormatO have no case and land here, also without
		// a format.
		return new GenericHandler(handler);
	}

	internal static ExportKind GetKindFromExtension(string extension, ExportKind fallback)
	{
		// The same num2 argument goes to every b call below, so all keys are produced the same
		// way.
		int num2 = 11;
		ExportKind result = fallback;
		if (extension == null)
		{
			return result;
		}
		// Unlike GetFileFormat, no leading character is prepended here, so the lookup only matches
		// when the caller's string already has the key's exact form apart from case. ToLower uses
		// the current culture.
		string text = extension.ToLower();
		// The table is built once, on the first call, and stored on FunctionRegistry. Later calls
		// reuse it. It is separate from FormatExtensions, which has 19 entries.
		if (FunctionRegistry.KindExtensions == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 0);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 1);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 2);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 3);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 4);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 5);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 6);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 7);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 8);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 9);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 10);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 11);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 12);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 13);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 14);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 15);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 16);
			dictionary.Add(RecordTableEnumerator.b("\0", num2), 17);
			FunctionRegistry.KindExtensions = dictionary;
		}
		int num;
		if (!FunctionRegistry.KindExtensions.TryGetValue(text, out num))
		{
			return result;
		}
		// Each index is the insertion position of its key above. Pairs such as 0 and 1, or 8 and
		// 9, are alternate spellings of one kind. For example, a match at index 14 gives KindS.
		switch (num)
		{
		case 0:
		case 1:
			return ExportKind.KindB;
		case 2:
			return ExportKind.KindF;
		case 3:
			return ExportKind.KindG;
		case 4:
			return ExportKind.KindO;
		case 5:
			return ExportKind.KindH;
		case 6:
			return ExportKind.KindP;
		case 7:
			return ExportKind.KindI;
		case 8:
		case 9:
			return ExportKind.KindQ;
		case 10:
			return ExportKind.KindK;
		case 11:
			return ExportKind.KindA;
		case 12:
			return ExportKind.KindM;
		case 13:
			return ExportKind.KindN;
		case 14:
			return ExportKind.KindS;
		case 15:
			return ExportKind.KindT;
		case 16:
			return ExportKind.KindR;
		case 17:
			return ExportKind.Empty;
		}
		return result;
	}

	public static FileFormat GetFileFormat(string extension)
	{
		int num = 0;
		// Null and empty input return Unknown before any indexing, so extension[0] below cannot go
		// out of range.
		if (string.IsNullOrEmpty(extension))
		{
			return FileFormat.Unknown;
		}
		if (extension[0] != '.')
		{
			// The prefix string from b is prepended when the input lacks a leading dot. Inputs
			// with and without the dot then reach the same dictionary key.
			extension = RecordTableEnumerator.b("\0", num) + extension;
		}
		string text = extension.ToLower();
		// This is a lazily built shared table, like KindExtensions. Its integer values are
		// positions that the switch below decodes.
		if (FunctionRegistry.FormatExtensions == null)
		{
			FunctionRegistry.FormatExtensions = new Dictionary<string, int>(19)
			{
				{
					RecordTableEnumerator.b("\0", num),
					0
				},
				{
					RecordTableEnumerator.b("\0", num),
					1
				},
				{
					RecordTableEnumerator.b("\0", num),
					2
				},
				{
					RecordTableEnumerator.b("\0", num),
					3
				},
				{
					RecordTableEnumerator.b("\0", num),
					4
				},
				{
					RecordTableEnumerator.b("\0", num),
					5
				},
				{
					RecordTableEnumerator.b("\0", num),
					6
				},
				{
					RecordTableEnumerator.b("\0", num),
					7
				},
				{
					RecordTableEnumerator.b("\0", num),
					8
				},
				{
					RecordTableEnumerator.b("\0", num),
					9
				},
				{
					RecordTableEnumerator.b("\0", num),
					10
				},
				{
					RecordTableEnumerator.b("\0", num),
					11
				},
				{
					RecordTableEnumerator.b("\0", num),
					12
				},
				{
					RecordTableEnumerator.b("\0", num),
					13
				},
				{
					RecordTableEnumerator.b("\0", num),
					14
				},
				{
					RecordTableEnumerator.b("\0", num),
					15
				},
				{
					RecordTableEnumerator.b("\0", num),
					16
				},
				{
					RecordTableEnumerator.b("\0", num),
					17
				},
				{
					RecordTableEnumerator.b("\0", num),
					18
				}
			};
		}
		int num3;
		if (!FunctionRegistry.FormatExtensions.TryGetValue(text, out num3))
		{
			return FileFormat.Unknown;
		}
		// Indices 0/1, 8/9, 10/11 and 15/16 are paired keys that each share one format. Index 18
		// yields Empty, which CreateHandler turns into an EmptyHandler.
		switch (num3)
		{
		case 0:
		case 1:
			return FileFormat.FormatC;
		case 2:
			return FileFormat.FormatD;
		case 3:
			return FileFormat.FormatE;
		case 4:
			return FileFormat.FormatL;
		case 5:
			return FileFormat.FormatF;
		case 6:
			return FileFormat.FormatM;
		case 7:
			return FileFormat.FormatG;
		case 8:
		case 9:
			return FileFormat.FormatI;
		case 10:
		case 11:
			return FileFormat.FormatN;
		case 12:
			return FileFormat.FormatH;
		case 13:
			return FileFormat.FormatB;
		case 14:
			return FileFormat.FormatJ;
		case 15:
		case 16:
			return FileFormat.FormatK;
		case 17:
			return FileFormat.FormatO;
		case 18:
			return FileFormat.Empty;
		}
		return FileFormat.Unknown;
	}

	/// <summary>
	/// Extensions are checked against four fixed strings, not against FormatExtensions. An
	/// extension can therefore map to a format in GetFileFormat and still return false here.
	/// </summary>
	public static bool IsSupportedExtension(string extension)
	{
		int num2 = 18;
		if (string.IsNullOrEmpty(extension))
		{
			return false;
		}
		// The input is normalized the same way as in GetFileFormat: a prefix is added when there
		// is no leading dot, and the text is lowercased.
		if (extension[0] != '.')
		{
			extension = RecordTableEnumerator.b("\0", num2) + extension.ToLower();
		}
		else
		{
			extension = extension.ToLower();
		}
		string text = extension;
		if (text == null)
		{
			return false;
		}
		if (text == RecordTableEnumerator.b("\0", num2))
		{
			return true;
		}
		if (text == RecordTableEnumerator.b("\0", num2))
		{
			return true;
		}
		if (text == RecordTableEnumerator.b("\0", num2))
		{
			return true;
		}
		if (text == RecordTableEnumerator.b("\0", num2))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Seven part kinds have a name. PartA, Other and any other value return null, so callers must
	/// handle a missing name.
	/// </summary>
	public static string GetComponentName(PartKind kind)
	{
		int num = 3;
		switch (kind)
		{
		case PartKind.PartB:
			return RecordTableEnumerator.b("\0", num);
		case PartKind.PartH:
			return RecordTableEnumerator.b("\0", num);
		case PartKind.PartC:
			return RecordTableEnumerator.b("\0", num);
		case PartKind.PartD:
			return RecordTableEnumerator.b("\0", num);
		case PartKind.PartG:
			return RecordTableEnumerator.b("\0", num);
		case PartKind.PartI:
			return RecordTableEnumerator.b("\0", num);
		case PartKind.PartJ:
			return RecordTableEnumerator.b("\0", num);
		}
		return null;
	}

	/// <summary>
	/// This is not a full inverse of ToPartKind. For example, FormatE maps to PartC, but PartC maps
	/// back to FormatD. FormatA, FormatB, FormatC, FormatH, FormatK, FormatL and FormatM do survive
	/// the round trip.
	/// </summary>
	public static FileFormat ToFileFormat(PartKind kind)
	{
		switch (kind)
		{
		case PartKind.PartA:
			return FileFormat.FormatA;
		case PartKind.PartB:
			return FileFormat.FormatB;
		case PartKind.PartH:
			return FileFormat.FormatC;
		case PartKind.PartC:
			return FileFormat.FormatD;
		case PartKind.PartD:
			return FileFormat.FormatH;
		case PartKind.PartG:
			return FileFormat.FormatK;
		case PartKind.PartI:
			return FileFormat.FormatL;
		case PartKind.PartJ:
			return FileFormat.FormatM;
		}
		return FileFormat.Unknown;
	}

	/// <summary>
	/// Twelve formats have a name. FormatA, FormatN, FormatO, Empty and Unknown return null.
	/// </summary>
	public static string GetFormatName(FileFormat format)
	{
		int val = 12;
		switch (format)
		{
		case FileFormat.FormatB:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatC:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatD:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatE:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatF:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatG:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatH:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatI:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatJ:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatK:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatL:
			return RecordTableEnumerator.b("\0", val);
		case FileFormat.FormatM:
			return RecordTableEnumerator.b("\0", val);
		}
		return null;
	}

	/// <summary>
	/// FormatD through FormatG all collapse to PartC, and FormatI and FormatJ share Other with
	/// every unlisted value.
	/// </summary>
	public static PartKind ToPartKind(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.FormatA:
			return PartKind.PartA;
		case FileFormat.FormatB:
			return PartKind.PartB;
		case FileFormat.FormatC:
			return PartKind.PartH;
		case FileFormat.FormatD:
			return PartKind.PartC;
		case FileFormat.FormatE:
			return PartKind.PartC;
		case FileFormat.FormatF:
			return PartKind.PartC;
		case FileFormat.FormatG:
			return PartKind.PartC;
		case FileFormat.FormatH:
			return PartKind.PartD;
		case FileFormat.FormatI:
			return PartKind.Other;
		case FileFormat.FormatJ:
			return PartKind.Other;
		case FileFormat.FormatK:
			return PartKind.PartG;
		case FileFormat.FormatL:
			return PartKind.PartI;
		case FileFormat.FormatM:
			return PartKind.PartJ;
		}
		return PartKind.Other;
	}

	/// <summary>
	/// This mirrors CreateHandler but is keyed by export kind. The two do not always agree: FormatK
	/// gives a ReaderHandler there, but its export kind KindN gives a generic FormatD handler here.
	/// </summary>
	internal static Handler CreateKindHandler(ExportKind kind, Handler handler)
	{
		switch (kind)
		{
		case ExportKind.KindA:
			return new FormatHandler(FileFormat.FormatB, handler);
		case ExportKind.KindB:
		case ExportKind.KindC:
		case ExportKind.KindD:
		case ExportKind.KindE:
			return new NullHandler(handler);
		case ExportKind.KindF:
			return new GenericHandler(FileFormat.FormatD, handler);
		case ExportKind.KindG:
			return new GenericHandler(FileFormat.FormatE, handler);
		case ExportKind.KindH:
			return new GenericHandler(FileFormat.FormatF, handler);
		case ExportKind.KindI:
			return new GenericHandler(FileFormat.FormatG, handler);
		case ExportKind.KindJ:
		case ExportKind.KindO:
			return new ExtensionHandler(handler);
		case ExportKind.KindK:
			return new FormatHandler(FileFormat.FormatH, handler);
		case ExportKind.KindL:
		case ExportKind.KindM:
		case ExportKind.KindN:
			return new GenericHandler(FileFormat.FormatD, handler);
		case ExportKind.KindP:
			return new StreamHandler(handler);
		case ExportKind.Empty:
			return new EmptyHandler(handler);
		}
		// Unlisted kinds fall back to a FormatD generic handler rather than the format-less one
		// CreateHandler uses. These include KindQ through KindT, which GetKindFromExtension can
		// return.
		return new GenericHandler(FileFormat.FormatD, handler);
	}
}
