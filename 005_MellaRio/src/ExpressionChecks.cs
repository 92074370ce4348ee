/*
 * Classifies formula nodes by their kind and by the sizes of their two child lists, and turns
 * cells or column values into number lists. CollectValues adds one cell's value and raises a
 * running count; it returns false only for an error cell. ReadColumnValues walks the rows of one
 * column. For each row it reads either the stored value or, when useSharedItems marks that column,
 * an entry in the descriptor's shared item list. It then counts or converts that value according
 * to the parse mode.
 */
using System;
using System.Collections;

internal class ExpressionChecks
{
    /// <summary>
    /// True only for the reference, literal and InvalidRef kinds; IsTerminalCase starts from the
    /// same kind list.
    /// </summary>
    internal static bool HasSingleOperandKind(CellInfo2 node)
    {
      switch (node.eth())
      {
        case NodeKind3.TwoCellReference:
        case NodeKind3.ThreeDRef:
        case NodeKind3.Real:
        case NodeKind3.Integer:
        case NodeKind3.Boolean:
        case NodeKind3.String:
        case NodeKind3.InvalidRefBool:
        case NodeKind3.InvalidRefError:
        case NodeKind3.InvalidRefInt:
        case NodeKind3.InvalidRefReal:
          return true;
        default:
          return false;
      }
    }

    internal static bool IsTerminalCase(CellInfo2 node)
    {
      switch (node.eth())
      {
        case NodeKind3.TwoCellReference:
        case NodeKind3.ThreeDRef:
        case NodeKind3.Real:
        case NodeKind3.Integer:
        case NodeKind3.Boolean:
        case NodeKind3.String:
        case NodeKind3.InvalidRefBool:
        case NodeKind3.InvalidRefError:
        case NodeKind3.InvalidRefInt:
        case NodeKind3.InvalidRefReal:
          break;
        default:
          return false;
      }
      // With no esf entries, the node passes when esi holds at most one. With one esf entry, it
      // passes only when esi holds two or more and that entry is the same object esj returns,
      // compared by reference.
      int childCount = node.esf().anyn();
      if (childCount > 1)
        return false;
      if (childCount != 1)
        return node.esi().anyn() <= 1;
      if (node.esi().anyn() <= 1)
        return false;
      return (object) node.esf().anyo(0) == (object) node.esj();
    }

    internal static bool HasSingleLeaf(CellInfo2 node)
    {
      if (node.esi().anyn() != 1)
        return false;
      // Without esf entries only DeleteBothHash qualifies, though the other kinds in the switch
      // below would otherwise pass.
      if (node.esf().anyn() == 0)
        return node.eth() == NodeKind3.DeleteBothHash;
      switch (node.eth())
      {
        case NodeKind3.ExecuteHash:
        case NodeKind3.DeleteBothHash:
        case NodeKind3.NumberOfRowsInColOrSpace:
        case NodeKind3.TotalNumberOfRows:
        case NodeKind3.NumberOfColumnsInRowOrSpace:
        case NodeKind3.TotalNumberOfColumns:
        case NodeKind3.CompoundNumberOfColumns:
        case NodeKind3.CompoundNumberOf:
        case NodeKind3.Name:
        case NodeKind3.Table:
        case NodeKind3.ThisRow:
        case NodeKind3.ReturnValueHash:
          return true;
        default:
          return false;
      }
    }

    internal static bool CollectValues(ArrayList values, CellRecord2 cell, ref int count)
    {
      // Booleans go in as 1.0 or 0.0 and blanks leave count unchanged. Skipped cells raise count
      // without adding a value, and any unlisted kind is passed over with true.
      switch (cell.sei())
      {
        case CellKind.Boolean:
          values.Add(cell.sex() ? 1d : 0d);
          count = count + 1;
          return true;
        case CellKind.Number:
        case CellKind.Text:
          values.Add(cell.sev());
          count = count + 1;
          return true;
        case CellKind.Error:
          return false;
        case CellKind.Blank:
          return true;
        case CellKind.Skipped:
          count = count + 1;
          return true;
        default:
          return true;
      }
    }

    internal static ArrayList ReadColumnValues(
      ArrayList rows,
      bool skipFlagged,
      BlockInfo block,
      bool[] useSharedItems,
      ParseMode mode,
      PartKey part,
      int index,
      ColumnOptions options,
      out int count,
      out bool hasInvalid)
    {
      count = 0;
      hasInvalid = false;
      // A column index outside useSharedItems gives an empty list with count 0 and hasInvalid
      // false.
      int column = block.osg();
      ArrayList result = new ArrayList();
      if (column < 0 || column >= useSharedItems.Length)
        return result;
      if (useSharedItems[column])
      {
        ColumnDescriptor descriptor = (ColumnDescriptor) part.ajne[column];
        ArrayList items = descriptor.antd;
        if (items == null || items.Count == 0)
        {
          count = 0;
          return result;
        }
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
          RecordRow row = (RecordRow) rows[rowIndex];
          // The skipFlagged test is made on this shared-item path and on the direct path below.
          if (skipFlagged && row.oqg)
            continue;
          if (row.oqf[column] == null)
            continue;
          // The row holds an index into the shared list; indexes past its end and null entries are
          // passed over.
          int itemIndex = (int) row.oqf[column];
          if (itemIndex >= items.Count)
            continue;
          object item = ((FieldEntry) items[itemIndex]).kcu;
          if (item == null)
            continue;
          // Count counts every non-null item and CountNums only int and double items; neither adds
          // to result, which stays empty in those modes. Otherwise ints become doubles and
          // DateTimes become serial dates. Anything else sets hasInvalid without counting, so the
          // values 3, "x" and a date give two entries, count 2 and hasInvalid true.
          if (mode == ParseMode.Count)
          {
            count = count + 1;
          }
          else if (mode == ParseMode.CountNums)
          {
            if (item is int || item is double)
              count = count + 1;
          }
          else if (item is int)
          {
            result.Add((double) (int) item);
            count = count + 1;
          }
          else if (item is double)
          {
            result.Add(item);
            count = count + 1;
          }
          else if (item is DateTime)
          {
            result.Add(DateConverter2.ToSerialDate((DateTime) item, false));
            count = count + 1;
          }
          else
          {
            hasInvalid = true;
          }
        }
        return result;
      }
      // Same mode rules as the shared path, applied to the value stored in the row itself.
      for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
      {
        RecordRow row = (RecordRow) rows[rowIndex];
        if (skipFlagged && row.oqg)
          continue;
        object value = row.oqf[column];
        if (value == null)
          continue;
        if (mode == ParseMode.Count)
        {
          count = count + 1;
        }
        else if (mode == ParseMode.CountNums)
        {
          if (value is int || value is double)
            count = count + 1;
        }
        else if (value is int)
        {
          result.Add((double) (int) value);
          count = count + 1;
        }
        else if (value is double)
        {
          result.Add(value);
          count = count + 1;
        }
        else if (value is DateTime)
        {
          result.Add(DateConverter2.ToSerialDate((DateTime) value, false));
          count = count + 1;
        }
        else
        {
          hasInvalid = true;
        }
      }
      return result;
    }
}
