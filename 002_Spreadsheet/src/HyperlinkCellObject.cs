using Spire.Spreadsheet.Forms;
using System;
using System.Text.RegularExpressions;
internal class HyperlinkCellObject : CellObjectBase, IHyperlink
{
	private string targetUri;

	private Worksheet2 worksheet;

	private int row;

	private int column;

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

	internal HyperlinkCellObject(Worksheet2 A_0, int A_1, int A_2, string A_3)
		: base(A_0, A_1, A_2)
	{
		targetUri = A_3;
		worksheet = A_0;
		row = A_1;
		column = A_2;
	}

	protected internal override CellObjectBase Clone()
	{
		HyperlinkCellObject result = new HyperlinkCellObject(_worksheet as Worksheet2, _row, _col, targetUri);
		return result;
	}

	public void SetTargetUri(string A_0)
	{
		targetUri = A_0;
	}

	public static bool IsNotExcludedTarget(string A_0)
	{
		int num = 7;
		if (A_0.Contains(HeaderClickEventHandler.b("", num)))
		{
			return false;
		}
		string pattern = HeaderClickEventHandler.b("", num);
		Regex regex = new Regex(pattern);
		return !regex.IsMatch(A_0);
	}

	public static bool IsMatchingTarget(string A_0)
	{
		int num = 4;
		if (A_0.Contains(HeaderClickEventHandler.b("", num)))
		{
			return false;
		}
		string pattern = HeaderClickEventHandler.b("", num);
		Regex regex = new Regex(pattern);
		return regex.IsMatch(A_0);
	}

	public static bool IsNotMatchingPattern(string A_0)
	{
		int num = 12;
		string pattern = HeaderClickEventHandler.b("", num);
		Regex regex = new Regex(pattern);
		return !regex.IsMatch(A_0);
	}

	public static bool IsValidTarget(string A_0)
	{
		int num = 2;
		if (A_0.StartsWith(HeaderClickEventHandler.b("", num), StringComparison.OrdinalIgnoreCase))
		{
			string pattern = HeaderClickEventHandler.b("", num);
			Regex regex = new Regex(pattern);
			if (regex.IsMatch(A_0))
			{
				return true;
			}
			pattern = HeaderClickEventHandler.b("", num);
			regex = new Regex(pattern);
			return regex.IsMatch(A_0);
		}
		return !string.IsNullOrEmpty(A_0);
	}
}
