/*
 * Evaluates argument values and sheet ranges for the formula engine. Three methods take the first
 * child of a wt node and evaluate it with ឫ; they then change its case, trim its strings or turn
 * it into a number. ᜀ maps a row and column to a cell value or a sprᵗ area, chosen by the name of
 * the formula's parent node. The last three walk a rectangle of a sheet's rows into a jagged
 * double array and differ only in how they treat blank, error (bfg) and non-numeric cells. Every
 * method returns object, so callers must test for bfg or null before using the result as a number
 * or an array.
 */
using System;

internal partial class sprᮦ
{
    #region Methods
    /// <summary>
    /// Null becomes an empty string and a bfg result passes through unchanged. Any other value,
    /// numbers included, is turned into text first, so 12 comes back as "12", using the current
    /// culture's case rules.
    /// </summary>
    private object ᜉ(wt formula, abs cell, bool toUpper)
    {
      object value = this.ឫ((wt) formula.ᜃ()[0], cell);
      if (value == null)
        return (object) string.Empty;
      if (value is bfg)
        return value;
      if (toUpper)
        return (object) value.ToString().ToUpper();
      return (object) value.ToString().ToLower();
    }

    private object ផ(wt formula, abs cell)
    {
      object value = this.ឫ((wt) formula.ᜃ()[0], cell);
      if (value == null)
        return (object) string.Empty;
      if (value is bfg)
        return value;
      // An Array result is treated as rows of inner arrays and trimmed in place, so the same array
      // object is returned. A scalar goes through bbc.ᜁ and then bbd.ᜃ instead.
      Array rows = value as Array;
      if (rows == null)
      {
        value = bbc.ᜁ(value);
        // bbc.ᜁ may itself yield a bfg, which must be caught before the string cast below.
        if (value is bfg)
          return value;
        return bbd.ᜃ((string) value);
      }
      for (int rowIndex = 0; rowIndex < rows.Length; ++rowIndex)
      {
        Array items = (Array) rows.GetValue(rowIndex);
        // Null rows and null items are skipped, so they stay null in the returned array.
        if (items == null)
          continue;
        for (int index = 0; index < items.Length; ++index)
        {
          object item = items.GetValue(index);
          if (item != null)
            items.SetValue((object) item.ToString().Trim(), index);
        }
      }
      return (object) rows;
    }

    /// <summary>
    /// Null counts as 0.0 and a Boolean is rejected with bfg.ᜈ. Any other non-string, such as a
    /// double or a bfg, is returned as it stands.
    /// </summary>
    private object ប(wt formula, abs cell)
    {
      object value = this.ឫ((wt) formula.ᜃ()[0], cell);
      if (value == null)
        return (object) 0.0;
      TypeCode typeCode = Type.GetTypeCode(value.GetType());
      if (typeCode == TypeCode.Boolean)
        return (object) bfg.ᜈ;
      if (typeCode != TypeCode.String)
        return value;
      // Every apostrophe is removed before parsing, so "'12" becomes "12". A string left empty, or
      // one that bxg.ᜀ gives back as a string, yields bfg.ᜈ.
      string text = value.ToString().Replace("'", (string) null);
      if (string.IsNullOrEmpty(text))
        return (object) bfg.ᜈ;
      value = bxg.ᜀ(text, true);
      if (value is string)
        return (object) bfg.ᜈ;
      return value;
    }

