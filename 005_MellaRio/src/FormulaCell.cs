/*
 * Holds a cell's content text, caption, tag and location, writes captions back into the worksheet,
 * and classifies or resolves the content. Caption's setter and ApplyValue find the cell at the
 * location's first column and row through the host's workbook, write text according to the cell's
 * kind and restyle it. Validate sorts the content into codes -1 to 2, and Resolve turns it into a
 * worksheet cell by parsing a sheet name and address or by looking up a named area.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class FormulaCell
{
	private ApplicationHost2 host;

	private bool isReady;

	private bool isLocked;

	private string content;

	private string caption;

	private CellRange4 location;

	private string tag;

	private byte[] payload;

	/// <summary>
	/// The Caption setter and ApplyValue dereference host, so cells built with the parameterless
	/// constructor cannot use them.
	/// </summary>
	internal FormulaCell(ApplicationHost2 host, CellRange4 location)
	{
		this.host = host;
		this.location = location;
	}

	internal FormulaCell()
	{
	}

	internal bool IsReady
	{
		get { return isReady; }
		set { isReady = value; }
	}

	internal bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}

	public string Content
	{
		get { return content; }
		set { content = value; }
	}

	public string Caption
	{
		get { return caption; }
		// Does nothing more when the host has no workbook. Writes the text only for kinds 7 and 6,
		// but restyles the cell in every other case too, using two default values, two false
		// flags, blue and value kind 1.
		set
		{
			caption = value;
			Workbook2 sheet = host.attc();
			if (sheet == null)
			{
				return;
			}
			Worksheet2 cells = sheet.lmx();
			Cell5 cell = cells.agpo(location.FirstColumn, location.FirstRow, false);
			CellKind6 kind = cell.GetValueKind();
			if (kind == (CellKind6)7 || kind == (CellKind6)6)
			{
				cell.SetStringValue(value);
			}
			CellInfo3 defaults = sheet.lmu().tdt();
			CellStyle4 style = cell.NewRecord();
			style.apbv().xpf(defaults.xpt());
			style.apbv().xpo(defaults.xpw());
			style.apbv().xpi(false);
			style.apbv().xpc(false);
			style.apbv().xpf(Color.Blue);
			style.apbv().xpf((ValueKind4)1);
			cell.Resolve(style);
		}
	}

	internal void ApplyValue(string value)
	{
		Workbook2 sheet = host.attc();
		if (sheet == null)
		{
			return;
		}
		Worksheet2 cells = sheet.lmx();
		Cell5 cell = cells.agpo(location.FirstColumn, location.FirstRow, false);
		CellKind6 kind = cell.GetValueKind();
		// Unlike the Caption setter, kind 6 keeps the cell's text and copies its display text into
		// caption, so value is ignored.
		if (kind == (CellKind6)7)
		{
			cell.SetStringValue(value);
			caption = value;
		}
		else if (kind == (CellKind6)6)
		{
			caption = cell.DisplayText;
		}
		CellInfo3 defaults = sheet.lmu().tdt();
		CellStyle4 style = cell.NewRecord();
		style.apbv().xpf(defaults.xpt());
		style.apbv().xpo(defaults.xpw());
		style.apbv().xpi(false);
		style.apbv().xpc(false);
		style.apbv().xpf(Color.Blue);
		style.apbv().xpf((ValueKind4)1);
		cell.Resolve(style);
	}

	internal void SetCaption(string value)
	{
		caption = value;
	}

	public CellRange4 Location
	{
		get { return location; }
	}

	internal void SetLocation(CellRange4 value)
	{
		location = value;
	}

	public string Tag
	{
		get { return tag; }
		set { tag = value; }
	}

	internal void CopyFrom(FormulaCell other)
	{
		content = other.content;
		location = CellRange4.Copy(other.location);
		tag = other.tag;
		caption = other.caption;
	}

	/// <summary>
	/// Same as CopyFrom but keeps this cell's location; neither copies payload, flags or host.
	/// </summary>
	internal void CopyTextFrom(FormulaCell other)
	{
		content = other.content;
		tag = other.tag;
		caption = other.caption;
	}

	/// <summary>
	/// FirstColumn is set absolutely, not shifted: with column 3 and delta 2 it becomes 3 while
	/// aedg drops by 2. Shift instead subtracts delta from both.
	/// </summary>
	internal void Offset(int column, int delta)
	{
		location.FirstColumn = column;
		location.aedg -= delta;
	}

	internal void Shift(int delta)
	{
		location.FirstColumn -= delta;
		location.aedg -= delta;
	}

	internal byte[] Payload
	{
		get { return payload; }
		set { payload = value; }
	}

	internal int Validate(SheetContext3 context)
	{
		if (content == null || content == "")
		{
			return -1;
		}
		string text = content.ToLower();
		if (text.StartsWith("") || text.StartsWith("") || text.StartsWith("") || text.StartsWith(""))
		{
			return 0;
		}
		// A second character of ':', as in "c:x", yields 1.
		if (text.Length > 1 && text[1] == ':')
		{
			return 1;
		}
		if (text.StartsWith(""))
		{
			return 1;
		}
		// Any text with at least one character before a '!' matches, so it returns 0 here.
		Match match = Regex.Match(text, "(.+?)'?\\s*!\\s*(.+)?", RegexOptions.IgnoreCase);
		if (match.Success)
		{
			return 0;
		}
		if (content.IndexOf("!") == -1)
		{
			// This rewrites the content field itself; "'Total'" becomes "Total" and yields 2 only
			// if some named area's aadz value equals it, otherwise 1.
			content = content.Trim('\'');
			for (int i = 0; i < context.tbi().Count; i++)
			{
				AreaReference area = context.tbi().qoz(i);
				if (area.aadz().Equals(content))
				{
					return 2;
				}
			}
			return 1;
		}
		string[] parts = content.Split('!');
		if (parts.Length != 2)
		{
			return 1;
		}
		string path = parts[0];
		if (path.IndexOf('\\') != -1 || path.IndexOf('/') != -1 || path.IndexOf("") != -1)
		{
			path = path.Trim('\'');
			if (!TextHelper2.bbin(context, path))
			{
				return 1;
			}
			return 2;
		}
		return 2;
	}

	internal Cell5 Resolve(Workbook2 workbook, Hashtable names)
	{
		// The sheet name taken from this lowercased text is lowercase, e.g. "'My Sheet'!a1" looks
		// up "my sheet".
		string text = Content.ToLower();
		if (text.IndexOf("") != -1)
		{
			string[] parts = text.Split('!');
			if (parts[1] != null && parts[1] != "" && parts[1].IndexOf("") == -1 && TextHelper2.bbiw(parts[1]))
			{
				string sheetName = parts[0];
				if (sheetName[0] == '\'')
				{
					sheetName = sheetName.Substring(1, sheetName.Length - 2);
				}
				Workbook2 sheet = workbook.lmu().tbj(sheetName);
				if (sheet != null)
				{
					try
					{
						parts[1] = parts[1].Replace("", "");
						int column;
						int row;
						// Any exception here is swallowed, so the method falls through to the
						// named-area lookup.
						AddressParser.avfc(parts[1], out column, out row);
						return sheet.lmx().agpo(column, row, false);
					}
					catch
					{
					}
				}
			}
		}
		// Uses the original-case content. The area's first range gives the sheet index and the
		// top-left cell; no area or no ranges gives null.
		AreaReference reference = workbook.lmu().tbi().qpa(content);
		if (reference == null)
		{
			return null;
		}
		CellRange2[] ranges = reference.aaep();
		if (ranges == null || ranges.Length == 0)
		{
			return null;
		}
		CellRange2 range = ranges[0];
		int sheetIndex = range.Workbook.lpi();
		return workbook.lmu().tbz(sheetIndex).lmx().agpo(range.Left, range.Top, false);
	}
}
