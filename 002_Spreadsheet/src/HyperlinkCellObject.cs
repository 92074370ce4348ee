/*
 * Represents a hyperlink on a worksheet cell, keeping its target URI with the sheet and position.
 * Its static checks test target strings against substrings and regular expressions returned by
 * HeaderClickEventHandler.b.
 */
using Spire.Spreadsheet.Forms;
using System;
using System.Text.RegularExpressions;
internal class HyperlinkCellObject : CellObjectBase, IHyperlink
{
	private string targetUri;

	private Worksheet2 worksheet;

	private int row;

	private int column;

	/// <summary>
	/// Each read returns a new CellAdressInfo built from the row and column stored at construction.
	/// </summary>
	CellAdressInfo IHyperlink.Position
	{
		get
		{
			return new CellAdressInfo(row, column);
		}
	}

	string IHyperlink.TargetUri
	{
		get
		{
			return targetUri;
		}
		set
		{
			targetUri = value;
		}
	}

	IWorksheet IHyperlink.Worksheet
	{
		get
		{
			return worksheet;
		}
	}

	internal HyperlinkCellObject(Worksheet2 sheet, int rowIndex, int columnIndex, string uri)
		: base(sheet, rowIndex, columnIndex)
	{
		targetUri = uri;
		worksheet = sheet;
		row = rowIndex;
		column = columnIndex;
	}

	/// <summary>
	/// Takes the sheet and position from the base fields and keeps the current target; the sheet
	/// becomes null if the base sheet is not a Worksheet2.
	/// </summary>
	protected internal override CellObjectBase Clone()
	{
		HyperlinkCellObject result = new HyperlinkCellObject(_worksheet as Worksheet2, _row, _col, targetUri);
		return result;
	}

	public void SetTargetUri(string uri)
	{
		targetUri = uri;
	}

	/// <summary>
	/// Returns false when the target contains the fetched substring, and otherwise true only if the
	/// pattern does not match; a null target throws.
	/// </summary>
	public static bool IsNotExcludedTarget(string target)
	{
		int num = 7;
		if (target.Contains(HeaderClickEventHandler.b("", num)))
		{
			return false;
		}
		string pattern = HeaderClickEventHandler.b("", num);
		Regex regex = new Regex(pattern);
		return !regex.IsMatch(target);
	}

	public static bool IsMatchingTarget(string target)
	{
		int num = 4;
		if (target.Contains(HeaderClickEventHandler.b("", num)))
		{
			return false;
		}
		string pattern = HeaderClickEventHandler.b("", num);
		Regex regex = new Regex(pattern);
		return regex.IsMatch(target);
	}

	public static bool IsNotMatchingPattern(string target)
	{
		int num = 12;
		string pattern = HeaderClickEventHandler.b("", num);
		Regex regex = new Regex(pattern);
		return !regex.IsMatch(target);
	}

	/// <summary>
	/// A target that starts with the fetched prefix, compared without case, passes if either
	/// pattern matches; any other non-empty target passes.
	/// </summary>
	public static bool IsValidTarget(string target)
	{
		int num = 2;
		if (target.StartsWith(HeaderClickEventHandler.b("", num), StringComparison.OrdinalIgnoreCase))
		{
			string pattern = HeaderClickEventHandler.b("", num);
			Regex regex = new Regex(pattern);
			if (regex.IsMatch(target))
			{
				return true;
			}
			pattern = HeaderClickEventHandler.b("", num);
			regex = new Regex(pattern);
			return regex.IsMatch(target);
		}
		return !string.IsNullOrEmpty(target);
	}
}