    private object ᜀ(wt formula, lm sheet, abs cell, int row, int column)
    {
      abs target;
      object value;
      // With no formula or no parent node, the cell at row and column is fetched, passed with cell
      // to ᜁ, and its value returned.
      if (formula == null || formula.ᜅ() == null)
      {
        target = sheet.gvp().ᜄ(row, column, false);
        this.ᜁ(cell, target);
        return this.ᜀ(target);
      }
      string name = formula.ᜅ().ᜀ();
      switch (name)
      {
        case "RIGHT":
          // This is a reference comparison: the area is built only when formula is the very object
          // in the parent's second child slot. Otherwise control breaks to the common lookup at
          // the end.
          if (formula.ᜅ().ᜃ()[1] != (object) formula)
            break;
          sprᵗ reference = default(sprᵗ);
          // This is a one-cell area: row 3 and column 5 give row bounds 3 to 3 and column bounds 5
          // to 5.
          reference.ᜃ.nwb = reference.ᜃ.ᜁ = row;
          reference.ᜃ.ᜂ = reference.ᜃ.ᜃ = column;
          reference.ᜁ = sheet.gwm();
          return (object) reference;
        case "SHEET":
          // Column is offset by one, so column 0 returns 1.0.
          return (object) (double) (column + 1);
        case "SHEETS":
          return (object) 1.0;
        case "ROUND":
          target = sheet.gvp().ᜄ(row, column, false);
          this.ᜁ(cell, target);
          return this.ᜀ(target);
        case "ROUNDDOWN":
        case "ROUNDUP":
          target = sheet.gvp().ᜄ(row, column, false);
          this.ᜁ(cell, target);
          // A null value gives 0.0 and the ROUNDDOWN name gives 1.0 whatever the value; ROUNDUP
          // gives 1.0 only for a double and 0.0 otherwise.
          value = this.ᜀ(target);
          if (value == null)
            return (object) 0.0;
          if (name == "ROUNDDOWN")
            return (object) 1.0;
          if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
            return (object) 0.0;
          return (object) 1.0;
        case "RTD":
        case "OR":
          // This overload of ᜄ is called without the false flag and may return null, which is
          // passed back before ᜁ runs.
          target = sheet.gvp().ᜄ(row, column);
          if (target == null)
            return (object) null;
          this.ᜁ(cell, target);
          value = this.ᜀ(target);
          // For RTD, the truth conversion below applies only when formula is the parent's first
          // child; in any other slot the raw value is returned.
          if (name == "RTD" && formula.ᜅ().ᜃ()[0] != (object) formula)
            return value;
          if (value == null)
            return (object) false;
          if (value is bfg)
            return value;
          switch (Type.GetTypeCode(value.GetType()))
          {
            case TypeCode.Double:
              // A double is true unless its magnitude is below double.Epsilon, so 0.0 is false and
              // 1e-300 is true.
              return (object) !(Math.Abs((double) value) < double.Epsilon);
            case TypeCode.Boolean:
              return (object) (bool) value;
          }
          // Other values are upper-cased and compared with two strings from
          // RecordTableEnumerator.b; a string matching neither gives null.
          string text = value.ToString().ToUpper();
          if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
            return (object) true;
          if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
            return (object) false;
          return (object) null;
        case "RANDBETWEEN":
          // Row is offset by one, so row 0 returns 1.0.
          return (object) (double) (row + 1);
        case "RIGHTB":
          // Unlike the RIGHT area, this one also sets ᜀ from this.mpo and ᜂ to the sheet, and it
          // is built without the child-slot test.
          sprᵗ area = default(sprᵗ);
          area.ᜃ.nwb = row;
          area.ᜃ.ᜁ = row;
          area.ᜃ.ᜂ = column;
          area.ᜃ.ᜃ = column;
          area.ᜀ = this.mpo.oku().juo();
          area.ᜁ = sheet.gwm();
          area.ᜂ = sheet;
          return (object) area;
        case "TODAY":
          // This uses the same child-slot test as RIGHT, then builds the same fields as RIGHTB.
          if (formula.ᜅ().ᜃ()[1] != (object) formula)
            break;
          sprᵗ range = default(sprᵗ);
          range.ᜃ.nwb = row;
          range.ᜃ.ᜁ = row;
          range.ᜃ.ᜂ = column;
          range.ᜃ.ᜃ = column;
          range.ᜁ = sheet.gwm();
          range.ᜀ = this.mpo.oku().juo();
          range.ᜂ = sheet;
          return (object) range;
        case "ROW":
        default:
          break;
      }
      target = sheet.gvp().ᜄ(row, column, false);
      this.ᜁ(cell, target);
      // The fallback returns null when the fetched cell's kcl() equals xk.ᜇ and returns its value
      // otherwise.
      if (target.kcl() != xk.ᜇ)
        return this.ᜀ(target);
      return (object) null;
    }

