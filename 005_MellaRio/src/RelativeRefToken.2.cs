/*
 * Formula operand token for the relative reference codes tRefN1 to tRefN3, which map to the
 * indexes 1 to 3 in both directions. The position constructor stores the row and column as offsets
 * from the given cell. ConvertSharedToken turns the offsets into a plain BaseFormulaToken placed
 * against a grid cell. ToString turns them back into display values against a given row and
 * column.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio;

//namespace MellaRio.Core.Parser.Biff_Records.Formula.Operands
//{
	[FormulaTokenAttribute(FormulaToken.tRefN1)]
	[FormulaTokenAttribute(FormulaToken.tRefN2)]
	[FormulaTokenAttribute(FormulaToken.tRefN3)]
	[CLSCompliant(false)]
	class RelativeRefToken : BaseFormulaToken
	{
		/// <summary>
		/// Throws for any token code other than the three relative ones, so ConvertSharedToken
		/// fails on a token whose code was never set to one of them.
		/// </summary>
		public static int GetTokenIndex(FormulaToken token)
		{
			switch (token)
			{
				case FormulaToken.tRefN1:
					return 1;
				case FormulaToken.tRefN2:
					return 2;
				case FormulaToken.tRefN3:
					return 3;
				default:
					throw new ArgumentOutOfRangeException("Invalid relative token");
			}
		}

		public static FormulaToken GetRelativeToken(int iToken)
		{
			switch (iToken)
			{
				case 1: return FormulaToken.tRefN1;
				case 2: return FormulaToken.tRefN2;
				case 3: return FormulaToken.tRefN3;
				default: throw new ArgumentOutOfRangeException("Invalid token");
			}
		}

		#region .ctor
		public RelativeRefToken()
		{
		}

		public RelativeRefToken(DataProvider iData, int iOffset, ExcelVersion iVersion)
			: base(iData, iOffset, iVersion)
		{
		}

		public RelativeRefToken(int iRow, int iCol, string iFormulaString, string sheetName, bool tableRange)
		{
			this.__n4e07408562bedb8b60ce05c1(iRow, iCol, iFormulaString, sheetName, tableRange);
			// Subtracts the given column, then the given row, from values read back after
			// initialization, so the token keeps offsets relative to the cell passed in.
			this.__ne7f6c011776e8db7cd330b54(this.__n6b51d431df5d7f141cbececc() - iCol);
			this.__n4b227777d4dd1fc61c6f884f(this.__n4a44dc15364204a80fe80e90() - iRow);
			base.__n4e07408562bedb8b60ce05c1(true);
			base.__n4b227777d4dd1fc61c6f884f(true);
		}
		#endregion


		#region Methods
		public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg ConvertSharedToken(MellaRio.Core.IWorkbook wbook, int iGridRow, int iGridCol)
		{
			int rtRow;
			int rtCol;

			//设置正确相对定位关系
			if (wbook.Version == MellaRio.ExcelVersion.Version97to2003)
				rtCol = this.__n6b51d431df5d7f141cbececc();
			else
				rtCol = base.__n6b51d431df5d7f141cbececc();
			if (wbook.Version == MellaRio.ExcelVersion.Version97to2003)
				rtRow = this.__n4a44dc15364204a80fe80e90();
			else
				rtRow = base.__n4a44dc15364204a80fe80e90();
			// When the flag is set, the offset is added to the grid position; for example grid
			// column 3 with offset -1 gives column 2.
			int colOffset = this.__ne7f6c011776e8db7cd330b54() ? iGridCol + rtCol : rtCol;
			int rowOffset = this.__n7902699be42c8a8e46fbbb45() ? iGridRow + rtRow : rtRow;
			// Truncation mimics the narrow 97-2003 fields: column 260 becomes 4, column -1 becomes
			// 255, and row 65537 becomes 1.
			if (wbook.Version == MellaRio.ExcelVersion.Version97to2003)
			{
				colOffset = (byte)colOffset;
				rowOffset = (ushort)rowOffset;
			}

			Ptg pTemp = new BaseFormulaToken(rowOffset, colOffset, ntz());
			int iToken = GetTokenIndex(TokenCode);
			// Carries the relative index 1 to 3 of this token over to the new token's code.
			pTemp.TokenCode = BaseFormulaToken.__n4e07408562bedb8b60ce05c1(iToken);
			return pTemp;
		}

		public override string ToString(FormulaUtil util, int iRow, int iCol, bool appStyle, NumberFormatInfo numInfo, bool isConditionalFormat)
		{
			// The short casts turn stored values such as 65535 into -1, so wrapped offsets count
			// as negative; with iRow 5 and refRow -1 the row value is |5 - 1 - 1| = 3.
			short refRow = (short)this.__n4a44dc15364204a80fe80e90();
			short refCol = (short)this.__n6b51d431df5d7f141cbececc();
			int rowValue;
			int colValue;
			if (this.__n7902699be42c8a8e46fbbb45())
				rowValue = System.Math.Abs(iRow + refRow - 1);
			else
				rowValue = this.__n4a44dc15364204a80fe80e90();
			if (this.__ne7f6c011776e8db7cd330b54())
				colValue = System.Math.Abs(iCol + refCol - 1);
			else
				colValue = this.__n6b51d431df5d7f141cbececc();
			return BaseFormulaToken.__n4e07408562bedb8b60ce05c1(iRow, iCol,
														   rowValue, colValue,
														   this.__n7902699be42c8a8e46fbbb45(), this.__ne7f6c011776e8db7cd330b54(),
														   appStyle);
		}
		#endregion
	}
//}
