/*
 * Helpers that turn lists of raw values into typed cell values and move them to and from
 * comma-separated text. IsRangeMatch checks a row source first by its looked-up range and then by
 * scanning its values for newlines. BuildNestedRows splits newline-containing values into several
 * stacked rows, and hands single-line input to FillCellValues, which does the number/error/string
 * classification. JoinValues and SplitQuotedList build and split brace-and-comma lists.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

partial class ValueHelpers
{
  internal static bool IsRangeMatch(RowSource A_0, WorkbookContext A_1)
  {
    if (A_0.__n4b227777d4dd1fc61c6f884f() != null)
    {
      int[] ints = ArrayHelper.rra(A_1, A_0.__n4b227777d4dd1fc61c6f884f(), -1, true, 0, 0);
      // A null lookup result falls through to the value scan; otherwise both index pairs must
      // differ.
      if (ints != null)
        return ints[1] != ints[3] && ints[2] != ints[4];
    }
    if (A_0.__n4e07408562bedb8b60ce05c1() == null)
      return false;
    foreach (object obj1 in A_0.__n4e07408562bedb8b60ce05c1())
    {
      // Non-string values are skipped, and the first string holding a newline decides true.
      if (obj1 == null || !(obj1 is string))
        continue;
      string str1 = (string) obj1;
      if (str1.IndexOf('\n') != -1)
        return true;
    }
    return false;
  }

  internal static void FillCellValues(ArrayList A_0, ArrayList A_1, bool A_2)
  {
    if (A_0 == null)
      return;
    foreach (object obj in A_0)
    {
      CellValue3 odSort = new CellValue3(obj, 0, (string) null);
      A_1.Add((object) odSort);
      // Boxed numbers are tagged Number without any further parsing.
      if (obj is double || obj is int)
      {
        odSort.acwu = ValueKind3.Number;
        continue;
      }
      // Any non-string object that is not a double or int makes this cast throw
      // InvalidCastException.
      string s = (string) obj;
      if (RecordCodeMapper.IsValidCode(s))
      {
        odSort.acwu = ValueKind3.Error;
        // Numeric strings are parsed, and error codes get a zero value, only when A_2 is true.
        if (A_2)
          odSort.acwo = 0.0;
      }
      else if (A_2 && ShapeMath.aavf(s))
      {
        odSort.acwo = double.Parse(s, (IFormatProvider) CultureInfo.InvariantCulture);
        odSort.acwu = ValueKind3.Number;
      }
      else
      {
        odSort.acwu = ValueKind3.String;
      }
    }
  }

  internal static AnimationStep FindFirstRecord(Grid A_0, int A_1, int A_2)
  {
    int num1 = A_0.xki().abyy(A_1);
    if (num1 == -1)
      return (AnimationStep) null;
    GridRow cell = A_0.xki().abyu(num1);
    if (!cell.ibt())
      return (AnimationStep) null;
    return cell.ibm();
  }

  internal static string JoinValues(ArrayList A_0)
  {
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append('{');
    for (int index = 0; index < A_0.Count; ++index)
    {
      object obj = A_0[index];
      if (obj is double)
      {
        double num1 = (double) obj;
        // Whole doubles are written without decimals, so 3.0 becomes "3", while 2.5 keeps its
        // fraction in invariant culture.
        if (num1 == (double) (int) num1)
          stringBuilder.Append((int) num1);
        else
          stringBuilder.Append(num1.ToString("#0.#####################", (IFormatProvider) CultureInfo.InvariantCulture));
      }
      else
      {
        stringBuilder.Append((string) obj);
      }
      stringBuilder.Append(',');
    }
    // Drops the trailing comma before closing, so [1.0, "a"] gives "{1,a}".
    return stringBuilder.ToString(0, stringBuilder.Length - 1) + "}";
  }

  internal static string[] SplitQuotedList(string A_0)
  {
    ArrayList arrayList = new ArrayList();
    char[] charArray = A_0.ToCharArray();
    bool flag = false;
    int num1 = 0;
    for (int num2 = 0; num2 < charArray.Length; ++num2)
    {
      char ch = charArray[num2];
      // A single quote toggles quoted mode, so commas inside quotes do not split, and the quotes
      // stay in the pieces: "a,'b,c'" gives "a" and "'b,c'".
      if (ch == '\'')
        flag = !flag;
      if (!flag && ch == ',')
      {
        arrayList.Add((object) new string(charArray, num1, num2 - num1));
        num1 = num2 + 1;
      }
    }
    // With no unquoted comma, the whole input is returned as one element.
    if (arrayList.Count == 0)
    {
      string[] values1 = new string[1]
      {
        A_0
      };
      return values1;
    }
    // Adds the text after the last split comma, which is an empty string when the input ends with
    // a comma.
    arrayList.Add((object) new string(charArray, num1, charArray.Length - num1));
    string[] strArray = new string[arrayList.Count];
    for (int num4 = 0; num4 < arrayList.Count; ++num4)
      strArray[num4] = (string) arrayList[num4];
    return strArray;
  }

  internal static ArrayList BuildNestedRows(
    ArrayList A_0,
    bool A_1,
    bool A_2,
    ref int A_3)
  {
    // A_3 returns the largest line count among the values, and is never less than 1.
    A_3 = 1;
    string[][] strArray = new string[A_0.Count][];
    for (int index1 = 0; index1 < A_0.Count; ++index1)
    {
      if (A_0[index1] != null)
      {
        string input = A_0[index1].ToString();
        strArray[index1] = StringSplitter.agor(input, '\n');
        if (strArray[index1] != null && A_3 < strArray[index1].Length)
          A_3 = strArray[index1].Length;
      }
    }
    // When no value spans lines, the result is a flat list with numeric strings parsed.
    if (A_3 == 1)
    {
      ArrayList arrayList = new ArrayList();
      FillCellValues(A_0, arrayList, true);
      return arrayList;
    }
    ArrayList arrayList1 = new ArrayList();
    for (int index5 = 0; index5 < A_3; ++index5)
      arrayList1.Add((object) new ArrayList());
    // Every row list gets one entry per input value, so all rows stay the same length.
    for (int index6 = 0; index6 < strArray.Length; ++index6)
    {
      if (strArray[index6] == null)
      {
        for (int index7 = 0; index7 < A_3; ++index7)
        {
          CellValue3 odSort1 = new CellValue3((object) null, 0, (string) null);
          ((ArrayList) arrayList1[index7]).Add((object) odSort1);
        }
        continue;
      }
      for (int index8 = A_3 - 1; index8 >= 0; --index8)
      {
        // Lines fill rows from the bottom up: with A_3 = 3, "x\ny" puts "x" in row 2, "y" in row 1
        // and an empty value in row 0.
        int index3 = A_3 - 1 - index8;
        if (index3 >= strArray[index6].Length)
        {
          CellValue3 odSort3 = new CellValue3((object) null, 0, (string) null);
          ((ArrayList) arrayList1[index8]).Add((object) odSort3);
          continue;
        }
        string str = strArray[index6][index3];
        CellValue3 odSort = new CellValue3((object) str, 0, (string) null);
        ((ArrayList) arrayList1[index8]).Add((object) odSort);
        if (str == null)
          continue;
        // Split pieces are never parsed as numbers, only tagged Error or String.
        if (!RecordCodeMapper.IsValidCode(str))
          odSort.acwu = ValueKind3.String;
        else
          odSort.acwu = ValueKind3.Error;
      }
    }
    return arrayList1;
  }
}
