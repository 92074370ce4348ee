using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;

namespace Spire.Spreadsheet.Forms
{
	/// <summary>
	/// Represents a named range instance that a referred range name.
	/// </summary>
	[Serializable]
	class NamedRange : INamedRange
	{
		#region Members
		string _Name;
		string _RefersTo;
		static Regex _rxA1Address = new Regex(@"(([\w\s]+)!)?(\$?[A-Za-z]+\$?\d+)(:(\$?[A-Za-z]+\$?\d+))?");
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Spire.Spreadsheet.Forms.NamedRange"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="refers">A cell reference.</param>
		internal NamedRange(string name, string refers)
		{
			_Name = name;
			if (refers != null && refers.Length > 0 && refers[0] != '=')
				_RefersTo = "=" + refers;
			else
				_RefersTo = refers;
		}
		#endregion

		#region INamedRange Members
		string INamedRange.Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		string INamedRange.RefersTo
		{
			get { return _RefersTo; }
		}
		#endregion

		#region Public methods

		public void GetReferencing(out string table, out int r1, out int c1, out int r2, out int c2)
		{
			#region Parsing A1 notation

			c1 = -1;
			c2 = -1;
			r1 = -1;
			r2 = -1;
			table = null;

			string rt = _RefersTo;

			if (rt == null)
				return;

			if (rt.Length < 2)
				return;

			rt = rt.Remove(0, 1);

			if (IsAbsoluteRange(rt, out c1, out r1, out c2, out r2, out table))
				return;

			string strTableName, refRange;

			if (rt[0] == '\'')
			{
				int quote1 = rt.IndexOf('\'', 1);

				if (quote1 < 0 || rt.Length < quote1 + 3 || rt[quote1 + 1] != '!')
					return;

				strTableName = rt.Substring(0, quote1 + 1);
				table = rt.Substring(1, quote1 - 1);
				refRange = rt.Substring(quote1 + 2);
			}
			else
			{
				int exPos = rt.IndexOf('!');

				if (exPos >= 0)
				{
					strTableName = rt.Substring(0, exPos);
					table = strTableName;
					refRange = rt.Substring(exPos + 1);
				}
				else
				{
					strTableName = null;
					table = null;
					refRange = rt;
				}
			}

			int xdigit, ydigit;
			ParseA1AddrNonAbs(refRange, out xdigit, out ydigit);

			if (xdigit >= 0 || ydigit >= 0)
			{
				r1 = ydigit;
				r2 = ydigit;
				c1 = xdigit;
				c2 = xdigit;
			}

			#endregion
		}

		/// <summary>
		/// Determines whether a string taken from the <see cref="Spire.Spreadsheet.Forms.INamedRange.RefersTo"/> property is 
		/// a valid two-part A1 range of cells, entire rows or entire columns.
		/// </summary>
		/// <param name="refRange">The string to check.</param>
		/// <param name="c1">Zero-based column index of the left corner of the range.</param>
		/// <param name="r1">Zero-based row index of the upper corner of the range.</param>
		/// <param name="c2">Zero-based column index of the right corner of the range.</param>
		/// <param name="r2">Zero-based row index of the bottom corner of the range.</param>
		/// <param name="refTarget">The sheet name that qualifies <paramref name="refRange"/>, or null.</param>
		/// <returns>true if the range is valid; otherwise false.</returns>
		bool IsAbsoluteRange(string refRange, out int c1, out int r1, out int c2, out int r2, out string refTarget)
		{
			c1 = -1;
			r1 = -1;
			c2 = -1;
			r2 = -1;
			refTarget = null;

            #region

            if (refRange[0] == '\'')
            {
                int quote1 = refRange.IndexOf('\'', 1);

                if (quote1 < 0 || refRange.Length < quote1 + 3 || refRange[quote1 + 1] != '!')
                    return false;

                refTarget = refRange.Substring(1, quote1 - 1);

                refRange = refRange.Substring(quote1 + 2);
            }
            else
            {
                if (refRange.ToUpper().StartsWith("R["))
                    return false;

                int exPos = refRange.IndexOf('!');

                if (exPos >= 0)
                {
                    refTarget = refRange.Substring(0, exPos);

                    refRange = refRange.Substring(exPos + 1);
                }
                else
                {
                    refTarget = null;
                }
            }

            #endregion

            #region
			string[] parameters = refRange.Split(':');
			if (parameters.Length != 2)
				return false;

			ParseA1AddrNonAbs(parameters[0], out c1, out r1);
			ParseA1AddrNonAbs(parameters[1], out c2, out r2);

			if (c1 < 0)
			{
				if (r1 < 0 || c2 >= 0 || r2 < 0)
					return false;
			}
			else if (r1 < 0)
			{
				if (c2 < 0 || r2 >= 0)
					return false;
			}
			else if (c2 < 0 || r2 < 0)
				return false;

			if (c1 > c2)
			{
				int tmp = c1;
				c1 = c2;
				c2 = tmp;
			}

			if (r1 > r2)
			{
				int tmp = r1;
				r1 = r2;
				r2 = tmp;
			}
            #endregion
			return true;
		}

		void ParseA1AddrNonAbs(string strAddr, out int c, out int r)
		{
			c = -1;
			r = -1;

			Match match = _rxA1Address.Match(strAddr);
			if (!match.Success)
				return;

			Group colGroup = match.Groups["Column"];
			if (colGroup.Success)
			{
				string s = colGroup.Value;
				c = Char.ToUpper(s[0]) - 65;
				if (s.Length == 2)
					c = (1 + c) * 26 + Char.ToUpper(s[1]) - 65;
			}
			else
				c = -1;

			Group rowGroup = match.Groups["Row"];
			if (rowGroup.Success)
			{
				string str = rowGroup.Value;
				r = int.Parse(str) - 1;
			}
			else
				r = -1;
		}

		#endregion
	
		internal string GetName() { return _Name; }

		internal void GetRangReferenceRang(out string table, out int r1, out int c1, out int r2, out int c2)
		{
			GetReferencing(out table, out r1, out c1, out r2, out c2);
		}
}
}
