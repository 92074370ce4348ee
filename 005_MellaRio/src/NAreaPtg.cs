/*
 * Turns a relative, shared-formula area reference into an absolute one anchored at a given cell,
 * and writes or renders it with its stored row and column offsets. ConvertSharedToken adds the
 * anchor cell to each relative corner and builds a plain AreaPtg. ToString temporarily shifts the
 * stored corners by the cell, renders through the base class, then restores them. ToByteArray
 * rewrites the 97-2003 payload with the adjusted values.
 */
using System;


using System.Collections.Generic;

using MellaRio;

using MellaRio.Core;

using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Parser;

using MellaRio.Core.Parser.Biff_Records;

using System.Globalization;

using MellaRio.Core.Parser.Biff_Records.Formula;

[CLSCompliant(false)]

[FormulaTokenAttribute(FormulaToken.tAreaN3)]

[FormulaTokenAttribute(FormulaToken.tAreaN2)]

[FormulaTokenAttribute(FormulaToken.tAreaN1)]

internal class NAreaPtg : AreaPtg

{

/// <summary>
/// Subtracted from both rows in ToByteArray; set only by the reference constructor, otherwise zero.
/// </summary>
private int m_iRowAdjustment;

/// <summary>
/// Subtracted from both columns in ToByteArray; set only by the reference constructor, otherwise
/// zero.
/// </summary>
private int m_iColAdjustment;

public NAreaPtg() : base()

{

}

public NAreaPtg(string token, IWorkbook wb) : base(token, wb)

{

}

public NAreaPtg(int row1, int row2, string col1, string col2, string absRowRel1, string absRowRel2, bool boundsheet, IWorkbook wb)

{

InitializeFromReference(row1, row2, col1, col2, absRowRel1, absRowRel2, boundsheet, wb);

m_iRowAdjustment = row1;

m_iColAdjustment = row2;

}

public NAreaPtg(DataProvider arrData, int iOffset, ExcelVersion version)

: base(arrData, iOffset, version)

{

}

public short FirstColumnOffset

{

// Casting through ushort to short makes stored values above 32767 read as negative offsets, e.g.
// 65535 gives -1.
get { return (short)(ushort)GetFirstColumn(); }

set { SetFirstColumn((ushort)value); }

}

public short LastColumnOffset

{

get { return (short)(ushort)GetLastColumn(); }

set { SetLastColumn((ushort)value); }

}

public override Ptg ConvertSharedToken(IWorkbook wb, int row, int column)

{

// Corners of an area spanning whole rows or columns are kept as stored rather than shifted by the
// anchor cell.
bool isFullRow = IsFullRowSpan(wb);

bool isFullColumn = IsFullColumnSpan(wb);

int rwFirst, colFirst, rwLast, colLast;

// Example: anchor column 5 with a relative offset of 2 gives column 7.
if (GetFirstColumnRelative() && !isFullRow)

colFirst = column + FirstColumnOffset;

else

colFirst = FirstColumnOffset;

if (GetFirstRowRelative() && !isFullColumn)

rwFirst = row + GetFirstRow();

else

rwFirst = GetFirstRow();

if (GetLastColumnRelative() && !isFullRow)

colLast = column + LastColumnOffset;

else

colLast = LastColumnOffset;

if (GetLastRowRelative() && !isFullColumn)

rwLast = row + GetLastRow();

else

rwLast = GetLastRow();

// The older format wraps by truncation, so column 258 becomes 2 and row 65537 becomes 1.
if (wb.Version == ExcelVersion.Version97to2003)

{

colFirst = (byte)colFirst;

colLast = (byte)colLast;

rwFirst = (ushort)rwFirst;

rwLast = (ushort)rwLast;

}

AreaPtg retval = new AreaPtg(rwFirst, colFirst, rwLast, colLast, GetFirstFlags(), GetLastFlags());

// Maps tAreaN1..tAreaN3 to index 1..3, then to the matching plain area token.
retval.TokenCode = AreaPtg.AreaTokenFromIndex(TokenToCode(TokenCode));

return retval;

}

public static int TokenToCode(FormulaToken token)

{

switch (token)

{

case FormulaToken.tAreaN1:

{

return 1;

}

case FormulaToken.tAreaN2:

{

return 2;

}

case FormulaToken.tAreaN3:

{

return 3;

}

}

// Any token other than the three N-area codes is rejected.
throw new ArgumentOutOfRangeException("");

}

public static FormulaToken CodeToToken(int token)

{

switch (token)

{

case 1:

{

return FormulaToken.tAreaN1;

}

case 2:

{

return FormulaToken.tAreaN2;

}

case 3:

{

return FormulaToken.tAreaN3;

}

}

throw new ArgumentOutOfRangeException("");

}

public override byte[] ToByteArray(ExcelVersion version)

{

byte[] data;

if (version == ExcelVersion.Version97to2003)

{

data = base.ToByteArray(version);

int index = 1;

// The 97-2003 payload is token byte, two 2-byte rows, then column and flags bytes for each corner;
// the base bytes are overwritten from offset 1.
int row1 = GetFirstRow() - m_iRowAdjustment, row2 = GetLastRow() - m_iRowAdjustment;

int col1 = FirstColumnOffset - m_iColAdjustment, col2 = LastColumnOffset - m_iColAdjustment;

// If any value exceeds its field width, the leading token byte is replaced with the one
// GetFormulaToken returns.
if (row1 > ushort.MaxValue || row2 > ushort.MaxValue || col1 > byte.MaxValue ||

col2 > byte.MaxValue)

{

FormulaToken token = GetFormulaToken();

data[0] = (byte)token;

}

BitConverter.GetBytes((ushort)row1).CopyTo(data, index);

index += 2;

BitConverter.GetBytes((ushort)row2).CopyTo(data, index);

index += 2;

data[index++] = (byte)col1;

data[index++] = FirstFlags;

data[index++] = (byte)col2;

data[index] = LastFlags;

return data;

}

return base.ToByteArray(version);

}

public override string ToString(FormulaUtil util, int row, int column, bool addQuote, NumberFormatInfo info,

bool useFullColumnRowNotation)

{

string result;

int firstRow = GetFirstRow();

short firstColumn = FirstColumnOffset;

int lastRow = GetLastRow();

short lastColumn = LastColumnOffset;

if ((GetFirstFlags() & 0x80) != 0)

{

// The anchor row is one-based, so row 1 adds nothing; sums past 65535 wrap, e.g. 65535 plus 1
// gives 0.
int newRow = GetFirstRow() + (row - 1);

if (newRow > ushort.MaxValue)

newRow = newRow - ushort.MaxValue - 1;

SetFirstRow(newRow);

}

if ((GetFirstFlags() & 0x40) != 0)

{

int newColumn = FirstColumnOffset + (column - 1);

// Columns wrap past 255 in the same way.
if (newColumn > byte.MaxValue)

newColumn = newColumn - byte.MaxValue - 1;

FirstColumnOffset = (short)newColumn;

}

if ((GetLastFlags() & 0x80) != 0)

{

int newRow = GetLastRow() + (row - 1);

if (newRow > ushort.MaxValue)

newRow = newRow - ushort.MaxValue - 1;

SetLastRow(newRow);

}

if ((GetLastFlags() & 0x40) != 0)

{

int newColumn = LastColumnOffset + (column - 1);

if (newColumn > byte.MaxValue)

newColumn = newColumn - byte.MaxValue - 1;

LastColumnOffset = (short)newColumn;

}

result = base.ToString(util, row, column, addQuote, info, useFullColumnRowNotation);

// Restoring the saved values keeps the stored offsets unchanged, so later conversions still see
// them.
SetFirstRow(firstRow);

FirstColumnOffset = firstColumn;

SetLastRow(lastRow);

LastColumnOffset = lastColumn;

return result;

}

}
