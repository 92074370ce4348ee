/*
 * Presents one side of the borders of a whole cell range as a single border object. On
 * construction it finds the enclosing CellRange5 and keeps the chosen side. Each property read
 * compares that side across every element the range exposes and returns the shared value, or a
 * fallback when the values differ or there are none. Each property write is passed to every
 * element in turn.
 */
using System;
using MellaRio.Core;

internal class CellBorder : MellaRio.Core.Spreadsheet.XlsObject, IBorder
{
	internal CellBorder(AppImplementation2 A_0, object A_1, MellaRio.BordersLineType A_2) : base(A_0, A_1)
	{
		borderType = A_2;
		// Lookup happens once here, so the object is unusable unless it sits under a CellRange5;
		// otherwise construction throws ArgumentOutOfRangeException.
		InitializeRange();
	}

	public IBorder this[int index]
	{
		get
		{
			// Takes the range element at index, then selects its border for the side stored at
			// construction.
			return parentRange.lan(index)[borderType];
		}
	}

	public int Count()
	{
		return parentRange.lao();
	}

	private void InitializeRange()
	{
		parentRange = FindParent(typeof(CellRange5)) as CellRange5;
		if (parentRange == null)
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩒᭊⱚ㹞ㅠ既귤舦㍨粪ᱬ૮繰色⍴ﵶᵸ添", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("执缨㑪㭬Ῡྮࡰ燲⥴椶搸缺⵼䭾㱀怂", 4));
		}
	}

	private CellRange5 parentRange;

	/// <summary>
	/// Gets or sets line style.
	/// </summary>
	MellaRio.LineStyleType IBorder.LineStyle
	{
		get
		{
			int count = Count();
			// An empty range and mixed styles both give None, so None alone cannot tell them
			// apart; for example, styles Thin, Thin, Thick also return None.
			if (count == 0) {
				return MellaRio.LineStyleType.None;
			}
			MellaRio.LineStyleType b = this[0].LineStyle;
			int i = 1;
			while (i < count) {
				if (b != this[i].LineStyle) {
					return MellaRio.LineStyleType.None;
				}
				++i;
			}
			return b;
		}
		set
		{
			// With zero elements nothing is written.
			int num2 = Count();
			int i = 0;
			while (i < num2) {
				this[i].LineStyle = value;
				++i;
			}
		}
	}

	/// <summary>
	/// Gets or sets border's color.
	/// </summary>
	System.Drawing.Color IBorder.Color
	{
		get
		{
			int count = Count();
			if (count == 0) {
				// The ColorConverter.ezr value is the fallback for both the empty and the mixed
				// case.
				return ColorConverter.ezr;
			}
			System.Drawing.Color b = this[0].Color;
			int i = 1;
			while (i < count) {
				if (b != this[i].Color) {
					return ColorConverter.ezr;
				}
				++i;
			}
			return b;
		}
		set
		{
			int num2 = Count();
			int j = 0;
			while (j < num2) {
				this[j].Color = value;
				++j;
			}
		}
	}

	/// <summary>
	/// Gets or sets border's known color.
	/// </summary>
	MellaRio.ExcelColors IBorder.KnownColor
	{
		get
		{
			int count = Count();
			if (count == 0) {
				return MellaRio.ExcelColors.None;
			}
			MellaRio.ExcelColors excelColors = this[0].KnownColor;
			int i = 1;
			while (i < count) {
				if (excelColors != this[i].KnownColor) {
					return MellaRio.ExcelColors.None;
				}
				++i;
			}
			return excelColors;
		}
		set
		{
			int i = Count();
			int j = 0;
			while (j < i) {
				this[j].KnownColor = value;
				++j;
			}
		}
	}

	/// <summary>
	/// Gets the color object.
	/// </summary>
	MellaRio.OColor IBorder.OColor
	{
		get
		{
			// Always throws, even on a range with one element.
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Gets or sets whether to show a diagonal line, passing through the cell.
	/// </summary>
	bool IBorder.ShowDiagonalLine
	{
		get
		{
			int count = Count();
			if (count == 0) {
				// False also covers mixed values, so false does not mean every element hides its
				// diagonal.
				return false;
			}
			bool b = this[0].ShowDiagonalLine;
			int i = 1;
			while (i < count) {
				if (b != this[i].ShowDiagonalLine) {
					return false;
				}
				++i;
			}
			return b;
		}
		set
		{
			int num2 = Count();
			int j = 0;
			while (j < num2) {
				this[j].ShowDiagonalLine = value;
				++j;
			}
		}
	}

	private MellaRio.BordersLineType borderType;
}
