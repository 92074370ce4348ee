/*
 * Stores a name and the formula it refers to, kept with a leading '=' when non-empty. GetCellRange
 * strips that sign, first tries TryGetCellRange for a two-corner range, then falls back to a
 * single address, splitting off an optional, possibly quoted, sheet name. Both use GetRowColIndex
 * to turn A1-style text into zero-based indexes.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Spire.Spreadsheet.Forms;

[Serializable]
internal class NamedRange : INamedRange
{
	internal NamedRange(String name, String refersTo) 
	{
		m_name     = name;
		// For example, "Sheet1!A1" is stored as "=Sheet1!A1"; null or empty values are stored
		// unchanged.
		if(refersTo != null && refersTo.Length > 0 && refersTo[0] != '=') m_refersTo = "=" + refersTo;
		else m_refersTo = refersTo;

	}

	String INamedRange.Name
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}

	String INamedRange.RefersTo
	{
		get
		{
			return m_refersTo;
		}			
	}

	public void GetCellRange(out string worksheetName,out int top,out int left,out int bottom,out int right)
	{
		left = right = top = bottom = -1;
		worksheetName = null;
		String refToAdr = m_refersTo;
		if(refToAdr == null) return;
		if(refToAdr.Length<2) return;
		refToAdr = refToAdr.Remove(0,1);

		if(TryGetCellRange(refToAdr, out left, out top, out right, out bottom, out worksheetName)) return;

		String cellAdr;
		int index;
		// A quoted sheet name runs to the next quote, which must be followed by '!' and at least
		// one more character; for 'My Sheet'!B3 the name is My Sheet and the address B3.
		if(refToAdr[0] == '\'')
		{
			index = refToAdr.IndexOf('\'',1);
			if(index < 0) return;
			if(refToAdr.Length < index+3) return;
			if(refToAdr[index+1] != '!') return;
			worksheetName = refToAdr.Substring(1,index-1);
			cellAdr       = refToAdr.Substring(index+2);
		}
		else
		{
			index= refToAdr.IndexOf('!');
			if(index< 0)
			{
				worksheetName = null;
				cellAdr = refToAdr;
			}
			else
			{
				worksheetName = refToAdr.Substring(0,index);
				cellAdr = refToAdr.Substring(index+1);
			}
		}

		int colIndex, rowIndex;
		GetRowColIndex(cellAdr, out colIndex, out rowIndex);
		// A single address fills all four bounds with one cell, so B3 gives left = right = 1 and
		// top = bottom = 2.
		if(colIndex >= 0 || rowIndex >= 0)
		{
			top    = rowIndex;
			bottom = rowIndex;
			left   = colIndex;
			right  = colIndex;
		}
	}

	private bool TryGetCellRange(String refToAdr, out int left, out int top, out int right, out int bottom, out string worksheetName)
	{
		left = right = top = bottom = -1;
		worksheetName = null;
		String cellAdr;
		int index;
		if(refToAdr[0] == '\'')
		{
			index = refToAdr.IndexOf('\'',1);
			if(index < 0) return false;
			if(refToAdr.Length < index+3) return false;
			if(refToAdr[index+1] != '!') return false;
			worksheetName = refToAdr.Substring(1,index-1);
			cellAdr       = refToAdr.Substring(index+2);
		}
		else
		{
			if(refToAdr.ToUpper().StartsWith("")) return false;
			index = refToAdr.IndexOf('!');
			if(index < 0)
			{
				worksheetName = null;
				cellAdr = refToAdr;
			}
			else
			{
				worksheetName = refToAdr.Substring(0,index);
				cellAdr = refToAdr.Substring(index+1);
			}
		}

		// The address must be exactly two corners joined by one colon; the checks below reject
		// corners whose parsed parts differ.
		string[] adrs = cellAdr.Split(':');
		if(adrs.Length != 2) return false;
		String adr1 = adrs[0];
		String adr2 = adrs[1];
		GetRowColIndex(adr1, out left, out top);
		GetRowColIndex(adr2, out right, out bottom);

		if(left >= 0)
		{
			if(top >= 0)
			{
				if(right < 0 || bottom < 0) return false;
			}
			else if(right < 0 || bottom >= 0) return false;
		}
		else if(top < 0 || right >= 0 || bottom < 0) return false;

		// Corners are normalized, so B5:A2 gives left 0, right 1, top 1 and bottom 4.
		if(left>right)
		{
			int tmp = left;
			left    = right;
			right   = tmp;
		}
		if(top > bottom)
		{
			int tmp = top;
			top     = bottom;
			bottom  = tmp;
		}
		return true;
	}

	/// <summary>
	/// The regex is unanchored, so the first letters-then-digits match anywhere in adr is used. Two
	/// letters give (first + 1) * 26 + second, so AA is 26; row text is one-based, so 5 becomes 4,
	/// and a row too large for Int32 makes Int32.Parse throw.
	/// </summary>
	private void GetRowColIndex(String adr, out int colIndex, out int rowIndex)
	{
		Match match = m_cellAdrRegex.Match(adr);
		colIndex = -1;
		rowIndex = -1;
		if(!match.Success) return;
		
		Group g = match.Groups["x"];
		if(g.Success)
		{
			String s = g.Value;
			colIndex = Char.ToUpper(s[0])-'A';
			if(s.Length == 2)
			{
				colIndex = (colIndex + 1)*26+Char.ToUpper(s[1])-'A';
			}
		}

		g = match.Groups["y"];
		if(g.Success == false) 
		{
			rowIndex = -1;
			return;
		}
		String rowName = g.Value;
		rowIndex = Int32.Parse(rowName)-1;
	}

	static NamedRange()
	{
		m_cellAdrRegex = new Regex(@"\s*\$?(?<x>[a-zA-Z]{1,2})\$?(?<y>\d+)\s*");			
	}

	private static Regex   m_cellAdrRegex;
	private			String m_name;
	private			String m_refersTo;

	internal string GetName() { return m_name; }
}
