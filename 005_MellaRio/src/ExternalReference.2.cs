/*
 * Holds one external or scoped reference: a kind, a list of child cell groups, a list of part
 * names with a parallel list of column blocks at the same indexes, and one reference string. The
 * reference string is stored either as plain text or in an encoded form that starts with character
 * code 1, where control characters act as path markers. EncodePath builds that encoded form, and
 * FormatReference and EscapeName turn it back into text. For the two external kinds, the reference
 * instead holds two pieces joined by code 3, which the split, join and path methods read and
 * write.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;

partial class ExternalReference
{
	private ValueKind2 kind;

	/// <summary>
	/// Each element is cast to CellGroup on reading, so only CellGroup objects should be added.
	/// </summary>
	private ArrayList children;

	/// <summary>
	/// Part names line up by index with values, so part i names the column block at values[i].
	/// </summary>
	private string[] parts;

	private ArrayList values;

	private string reference;

	internal ExternalReference()
	{
		children = new ArrayList();
	}

	internal ExternalReference(ValueKind2 value)
	{
		kind = value;
		children = new ArrayList();
	}

	internal ValueKind2 Kind()
	{
		return kind;
	}

	internal void Kind(ValueKind2 value)
	{
		kind = value;
	}

	internal ArrayList Children()
	{
		return children;
	}

	internal void Children(ArrayList value)
	{
		children = value;
	}

	/// <summary>
	/// The name is compared case-insensitively against each child's name, and the match's one-based
	/// position is returned. When nothing matches, a new group owned by this instance is appended
	/// without a name, and the new count is returned as its one-based position.
	/// </summary>
	internal int FindOrAddChild(ReadContext context, string name)
	{
		for (int i = 0; i < Children().Count; i++)
		{
			CellGroup cellGroup = (CellGroup)Children()[i];
			if (cellGroup.Name().ToUpper() == name.ToUpper())
			{
				return i + 1;
			}
		}
		CellGroup cellGroup2 = new CellGroup(this);
		Children().Add(cellGroup2);
		return Children().Count;
	}

	internal void AppendPart(string part)
	{
		if (parts == null)
		{
			parts = new string[1] { part };
			return;
		}
		string[] array = new string[parts.Length + 1];
		for (int i = 0; i < parts.Length; i++)
		{
			array[i] = parts[i];
		}
		array[array.Length - 1] = part;
		parts = array;
	}

	internal string[] Parts()
	{
		return parts;
	}

	internal void Parts(string[] value)
	{
		parts = value;
	}

	/// <summary>
	/// The search ignores case and returns a zero-based index, or -1 when parts is null, empty or
	/// has no match.
	/// </summary>
	internal int IndexOfPart(string part)
	{
		int num = 0;
		if (parts == null)
		{
			return -1;
		}
		if (parts.Length == 0)
		{
			return -1;
		}
		for (int i = 0; i < parts.Length; i++)
		{
			if (string.Compare(parts[i], part, ignoreCase: true) == 0)
			{
				return num;
			}
			num++;
		}
		return -1;
	}

	internal ArrayList Values()
	{
		return values;
	}

	internal void Values(ArrayList value)
	{
		values = value;
	}

	/// <summary>
	/// The list is padded with nulls until index is valid, and the slot is filled on first access.
	/// For example, with an empty list and index 2, three nulls are added and a new block is stored
	/// at position 2.
	/// </summary>
	internal ColumnBlock EnsureValueAt(int index)
	{
		if (values == null)
		{
			values = new ArrayList();
		}
		for (int i = 0; i < index + 1; i++)
		{
			if (index >= values.Count)
			{
				values.Add(null);
			}
		}
		ColumnBlock columnBlock = (ColumnBlock)values[index];
		if (columnBlock == null)
		{
			columnBlock = new ColumnBlock();
			values[index] = columnBlock;
		}
		return columnBlock;
	}

	/// <summary>
	/// Returns null, and never grows the list, when no list exists or the index is past its end.
	/// </summary>
	internal ColumnBlock GetValueAt(int index)
	{
		if (values == null)
		{
			return null;
		}
		if (index >= values.Count)
		{
			return null;
		}
		return (ColumnBlock)values[index];
	}

	/// <summary>
	/// The name is matched to a part index ignoring case, and that index is used to read values.
	/// The result is null when parts is null or no part matches.
	/// </summary>
	internal ColumnBlock GetValueByName(string name)
	{
		name = name.ToUpper();
		if (parts == null)
		{
			return null;
		}
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].ToUpper() == name)
			{
				return GetValueAt(i);
			}
		}
		return null;
	}

	/// <summary>
	/// Works like GetValueByName, but creates the block at the matching index. It returns null
	/// without creating anything when the name is not a part.
	/// </summary>
	internal ColumnBlock EnsureValueByName(string name)
	{
		name = name.ToUpper();
		if (parts == null)
		{
			return null;
		}
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].ToUpper() == name)
			{
				return EnsureValueAt(i);
			}
		}
		return null;
	}

	internal bool IsSheetScoped()
	{
		return kind == ValueKind2.Sheet;
	}

	internal void IsSheetScoped(bool value)
	{
		kind = ValueKind2.Sheet;
	}

	internal bool IsWorkbookScoped()
	{
		return kind == ValueKind2.Workbook;
	}

	internal bool IsGlobal()
	{
		return kind == ValueKind2.Global;
	}

	/// <summary>
	/// Parts and each non-null column block are copied into new objects, and null slots stay null.
	/// Copied cell groups are created with this instance as owner and appended to the existing
	/// children, so groups already present are kept.
	/// </summary>
	internal void CopyFrom(ExternalReference source)
	{
		kind = source.kind;
		reference = source.reference;
		if (source.parts != null)
		{
			parts = new string[source.parts.Length];
			for (int i = 0; i < source.parts.Length; i++)
			{
				parts[i] = source.parts[i];
			}
		}
		if (source.values != null)
		{
			values = new ArrayList();
			for (int j = 0; j < source.values.Count; j++)
			{
				ColumnBlock columnBlock = (ColumnBlock)source.values[j];
				if (columnBlock != null)
				{
					ColumnBlock newCell = new ColumnBlock();
					newCell.CopyFrom(columnBlock);
					values.Add(newCell);
				}
				else
				{
					values.Add(null);
				}
			}
		}
		if (source.children == null)
		{
			return;
		}
		for (int k = 0; k < source.children.Count; k++)
		{
			CellGroup cellGroup = (CellGroup)source.children[k];
			CellGroup cellGroup2 = new CellGroup(this);
			cellGroup2.CopyFrom(cellGroup);
			children.Add(cellGroup2);
		}
	}

	internal string Reference()
	{
		return reference;
	}

	internal void Reference(string value)
	{
		reference = value;
	}

	/// <summary>
	/// Null and empty references both give null here, whereas EscapeName alone would return an
	/// empty string.
	/// </summary>
	internal string GetEscapedReference()
	{
		if (reference == null)
		{
			return null;
		}
		if (reference == "")
		{
			return null;
		}
		return EscapeName(reference);
	}

	/// <summary>
	/// Decodes the reference for display against the context's file path. A first character of 0 or
	/// 2 gives an empty string. Any first character other than 0, 1 or 2 marks plain text, which is
	/// returned with the context file path in front when there is one.
	/// </summary>
	internal string FormatReference(EvaluationContext2 context)
	{
		if (reference == null)
		{
			return null;
		}
		if (reference == "")
		{
			return null;
		}
		string text = reference;
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = text.ToCharArray();
		int num = array[0];
		switch (num)
		{
		case 0:
		case 2:
			return "";
		case 1:
			for (int j = 1; j < array.Length; j++)
			{
				switch (array[j])
				{
				// Code 1 is followed by either '@' or a volume letter. In both cases the next
				// character is consumed and the Volume separator character is written after it, or
				// written alone for '@'.
				case '\u0001':
					if (array[j + 1] == '@')
					{
						j++;
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.Volume));
					}
					else
					{
						stringBuilder.Append(array[j + 1]);
						j++;
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.Volume));
					}
					break;
				case '\u0002':
					if (context.FilePath() != null)
					{
						stringBuilder.Append(PathHelper.GetRoot(context.FilePath()));
					}
					else
					{
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.SameVolume));
					}
					break;
				case '\u0003':
					if (context.FilePath() != null && stringBuilder.Length == 0)
					{
						stringBuilder.Append(context.FilePath());
					}
					else
					{
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.DownDirectory));
					}
					break;
				// With a known file path, this writes the path's directory up to and including its
				// last backslash. For example, C:\a\b.xls gives C:\a\.
				case '\u0004':
					if (context.FilePath() == null)
					{
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.UpDirectory));
					}
					else
					{
						int num2 = context.FilePath().LastIndexOf('\\');
						if (num2 == -1 || num2 == context.FilePath().Length - 1)
						{
							stringBuilder.Append(context.FilePath());
						}
						else
						{
							stringBuilder.Append(context.FilePath().Substring(0, num2 + 1));
						}
					}
					break;
				// When this marker comes straight after the leading code 1, the rest of the
				// reference is returned undecoded, skipping one more character.
				case '\u0005':
					if (j == 1)
					{
						return reference.Substring(j + 2);
					}
					stringBuilder.Append(array[j]);
					break;
				case '\u0006':
					if (DateConverter.StartupPath() != null)
					{
						stringBuilder.Append(DateConverter.StartupPath());
					}
					break;
				case '\u0007':
					if (DateConverter.AltStartupPath() != null)
					{
						stringBuilder.Append(DateConverter.AltStartupPath());
					}
					break;
				case '\b':
					if (DateConverter.LibraryPath() != null)
					{
						stringBuilder.Append(DateConverter.LibraryPath());
					}
					break;
				// A quote is kept only when another character follows that is not a quote. So a
				// doubled quote followed by x becomes one quote and x, and a trailing quote is
				// dropped.
				case '\'':
					if (j + 1 < array.Length && array[j + 1] != '\'')
					{
						stringBuilder.Append((char)39);
					}
					break;
				default:
					// The first plain character of an encoded reference gets the context file path
					// in front when one is known.
					if (j == 1 && context.FilePath() != null)
					{
						stringBuilder.Append(context.FilePath());
					}
					stringBuilder.Append(array[j]);
					break;
				}
			}
			return stringBuilder.ToString();
		default:
			if (context.FilePath() != null)
			{
				stringBuilder.Append(context.FilePath());
			}
			stringBuilder.Append(text);
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// This relies on the reference containing at least one code 3 character. Other kinds give two
	/// empty strings.
	/// </summary>
	internal void SplitReference(out string first, out string second)
	{
		if (kind == ValueKind2.ExternalWorkbook || kind == ValueKind2.ExternalLink)
		{
			string[] array = reference.Split('\u0003');
			first = array[0];
			second = array[1];
		}
		else
		{
			first = (second = "");
		}
	}

	internal void JoinReference(string first, string second)
	{
		reference = first + '\u0003' + second;
	}

	internal void SplitReferenceParts(out string first, out string second)
	{
		if (kind == ValueKind2.ExternalWorkbook || kind == ValueKind2.ExternalLink)
		{
			string[] array = reference.Split('\u0003');
			first = array[0];
			second = array[1];
			// A second piece that starts with a drive letter and colon gets two backslashes put in
			// front. One that already starts with two backslashes gets a third.
			if (second != null && second.Length > 2)
			{
				if (second[1] == ':')
				{
					second = "\\\\" + second;
				}
				else if (second[0] == '\\' && second[1] == '\\')
				{
					second = "\\" + second;
				}
			}
		}
		else
		{
			second = (first = "");
		}
	}

	/// <summary>
	/// When the raw path starts with the default link prefix text, its first eight characters are
	/// removed before joining.
	/// </summary>
	internal void SetReferenceFromRaw(string first, string second)
	{
		if (second.StartsWith(LinkPrefix.Default.GetText()))
		{
			second = second.Substring(8);
		}
		reference = first + '\u0003' + second;
	}

	/// <summary>
	/// An empty path clears the reference. The sheet names replace the parts array as given.
	/// </summary>
	internal void SetReference(string path, string[] sheetNames, SeparatorKind separator)
	{
		if (path == null || path == "")
		{
			reference = null;
		}
		else
		{
			reference = EncodePath(path, separator);
		}
		parts = sheetNames;
	}

	internal string WorkbookName()
	{
		if (kind == ValueKind2.ExternalLink || kind == ValueKind2.ExternalWorkbook)
		{
			string[] array = reference.Split('\u0003');
			return array[0];
		}
		return EscapeName(reference);
	}

	/// <summary>
	/// The base text is found as in WorkbookName, then adjusted with the same backslash prefixing
	/// used in SplitReferenceParts.
	/// </summary>
	internal string FilePath()
	{
		string text = null;
		if (kind == ValueKind2.ExternalLink || kind == ValueKind2.ExternalWorkbook)
		{
			string[] array = reference.Split('\u0003');
			text = array[0];
		}
		else
		{
			text = EscapeName(reference);
		}
		if (text != null && text.Length > 2)
		{
			if (text[1] == ':')
			{
				text = "\\\\" + text;
			}
			else if (text[0] == '\\' && text[1] == '\\')
			{
				text = "\\" + text;
			}
		}
		return text;
	}

	internal void FilePath(string value)
	{
		if (value.StartsWith(LinkPrefix.Default.GetText()))
		{
			value = value.Substring(8);
		}
		reference = EncodePath(value, SeparatorKind.None);
	}

	/// <summary>
	/// Forward slashes become backslashes. A path with no backslash and no separator is stored as
	/// plain text. Otherwise the result starts with code 1, then a marker for the path's start,
	/// then the remaining characters with each backslash swapped for the DownDirectory character.
	/// For example, C:\a\b.xls becomes code 1, the Volume character, C, a, DownDirectory, b.xls.
	/// </summary>
	internal static string EncodePath(string path, SeparatorKind separator)
	{
		path = path.Replace('/', '\\');
		if (separator == SeparatorKind.None && path.IndexOf('\\') == -1)
		{
			return path;
		}
		char[] array = path.ToCharArray();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('\u0001');
		int num = 0;
		bool flag = false;
		// The value of num counts the leading characters already covered by a start marker. It is
		// 1 for a single leading backslash, 2 for two backslashes, and 3 for a leading .. pair or
		// a drive letter with its colon.
		if (array.Length >= 2)
		{
			if (array[0] == '\\')
			{
				if (array[1] != '\\')
				{
					stringBuilder.Append(GetSeparatorChar(SeparatorKind.SameVolume));
					num = 1;
				}
				else
				{
					flag = true;
					stringBuilder.Append(GetSeparatorChar(SeparatorKind.Volume));
					stringBuilder.Append('@');
					num = 2;
				}
			}
			else if (array[0] == '.' && array[1] == '.')
			{
				stringBuilder.Append(GetSeparatorChar(SeparatorKind.UpDirectory));
				num = 3;
			}
			else if (array[1] == ':')
			{
				flag = true;
				stringBuilder.Append(GetSeparatorChar(SeparatorKind.Volume));
				stringBuilder.Append(array[0]);
				num = 3;
			}
		}
		// The directory separators are only added when no volume was found. They go right after
		// the leading code 1 when other markers follow.
		if (!flag)
		{
			switch (separator)
			{
			case SeparatorKind.StartupDirectory:
			case SeparatorKind.AltStartupDirectory:
			case SeparatorKind.LibraryDirectory:
				if (stringBuilder.Length >= 2)
				{
					stringBuilder.Insert(1, GetSeparatorChar(separator));
				}
				else
				{
					stringBuilder.Append(GetSeparatorChar(separator));
				}
				break;
			}
		}
		for (int i = num; i < array.Length; i++)
		{
			char c = array[i];
			if (c == '\\')
			{
				stringBuilder.Append(GetSeparatorChar(SeparatorKind.DownDirectory));
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Decodes the same marker scheme as FormatReference, but without a file context. Code 2
	/// becomes a quoted backslash, codes 3 and 4 become fixed separator characters, code 5 skips
	/// the character after it, and codes 6 to 8 are dropped.
	/// </summary>
	internal static string EscapeName(string name)
	{
		if (name == null)
		{
			return "";
		}
		if (name == "")
		{
			return "";
		}
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = name.ToCharArray();
		int num = array[0];
		switch (num)
		{
		case 0:
		case 2:
			return "";
		case 1:
			for (int i = 1; i < array.Length; i++)
			{
				switch (array[i])
				{
				case '\u0001':
					if (array[i + 1] == '@')
					{
						i++;
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.Volume));
					}
					else
					{
						stringBuilder.Append(array[i + 1]);
						i++;
						stringBuilder.Append(GetSeparatorChar(SeparatorKind.Volume));
					}
					break;
				case '\u0002':
					stringBuilder.Append("'\\'");
					break;
				case '\u0003':
					stringBuilder.Append(GetSeparatorChar(SeparatorKind.StartupDirectory));
					break;
				case '\u0004':
					stringBuilder.Append(GetSeparatorChar(SeparatorKind.UpDirectory));
					break;
				case '\u0005':
					i++;
					break;
				case '\u0006':
				case '\u0007':
				case '\b':
					break;
				default:
					stringBuilder.Append(array[i]);
					break;
				}
			}
			return stringBuilder.ToString();
		default:
			return name;
		}
	}

	/// <summary>
	/// The separator marker is the enum's numeric value taken as a character.
	/// </summary>
	internal static char GetSeparatorChar(SeparatorKind separator)
	{
		return (char)separator;
	}
}
