/*
 * Provides the cell-walking code and the per-property setter delegates used by
 * RangeValidationWrapper. CallMethodInMultiRanges splits the combined range into rectangles and
 * visits every cell of each; BeginUpdate pairs it with InitUpdatingItem to open and collect each
 * cell's validation. The ValidationSetter overload of SetInMultiRangesOptimized runs one
 * assignment pass over the collected items between BeginUpdate and EndUpdate. Each PropertyGetter
 * method is such a setter: it casts the boxed value and writes one property on one cell
 * validation.
 */
using System;


using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core.Parser.Biff_Records.Formula;

partial class RangeValidationWrapper : CommonWrapper
{
    #region Methods 

        private void CallMethodInMultiRanges(CellAction action)
        {
            // m_range must also be an ICombinedRange. A range made of several areas yields one
            // rectangle per area, and each is walked on its own.
            System.Drawing.Rectangle[] rectangles = (m_range as ICombinedRange).GetRectangles();

            for (int i = 0, len = rectangles.Length; i < len; i++)
                SetInMultiRangesOptimized(action, rectangles[i]);
        }

        private void SetInMultiRangesOptimized(CellAction action, System.Drawing.Rectangle rectangle)
        {
            // Zero-based rectangle coordinates become one-based row and column numbers. Because
            // Bottom is Top+Height and Right is Left+Width, Height and Width are read as last
            // minus first; for example, Top=0 and Height=2 give rows 1 to 3.
            Int32 first = rectangle.Top + 1;
            Int32 last = rectangle.Bottom + 1;

            Int32 fisrtcolumn = rectangle.Left + 1;
            Int32 lastcolumn = rectangle.Right + 1;

            // With fewer rows than columns the walk goes row by row, otherwise column by column.
            // Each cell is visited once either way; only the order, and so the order of
            // updatingItems, changes. A single cell takes the column-first branch.
            if ((last - first) < (lastcolumn - fisrtcolumn))
            {
                for (int i = first; i <= last; i++)
                {
                    for (int col = fisrtcolumn; col <= lastcolumn; col++)
                    {
                        action(i, col);
                    }

                }
                return;
            }
            for (int col = fisrtcolumn; col <= lastcolumn; col++)
            {
                for (int i = first; i <= last; i++)
                {
                    action(i, col);
                }
            }
            return;
        }

        private void InitUpdatingItem(int row, int column)
        {
            // Reads through the worksheet indexer by absolute row and column, not through m_range.
            // The validation is opened before it is stored so that EndUpdate can close it later.
            IDataValidation dv = this.m_range.Worksheet[row, column].DataValidation;
            dv.BeginUpdate();
            this.updatingItems.Add(dv);
        }
 
        private void SetInMultiRangesOptimized(ValidationSetter method, object value)
        {
            // If an update is already open, this pass reuses its collected items, and closing them
            // waits for the outer EndUpdate.
            BeginUpdate();
            
            for (int i = 0, len = updatingItems.Count; i < len; i++)
                method(updatingItems[i], value);
            
            EndUpdate();
        }

        /// <summary>
        /// Receives the one-based row and column of a cell.
        /// </summary>
        private delegate void CellAction(int row, int column);

        /// <summary>
        /// Writes one boxed value into one cell's validation.
        /// </summary>
        private delegate void ValidationSetter(IDataValidation dataValidation, object value);

    #endregion

    #region Propert Getter And Setter

        /// <summary>
        /// These methods assign rather than read. String targets use as, so a value that is not a
        /// string is written as null.
        /// </summary>
        private void InputTitlePropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.InputTitle = value as string;
        }

        private void InputMessagePropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.InputMessage =value as string ;
        }

        private void ErrorTitlePropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.ErrorTitle =value as string;
        }

        private void ErrorMessagePropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.ErrorMessage = value as string;
        }

        private void DateTime1PropertyGetter(IDataValidation dataValidation, object value)
        {
            // Unboxing requires a boxed DateTime; null throws.
            dataValidation.DateTime1 = (DateTime)value;
        }

        private void DateTime2PropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.DateTime2 = (DateTime)value;
        }

        private void AllowTypePropertyGetter(IDataValidation dataValidation, object value)
        {
            // Enum unboxing accepts only this enum or its underlying integer type.
            dataValidation.AllowType = (CellDataType)value;
        }

        private void CompareOperatorPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.CompareOperator = (ValidationComparisonOperator)value;
        }

        private void IsListInFormulaPropertyGetter(IDataValidation dataValidation, object value)
        {
            // The boolean and int setters below unbox the same way, so null throws.
            dataValidation.IsListInFormula = (bool)value;
        }

        private void IgnoreBlankPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.IgnoreBlank = (bool)value;
        }

        private void IsSuppressDropDownArrowPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.IsSuppressDropDownArrow = (bool)value;
        }

        private void ShowInputPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.ShowInput = (bool)value;
        }

        private void ShowErrorPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.ShowError = (bool)value;
        }

        private void PromptBoxHPositionPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.PromptBoxHPosition = (int)value;
        }

        private void PromptBoxVPositionPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.PromptBoxVPosition = (int)value;
        }

        private void IsInputVisiblePropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.IsInputVisible = (bool)value;
        }

        private void IsInputPositionFixedPropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.IsInputPositionFixed = (bool)value;
        }

        private void AlertStylePropertyGetter(IDataValidation dataValidation, object value)
        {
            dataValidation.AlertStyle = (AlertStyleType)value;
        }

        private void ValuesPropertyGetter(IDataValidation dataValidation, object value)
        {
            // The explicit cast lets null through but throws for any other type.
            dataValidation.Values = (string[])value;
        }

        private void DataRangePropertyGetter(IDataValidation dataValidation, object value)
        {
            // as turns a value that is not an IXLSRange into null.
            dataValidation.DataRange = value as IXLSRange;
        }

        /// <summary>
        /// Each cell validation must implement IFormulaTarget or the cast throws; the same array
        /// instance is handed to every cell.
        /// </summary>
        private void TokensPropertyGetter(IDataValidation dataValidation, object value)
        {
            ((IFormulaTarget)dataValidation).SetParsedExpression(value as Ptg[]);
        }
        /// <summary>
        /// Same cast requirement, sending the tokens to the data-list expression.
        /// </summary>
        private void DataListTokensPropertyGetter(IDataValidation dataValidation, object value)
        {
            ((IFormulaTarget)dataValidation).SetDataListParsedExpression(value as Ptg[]);
        }
    #endregion
}
