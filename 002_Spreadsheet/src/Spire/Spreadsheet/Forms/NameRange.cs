/*
 * Stores a defined name and the formula text it refers to, with a leading '=' added to non-empty
 * text. It parses that text into a sheet name and zero-based row and column bounds. GetRangeInfo
 * strips the '=' and first tries TryParseAreaRef for a two-part area, then falls back to a single
 * cell. Both paths split off an optional sheet prefix, quoted or not, and GetPosition reads
 * letters as the column and digits as the row. Missing parts come back as -1, and the sheet name
 * as null.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Spire.Spreadsheet.Forms
{
	/// <summary>
	/// Represents a defined name in a workbook.
	/// </summary>
	[Serializable]
	internal class NameRange: INamedRange
	{	
		private string _name;
		private string _formulaRefersTo;

		private static Regex _callMatchInfo;
		static NameRange()
		{
			// Matches the first run of letters followed directly by digits anywhere in the text; a
			// match needs both groups.
			_callMatchInfo = new Regex(@"([a-zA-Z]+)(\d+)");
		}
		internal NameRange(string name, string formulaRefersTo)
		{
			_name = name;
			// Null and empty text is stored unchanged; "Sheet1!A1" becomes "=Sheet1!A1".
			if(formulaRefersTo != null)
			{
				if(formulaRefersTo.Length > 0) if(formulaRefersTo[0] != '=')
				{
					_formulaRefersTo = "=" + formulaRefersTo;
					return;
				}
			}
			_formulaRefersTo = formulaRefersTo;
		}

		string INamedRange.Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		string INamedRange.RefersTo
		{
			get
			{
				return _formulaRefersTo;
			}
		}

		public void GetRangeInfo(out string sheetName, out int minRow, out int minColumn, out int maxRow, out int maxColumn)
		{
			minColumn = -1;
			maxColumn = -1;
			minRow = -1;
			maxRow = -1;
			sheetName = null;

			string formulaRefersTo = _formulaRefersTo;

			if(formulaRefersTo == null) return;
			if(formulaRefersTo.Length < 2) return;

			// Drops the first character, which the constructor makes '=' for non-empty text.
			formulaRefersTo = formulaRefersTo.Remove(0, 1);

			if(TryParseAreaRef(formulaRefersTo, out minColumn, out minRow, out maxColumn, out maxRow, out sheetName))
			{
				return;
			} 

			int pos;
			string cells;
			// In the single-cell fallback, "'My Sheet'!B3" gives the sheet "My Sheet" and the cell
			// "B3". A closing quote without a following '!' and at least one more character
			// returns with the bounds at -1.
			if(formulaRefersTo[0] == '\'')
			{
				pos = formulaRefersTo.IndexOf('\'',1);
				if(pos >= 0 && formulaRefersTo.Length >= pos+3 && formulaRefersTo[pos+1] == '!')
				{
					sheetName = formulaRefersTo.Substring(1,pos-1);
					cells = formulaRefersTo.Substring(pos+2);
				}
				else return;
			}
			else
			{
				pos = formulaRefersTo.IndexOf('!');
				if(pos < 0)
				{
					sheetName = null;
					cells = formulaRefersTo;
				} 
				else
				{
					string fullsheetName = formulaRefersTo.Substring(0,pos);
					sheetName = fullsheetName;
					cells = formulaRefersTo.Substring(pos+1);
				}
			}

			int column;
			int row;
			GetPosition(cells, out column, out row);
			// A single cell sets min and max to the same position: "B3" gives column 1 and row 2.
			if(column >= 0 || row >= 0)
			{
				minRow = row;
				maxRow = row;
				minColumn = column;
				maxColumn = column;
			}
		}

		private bool TryParseAreaRef(string address, out int minColumn, out int minRow, out int maxColumn, out int maxRow, out string sheetName)
		{
			minColumn = -1;
			maxColumn = -1;
			minRow = -1;
			maxRow = -1;
			sheetName = null;

			string rightArea;

			if(address[0] == '\'')
			{
				int pos = address.IndexOf('\'' ,1);
				if(pos < 0 || address.Length < pos + 3 || address[pos + 1] != '!')
				{
					return false;
				}
				sheetName = address.Substring(1, pos - 1);
				rightArea = address.Substring(pos + 2);
			}
			else
			{
				// Text whose upper-cased form starts with this fixed prefix is not treated as an
				// area.
				if(address.ToUpper().StartsWith("UNREADABLE_PREFIX"))
				{
					return false;
				}

				int pos = address.IndexOf('!');
				if(pos >= 0)
				{
					sheetName = address.Substring(0, pos);
					rightArea = address.Substring(pos + 1);
				}
				else
				{
					sheetName = null;
					rightArea = address;
				}
			}

			// Exactly one ':' is required, so "A1" or "A1:B2:C3" falls through to the single-cell
			// path.
			string[] areas = rightArea.Split(':');

			if(areas.Length != 2)
			{
				return false;
			}

			string left = areas[0];
			string right = areas[1];

			GetPosition(left, out minColumn, out minRow);
			GetPosition(right, out maxColumn, out maxRow);

			// Both ends must have the same shape: rows only, columns only, or full cells.
			if(minColumn < 0)
			{
				if(minRow < 0 || maxColumn >= 0 || maxRow < 0) return false;
			}
			else if(minRow < 0)
			{
				if(maxColumn < 0 || maxRow >= 0) return false;
			}
			else
			{
				if(maxColumn < 0 || maxRow < 0) return false;
			}

			// The corners are normalized: "B5:A2" gives columns 0 to 1 and rows 1 to 4.
			if(minColumn > maxColumn)
			{
				int temp = minColumn;
				minColumn = maxColumn;
				maxColumn = temp;
			}
			if(minRow > maxRow)
			{
				int temp = minRow;
				minRow = maxRow;
				maxRow = temp;
			}

			return true;
		}
		
		private void GetPosition(string cellAddress, out int column, out int row)
		{
			column = -1;
			row = -1;

			Match m = _callMatchInfo.Match(cellAddress);
			if (!m.Success)
			{
				return;
			}

			Group columnGroup = m.Groups[1];
			if (columnGroup.Success)
			{
				string letters = columnGroup.Value;
				// Column letters count from zero at 'A' (65), so "Z" is 25. Two letters use (1 +
				// first) * 26 + second, so "AB" is 27.
				column = char.ToUpper(letters[0]) - 65;
				if (letters.Length == 2)
				{
					column = (1 + column) * 26 + char.ToUpper(letters[1]) - 65;
				}
			}
			else
			{
				column = -1;
			}

			Group rowGroup = m.Groups[2];
			if (rowGroup.Success)
			{
				string digits = rowGroup.Value;
				// Rows become zero-based: "A10" gives row 9.
				row = System.Int32.Parse(digits) - 1;
				return;
			}

			row = -1;
		}
	}
}
