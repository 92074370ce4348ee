/*
 * Declares contracts and constants for spreadsheet handling: interfaces for grid cells, worksheet
 * sources, the workbook application, gradient fills and formula providers; enums for print,
 * alignment, label, pane, zoom and calculation settings; a range exception; a delegate that yields
 * BIFF records; and two COM interfaces for byte storage and enumeration. It holds no executable
 * logic, only the member shapes and numeric values that implementing types exchange. Most
 * accessors are plain methods marked SpecialName rather than C# properties, so callers invoke them
 * with parentheses.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal interface IGridCell : IDisposable
{
[SpecialName]
Color CellColor();
[SpecialName]
int RowIndex();
[SpecialName]
int GetPositionX();
[SpecialName]
int GetPositionY();
[SpecialName]
Rectangle Bounds();
[SpecialName]
bool IsVisible();
[SpecialName]
bool GetAutoSize();
[SpecialName]
bool IsActive();
[SpecialName]
bool GetEnabled();
[SpecialName]
void RowIndex(bool value);
}
internal enum RecordKind3
{
None = 0,
Portrait = 1,
Slot2 = 2,
Slot3 = 3,
Slot4 = 4,
Slot5 = 5,
Slot6 = 6,
Slot7 = 7,
Slot8 = 8,
Slot9 = 9,
Slot10 = 10,
Slot11 = 11,
Slot12 = 12,
Slot13 = 13,
Slot14 = 14,
Slot15 = 15,
Slot16 = 16,
Slot17 = 17,
Slot18 = 18,
Slot19 = 19,
Slot20 = 20,
Slot21 = 21,
Slot22 = 22,
Slot23 = 23
}
internal enum SheetViewMode
{
Default = 0,
Mode1 = 1,
Mode2 = 2,
Mode3 = 3,
Mode4 = 4,
Mode5 = 5
}
/// <summary>
/// The values are distinct powers of two, so styles combine with bitwise OR; for example, Bold |
/// Wrap is 1 + 16 = 17, and testing that value against Italic (2) gives zero.
/// </summary>
[Flags]
internal enum PrintFlags
{
Bold = 1,
Italic = 2,
Underline = 4,
Strikeout = 8,
Wrap = 16,
Shrink = 32
}
internal enum CellAlignment
{
None = 0,
Center = 1,
Bottom = 2,
Top = 3,
Justify = 4,
/// <summary>
/// Distributed jumps to 8 after the consecutive values 0 through 4, so code must compare against
/// the named member rather than assume a contiguous range.
/// </summary>
Distributed = 8
}
internal enum ZoomMode
{
Normal = 0,
Preview = 1,
Full = 2
}
/// <summary>
/// The members are declared out of numeric order. Their assigned numbers, 0 through 7 with each
/// used once, are what gets compared and stored, not their position in the list.
/// </summary>
internal enum DataLabelPosition
{
Auto = 0,
Center = 1,
Outside = 2,
Above = 4,
Inside = 3,
Best = 7,
Below = 5,
Left = 6
}
internal enum PaneState
{
Frozen = 0,
Split = 1,
Unfrozen = 2,
Hidden = 3,
Selected = 4
}
/// <summary>
/// Implementers must satisfy both base interfaces and also produce formula tokens, either for a
/// given rectangle or for the object as a whole.
/// </summary>
internal interface IFormulaProvider : IRangeResolver, IBoundsSource
{
MellaRio.Core.Parser.Biff_Records.Formula.Ptg ToFormula(Rectangle bounds);
MellaRio.Core.Parser.Biff_Records.Formula.Ptg WrapAsFormula();
}
internal enum ConnectorKind
{
Level1 = 1,
Level2 = 2
}
internal interface IWorkbookApplication : MellaRio.Core.IExcelApplication
{
[SpecialName]
MellaRio.Core.IXLSRange SelectedRange();
[SpecialName]
MellaRio.Core.IWorksheet ActiveSheet();
[SpecialName]
MellaRio.Core.IWorkbook ActiveWorkbook();
[SpecialName]
MellaRio.Core.IWorkbooks Workbooks();
[SpecialName]
MellaRio.Core.IWorksheets Worksheets();
[SpecialName]
MellaRio.Core.IXLSRange CurrentRange();
[SpecialName]
bool IsBusy();
[SpecialName]
void EnableEvents(bool value);
[SpecialName]
bool DisplayAlerts();
[SpecialName]
void DisplayAlerts(bool value);
[SpecialName]
int MajorVersion();
[SpecialName]
int MinorVersion();
[SpecialName]
int BuildNumber();
[SpecialName]
string UserName();
[SpecialName]
void SetUserName(string userName);
[SpecialName]
string Title();
[SpecialName]
string FilePath();
[SpecialName]
string Author();
[SpecialName]
string Company();
[SpecialName]
void SetCompany(string company);
[SpecialName]
bool IsProtected();
[SpecialName]
double Zoom();
[SpecialName]
double ZoomLevel();
[SpecialName]
bool IsReadOnly();
[SpecialName]
char ThousandsSeparator();
[SpecialName]
char DecimalSeparator();
[SpecialName]
string LocaleName();
[SpecialName]
string CultureName();
[SpecialName]
double Precision();
[SpecialName]
bool IsCalculated();
[SpecialName]
bool IsSaved();
[SpecialName]
int DefaultSheetCount();
[SpecialName]
bool HasMacros();
[SpecialName]
bool IsVisible();
[SpecialName]
void Visible(bool value);
[SpecialName]
MellaRio.DataProviderType DataProvider();
/// <summary>
/// The return type is nullable, so an implementation can return null instead of a compression
/// level.
/// </summary>
[SpecialName]
Spire.Compression.CompressionLevel? CompressionLevel();
double ConvertToPoints(double value);
void OpenFile(string path);
/// <summary>
/// Converts a value from one MeasureUnits unit to another; ConvertToPoints takes a single value
/// with no unit arguments.
/// </summary>
double ConvertUnits(double value, MellaRio.MeasureUnits fromUnit, MellaRio.MeasureUnits toUnit);
}
internal partial interface IGradientFill : MellaRio.Core.IShapeFill
{
bool Tile
{
get;
set;
}
MellaRio.Core.Spreadsheet.Shapes.GradientStops PreservedGradient
{
get;
set;
}
bool IsGradientSupported
{
get;
set;
}
}
internal interface IWorksheetSource : IPartHolder, IDisposable
{
[SpecialName]
int Position();
[SpecialName]
void SetPosition(int value);
[SpecialName]
void Depth(int value);
[SpecialName]
int Depth();
[SpecialName]
void SetIndex(int value);
[SpecialName]
ElementSink StartCell();
[SpecialName]
ElementSink EndCell();
[SpecialName]
TokenKind TokenType();
[SpecialName]
IGridCell Panel();
[SpecialName]
CellComment Comment();
[SpecialName]
Decoration PageSetup();
[SpecialName]
IIndexedCollection Chart();
[SpecialName]
IGridCell ActivePanel();
[SpecialName]
SheetItem Sheet();
[SpecialName]
WorkbookSet Workbook();
[SpecialName]
WorkbookSet Workbooks();
[SpecialName]
int SheetIndex();
[SpecialName]
bool IsHidden();
[SpecialName]
int Rank();
[SpecialName]
int Left();
[SpecialName]
void Left(int value);
[SpecialName]
int Top();
[SpecialName]
int Right();
[SpecialName]
void Right(int value);
[SpecialName]
bool IsMerged();
[SpecialName]
bool IsLocked();
[SpecialName]
bool IsFormula();
[SpecialName]
bool IsVolatile();
[SpecialName]
bool HasData();
[SpecialName]
FontSettings Font();
[SpecialName]
bool IsBold();
[SpecialName]
string Text();
[SpecialName]
Size Size();
void Update();
}
internal enum TextAlignment2
{
Axis0 = 0,
Axis1 = 1,
Axis2 = 2
}
internal enum ImageFormat3
{
Index9 = 9,
Index11 = 11,
Index3 = 3,
Index4 = 4,
Index6 = 6,
Index7 = 7,
Index2 = 2,
Index10 = 10,
Index12 = 12,
Index8 = 8,
Index0 = 0,
Index13 = 13,
Index5 = 5,
Index1 = 1
}
/// <summary>
/// Derives from ApplicationException. Serializable lets instances be serialized like other
/// exceptions.
/// </summary>
[Serializable]
internal class RangeException : ApplicationException
{
/// <summary>
/// Being private, this message prefix is reachable only from inside this class.
/// </summary>
private const string InvalidRangeMessage = "Invalid range. ";
}
internal enum ExportFormat
{
None = 0,
Part1 = 1,
Part2 = 2,
Part3 = 3,
Part4 = 4,
Part5 = 5,
Part6 = 6
}
internal interface IPaletteEntry : IDisposable
{
[SpecialName]
void SetIndex(int index);
[SpecialName]
string Caption();
[SpecialName]
void SetCaption(string caption);
[SpecialName]
TextAlignment Alignment();
[SpecialName]
void SetAlignment(TextAlignment alignment);
[SpecialName]
void EndStyle(TextAlignment alignment);
}
internal delegate MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] BiffRecordGetter();
[Flags]
internal enum ObjectFlags
{
Flag0 = 0,
Flag1 = 1,
Flag2 = 2,
Flag3 = 3,
Flag4 = 4,
Flag5 = 5,
Flag6 = 6,
Flag7 = 7,
Flag8 = 8,
Flag9 = 9,
Flag10 = 10,
Flag11 = 11,
Flag16 = 16,
Flag17 = 17,
Flag18 = 18,
Flag19 = 19,
Flag20 = 20,
Flag21 = 21,
Flag22 = 22,
Flag23 = 23,
Flag24 = 24,
Flag25 = 25,
Flag26 = 26,
Flag27 = 27,
Flag28 = 28,
Flag29 = 29,
Flag30 = 30,
Flag31 = 31,
Flag32 = 32,
Flag33 = 33,
Flag34 = 34,
Flag35 = 35,
Flag36 = 36,
Flag37 = 37,
Flag38 = 38,
Flag39 = 39,
Flag40 = 40,
Flag41 = 41,
Flag42 = 42,
Flag43 = 43,
Flag44 = 44,
Flag45 = 45,
Flag46 = 46,
Flag47 = 47,
Flag48 = 48,
Flag49 = 49,
Flag32768 = 32768,
Flag16384 = 16384,
/// <summary>
/// 65280 is 0xFF00 and covers bits 8 through 15. Flag16384 (0x4000) and Flag32768 (0x8000) both
/// fall inside that mask, while every member from Flag1 to Flag49 falls outside it.
/// </summary>
HighByteMask = 65280
}
internal enum CalcMode
{
Manual = 0,
Automatic = 1,
Iterative = 2
}
/// <summary>
/// CLSCompliant(false) is needed because the signatures use ulong and uint, which are not
/// CLS-compliant types.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
[Guid("0000000a-0000-0000-C000-000000000046")]
internal interface IByteStore
{
/// <summary>
/// Both read and write take a caller-supplied byte array marshalled as a C-style array, and they
/// report the number of bytes actually transferred through the out parameter. That count can be
/// smaller than the requested count, so callers should check it.
/// </summary>
int ReadAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint read);
int WriteAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint written);
int Flush();
int SetSize(ulong size);
int LockRegion(ulong offset, ulong length, uint lockType);
int UnlockRegion(ulong offset, ulong length, uint lockType);
/// <summary>
/// Like the other members, this returns an int status code. The storage details come back through
/// the out StatStorage parameter.
/// </summary>
int Stat(out StatStorage stat, uint flags);
}
/// <summary>
/// ComImport binds this declaration to an existing COM interface identified by the GUID, and vtable
/// order follows the declaration order of the methods below.
/// </summary>
[ComImport]
[Guid("00000103-0000-0000-c000-000000000046")]
[CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IRangeEnumerator
{
/// <summary>
/// PreserveSig makes each uint status come back unchanged instead of being turned into a .NET
/// exception, so callers must inspect the returned value themselves.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig)]
uint Clone(ref IRangeEnumerator clone);
[MethodImpl(MethodImplOptions.PreserveSig)]
uint Next(uint count, ref EnumState state, ref uint fetched);
[MethodImpl(MethodImplOptions.PreserveSig)]
uint Reset();
[MethodImpl(MethodImplOptions.PreserveSig)]
uint Skip(uint count);
}
internal enum ImportMode
{
Csv = 1,
Text = 2
}
/// <summary>
/// Error kinds run from 0 to 4, and 0 (None) means no error.
/// </summary>
internal enum ErrorKind
{
None = 0,
Value = 1,
Reference = 2,
Name = 3,
Division = 4
}
