/*
 * Keeps a cell-linked display text, reference string, comment, flags and position for one cell
 * within a book context, and can write text into that cell and restyle it. The write methods get
 * the workbook from the context and do nothing to the cell when it returns null. ClassifyReference
 * sorts the reference string into codes -1, 0, 1 or 2. ResolveRange turns it into a cell record,
 * either from a sheet!address form or from a named entry's first area. BlockReader reads a count,
 * a tag, an offset table and a payload from a binary reader in that fixed order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class RangeFormatter
{
	private IBookContext context;

	private bool isLocked;

	private bool isHidden;

	private string cellReference;

	private string displayText;

	private CellBounds position;

	private string comment;

	private byte[] rawData;

	internal RangeFormatter(IBookContext context, CellBounds position)
	{
		this.context = context;
		this.position = position;
	}

	internal bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	public string CellReference
	{
		get
		{
			return cellReference;
		}
		set
		{
			cellReference = value;
		}
	}

	public string DisplayText
	{
		get
		{
			return displayText;
		}
	}

	/// <summary>
	/// DisplayText is set before the workbook check, so it changes even when no workbook is
	/// available; the string goes into the cell only for Number or Text cells, but the blue,
	/// medium-border style record is attached for every cell type.
	/// </summary>
	public void WriteText(string value)
	{
		displayText = value;
		Workbook4 workbook = context.asmc();
		if (workbook == null)
		{
			return;
		}
		Worksheet2 sheet = workbook.lfo();
		CellRecord3 range = sheet.afol(position.addb, position.addd, false);
		CalcMode cellType = range.tqa();
		if (cellType == CalcMode.Number || cellType == CalcMode.Text)
		{
			range.SetStringValue(value);
		}
		Canvas canvas = workbook.lfl().sto();
		CellStyle3 style = range.CreateRecord();
		style.anwo().wud(canvas.wui());
		style.anwo().wuk(canvas.wux());
		style.anwo().wuk(false);
		style.anwo().wui(false);
		style.anwo().wud(Color.Blue);
		style.anwo().wud(BorderStyle2.Medium);
		range.AttachRecord(style);
	}

	/// <summary>
	/// Unlike WriteText, this updates DisplayText only for Text cells (to the given value) or
	/// Number cells (read back from the cell), and leaves it unchanged for other types or when
	/// there is no workbook.
	/// </summary>
	internal void WriteValue(string value)
	{
		Workbook4 workbook = context.asmc();
		if (workbook == null)
		{
			return;
		}
		Worksheet2 sheet = workbook.lfo();
		CellRecord3 range = sheet.afol(position.addb, position.addd, false);
		CalcMode cellType = range.tqa();
		if (cellType == CalcMode.Text)
		{
			range.SetStringValue(value);
			displayText = value;
		}
		else if (cellType == CalcMode.Number)
		{
			displayText = range.Text();
		}
		Canvas canvas = workbook.lfl().sto();
		CellStyle3 style = range.CreateRecord();
		style.anwo().wud(canvas.wui());
		style.anwo().wuk(canvas.wux());
		style.anwo().wuk(false);
		style.anwo().wui(false);
		style.anwo().wud(Color.Blue);
		style.anwo().wud(BorderStyle2.Medium);
		range.AttachRecord(style);
	}

	internal void SetDisplayTextOnly(string value)
	{
		displayText = value;
	}

	public CellBounds Position
	{
		get
		{
			return position;
		}
	}

	internal void SetPosition(CellBounds value)
	{
		position = value;
	}

	internal RangeFormatter()
	{
	}

	public string Comment
	{
		get
		{
			return comment;
		}
		set
		{
			comment = value;
		}
	}

	/// <summary>
	/// The lock and hidden flags and RawData are not copied; the position is copied through
	/// CellBounds.Copy rather than assigned.
	/// </summary>
	internal void CopyFrom(RangeFormatter source)
	{
		cellReference = source.cellReference;
		position = CellBounds.Copy(source.position);
		comment = source.comment;
		displayText = source.displayText;
	}

	internal void CopyFromWithoutPosition(RangeFormatter source)
	{
		cellReference = source.cellReference;
		comment = source.comment;
		displayText = source.displayText;
	}

	/// <summary>
	/// addb is replaced by row, not shifted, while addc is reduced: with addc 10 and offset 3 it
	/// becomes 7.
	/// </summary>
	internal void MoveBy(int row, int offset)
	{
		position.addb = row;
		position.addc -= offset;
	}

	internal void ShiftPosition(int offset)
	{
		position.addb -= offset;
		position.addc -= offset;
	}

	internal byte[] RawData
	{
		get
		{
			return rawData;
		}
		set
		{
			rawData = value;
		}
	}

	/// <summary>
	/// Checks run in order and the first match wins, so "=sheet!a1" yields 1 because of its leading
	/// '='.
	/// </summary>
	internal int ClassifyReference(Workbook2 book)
	{
		if (cellReference == null || cellReference == "")
		{
			return -1;
		}
		string text = cellReference.ToLower();
		if (text.StartsWith("#file_name") || text.StartsWith("#sheet_name") || text.StartsWith("+\"") || text.StartsWith(" +\""))
		{
			return 0;
		}
		// A colon as the second character, as in "c:\x", yields 1.
		if (text.Length > 1 && text[1] == ':')
		{
			return 1;
		}
		if (text.StartsWith("="))
		{
			return 1;
		}
		// Matches one or two slashes or backslashes, a bracketed run of digits, then letters,
		// underscores or slashes.
		Match match = Regex.Match(text, "^[/\\\\]{1,2}\\[\\d*\\][a-z_\\\\/]+\\[?.*$", RegexOptions.IgnoreCase);
		if (match.Success)
		{
			return 0;
		}
		if (cellReference.IndexOf("!") != -1)
		{
			string[] parts = cellReference.Split('!');
			// More than one '!' yields 1.
			if (parts.Length != 2)
			{
				return 1;
			}
			string text2 = parts[0];
			if (text2.IndexOf('\\') != -1 || text2.IndexOf('/') != -1 || text2.IndexOf("'") != -1)
			{
				text2 = text2.Trim('\'');
				if (AddressValidator.azzl(book, text2))
				{
					return 2;
				}
				return 1;
			}
			return 2;
		}
		// This trim writes back to the field, so a later CellReference read returns the unquoted
		// text.
		cellReference = cellReference.Trim('\'');
		for (int i = 0; i < book.sre().Count; i++)
		{
			CellRef2 currentIns = book.sre().qfo(i);
			if (currentIns.zin().Equals(cellReference))
			{
				return 2;
			}
		}
		return 1;
	}

	/// <summary>
	/// The sheet!address path works on a lowercased copy, but the named lookup below uses the
	/// reference in its original case.
	/// </summary>
	internal CellRecord3 ResolveRange(Workbook4 book, Hashtable table)
	{
		string text = CellReference.ToLower();
		if (text.IndexOf("!") != -1)
		{
			string[] array = text.Split('!');
			if (array[1] != null && array[1] != "" && array[1].IndexOf("\"") == -1 && AddressValidator.azzu(array[1]))
			{
				string text2 = array[0];
				if (text2.Length > 1 && text2[0] == '\'')
				{
					// Drops the first and last characters, so "'sheet 1'" becomes "sheet 1".
					text2 = text2.Substring(1, text2.Length - 2);
				}
				Workbook4 target = book.lfl().sru(text2);
				if (target != null)
				{
					try
					{
						array[1] = array[1].Replace("$", "");
						int row;
						int col;
						DateConverter.atxy(array[1], out row, out col);
						CellRecord3 range = target.lfo().afol(row, col, false);
						return range;
					}
					catch
					{
					}
				}
			}
		}
		CellRef2 namedRange = book.lfl().sre().qfm(cellReference);
		if (namedRange == null)
		{
			return null;
		}
		CellArea[] areas = namedRange.zje();
		if (areas == null || areas.Length == 0)
		{
			return null;
		}
		// Only the first area is used, even when the named entry has several.
		CellArea area = areas[0];
		int sheetIndex = area.lmm().lhw();
		CellRecord3 result = book.lfl().srt(sheetIndex).lfo().afol(area.lmr(), area.lms(), false);
		return result;
	}
}

internal class BlockReader
{
	private readonly int[] offsets;

	private readonly byte[] payload;

	private readonly int count;

	private readonly BinaryReader3 reader;

	private readonly short tag;

	/// <summary>
	/// Reads count, then tag, then count + 1 offsets, then the payload: with count 3 four offsets
	/// are read, and if offsets[3] is 11 the payload call gets 10.
	/// </summary>
	internal BlockReader(BinaryReader3 reader)
	{
		this.reader = reader;
		count = this.reader.asnl();
		tag = this.reader.asnm();
		offsets = this.reader.asnn(tag, count + 1);
		payload = this.reader.asnn().ajju(offsets[count] - 1);
	}

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
	}
}
