/*
 * Translates between three numeric kind enums and builds the matching options object for a kind.
 * Extension and name strings are lowercased and looked up in dictionaries that are built on first
 * use and cached in static fields, and each hit becomes a kind through a switch. CreateTokenNode
 * ties these together: when the kind is 0 it first tries to infer a kind from the file name's
 * extension through ParseTokenKind, then picks a node type. Unmapped values give a caller-supplied
 * fallback, null, or the value 255, which CreateTokenNode treats like 0.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class FormulaTokenConverter
{
	/// <summary>
	/// Passes the listed kinds straight through by number, except kind 0, which becomes 6; any
	/// other value, such as 2 or 12, returns the fallback unchanged.
	/// </summary>
	internal static Connection MapTokenKindToFunctionId(ConnectionMode kind, Connection fallback)
	{
		switch (kind)
		{
		case (ConnectionMode)0:
			return (Connection)6;
		case (ConnectionMode)1:
			return (Connection)1;
		case (ConnectionMode)5:
			return (Connection)5;
		case (ConnectionMode)6:
			return (Connection)6;
		case (ConnectionMode)7:
			return (Connection)7;
		case (ConnectionMode)8:
			return (Connection)8;
		case (ConnectionMode)9:
			return (Connection)9;
		case (ConnectionMode)11:
			return (Connection)11;
		case (ConnectionMode)13:
			return (Connection)13;
		case (ConnectionMode)14:
			return (Connection)14;
		case (ConnectionMode)15:
			return (Connection)15;
		case (ConnectionMode)16:
			return (Connection)16;
		case (ConnectionMode)17:
			return (Connection)17;
		default:
			return fallback;
		}
	}

	internal static BaseOptions CreateTokenNode(string fileName, ConnectionMode kind, BaseOptions options)
	{
		// Only kind 0 triggers extension inference; any other kind goes straight to the switch, so
		// an explicit kind is never overridden by the file name.
		if (kind == (ConnectionMode)0)
		{
			if (fileName != null)
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					kind = FormulaTokenConverter.ParseTokenKind(extension);
				}
			}
			// If inference leaves 0 or gives 255, the default SheetOptions is built without a
			// kind; an inferred kind such as 30 falls through to the switch instead and yields an
			// EmptyNode.
			if (kind == (ConnectionMode)0 || kind == (ConnectionMode)255)
			{
				return new SheetOptions(options);
			}
		}
		// Kinds 1 and 11 share CsvLoadOptions and 6 to 9 share SheetOptions, each passing the kind
		// on; unlisted kinds such as 12 or 17 get a plain SheetOptions.
		switch (kind)
		{
		case (ConnectionMode)1:
		case (ConnectionMode)11:
			return new CsvLoadOptions(kind, options);
		case (ConnectionMode)5:
			return new SessionRequest(options);
		case (ConnectionMode)6:
		case (ConnectionMode)7:
		case (ConnectionMode)8:
		case (ConnectionMode)9:
			return new SheetOptions(kind, options);
		case (ConnectionMode)14:
			return new NameNode(options);
		case (ConnectionMode)15:
			return new StringNode(options);
		case (ConnectionMode)16:
			return new ArrayNode2(options);
		case (ConnectionMode)30:
			return new EmptyNode();
		default:
			return new SheetOptions(options);
		}
	}

	/// <summary>
	/// A null name, or one not found in the table, returns the fallback, so callers always get a
	/// value.
	/// </summary>
	internal static Connection ResolveFunctionId(string name, Connection fallback)
	{
		Connection result;
		if (name != null)
		{
			// Lowercasing makes the lookup case-insensitive: "Currency" becomes "currency", index
			// 3, and returns 7.
			string text = name.ToLower();
			if (text != null)
			{
				int num;
				// The table is built once and stored in a shared static field; later calls reuse
				// it, so its keys and index order must stay in step with the switch below.
				if (LookupTables2.bcho == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
					dictionary.Add("common", 0);
					dictionary.Add("general", 1);
					dictionary.Add("total", 2);
					dictionary.Add("currency", 3);
					dictionary.Add("banker", 4);
					dictionary.Add("accounting", 5);
					dictionary.Add("date_dash", 6);
					dictionary.Add("date_slash", 7);
					dictionary.Add("date_long", 8);
					dictionary.Add("date_short", 9);
					dictionary.Add("time_12", 10);
					dictionary.Add("time_24", 11);
					dictionary.Add("time_long", 12);
					dictionary.Add("time_short", 13);
					dictionary.Add("phone_0", 14);
					dictionary.Add("phone_1", 15);
					dictionary.Add("phone_2", 16);
					dictionary.Add("zip_code", 17);
					LookupTables2.bcho = dictionary;
				}
				if (LookupTables2.bcho.TryGetValue(text, out num))
				{
					// Several indices share a result, as 0 and 1 both give 5 and 8 and 9 both give
					// 17.
					switch (num)
					{
					case 0:
					case 1:
						result = (Connection)5;
						return result;
					case 2:
						result = (Connection)6;
						return result;
					case 3:
						result = (Connection)7;
						return result;
					case 4:
						result = (Connection)15;
						return result;
					case 5:
						result = (Connection)8;
						return result;
					case 6:
						result = (Connection)16;
						return result;
					case 7:
						result = (Connection)9;
						return result;
					case 8:
					case 9:
						result = (Connection)17;
						return result;
					case 10:
						result = (Connection)11;
						return result;
					case 11:
						result = (Connection)1;
						return result;
					case 12:
						result = (Connection)13;
						return result;
					case 13:
						result = (Connection)14;
						return result;
					case 14:
						result = (Connection)20;
						return result;
					case 15:
						result = (Connection)21;
						return result;
					case 16:
						result = (Connection)28;
						return result;
					case 17:
						result = (Connection)30;
						return result;
					}
				}
			}
		}
		result = fallback;
		return result;
	}

	/// <summary>
	/// The first character is read before anything else, so a null or empty extension throws
	/// instead of returning 255.
	/// </summary>
	public static ConnectionMode ParseTokenKind(string extension)
	{
		// Text without a leading dot gets the "~EXT~" marker prepended; text with a dot is only
		// lowercased before the lookup.
		if (extension[0] != '.')
		{
			extension = "~EXT~" + extension;
		}
		string text = extension.ToLower();
		if (text != null)
		{
			int num;
			// Shares the build-once pattern with ResolveFunctionId but caches in a separate static
			// field, so the two tables are independent.
			if (LookupTables2.bchp == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
				dictionary.Add("xlb", 0);
				dictionary.Add("xl", 1);
				dictionary.Add("xlcsv", 2);
				dictionary.Add("csv", 3);
				dictionary.Add("xlcsvall", 4);
				dictionary.Add("xla", 5);
				dictionary.Add("xlam", 6);
				dictionary.Add("xlsb", 7);
				dictionary.Add("xlsm", 8);
				dictionary.Add("xlsx", 9);
				dictionary.Add("xlsx_const", 10);
				dictionary.Add("xlt", 11);
				dictionary.Add("xltm", 12);
				dictionary.Add("xltx", 13);
				dictionary.Add("xltx_const", 14);
				dictionary.Add("xlw", 15);
				dictionary.Add("xml", 16);
				dictionary.Add("xml_ss", 17);
				dictionary.Add("~ext~", 18);
				LookupTables2.bchp = dictionary;
			}
			if (LookupTables2.bchp.TryGetValue(text, out num))
			{
				// Maps table indices to kinds; for example the key "xltx" is index 13 and gives
				// kind 1, while "xlsm" and "xlsx" both give 12.
				switch (num)
				{
				case 0:
				case 1:
					return (ConnectionMode)5;
				case 2:
					return (ConnectionMode)6;
				case 3:
					return (ConnectionMode)7;
				case 4:
					return (ConnectionMode)15;
				case 5:
					return (ConnectionMode)8;
				case 6:
					return (ConnectionMode)16;
				case 7:
					return (ConnectionMode)9;
				case 8:
				case 9:
					return (ConnectionMode)12;
				case 10:
				case 11:
					return (ConnectionMode)17;
				case 12:
					return (ConnectionMode)11;
				case 13:
					return (ConnectionMode)1;
				case 14:
					return (ConnectionMode)13;
				case 15:
				case 16:
					return (ConnectionMode)14;
				case 17:
					return (ConnectionMode)20;
				case 18:
					return (ConnectionMode)30;
				}
			}
		}
		// Reached whenever the lookup misses; 255 is the same marker CreateTokenNode checks for.
		return (ConnectionMode)255;
	}

	/// <summary>
	/// Builds a lowercased form, prepending the marker when the first character is not a dot, and
	/// compares it with four marker-prefixed values. Like ParseTokenKind, it reads the first
	/// character, so empty or null input throws.
	/// </summary>
	public static bool IsPrefixedName(string name)
	{
		if (name[0] == '.')
		{
			name = name.ToLower();
		}
		else
		{
			name = "~EXT~" + name.ToLower();
		}
		return name == "~EXT~.xlb" || name == "~EXT~.xl" || name == "~EXT~.xlcsv" || name == "~EXT~.csv";
	}

	/// <summary>
	/// Groups kinds into two extension strings, returning null for every unlisted kind, including
	/// 0.
	/// </summary>
	public static string GetReferenceText(ReferenceKind2 kind)
	{
		switch (kind)
		{
		case (ReferenceKind2)1:
		case (ReferenceKind2)6:
			return ".xls";
		case (ReferenceKind2)5:
		case (ReferenceKind2)11:
		case (ReferenceKind2)14:
		case (ReferenceKind2)15:
		case (ReferenceKind2)16:
			return ".xlsx";
		default:
			return null;
		}
	}

	/// <summary>
	/// Keeps each listed value and returns 255 for the rest, matching the miss marker
	/// ParseTokenKind uses.
	/// </summary>
	public static ConnectionMode MapReferenceKindToTokenKind(ReferenceKind2 kind)
	{
		switch (kind)
		{
		case (ReferenceKind2)0:
			return (ConnectionMode)0;
		case (ReferenceKind2)1:
			return (ConnectionMode)1;
		case (ReferenceKind2)5:
			return (ConnectionMode)5;
		case (ReferenceKind2)6:
			return (ConnectionMode)6;
		case (ReferenceKind2)11:
			return (ConnectionMode)11;
		case (ReferenceKind2)14:
			return (ConnectionMode)14;
		case (ReferenceKind2)15:
			return (ConnectionMode)15;
		case (ReferenceKind2)16:
			return (ConnectionMode)16;
		default:
			return (ConnectionMode)255;
		}
	}

	/// <summary>
	/// Returns null for kinds with no text, such as 0, 17, 20 and 30, so callers must handle a
	/// missing extension.
	/// </summary>
	public static string GetTokenText(ConnectionMode kind)
	{
		switch (kind)
		{
		case (ConnectionMode)1:
			return ".xltx";
		case (ConnectionMode)5:
			return ".xlb";
		case (ConnectionMode)6:
			return ".xlcsv";
		case (ConnectionMode)7:
			return ".csv";
		case (ConnectionMode)8:
			return ".xla";
		case (ConnectionMode)9:
			return ".xlsb";
		case (ConnectionMode)11:
			return ".xltm";
		case (ConnectionMode)12:
			return ".xlsm";
		case (ConnectionMode)13:
			return ".xltx_const";
		case (ConnectionMode)14:
			return ".xlw";
		case (ConnectionMode)15:
			return ".xlcsvall";
		case (ConnectionMode)16:
			return ".xlam";
		default:
			return null;
		}
	}

	/// <summary>
	/// Nearly the inverse of MapReferenceKindToTokenKind, but token kinds 6 to 9 all collapse to 6,
	/// so a round trip from token 7 comes back as token 6.
	/// </summary>
	public static ReferenceKind2 MapTokenKindToReferenceKind(ConnectionMode kind)
	{
		switch (kind)
		{
		case (ConnectionMode)0:
			return (ReferenceKind2)0;
		case (ConnectionMode)1:
			return (ReferenceKind2)1;
		case (ConnectionMode)5:
			return (ReferenceKind2)5;
		case (ConnectionMode)6:
		case (ConnectionMode)7:
		case (ConnectionMode)8:
		case (ConnectionMode)9:
			return (ReferenceKind2)6;
		case (ConnectionMode)11:
			return (ReferenceKind2)11;
		case (ConnectionMode)14:
			return (ReferenceKind2)14;
		case (ConnectionMode)15:
			return (ReferenceKind2)15;
		case (ConnectionMode)16:
			return (ReferenceKind2)16;
		default:
			return (ReferenceKind2)255;
		}
	}

	/// <summary>
	/// Unlike CreateTokenNode, there is no file-name inference here; ids 2 to 5 share
	/// SessionRequest, 10 and 15 share StringNode, and any unlisted id gets a SheetOptions with
	/// kind 6.
	/// </summary>
	internal static BaseOptions CreateFunctionNode(Connection id, BaseOptions options)
	{
		switch (id)
		{
		case (Connection)1:
			return new CsvLoadOptions((ConnectionMode)1, options);
		case (Connection)2:
		case (Connection)3:
		case (Connection)4:
		case (Connection)5:
			return new SessionRequest(options);
		case (Connection)6:
			return new SheetOptions((ConnectionMode)6, options);
		case (Connection)7:
			return new SheetOptions((ConnectionMode)7, options);
		case (Connection)8:
			return new SheetOptions((ConnectionMode)8, options);
		case (Connection)9:
			return new SheetOptions((ConnectionMode)9, options);
		case (Connection)10:
		case (Connection)15:
			return new StringNode(options);
		case (Connection)11:
			return new CsvLoadOptions((ConnectionMode)11, options);
		case (Connection)16:
			return new ArrayNode2(options);
		// This path passes options to EmptyNode, whereas CreateTokenNode builds it with no
		// arguments.
		case (Connection)30:
			return new EmptyNode(options);
		default:
			return new SheetOptions((ConnectionMode)6, options);
		}
	}
}