    private object ᜁ(wt formula, lm sheet, abs cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool skipInvalid, bool skipBlank)
    {
      // The array is sized lastRow - firstRow + 1 by lastColumn - firstColumn + 1, indexed from
      // zero. For example, rows 2..4 and columns 1..2 give 3 arrays of 2 doubles.
      double[][] numArray = new double[lastRow - firstRow + 1][];
      for (int index = 0; index <= lastRow - firstRow; ++index)
        numArray[index] = new double[lastColumn - firstColumn + 1];
      for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
      {
        sprᴞ cells = sheet.gvp().ᜇ().ᜂ(rowIndex);
        // A missing row is skipped whatever skipBlank says, so its entries keep the default 0.0.
        if (cells == null)
          continue;
        for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
        {
          abs current = cells.ᜄ(columnIndex);
          if (current == null)
          {
            // A missing cell or a null value aborts with bfg.ᜈ unless skipBlank is set, in which
            // case 0.0 is stored.
            if (!skipBlank)
              return (object) bfg.ᜈ;
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
            continue;
          }
          object value = this.ᜀ(current);
          if (value == null)
          {
            if (!skipBlank)
              return (object) bfg.ᜈ;
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
            continue;
          }
          if (value is bfg)
          {
            // skipInvalid decides whether an error, or a value that is neither double nor date,
            // aborts the whole range or becomes 0.0.
            if (!skipInvalid)
              return value;
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
            continue;
          }
          switch (Type.GetTypeCode(value.GetType()))
          {
            case TypeCode.Double:
              numArray[rowIndex - firstRow][columnIndex - firstColumn] = (double) value;
              break;
            case TypeCode.DateTime:
              // Dates are converted by bpo.ᜀ with the value of this.mpo.ᜧ().mcx(), so the stored
              // number depends on that setting.
              numArray[rowIndex - firstRow][columnIndex - firstColumn] = bpo.ᜀ((DateTime) value, this.mpo.ᜧ().mcx());
              break;
            default:
              if (!skipInvalid)
                return (object) bfg.ᜈ;
              numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
              break;
          }
        }
      }
      return (object) numArray;
    }

    /// <summary>
    /// The layout matches the previous method, but blanks and unlisted types always become 0.0.
    /// Only a bfg value stops the walk, and it is returned as is.
    /// </summary>
    private object ᜂ(wt formula, lm sheet, abs cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
      double[][] numArray = new double[lastRow - firstRow + 1][];
      for (int index = 0; index <= lastRow - firstRow; ++index)
        numArray[index] = new double[lastColumn - firstColumn + 1];
      for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
      {
        sprᴞ cells = sheet.gvp().ᜇ().ᜂ(rowIndex);
        if (cells == null)
          continue;
        for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
        {
          abs current = cells.ᜄ(columnIndex);
          if (current == null)
          {
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
            continue;
          }
          object value = this.ᜀ(current);
          if (value == null)
          {
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
            continue;
          }
          if (value is bfg)
            return value;
          // Types other than double and DateTime fall through and leave the entry at 0.0.
          switch (Type.GetTypeCode(value.GetType()))
          {
            case TypeCode.Double:
              numArray[rowIndex - firstRow][columnIndex - firstColumn] = (double) value;
              break;
            case TypeCode.DateTime:
              numArray[rowIndex - firstRow][columnIndex - firstColumn] = bpo.ᜀ((DateTime) value, this.mpo.ᜧ().mcx());
              break;
          }
        }
      }
      return (object) numArray;
    }

    /// <summary>
    /// This is the most lenient variant: only double values are kept. Everything else, dates and
    /// errors included, becomes 0.0, and no error is ever returned.
    /// </summary>
    private object ᜁ(wt formula, lm sheet, abs cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
      double[][] numArray = new double[lastRow - firstRow + 1][];
      for (int index = 0; index <= lastRow - firstRow; ++index)
        numArray[index] = new double[lastColumn - firstColumn + 1];
      for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
      {
        sprᴞ cells = sheet.gvp().ᜇ().ᜂ(rowIndex);
        if (cells == null)
          continue;
        for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
        {
          abs current = cells.ᜄ(columnIndex);
          if (current == null)
            continue;
          object value = this.ᜀ(current);
          if (value is double)
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = (double) value;
          else
            numArray[rowIndex - firstRow][columnIndex - firstColumn] = 0.0;
        }
      }
      return (object) numArray;
    }
    #endregion
}
