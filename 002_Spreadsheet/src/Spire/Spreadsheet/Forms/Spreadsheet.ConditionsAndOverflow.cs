/*
 * Decides whether a cell value meets a conditional-format rule, and measures how far a cell's text
 * may spill into empty columns to its right. EvaluateCondition runs each non-blank rule formula
 * through a FormulaEngine bound to this control's sheet and compares the cell value with each
 * result. It then applies the rule's operator to those comparisons or, for expression rules,
 * converts the first result to a boolean. TryFindOverflowRight walks columns left to right, adding
 * their widths until the text fits or a cell stops it, and sets the caller's text width to the
 * space found.
 */
using System;
using System.Windows.Forms;
using Spire.Spreadsheet;
namespace Spire.Spreadsheet.Forms
{
    /// <summary>
    /// Represents a spreadsheet.
    /// </summary>
    public partial class Spreadsheet : UserControl
    {
        private bool EvaluateCondition(DataFormatCondition condition, object value)
        {
            string formula = string.Empty;
            object firstValue = string.Empty;
            object secondValue = string.Empty;
            // A blank formula leaves its result at Default, which is neither Less nor Greater, so
            // a missing bound never fails Between or matches NotBetween.
            Spire.Spreadsheet.Forms.ComparedResult firstResult = Spire.Spreadsheet.Forms.ComparedResult.Default;
            Spire.Spreadsheet.Forms.ComparedResult secondResult = Spire.Spreadsheet.Forms.ComparedResult.Default;
            FormulaEngine engine = new FormulaEngine();
            engine.SetContext(new CellFunctionHost(this));
            if (!TextHelper.IsBlank(condition.GetFirstFormula()))
            {
                // The indicator is prepended when absent so the engine parses the rule text as a
                // formula.
                if (!condition.GetFirstFormula().StartsWith(Strings.BeginFormatIndicator))
                    formula = Strings.BeginFormatIndicator + condition.GetFirstFormula();
                else
                    formula = condition.GetFirstFormula();
                firstValue = engine.EvaluateFormula(formula, sheet);
                // On a FormulaException, the first character of the prefixed formula is dropped
                // and the rest is compared as plain text.
                if (firstValue is FormulaException)
                    firstValue = formula.Substring(1);
                firstResult = ValueComparer.CompareValues(value, firstValue);
            }
            if (!TextHelper.IsBlank(condition.GetSecondFormula()))
            {
                if (!condition.GetSecondFormula().StartsWith(Strings.BeginFormatIndicator))
                    formula = Strings.BeginFormatIndicator + condition.GetSecondFormula();
                else
                    formula = condition.GetSecondFormula();
                // The same engine and the reused formula variable serve the second bound.
                secondValue = engine.EvaluateFormula(formula, sheet);
                if (secondValue is FormulaException)
                    secondValue = formula.Substring(1);
                secondResult = ValueComparer.CompareValues(value, secondValue);
            }
            ConditionType type = condition.GetConditionType();
            if (type == Spire.Spreadsheet.Forms.ConditionType.CellValue)
            {
                switch (condition.GetOperator())
                {
                    // Between includes its bounds: with bounds 5 and 10, a value of 10 gives
                    // secondResult Equal, so the case returns true.
                    case ComparisonOperationType.Between:
                        if (firstResult == ComparedResult.Less)
                            return false;
                        if (secondResult == ComparedResult.Greater)
                            return false;
                        return true;
                    case ComparisonOperationType.Equal:
                        return firstResult == ComparedResult.Equal;
                    case ComparisonOperationType.Greater:
                        return firstResult == ComparedResult.Greater;
                    case ComparisonOperationType.GreaterEqual:
                        return firstResult == ComparedResult.Greater || firstResult == ComparedResult.Equal;
                    case ComparisonOperationType.Less:
                        return firstResult == ComparedResult.Less;
                    case ComparisonOperationType.LessEqual:
                        return firstResult == ComparedResult.Less || firstResult == ComparedResult.Equal;
                    // Ignores both formulas and matches only a null cell value.
                    case ComparisonOperationType.NoComparision:
                        return value == null;
                    case ComparisonOperationType.NotBetween:
                        // NotBetween excludes its bounds, so a value equal to either bound does
                        // not match.
                        return firstResult == ComparedResult.Less || secondResult == ComparedResult.Greater;
                    case ComparisonOperationType.NotEqual:
                        return firstResult != ComparedResult.Equal;
                    default:
                        throw new Exception(ResourceServer.GetString("NotYetInplemented"));
                }
            }
            else if (type == Spire.Spreadsheet.Forms.ConditionType.Expression)
            {
                // Expression rules use only the first formula's result, and a result that cannot
                // convert counts as false instead of raising.
                bool formulaResult;
                try
                {
                    formulaResult = Convert.ToBoolean(firstValue);
                }
                catch (Exception ex)
                {
                    formulaResult = false;
                }
                return formulaResult;
            }
            // Any other condition type never matches.
            return false;
        }
        /// <summary>
        /// Scans columns firstColumn through lastColumn inclusive, starting from startWidth.
        /// Returns true once at least one empty column has been added to the overflow space.
        /// </summary>
        private bool TryFindOverflowRight(int row, int firstColumn, int lastColumn, int startWidth, ref float textWidth)
        {
            bool hasValue = false;
            bool blocked = false;
            int width = startWidth;
            SheetCell cell;
            for (int i = firstColumn; i <= lastColumn; i++)
            {
                // A merged cell ends the overflow at the column before it.
                if (this.sheet.ContainsMergedCell(new CellAdressInfo(row, i)))
                {
                    blocked = true;
                    break;
                }
                cell = sheet.CellAt(row, i);
                CellPictureObject picture = sheet.GetPictures()[row, i] as CellPictureObject;
                EmbeddedControlBase control = sheet.GetControls()[row, i] as EmbeddedControlBase;
                // Any value, picture or embedded control in the cell also stops the spill.
                if ((cell != null && cell.GetValue() != null) || picture != null || control != null)
                {
                    blocked = true;
                    break;
                }
                hasValue = true;
                width += sheet.GetColumnWidth(i);
                // Example: startWidth 64, textWidth 150, columns 64 wide: the first column gives
                // 128, the second gives 192 > 150, so it returns true with textWidth unchanged.
                if (width > textWidth)
                    return hasValue;
                // At the last column without enough room, textWidth is cut down to the width
                // covered.
                if (i == lastColumn && textWidth > width)
                    textWidth = width;
            }
            // When blocked, textWidth becomes the width covered by the columns before the blocker.
            if (blocked)
                textWidth = width;
            return hasValue;
        }
    }
}
