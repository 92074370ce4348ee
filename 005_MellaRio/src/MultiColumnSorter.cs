/*
 * Sorts a jagged table of rows by one column with a recursive merge sort, choosing the comparison
 * from the type in pja and the direction in pjb. SortByColumnType picks the sort method. Each sort
 * method splits its rows with CopyRowRange, sorts both halves by calling itself, and merges them.
 * When two merged rows tie and a further column exists, the pair is sent back through
 * SortByColumnType on the next column and written with MergeRowsInto. The Apply methods replace
 * piy with a sorted copy. Getting or setting the active range throws NotSupportedException.
 */
using System;


internal class MultiColumnSorter: RowSorterBase
{

public MultiColumnSorter(object[][] rows, Type[] columnTypes, MellaRio.OrderBy[] orders, System.Drawing.Color[] colors)
 : base(rows, columnTypes, orders, colors) 
{
}

/// <summary>
/// Chooses the sort method from pja[column - 1] and pjb[column - 1], but the methods compare values
/// read at row index column. For int columns, Ascending maps to SortObjectRows and any other order
/// maps to SortIntRows. A column type other than int, double, string or DateTime gives an empty
/// array, and rows is left as it was.
/// </summary>
public object[][] SortByColumnType(object[][] rows, int column)
{
if (pja[column - 1] == typeof(int))
{
return pjb[column - 1] == MellaRio.OrderBy.Ascending ? SortObjectRows(rows, column) : SortIntRows(rows, column);
}
if (pja[column - 1] == typeof(double))
{
return pjb[column - 1] == MellaRio.OrderBy.Ascending ? SortDoubleRows(rows, column) : SortDoubleRowsDescending(rows, column);
}
if (pja[column - 1] == typeof(string))
{
return pjb[column - 1] == MellaRio.OrderBy.Ascending ? SortStringRows(rows, column) : SortStringRowsDescending(rows, column);
}
if (pja[column - 1] == typeof(System.DateTime))
{
return pjb[column - 1] == MellaRio.OrderBy.Ascending ? SortDateTimeRows(rows, column) : SortDateTimeRowsDescending(rows, column);
}
return new object[0][];
}



/// <summary>
/// Returns rows start to end - 1 as a new outer array whose entries are the same row arrays as in
/// rows, so changes to a row's cells show in both. rows must have at least one row when end &gt;
/// start, because rows[0] is read.
/// </summary>
public object[][] CopyRowRange(object[][] rows, int start, int end)
{
object[][] range = new object[end - start][];
int index = 0;
for (int row = start; row < end; row++)
{
range[index] = new object[rows[0].Length];
range[index++] = rows[row];
}
return range;
}



/// <summary>
/// Writes each row of source into target from position on. target must have room for source.Length
/// entries past position, or an IndexOutOfRangeException is thrown.
/// </summary>
public void MergeRowsInto(object[][] target, object[][] source, int position)
{
for (int index = 0; index < source.Length; index++)
{
target[position++] = source[index];
}
}


/// <summary>
/// Sorts ascending on column, with every value cast to int. Unboxing needs an exact boxed int, so a
/// long or a null cell throws. A single row is returned as the same array, not a copy.
/// </summary>
public object[][] SortObjectRows(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int middle = rows.Length/2;
int position = 0;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortObjectRows(left, column);
right = this.SortObjectRows(right, column);
int leftIndex = 0, rightIndex = 0;
// processed counts rows written, so the loop ends when all left.Length + right.Length rows are
// placed. For example, left {3,5} and right {4} give 3 (3<4), then 4 (5 is not < 4 and differs),
// then 5 once right is used up.
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
// Once one side is used up, the rest of the other side is copied in order.
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
int leftValue = (int)left[leftIndex][column];
int rightValue = (int)right[rightIndex][column];
if (leftValue < rightValue)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
// Equal values with a further column: the tied pair is ordered by column + 1 through
// SortByColumnType, both rows are written, and both indices advance. processed gets an extra
// increment because two rows were placed in one pass.
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}


/// <summary>
/// Merge sort like SortObjectRows, but it casts cells to string and orders with CompareTo, which is
/// culture-sensitive. The tie test uses the ordinal != operator, so strings that CompareTo ranks as
/// equal but whose characters differ take the right row. A null cell on the left throws
/// NullReferenceException.
/// </summary>
public object[][] SortStringRows(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int position = 0;
int middle = rows.Length/2;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortStringRows(left, column);
right = this.SortStringRows(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
string leftValue = (string)left[leftIndex][column];
string rightValue = (string)right[rightIndex][column];
if (leftValue.CompareTo(rightValue) < 0)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}


/// <summary>
/// Ascending merge sort on unboxed double cells. A NaN makes &lt; false and != true, so the right
/// row is taken whichever side holds the NaN.
/// </summary>
public object[][] SortDoubleRows(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int position = 0;
int middle = rows.Length/2;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortDoubleRows(left, column);
right = this.SortDoubleRows(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
double leftValue = (double)left[leftIndex][column];
double rightValue = (double)right[rightIndex][column];
if (leftValue < rightValue)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}

/// <summary>
/// Ascending merge sort on DateTime cells, compared with the DateTime operators.
/// </summary>
public object[][] SortDateTimeRows(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int middle = rows.Length/2;
int position = 0;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortDateTimeRows(left, column);
right = this.SortDateTimeRows(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
// A null row on either side changes neither index and writes nothing, but still counts as one
// processed step.
if (left[leftIndex] == null)
{
continue;
}
if (right[rightIndex] == null)
{
continue;
}
System.DateTime leftValue = (System.DateTime)left[leftIndex][column];
System.DateTime rightValue = (System.DateTime)right[rightIndex][column];
if (leftValue < rightValue)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}

/// <summary>
/// Casts cells to int like SortObjectRows, but takes the left row only when its value is greater.
/// The result runs from largest to smallest, for example {2,7,5} sorts to {7,5,2}.
/// </summary>
public object[][] SortIntRows(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int middle = rows.Length/2;
int position = 0;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortIntRows(left, column);
right = this.SortIntRows(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
int leftValue = (int)left[leftIndex][column];
int rightValue = (int)right[rightIndex][column];
if (leftValue > rightValue)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}

/// <summary>
/// Descending string merge sort: the left row goes first when CompareTo returns a positive value.
/// Ties go through the same ordinal != check and next-column pairing as the ascending version.
/// </summary>
public object[][] SortStringRowsDescending(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int middle = rows.Length/2;
int position = 0;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortStringRowsDescending(left, column);
right = this.SortStringRowsDescending(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
string leftValue = (string)left[leftIndex][column];
string rightValue = (string)right[rightIndex][column];
if (leftValue.CompareTo(rightValue) > 0)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}

/// <summary>
/// Descending merge sort on double cells; for example {1.5, 3.0, 2.25} sorts to {3.0, 2.25, 1.5}.
/// </summary>
public object[][] SortDoubleRowsDescending(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int middle = rows.Length/2;
int position = 0;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortDoubleRowsDescending(left, column);
right = this.SortDoubleRowsDescending(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
double leftValue = (double)left[leftIndex][column];
double rightValue = (double)right[rightIndex][column];
if (leftValue > rightValue)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}


/// <summary>
/// Descending DateTime merge sort, with the same null-row step as the ascending version.
/// </summary>
public object[][] SortDateTimeRowsDescending(object[][] rows, int column)
{
object[][] result;
if (rows.Length == 1)
{
return rows;
}
else
{
result = new object[rows.Length][];
int middle = rows.Length/2;
int position = 0;
object[][] left = this.CopyRowRange(rows, 0, middle);
object[][] right = this.CopyRowRange(rows, middle, rows.Length);
left = this.SortDateTimeRowsDescending(left, column);
right = this.SortDateTimeRowsDescending(right, column);
int leftIndex = 0, rightIndex = 0;
for (int processed = 0; processed < left.Length + right.Length; processed++)
{
if (leftIndex == left.Length)
{
result[position++] = right[rightIndex];
rightIndex++;
continue;
}
if (rightIndex == right.Length)
{
result[position++] = left[leftIndex];
leftIndex++;
continue;
}
if (left[leftIndex] == null)
{
continue;
}
if (right[rightIndex] == null)
{
continue;
}
System.DateTime leftValue = (System.DateTime)left[leftIndex][column];
System.DateTime rightValue = (System.DateTime)right[rightIndex][column];
if (leftValue > rightValue)
{
result[position++] = left[leftIndex];
leftIndex++;
}
else if (column + 1 > piz || leftValue != rightValue)
{
result[position++] = right[rightIndex];
rightIndex++;
}
else
{
object[][] pair = new object[2][];
pair[0] = left[leftIndex];
pair[1] = right[rightIndex];
pair = SortByColumnType(pair, column + 1);
MergeRowsInto(result, pair, position);
position += 2;
leftIndex++;
rightIndex++;
processed++;
}
}
}
return result;
}

/// <summary>
/// Sorts all of piy by column through SortByColumnType; first and last are not read. piy is
/// replaced by the new outer array, and the row arrays themselves are shared.
/// </summary>
public override void ApplyOrder(int first, int last, int column)
{
	piy = SortByColumnType(piy, column);
}

/// <summary>
/// Replaces piy with SortObjectRows on column, ascending by int cast.
/// </summary>
public void ApplyObjectOrder(int first, int last, int column)
{
	piy = SortObjectRows(piy, column);
}

/// <summary>
/// Replaces piy with SortDoubleRows on column, ascending.
/// </summary>
public void ApplyDoubleOrder(int first, int last, int column)
{
	piy = SortDoubleRows(piy, column);
}

/// <summary>
/// Replaces piy with SortDateTimeRows on column, ascending.
/// </summary>
public void ApplyDateTimeOrder(int first, int last, int column)
{
	piy = SortDateTimeRows(piy, column);
}

/// <summary>
/// Replaces piy with SortStringRows on column, ascending.
/// </summary>
public void ApplyStringOrder(int first, int last, int column)
{
	piy = SortStringRows(piy, column);
}

/// <summary>
/// Same dispatch as ApplyOrder, through SortByColumnType with the pja and pjb entries at column -
/// 1.
/// </summary>
public void ApplyRowOrder(int first, int last, int column)
{
	piy = SortByColumnType(piy, column);
}

/// <summary>
/// Replaces piy with SortIntRows on column, which orders the int values from largest to smallest.
/// </summary>
public void ApplyIntOrder(int first, int last, int column)
{
	piy = SortIntRows(piy, column);
}


/// <summary>
/// Replaces piy with the result of SortDoubleRowsDescending, so cells must unbox as double.
/// </summary>
public void ApplyDateTimeDescendingOrder(int first, int last, int column)
{
	piy = SortDoubleRowsDescending(piy, column);
}

/// <summary>
/// Replaces piy with the result of SortDateTimeRowsDescending, so cells must unbox as DateTime.
/// </summary>
public void ApplyDoubleDescendingOrder(int first, int last, int column)
{
	piy = SortDateTimeRowsDescending(piy, column);
}

/// <summary>
/// Replaces piy with SortStringRowsDescending on column.
/// </summary>
public void ApplyStringDescendingOrder(int first, int last, int column)
{
	piy = SortStringRowsDescending(piy, column);
}


/// <summary>
/// Reading the active range is not supported here. The exception message comes from
/// RecordTableEnumerator.b, called with a string and a number.
/// </summary>
public MellaRio.Core.IXLSRange GetActiveRange()
{
	throw new NotSupportedException (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("࿜윟붡뷣晥晧㡩琫䡭橯썱ᅳⅵ䍷ㅹ짻㙽㝿㹁=โὅ笇뢉᳋嗍╏탑ᝓ䡕歗귙䕛𝝝䉟ἡ쩣觥苧ᕩ摫怭뱯ᡱᩳ䝵⽷⟹ύ䩽ᙿ簁㭃ⅅ╇⩉⹋⁍䍏጑哓㵕㭗羙軛潝≟돡凣楥핧⭩䖫又ⵯ髱蝳蹵㉷㍹෻뻽紿䀁⅃ᵅ톇ᝉ호牍汏艑᱓듕呗㥙ⵛζ㙟燡䵣寥౧曩嵫慭⁯⵱㕳⭵治隻眍䭿⩁湃뻅欇思ᝋ虍肏㽑眓馕捗䯙盛搝也皡溣橥袧睩締즬獮h", 15));
}

/// <summary>
/// Setting the active range is not supported either, and the range argument is never read.
/// </summary>
public void SetActiveRange(MellaRio.Core.IXLSRange range)
{
	throw new NotSupportedException (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("敜빞㥠䅢湤ၦ繨葪좬浮屰脲艴蝶蕸ᵺ⭼톾谀䡂湄늆橈ⱊ䩌㙎ᙐ孒呔欖墘䵚ず搞侪㕬佮噰弲掴㝶톸趺䥼楾⩀潂䅄湆ㅈ䩊ᡌ︎䕐㭒圔㙖㭘≚⅜ⱞᵠᵢ<ൾ洄繆欈ᡊ⩌㍎䑐塒⽔",16));
}
}
