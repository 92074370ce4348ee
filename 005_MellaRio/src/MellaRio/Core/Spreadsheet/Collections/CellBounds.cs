/*
 * A value type holding one rectangular cell range as four integers, with Left and Right as columns
 * and Top and Bottom as rows. Instances are built from coordinates, copied from another range, or
 * parsed from two cell references. Parsing and text output both go through
 * DateConverter.ConvertCellReference to convert between a reference and a column/row pair.
 * CompareTo orders ranges by their top-left corner only.
 */
global using CellBounds = MellaRio.Core.Spreadsheet.Collections.CellBounds;
#pragma warning disable
using System;
using System.Text;
#pragma warning restore
namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Rectangle given by integer bounds.
	/// </summary>
	internal partial struct CellBounds
		: IComparable
	{
		/// <summary>
		/// Parse fills Left and Right with columns and Top and Bottom with rows. Nothing checks
		/// that Left &lt;= Right or Top &lt;= Bottom.
		/// </summary>
		public int Left;
		public int Right;
		public int Top;
		public int Bottom;

		/// <summary>
		/// Compares by Left, then by Top.
		/// </summary>
		/// <param name="obj">Passing object </param>
		/// <remarks>Implementing IComparable interface</remarks>
		/// <returns>Returns -1, if this precedes obj, 
		/// Returns 1, if this follows obj, 
		/// Returns 0, if both start at the same place </returns>
		public int CompareTo(object obj)
		{
			// Unboxing throws if obj is null or not a CellBounds, so only ranges can be compared.
			CellBounds other = (CellBounds)obj;
			if (Left > other.Left)
			{
				return 1;
			}

			if (Left < other.Left)
			{
				return -1;
			}

			// Top is compared only when the Left values are equal, and Right and Bottom are never
			// compared. For example, (Left 2, Top 5) against (Left 2, Top 3) returns 1, while two
			// ranges sharing a top-left corner but differing in size return 0.
			if (Top > other.Top)
			{
				return 1;
			}

			if (Top < other.Top)
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// This method overrides System.Object.ToString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Writes the first corner as a cell reference, then the second corner, then the four
			// raw numbers, with each piece preceded by a fixed label and no separators between the
			// numbers.
			System.Text.StringBuilder builder = new StringBuilder();
			builder.Append("0000h,");
			builder.Append(DateConverter.ConvertCellReference(Left, Top));
			builder.Append("0001h,");
			builder.Append(DateConverter.ConvertCellReference(Right, Bottom));
			builder.Append("0002h,");
			builder.Append("0003h,");
			builder.Append(Left);
			builder.Append("0004h,");
			builder.Append(Top);
			builder.Append("0005h,");
			builder.Append(Right);
			builder.Append("0006h,");
			builder.Append(Bottom);
			builder.Append("0007h,");
			return builder.ToString();
		}
		/// <summary>
		/// Copies the four fields one by one into a new value, so the result shares nothing with
		/// source.
		/// </summary>
		internal static MellaRio.Core.Spreadsheet.Collections.CellBounds Clone(MellaRio.Core.Spreadsheet.Collections.CellBounds source)
		{
			return new CellBounds()
			{
				Left = source.Left,
				Top = source.Top,
				Right = source.Right,
				Bottom = source.Bottom
			};
		}
		public static MellaRio.Core.Spreadsheet.Collections.CellBounds Create(int left, int top, int right, int bottom)
		{
			return new CellBounds()
			{
				Left = left,
				Top = top,
				Right = right,
				Bottom = bottom
			};
		}
		/// <summary>
		/// The first reference sets Left and Top, and the last sets Right and Bottom. They are not
		/// reordered, so passing the corners reversed gives Left greater than Right.
		/// </summary>
		public static MellaRio.Core.Spreadsheet.Collections.CellBounds Parse(string first, string last)
		{
			MellaRio.Core.Spreadsheet.Collections.CellBounds bounds = default(MellaRio.Core.Spreadsheet.Collections.CellBounds);
			int column;
			int row;
			DateConverter.ConvertCellReference(first, out column, out row);
			bounds.Left = column;
			bounds.Top = row;
			DateConverter.ConvertCellReference(last, out column, out row);
			bounds.Right = column;
			bounds.Bottom = row;
			return bounds;
		}
	}
}
